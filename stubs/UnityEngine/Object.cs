// Stand-in for the Unity engine: objects, components and the hierarchy, with only the members that
// the scripts and the start call. Instantiate copies a whole hierarchy as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Copies the original's whole GameObject, then its components' public fields, pointing every
        /// reference into the copied hierarchy at its copy. The copy wakes once it is placed.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<object, object>();
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = CopyTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (Serialized(field.FieldType))
                    {
                        // Only public fields of the components are copied here, while nested
                        // serializable objects have every field copied, private ones included.
                        // Unity also copies private component fields marked SerializeField and
                        // skips unmarked private fields of nested classes.
                        field.SetValue(pair.Value, Copy(field.GetValue(pair.Key), map));
                    }
                }
            }
            copy.transform.SetParent(parent, false);
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed here: a component throws InvalidCastException in
            // this stub, whereas Unity destroys just that component. In both, the removal waits
            // until the end of the frame.
            Engine.doomed.Add((GameObject)obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            // The copy keeps the source's name here; Unity appends "(Clone)" to the name of the
            // object it instantiates.
            var copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.Parent(copy.transform);
            }
            return copy;
        }

        static bool Serialized(Type type)
        {
            return type.IsValueType || type == typeof(string) || type.IsArray || typeof(Object).IsAssignableFrom(type) ||
                type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            object copy;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out copy))
            {
                return copy;
            }
            if (value is Object)
            {
                // outside the copied hierarchy, such as a Sprite
                return value;
            }
            var array = value as Array;
            if (array != null)
            {
                var arrayCopy = (Array)array.Clone();
                map[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
            map[value] = copy;
            foreach (var field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(copy, Copy(field.GetValue(value), map));
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Calls a life-cycle method by name, private or not, as the engine does. What it throws is
        /// logged and play goes on.
        /// </summary>
        internal void Call(string method)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    try
                    {
                        found.Invoke(this, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.Log(e.InnerException);
                    }
                    return;
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();

        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = (Transform)Attach(new Transform());
            all.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = (T)Attach(new T());
            Wake();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            // Inactive children are searched too in this stub; Unity's GetComponentInChildren
            // without includeInactive only returns components on active objects.
            return GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Awakes every behaviour that now finds itself active for the first time.
        /// </summary>
        internal void Wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Engine.behaviours.Add(behaviour);
                behaviour.Call("Awake");
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.Wake();
            }
        }

        /// <summary>
        /// Takes the object and its children out of the scene; awoken behaviours get OnDestroy.
        /// </summary>
        internal void Kill()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            all.Remove(this);
            transform.Parent(null);
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.Kill();
            }
            foreach (var behaviour in components.OfType<MonoBehaviour>())
            {
                if (Engine.behaviours.Remove(behaviour))
                {
                    behaviour.Call("OnDestroy");
                }
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            // World position here is just the sum of local positions up the parent chain; Unity
            // also applies each parent's rotation and scale.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            Parent(newParent);
            if (worldPositionStays)
            {
                position = world;
            }
            gameObject.Wake();
        }

        internal void Parent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }
}

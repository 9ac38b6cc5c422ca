// Stand-in for the Unity engine: the frame loop, input, quitting and logging. The start runs one
// frame with Engine.RunFrame and says which key went down with Input.PressKey.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<GameObject> doomed = new List<GameObject>();

        /// <summary>
        /// Every pending Start, then Update and LateUpdate, then the frame's destroys and scene load.
        /// True when a scene was loaded at its end.
        /// </summary>
        public static bool RunFrame()
        {
            for (var starting = Running(false); starting.Count > 0; starting = Running(false))
            {
                foreach (var behaviour in starting)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (var behaviour in Running(true))
            {
                behaviour.Call("Update");
            }
            foreach (var behaviour in Running(true))
            {
                behaviour.Call("LateUpdate");
            }
            Input.keysDown.Clear();
            foreach (var gameObject in doomed.ToList())
            {
                gameObject.Kill();
            }
            doomed.Clear();
            return SceneManager.LoadPending();
        }

        static List<MonoBehaviour> Running(bool started)
        {
            return behaviours.Where(b => b.started == started && b.enabled && b.gameObject.activeInHierarchy).ToList();
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }
    }

    public static class Application
    {
        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}

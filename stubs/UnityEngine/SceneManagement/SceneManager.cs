// Stand-in for the Unity engine's scenes: the start registers each scene's builder in build order.
// A load runs at the end of the frame: the current scene's objects go, the new one is built.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static string activeScene, pendingScene;

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void LoadScene(int buildIndex)
        {
            pendingScene = scenes[buildIndex].Key;
        }

        public static void LoadScene(string name)
        {
            pendingScene = name;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeScene };
        }

        internal static bool LoadPending()
        {
            if (pendingScene == null)
            {
                return false;
            }
            foreach (var gameObject in GameObject.all.Where(o => o.transform.parent == null).ToList())
            {
                gameObject.Kill();
            }
            activeScene = pendingScene;
            pendingScene = null;
            scenes.First(scene => scene.Key == activeScene).Value();
            return true;
        }
    }
}

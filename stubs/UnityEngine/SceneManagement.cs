// Stand-in of the Unity engine (not Unity's code): SceneManager and Scene, enough for the game's scripts to run under .NET.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        private static string activeScene = "";

        /// <summary>Immediate: destroys every GameObject, drops all coroutines and restarts level time.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.ResetScene();
            activeScene = sceneName;
            Console.WriteLine("[scene] " + sceneName + " loaded");
        }

        public static Scene GetActiveScene()
        {
            return new Scene(activeScene);
        }
    }
}

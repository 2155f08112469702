// Stand-in for UnityEngine.SceneManagement. Loading a scene destroys every root object not kept by
// DontDestroyOnLoad and runs the builder registered for that scene name (the host registers them);
// LoadScene takes effect at the start of the next frame, as in Unity, LoadSceneAsync the same way.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        static Scene active;
        static string pending;
        static AsyncOperation pendingOperation;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The stand-in's own registry: the builder that creates a scene's root objects.</summary>
        public static void RegisterBuilder(string sceneName, Action build)
        {
            builders.RemoveAll(b => b.name == sceneName);
            builders.Add((sceneName, build));
        }


        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneName);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(NameOf(sceneBuildIndex));

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Queue(sceneName);
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadSceneAsync(NameOf(sceneBuildIndex));

        static string NameOf(int index)
        {
            if (index < 0 || index >= builders.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded.");
            return builders[index].name;
        }

        static void Queue(string sceneName)
        {
            if (builders.All(b => b.name != sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = sceneName;
        }

        /// <summary>Loads at once the scene asked for, if any; the Player calls it at the start of each frame.</summary>
        internal static void ProcessPendingLoad()
        {
            if (pending == null) return;
            string name = pending;
            AsyncOperation op = pendingOperation;
            pending = null;
            pendingOperation = null;
            LoadNow(name);
            op?.Finish();
        }

        /// <summary>Destroys the running scene and builds the named one now (the host's start uses it).</summary>
        public static void LoadNow(string sceneName)
        {
            int index = builders.FindIndex(b => b.name == sceneName);
            if (index < 0) throw new ArgumentException("No builder for scene " + sceneName);
            Player.DestroySceneObjects();
            active = new Scene { name = sceneName, buildIndex = index };
            builders[index].build();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void ResetState()
        {
            pending = null;
            pendingOperation = null;
            active = default;
        }
    }
}

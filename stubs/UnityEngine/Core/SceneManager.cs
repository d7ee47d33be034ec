// Engine stand-in: UnityEngine.SceneManagement. Scenes are not written: a scene holds what the host
// builds for its name (EngineHost.RegisterScene) and what the code puts in it. Loading one (at the next
// frame, as in the engine) destroys the roots that are not DontDestroyOnLoad, makes it active, lets the
// host build it and raises sceneLoaded.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        internal string sceneName;
        public string name { get { return sceneName; } }
        public bool isLoaded { get { return handle != 0; } }
        public GameObject[] GetRootGameObjects() { int h = handle; return World.Roots.Where(g => g.sceneHandle == h).ToArray(); }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        private static Scene active = new Scene { handle = 1, sceneName = "" };
        private static int nextHandle = 2;
        private static readonly List<SceneLoad> pending = new List<SceneLoad>();

        private sealed class SceneLoad : AsyncOperation
        {
            public string name;
            public int age;
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            pending.Clear();
            nextHandle = 2;
            active = new Scene { handle = 1, sceneName = "" };
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { pending.Add(new SceneLoad { name = sceneName, age = 1 }); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            SceneLoad op = new SceneLoad { name = sceneName };
            pending.Add(op);
            return op;
        }

        /// <summary>Run at the start of each frame: loads the scenes asked for, in order; an async load
        /// reaches 0.9 after a frame and completes once activation is allowed.</summary>
        internal static void Process()
        {
            while (pending.Count > 0)
            {
                SceneLoad op = pending[0];
                op._progress = 0.9f;
                if (op.age++ < 1 || !op.allowSceneActivation) return;
                pending.RemoveAt(0);
                Load(op.name);
                op.done = true;
            }
        }

        /// <summary>Loads a scene at once (the host's first scene).</summary>
        internal static void Load(string sceneName)
        {
            World.UnloadSceneObjects();
            active = new Scene { handle = nextHandle++, sceneName = sceneName };
            World.ActiveSceneHandle = active.handle;
            EngineHost.BuildScene(sceneName);
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            try { if (handler != null) handler(active, LoadSceneMode.Single); }
            catch (System.Exception e) { Debug.LogException(e); }
        }
    }
}

// Stand-in for Unity's scene management (SceneManager, Scene, LoadSceneMode, AsyncOperation); not the engine.
// A load replaces every root object not kept by DontDestroyOnLoad and raises sceneLoaded, where the host puts
// the new scene's objects, since the scenes themselves are not part of this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        /// <summary>Raised after each load; the host spawns the scene's objects here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) =>
            loads.Add(new AsyncOperation { sceneName = sceneName, progress = 0.9f });

        /// <summary>Progress rises to 0.9 over three frames and stays there until allowSceneActivation; then the scene loads and isDone.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            loads.Add(op);
            return op;
        }

        internal static void Process()
        {
            foreach (AsyncOperation op in loads.ToList())
            {
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    Load(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        static void Load(string sceneName)
        {
            foreach (GameObject go in Engine.Live().Where(go => go.transform.parent is null && !go.keepOnLoad))
                Engine.DestroyNow(go);
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            loads.Clear();
            active = new Scene { name = "" };
            sceneLoaded = null;
        }
    }
}

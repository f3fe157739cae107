// Stand-in for UnityEngine.SceneManagement: scenes hold no content; loading one destroys the roots not kept by DontDestroyOnLoad.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>
        /// Gives all roots not kept by DontDestroyOnLoad, whichever scene value it is called on,
        /// where Unity gives only that scene's roots.
        /// </summary>
        public GameObject[] GetRootGameObjects() { return GameObject.all.Where(g => g.transform.parent == null && !g.dontDestroy).ToArray(); }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "Main" };

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() { return active; }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            PlayerLoop.afterFrame += () =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    Scene old = active;
                    foreach (GameObject go in old.GetRootGameObjects())
                    {
                        Object.DestroyImmediate(go);
                    }
                    sceneUnloaded?.Invoke(old);
                    active = new Scene { name = sceneName };
                }
                sceneLoaded?.Invoke(new Scene { name = sceneName }, mode);
                op.Finish();
            };
            return op;
        }

        /// <summary>
        /// Fires sceneUnloaded at once and destroys nothing, unlike Unity's unload.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            sceneUnloaded?.Invoke(new Scene { name = sceneName });
            op.Finish();
            return op;
        }
    }
}

// Stand-in for Unity's SceneManager: loading a scene drops what is not DontDestroyOnLoad and runs the builder the host registered for it (EngineHost.RegisterScene).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return !string.IsNullOrEmpty(name); } }
        public bool IsValid() { return isLoaded; }
        public GameObject[] GetRootGameObjects() { return new List<GameObject>(EngineHost.Roots).ToArray(); }
    }

    public class SceneManager
    {
        static string active = "";
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();
        internal static readonly List<string> buildOrder = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return buildOrder.Count; } }

        public static Scene GetActiveScene() { return new Scene { name = active, buildIndex = buildOrder.IndexOf(active) }; }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { progressValue = 0.9f };
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(buildOrder[sceneBuildIndex]); }
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(buildOrder[sceneBuildIndex]); }

        internal static void RunPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (!p.Value.allowSceneActivation) continue;
                pending.Remove(p);
                Load(p.Key);
                p.Value.Complete();
            }
        }

        internal static void Load(string name)
        {
            foreach (GameObject g in new List<GameObject>(EngineHost.Roots))
                if (!g.dontDestroyOnLoad) Loop.DestroyNow(g);
            active = name;
            Time.levelLoadTime = Time.timeD;
            if (EngineHost.scenes.TryGetValue(name, out Action build))
            {
                Debug.Log("[Scene] Load " + name);
                try { build(); } catch (Exception e) { Debug.LogException(e); }
            }
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset() { active = ""; pending.Clear(); buildOrder.Clear(); sceneLoaded = null; }
    }
}

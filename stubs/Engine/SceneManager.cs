// Stand-in for Unity's SceneManager: loading a scene drops what is not DontDestroyOnLoad and runs the builder the host registered for it (EngineHost.RegisterScene).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();

        /// <summary>
        /// The scene name is not checked here, so an AsyncOperation is always returned and an
        /// unknown name is reported only when the load runs; Unity checks at the call and returns
        /// null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        internal static void RunPending()
        {
            foreach (var p in pending.ToArray())
            {
                pending.Remove(p);
                Load(p.Key);
                p.Value.Complete();
            }
        }

        internal static void Load(string name)
        {
            foreach (GameObject g in new List<GameObject>(EngineHost.Roots))
                if (!g.dontDestroyOnLoad) Loop.DestroyNow(g);
            if (EngineHost.scenes.TryGetValue(name, out Action build))
            {
                Debug.Log("[Scene] Load " + name);
                try { build(); } catch (Exception e) { Debug.LogException(e); }
            }
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
        }

        internal static void Reset() { pending.Clear(); }
    }
}

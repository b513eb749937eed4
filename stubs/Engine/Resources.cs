// Stand-in for Unity's Resources: the stand-in ships no asset folders, so loads find nothing.
using System;

namespace UnityEngine
{
    public sealed class Resources
    {
        public static T Load<T>(string path) where T : Object { Debug.LogWarning("[Resources] Load " + path + ": no such asset"); return null; }
        public static Object Load(string path) { return Load<Object>(path); }
        public static Object Load(string path, Type systemTypeInstance) { return Load<Object>(path); }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}

// Stand-in for Unity's Component and Behaviour: parts attached to a GameObject; a Behaviour can be enabled and disabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>()
        {
            var l = new List<T>();
            Collect(transform, false, l, true);
            return l.Count > 0 ? l[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(transform, includeInactive, l, false);
            return l.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
                if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        static bool Collect<T>(Transform t, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return false;
            foreach (Component c in t.gameObject.components)
                if (c is T x && !c.destroyed) { into.Add(x); if (firstOnly) return true; }
            foreach (Transform ch in t.children.ToArray())
                if (Collect(ch, includeInactive, into, firstOnly) && firstOnly) return true;
            return false;
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;

        public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && go != null && go.activeInHierarchy; } }

        // Engine-side reactions of the stand-in's own behaviours (Animation plays its clip, AudioSource plays on awake).
        internal virtual void EngineOnEnable() { }
        internal virtual void EngineOnDisable() { }
    }
}

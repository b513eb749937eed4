// Stand-in for Unity's UnityEngine.Object: the base of everything the engine owns (names, destroyed == null, Instantiate, Destroy, Find).
using System;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal int instanceId = ++nextId;
        [NonSerialized] string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        internal Object ShallowCopy() { Object c = (Object)MemberwiseClone(); c.instanceId = ++nextId; c.destroyed = false; return c; }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            Object o = other as Object;
            if ((object)o == null) return false;
            return Same(this, o);
        }

        static bool Same(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an && bn) return true;
            if (an || bn) return false;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) { return Same(a, b); }
        public static bool operator !=(Object a, Object b) { return !Same(a, b); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static void Destroy(Object obj) { if (!IsNull(obj)) Loop.ScheduleDestroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Loop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }

        public static T FindObjectOfType<T>() where T : Object { var l = Loop.Find(typeof(T), false, true); return l.Count > 0 ? (T)l[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object { return Loop.Find(typeof(T), false, false).ConvertAll(o => (T)o).ToArray(); }
    }
}

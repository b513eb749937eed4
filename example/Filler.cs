// The host's stand-in for a scene's serialized values: fills the fields of the components it adds with
// blank placeholders made from each field's type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Fills public and [SerializeField] fields, breadth first: a Component field gets a child named after
    /// the field carrying that component (or the scene's one instance of the type), a GameObject field a
    /// blank child, arrays/lists DefaultLength entries, curves/gradients/clips blank values.
    /// Fields already set (initialised by the class), strings, numbers and assets are left alone.
    /// </summary>
    public class Filler
    {
        const int DefaultLength = 3, MaxDepth = 5;
        public readonly Dictionary<string, int> Lengths = new Dictionary<string, int>();
        public readonly Dictionary<string, Func<Component, object>> Explicit = new Dictionary<string, Func<Component, object>>();
        readonly Dictionary<Type, Component> singles = new Dictionary<Type, Component>();
        readonly Queue<KeyValuePair<Component, int>> queue = new Queue<KeyValuePair<Component, int>>();
        readonly HashSet<Component> seen = new HashSet<Component>();

        /// <summary>A manager or panel the scene holds once (widgets and engine types never are); a second one of a type cancels it.</summary>
        public void AddSingle(Component c)
        {
            Type t = c.GetType();
            if (c is ButtonUI || t.Assembly == typeof(GameObject).Assembly) return;
            singles[t] = singles.ContainsKey(t) && singles[t] != c ? null : c;
        }

        public T Single<T>() where T : Component
        {
            return singles.TryGetValue(typeof(T), out Component c) ? c as T : null;
        }

        public void Add(Component c, int depth = 0)
        {
            if (c != null && seen.Add(c)) queue.Enqueue(new KeyValuePair<Component, int>(c, depth));
        }

        public void Run()
        {
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                FillObject(item.Key, item.Key, item.Value);
            }
        }

        public static List<FieldInfo> Fields(Type type)
        {
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                list.InsertRange(0, Array.FindAll(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    f => !f.IsInitOnly && !f.Name.Contains("<") && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                         && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
            return list;
        }

        static string Key(Type t, FieldInfo f, Func<string, bool> known)
        {
            for (Type b = t; b != null; b = b.BaseType)
                if (known(b.Name + "." + f.Name)) return b.Name + "." + f.Name;
            return t.Name + "." + f.Name;
        }

        // The table's fields come after the generic ones, so they can use any sibling field.
        void FillObject(object owner, Component host, int depth)
        {
            var later = new List<KeyValuePair<FieldInfo, Func<Component, object>>>();
            foreach (FieldInfo f in Fields(owner.GetType()))
            {
                string key = Key(owner.GetType(), f, k => Explicit.ContainsKey(k) || Lengths.ContainsKey(k));
                if (Explicit.TryGetValue(key, out var make)) later.Add(new KeyValuePair<FieldInfo, Func<Component, object>>(f, make));
                else if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && f.GetValue(owner) == null)
                    f.SetValue(owner, Make(f.FieldType, f.Name, host, depth, key));
            }
            foreach (var e in later)
            {
                object v = e.Value(host);
                if (v != null) e.Key.SetValue(owner, v);
            }
        }

        object Make(Type type, string name, Component host, int depth, string key)
        {
            bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || list)
            {
                Type et = list ? type.GetGenericArguments()[0] : type.GetElementType();
                int n = key != null && Lengths.TryGetValue(key, out int l) ? l : DefaultLength;
                IList items = list ? (IList)Activator.CreateInstance(type) : Array.CreateInstance(et, n);
                for (int i = 0; i < n; i++)
                {
                    object v = Make(et, name + i, host, depth, null);
                    if (v == null) return list ? (IList)Activator.CreateInstance(type) : Array.CreateInstance(et, 0);
                    if (list) items.Add(v); else items[i] = v;
                }
                return items;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (singles.TryGetValue(type, out Component single) && single != null) return single;
                if (depth >= MaxDepth || type.IsAbstract) return null;
                Component made = AddTo(Child(host.transform, name).gameObject, type);
                Add(made, depth + 1);
                return made;
            }
            if (type == typeof(GameObject)) return depth < MaxDepth ? Child(host.transform, name).gameObject : null;
            if (type == typeof(AnimationCurve)) return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            if (type == typeof(Gradient)) return new Gradient();
            if (type == typeof(AudioClip)) return Clip(name);
            if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsValueType || type == typeof(string)
                || !type.IsDefined(typeof(SerializableAttribute), false) || type.GetConstructor(Type.EmptyTypes) == null) return null;
            object o = Activator.CreateInstance(type); // a [Serializable] class: Unity always makes one
            if (depth < MaxDepth) FillObject(o, host, depth + 1);
            return o;
        }

        public static AudioClip Clip(string name, float seconds = 0.5f)
        {
            return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        }

        public static Component AddTo(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            return go.GetComponent(type) ?? go.AddComponent(type);
        }

        /// <summary>A child object; under a UI parent (RectTransform) it gets a RectTransform too.</summary>
        public static Transform Child(Transform parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.SetActive(active);
            if (parent is RectTransform) go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            return go.transform;
        }
    }
}

// Stand-in for Unity's Instantiate: a deep copy of an object hierarchy that copies serialized fields and points references inside it at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Assembly core = typeof(object).Assembly;
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Instantiate(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = original is ScriptableObject
                    ? (Object)Activator.CreateInstance(original.GetType(), true)
                    : original.ShallowCopy();
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) Loop.RegisterAsset(so);
                return copy;
            }

            var pairs = new List<KeyValuePair<Component, Component>>();
            var tree = new List<GameObject>();
            GameObject root = CloneTree(srcGo, map, pairs, tree);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            root.name = srcGo.name + "(Clone)";

            foreach (GameObject g in tree) foreach (Component c in g.components) Loop.Track(c);
            foreach (GameObject g in tree)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray()) Loop.Activate(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> tree)
        {
            GameObject dst = new GameObject(src.name, true);
            Transform st = src.transform;
            Transform dt = st is RectTransform ? new RectTransform() : new Transform();
            dst.components_add(dt);
            map[src] = dst; map[st] = dt;
            pairs.Add(new KeyValuePair<Component, Component>(st, dt));
            dst.activeSelfValue = src.activeSelfValue; dst.tag = src.tag; dst.hideFlags = src.hideFlags;
            Loop.Register(dst);
            tree.Add(dst);
            for (int i = 1; i < src.components.Count; i++)
            {
                Component c = src.components[i];
                if (c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.components_add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in st.children)
            {
                GameObject cc = CloneTree(ch.gameObject, map, pairs, tree);
                cc.transform.parentT = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        static bool IsBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsInterface || t.IsAbstract || t.Assembly == core || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == engine) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == engine) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsLiteral && IsSerializableType(f.FieldType);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); !IsBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (IsSerializedField(f)) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null here, whereas Unity's serializer fills a null field of a
            // [Serializable] class type with a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate d) return CloneDelegate(d, map);
            // Past depth 10 the value is shared with the original, whereas Unity's serializer
            // stops at that depth and leaves the copy's deeper fields at their defaults.
            if (depth > 10) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    object c = CloneValue(e, map, depth + 1);
                    if (c != null || e == null) n.Add(c);
                }
                return n;
            }
            if (t.Assembly == core) return v;
            if (t.IsValueType)
            {
                if (t.Assembly == engine) return v;
                CopyFields(v, v, map, depth + 1);
                return v;
            }
            if (t.Assembly != engine && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // A listener bound to an object of the copied hierarchy is bound to its copy (as a scene-wired listener); closures are not copied.
        static Delegate CloneDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate one in d.GetInvocationList())
            {
                Delegate c;
                if (one.Target == null) c = one;
                else if (one.Target is Object o) c = map.TryGetValue(o, out Object m) ? Delegate.CreateDelegate(one.GetType(), m, one.Method) : one;
                else continue;
                result = Delegate.Combine(result, c);
            }
            return result;
        }
    }
}

// Stand-in for Unity's player loop: keeps every live object, calls the scripts' messages, runs Start/Update/LateUpdate and end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Loop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> engineComponents = new List<Component>();
        internal static readonly List<Object> assets = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool inFrame;
        internal static bool endOfFrame;

        internal static void Register(GameObject g) { objects.Add(g); }
        internal static void RegisterAsset(ScriptableObject so) { assets.Add(so); Send(so, "Awake"); Send(so, "OnEnable"); }

        internal static void Track(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is Animation || c is Rigidbody || c is AudioSource) engineComponents.Add(c);
        }

        internal static void ComponentAdded(Component c)
        {
            Track(c);
            if (c.go.activeInHierarchy) Activate(c);
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
                if (mb.m_Enabled && !mb.destroyed && mb.go.activeInHierarchy) Enable(mb);
            }
            else if (c is Behaviour b && b.m_Enabled) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); if (mb.destroyed || !mb.m_Enabled || !mb.go.activeInHierarchy) return; }
                if (!mb.enableCalled) { mb.enableCalled = true; Send(mb, "OnEnable"); }
            }
            else b.EngineOnEnable();
        }

        internal static void Disable(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                if (mb.enableCalled) { mb.enableCalled = false; Send(mb, "OnDisable"); }
            }
            else b.EngineOnDisable();
        }

        static void Subtree(GameObject g, List<GameObject> into, bool onlyActiveSelf)
        {
            into.Add(g);
            foreach (Transform c in g.transform.children)
                if (!onlyActiveSelf || c.gameObject.activeSelfValue) Subtree(c.gameObject, into, onlyActiveSelf);
        }

        internal static void ActiveChanged(GameObject root, bool nowActive)
        {
            var list = new List<GameObject>();
            Subtree(root, list, true);
            foreach (GameObject g in list)
            {
                if (g.destroyed || g.activeInHierarchy != nowActive) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (nowActive) Activate(c);
                    else
                    {
                        if (c is Behaviour b && b.m_Enabled) Disable(b);
                        if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
                    }
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        internal static object Send(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static List<Object> Find(Type type, bool includeInactive, bool firstOnly)
        {
            var l = new List<Object>();
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject g in objects) if (!g.destroyed && (includeInactive || g.activeInHierarchy)) { l.Add(g); if (firstOnly) break; }
                return l;
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                foreach (GameObject g in objects.ToArray())
                {
                    if (g.destroyed || !(includeInactive || g.activeInHierarchy)) continue;
                    foreach (Component c in g.components)
                        if (!c.destroyed && type.IsInstanceOfType(c)) { l.Add(c); if (firstOnly) return l; }
                }
            }
            foreach (Object a in assets) if (!a.destroyed && type.IsInstanceOfType(a)) { l.Add(a); if (firstOnly) return l; }
            return l;
        }

        internal static void ScheduleDestroy(Object o, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(o, Time.timeD + delay));
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = pendingDestroy.FindAll(p => Time.timeD + 1e-6 >= p.Value);
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => Time.timeD + 1e-6 >= p.Value);
                foreach (var p in due) if (!p.Key.destroyed) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g) { DestroyGameObject(g); return; }
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (o is Component c)
            {
                if (c is Behaviour b && b.m_Enabled && c.go.activeInHierarchy) Disable(b);
                if (c is MonoBehaviour mb) { Coroutine.StopAll(mb); if (mb.awoken) Send(mb, "OnDestroy"); }
                c.go.components.RemoveAll(x => ReferenceEquals(x, c));
                c.destroyed = true;
                return;
            }
            if (o is ScriptableObject so) { Send(so, "OnDisable"); Send(so, "OnDestroy"); assets.Remove(so); }
            o.destroyed = true;
        }

        static void DestroyGameObject(GameObject g)
        {
            if (g.activeInHierarchy)
            {
                var active = new List<GameObject>();
                Subtree(g, active, true);
                foreach (GameObject x in active)
                    foreach (Component c in x.components.ToArray())
                    {
                        if (c is Behaviour b && b.m_Enabled && !c.destroyed) Disable(b);
                        if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
                    }
            }
            var all = new List<GameObject>();
            Subtree(g, all, false);
            foreach (GameObject x in all)
                foreach (Component c in x.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        Coroutine.StopAll(mb);
                        if (mb.awoken) Send(mb, "OnDestroy");
                    }
            foreach (GameObject x in all)
            {
                foreach (Component c in x.components) c.destroyed = true;
                x.destroyed = true;
            }
            Transform t = g.transform;
            t.parentT?.RemoveChild(t);
            objects.RemoveAll(x => x.destroyed);
        }

        static void CallAll(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && when(mb) && FindMethod(mb.GetType(), message, 0) != null) Send(mb, message);
        }

        internal static void Frame()
        {
            inFrame = true; endOfFrame = false;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                SceneManagement.SceneManager.RunPending();
                // Rigidbody.Simulate is called once per frame, and no FixedUpdate message is ever
                // sent. Unity sends FixedUpdate and steps physics on a fixed timestep, zero or
                // more times per frame.
                Rigidbody.Simulate(engineComponents);

                // Behaviours are visited in the order they were added, for Start here and for
                // Update and LateUpdate below. Unity orders scripts by its script execution order
                // settings instead.
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.destroyed || mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator routine && !mb.destroyed && mb.go.activeInHierarchy) mb.StartCoroutine(routine);
                }
                CallAll("Update", mb => mb.started && mb.isActiveAndEnabled);
                Coroutine.RunPhase(false);
                Animation.AdvanceAll(engineComponents);
                CallAll("LateUpdate", mb => mb.started && mb.isActiveAndEnabled);
                endOfFrame = true;
                Coroutine.RunPhase(true);
                RunDestroys();
                behaviours.RemoveAll(b => b.destroyed);
                engineComponents.RemoveAll(c => c.destroyed);
            }
            finally { inFrame = false; endOfFrame = false; }
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.go.activeInHierarchy) Send(mb, message, args);
        }

        internal static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parentT == null) DestroyNow(g);
            foreach (Object a in assets.ToArray()) a.destroyed = true;
            objects.Clear(); behaviours.Clear(); engineComponents.Clear(); assets.Clear(); pendingDestroy.Clear();
            Coroutine.all.Clear();
        }
    }
}

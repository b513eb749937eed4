// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: named states with time/speed advanced each frame; clips can switch objects on and off (m_IsActive curves).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        internal const float DefaultLength = 0.5f;
        internal sealed class Binding { public string path; public Type type; public string property; public AnimationCurve curve; }
        internal readonly List<Binding> bindings = new List<Binding>();

        public float length
        {
            get
            {
                if (bindings.Count == 0) return DefaultLength;
                float l = 0f;
                foreach (Binding b in bindings) if (b.curve.length > 0) l = Math.Max(l, b.curve[b.curve.length - 1].time);
                return l;
            }
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
            if (curve != null) bindings.Add(new Binding { path = relativePath ?? "", type = type, property = propertyName, curve = curve });
        }

        public void SampleAnimation(GameObject go, float time)
        {
            foreach (Binding b in bindings.ToArray())
            {
                Transform t = string.IsNullOrEmpty(b.path) ? go.transform : go.transform.Find(b.path);
                if (t == null) continue;
                float v = b.curve.Evaluate(time);
                // Only GameObject m_IsActive curves take effect here, whereas Unity's
                // SampleAnimation applies every bound property.
                if (b.type == typeof(GameObject) && b.property == "m_IsActive") t.gameObject.SetActive(v > 0.5f);
            }
        }
    }

    public sealed class AnimationState
    {
        float m_Time;
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float length { get { return clip != null ? clip.length : AnimationClip.DefaultLength; } }

        internal float SampleTime { get { return Mathf.Clamp(m_Time, 0f, length); } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();

        /// <summary>
        /// An unknown name creates and adds an empty state here, whereas Unity's indexer gives null
        /// for a name with no state.
        /// </summary>
        public AnimationState this[string name] { get { return GetState(name); } }

        AnimationState FindState(string name) { return states.Find(s => s.name == name); }
        AnimationState GetState(string name)
        {
            AnimationState s = FindState(name);
            if (s == null)
            {
                AnimationClip c = new AnimationClip { name = name };
                s = new AnimationState { name = name, clip = c };
                states.Add(s);
            }
            return s;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
        }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

        public bool isPlaying { get { return states.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = FindState(name); return s != null && s.enabled; }

        public bool Play(string animation)
        {
            if (go == null || !go.activeInHierarchy) return false;
            // A missing name gets an empty state and Play returns true, whereas Unity returns
            // false and logs that the state could not be found.
            AnimationState st = GetState(animation);
            foreach (AnimationState s in states) if (s != st && s.enabled) { s.enabled = false; s.time = 0f; }
            st.enabled = true;
            return true;
        }

        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }

        public void Sample()
        {
            if (go == null) return;
            foreach (AnimationState s in states.ToArray())
                if (s.enabled && s.clip != null) s.clip.SampleAnimation(go, s.SampleTime);
        }

        // As the legacy Animation does, deactivating stops the states (the pose sampled so far stays).
        internal override void EngineOnDisable() { Stop(); }

        void Advance(float dt)
        {
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.enabled || destroyed) continue;
                s.time += dt * s.speed;
                bool ended = s.speed >= 0f ? s.time >= s.length : s.time <= 0f;
                if (ended)
                {
                    s.time = s.speed >= 0f ? s.length : 0f;
                    s.clip?.SampleAnimation(go, s.SampleTime);
                    s.enabled = false;
                    s.time = 0f;
                }
                else s.clip?.SampleAnimation(go, s.SampleTime);
                if (go == null || !go.activeInHierarchy) return;
            }
        }

        internal static void AdvanceAll(List<Component> components)
        {
            float dt = Time.deltaTime;
            foreach (Component c in components.ToArray())
                if (c is Animation a && !a.destroyed && a.isActiveAndEnabled) a.Advance(dt);
        }
    }
}

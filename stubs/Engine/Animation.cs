// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: named states with time/speed/wrap advanced each frame; clips can switch objects on and off (m_IsActive curves).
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

        public bool legacy { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool empty { get { return bindings.Count == 0; } }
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
        public void ClearCurves() { bindings.Clear(); }

        public void SampleAnimation(GameObject go, float time)
        {
            foreach (Binding b in bindings.ToArray())
            {
                Transform t = string.IsNullOrEmpty(b.path) ? go.transform : go.transform.Find(b.path);
                if (t == null) continue;
                float v = b.curve.Evaluate(time);
                if (b.type == typeof(GameObject) && b.property == "m_IsActive") { t.gameObject.SetActive(v > 0.5f); continue; }
                if (typeof(Transform).IsAssignableFrom(b.type) && b.property.Length > 2 && b.property[b.property.Length - 2] == '.')
                {
                    int axis = b.property[b.property.Length - 1] - 'x';
                    if (axis < 0 || axis > 2) continue;
                    string p = b.property.Substring(0, b.property.Length - 2);
                    if (p == "m_LocalPosition" || p == "localPosition") { Vector3 x = t.localPosition; x[axis] = v; t.localPosition = x; }
                    else if (p == "m_LocalScale" || p == "localScale") { Vector3 x = t.localScale; x[axis] = v; t.localScale = x; }
                    else if (p == "localEulerAnglesRaw" || p == "localEulerAngles") { Vector3 x = t.localEulerAngles; x[axis] = v; t.localEulerAngles = x; }
                }
            }
        }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public sealed class AnimationState
    {
        internal Animation owner;
        float m_Time;
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float length { get { return clip != null ? clip.length : AnimationClip.DefaultLength; } }
        public float normalizedTime { get { return length > 0f ? m_Time / length : 0f; } set { m_Time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }

        internal WrapMode EffectiveWrap
        {
            get
            {
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
                return w == WrapMode.Default ? WrapMode.Once : w;
            }
        }

        internal float SampleTime
        {
            get
            {
                float l = length;
                switch (EffectiveWrap)
                {
                    case WrapMode.Loop: return l > 0f ? Mathf.Repeat(m_Time, l) : 0f;
                    case WrapMode.PingPong: return l > 0f ? Mathf.PingPong(m_Time, l) : 0f;
                    default: return Mathf.Clamp(m_Time, 0f, l);
                }
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }

        public AnimationState this[string name] { get { return GetState(name); } }

        AnimationState FindState(string name) { return states.Find(s => s.name == name); }
        AnimationState GetState(string name)
        {
            AnimationState s = FindState(name);
            if (s == null)
            {
                AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
                s = new AnimationState { owner = this, name = name, clip = c };
                states.Add(s);
            }
            return s;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { owner = this, name = newName, clip = clip });
        }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }
        public int GetClipCount() { return states.Count; }
        public AnimationClip GetClip(string name) { return FindState(name)?.clip; }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

        public bool isPlaying { get { return states.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = FindState(name); return s != null && s.enabled; }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            if (go == null || !go.activeInHierarchy) return false;
            AnimationState st = GetState(animation);
            foreach (AnimationState s in states) if (s != st && s.enabled) { s.enabled = false; s.time = 0f; }
            st.enabled = true;
            st.weight = 1f;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        public void Blend(string animation) { Play(animation); }

        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s = FindState(name); if (s != null) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = FindState(name); if (s != null) s.time = 0f; }

        public void Sample()
        {
            if (go == null) return;
            foreach (AnimationState s in states.ToArray())
                if (s.enabled && s.clip != null) s.clip.SampleAnimation(go, s.SampleTime);
        }

        internal override void EngineOnEnable()
        {
            if (playAutomatically && clip != null && !isPlaying) Play(clip.name);
        }

        // As the legacy Animation does, deactivating stops the states (the pose sampled so far stays).
        internal override void EngineOnDisable() { Stop(); }

        void Advance(float dt)
        {
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.enabled || destroyed) continue;
                s.time += dt * s.speed;
                WrapMode w = s.EffectiveWrap;
                bool ended = (w == WrapMode.Once) && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f);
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

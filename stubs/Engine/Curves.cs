// Stand-in for Unity's AnimationCurve, Keyframe, Gradient and WrapMode: keyed curves evaluated by Hermite interpolation, colour gradients.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time, m_Value, m_InTangent, m_OutTangent;
        public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_Keys;
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set { var l = new List<Keyframe>(value); l.Sort((a, b) => a.time.CompareTo(b.time)); m_Keys = l.ToArray(); }
        }
        public int length { get { return m_Keys.Length; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            var l = new List<Keyframe>(m_Keys);
            l.Add(key);
            keys = l.ToArray();
            return Array.FindIndex(m_Keys, k => k.time == key.time);
        }
        public void MoveKey(int index, Keyframe key) { m_Keys[index] = key; keys = m_Keys; }
        public void RemoveKey(int index) { var l = new List<Keyframe>(m_Keys); l.RemoveAt(index); m_Keys = l.ToArray(); }

        public float Evaluate(float t)
        {
            if (m_Keys.Length == 0) return 0f;
            Keyframe first = m_Keys[0], last = m_Keys[m_Keys.Length - 1];
            if (m_Keys.Length == 1) return first.value;
            float span = last.time - first.time;
            if (t > last.time && span > 0f)
            {
                if (postWrapMode == WrapMode.Loop) t = first.time + Mathf.Repeat(t - first.time, span);
                else if (postWrapMode == WrapMode.PingPong) t = first.time + Mathf.PingPong(t - first.time, span);
            }
            if (t <= first.time) return first.value;
            if (t >= last.time) return last.value;
            for (int i = 0; i < m_Keys.Length - 1; i++)
            {
                Keyframe a = m_Keys[i], b = m_Keys[i + 1];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
                float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
                float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
                return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
            }
            return last.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tan = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tan), new Keyframe(timeEnd, valueEnd, tan, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        }
    }

    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode;

        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])m_ColorKeys.Clone(); } set { m_ColorKeys = Sorted(value, k => k.time); } }
        public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); } set { m_AlphaKeys = Sorted(value, k => k.time); } }

        static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            var l = new List<T>(keys ?? new T[0]);
            l.Sort((a, b) => time(a).CompareTo(time(b)));
            return l.ToArray();
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_ColorKeys.Length > 0)
            {
                int i = 0;
                while (i < m_ColorKeys.Length - 1 && m_ColorKeys[i + 1].time < time) i++;
                if (time <= m_ColorKeys[0].time) c = m_ColorKeys[0].color;
                else if (i >= m_ColorKeys.Length - 1) c = m_ColorKeys[m_ColorKeys.Length - 1].color;
                else
                {
                    GradientColorKey a = m_ColorKeys[i], b = m_ColorKeys[i + 1];
                    c = mode == GradientMode.Fixed ? b.color : Color.Lerp(a.color, b.color, (time - a.time) / Math.Max(1e-6f, b.time - a.time));
                }
            }
            float alpha = 1f;
            if (m_AlphaKeys.Length > 0)
            {
                int i = 0;
                while (i < m_AlphaKeys.Length - 1 && m_AlphaKeys[i + 1].time < time) i++;
                if (time <= m_AlphaKeys[0].time) alpha = m_AlphaKeys[0].alpha;
                else if (i >= m_AlphaKeys.Length - 1) alpha = m_AlphaKeys[m_AlphaKeys.Length - 1].alpha;
                else
                {
                    GradientAlphaKey a = m_AlphaKeys[i], b = m_AlphaKeys[i + 1];
                    alpha = mode == GradientMode.Fixed ? b.alpha : Mathf.Lerp(a.alpha, b.alpha, (time - a.time) / Math.Max(1e-6f, b.time - a.time));
                }
            }
            c.a = alpha;
            return c;
        }
    }
}

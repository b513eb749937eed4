// Stand-in for Unity's AnimationCurve, Keyframe and Gradient: keyed curves evaluated by Hermite interpolation, colour gradients.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time, m_Value, m_InTangent, m_OutTangent;
        public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }
        /// <summary>
        /// These properties have no setters here, and only the two-argument constructor exists, so
        /// both tangents stay 0. Unity's Keyframe lets time, value and tangents be set.
        /// </summary>
        public float time { get { return m_Time; } }
        public float value { get { return m_Value; } }
        public float inTangent { get { return m_InTangent; } }
        public float outTangent { get { return m_OutTangent; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set { var l = new List<Keyframe>(value); l.Sort((a, b) => a.time.CompareTo(b.time)); m_Keys = l.ToArray(); }
        }
        public int length { get { return m_Keys.Length; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        /// <summary>
        /// Outside the first and last key this always holds the end value. Unity's AnimationCurve
        /// applies its preWrapMode and postWrapMode there, which this stub lacks.
        /// </summary>
        public float Evaluate(float t)
        {
            if (m_Keys.Length == 0) return 0f;
            Keyframe first = m_Keys[0], last = m_Keys[m_Keys.Length - 1];
            if (m_Keys.Length == 1) return first.value;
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
    }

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

        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])m_ColorKeys.Clone(); } set { m_ColorKeys = Sorted(value, k => k.time); } }
        public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); } set { m_AlphaKeys = Sorted(value, k => k.time); } }

        static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            var l = new List<T>(keys ?? new T[0]);
            l.Sort((a, b) => time(a).CompareTo(time(b)));
            return l.ToArray();
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        /// <summary>
        /// Colour and alpha are always blended linearly between keys. Unity's Gradient also has a
        /// mode that holds each key's value in fixed steps.
        /// </summary>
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
                    c = Color.Lerp(a.color, b.color, (time - a.time) / Math.Max(1e-6f, b.time - a.time));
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
                    alpha = Mathf.Lerp(a.alpha, b.alpha, (time - a.time) / Math.Max(1e-6f, b.time - a.time));
                }
            }
            c.a = alpha;
            return c;
        }
    }
}

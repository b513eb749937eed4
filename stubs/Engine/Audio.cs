// Stand-in for Unity's audio: AudioClip and AudioSource keep their state (an AudioSource "plays" for its clip's length) but nothing is heard.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // channels and stream are dropped, so the clip has no channel count, whereas a Unity
            // clip keeps it.
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        double startAt = double.NaN, pausedAt = double.NaN;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        static double Now { get { return Time.unscaledTimeD; } }
        double Elapsed { get { return double.IsNaN(startAt) ? 0 : ((double.IsNaN(pausedAt) ? Now : pausedAt) - startAt) * Math.Abs(pitch); } }

        public float time
        {
            get
            {
                if (clip == null || double.IsNaN(startAt)) return 0f;
                double e = Math.Max(0, Elapsed), l = clip.length;
                if (loop && l > 0) e %= l;
                return (float)Math.Min(e, l);
            }
            set
            {
                if (double.IsNaN(startAt)) return;
                startAt = (double.IsNaN(pausedAt) ? Now : pausedAt) - value / Math.Max(1e-6, Math.Abs(pitch));
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!double.IsNaN(startAt) && double.IsNaN(pausedAt) && clip != null && isActiveAndEnabled)
                {
                    double e = Elapsed;
                    if (e >= 0 && (loop || e < clip.length)) return true;
                }
                return false;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            startAt = Now; pausedAt = double.NaN;
        }
        public void Stop() { startAt = double.NaN; pausedAt = double.NaN; }
        public void Pause() { if (!double.IsNaN(startAt) && double.IsNaN(pausedAt)) pausedAt = Now; }
        public void UnPause() { if (!double.IsNaN(pausedAt)) { startAt += Now - pausedAt; pausedAt = double.NaN; } }

        /// <summary>
        /// This plays whenever a clip is set and nothing has started, whereas Unity plays on enable
        /// only when playOnAwake is set, which is its default.
        /// </summary>
        internal override void EngineOnEnable() { if (clip != null && double.IsNaN(startAt)) Play(); }
        internal override void EngineOnDisable() { Stop(); }
    }
}

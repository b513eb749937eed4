// Stand-in for Unity's audio: AudioClip, AudioSource and AudioListener keep their state (an AudioSource "plays" for its clip's length) but nothing is heard.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public bool loadInBackground { get { return false; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
        public bool SetData(float[] data, int offsetSamples) { return true; }
        public bool GetData(float[] data, int offsetSamples) { Array.Clear(data, 0, data.Length); return true; }
        public bool LoadAudioData() { return true; }
    }

    public sealed class AudioSource : Behaviour
    {
        double startAt = double.NaN, pausedAt = double.NaN, oneShotEnd;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool bypassEffects { get; set; }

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
        public int timeSamples { get { return clip == null ? 0 : (int)(time * clip.frequency); } set { if (clip != null) time = (float)value / clip.frequency; } }

        public bool isPlaying
        {
            get
            {
                if (!double.IsNaN(startAt) && double.IsNaN(pausedAt) && clip != null && isActiveAndEnabled)
                {
                    double e = Elapsed;
                    if (e >= 0 && (loop || e < clip.length)) return true;
                }
                return Now < oneShotEnd && isActiveAndEnabled;
            }
        }

        public void Play() { PlayDelayed(0f); }
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            startAt = Now + delay; pausedAt = double.NaN;
        }
        public void PlayScheduled(double t) { Play(); }
        public void Stop() { startAt = double.NaN; pausedAt = double.NaN; oneShotEnd = 0; }
        public void Pause() { if (!double.IsNaN(startAt) && double.IsNaN(pausedAt)) pausedAt = Now; }
        public void UnPause() { if (!double.IsNaN(pausedAt)) { startAt += Now - pausedAt; pausedAt = double.NaN; } }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            oneShotEnd = Math.Max(oneShotEnd, Now + clip.length / Math.Max(1e-6f, Math.Abs(pitch)));
        }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

        internal override void EngineOnEnable() { if (playOnAwake && clip != null && double.IsNaN(startAt)) Play(); }
        internal override void EngineOnDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}

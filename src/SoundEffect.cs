/*
 * Wraps one AudioSource with its base volume. When fadeout is set, repeated UpdateSoundEffect
 * calls lower the volume over the clip's last fadeOutTime seconds, and isEnd reports when playback
 * has stopped.
 */
using UnityEngine;

public class SoundEffect
{
    public AudioSource source;
    public float volume;
    public bool fadeout;
    public static float fadeOutTime = 1.0f;

    public SoundEffect(AudioSource source, float volume, bool fadeout)
    {
        this.source = source;
        this.volume = volume;
        this.fadeout = fadeout;
    }

    public static float fadeOut(float remainRatio)
    {
        // A square-root curve: with a quarter of the fade window left, the volume is half its
        // base.
        return Mathf.Pow(remainRatio, 0.5f);
    }

    public void UpdateSoundEffect()
    {
        float remainTime = source.clip.length - source.time;
        if (fadeout && remainTime < fadeOutTime)
        {
            float fadeOutRatio = fadeOut(remainTime / fadeOutTime);
            source.volume = volume * fadeOutRatio;
        }
    }

    public bool isEnd()
    {
        return !source.isPlaying;
    }
}

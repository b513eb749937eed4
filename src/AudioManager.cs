using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the music of the menus and of play for each GameMode on one looping source, and the
/// sound effects on a pool of sources, each wrapped in a SoundEffect while it plays. Music and
/// sound can each be turned off; the choice is kept in PlayerPrefs.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static readonly string BGMOnKey = "BGM_ON";
    static readonly string SFXOnKey = "SFX_ON";

    static readonly int SEPoolSize = 8;

    public static AudioManager Instance { get; private set; }

    /// <summary>
    /// The volume every caller plays its effects at.
    /// </summary>
    public static float SEVolume { get { return 0.8f; } }

    public AudioClip MainUIBGM;
    public AudioClip DailyUIBGM;
    public AudioClip TutorialBGM;
    public AudioClip MainGameBGM;
    public AudioClip DailyGameBGM;

    /// <summary>
    /// One clip per ButtonSound value, in the enum's order.
    /// </summary>
    public AudioClip[] ButtonSounds;
    public AudioClip CubeMakeClip;
    public AudioClip GameClearClip;

    /// <summary>
    /// The current skin's block sounds, set by GamePlayer when a stage loads.
    /// </summary>
    public AudioClip[] BlockBlockSFXs { get; set; }

    AudioSource bgmSource;
    AudioClip currentBGM;
    List<AudioSource> freeSources = new List<AudioSource>();
    List<SoundEffect> playingEffects = new List<SoundEffect>();
    Coroutine bgmAfter;
    bool isPaused;

    public bool IsBGMOn
    {
        get { return PlayerPrefs.GetInt(BGMOnKey, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(BGMOnKey, value ? 1 : 0);
            if (value)
            {
                // The music that was asked for while it was off starts now.
                AudioClip clip = currentBGM;
                currentBGM = null;
                PlayBGM(clip);
            }
            else
            {
                StopSource();
            }
        }
    }

    public bool IsSFXOn
    {
        get { return PlayerPrefs.GetInt(SFXOnKey, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(SFXOnKey, value ? 1 : 0);
            if (!value)
            {
                for (int i = 0; i < playingEffects.Count; i++)
                {
                    playingEffects[i].source.Stop();
                }
            }
        }
    }

    void Awake()
    {
        Instance = this;

        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;

        for (int i = 0; i < SEPoolSize; i++)
        {
            GameObject obj = new GameObject("SE" + i);
            obj.transform.parent = transform;
            freeSources.Add(obj.AddComponent<AudioSource>());
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    void Update()
    {
        // Finished effects give their source back to the pool; a paused source is not playing
        // either, so nothing is given back while paused.
        if (isPaused)
            return;

        for (int i = playingEffects.Count - 1; i >= 0; i--)
        {
            SoundEffect effect = playingEffects[i];
            if (effect.isEnd())
            {
                playingEffects.RemoveAt(i);
                freeSources.Add(effect.source);
            }
            else
            {
                effect.UpdateSoundEffect();
            }
        }
    }

    void PlayBGM(AudioClip clip)
    {
        if (clip == null)
            return;

        // Asking again for the music that is on keeps it going.
        if (clip == currentBGM && (bgmSource.isPlaying || !IsBGMOn))
            return;

        currentBGM = clip;
        bgmSource.Stop();

        if (!IsBGMOn)
            return;

        bgmSource.clip = clip;
        bgmSource.time = 0f;
        bgmSource.Play();
        if (isPaused)
            bgmSource.Pause();
        Debug.Log("[Audio] bgm " + clip.name);
    }

    AudioClip UIBGM(GameMode mode)
    {
        return mode == GameMode.Daily ? DailyUIBGM : MainUIBGM;
    }

    AudioClip GameBGM(GameMode mode)
    {
        if (mode == GameMode.Daily)
            return DailyGameBGM;
        if (mode == GameMode.Tutorial)
            return TutorialBGM;
        return MainGameBGM;
    }

    public void PlayUIBGM(GameMode mode)
    {
        StopBGMAfter();
        PlayBGM(UIBGM(mode));
    }

    public void PlayGameBGM(GameMode mode)
    {
        StopBGMAfter();
        PlayBGM(GameBGM(mode));
    }

    /// <summary>
    /// After the delay, the play music of the mode when isGameBGM, else its menu music; a music
    /// asked for in the meantime cancels it.
    /// </summary>
    public void PlayBGMAfter(bool isGameBGM, GameMode mode, float delay)
    {
        StopBGMAfter();
        bgmAfter = StartCoroutine(PlayBGMAfterEnum(isGameBGM ? GameBGM(mode) : UIBGM(mode), delay));
    }

    IEnumerator PlayBGMAfterEnum(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        bgmAfter = null;
        PlayBGM(clip);
    }

    void StopBGMAfter()
    {
        if (bgmAfter != null)
        {
            StopCoroutine(bgmAfter);
            bgmAfter = null;
        }
    }

    public void StopBGM()
    {
        StopBGMAfter();
        currentBGM = null;
        StopSource();
    }

    void StopSource()
    {
        if (bgmSource.isPlaying)
            Debug.Log("[Audio] bgm stop");
        bgmSource.Stop();
    }

    /// <summary>
    /// Holds the music and the effects where they are, e.g. while a video ad plays.
    /// </summary>
    public void Pause()
    {
        isPaused = true;
        bgmSource.Pause();
        for (int i = 0; i < playingEffects.Count; i++)
        {
            playingEffects[i].source.Pause();
        }
    }

    public void Resume()
    {
        isPaused = false;
        bgmSource.UnPause();
        for (int i = 0; i < playingEffects.Count; i++)
        {
            playingEffects[i].source.UnPause();
        }
    }

    public void PlaySE(AudioClip clip, Vector3 position, float volume, float pitch, bool fadeout)
    {
        if (clip == null || !IsSFXOn || isPaused)
            return;

        AudioSource source;
        if (freeSources.Count > 0)
        {
            source = freeSources[freeSources.Count - 1];
            freeSources.RemoveAt(freeSources.Count - 1);
        }
        else
        {
            // Every source is busy: the oldest effect gives up its source.
            source = playingEffects[0].source;
            playingEffects.RemoveAt(0);
            source.Stop();
        }

        source.transform.position = position;
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.time = 0f;
        source.Play();
        playingEffects.Add(new SoundEffect(source, volume, fadeout));
        Debug.Log("[Audio] se " + clip.name);
    }

    public void PlayButtonSound(ButtonSound sound)
    {
        int idx = (int)sound;
        if (ButtonSounds == null || idx >= ButtonSounds.Length)
            return;

        PlaySE(ButtonSounds[idx], Vector3.zero, SEVolume, 1f, false);
    }

    public void PlayCubeMakeSound(Vector3 position, float volume)
    {
        PlaySE(CubeMakeClip, position, volume, 1f, false);
    }

    public void PlayGameClear()
    {
        PlaySE(GameClearClip, Vector3.zero, SEVolume, 1f, false);
    }
}

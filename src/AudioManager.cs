using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the BGM and sound effects by the names in AUDIO.cs, loading the clips through Resources.
/// The volumes set by ChangeVolume apply to everything played afterwards and to the BGM playing now.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string BGM_PATH = "Audio/BGM/";
    private const string SE_PATH = "Audio/SE/";

    public static AudioManager Instance { get; private set; }

    private AudioSource bgmSource;
    private AudioSource seSource;

    private float bgmVolume = 1.0f;
    private float seVolume = 1.0f;
    // The per-track volume given to PlayBGM, scaled by bgmVolume.
    private float bgmTrackVolume = 1.0f;

    private Coroutine fadeOut;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
        seSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBGM(string name, float volume = 1.0f)
    {
        StopFadeOut();
        bgmSource.Stop();
        bgmTrackVolume = volume;
        bgmSource.clip = Resources.Load<AudioClip>(BGM_PATH + name);
        bgmSource.volume = bgmVolume * bgmTrackVolume;
        bgmSource.Play();
    }

    public void PlaySE(string name, float delay = 0.0f)
    {
        StartCoroutine(PlaySEDelayed(Resources.Load<AudioClip>(SE_PATH + name), delay));
    }

    private IEnumerator PlaySEDelayed(AudioClip clip, float delay)
    {
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }
        seSource.clip = clip;
        seSource.volume = seVolume;
        seSource.Play();
    }

    // Lowers the BGM to silence over time seconds, then stops it.
    public void FadeOutBGM(float time)
    {
        StopFadeOut();
        fadeOut = StartCoroutine(FadeOut(time));
    }

    private IEnumerator FadeOut(float time)
    {
        float start = bgmSource.volume;
        for (float t = 0.0f; t < time; t += Time.deltaTime)
        {
            bgmSource.volume = start * (1.0f - t / time);
            yield return null;
        }
        bgmSource.volume = 0.0f;
        bgmSource.Stop();
        fadeOut = null;
    }

    private void StopFadeOut()
    {
        if (fadeOut != null)
        {
            StopCoroutine(fadeOut);
            fadeOut = null;
        }
    }

    public void PauseBGM()
    {
        bgmSource.Pause();
    }

    public void RestartBGM()
    {
        bgmSource.UnPause();
    }

    public void ChangeVolume(float bgm, float se)
    {
        bgmVolume = bgm;
        seVolume = se;
        if (fadeOut == null)
        {
            bgmSource.volume = bgmVolume * bgmTrackVolume;
        }
        seSource.volume = seVolume;
    }
}

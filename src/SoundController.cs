/*
 * Both volumes are read from PlayerPrefs in Awake, defaulting to 1, so Start can apply the music
 * volume before the loop begins. Fx sources are made on the first use of each clip name and
 * cached, which lets ChangeFxState reach every fx source made so far. FadeOut counts unscaled
 * time, so it still runs while Time.timeScale is 0, as during PauseGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the music loop and the fx sounds. Both volumes are kept between runs; changing one applies it
/// at once to what plays.
/// </summary>
public class SoundController : MonoBehaviour
{
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private float fadeOutTime = 1f;

    private float fxVolume;
    private float musicVolume;
    private readonly Dictionary<string, AudioSource> fxSources = new Dictionary<string, AudioSource>();

    private void Awake()
    {
        fxVolume = PlayerPrefs.GetFloat("fxVolume", 1f);
        musicVolume = PlayerPrefs.GetFloat("musicVolume", 1f);
    }

    private void Start()
    {
        musicSource.loop = true;
        musicSource.volume = musicVolume;
        musicSource.Play();
    }

    public float GetFxVolume()
    {
        return fxVolume;
    }

    public void ChangeFxState(float volume)
    {
        fxVolume = volume;
        PlayerPrefs.SetFloat("fxVolume", volume);
        foreach (AudioSource source in fxSources.Values)
        {
            source.volume = volume;
        }
    }

    public void ChangeMusicState(float volume)
    {
        musicVolume = volume;
        PlayerPrefs.SetFloat("musicVolume", volume);
        musicSource.volume = volume;
    }

    /// <summary>
    /// Plays the named clip on the holder at fx volume; each clip keeps one source.
    /// </summary>
    public void AddFxSound(GameObject holder, string soundName, bool loop)
    {
        AudioSource source;
        // Sources are keyed by clip name alone, so a later call with another holder plays on the
        // source added to the first holder.
        if (!fxSources.TryGetValue(soundName, out source))
        {
            source = holder.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(soundName);
            fxSources[soundName] = source;
        }
        source.loop = loop;
        source.volume = fxVolume;
        source.Play();
        Debug.Log("Sound " + soundName);
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void FadeOutLoop()
    {
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        float elapsedTime = 0;
        while (elapsedTime < fadeOutTime)
        {
            elapsedTime += Time.unscaledDeltaTime;
            // The volume falls linearly to zero; with fadeOutTime 1 and musicVolume 0.8, it is 0.6
            // after 0.25 s. The last step can go slightly below zero, which AudioSource clamps.
            musicSource.volume = musicVolume * (1 - elapsedTime / fadeOutTime);
            yield return null;
        }
        musicSource.Stop();
        // Restoring the volume after Stop lets the next Play start at the saved music volume.
        musicSource.volume = musicVolume;
    }
}

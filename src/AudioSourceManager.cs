using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The AudioSources of one audio player's GameObject: a pool for sounds, grown by one whenever
/// every source is busy, and one source kept for the background music. Clips are matched by name.
/// </summary>
public class AudioSourceManager
{
    private GameObject owner;
    private List<AudioSource> audioSources = new List<AudioSource>();
    private AudioSource bgmAudioSource;
    private float soundVolume = 1f;

    public AudioSourceManager(GameObject owner)
    {
        this.owner = owner;
        bgmAudioSource = owner.AddComponent<AudioSource>();
    }

    /// <summary>
    /// A pool source that is not playing, so the same sound can play on two sources at once. Its
    /// loop flag is left as the last clip set it.
    /// </summary>
    public AudioSource GetFreeAudioSource()
    {
        for (int i = 0; i < audioSources.Count; i++)
        {
            if (!audioSources[i].isPlaying)
            {
                return audioSources[i];
            }
        }
        AudioSource source = owner.AddComponent<AudioSource>();
        source.volume = soundVolume;
        audioSources.Add(source);
        return source;
    }

    public AudioSource GetBgmAudiSource()
    {
        return bgmAudioSource;
    }

    /// <summary>
    /// Stops every source, the background music and all sounds.
    /// </summary>
    public void Stop()
    {
        bgmAudioSource.Stop();
        for (int i = 0; i < audioSources.Count; i++)
        {
            audioSources[i].Stop();
        }
    }

    public void StopPlayAudio(string clipName)
    {
        foreach (AudioSource source in AllSources())
        {
            if (source.isPlaying && source.clip != null && source.clip.name == clipName)
            {
                source.Stop();
            }
        }
    }

    public bool IsAuidoSourcesPlay(string clipName)
    {
        foreach (AudioSource source in AllSources())
        {
            if (source.isPlaying && source.clip != null && source.clip.name == clipName)
            {
                return true;
            }
        }
        return false;
    }

    public void AdjustBgmVolume(float volume)
    {
        bgmAudioSource.volume = volume;
    }

    /// <summary>
    /// Sets every pool source, and the ones added later, to this volume.
    /// </summary>
    public void AdjustSoundVolume(float volume)
    {
        soundVolume = volume;
        for (int i = 0; i < audioSources.Count; i++)
        {
            audioSources[i].volume = volume;
        }
    }

    private IEnumerable<AudioSource> AllSources()
    {
        yield return bgmAudioSource;
        foreach (AudioSource source in audioSources)
        {
            yield return source;
        }
    }
}

/*
 * Scales the volume of every child AudioSource by a shared sound-effects multiplier. Each source's
 * authored volume is kept so that any new multiplier is applied from that base. Start caches the
 * sources and volumes, subscribes to multiplier changes and applies the saved value.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    private void Start()
    {
        audioSources = GetComponentsInChildren<AudioSource>();
        originalVolumes = new float[audioSources.Length];
        for (int i = 0; i < audioSources.Length; i++)
        {
            originalVolumes[i] = audioSources[i].volume;
        }

        Singleton<Delegates>.Instance.SfxVolumeMultiplierChangedListeners += UpdateWithNewSfxVolumeMultiplier;
        // The saved multiplier is applied at start as well as on each change.
        UpdateWithNewSfxVolumeMultiplier(Singleton<GameManager>.Instance.SfxVolumeMultiplier());
    }

    /// <summary>
    /// A source's volume as authored, whatever the multiplier, zero included.
    /// </summary>
    public float OriginalVolume(AudioSource audioSource)
    {
        // The source must be one cached at Start. For any other source, IndexOf returns -1 and the
        // array access throws.
        return originalVolumes[System.Array.IndexOf(audioSources, audioSource)];
    }

    private void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.SfxVolumeMultiplierChangedListeners != null)
        {
            Singleton<Delegates>.Instance.SfxVolumeMultiplierChangedListeners -= UpdateWithNewSfxVolumeMultiplier;
        }
    }

    void UpdateWithNewSfxVolumeMultiplier(float aSfxVolumeMultiplier)
    {
        sfxVolumeMultiplier = aSfxVolumeMultiplier;
        for (int i = 0; i < audioSources.Length; i++)
        {
            // Computed from the cached volume, so changes never compound: an authored 0.8 with a
            // multiplier of 0.5 gives 0.4, and a later 1 restores 0.8.
            audioSources[i].volume = originalVolumes[i] * sfxVolumeMultiplier;
        }
    }

    private AudioSource[] audioSources;
    private float[] originalVolumes;

    public float sfxVolumeMultiplier = 1;
}

/*
 * Lets a slider set the sound-effects volume multiplier. On start it loads the saved multiplier
 * from GameManager into the slider. Each pointer release on a new value plays a cloned copy of the
 * assigned audio source at the scaled volume as a preview. Save must be called separately, and it
 * writes and reports the value only when it differs from the one loaded at start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class SfxVolumeSliderScript : MonoBehaviour, IPointerUpHandler
{
    public AudioSource audioSource;
    private AudioSource duplicateAudioSource;
    private float originalVolume;

    private Slider slider;

    // values

    private float initialValue;
    private float lastValue;

	// Use this for initialization
	void Start ()
    {
        slider = GetComponent<Slider>();
        initialValue = Singleton<GameManager>.Instance.SfxVolumeMultiplier();
        slider.value = initialValue;
        // Previews play on this clone, so the assigned source's own volume is never changed here.
        duplicateAudioSource = Instantiate(audioSource.gameObject).GetComponent<AudioSource>();
        // The base volume at a multiplier of 1, as authored, so a saved multiplier of 0 still
        // leaves a preview to scale.
        originalVolume = Singleton<AudioManager>.Instance.OriginalVolume(audioSource);

    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        // lastValue starts at 0, so a first release with the slider at 0 plays no preview.
        if (slider.value != lastValue)
        {
            lastValue = slider.value;
            // For example, an original volume of 0.8 and a slider value of 0.5 give a preview
            // volume of 0.4.
            duplicateAudioSource.volume = originalVolume * slider.value;
            duplicateAudioSource.Play();
        }
    }

    public void Save()
    {
        if (slider.value != initialValue)
        {
            Singleton<GameManager>.Instance.SetSfxVolumeMultiplier(slider.value);
            // The analytics value is a whole percentage, so 0.734 is reported as 73.
            int sfxVolumeMultiplier = Mathf.RoundToInt(slider.value * 100);
            Analytics.CustomEvent("setSfxVolumeMultiplier", new Dictionary<string, object>
            {
                { "sfxVolumeMultiplier", sfxVolumeMultiplier },
            });
        }
    }
}

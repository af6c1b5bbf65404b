/*
 * Plays the assigned audio source each time OnClick is invoked.
 */
using UnityEngine;

public class TestAudioScript : MonoBehaviour
{
    public AudioSource audioSource;

    public void OnClick()
    {
        audioSource.Play();
    }
}

/*
 * Registers this object's AudioSource with the audio manager while enabled and unregisters it on
 * disable, except while the application is quitting.
 */
using Teldavia;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceInit : TeldaviaBehaviour {

    private void OnEnable()
    {
        AudioManager.Instance.AddAudioSource(GetComponent<AudioSource>());
    }
    private void OnDisable()
    {
        if (isApplicationQuitting) return;
        AudioManager.Instance.RemoveAudioSource(GetComponent<AudioSource>());
    }
}

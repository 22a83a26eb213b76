/*
 * Maps sound-effect enum values to clips loaded from Resources on demand. Each SfxDefinition loads
 * its clip on the first request and caches it. The AudioPool scene singleton looks up the first
 * definition matching a given SFX.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

[Serializable]
public class SfxDefinition
{
    public SFX sfx;
    public string audioName;
    private AudioClip audioClip;

    public AudioClip GetAudioClip()
    {
        // An empty name yields null without touching Resources. A failed load leaves the cache
        // null, so the load is tried again on the next call.
        if (String.IsNullOrEmpty(audioName))
        {
            return null;
        }
        if (audioClip == null)
        {
            LoadAudio();
        }
        return audioClip;
    }

    private void LoadAudio()
    {
        audioClip = Resources.Load<AudioClip>(audioName); 
    }
}

public class AudioPool : MonoBehaviour {
    private static AudioPool _instance;
    [SerializeField]
    private List<SfxDefinition> SfxCollection;

    public static AudioPool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioPool>();
            }
            if (_instance == null)
            {
                Debug.LogError("AudioPool NOT FOUND");
            }
            return _instance;
        }
    }

	public AudioClip GetSFX(SFX sfx)
    {
        return SfxCollection.FirstOrDefault(s => s.sfx == sfx)?.GetAudioClip();
    }
}

/*
 * Caches the statue's Animator and AudioSource in Awake and fires FadeIn at Start when
 * startVisible is set. It also offers methods that play the fade-in sound and start or stop the
 * assigned particle system.
 */
using Teldavia;
using UnityEngine;

public class StatueFadeController : MonoBehaviour
{
    Animator anim;
    public ParticleSystem particle;
    public bool startVisible = false;

    AudioSource aSource;

    private void Awake(){
        anim = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        if (startVisible)
            anim.SetTrigger("FadeIn");
    }

    public void PlayAudio()
    {
        Singleton<AudioManager>.Instance.PlaySFX(SFX.ZORIA_HOLOGRAM_FADE_IN, aSource);
    }

    public void EnableParticle()
    {
        particle.Play();
    }

    public void DisableParticle()
    {
        particle.Stop();
    }
}

/*
 * Controls a drilling machine's animator flags, particle systems and engine sounds. Start sets
 * ShouldDrill false or KeepDrilling true from the inspector flags. It then fills particle with the
 * active ParticleSystems on this object and its children, replacing any inspector list. TurnOn and
 * TurnOff play or stop that set, and StopDrilling clears both animator flags. The sound methods
 * play through AudioManager on aSource: three via PlaySFXSustain and the stop sound via PlaySFX.
 */
using Teldavia;
using UnityEngine;

public class ParticleController : TeldaviaBehaviour
{
    public bool shouldDrill = true;
    public bool keepDrilling = false;
    public ParticleSystem[] particle;
    public AudioSource aSource;

    public void Start()
    {
        if(!shouldDrill)
            GetComponent<Animator>().SetBool(AnimationsID.ShouldDrill, false);
        if(keepDrilling)
            GetComponent<Animator>().SetBool(AnimationsID.KeepDrilling, true);
        particle = GetComponentsInChildren<ParticleSystem>();
    }

    public void TurnOn(){
        foreach(ParticleSystem p in particle){
            p.Play();
        }
    }

    public void TurnOff(){
        foreach(ParticleSystem p in particle){
            p.Stop();
        }
    }

    public void PlayDrillingSFX(){
        Singleton<AudioManager>.Instance.PlaySFXSustain(SFX.FURAFURA_DRILLING, aSource);
    }

    public void PlayStartingEnginesSFX(){
        Singleton<AudioManager>.Instance.PlaySFXSustain(SFX.FURAFURA_STARTING_ENGINES, aSource);
    }

    public void PlayIdleSFX(){
        Singleton<AudioManager>.Instance.PlaySFXSustain(SFX.FURAFURA_IDLE, aSource);
    }

    public void PlayStopEngineSFX(){
        Singleton<AudioManager>.Instance.PlaySFX(SFX.FURAFURA_STOP_ENGINES, aSource);
    }

    public void StopDrilling(){
        GetComponent<Animator>().SetBool(AnimationsID.ShouldDrill, false);
        GetComponent<Animator>().SetBool(AnimationsID.KeepDrilling, false);
    }

}

/*
 * Sets the on and off triggers of a computer screen animator and plays matching sounds. The
 * methods use the animator passed to them; the serialized one only gets a silent on trigger at
 * Start when isOn is set.
 */
using Teldavia;
using UnityEngine;

public class ComputerScreenAnimator : MonoBehaviour
{
    [SerializeField]
    Animator anim;
    [SerializeField]
    bool isOn;
    void Start()
    {
        if (isOn)
            anim.SetTrigger(AnimationsID.TurnOnComputerScreen);
    }

    public void TurnOnScreen(Animator animator)
    {
        animator.SetTrigger(AnimationsID.TurnOnComputerScreen);
        Singleton<AudioManager>.Instance.PlaySFX(SFX.COMPUTER_ON);
    }

    public void TurnOffScreen(Animator animator)
    {
        animator.SetTrigger(AnimationsID.TurnOffComputerScreen);
        Singleton<AudioManager>.Instance.PlaySFX(SFX.COMPUTER_OFF);
    }
  
}

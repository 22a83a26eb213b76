/*
 * Cutscene action that switches a computer screen on or off. After base.Execute it waits
 * delayBeforeExecution seconds, has the ComputerScreenAnimator on the animator's object play the
 * matching transition, and plays the matching sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Teldavia;

public class TurnOnComputerScreen : ActionBase
{
    public Animator animator;
    public bool turnOn;

    public override ActionBase DeepClone()
    {
        TurnOnComputerScreen action = ScriptableObject.CreateInstance<TurnOnComputerScreen>();

        action.waitFinish = waitFinish;
        action.delayBeforeExecution = delayBeforeExecution;
        action.animator = animator;
        action.turnOn = turnOn;

        return action;
    }

    public override IEnumerator Execute()
    {
        if (mute) yield break;
        yield return base.Execute();
        
        // A null animator makes the action end with no wait, no animation and no sound.
        if(animator != null)
        {
            yield return new WaitForSeconds(delayBeforeExecution);
            if (turnOn)
            {
                animator.GetComponent<ComputerScreenAnimator>().TurnOnScreen(animator);
                AudioManager.Instance.PlaySFX(SFX.COMPUTER_ON);
            }
            else
            {
                animator.GetComponent<ComputerScreenAnimator>().TurnOffScreen(animator);
                AudioManager.Instance.PlaySFX(SFX.COMPUTER_OFF);
            }
        } 
    }
}

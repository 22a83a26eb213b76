/*
 * While its state runs, passes the animator's LeverRot float to the player controller. This
 * happens only between normalized time 0.4 and 0.8 when playing forward, or between 0.2 and 0.6
 * when playing in reverse.
 */
using Teldavia;
using UnityEngine;

public class PlayerLeverAnimBehaviour : StateMachineBehaviour
{
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(stateInfo.speed > 0 && (stateInfo.normalizedTime > 0.8f || stateInfo.normalizedTime < 0.4f)
            || stateInfo.speed < 0 && (stateInfo.normalizedTime > 0.6f || stateInfo.normalizedTime < 0.2f))
            return;
        float leverRot = animator.GetFloat("LeverRot");
        PlayerController.instance.SetCurrentLeverAngle(leverRot);
    }
}

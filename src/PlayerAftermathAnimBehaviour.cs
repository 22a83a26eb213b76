/*
 * When its animator state exits, tells the player controller the aftermath animation has finished.
 */
using Teldavia;
using UnityEngine;

public class PlayerAftermathAnimBehaviour : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerController.instance.FinishAfterMathAnimation();
    }
}

/*
 * When its animator state exits, makes the player release the carried object.
 */
using Teldavia;
using UnityEngine;

public class PlayerThrowAnimBehaviour : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerController.instance.ReleaseCarryable();
    }
}

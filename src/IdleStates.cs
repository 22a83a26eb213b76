/*
 * When its animator state exits, sets IdleIndex to a random 0, 1 or 2.
 */
using UnityEngine;

public class IdleStates : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int rand = Random.Range(0, 3);
        animator.SetInteger("IdleIndex", rand);
    }
}

/*
 * On entering its animator state, opens the player's tablet view.
 */
using Teldavia;
using UnityEngine;

public class PlayerTabletViewAnimBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerController.instance.OpenTabletView();
    }
}

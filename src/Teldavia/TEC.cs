/*
 * An interactable that freezes the player and sets the screen animator's open flag. Two seconds
 * later it opens the player's TEC tablet with selectedDialogueText and this object. Interact never
 * calls its end callback, and Close only clears the animator flag.
 */
using System;
using UnityEngine;

namespace Teldavia
{
    public class TEC : InteractableBase
    {
        [Header("TEC")]
        public Animator screenAnimator;

        public string selectedDialogueText;
        public string selectedDialogueKey;
        public int dialogueItemIndex;
        
        public override void Interact(Action endOfInteractionCallback)
        {
            Open();
        }

        public void Open()
        {
            PlayerController.instance.Freeze();
            screenAnimator.SetBool(AnimationsID.TecOpen, true);
            Invoke(2f, () =>
            {
                PlayerController.instance.OpenTabletTEC(selectedDialogueText, this);
            });
        }

        public void Close()
        {
            screenAnimator.SetBool(AnimationsID.TecOpen, false);
        }
    }
}

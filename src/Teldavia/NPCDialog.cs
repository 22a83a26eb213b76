/*
 * An interactable that shows each string in _phrases in order through the shared Dialog. It waits
 * for each Show call to finish before the next one, then calls the end callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Teldavia.UI;
using UnityEngine;

namespace Teldavia
{
    public class NPCDialog : InteractableBase
    {
        public List<string> _phrases;

        private Action _hideDialogCallback;

        public override void Interact(Action endOfInteractionCallback)
        {
            // The stored callback is replaced on each interaction. With an empty list the callback
            // runs immediately, inside StartCoroutine.
            _hideDialogCallback = endOfInteractionCallback;
            StartCoroutine(ShowPhrases());
        }

        IEnumerator ShowPhrases()
        {
            foreach (string phrase in _phrases)
            {
                yield return Dialog.instance.Show(phrase, true, true, false);
            }
            DialogHideCallback();
        }

        private void DialogHideCallback()
        {
            if (_hideDialogCallback != null) _hideDialogCallback();
        }
    }
}

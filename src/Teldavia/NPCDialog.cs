using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teldavia
{
    public class NPCDialog : InteractableBase
    {
        public List<string> _phrases;

        private Action _hideDialogCallback;

        public override void Interact(Action endOfInteractionCallback)
        {
            _hideDialogCallback = endOfInteractionCallback;
        }

        private void DialogHideCallback()
        {
            if (_hideDialogCallback != null) _hideDialogCallback();
        }
    }
}

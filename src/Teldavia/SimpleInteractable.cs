/*
 * An interactable that fires its UnityEvent, then runs an optional Cinematic. It calls the end
 * callback when that cinematic finishes, or straight away when there is none.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Teldavia
{
    public class SimpleInteractable : InteractableBase
    {
        public UnityEvent OnInteract;
        public Cinematic OnInteractCinematic;

        public override void Interact(Action endOfInteractionCallback)
        {
            OnInteract.Invoke();
            if(OnInteractCinematic != null)
            {
                // The lambda checks for null, so Execute always receives a non-null callback.
                OnInteractCinematic.Execute(this, () =>
                {
                    if (endOfInteractionCallback != null) endOfInteractionCallback();
                });
            }
            else
            {
                if (endOfInteractionCallback != null) endOfInteractionCallback();
            }
        }
    }
}

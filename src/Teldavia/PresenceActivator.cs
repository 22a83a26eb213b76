/*
 * A trigger volume that runs a Cinematic when any collider enters or leaves it, but only while
 * canInteract is true. By default it turns canInteract off after the first enter, which also
 * blocks the exit cinematic.
 */
using Teldavia;
using UnityEngine;

namespace Teldavia
{
    [RequireComponent(typeof(BoxCollider))]
    public class PresenceActivator : TeldaviaBehaviour
    {

        public bool autoDisableOnEnter = true;
        public bool autoDisableOnExit = true;

        /// <summary>
        /// Starts false unless set in the Inspector or by other code; nothing fires until it is
        /// true.
        /// </summary>
        public bool canInteract;

        public Cinematic OnEnterCinematic;
        public Cinematic OnExitCinematic;

        public Color corGizmo = new Color(0.3f, 0.9f, 1f, 0.4f);

        void Awake()
        {
            // Puts the object on layer 20 at startup, so which colliders reach these triggers
            // depends on that layer's collision settings.
            gameObject.layer = 20;
        }

        /// <summary>
        /// The other collider is not checked, so any trigger contact counts.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (!canInteract) return;
            if(OnEnterCinematic != null) OnEnterCinematic.Execute(this);
            if (autoDisableOnEnter) canInteract = false;
        }

        void OnTriggerExit(Collider other)
        {
            if (!canInteract) return;
            if (OnExitCinematic != null) OnExitCinematic.Execute(this);
            if (autoDisableOnExit) canInteract = false;
        }
    }
}

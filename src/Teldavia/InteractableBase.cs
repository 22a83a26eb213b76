/*
 * Abstract base for clickable scene objects. When canInteract is set, a pointer click on the
 * object's trigger collider asks the player controller to interact with it; subclasses implement
 * Interact and receive a callback for when they finish. While enabled, the object listens to the
 * player's lift and drop events: one that can't be used while carrying is deactivated on lift and
 * reactivated on drop. Before a scene load it unsubscribes itself and sets _isLoadingNewScene, so
 * OnDisable does not unsubscribe a second time.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Teldavia
{
    [RequireComponent(typeof(Collider))]
    public abstract class InteractableBase : TeldaviaBehaviour, IPointerClickHandler
    {
        [Header("Interactable Base")]
        [Tooltip("Distancia que o aventureiro se posiciona antes de interagir")]
        public float interactDistance = 2.5f;

        public bool canInteract = false;
        public bool canInteractWhilePlayerCarryingSomething = false;
        /// <summary>
        /// Set when a lift deactivated this object; it tells the next drop to reactivate it.
        /// </summary>
        bool _needReactivate = false;
        protected bool _isLoadingNewScene;
        public abstract void Interact(Action endOfInteractionCallback);

        /// <summary>
        /// Runs in the editor and forces the required collider to be a trigger.
        /// </summary>
        public virtual void OnValidate()
        {
            GetComponent<Collider>().isTrigger = true;
        }

        public virtual void Activate()
        {
            canInteract = true;
        }

        public virtual void Deactivate()
        {
            canInteract = false;
        }

        /// <summary>
        /// Returns the point interactDistance units from this object toward the player, without
        /// flattening height. For example, object at the origin, player at (5,0,0) and the default
        /// 2.5 give (2.5,0,0).
        /// </summary>
        public virtual Vector3 InteractionPosition()
        {
            Vector3 playerDirection = (PlayerController.instance.transform.position - transform.position).normalized;
            return transform.position + playerDirection * interactDistance;
        }

        public virtual void OnEnable()
        {
            // Needs PlayerController.instance and SceneLoader.Instance to exist whenever the
            // object is enabled.
            PlayerController.instance.OnCarryableLifted.AddListener(PlayerLiftedSomething);
            PlayerController.instance.OnCarryableDroped.AddListener(PlayerDroppedSomething);
            SceneLoader.Instance.BeforeLoadScene += OnBeforeLoadNewScene;
        }

        private void OnBeforeLoadNewScene()
        {
            _isLoadingNewScene = true;
            SceneLoader.Instance.BeforeLoadScene -= OnBeforeLoadNewScene;
            PlayerController.instance.OnCarryableLifted.RemoveListener(PlayerLiftedSomething);
            PlayerController.instance.OnCarryableDroped.RemoveListener(PlayerDroppedSomething);
        }

        public virtual void OnDisable()
        {
            if (isApplicationQuitting || _isLoadingNewScene) return;

            PlayerController.instance.OnCarryableLifted.RemoveListener(PlayerLiftedSomething);
            PlayerController.instance.OnCarryableDroped.RemoveListener(PlayerDroppedSomething);
            SceneLoader.Instance.BeforeLoadScene -= OnBeforeLoadNewScene;
        }

        /// <summary>
        /// If the object is active and not allowed while carrying, it deactivates and remembers to
        /// reactivate. If it is already inactive, the flag is cleared so a drop won't activate it.
        /// Objects allowed while carrying keep their flag unchanged.
        /// </summary>
        void PlayerLiftedSomething()
        {
            if(canInteract)
            {
                if(!canInteractWhilePlayerCarryingSomething)
                {
                    _needReactivate = true;
                    Deactivate();
                    return;
                }
            }
            else
            {
                _needReactivate = false;
            }
        }

        void PlayerDroppedSomething()
        {
            if(_needReactivate)
            {
                Activate();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are ignored while canInteract is false.
            if (!canInteract) return;
            PlayerController.instance.InteractWith(this);
        }
    }
}

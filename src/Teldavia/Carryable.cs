/*
 * An object the player can lift and place. Interacting disables its nav-mesh obstacle, attaches it
 * to the PlayerController, raises OnLiftedByPlayerEvent, runs an optional cinematic and gives
 * control back after 1 s. Grabbed and Dropped switch the obstacle and physics collider together. A
 * particle highlight, created once as a child, shows only while the object can be interacted with.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Teldavia
{
    [RequireComponent(typeof(Collider))]
    public class Carryable : InteractableBase
    {
        public string carryableID;
        public Cinematic OnLiftedByPlayerCinematic;
        public NavMeshObstacle obstacle;
        public Collider physicCollider;

        /// <summary>
        /// Raised on every lift; a DroppableArea holding this object uses it to empty its slot.
        /// </summary>
        public event Action OnLiftedByPlayerEvent;

        GameObject _particleEffect;

        public void InitEffects()
        {
            if (_particleEffect == null)
            {
                // Created once and kept under this transform, so re-enabling reuses it.
                _particleEffect = Instantiate(ParticlePool.Instance.carryableParticlePrefab, transform);
            }

            StopParticles();
        }

        public override void Interact(Action endOfInteractionCallback)
        {
            if (obstacle != null)
            {
                obstacle.enabled = false;
            }
            PlayerController.instance.AttachCarryable(this);

            if (OnLiftedByPlayerEvent != null)
            {
                OnLiftedByPlayerEvent();
            }

            if (OnLiftedByPlayerCinematic != null)
            {
                OnLiftedByPlayerCinematic.Execute(this);
            }

            if (endOfInteractionCallback != null)
            {
                //setamos isto como parte do carryable. devolvemos o controle do player somente depois de um tempo
                Invoke(1f, endOfInteractionCallback);
            }
        }

        /// <summary>
        /// While carried, the object neither blocks nav-mesh agents nor collides.
        /// </summary>
        public void Grabbed()
        {
            if (obstacle != null)
            {
                obstacle.enabled = false;
            }
            if (physicCollider != null)
            {
                physicCollider.enabled = false;
            }
        }

        public void Dropped()
        {
            if (obstacle != null)
            {
                obstacle.enabled = true;
            }
            if (physicCollider != null)
            {
                physicCollider.enabled = true;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            InitEffects();
        }

        public override void OnDisable()
        {
            base.OnDisable();
        }

        public override void Activate()
        {
            base.Activate();
            canInteract = true;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // Hides the highlight as soon as the object stops being interactable.
            StopParticles();
            canInteract = false;
        }

        public void PlayParticles()
        {
            // Shown only while interactable and not already showing, so repeated calls do not
            // restart it.
            if (canInteract && !_particleEffect.activeInHierarchy)
            {
                _particleEffect.SetActive(true);
            }
        }

        public void StopParticles()
        {
            // Expects InitEffects to have run, which OnEnable does.
            _particleEffect.SetActive(false);
        }

    }
}

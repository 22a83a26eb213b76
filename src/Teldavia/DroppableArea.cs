/*
 * A slot where a carried object can be set down. It starts inactive, activates and plays its fx
 * when the player lifts a fitting object, and deactivates on any drop. Interacting takes the
 * carried object and raises OnDroppedEvent. About 0.7 s later it plays a sound, returns control
 * and listens for that object's next lift, which empties the slot and reactivates it. A Carryable
 * already childed at start counts as loaded.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Teldavia
{
    [Serializable] public class DroppedEvent : UnityEvent<Transform> { }
    public class DroppableArea : InteractableBase
    {
        public ParticleSystem fx;
        [SerializeField] ParticleSystem _loadedFX;
        public Cinematic OnDroppedCinematic;
        public DroppedEvent OnDroppedEvent;

        /// <summary>
        /// Null means the slot is empty.
        /// </summary>
        Carryable _currentCarryable = null;

        public Carryable CurrentCarryable { get { return _currentCarryable; } }

        private void Start()
        {
            // Deactivated first so the slot is not interactable until something is lifted.
            Deactivate();

            Carryable carryable = GetComponentInChildren<Carryable>();
            if (carryable != null)
            {
                _currentCarryable = carryable;
                _currentCarryable.OnLiftedByPlayerEvent += ReleaseCarryable;
            }
        }

        public override void OnEnable()
        {
            // Needs PlayerController.instance to exist whenever this component is enabled.
            PlayerController.instance.OnCarryableLifted.AddListener(Player_OnCarryableLiftedListener);
            PlayerController.instance.OnCarryableDroped.AddListener(Player_OnCarryableDropedListener);

            SceneLoader.Instance.BeforeLoadScene += OnBeforeLoadNewScene;
            if (_currentCarryable != null)
                _currentCarryable.OnLiftedByPlayerEvent += ReleaseCarryable;
        }

        void OnBeforeLoadNewScene()
        {
            // Detaches ahead of a scene load. The flag makes OnDisable, which runs as the old
            // scene unloads, skip removing the listeners a second time.
            _isLoadingNewScene = true;
            SceneLoader.Instance.BeforeLoadScene -= OnBeforeLoadNewScene;

            PlayerController.instance.OnCarryableLifted.RemoveListener(Player_OnCarryableLiftedListener);
            PlayerController.instance.OnCarryableDroped.RemoveListener(Player_OnCarryableDropedListener);
        }

        public override void OnDisable()
        {
            if (isApplicationQuitting || _isLoadingNewScene)
                return;

            PlayerController.instance.OnCarryableLifted.RemoveListener(Player_OnCarryableLiftedListener);
            PlayerController.instance.OnCarryableDroped.RemoveListener(Player_OnCarryableDropedListener);
            SceneLoader.Instance.BeforeLoadScene -= OnBeforeLoadNewScene;

            if (_currentCarryable != null)
            {
                _currentCarryable.OnLiftedByPlayerEvent -= ReleaseCarryable;
            }
        }

        void Player_OnCarryableLiftedListener()
        {
            // A loaded slot reacts only to its own object being lifted; an empty slot reacts to
            // any lift.
            if (_currentCarryable != null && _currentCarryable != PlayerController.instance.GetCurrentCarryable())
                return;

            if (fx != null)
            {
                // If the fx GameObject is inactive, it is activated first, since an inactive
                // particle system shows nothing.
                if (fx.gameObject.activeInHierarchy)
                {
                    fx.Play();
                }
                else
                {
                    fx.gameObject.SetActive(true);
                    fx.Play();
                }
            }
            Activate();
        }

        void Player_OnCarryableDropedListener()
        {
            if (fx != null)
                fx.Stop();
            Deactivate();
        }

        public override void Interact(Action endOfInteractionCallback)
        {
            // Read before DeattachCarryable hands the object to this area.
            _currentCarryable = PlayerController.instance.GetCurrentCarryable();
            PlayerController.instance.DeattachCarryable(this);

            if (OnDroppedCinematic != null)
            {
                OnDroppedCinematic.Execute(this);
            }


            //informa ao terminal que o personagem dropou o objeto
            OnDroppedEvent.Invoke(_currentCarryable.transform);

            Invoke(.7f, ()=>
            {
                Singleton<AudioManager>.Instance.PlaySFX(SFX.GRAB_DROP_CORRECT, transform);
                if(endOfInteractionCallback != null)
                    endOfInteractionCallback();

                // Subscribing marks the object as placed here, so its next lift calls
                // ReleaseCarryable.
                _currentCarryable.OnLiftedByPlayerEvent += ReleaseCarryable;

                if (_loadedFX != null)
                {
                    _loadedFX.Play();
                }
            });
        }

        void ReleaseCarryable()
        {
            // Unsubscribes first so each placement releases the slot once; Activate lets the same
            // object be put back.
            _currentCarryable.OnLiftedByPlayerEvent -= ReleaseCarryable;
            _currentCarryable = null;
            Activate();

            if (_loadedFX != null)
            {
                _loadedFX.Stop();
            }
        }
    }
}

/*
 * Drives the player character: NavMeshAgent movement, combat against a Zorg, carrying objects,
 * pulling levers, the tablet close-up view and the end-of-episode star animation, plus energy that
 * feeds back into walking speed. Input arrives through MoveTo and InteractWith, which run
 * coroutines that wait for the agent to arrive, turn the player with Align and then interact.
 * Freeze and Unfreeze share the _freezed flag, which gates both input paths; tablet, lever, carry
 * and aftermath sequences freeze first and unfreeze later, either through a delayed Invoke or a
 * paired method. Energy changes raise OnEnergyChanged, and Update rescales agent speed from the
 * energy ratio every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using DG.Tweening;
using Teldavia.Challenge.UI;
using Teldavia.Persistence;
using System;

namespace Teldavia
{
    public class PlayerController : TeldaviaBehaviour
    {
        /// PROPERTIES
        private static PlayerController _instance;
        /// <summary>
        /// Lazy singleton lookup: while no instance is cached, each access searches the scene with
        /// FindObjectOfType, and the first match is kept.
        /// </summary>
        public static PlayerController instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<PlayerController>();
                }
                return _instance;
            }
        }

        [SerializeField] private ParticleSystem _hitEffectPrefab;
        /// <summary>
        /// One hit effect is created on the first hit, parented to the player and reused for every
        /// later hit.
        /// </summary>
        private ParticleSystem _hitEffectInstance;


        [HideInInspector] public UnityEvent OnCarryableLifted = new UnityEvent();
        [HideInInspector] public UnityEvent OnCarryableDroped = new UnityEvent();

        [HideInInspector] public UnityEvent OnEnergyChanged = new UnityEvent();

        [HideInInspector] public DestinationEvent OnStartMove = new DestinationEvent();
        [HideInInspector] public UnityEvent OnReachDestination = new UnityEvent();


        [Header("Attributes")]
        [SerializeField] private int _maxEnergy = 10;
        /// <summary>
        /// Starting energy as set in the inspector; only writes through CurrentEnergy are clamped
        /// to 0.._maxEnergy.
        /// </summary>
        [SerializeField] private int _currentyEnergy = 10;
        [SerializeField] private float _minSpeed = 3;
        [SerializeField] private float _maxSpeed = 7;

        public float CurrentEnergyPercent
        {
            // Float cast avoids integer division: 5 of 10 gives 0.5 rather than 0.
            get { return (float)_currentyEnergy / _maxEnergy; }
        }
        public int CurrentEnergy
        {
            get { return _currentyEnergy; }
            set
            {
                // Clamped before the event fires, so listeners never see a value outside
                // 0.._maxEnergy; the event fires on every write, even when the value does not
                // change.
                _currentyEnergy = Mathf.Clamp(value, 0, _maxEnergy);
                OnEnergyChanged.Invoke();
            }
        }
        public bool Freezed
        {
            get { return _freezed; }
        }

        [SerializeField] private LayerMask _interactionMask;

        [Header("Components")]
        [SerializeField] private ParticleSystem attackFX;
        [SerializeField] private starFxController starsFx;
        [SerializeField] private Transform carriableAnchor;
        [SerializeField] private Animator _animator;
        [SerializeField] private NavMeshAgent _agent;

        [Header("Move & Animation Params")]
        [SerializeField] private float animationDamp = .2f;
        [SerializeField] private float alignedAngle = 2.0f;


        [Header("Tablet View")]
        public Transform tablet3DPivot;
        public GameObject meshAventureiro;
        public GameObject meshTabletPlayer;
        public Animator tabletAnimator;
        public GameObject EmissiveScreen;


        /// GLOBAL

        private Coroutine _moveAndInteractCo;
        private Coroutine _waitForAgentArrivesDestinationCo;

        private bool _attacking = false;
        private Zorg _lastAttackingZorg;
        private bool _freezed;
        private Carryable _currentCarryableAttached;
        private TEC _currentOpenTEC;
        private Lever _lever;

        /* CHALLENGE */
        public void AddEnergyCube()
        {
            // Raises the profile's cube count, saves it under S_ENERGY_CUBES, then adds one energy
            // point, which the setter caps at _maxEnergy.
            UserProfile.Instance.conceptMap.energyCubes++;
            UserProfile.Instance.UpdateEnergyCubes();
            PersistenceManager.Instance.SetInt("S_ENERGY_CUBES", UserProfile.Instance.conceptMap.energyCubes);
            CurrentEnergy++;
        }

        public Carryable GetCurrentCarryable()
        {
            return _currentCarryableAttached;
        }

        /* INTERACTIONS */
        public void Hit(int dam, Zorg zorg, Vector3 position)
        {
            // Energy is lowered through the clamping setter, so a 5-damage hit at 2 energy leaves
            // 0, not -3.
            _animator.SetTrigger(AnimationsID.PlayerHit);

            CurrentEnergy -= dam;

            if (_hitEffectInstance == null)
            {
                _hitEffectInstance = Instantiate(_hitEffectPrefab, position, Quaternion.identity, transform);
            }
            // The shared instance is moved to each new hit point before it is replayed.
            _hitEffectInstance.transform.position = position;

            PlayHitEffect();
        }

        private void PlayHitEffect()
        {
            // Stopping first restarts the effect when hits come faster than it finishes.
            if (_hitEffectInstance.isPlaying)
            {
                _hitEffectInstance.Stop();
            }
            _hitEffectInstance.Play();

            AudioManager.Instance.PlaySFX(SFX.PLAYER_HIT, transform);
        }

        public void PlayListeningAnimation()
        {
           _animator.SetBool(AnimationsID.PlayerListening, true);
        }

        public void StopListeningAnimation()
        {
            _animator.SetBool(AnimationsID.PlayerListening, false);
        }

        public void SetPosition(Vector3 position)
        {
            _agent.Warp(position);
        }
        public void EnableNavMeshAgent(bool enableNavMeshAgent)
        {
            // Only writes when the state differs; isActiveAndEnabled is also false while the
            // GameObject is inactive.
            if (enableNavMeshAgent != _agent.isActiveAndEnabled)
            {
                _agent.enabled = enableNavMeshAgent;
            }
        }

        #region MONOS
        private void Start()
        {
            Tablet.instance.Initialize(tablet3DPivot);
        }

        private void Update()
        {
            // Speed is lerped by the energy ratio: with min 3, max 7 and 5/10 energy, 3 + 4 * 0.5
            // = 5; zero energy gives 3, full energy gives 7.
            _agent.speed = _minSpeed + (_maxSpeed - _minSpeed) * CurrentEnergyPercent;

            // Counts as moving only with a desired speed above 0.5 while still farther than the
            // agent radius from the goal; otherwise the idle flag is set.
            bool playerIsMoving = _agent.desiredVelocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;

            if (playerIsMoving)
            {
                // The move parameter is damped only while moving; Freeze is what sets it straight
                // to 0.
                _animator.SetFloat(AnimationsID.PlayerMove, _agent.desiredVelocity.magnitude, animationDamp, Time.deltaTime);
            }
            
            _animator.SetBool(AnimationsID.PlayerIdle, !playerIsMoving);
        }
        #endregion

        #region COMBAT
        public void Attack(Zorg zorg)
        {
            // Switching targets: release the previous Zorg's death listener, resume its FSM and
            // stop the current attack before binding to the new one.
            if (_lastAttackingZorg != null)
            {
                _lastAttackingZorg.OnDie.RemoveListener(StopAttack);
                _lastAttackingZorg.ResumeFSM();

                _lastAttackingZorg = null;
                StopAttack();
            }

            _lastAttackingZorg = zorg;

            PlayerAttack();
            AudioManager.Instance.PlaySFXSustain(SFX.PLAYER_ATTACK_SUSTAIN, transform);
            // Ties the attack's end to the target's death, so StopAttack runs when the Zorg dies.
            zorg.OnDie.AddListener(StopAttack);

        }

        private void PlayerAttack()
        {
            _animator.SetBool(AnimationsID.PlayerAttack, true);
            // Only starts the effect when it is stopped, so repeated attacks do not restart it.
            if (attackFX.isStopped)
            {
                attackFX.Play(true);
            }
            _attacking = true;
        }

        /// <summary>
        /// Turns the player in the horizontal plane toward direction one step per frame until
        /// within alignedAngle degrees, then snaps to the exact heading; the position argument is
        /// not read.
        /// </summary>
        private IEnumerator Align(Vector3 position, Vector3 direction)
        {
            bool aligned = false;

            // Slerp between rotations until aligned
            while (!aligned)
            {
                // Calculate aligned angle
                Vector3 currentDirection = transform.forward;
                Vector3 goalDirection = direction;

                // Y is zeroed on both vectors so pitch never counts toward the angle.
                currentDirection.y = 0;
                goalDirection.y = 0;

                float diff = Vector3.Angle(currentDirection, goalDirection);

                if (diff > alignedAngle)
                {
                    // Slerp clamps its factor to 1, so a larger angularSpeed * deltaTime turns
                    // further each frame, up to the full goal in one step.
                    Quaternion result = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(goalDirection), Time.deltaTime * _agent.angularSpeed);

                    Vector3 euler = result.eulerAngles;
                    // X and Z euler angles are cleared to keep the player upright.
                    euler.x = 0;
                    euler.z = 0;

                    transform.eulerAngles = euler;
                }
                if (diff <= alignedAngle)
                {
                    transform.rotation = Quaternion.LookRotation(goalDirection);

                    aligned = true;
                }

                yield return null;
            }

        }
        #endregion

        #region INTERACTIONS

        private void StopAttack()
        {
            // Stops the attack sustain sound, detaches from the current Zorg and resumes its FSM,
            // then clears the animator flag and stops and clears the attack particles.
            AudioManager.Instance.StopSFXSustain();
            if (_lastAttackingZorg != null)
            {
                _lastAttackingZorg.OnDie.RemoveListener(StopAttack);
                _lastAttackingZorg.ResumeFSM();

                _lastAttackingZorg = null;
                StopAttack();
            }

            _animator.SetBool(AnimationsID.PlayerAttack, false);
            _attacking = false;

            if (!attackFX.isStopped) { attackFX.Stop(); attackFX.Clear(); }
        }

        public void InteractWith(InteractableBase interactableBase)
        {
            if (_freezed) { return; }

            // Only one move-and-interact sequence runs at a time; a new request cancels the old
            // one.
            if (_moveAndInteractCo != null) { CancelMoveToInteract(); }
            _moveAndInteractCo = StartCoroutine(MoveAlignAndInteractTo(interactableBase));
        }

        public void MoveTo(Vector3 worldPosition)
        {
            if (_freezed) { return; }

            // The destination is set before OnStartMove fires, so listeners see the new path
            // target.
            _agent.destination = worldPosition;
            _agent.isStopped = false;

            OnStartMove.Invoke(worldPosition);
            if (_attacking) { StopAttack(); }
            if (_moveAndInteractCo != null) { CancelMoveToInteract(); }
            // Restarting the arrival watcher means only the latest move raises OnReachDestination;
            // a stopped watcher never raises it.
            if (_waitForAgentArrivesDestinationCo != null) { StopCoroutine(_waitForAgentArrivesDestinationCo); }

            _waitForAgentArrivesDestinationCo = StartCoroutine(WaitForAgentArrivesDestination());
        }

        public void Drop()
        {
            // Casts a box with half extents (0, 0.4, 0), centred half a unit above the player, one
            // unit forward against _interactionMask, triggers included; any hit blocks the drop
            // and plays the refusal sound.
            bool dropIsAllowed = !Physics.BoxCast(
                                                    transform.position + Vector3.up * .5f,
                                                    Vector3.up * .4f,
                                                    transform.forward,
                                                    transform.rotation,
                                                    1f,
                                                    _interactionMask,
                                                    QueryTriggerInteraction.Collide
                                                 );

            if (dropIsAllowed)
            {
                DeattachCarryable(null);
            }
            else
            {
                AudioManager.Instance.PlaySFX(SFX.GRAB_DROP_NOT_ALLOWED, transform);
            }
        }

        private IEnumerator MoveAlignAndInteractTo(InteractableBase ib)
        {
            // Walks to the interactable's interaction point and waits for arrival, then faces from
            // that point toward the object's centre before calling Interact.
            _agent.SetDestination(ib.InteractionPosition());
            OnStartMove.Invoke(ib.InteractionPosition());
            yield return StartCoroutine(WaitForAgentArrivesDestination());

            yield return Align(ib.InteractionPosition(), ib.transform.position - ib.InteractionPosition());

            ib.Interact(null);
        }

        private IEnumerator WaitForAgentArrivesDestination()
        {
            bool walking = true;
            while (walking)
            {
                // A disabled agent ends the wait at once, but OnReachDestination still fires
                // below.
                if (!_agent.enabled) { break; }

                // remainingDistance is only meaningful once path calculation has finished, hence
                // the pathPending check.
                if (!_agent.pathPending)
                {
                    if (_agent.remainingDistance <= _agent.stoppingDistance)
                    {
                        // Arrival needs both being within stopping distance and either having no
                        // path or zero velocity, so the agent has actually come to rest.
                        if (!_agent.hasPath || Mathf.Abs(_agent.velocity.sqrMagnitude) < float.Epsilon)
                        {
                            walking = false;
                        }
                    }
                }
                yield return null;
            }
            // Fired once when the loop ends, whether by arrival or a disabled agent.
            OnReachDestination.Invoke();
        }

        public void Freeze()
        {
            if (_moveAndInteractCo != null) { CancelMoveToInteract(); }

            // The move parameter is set without damping so the walk animation stops at once.
            _animator.SetFloat(AnimationsID.PlayerMove, 0f);

            _agent.isStopped = true;
            // Stopping and clearing the path means Unfreeze resumes with no destination; the
            // player stays put until the next MoveTo.
            _agent.ResetPath();

            // While set, MoveTo and InteractWith ignore calls.
            _freezed = true;
        }

        private void CancelMoveToInteract()
        {
            StopCoroutine(_moveAndInteractCo);
            _moveAndInteractCo = null;
        }

        public void Unfreeze()
        {
            _agent.isStopped = false;
            _freezed = false;
        }

        public void OpenTabletTEC(string tecTxt, TEC tec)
        {
            // The TEC is kept so CloseTabletOtherView can close it after the tablet animation.
            _currentOpenTEC = tec;
            Freeze();
            OpenTabletView();

            // The text is pushed through Invoke with a 1.6 second delay, longer than the 1.25
            // seconds CoOpenTabletViewAnimation takes to make the tablet visible.
            Invoke(1.6f, () =>
            {
                Tablet.instance.SetTEC(tecTxt);
            });
            
        }

        public void OpenTabletSettings()
        {
            Freeze();
            OpenTabletView();

            Invoke(1.6f, () =>
            {
                Tablet.instance.SetSettings();
            });
        }

        public void OpenTabletAftermathEpisode()
        {
            // OpenTabletView already freezes; the call in the delayed callback freezes again after
            // the aftermath screen is set.
            OpenTabletView();

            Invoke(1.6f, () =>
            {
                Tablet.instance.SetAftermathEpisode();
                Freeze();
            });
        }

        public void OpenTabletView()
        {
            Freeze();

            _animator.SetBool(AnimationsID.PlayerTabletView, true);
            // Animator flag and tablet coroutine start together; the coroutine handles sound,
            // camera, fade and mesh swap.
            StartCoroutine(CoOpenTabletViewAnimation());
        }

        public void CloseTabletView()
        {
            _animator.SetBool(AnimationsID.PlayerTabletView, false);
            StartCoroutine(CoCloseTabletViewAnimation());
        }
        public void CloseTabletOtherView()
        {
            CloseTabletView();

            // Unfreeze and TEC close are delayed by one second, after the 0.25 second close fade
            // and mesh swap have finished.
            Invoke(1f, () => 
            {
                Unfreeze();

                if (_currentOpenTEC != null)
                {
                    _currentOpenTEC.Close();
                }
                
                _currentOpenTEC = null;

            });
        }

        /// <summary>
        /// Timeline: open sound and tablet animation at 0 s, virtual camera at 0.5 s, fade in over
        /// 0.25 s at 1 s, then at 1.25 s show the tablet and hide both player meshes while the
        /// screen is faded, and fade back out.
        /// </summary>
        private IEnumerator CoOpenTabletViewAnimation()
        {
            AudioManager.Instance.PlaySFX(SFX.TABLET_OPEN, transform);
            tabletAnimator.SetBool(AnimationsID.TabletOpen, true);

            yield return new WaitForSeconds(.5f);

            Tablet.instance.SetActiveVirtualCam(true);

            yield return new WaitForSeconds(.5f);

            CameraFade.Instance.FadeIn(.25f);

            yield return new WaitForSeconds(.25f);

            Tablet.instance.SetVisible(true);
            meshAventureiro.SetActive(false);
            meshTabletPlayer.SetActive(false);

            CameraFade.Instance.FadeOut(.25f);
        }

        private IEnumerator CoCloseTabletViewAnimation()
        {
            // Waits 0.25 s, just past the 0.2 s fade, so meshes, tablet and camera switch back
            // while the screen is covered; the UI is reset before fading out.
            CameraFade.Instance.FadeIn(.2f);

            yield return new WaitForSeconds(.25f);

            Tablet.instance.SetVisible(false);
            
            meshAventureiro.SetActive(true);
            meshTabletPlayer.SetActive(true);
            
            tabletAnimator.SetBool(AnimationsID.TabletOpen, false);

            Tablet.instance.SetActiveVirtualCam(false);

            Tablet.instance.ResetUI();

            CameraFade.Instance.FadeOut(.2f);
        }

        public void GrabCarryable()
        {
            // Reparented keeping its world pose, then moved onto the anchor; only position is
            // reset, rotation is kept.
            _currentCarryableAttached.transform.SetParent(carriableAnchor, true);
            _currentCarryableAttached.transform.localPosition = Vector3.zero;

            AudioManager.Instance.PlaySFX(SFX.GRAB_INIT, transform);
            Invoke(1.2f, () =>
            {
                AudioManager.Instance.PlaySFXSustain(SFX.GRAB_SUSTAIN, transform);
            });

            // Ends the freeze that AttachCarryable started.
            Unfreeze();

        }

        public void ReleaseCarryable()
        {
            Unfreeze();

            _currentCarryableAttached.transform.SetParent(null, true);
            _currentCarryableAttached.Dropped();
            // The event fires before the field is cleared, so listeners can still read
            // GetCurrentCarryable.
            OnCarryableDroped.Invoke();

            _currentCarryableAttached = null;
        }

        public void PlayDropSfx()
        {
            AudioManager.Instance.PlaySFX(SFX.GRAB_DROP_ANYWHERE, transform);
            // Reads the carried object's transform, so this must run before ReleaseCarryable
            // clears it.
            ParticlePool.Instance.PlayPuffSmokeFX(_currentCarryableAttached.transform);
        }


        public void AttachCarryable(Carryable carryable)
        {
            _currentCarryableAttached = carryable; 

            // The player is frozen while the carry animation flag is set; GrabCarryable unfreezes.
            _currentCarryableAttached.Grabbed();
            
            Freeze();
            _animator.SetBool(AnimationsID.PlayerCarrying, true);
            OnCarryableLifted.Invoke();
        }

        public void DeattachCarryable(DroppableArea place)
        {
            // With nothing carried, an error is logged and nothing changes.
            if (_currentCarryableAttached == null)
            {
                LogError("Nothing to throw");
                return;
            }
            // Freezes, stops the grab sustain sound and clears the carry flag; the carried
            // reference stays set until ReleaseCarryable clears it.
            Freeze();

            AudioManager.Instance.StopSFXSustain();
            
            _animator.SetBool(AnimationsID.PlayerCarrying, false);

        }

        public bool IsCarryingSomething()
        {
            return _currentCarryableAttached != null;
        }

        public void TabletEmissiveOn()
        {
            EmissiveScreen.SetActive(true);
        }
        
        public void TabletEmissiveOff()
        {
            EmissiveScreen.SetActive(false);
        }

        public void PushLever(Lever lever)
        {
            // The lever is stored for SetCurrentLeverAngle, which needs a prior push or pull; the
            // player unfreezes after 2 seconds.
            _lever = lever;
            Freeze();
            _animator.SetTrigger(AnimationsID.PlayerPushLever);

            Invoke(2f, Unfreeze);
        }

        public void PullLever(Lever lever)
        {
            _lever = lever;
            Freeze();
            _animator.SetTrigger(AnimationsID.PlayerPullLever);

            Invoke(2f, Unfreeze);
        }

        public void SetCurrentLeverAngle(float rot)
        {
            _lever.SetAngle(rot);
        }

        public void PlayAfterMathAnimation(int starsAmount)
        {
            Freeze();
            StartCoroutine(CoInternalAftermathAnimation(starsAmount));
        }

        private IEnumerator CoInternalAftermathAnimation(int starsAmount)
        {
            // Aftermath faces world -Z; after alignment, the animation trigger and a 0.5 s pause,
            // the stars fire. FinishAfterMathAnimation unfreezes.
            Vector3 pos = transform.position + Vector3.back;
            Vector3 dir = Vector3.back;

            yield return Align(pos, dir);
            
            _animator.SetTrigger(AnimationsID.PlayerAftermath);

            yield return new WaitForSeconds(.5f);

            StartCoroutine(starsFx.FireStars(starsAmount));

        }

        public void FinishAfterMathAnimation()
        {
            Unfreeze();

            starsFx.Finish();
        }

        public void SetConcept(string episodeStrIndex, int challengeIndex, int newConcept, DateTime startDate)
        {
            FeedbackUI.Instance.ShowNetworkMsg("Sincronizando dados...");


            // Subscribes before calling UpdateConcept so an event raised during that call is not
            // missed; the handler removes itself, so each subscription closes the sync message
            // once.
            UserProfile.Instance.OnConceptMapUpdatedByRemoteEvent += UserProfile_ConceptMapUpdatedByRemoteHandler;
            UserProfile.Instance.UpdateConcept(episodeStrIndex, challengeIndex, newConcept, startDate);
           
        }

        private void UserProfile_ConceptMapUpdatedByRemoteHandler()
        {
            UserProfile.Instance.OnConceptMapUpdatedByRemoteEvent -= UserProfile_ConceptMapUpdatedByRemoteHandler;

            FeedbackUI.Instance.Close();            
        }

        public int[] GetConcepts(string episodeStrIndex)
        {
            // Looks up the episode by its string key in the profile's concept map.
            return UserProfile.Instance.conceptMap.episodes[episodeStrIndex].GetConcepts();
        }
        #endregion
    }
}

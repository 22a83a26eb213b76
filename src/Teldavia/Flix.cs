/*
 * Controls the companion character Flix, a NavMeshAgent found through a lazily cached singleton. A
 * SlowUpdate coroutine ticks every updateTime seconds; while followingPlayer is set, it steers the
 * agent to a point distanceFromPlayer short of the player, and on every tick it sets the moving
 * animator flag. When not following and arrived, Update turns Flix toward the point given to
 * LookAt. MoveTowardsPosition can be yielded by callers to wait for arrival. SetRoundHelp stores a
 * Cinematic that Interact runs. Speaking and gesture parameters are mirrored on Flix's animator
 * and on a dialog portrait animator.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace Teldavia
{
    public class Flix : InteractableBase
    {
        /// <summary>
        /// Filled by the instance getter; after it becomes null, the next access searches the scene
        /// again with FindObjectOfType.
        /// </summary>
        private static Flix _instance;
        public static Flix instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<Flix>();
                return _instance;
            }
        }


        public bool followingPlayer = false;
        /// <summary>
        /// Seconds between SlowUpdate ticks; it is read once when the coroutine starts in Start, so
        /// later changes are not picked up.
        /// </summary>
        public float updateTime;
        [Header("Components")]
        public Animator animator;
        public NavMeshAgent agent;

        [Header("Help")]
        [SerializeField]
        GameObject _yellowExclamation;
        /// <summary>
        /// Animator under the scene object named FlixDialogo; every speaking and gesture parameter
        /// set on animator is also set here.
        /// </summary>
        Animator _dialogFlixAnimator;


        [Header("Flix Move")]
        public float distanceFromPlayer = 3.0f;

        GameObject _playerGO;
        Transform _playerTransform;

        public bool FollowingPlayer
        {
            get { return followingPlayer; }
        }


        /// <summary>
        /// Point Flix turns toward in Update while idle; it stays at the origin until LookAt is
        /// called.
        /// </summary>
        Vector3 _lookAtTarget;

        Cinematic _cinematic;


        void Start()
        {
            _playerGO = PlayerController.instance.gameObject;
            _playerTransform = _playerGO.transform;
            // Start needs PlayerController.instance and a scene object named FlixDialogo to exist.
            _dialogFlixAnimator = GameObject.Find("FlixDialogo").GetComponentInChildren<Animator>();
            StartCoroutine(SlowUpdate());
        }

        void Update()
        {
            // Rotation runs only while not following and within 0.1 of the destination. The Slerp
            // factor Time.deltaTime * 45 is about 0.75 at 60 fps (1/60 * 45), so the turn settles
            // within a few frames.
            if (followingPlayer == false && agent.remainingDistance <= 0.1f )
            {
                Vector3 direction = (_lookAtTarget - transform.position);
                direction.y = 0;
                direction.Normalize();
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 45.0f);
            }
        }

        private IEnumerator SlowUpdate()
        {
            // A single wait object is reused on every tick instead of allocating one per loop.
            WaitForSeconds wait = new WaitForSeconds(updateTime);

            while (true)
            {
                if (followingPlayer)
                {
                    MoveTowardsPlayer();
                }

                // Compares squared speed, so the 0.2 threshold means a speed of about 0.45 units
                // per second.
                animator.SetBool(AnimationsID.FlixMoving, agent.velocity.sqrMagnitude >= 0.2);
                yield return wait;
            }
        }

        private void MoveTowardsPlayer()
        {
            //gets direction vector that is NOT head to toe
            Vector3 flatten = _playerTransform.position - transform.position;
            // Zeroing y before normalizing keeps the offset horizontal. For example, player at
            // (10,5,0), Flix at (0,0,0) and distanceFromPlayer 3 give direction (1,0,0) and
            // destination (7,5,0). If Flix stands directly above the player, the direction is zero
            // and the destination is the player's own position.
            flatten.y = 0;
            flatten.Normalize();
            //Position flix based on that normalized direction
            Vector3 destination = _playerTransform.position - flatten * distanceFromPlayer;

            //Moves Flix there
            agent.SetDestination(destination);
        }

        /// <summary>
        /// Meant to be yielded by a caller. It waits one frame, sets the agent destination, waits
        /// until ReachDestination reports arrival, then waits one more frame.
        /// </summary>
        public IEnumerator MoveTowardsPosition(Vector3 position)
        {
            StopCoroutine(ReachDestination());

            yield return null;

            agent.SetDestination(position);

            yield return StartCoroutine(ReachDestination());
            yield return null;
        }

        /// <summary>
        /// Checks every frame and finishes once the path is computed, the remaining distance is
        /// within stoppingDistance, and the agent either has no path or has effectively zero
        /// velocity.
        /// </summary>
        IEnumerator ReachDestination()
        {
            bool walking = true;

            while (walking)
            {
                if (!agent.pathPending)
                {
                    if (agent.remainingDistance <= agent.stoppingDistance)
                    {
                        if (!agent.hasPath || Mathf.Abs(agent.velocity.sqrMagnitude) < float.Epsilon)
                        {
                            walking = false;
                        }
                    }
                }

                yield return null;
            }
        }

        public void LookAt(Vector3 target)
        {
            _lookAtTarget = target;
        }

        /// <summary>
        /// SlowUpdate starts steering on its next tick, and Update's facing logic is skipped while
        /// this flag is set.
        /// </summary>
        public void FollowPlayer()
        {
            followingPlayer = true;
        }

        public void StopFollowPlayer()
        {
            followingPlayer = false;
        }

        /// <summary>
        /// Reverses SetRoundHelp: disables clicks, drops the stored cinematic and hides the
        /// exclamation marker.
        /// </summary>
        public void UnSetRoundHelp()
        {
            canInteract = false;
            _cinematic = null;
            _yellowExclamation.SetActive(false);
        }

        /// <summary>
        /// Makes Flix clickable, shows the yellow exclamation marker and keeps the cinematic that
        /// Interact will run.
        /// </summary>
        public void SetRoundHelp(Cinematic cinematic)
        {
            canInteract = true;
            _yellowExclamation.SetActive(true);
            _cinematic = cinematic;
        }

        /// <summary>
        /// With no stored cinematic nothing happens, and endOfInteractionCallback is not called.
        /// </summary>
        public override void Interact(System.Action endOfInteractionCallback)
        {
            if(_cinematic != null)
            {
                _cinematic.Execute(this, endOfInteractionCallback);
            }
        }

        #region Animations

        /// <summary>
        /// Handles for the gesture loop and the delayed stop, kept so a new speaking request can
        /// cancel the previous ones.
        /// </summary>
        Coroutine _randomGestureCo, _stopSpeakCo;

        /// <summary>
        /// Resets both animators to gesture 0 and not speaking. _stopSpeakCo is left running here,
        /// and its later call repeats the same reset.
        /// </summary>
        public void StopSpeakingAnimation()
        {
            if (_randomGestureCo != null) StopCoroutine(_randomGestureCo);
            _randomGestureCo = null;


            animator.SetInteger(AnimationsID.FlixGesture, 0);
            animator.SetBool(AnimationsID.FlixSpeaking, false);

            _dialogFlixAnimator.SetInteger(AnimationsID.FlixGesture, 0);
            _dialogFlixAnimator.SetBool(AnimationsID.FlixSpeaking, false);
        }

        /// <summary>
        /// Calling again while speaking restarts both the gesture loop and the timer, so speaking
        /// lasts duration seconds from the latest call.
        /// </summary>
        public void PlaySpeakingAnimation(float duration)
        {
            animator.SetBool(AnimationsID.FlixSpeaking, true);
            _dialogFlixAnimator.SetBool(AnimationsID.FlixSpeaking, true);

            if (_randomGestureCo != null) StopCoroutine(_randomGestureCo);
            _randomGestureCo = StartCoroutine(SetGesturesAnimation());

            if (_stopSpeakCo != null) StopCoroutine(_stopSpeakCo);
            _stopSpeakCo = StartCoroutine(StopSpeakingAfterTime(duration));
        }

        private IEnumerator StopSpeakingAfterTime(float duration)
        {
            yield return new WaitForSeconds(duration);
            StopSpeakingAnimation();
        }


        private IEnumerator SetGesturesAnimation()
        {
            WaitForSeconds wait = new WaitForSeconds(2f);
            int newGesture = 0;
            while (true)
            {
                // Random.Range(-4, 4) gives -4 to 3, and clamping maps -4 to 0 onto 0. Gesture 0
                // therefore comes up 5 times in 8, and each of 1, 2 and 3 once in 8.
                newGesture = Mathf.Clamp(Random.Range(-4, 4), 0, 3);

                animator.SetInteger(AnimationsID.FlixGesture, newGesture);

                _dialogFlixAnimator.SetInteger(AnimationsID.FlixGesture, newGesture);


                yield return wait;
            }
        }
        #endregion

        /// <summary>
        /// Warp moves the agent and its transform straight to the position without following a
        /// path.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            agent.Warp(position);
        }
    }
}

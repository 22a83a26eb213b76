/*
 * Makes a NavMeshAgent wander around its start position. A coroutine started in OnEnable waits a
 * random interval, 3 to 6 seconds by default. If wander is on, it sets walking or flying animator
 * flags, picks a random NavMesh point within wanderRadius, and waits in VerifyDestination, polling
 * every 0.2 seconds, until the agent arrives and the moving flag is cleared. Start caches
 * components and checks whether the animator has an idle index parameter, which VerifyDestination
 * randomizes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace Teldavia
{

    [RequireComponent(typeof(NavMeshAgent))]
    public class WanderingAI : TeldaviaBehaviour
    {
        [Header("Wander Settings")]
        public bool wander = true;
        public float wanderRadius;

        public Color corGizmo = new Color(0.1f, 0.2f, 1f, 0.3f);

        [SerializeField]
        private float minWanderTimer = 3.0f;

        [SerializeField]
        private float maxWanderTimer = 6.0f;

        public bool hasFlightAnim;

        public int idleIndexMin, idleIndexMax;

        /// <summary>
        /// Captured once in Start; every wander target is sampled around this point, not around the
        /// current position.
        /// </summary>
        Vector3 startPosition;

        NavMeshAgent agent;

        Animator anim;

        WaitForSeconds _wait;
        WaitForSeconds _waitVerifyDestination;
        /// <summary>
        /// Shared with VerifyDestination; it is set true before each trip and cleared on arrival.
        /// </summary>
        bool _walking;
        Coroutine _wanderCo;

        bool m_hasIdleIndex;

        void Start()
        {
            startPosition = transform.position;
            anim = GetComponentInChildren<Animator>();
            agent = GetComponent<NavMeshAgent>();
            _waitVerifyDestination = new WaitForSeconds(0.2f);

            m_hasIdleIndex = anim.parameters.Any(p => p.nameHash == AnimationsID.NPCIdleIndex);
        }

        private void OnEnable()
        {
            // On first activation OnEnable runs before Start. Wander still works because it waits
            // before touching agent or anim.
            StopCoroutine(Wander());
            _wanderCo = StartCoroutine(Wander());
        }

        private void OnDisable()
        {
            StopCoroutine(_wanderCo);
        }

        System.Collections.IEnumerator Wander()
        {
            while (true)
            {
                // Random.Range with floats includes both ends, so the default wait is anywhere
                // from 3 to 6 seconds.
                yield return new WaitForSeconds(Random.Range(minWanderTimer, maxWanderTimer));
                if (wander)
                {
                    if(hasFlightAnim)
                    {
                        // Random.value is between 0 and 1, so flying is chosen about a quarter of
                        // the time.
                        if (Random.value > 0.75f)
                        {
                            anim.SetBool(AnimationsID.NPCIsMoving, false);
                            anim.SetBool(AnimationsID.NPCIsFlying, true);
                        }
                        else
                        {
                            anim.SetBool(AnimationsID.NPCIsMoving, true);
                            anim.SetBool(AnimationsID.NPCIsFlying, false);
                        }
                    }
                    else
                    {
                        anim.SetBool(AnimationsID.NPCIsMoving, true);
                    }


                    Vector3 newPos;
                    // A layer mask of -1 accepts every NavMesh area.
                    if (RandomNavSphere(startPosition, wanderRadius, -1, out newPos))
                    {
                        agent.SetDestination(newPos);
                        _walking = true;
                        StopCoroutine(VerifyDestination());
                        // Yielding the nested coroutine stops Wander from picking a new point
                        // until the current one is reached.
                        yield return StartCoroutine(VerifyDestination());
                    }
                }
            }
        }

        System.Collections.IEnumerator VerifyDestination()
        {
            if(m_hasIdleIndex)
                anim.SetInteger(AnimationsID.NPCIdleIndex, Random.Range(idleIndexMin, idleIndexMax+1));

            while (_walking)
            {

                // The agent counts as arrived when it is within stoppingDistance and either has no
                // path or is not moving.
                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    if (!agent.hasPath || Mathf.Abs(agent.velocity.sqrMagnitude) < float.Epsilon)
                    {
                        _walking = false;
                    }
                }
                yield return _waitVerifyDestination;
            }
            anim.SetBool(AnimationsID.NPCIsMoving, false);
        }

        /// <summary>
        /// Samples a random point inside a sphere of radius dist around origin and snaps it to the
        /// nearest NavMesh position within dist. If none is found, it returns false and origin.
        /// </summary>
        bool RandomNavSphere(Vector3 origin, float dist, int layermask, out Vector3 destination)
        {

            NavMeshHit navHit;

            if (NavMesh.SamplePosition(Random.insideUnitSphere * dist + origin, out navHit, dist, layermask))
            {
                destination = navHit.position;
                return true;
            }
            destination = origin;
            return false;
        }

        /// <summary>
        /// Takes effect when the next timer expires; a trip already under way continues either way.
        /// </summary>
        public void TurnOnWandering()
        {
            wander = true;
        }

        public void TurnOffWandering()
        {
            wander = false;
        }
    }
}

/*
 * Walks an NPC along a list of waypoints with its NavMeshAgent, either looping forever or stopping
 * at the last point and optionally playing a cinematic there. StartMovement waits startDelay,
 * restarts from point 0 and starts UpdateMove. Every 0.2 seconds, UpdateMove moves on to the next
 * point once the agent is within 0.2 units, and it updates the moving animation flag.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class NPCMovement : MonoBehaviour
{
    public bool cycleBetweenPoints;
    public Transform[] points;
    public int destPoint;
    private NavMeshAgent agent;
    private Animator anim;
    private bool endPoint;
    public float startDelay;
    public Cinematic onEndOfPathCinematic;
    private bool _hasMovingAnim;
    private Coroutine _updateMoveCo;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        // Checked once, so SetAnimations only sets the moving parameter when the Animator actually
        // has it.
        _hasMovingAnim = anim.parameters.Any(p => p.nameHash == AnimationsID.NPCIsMoving);

        if (cycleBetweenPoints)
        {
            StartMovement();
        }
    }

    private void GotoNextPoint()
    {
        agent.isStopped = false;
        endPoint = false;
        // Returns if no points have been set up
        if (points.Length == 0)
        {
            return;
        }

        // Set the agent to go to the currently selected destination.
        agent.destination = points[destPoint].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        destPoint = (destPoint + 1) % points.Length;
        // destPoint wrapping to 0 means the point just assigned was the last one. For example,
        // with 3 points, sending the agent to points[2] sets endPoint.
        if (destPoint == 0)
        {
            endPoint = true;
        }
    }

    IEnumerator CoStartMovement()
    {
        yield return new WaitForSeconds(startDelay);
        destPoint = 0;
        GotoNextPoint();
        if (_updateMoveCo != null) StopCoroutine(_updateMoveCo);
        _updateMoveCo = StartCoroutine(UpdateMove());
    }

    public void StartMovement()
    {
        StartCoroutine(CoStartMovement());
    }

    public void StartMovement(float delay)
    {
        // These overloads store the delay and points on the fields, so they also apply to later
        // parameterless calls.
        startDelay = delay;
        StartMovement();
    }

    public void StartMovement(Transform[] transforms)
    {
        points = transforms;
        StartMovement();
    }

    public void StartMovement(Transform[] transforms, float delay)
    {
        startDelay = delay;
        points = transforms;
        StartMovement();
    }

    IEnumerator UpdateMove()
    {
        var wait = new WaitForSeconds(0.2f);
        while (true)
        {
            if (!agent.pathPending && agent.remainingDistance < 0.2f)
            {
                if (!cycleBetweenPoints && endPoint)
                {
                    agent.isStopped = true;
                    if(onEndOfPathCinematic != null)
                    {
                        // The NPC itself hosts the cinematic's coroutines, so disabling this
                        // object stops the cutscene too.
                        onEndOfPathCinematic.Execute(this);
                    }
                    if (_hasMovingAnim) anim.SetBool(AnimationsID.NPCIsMoving, false);
                    yield break;
                }
                else
                {
                    GotoNextPoint();
                }
            }
            SetAnimations();
            yield return wait;
        }
    }

    private void SetAnimations()
    {
        if (_hasMovingAnim)
        {
            anim.SetBool(AnimationsID.NPCIsMoving, agent.desiredVelocity.magnitude > 0.1f);
        }
    }

    public void WarpAgent(Transform target)
    {
        // Teleports the agent onto the target's position; TransformAction calls this to reposition
        // NPCs during cutscenes.
        agent.Warp(target.position);
    }
}

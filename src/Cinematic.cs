/*
 * Runs scripted cutscenes as ordered lists of actions. Execute borrows a MonoBehaviour to host the
 * coroutines. InternalExecute then walks the list, waiting on actions flagged waitFinish and
 * starting the others alongside. CinematicBehaviour is the scene component that plays its assigned
 * cinematic, optionally on enable. TransformAction is one such action: it warps characters onto
 * destination transforms through their NavMeshAgent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.AI;

public class TransformAction : ActionBase
{
    public List<TransformConfig> targets;

    public override ActionBase DeepClone()
    {
        TransformAction action = ScriptableObject.CreateInstance<TransformAction>();

        action.waitFinish = waitFinish;
        action.delayBeforeExecution = delayBeforeExecution;
        action.targets = new List<TransformConfig>(targets);

        return action;
    }

    public override IEnumerator Execute()
    {
        if (mute) yield break;
        yield return base.Execute();

        for (int i = 0; i < targets.Count; i++)
        {
            // An empty targetGO stands for the object tagged Player, searched again on every run.
            if (targets[i].targetGO == null)
            {
                // Warp places the agent on the destination at once instead of walking it there.
                GameObject.FindGameObjectWithTag("Player").GetComponent<NavMeshAgent>().Warp(targets[i].destinyPosition.position);
            }
            else
            {
                targets[i].targetGO.GetComponent<NPCMovement>().WarpAgent(targets[i].destinyPosition);
            }
        }
    }

    [System.Serializable]
    public class TransformConfig
    {
        public Transform targetGO;
        public Transform destinyPosition;
    }
}

public class Cinematic : ScriptableObject
{
    public ActionBase[] actions;
    private MonoBehaviour _coroutineOwner;
    private Action _callback;

    private void OnEnable()
    {
        // A missing array is replaced by an empty one so Execute and DeepClone can loop without a
        // null check. Each remaining action is then checked through Check.
        if (actions == null)
        {
            actions = new ActionBase[0];
        }
        foreach (ActionBase action in actions)
        {
            if (action != null)
            {
                action.Check();
            }
        }
    }

    public void Execute(MonoBehaviour owner, Action callback = null)
    {
        _coroutineOwner = owner;
        _callback = callback;
        _coroutineOwner.StartCoroutine(InternalExecute());
    }

    private IEnumerator InternalExecute()
    {
        foreach (ActionBase action in actions)
        {
            if (action == null) continue;

            if (action.waitFinish)
            {
                // Yielding on the nested coroutine holds the loop until that action ends.
                // Non-waiting actions run in parallel, so the callback can fire while they are
                // still playing.
                yield return _coroutineOwner.StartCoroutine(action.Execute());
            }
            else
            {
                _coroutineOwner.StartCoroutine(action.Execute());
            }
        }
        if (_callback != null)
        {
            _callback();
        }
    }

    public Cinematic DeepClone()
    {
        Cinematic clone = ScriptableObject.CreateInstance<Cinematic>();
        clone.actions = new ActionBase[actions.Length];
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i] == null) continue;
            clone.actions[i] = actions[i].DeepClone();
            clone.actions[i].mute = actions[i].mute;
        }
        return clone;
    }
}

public class CinematicBehaviour : Teldavia.TeldaviaBehaviour
{
    public bool playOnEnable;
    public Cinematic cinematic;

    private void OnEnable()
    {
        if (playOnEnable)
        {
            Play();
        }
    }

    public void Play()
    {
        if (cinematic != null)
        {
            cinematic.Execute(this);
        }
    }
}

#pragma warning disable 0414

using System;
using System.Collections;
using System.Collections.Generic;
using Teldavia;
using Teldavia.Challenge;
using Teldavia.Challenge.UI;
using Teldavia.Dialogues.Data;
using Teldavia.UI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Base action class
/// </summary>
public abstract class ActionBase : ScriptableObject
{
    /// <summary>
    /// When true, Execute returns at once, skipping both the delay and the action's work.
    /// </summary>
    public bool mute;                           // if set, ingore this action
    /// <summary>
    /// Seconds the base Execute waits before the subclass acts; zero or negative means no wait.
    /// </summary>
    public float delayBeforeExecution;          // delay before executing the action.
    /// <summary>
    /// Read by only some actions: ShowDialogAction passes it to the dialog, ShowMessageAction waits
    /// for the message to close, and TabletAction waits a fixed 1.5 s.
    /// </summary>
    public bool waitFinish;                     // wait until the action is fully executed.

    /// <summary>
    /// Subclasses yield this as a nested coroutine, so its yield break ends only the nested part;
    /// that is why each override tests mute again itself.
    /// </summary>
    public virtual IEnumerator Execute()
    {
        if (mute) yield break;
        if (delayBeforeExecution > 0)
            yield return new WaitForSeconds(delayBeforeExecution);
    }

    /// <summary>
    /// Makes a deep clone of the ScriptableObject.
    /// </summary>
    /// <returns></returns>
    public abstract ActionBase DeepClone();

    /// <summary>
    /// Used for populating values in the inspector, like dropdowns and references to prefabs
    /// </summary>
    public virtual void Check()
    {

    }

}


/// <summary>
/// Defines an action that will activate all gameObjects specified in the targets list.
/// </summary>
public class ActivateAction : ActionBase
{
    /// <summary>
    /// Null entries are skipped by Execute.
    /// </summary>
    public List<GameObject> targets;
    /// <summary>
    /// Passed to SetActive on every non-null target, so the same action can also hide objects.
    /// </summary>
    public bool setActive;

    /// <summary>
    /// The clone shares the same targets list object with this instance.
    /// </summary>
    public override ActionBase DeepClone()
    {
        ActivateAction parameter = ScriptableObject.CreateInstance<ActivateAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.targets = this.targets;
        parameter.setActive = this.setActive;
        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();

        foreach (var target in targets)
        {
            if(target == null)
                continue;
            target.SetActive(setActive);
        }
    }
}


/// <summary>
/// Switches electric blockers on or off: their sound, their NavMeshObstacle and two particle
/// emitters, with explosions fired on switch-off.
/// </summary>
public class ActivateBlockerAction : ActionBase
{
    /// <summary>
    /// Each target needs an AudioSource, a NavMeshObstacle, and ParticleSystems on its third and
    /// fourth children (indices 2 and 3).
    /// </summary>
    public List<GameObject> targets;
    public bool setActive;

    public override ActionBase DeepClone()
    {
        ActivateBlockerAction parameter = ScriptableObject.CreateInstance<ActivateBlockerAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.targets = this.targets;
        parameter.setActive = this.setActive;
        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();

        for(int i = 0; i < targets.Count; i++)
        {
            // EmissionModule is a struct, but it refers back to its ParticleSystem, so setting
            // enabled on these copies changes the real emitters.
            ParticleSystem.EmissionModule[] em = new ParticleSystem.EmissionModule[2];
            em[0] = targets[i].transform.GetChild(2).GetComponent<ParticleSystem>().emission;
            em[1] = targets[i].transform.GetChild(3).GetComponent<ParticleSystem>().emission;
            if (setActive)
            {
                targets[i].GetComponent<AudioSource>().enabled = true;
                // An enabled NavMeshObstacle makes navmesh agents avoid the blocker; disabling it
                // lets them pass through.
                targets[i].GetComponent<NavMeshObstacle>().enabled = true;
                // One switch-on sound is played per target, so three targets play it three times.
                Singleton<AudioManager>.Instance.PlaySFX(SFX.LIGHTNING_BLOCKER_ON);
                em[0].enabled = true;
                em[1].enabled = true;
            }
            else
            {
                // Every ElectricBlockerExplosion found under the target is exploded before its
                // sound, obstacle and emitters are turned off.
                ElectricBlockerExplosion[] blockers = targets[i].GetComponentsInChildren<ElectricBlockerExplosion>();
                foreach (ElectricBlockerExplosion b in blockers)
                {
                    b.Explode();
                }
                targets[i].GetComponent<AudioSource>().enabled = false;
                targets[i].GetComponent<NavMeshObstacle>().enabled = false;
                Singleton<AudioManager>.Instance.PlaySFX(SFX.LIGHTNING_BLOCKER_OFF);
                em[0].enabled = false;
                em[1].enabled = false;
            }
        }
    }
}
/// <summary>
/// Specifies an action that will set a an Animator parameter for the characters in the scene.
/// </summary>
public class AnimationAction : ActionBase
{
    /// <summary>
    /// Used only when animators is empty. If both are unset, Execute fills it with the player's
    /// Animator and keeps that for later runs.
    /// </summary>
    public Animator animator;
    /// <summary>
    /// When non-empty, this takes precedence over animator.
    /// </summary>
    public Animator[] animators;

    public string parameterName;
    /// <summary>
    /// Execute passes only this hash to the Animator; parameterName is not read there.
    /// </summary>
    public int paramterNameHash;

    /// <summary>
    /// Picks which setter runs and which value field it uses; Trigger uses none of them.
    /// </summary>
    public AnimatorControllerParameterType parameterType;
    public float floatValue;
    public int intValue;
    public bool boolValue;

    public override ActionBase DeepClone()
    {
        AnimationAction parameter = ScriptableObject.CreateInstance<AnimationAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.animator = this.animator;
        parameter.animators = this.animators;
        parameter.parameterName = this.parameterName;
        parameter.paramterNameHash = this.paramterNameHash;
        parameter.parameterType = this.parameterType;
        parameter.floatValue = this.floatValue;
        parameter.intValue = this.intValue;
        parameter.boolValue = this.boolValue;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();

        // The fallback is stored in the field, so the player lookup happens only on the first run.
        if(animator == null && animators.Length == 0)
        {
            animator = PlayerController.instance.GetComponent<Animator>();
        }
        if(animators.Length == 0)
        {
            switch (parameterType)
            {
                case AnimatorControllerParameterType.Bool:
                    animator.SetBool(paramterNameHash, boolValue);
                    break;
                case AnimatorControllerParameterType.Float:
                    animator.SetFloat(paramterNameHash, floatValue);
                    break;
                case AnimatorControllerParameterType.Int:
                    animator.SetInteger(paramterNameHash, intValue);
                    break;
                case AnimatorControllerParameterType.Trigger:
                    animator.SetTrigger(paramterNameHash);
                    break;
            }
        }
        else
        {
            for(int i = 0; i < animators.Length; i++)
            {
                // Disabled or inactive animators are skipped, but the wait below still runs for
                // them.
                if (animators[i].isActiveAndEnabled)
                {
                    switch (parameterType)
                    {
                        case AnimatorControllerParameterType.Bool:
                            animators[i].SetBool(paramterNameHash, boolValue);
                            break;
                        case AnimatorControllerParameterType.Float:
                            animators[i].SetFloat(paramterNameHash, floatValue);
                            break;
                        case AnimatorControllerParameterType.Int:
                            animators[i].SetInteger(paramterNameHash, intValue);
                            break;
                        case AnimatorControllerParameterType.Trigger:
                            animators[i].SetTrigger(paramterNameHash);
                            break;
                    }
                }
                // delayBeforeExecution doubles as the gap after each animator: with 3 animators
                // and 0.5, the base waits 0.5 and the loop 1.5, about 2 s in all.
                yield return new WaitForSeconds(delayBeforeExecution);
            }
        }
    
    }
}

/// <summary>
/// Specifies an action that will call a Monobehaviour function.
/// </summary>
public class BehaviourAction : ActionBase
{
    /// <summary>
    /// Listeners come from the inspector; DeepClone shares this same event object.
    /// </summary>
    public UnityEvent monoBehaviour;

    public override ActionBase DeepClone()
    {
        BehaviourAction parameter = ScriptableObject.CreateInstance<BehaviourAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.monoBehaviour = this.monoBehaviour;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();

        // Invoke runs the listeners synchronously, so the action finishes in the frame the delay
        // ends.
        monoBehaviour.Invoke();
    }
}

/// <summary>
/// Specifies an action that will force Flix to look at a given target.
/// </summary>
public class FlixLookAtAction : ActionBase
{
    public Transform target;

    public override ActionBase DeepClone()
    {
        FlixLookAtAction parameter = ScriptableObject.CreateInstance<FlixLookAtAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.target = this.target;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        // Only the target's position at this moment is passed on.
        Flix.instance.LookAt(target.position);
    }
}

/// <summary>
/// Specifies an action that will set the reference to the next stage in the SceneNextStageHint manager.
/// </summary>
public class HintSetNextStageAction : ActionBase
{
    public override ActionBase DeepClone()
    {
        HintSetNextStageAction parameter = ScriptableObject.CreateInstance<HintSetNextStageAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        // Takes no settings; all the work is done by NextStageHintController.SetNextStage.
        Singleton<NextStageHintController>.Instance.SetNextStage();
    }
}

/// <summary>
/// Specifies an action that will set the Player parent.
/// </summary>
public class MakeParentAction : ActionBase
{
    /// <summary>
    /// Ignored when setParent is false.
    /// </summary>
    public Transform parent;
    public bool setParent;

    public override ActionBase DeepClone()
    {
        MakeParentAction parameter = ScriptableObject.CreateInstance<MakeParentAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.parent = this.parent;
        parameter.setParent = this.setParent;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        // SetParent with one argument keeps the player's world position; null moves it to the
        // scene root.
        PlayerController.instance.transform.SetParent(setParent ? parent : null); 
    }
}

/// <summary>
/// Specifies an action that will move Flix to a given transform position and look
/// in a custom direction. If the destination is not set, Flix will follow the Player.
/// If the lookAt is not set, Flix will look at the player.
/// </summary>
public class MoveFlixAction : ActionBase
{
    /// <summary>
    /// When null, Execute only resumes Flix following the player and does not use lookAt.
    /// </summary>
    public Transform destination;
    public Transform lookAt;

    public override ActionBase DeepClone()
    {
        MoveFlixAction parameter = ScriptableObject.CreateInstance<MoveFlixAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.destination = this.destination;
        parameter.lookAt = this.lookAt;
        return parameter;
    }


    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();

        // The player fallback is written into the field, so later runs of this instance reuse it.
        if(lookAt == null){
            lookAt = PlayerController.instance.transform;
        }

        if (destination != null)
        {
            Flix.instance.StopFollowPlayer();
            Flix.instance.LookAt(lookAt.position);
            // Waits until the movement coroutine finishes before turning Flix.
            yield return Flix.instance.MoveTowardsPosition(destination.position);
            // Looking at a point one unit along -Z from Flix turns it toward world back.
            Flix.instance.LookAt(Flix.instance.transform.position + Vector3.back);  
        }
        else
        {
            Flix.instance.FollowPlayer();         
        }
    }
}


/// <summary>
/// Starts movement on several NPCs, optionally along given points and staggered by
/// delayBetweenMovements.
/// </summary>
public class NPCControllerAction : ActionBase
{
    /// <summary>
    /// Serializable so the inspector can edit entries; the constructor gives new entries an empty
    /// points list rather than null.
    /// </summary>
    [Serializable]
    public class NPCMoveConfig{
        public NPCMovement npcMove;
        public List<Transform> points;

        public NPCMoveConfig(){
            points = new List<Transform>();
        }

    }

    public List<NPCMoveConfig> npcSetMove;

    public float delayBetweenMovements;
    public override ActionBase DeepClone()
    {
        NPCControllerAction parameter = ScriptableObject.CreateInstance<NPCControllerAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        // Copies the list itself, but the NPCMoveConfig entries and their points lists stay
        // shared.
        parameter.npcSetMove = new List<NPCMoveConfig>(this.npcSetMove);
        parameter.delayBetweenMovements = this.delayBetweenMovements;
        
        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        for(int i = 0; i < npcSetMove.Count; i++){
            // Entries whose NPC is missing or inactive in the hierarchy are skipped.
            if(npcSetMove[i].npcMove == null || !npcSetMove[i].npcMove.gameObject.activeInHierarchy || npcSetMove[i] == null)
                continue;
            if(npcSetMove[i].points != null && npcSetMove[i].points.Count > 0){
                // With a delay, starts are staggered: three NPCs with points and a delay of 2
                // start at 0, 2 and 4 s after the base delay, and the action ends at 6 s.
                if (delayBetweenMovements > 0)
                {
                    npcSetMove[i].npcMove.StartMovement(npcSetMove[i].points.ToArray(), delayBetweenMovements);
                    yield return new WaitForSeconds(delayBetweenMovements);
                }
                else
                {
                    npcSetMove[i].npcMove.StartMovement(npcSetMove[i].points.ToArray());
                }
            }
            else{
                // Without points, the delay goes to StartMovement and nothing waits here, so these
                // NPCs do not stagger the loop.
                if(delayBetweenMovements > 0)
                    npcSetMove[i].npcMove.StartMovement(delayBetweenMovements);
                else
                    npcSetMove[i].npcMove.StartMovement();
            }
        }
    }
}

/// <summary>
/// Specifies an action that will play a particle system
/// </summary>
public class ParticleSystemAction : ActionBase
{
    public List<ParticleSystem> particleSystem;
    public float delayBetweenParticles;
    public bool play;

    public override ActionBase DeepClone()
    {
        ParticleSystemAction parameter = ScriptableObject.CreateInstance<ParticleSystemAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.particleSystem = this.particleSystem;
        parameter.delayBetweenParticles = this.delayBetweenParticles;
        parameter.play = this.play;
        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        // Systems are handled in list order.
        for (int i = 0; i < particleSystem.Count; i++)
        {
            if (play)
            {
                particleSystem[i].Play();
            }
            else
            {
                particleSystem[i].Stop();
            }
            // The wait also follows the last entry, so n systems take n × delayBetweenParticles.
            yield return new WaitForSeconds(delayBetweenParticles);
        }
    }
}
/// <summary>
/// Specifies an action that will freeze the Player.
/// </summary>
public class PlayerAction : ActionBase
{
    public bool freeze;
    /// <summary>
    /// Applied on every run, whatever freeze is; it defaults to enabled.
    /// </summary>
    public bool enableNavMeshAgent = true;

    public override ActionBase DeepClone()
    {
        PlayerAction parameter = ScriptableObject.CreateInstance<PlayerAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.freeze = this.freeze;
        parameter.enableNavMeshAgent = this.enableNavMeshAgent;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        if (freeze)
        {
            PlayerController.instance.Freeze();
        }
        else
        {
            PlayerController.instance.Unfreeze();
        }
        PlayerController.instance.EnableNavMeshAgent(enableNavMeshAgent);
    }
}

/// <summary>
/// Specifies an action that will validate a round.
/// </summary>
public class RoundValidateAction : ActionBase
{
    /// <summary>
    /// Must be assigned, since ValidateRound is called on it directly.
    /// </summary>
    public RoundBase round;

    public override ActionBase DeepClone()
    {
        RoundValidateAction parameter = ScriptableObject.CreateInstance<RoundValidateAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.round = this.round;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        round.ValidateRound();
    }
}

/// <summary>
/// Specifies an action that will show a dialog.
/// </summary>
public class ShowDialogAction : ActionBase
{
    /// <summary>
    /// Static, so every ShowDialogAction shares it, and Check loads it only while it is still null.
    /// </summary>
    public static DialogueItemCollection dialogueItemCollection;

    /// <summary>
    /// Copied by DeepClone but not read by Execute, which selects the text by dialogueItemIndex.
    /// </summary>
    public string selectedDialogueKey;
    public Transform target;                 // The transform that will be the pivot for dialogue box positioning.
    public bool fadeIn;                      // Fade the dialogue box in
    public bool keepOpen;                    // Keep the dialogue box open
    public bool stayOnThisCam = false;       // Stay on the cutscene camera on exit
    public int dialogueItemIndex;            // Dialogue index from dialogue item collection.
    public AudioClip audioClip;
    /// <summary>
    /// Name passed to VirtualCameraController.SetVTActive to pick the camera for the dialog.
    /// </summary>
    public string virtualCamera;

    public override void Check()
    {
        base.Check();
        // The resource path is the game ID, then "/Episode", then the active scene's episode
        // number; episode 3 gives "<game>/Episode3".
        if (dialogueItemCollection == null)
        {
            Game gameID = Helper.GameID();
            int episodeID = Helper.EpisodeID(SceneManager.GetActiveScene());
            dialogueItemCollection = Resources.Load<DialogueItemCollection>(gameID.ToString() + "/" + "Episode" + episodeID.ToString());
        }
    }

    public override ActionBase DeepClone()
    {
        ShowDialogAction parameter = ScriptableObject.CreateInstance<ShowDialogAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.selectedDialogueKey = this.selectedDialogueKey;
        parameter.target = this.target;
        parameter.fadeIn = this.fadeIn;
        parameter.keepOpen = this.keepOpen;
        parameter.stayOnThisCam = this.stayOnThisCam;
        parameter.virtualCamera = this.virtualCamera;
        parameter.dialogueItemIndex = this.dialogueItemIndex;
        parameter.audioClip = this.audioClip;
        
        return parameter;
    }

    /// <summary>
    /// Check must have loaded the collection before this runs, because the text is read from it by
    /// index.
    /// </summary>
    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        // The player stays frozen after the dialog when keepOpen or stayOnThisCam is set, so a
        // later action has to unfreeze.
        PlayerController.instance.Freeze();

        bool flixFollowing = Flix.instance.FollowingPlayer;
        // Flix is moved off the player only when it was following; otherwise SetTarget is not
        // called even when a target is set.
        if(target != null){
            if(flixFollowing){
                Flix.instance.StopFollowPlayer();
                yield return Dialog.instance.SetTarget(target);
            }
        }
        // changedVT records whether the named camera was switched in, which decides the wait
        // before control returns.
        bool changedVT = VirtualCameraController.Instance.SetVTActive(virtualCamera);
        yield return Dialog.instance.Show(dialogueItemCollection.dialogues[dialogueItemIndex].text, waitFinish, fadeIn, keepOpen, audioClip);
        // Following resumes only if it was on before, so a Flix stopped by an earlier action stays
        // stopped.
        if(flixFollowing){
            Flix.instance.FollowPlayer();
        }
        if(!keepOpen && !stayOnThisCam){
            VirtualCameraController.Instance.SetVTActive();
            if(changedVT){
                // The fixed 1.5 s hold applies only when this dialog switched the camera.
                yield return new WaitForSeconds(1.5f);
            }
            // If the tablet is open, the player is left frozen.
            if(!Tablet.instance.IsOpen)
                PlayerController.instance.Unfreeze();
        }
    }
}

/// <summary>
/// Specifies an action that will show a message.
/// </summary>
public class ShowMessageAction : ActionBase
{
    /// <summary>
    /// Chooses which FeedbackUI placement is set before the message is shown.
    /// </summary>
    public enum MessagePosition
    {
        Bottom,
        Top
    }

    public MessagePosition messagePosition;
    public string message;

    public override ActionBase DeepClone()
    {
        ShowMessageAction parameter = ScriptableObject.CreateInstance<ShowMessageAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.messagePosition = this.messagePosition;
        parameter.message = this.message;
        
        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        if(messagePosition == MessagePosition.Top){
            Singleton<FeedbackUI>.Instance.SetTopPosition();
        }else{
            Singleton<FeedbackUI>.Instance.SetBottomPosition();            
        }
        Singleton<FeedbackUI>.Instance.Show(message);
        // IsOpen is polled each frame, so the coroutine resumes on the frame after the message
        // closes.
        if(waitFinish)
            yield return new WaitWhile(Singleton<FeedbackUI>.Instance.IsOpen);
    }
}
/// <summary>
/// Specifies an action that will play sound.
/// </summary>

public class SoundAction : ActionBase
{
    public AudioClip sfx;                     
    /// <summary>
    /// Must be assigned: it is moved when audio3DPosition is set, and it is always the source that
    /// plays the clip.
    /// </summary>
    public AudioSource audioSource;
    public Transform audio3DPosition;

    public SFX resourceSFX;

    public override ActionBase DeepClone()
    {
        SoundAction parameter = ScriptableObject.CreateInstance<SoundAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.sfx = this.sfx;
        parameter.audioSource = this.audioSource;
        parameter.audio3DPosition = this.audio3DPosition;
        parameter.resourceSFX = this.resourceSFX;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        if(audio3DPosition != null)
            audioSource.transform.position = audio3DPosition.transform.position;
        if(sfx == null){
            // The looked-up clip is cached in sfx, so changing resourceSFX later has no effect on
            // this instance.
            sfx = Singleton<AudioManager>.Instance.GetClip(resourceSFX);
        }
        // PlayOneShot layers the clip over whatever the source is already playing instead of
        // replacing it.
        audioSource.PlayOneShot(sfx);
    }
}

/// <summary>
/// Specifies an action that will activate one object and deactivate another.
/// </summary>
public class SwapEmoticonAction : ActionBase
{
    public GameObject activate;
    public GameObject deactivate;

    public override ActionBase DeepClone()
    {
        SwapEmoticonAction parameter = ScriptableObject.CreateInstance<SwapEmoticonAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.activate = this.activate;
        parameter.deactivate = this.deactivate;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        // Activation runs first, so if both fields hold the same object it ends inactive.
        activate.SetActive(true);
        deactivate.SetActive(false);
    }
}

/// <summary>
/// Specifies an action that will open or close the tablet view.
/// </summary>
public class TabletAction : ActionBase
{
    public bool open;
    /// <summary>
    /// Applied after the tablet opens or closes; when false, the freeze state is left as it is.
    /// </summary>
    public bool unfreezePlayer;

    public override ActionBase DeepClone()
    {
        TabletAction parameter = ScriptableObject.CreateInstance<TabletAction>();
        parameter.waitFinish = this.waitFinish;
        parameter.delayBeforeExecution = this.delayBeforeExecution;
        parameter.open = this.open;
        parameter.unfreezePlayer = this.unfreezePlayer;

        return parameter;
    }

    public override IEnumerator Execute()
    {
        if (mute)
            yield break;
        yield return base.Execute();
        if (open)
        {
            PlayerController.instance.OpenTabletView();
        }
        else
        {
            PlayerController.instance.CloseTabletView();
        }
        if (unfreezePlayer)
        {
            PlayerController.instance.Unfreeze();
        }
        if (waitFinish)
        {
            // A fixed 1.5 s wait rather than a check on the tablet's state.
            yield return new WaitForSeconds(1.5f);
        }
    }
}

/*
 * Checks the cinematic system with actions built in code: each action is a ScriptableObject,
 * actions are grouped into a Cinematic, and a run goes through CinematicBehaviour or
 * Cinematic.Execute with a host and an optional completion callback. A and Cine are small
 * factories that set the wait flag and start delay. Each test advances simulated time with
 * Host.Run and checks state at chosen moments. One test covers timing, muting and replay, one uses
 * reflection on every ActionBase subclass to check DeepClone, and one runs each action kind
 * against a rigged scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Example;
using Teldavia;
using Teldavia.Challenge;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;
namespace Game.Tests
{
    /// <summary>
    /// Concrete RoundBase that counts ValidateRound calls; the deep-clone test also attaches it
    /// where a field's component type is abstract.
    /// </summary>
    public class CountRound : RoundBase { public int n; public override void ValidateRound() => n++; }

    public class CinematicTests : GameTest
    {
        /// <summary>
        /// waitFinish true makes the next action wait for this one to end; false lets the next
        /// start as soon as this one has started.
        /// </summary>
        static T A<T>(bool wait = false, float delay = 0) where T : ActionBase
        {
            var a = ScriptableObject.CreateInstance<T>();
            (a.waitFinish, a.delayBeforeExecution) = (wait, delay);
            return a;
        }
        static ActivateAction On(GameObject g, bool wait, float delay) { var a = A<ActivateAction>(wait, delay); (a.targets, a.setActive) = (new List<GameObject> { g }, true); return a; }
        static Cinematic Cine(params ActionBase[] actions) { var c = ScriptableObject.CreateInstance<Cinematic>(); c.actions = actions; return c; }

        [Fact]
        public void J22_Cinematics()
        {
            GameObject a = null, b = null, c = null; CinematicBehaviour cb = null; int calls = 0;
            Host.Build(() =>
            {
                a = Build.Go("a"); b = Build.Go("b"); c = Build.Go("c");
                foreach (var g in new[] { a, b, c }) g.SetActive(false);
                cb = Build.Add<CinematicBehaviour>("cb");
                var ev = A<BehaviourAction>();
                ev.monoBehaviour = new UnityEvent();
                ev.monoBehaviour.AddListener(() => calls++);
                (cb.playOnEnable, cb.cinematic) = (true, Cine(On(a, true, 1), null, On(b, false, 0.5f), ev, On(c, true, 0.2f)));
            });
            // Timeline: a waits 1 s and blocks, and the null slot is passed over. b's 0.5 s delay
            // does not block, so ev fires as b starts at about t=1 and c follows 0.2 s later at
            // about 1.2, while b only turns on at 1.5.
            Host.Run(0.9f);
            Assert.Equal((false, 0), (a.activeSelf, calls));
            Host.Run(0.2f);
            Assert.Equal((true, false, 1), (a.activeSelf, b.activeSelf, calls));
            var d = new GameObject("d");
            d.SetActive(false);
            bool done = false;
            var mute = On(d, true, 0);
            mute.mute = true;
            // A second cinematic runs on the same behaviour alongside the first. Its muted first
            // action leaves d off, its second turns d on at 1.1+0.2=1.3 s, and the callback then
            // records that d is on.
            Cine(mute, On(d, true, 0.2f)).Execute(cb, () => done = d.activeSelf);
            Host.Run(0.1f);
            // At 1.2 s d is still off, so the muted action did nothing.
            Assert.Equal((false, false), (d.activeSelf, done));
            Host.Run(0.2f);
            // At 1.4 s: c has been on since 1.2, d since 1.3 and the callback has run, while b
            // waits for 1.5.
            Assert.Equal((true, true, true, false), (c.activeSelf, d.activeSelf, done, b.activeSelf));
            Host.Run(0.3f);
            Assert.True(b.activeSelf);

            // a is reset first so that the replay's activation shows. Toggling the object replays
            // the whole cinematic because playOnEnable is set, giving a second ev call.
            a.SetActive(false);
            cb.gameObject.SetActive(false);
            cb.gameObject.SetActive(true);
            Host.Run(1.1f);
            Assert.Equal((true, 2), (a.activeSelf, calls));
            // With playOnEnable cleared the same toggle starts nothing, so a stays off after the
            // full 1.1 s.
            cb.playOnEnable = false;
            a.SetActive(false);
            cb.gameObject.SetActive(false); cb.gameObject.SetActive(true);
            Host.Run(1.1f);
            Assert.False(a.activeSelf);
            cb.Play();
            Host.Run(1.1f);
            Assert.Equal((true, 3), (a.activeSelf, calls));
        }

        [Fact]
        public void J22_DeepCloneCopies()
        {
            var missing = new List<string>();
            // Each public instance field except mute gets a value different from its default, then
            // the clone must match field by field.
            foreach (var t in typeof(ActionBase).GetAllSubClasses())
            {
                var a = (ActionBase)ScriptableObject.CreateInstance(t);
                var fields = t.GetFields().Where(f => !f.IsStatic && f.Name != "mute").ToList();
                foreach (var f in fields)
                {
                    var ft = f.FieldType;
                    var go = new GameObject();
                    // Values by type: bools flipped, fixed numbers and strings, the second enum
                    // member, a fresh GameObject, Transform or clip, an added component
                    // (CountRound for an abstract type, since AddComponent needs a concrete one),
                    // a one-element array, or a new instance.
                    f.SetValue(a, ft == typeof(bool) ? !(bool)f.GetValue(a) : ft == typeof(float) ? 2.5f : ft == typeof(int) ? 3 : ft == typeof(string) ? "x"
                        : ft.IsEnum ? Enum.GetValues(ft).GetValue(1) : ft == typeof(GameObject) ? go : ft == typeof(Transform) ? go.transform
                        : ft == typeof(AudioClip) ? AudioClip.Create("c", 1, 1, 1, false) : typeof(Component).IsAssignableFrom(ft) ? go.AddComponent(ft.IsAbstract ? typeof(CountRound) : ft)
                        : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 1) : Activator.CreateInstance(ft));
                    // Lists get one null element, so a clone holding only a new empty list fails
                    // the content check.
                    if (f.GetValue(a) is IList l && !ft.IsArray) l.Add(null);
                }
                var c = a.DeepClone();
                Assert.IsType(t, c);
                foreach (var f in fields)
                    if (!(f.GetValue(a) is IList x ? f.GetValue(c) is IList y && x.Cast<object>().SequenceEqual(y.Cast<object>()) : Equals(f.GetValue(a), f.GetValue(c))))
                        missing.Add(t.Name + "." + f.Name);
            }
            Assert.Empty(missing);
            var muted = A<ActivateAction>();
            muted.mute = true;
            // mute is checked on its own: the clone keeps each action's flag and the null slot,
            // giving true, null, false.
            Assert.Equal(new bool?[] { true, null, false }, Cine(muted, null, A<SoundAction>()).DeepClone().actions.Select(x => x?.mute));
        }

        [Fact]
        public void J22_ActionKinds()
        {
            EpisodeScenes.Register();
            PlayerController pc = null; Flix flix = null; NPCMovement npc = null; FeedbackUI fb = null; CountRound round = null; NextStageHintController hint = null;
            GameObject blocker = null, shot = null, pcam = null, x = null, y = null; Transform dest = null; AudioSource src = null; ParticleSystem[] ps = null;
            Animator comp = null, an1 = null, an2 = null;
            // The rig holds the player, Flix, an NPC, the feedback UI, a round, a two-stage hint,
            // virtual cameras, an electric blocker and spare targets for the actions below.
            Rig.Scenes(() =>
            {
                Build.Add<UnityEngine.EventSystems.EventSystem>("ES");
                Build.Add<CameraFade>("Fade").canvasGroup = Build.Group(new GameObject("FadeCG"), false);
                pc = Rig.Hero();
                flix = Build.Add<Flix>("Flix");
                (flix.animator, flix.agent, flix.updateTime) = (flix.gameObject.AddComponent<Animator>(), flix.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>(), 0.2f);
                Build.Add<Animator>("FlixDialogo");
                npc = Build.Go("NPC", null, typeof(UnityEngine.AI.NavMeshAgent), typeof(Animator)).AddComponent<NPCMovement>();
                npc.points = new Transform[0];
                fb = Rig.Feedback();
                round = Build.Add<CountRound>("Round");
                hint = Build.Add<NextStageHintController>("Hint");
                (hint.hint, hint.stageHintPosition) = (hint.gameObject.AddComponent<LineRenderer>(), new[] { Build.Go("S0").transform, Build.Go("S1").transform });
                Build.Add<VirtualCameraController>("VCC");
                (pcam, shot) = (Build.Add<Cinemachine.CinemachineVirtualCamera>("PlayerCam").gameObject, Build.Add<Cinemachine.CinemachineVirtualCamera>("Shot").gameObject);
                pcam.GetComponent<Cinemachine.CinemachineVirtualCamera>().Priority = 1;
                shot.SetActive(false); pcam.SetActive(false);
                blocker = Build.Go("Blocker", null, typeof(AudioSource), typeof(UnityEngine.AI.NavMeshObstacle));
                // Four children under the blocker; only the last two (i > 1) get particle systems,
                // and the first gets the explosion component.
                for (int i = 0; i < 4; i++) Build.Go("c" + i, blocker.transform, i > 1 ? new[] { typeof(ParticleSystem) } : new Type[0]);
                var ex = blocker.transform.GetChild(0).gameObject.AddComponent<ElectricBlockerExplosion>();
                (ex.sparkExplosionParticle, ex.hitEletricParticle, ex.explosionPivot) = (Host.Prefab("Spark"), Host.Prefab("Hit"), ex.transform);
                comp = Build.Add<Animator>("Computer");
                comp.gameObject.AddComponent<ComputerScreenAnimator>().Set("anim", comp);
                ps = new[] { Build.Add<ParticleSystem>("P1"), Build.Add<ParticleSystem>("P2") };
                (x, y, dest, src, an1, an2) = (Build.Go("X"), Build.Go("Y"), Build.Go("Dest").transform, Build.Add<AudioSource>("Src"), Build.Add<Animator>("An1"), Build.Add<Animator>("An2"));
                y.SetActive(false);
                // an2 starts inactive; the int parameter step below expects it to stay 0 while an1
                // gets 3.
                an2.gameObject.SetActive(false);
                dest.position = new Vector3(4, 0, 4);
            });
            Host.Step();
            bool done = false;
            // Runs a one-action cinematic hosted on Flix and advances s seconds (0.1 by default);
            // done is reset first so it reflects only this run.
            void Play(ActionBase a, float s = 0.1f) { done = false; Cine(a).Execute(flix, () => done = true); Host.Run(s); }
            var sfx = Rig.Src("_sfxAS");

            var freeze = A<PlayerAction>();
            (freeze.freeze, freeze.enableNavMeshAgent) = (true, false);
            Play(freeze);
            var agent = pc.GetComponent<UnityEngine.AI.NavMeshAgent>();
            Assert.Equal((true, false), (pc.Freezed, agent.enabled));
            // A default PlayerAction reverses the freeze: the player is unfrozen and the agent
            // re-enabled.
            Play(A<PlayerAction>());
            Assert.Equal((false, true), (pc.Freezed, agent.enabled));

            var parent = A<MakeParentAction>();
            (parent.parent, parent.setParent) = (dest, true);
            Play(parent);
            Assert.Same(dest, pc.transform.parent);
            // setParent false detaches the player back to the scene root.
            parent.setParent = false;
            Play(parent);
            Assert.Null(pc.transform.parent);

            var anim = A<AnimationAction>();
            (anim.animators, anim.parameterType, anim.paramterNameHash, anim.boolValue) = (new Animator[0], AnimatorControllerParameterType.Bool, AnimationsID.PlayerListening, true);
            // An empty animators array makes the action target the player's own animator.
            Play(anim);
            Assert.True(pc.GetComponent<Animator>().GetBool(AnimationsID.PlayerListening));
            (anim.animators, anim.parameterType, anim.intValue) = (new[] { an1, an2 }, AnimatorControllerParameterType.Int, 3);
            Play(anim);
            Assert.Equal((3, 0), (an1.GetInteger(AnimationsID.PlayerListening), an2.GetInteger(AnimationsID.PlayerListening)));

            var look = A<FlixLookAtAction>();
            look.target = dest;
            Play(look);
            Assert.Equal(dest.position, flix.Get("_lookAtTarget"));
            var move = A<MoveFlixAction>(true);
            move.destination = dest;
            // With waitFinish set, the callback is still pending after 1 s of walking. Until then
            // allows 5 s for arrival, after which Flix stands on dest (4,0,4) and looks at
            // (4,0,3), one unit back.
            Play(move, 1);
            Assert.Equal((false, false), (flix.FollowingPlayer, done));
            Assert.True(Until(() => done, 5));
            Assert.Equal((dest.position, dest.position + Vector3.back), (flix.transform.position, flix.Get("_lookAtTarget")));
            // A MoveFlixAction without a destination puts Flix back to following the player.
            Play(A<MoveFlixAction>());
            Assert.True(flix.FollowingPlayer);

            var tr = A<TransformAction>();
            // The first config has no targetGO and moves the player to dest; the second moves the
            // NPC to x.
            tr.targets = new List<TransformAction.TransformConfig> { new TransformAction.TransformConfig { destinyPosition = dest }, new TransformAction.TransformConfig { targetGO = npc.transform, destinyPosition = x.transform } };
            x.transform.position = Vector3.one;
            Play(tr);
            Assert.Equal((dest.position, Vector3.one), (pc.transform.position, npc.transform.position));
            var walk = A<NPCControllerAction>();
            walk.npcSetMove = new List<NPCControllerAction.NPCMoveConfig> { new NPCControllerAction.NPCMoveConfig { npcMove = npc, points = { dest } } };
            Play(walk, 3);
            Assert.Equal(dest.position, npc.transform.position);
            // The walk has moved the NPC to dest and the player is warped to the origin, so
            // replaying a clone proves the cloned configs still reach the same transforms.
            agent.Warp(Vector3.zero);
            Play(tr.DeepClone());
            Assert.Equal((dest.position, Vector3.one), (pc.transform.position, npc.transform.position));

            var part = A<ParticleSystemAction>();
            (part.particleSystem, part.delayBetweenParticles, part.play) = (ps.ToList(), 0.5f, true);
            Play(part);
            Assert.Equal((true, false), (ps[0].isPlaying, ps[1].isPlaying));
            Host.Run(0.5f);
            Assert.True(ps[1].isPlaying);
            part.play = false;
            Play(part, 0.6f);
            Assert.False(ps[0].isPlaying || ps[1].isPlaying);

            // Two advances over two stage positions end with the hint index back at 0.
            Play(A<HintSetNextStageAction>());
            Play(A<HintSetNextStageAction>());
            var rv = A<RoundValidateAction>();
            rv.round = round;
            Play(rv);
            Assert.Equal((0, 1), (hint.currentIndex, round.n));

            var msg = A<ShowMessageAction>(true);
            (msg.message, msg.messagePosition) = ("Olá", ShowMessageAction.MessagePosition.Top);
            // The message waits for its button. After 1 s it is open with the text, the panel sits
            // at anchored y 250 and done is still false; clicking the button finishes the action.
            Play(msg, 1);
            Assert.Equal((true, "Olá", 250f, false), (fb.IsOpen(), ((TMPro.TMP_Text)fb.Get("_text")).text, ((RectTransform)fb.Get("_panel")).anchoredPosition.y, done));
            fb.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            Host.Step();
            Assert.True(done);

            var snd = A<SoundAction>();
            (snd.audioSource, snd.audio3DPosition, snd.resourceSFX) = (src, dest, SFX.COLLECT);
            Play(snd);
            Assert.Equal((dest.position, Rig.Clip(SFX.COLLECT)), (src.transform.position, src.oneShots.Last()));
            var swap = A<SwapEmoticonAction>();
            (swap.activate, swap.deactivate) = (y, x);
            Play(swap);
            Assert.Equal((true, false), (y.activeSelf, x.activeSelf));

            var tab = A<TabletAction>(true);
            (tab.open, tab.unfreezePlayer) = (true, true);
            // The tablet action is still pending at 1.4 s and done by 1.6; the tablet-view flag is
            // set and unfreezePlayer leaves the player free meanwhile.
            Play(tab, 1.4f);
            Assert.Equal((true, false, false), (pc.GetComponent<Animator>().GetBool(AnimationsID.PlayerTabletView), pc.Freezed, done));
            Host.Run(0.2f);
            Assert.True(done);

            var vc = A<VirtualCamAction>(true);
            (vc.selectedVT, vc.duration) = ("Shot", 1);
            // duration 1: at 2.4 s the shot is live and the player frozen; by 2.6 s the player
            // camera is back, and the callback and unfreeze follow within 2 more seconds.
            Play(vc, 2.4f);
            Assert.Equal((true, false, true), (shot.activeSelf, pcam.activeSelf, pc.Freezed));
            Host.Run(0.2f);
            Assert.Equal((false, true), (shot.activeSelf, pcam.activeSelf));
            Assert.True(Until(() => done, 2));
            Assert.False(pc.Freezed);

            var screen = A<TurnOnComputerScreen>(false, 0.2f);
            (screen.animator, screen.turnOn) = (comp, true);
            // With a 0.2 s delay and no wait, the screen flag is still off at 0.3 s and set by 0.5
            // s, together with the computer-on sound.
            Play(screen, 0.3f);
            Assert.False(comp.GetBool(AnimationsID.TurnOnComputerScreen));
            Host.Run(0.2f);
            Assert.Equal((true, Rig.Clip(SFX.COMPUTER_ON)), (comp.GetBool(AnimationsID.TurnOnComputerScreen), sfx.oneShots.Last()));

            var bl = A<ActivateBlockerAction>();
            bl.targets = new List<GameObject> { blocker };
            Play(bl);
            // Switching the blocker off disables its sound and obstacle, stops all child emission,
            // plays the off sound and leaves two clone objects besides the player.
            Assert.Equal((false, false, false, Rig.Clip(SFX.LIGHTNING_BLOCKER_OFF), 2), (blocker.GetComponent<AudioSource>().enabled, blocker.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled,
                blocker.GetComponentsInChildren<ParticleSystem>().Any(p => p.emission.enabled), sfx.oneShots.Last(), Object.FindObjectsOfType<Transform>().Count(t => t.name.Contains("(Clone)") && !t.GetComponent<PlayerController>())));
            // setActive true turns all of it back on and plays the on sound.
            bl.setActive = true;
            Play(bl);
            Assert.Equal((true, true, true, Rig.Clip(SFX.LIGHTNING_BLOCKER_ON)), (blocker.GetComponent<AudioSource>().enabled, blocker.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled,
                blocker.GetComponentsInChildren<ParticleSystem>().All(p => p.emission.enabled), sfx.oneShots.Last()));
            Assert.Empty(Host.Errors);
        }
    }
}

/*
 * Checks interactive objects inside episode 1: clickable boxes, state switches, carried crates and
 * their drop slots, NPC dialogue, levers and trigger volumes. Each test adds its objects through
 * Host.Build, clicks or messages them, and advances game time so the player can walk, animate and
 * run cinematics. Inactive flag objects show whether a cinematic ran. Crate and Pool prepare what
 * carrying needs.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Teldavia;
using Teldavia.UI.HUD;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    public class InteractionTests : EpisodeSceneTest
    {
        /// <summary>
        /// The collider that At adds serves as the physics collider and, together with a
        /// NavMeshObstacle, is what carrying switches off. The lift cinematic is set only when a
        /// flag is given.
        /// </summary>
        Carryable Crate(float x, float z, GameObject flag = null)
        {
            var c = At<Carryable>("Crate", x, z);
            c.canInteract = true;
            c.physicCollider = c.GetComponent<Collider>();
            c.obstacle = c.gameObject.AddComponent<NavMeshObstacle>();
            c.OnLiftedByPlayerCinematic = flag ? Cine(flag) : null;
            return c;
        }

        /// <summary>
        /// Carrying needs a particle pool; its glow prefab shows up later as the Glow(Clone) child
        /// of the crate.
        /// </summary>
        static void Pool()
        {
            var pool = Build.Add<ParticlePool>("ParticlePool");
            pool.carryableParticlePrefab = Host.Prefab("Glow");
            pool.Set("puffSmokeEffect", Build.Add<ParticleSystem>("Puff", pool.transform));
        }

        // The throw animation's state exits, as the hero's animator would run it.
        void ThrowExit()
        {
            ScriptableObject.CreateInstance<PlayerThrowAnimBehaviour>().OnStateExit(Anim, default, 0);
            Host.Step();
        }

        [Fact]
        public void J15_Interactables()
        {
            Episode();
            SimpleInteractable box = null;
            StateMachineInteractable sm = null;
            Carryable crate = null;
            GameObject flag = null;
            int count = 0;
            Host.Build(() =>
            {
                Pool();
                flag = Flag("Played");
                box = At<SimpleInteractable>("Box", 4, -6);
                box.canInteract = true;
                box.OnInteract = new UnityEvent();
                box.OnInteract.AddListener(() => count++);
                box.OnInteractCinematic = Cine(flag);
                sm = At<StateMachineInteractable>("Switch", -4, -6);
                sm.canInteract = sm.canInteractWhilePlayerCarryingSomething = true;
                sm.OnInteract = new UnityEvent();
                // The states A, B and C start at index 1, so B is active and A hidden. Each click
                // advances one state, and C wraps round to A.
                sm.Set("_states", new[] { "A", "B", "C" }.Select(n => Build.Go(n, sm.transform)).ToArray()).Set("_startIndex", 1);
                crate = Crate(0, -9);
            });
            Host.Step();
            Assert.Equal("B", sm.GetState());
            Assert.False(sm.transform.Find("A").gameObject.activeSelf);

            box.OnPointerClick(null);
            // The player walks to the box first, so nothing has fired at 0.1 seconds. By 1.1
            // seconds the event and the cinematic have run, with the player stopped near x=1.4 and
            // facing +x, towards the box at x=4.
            Host.Run(0.1f);
            Assert.Equal(0, count);
            Host.Run(1);
            Assert.Equal(1, count);
            Assert.True(flag.activeSelf);
            Assert.Equal(1.4f, P.transform.position.x, 1);
            Assert.True(Vector3.Angle(Vector3.right, P.transform.forward) < 1);

            sm.OnPointerClick(null);
            Host.Run(2);
            Assert.Equal("C", sm.GetState());
            sm.OnPointerClick(null);
            Host.Run(1);
            Assert.Equal("A", sm.GetState());
            Assert.True(sm.transform.Find("A").gameObject.activeSelf);
            Assert.False(sm.transform.Find("C").gameObject.activeSelf);

            // Carrying switches off the others, unless allowed; dropping switches them back on.
            crate.Interact(null);
            // The switch sets canInteractWhilePlayerCarryingSomething, so only the box is switched
            // off while carrying, and clicking the box leaves count at 1.
            Assert.False(box.canInteract);
            Assert.True(sm.canInteract);
            box.OnPointerClick(null);
            Host.Run(2);
            Assert.Equal(1, count);
            ThrowExit();
            Assert.True(box.canInteract);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void J15_NPCDialogShowsPhrases()
        {
            Episode();
            NPCDialog npc = null;
            Host.Build(() =>
            {
                npc = At<NPCDialog>("Villager", 4, -6);
                (npc.canInteract, npc._phrases) = (true, new List<string> { "Olá!", "Boa sorte." });
            });
            // One click shows the first phrase, and closing the dialog brings up the next one,
            // with the canvas kept at full alpha in between.
            Host.Step();
            npc.OnPointerClick(null);
            Host.Run(2);
            Assert.Equal("Olá!", Text("DialogText"));
            Commands.Run("click DialogClose");
            Host.Run(1);
            Assert.Equal("Boa sorte.", Text("DialogText"));
            Assert.Equal(1, ((CanvasGroup)Teldavia.UI.Dialog.instance.Get("_canvasGroup")).alpha);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void J16_Lever()
        {
            Episode();
            Lever lever = null;
            GameObject flag = null;
            int on = 0, off = 0;
            Host.Build(() =>
            {
                flag = Flag("LeverOnPlayed");
                lever = At<Lever>("Lever", 0, -10);
                lever.canInteract = true;
                // The two references sit on either side of the lever, at x=-1 and x=1. Which one
                // the player stands at decides whether switching on pulls or pushes.
                var t = lever.transform;
                (lever.posRef1 = Build.Go("Ref1", t).transform).position = new Vector3(-1, 0, -10);
                (lever.posRef2 = Build.Go("Ref2", t).transform).position = new Vector3(1, 0, -10);
                lever.lever = Build.Go("Handle", t).transform;
                var lit = Build.Add<MeshRenderer>("Lit", t);
                lit.material = new Material(Shader.Find("Standard"));
                lever.Set("_onOffLit", lit);
                (lever.OnLeverOn = new UnityEvent()).AddListener(() => on++);
                (lever.OnLeverOff = new UnityEvent()).AddListener(() => off++);
                lever.OnLeverOnCinematic = Cine(flag);
                lever.gameObject.AddComponent<LeverState>().Set("_lever", lever);
            });
            Host.Step();
            var state = lever.GetComponent<LeverState>();
            var lit = (MeshRenderer)lever.Get("_onOffLit");
            Assert.Equal("OFF", state.GetState());
            // When off, the handle rests at 318 degrees with a red light; when on, it rests at 350
            // with a green one.
            Assert.Equal(318, lever.lever.localEulerAngles.z, 1);
            Assert.Equal(Color.red, lit.material.color);

            // From the Ref1 side: on pulls, off pushes.
            lever.OnPointerClick(null);
            Host.Run(2);
            // The player walks to Ref1 at x=-1 and starts the pull while frozen. The on event, the
            // cinematic and the new state follow by 3.5 seconds, and the player is free again
            // after that.
            Assert.Equal(-1, P.transform.position.x, 1);
            Assert.True(Anim.GetBool("PullLever"));
            Assert.False(Anim.GetBool("PushLever"));
            Assert.Equal(0, on);
            Assert.True(P.Freezed);
            Host.Run(1.5f);
            Assert.Equal((1, 0), (on, off));
            Assert.True(flag.activeSelf);
            Assert.Equal("ON", state.GetState());
            Assert.Equal(350, lever.lever.localEulerAngles.z, 1);
            Assert.Equal(Color.green, lit.material.color);
            Assert.False(P.Freezed);

            Anim.SetBool("PullLever", false);
            // Calling Interact directly sets the push bool at once, and the off event fires by 2.3
            // seconds.
            lever.Interact(null);
            Assert.True(Anim.GetBool("PushLever"));
            Host.Run(2.3f);
            Assert.Equal((1, 1), (on, off));
            Assert.Equal("OFF", state.GetState());

            // From the Ref2 side the animation is inverted: on pushes.
            P.SetPosition(new Vector3(1, 0, -10));
            Anim.SetBool("PushLever", false);
            lever.Interact(null);
            Assert.True(Anim.GetBool("PushLever"));
            Assert.False(Anim.GetBool("PullLever"));

            // The lever animation drives the handle through the "LeverRot" curve, inside its window only.
            Anim.SetFloat("LeverRot", 0.25f);
            // Outside the window, at normalized time 0.9, the handle stays at 318. Inside it, at
            // 0.5, a LeverRot of 0.25 gives 342, which is 8 degrees, a quarter of the 32 between
            // 318 and 350, short of 350.
            var behaviour = ScriptableObject.CreateInstance<PlayerLeverAnimBehaviour>();
            behaviour.OnStateUpdate(Anim, new AnimatorStateInfo { speed = 1, normalizedTime = 0.9f }, 0);
            Assert.Equal(318, lever.lever.localEulerAngles.z, 1);
            behaviour.OnStateUpdate(Anim, new AnimatorStateInfo { speed = 1, normalizedTime = 0.5f }, 0);
            Assert.Equal(342, lever.lever.localEulerAngles.z, 1);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void J18_CarryAndDrop()
        {
            Episode();
            Carryable crate = null;
            DroppableArea area = null;
            GameObject flag = null;
            CanvasGroup dropButton = null;
            Host.Build(() =>
            {
                Pool();
                flag = Flag("Lifted");
                crate = Crate(3, -3, flag);
                area = At<DroppableArea>("Slot", -3, -3);
                area.OnDroppedEvent = new DroppedEvent();
                area.fx = Build.Add<ParticleSystem>("SlotFx", area.transform);
                area.Set("_loadedFX", Build.Add<ParticleSystem>("Loaded", area.transform));
                var drop = Build.Add<DropBtnHandler>("DropButton");
                drop.Set("_canvasGroup", dropButton = Build.Group(drop.gameObject, false));
                // A mask of -1 sets every bit, so the detector sees all layers.
                Build.Go("Detector", P.transform).AddComponent<CarryableDetector>().Set("_layerMask", (LayerMask)(-1));
            });
            int lifted = 0;
            crate.OnLiftedByPlayerEvent += () => lifted++;
            Host.Run(0.5f);
            var glow = crate.transform.Find("Glow(Clone)").gameObject;
            var loaded = (ParticleSystem)area.Get("_loadedFX");
            // Half a second in, the pool's glow clone sits under the crate and is showing. The
            // slot is not interactable while nothing is being carried.
            Assert.True(glow.activeSelf);
            Assert.False(area.canInteract);

            crate.OnPointerClick(null);
            Host.Run(1.5f);
            Assert.True(P.IsCarryingSomething());
            Assert.True(Anim.GetBool("Carrying"));
            Assert.False(crate.physicCollider.enabled || crate.obstacle.enabled || glow.activeSelf);
            Assert.Equal(1, lifted);
            Assert.True(flag.activeSelf);
            Assert.True(area.canInteract && area.fx.isPlaying);
            Assert.Equal(1, dropButton.alpha);
            // The crate moves under CarryAnchor only when the lift animation's GrabCarryable event
            // arrives, and that event also releases the player.
            P.gameObject.SendMessage("GrabCarryable");   // the lift animation's event
            Assert.Equal("CarryAnchor", crate.transform.parent.name);
            Assert.False(P.Freezed);

            // Something in front blocks the drop.
            P.Set("_interactionMask", (LayerMask)(-1));
            // The interaction mask is widened to every layer so the test wall counts as an
            // obstacle. The wall stands 1.2 units ahead of the player and one unit up.
            GameObject wall = null;
            Host.Build(() => (wall = Build.Go("Wall", null, typeof(BoxCollider))).transform.position = P.transform.position + P.transform.forward * 1.2f + Vector3.up);
            dropButton.GetComponent<DropBtnHandler>().Drop();
            Assert.Equal("GRAB_DROP_NOT_ALLOWED", LastSfx);
            Assert.True(Anim.GetBool("Carrying"));
            Object.Destroy(wall);
            Host.Step();

            // Dropping clears the Carrying bool at once, but the player stays frozen and holds the
            // crate until the throw state exits. The drop button then fades to 0 within a second.
            dropButton.GetComponent<DropBtnHandler>().Drop();
            Assert.False(Anim.GetBool("Carrying"));
            Assert.True(P.Freezed && P.IsCarryingSomething());
            ThrowExit();
            Assert.False(P.IsCarryingSomething() || P.Freezed);
            Assert.Null(crate.transform.parent);
            Assert.True(crate.physicCollider.enabled && crate.obstacle.enabled);
            Assert.False(area.canInteract || area.fx.isPlaying);
            Host.Run(1);
            Assert.Equal(0, dropButton.alpha);

            // Onto the slot: dropped event, sound and loaded fx; lifting it again frees the slot.
            Transform dropped = null;
            area.OnDroppedEvent.AddListener(t => dropped = t);
            crate.OnPointerClick(null);
            Host.Run(1.5f);
            P.gameObject.SendMessage("GrabCarryable");
            // Clicking the slot while carrying drops the crate onto it. The dropped event receives
            // the crate's transform, the slot records the crate, and the correct-drop sound and
            // loaded effect play.
            area.OnPointerClick(null);
            Host.Run(1.5f);
            Assert.Equal(crate.transform, dropped);
            Assert.Equal(crate, area.CurrentCarryable);
            Assert.Equal("GRAB_DROP_CORRECT", LastSfx);
            Assert.True(loaded.isPlaying);
            ThrowExit();
            // Interacting with the crate lifts it off the slot again. This clears
            // CurrentCarryable, stops the loaded effect and leaves the slot interactable for the
            // carried crate.
            crate.Interact(null);
            Assert.Null(area.CurrentCarryable);
            Assert.False(loaded.isPlaying);
            Assert.True(area.canInteract);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void J21_Triggers()
        {
            Episode();
            var player = P.GetComponent<Collider>();
            PresenceActivator presence = null;
            TouchActivator touch = null;
            AudioArea ambience = null;
            ChallengeStart start = null;
            GameObject enter = null, exit = null, touched = null;
            AudioSource[] sources = null;
            int touches = 0;
            Host.Build(() =>
            {
                enter = Flag("Enter"); exit = Flag("Exit"); touched = Flag("Touched");
                presence = At<PresenceActivator>("Presence", 0, 0);
                presence.canInteract = true;
                presence.autoDisableOnEnter = false;
                presence.OnEnterCinematic = Cine(enter);
                presence.OnExitCinematic = Cine(exit);
                touch = At<TouchActivator>("Touch", 0, 0);
                (touch.OnTouch = new UnityEvent()).AddListener(() => touches++);
                touch.OnTouchActions = Cine(touched);
                ambience = At<AudioArea>("Ambience", 0, 0);
                sources = new[] { Build.Add<AudioSource>("Amb1", ambience.transform), Build.Add<AudioSource>("Amb2", ambience.transform) };
                ambience.Set("_targets", sources).Set("_sfxs", new[] { SFX.COLLECT }).Set("_loop", true).Set("_minInterval", 0.5f).Set("_maxInterval", 1f);
                start = Build.Add<ChallengeStart>("ChallengeStart");
                start.challengeCanvas = Build.Group(Build.Go("ChallengeCanvas"), false);
                start.markCanvas = Build.Group(Build.Go("Mark"), false);
            });
            Host.Step();
            Assert.Equal(20, presence.gameObject.layer);
            presence.SendMessage("OnTriggerEnter", player);
            Host.Step();
            // Because autoDisableOnEnter is false, entering keeps canInteract. Leaving runs the
            // exit cinematic and clears canInteract, and a second exit runs nothing, since the
            // flag stays off.
            Assert.True(enter.activeSelf && presence.canInteract);
            presence.SendMessage("OnTriggerExit", player);
            Host.Step();
            Assert.True(exit.activeSelf);
            Assert.False(presence.canInteract);
            exit.SetActive(false);
            presence.SendMessage("OnTriggerExit", player);
            Host.Step();
            Assert.False(exit.activeSelf);

            // The player's collision fires OnTouch and the touch cinematic once, then disables the
            // touch collider.
            touch.SendMessage("OnCollisionEnter", new Collision { collider = player });
            Host.Step();
            Assert.Equal(1, touches);
            Assert.True(touched.activeSelf);
            Assert.False(touch.GetComponent<Collider>().enabled);

            // Within two seconds of entering, at least one of the two sources plays the COLLECT
            // clip on loop. Two seconds after leaving, both are disabled and silent.
            ambience.SendMessage("OnTriggerEnter", player);
            Host.Run(2);
            Assert.Contains(sources, s => s.enabled && s.isPlaying && s.clip.name == "COLLECT");
            ambience.SendMessage("OnTriggerExit", player);
            Host.Run(2);
            Assert.All(sources, s => Assert.False(s.enabled || s.isPlaying));

            // The challenge mark is visible from the start. Pressing Return hides it, shows the
            // challenge canvas, disables ChallengeStart and freezes the player.
            Assert.Equal(1, start.markCanvas.alpha);
            Host.PressKey(KeyCode.Return);
            Host.Step();
            Assert.Equal(1, start.challengeCanvas.alpha);
            Assert.Equal(0, start.markCanvas.alpha);
            Assert.False(start.enabled);
            Assert.True(P.Freezed);
            Assert.Empty(Host.Errors);
        }
    }
}

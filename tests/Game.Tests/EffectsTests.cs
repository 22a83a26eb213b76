/*
 * Builds one scene that holds many small effect and behaviour components, steps the host, and
 * checks what each one visibly does: lighting that changes with distance, bridge tiles switching
 * on and off, particle effects that stop or remove themselves, the computer screen, star feedback,
 * and an NPC whose walk ends in a cinematic. The fields captured inside the build callback are
 * read only after Host.Step, so every check sees at least one frame of updates.
 */
using System.Linq;
using Example;
using Teldavia;
using UnityEngine;
using Xunit;
namespace Game.Tests
{
    public class EffectsTests : GameTest
    {
        [Fact]
        public void J32_EffectsAndSmallBehaviours()
        {
            EpisodeScenes.Register();
            PlayerController pc = null; LightSwitcher ls = null; BridgeActivatorAnim bridge = null; ParticleSystem fx = null, puff = null;
            GameObject tail = null, bar = null; NPCMovement npc = null; AttachToPlayer att = null; Animator screen = null; Title title = null;
            Rig.Scenes(() =>
            {
                pc = Rig.Hero();
                Build.Add<Camera>("Cam").tag = "MainCamera";
                // The camera is tilted so that the health bar, once it matches the camera's
                // rotation after a frame, is shown to copy the camera rather than keep its default
                // rotation.
                Camera.main.transform.rotation = Quaternion.Euler(40, 30, 0);
                (bar = Build.Go("Bar")).AddComponent<HealthBarAlign>();
                // The attenuation curve runs straight from 0 to 1 and the On marker sits at x=10,
                // which gives the values checked below: at x=5 the sun light is 1 and the player
                // light 2, half of the 2 and 4 set here; at x=20 they are 2 and 0.
                ls = Build.Add<LightSwitcher>("Sun");
                (ls.sunLightOn, ls.sunLightOff, ls.sunLight, ls.playerLight, ls.lightAttenuation) = (Build.Go("On").transform, Build.Go("Off").transform, Build.Add<Light>("L1"), Build.Add<Light>("L2"), new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
                (ls.sunLightOn.position, ls.sunLight.intensity, ls.playerLight.intensity) = (new Vector3(10, 0, 0), 2, 4);
                bridge = Build.Add<BridgeActivatorAnim>("Bridge");
                // The array starts empty while three inactive children with audio sources are
                // added, yet the assertions later read three entries from bridgeTiles, so the test
                // relies on the bridge filling it from these children.
                bridge.bridgeTiles = new GameObject[0];
                for (int i = 0; i < 3; i++) Build.Add<AudioSource>("Tile" + i, bridge.transform).gameObject.SetActive(false);
                fx = Build.Add<ParticleSystem>("Fx");
                // With a one-second duration, the effect is expected to have stopped, and its
                // translate component to be disabled, by the end of the bridge checks about 2.7
                // seconds later.
                fx.gameObject.AddComponent<CFX_AutoStopLoopedEffect>().effectDuration = 1;
                fx.gameObject.AddComponent<CFX_Demo_Translate>();
                fx.gameObject.AddComponent<CFX_ShurikenThreadFix>();
                fx.Play();
                (tail = Build.Go("Tail", fx.transform)).AddComponent<CFX_AutodestructWhenNoChildren>();
                Build.Go("Spark", tail.transform);
                att = Build.Add<AttachToPlayer>("Hat");
                att.offset = Vector3.up;
                (screen = Build.Add<Animator>("Screen")).gameObject.AddComponent<ComputerScreenAnimator>().Set("anim", screen).Set("isOn", true);
                Build.Add<ParticlePool>("Pool").Set("puffSmokeEffect", puff = Build.Add<ParticleSystem>("Puff"));
                npc = Build.Go("NPC", null, typeof(UnityEngine.AI.NavMeshAgent), typeof(Animator)).AddComponent<NPCMovement>();
                npc.GetComponent<Animator>().parameters = new[] { new AnimatorControllerParameter { name = "IsMoving", type = AnimatorControllerParameterType.Bool } };
                (npc.points, npc.onEndOfPathCinematic) = (new[] { Build.Go("P1").transform, Build.Go("P2").transform }, ScriptableObject.CreateInstance<Cinematic>());
                (npc.points[1].position, npc.onEndOfPathCinematic.actions) = (Vector3.one, new[] { ScriptableObject.CreateInstance<ActivateAction>() });
                title = Build.Add<Title>("Title").Set("_textTitle", Build.Tmp("T", null, "Episódio 3"));
            });
            Host.Step();
            // After one frame the effect is playing, the screen's turn-on bool is set because isOn
            // is true, the bar matches the camera, the hat is parented to the player at its
            // offset, and the title text has been published.
            Assert.Equal((true, true, true, pc.transform, Vector3.up, "Episódio 3"), (fx.isPlaying, screen.GetBool(AnimationsID.TurnOnComputerScreen), bar.transform.rotation == Camera.main.transform.rotation, att.transform.parent, att.transform.localPosition, Title.TitleText));
            pc.transform.position = new Vector3(5, 0, 0);
            Host.Step();
            Assert.Equal((1f, 2f), (ls.sunLight.intensity, ls.playerLight.intensity));
            pc.transform.position = new Vector3(20, 0, 0);
            Host.Step();
            Assert.Equal((2f, 0f), (ls.sunLight.intensity, ls.playerLight.intensity));

            bridge.EnableBridge();
            // Timing: 1.05 seconds after enabling, only the first tile is on; 0.3 seconds later
            // all three are on, each having played the tile sound once. Reversing switches them
            // off in the same order, which leaves two sounds on each tile.
            Host.Run(1.05f);
            Assert.Equal(new[] { true, false, false }, bridge.bridgeTiles.Select(t => t.activeSelf));
            Host.Run(0.3f);
            Assert.True(bridge.bridgeTiles.All(t => t.activeSelf && t.GetComponent<AudioSource>().oneShots.Single() == Rig.Clip(SFX.BRIDGE_TILE_ON)));
            bridge.EnableReverseBridge();
            Host.Run(1.05f);
            Assert.Equal(new[] { true, true, false }, bridge.bridgeTiles.Select(t => t.activeSelf));
            Host.Run(0.3f);
            Assert.DoesNotContain(true, bridge.bridgeTiles.Select(t => t.activeSelf));
            Assert.All(bridge.bridgeTiles, t => Assert.Equal(2, t.GetComponent<AudioSource>().oneShots.Count));
            Assert.Equal((false, false), (fx.isPlaying, fx.GetComponent<CFX_Demo_Translate>().enabled));

            Object.Destroy(tail.transform.GetChild(0).gameObject);
            // Unity destroys objects at the end of the frame, so Spark is gone only after the
            // first step, and Tail is checked after a second one.
            Host.Step(); Host.Step();
            Assert.True(tail == null);
            screen.GetComponent<ComputerScreenAnimator>().TurnOffScreen(screen);
            Assert.Equal((true, Rig.Clip(SFX.COMPUTER_OFF)), (screen.GetBool(AnimationsID.TurnOffComputerScreen), Rig.Src("_sfxAS").oneShots.Last()));
            // Turning the screen off sets the off bool and plays the off sound on the audio
            // manager's _sfxAS source; the puff is then expected to play at the given transform's
            // position.
            ParticlePool.Instance.PlayPuffSmokeFX(bar.transform);
            Assert.Equal((true, bar.transform.position), (puff.isPlaying, puff.transform.position));

            var stars = (starFxController)pc.Get("starsFx");
            pc.Freeze();
            pc.StartCoroutine(stars.FireStars(2));
            Host.Run(0.6f);
            // After 0.6 seconds, the first two renderers use the full-star material and the third
            // the empty one, and only the first star effect is active. Names are split at the
            // first space because instanced materials carry a suffix.
            Assert.Equal(new[] { "FullStar", "FullStar", "EmptyStar" }, stars.starRenderer.Select(r => r.material.name.Split(' ')[0]));
            Assert.Equal(new[] { true, false, false }, stars.starFX.Select(s => s.activeSelf));
            Host.Run(1);
            Assert.All(stars.starFX, s => Assert.True(s.activeSelf));
            ScriptableObject.CreateInstance<PlayerAftermathAnimBehaviour>().OnStateExit(pc.GetComponent<Animator>(), default, 0);
            Assert.Equal((false, false), (pc.Freezed, stars.starFX.Any(s => s.activeSelf)));
            new GameObject().AddComponent<AnimEventProxy>().TurnOnTablet();
            Assert.True(pc.EmissiveScreen.activeSelf);
            // The end-of-path cinematic now reactivates the hidden bar, so the bar's state shows
            // whether the cinematic ran when the NPC reached P2 at (1, 1, 1).
            var end = (ActivateAction)npc.onEndOfPathCinematic.actions[0];
            (end.targets, end.setActive) = (new System.Collections.Generic.List<GameObject> { bar }, true);
            bar.SetActive(false);
            npc.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 4;
            npc.StartMovement();
            Host.Run(2);
            Assert.Equal((true, true, true, false), (title == null, Vector3.Distance(npc.transform.position, Vector3.one) < 0.2f, bar.activeSelf, npc.GetComponent<Animator>().GetBool(AnimationsID.NPCIsMoving)));
            var sound = ScriptableObject.CreateInstance<SoundAction>();
            (sound.audioSource, sound.sfx) = (npc.gameObject.AddComponent<AudioSource>(), Rig.Clip(SFX.COLLECT));
            npc.onEndOfPathCinematic.actions = new ActionBase[] { sound };
            // Movement is started twice, one frame apart, yet the end-of-path cinematic must run
            // only once, which the single one-shot on the NPC's audio source confirms.
            npc.StartMovement();
            Host.Step();
            npc.StartMovement();
            Host.Run(2);
            Assert.Single(sound.audioSource.oneShots);
            Assert.Empty(Host.Errors);
        }
    }
}

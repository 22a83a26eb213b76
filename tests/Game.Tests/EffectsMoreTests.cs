/*
 * Checks the wandering NPC AI and a set of small scene behaviours under a fixed random seed and
 * stepped time. Params builds bool animator parameters defaulting to true, so the components find
 * the parameters they set. The AI test builds a walker and a flyer and follows their idle, move
 * and stop cycles. The other test builds one scene of effects, lets a second run, then calls their
 * public methods directly and checks animator flags, transforms, materials, audio and particles.
 */
using System.Linq;
using Example;
using Teldavia;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
namespace Game.Tests
{
    public class EffectsMoreTests : GameTest
    {
        static AnimatorControllerParameter[] Params(params string[] names) => names.Select(n => new AnimatorControllerParameter { name = n, type = AnimatorControllerParameterType.Bool, defaultBool = true }).ToArray();

        [Fact]
        public void J32_WanderingAI()
        {
            // Fixed seed so wander points and idle choices repeat from run to run.
            Random.InitState(7);
            WanderingAI walker = null, flyer = null;
            Rig.Scenes(() =>
            {
                WanderingAI Npc(string n, Vector3 at)
                {
                    var go = Build.Go(n, null, typeof(NavMeshAgent));
                    go.transform.position = at;
                    Build.Add<Animator>("Model", go.transform).parameters = Params("IdleIndex");
                    var ai = go.AddComponent<WanderingAI>();
                    (ai.wanderRadius, ai.idleIndexMin, ai.idleIndexMax) = (2, 2, 2);
                    return ai;
                }
                walker = Npc("Walker", new Vector3(10, 0, 0));
                (flyer = Npc("Flyer", Vector3.zero)).hasFlightAnim = true;
            });
            var anim = walker.GetComponentInChildren<Animator>();
            var agent = walker.GetComponent<NavMeshAgent>();
            // No path at 2.9 s; movement must start within the next 3.2 s.
            Host.Run(2.9f);
            Assert.False(agent.hasPath);
            Assert.True(Host.RunUntil(() => anim.GetBool(AnimationsID.NPCIsMoving), 3.2f));
            var to = agent.destination;
            Assert.Equal((true, 2), (Vector3.Distance(to, new Vector3(10, 0, 0)) <= 2, anim.GetInteger(AnimationsID.NPCIdleIndex)));
            Assert.True(Host.RunUntil(() => !anim.GetBool(AnimationsID.NPCIsMoving), 1.5f));
            // Once moving stops, the walker stands exactly on the chosen destination.
            Assert.Equal(to, walker.transform.position);
            walker.TurnOffWandering();
            var fa = flyer.GetComponentInChildren<Animator>();
            // Over eight move cycles, a flyer with hasFlightAnim has exactly one of the moving and
            // flying flags set while its velocity is nonzero.
            for (int i = 0; i < 8; i++)
            {
                Assert.True(Host.RunUntil(() => flyer.GetComponent<NavMeshAgent>().velocity != Vector3.zero, 7));
                Assert.NotEqual(fa.GetBool(AnimationsID.NPCIsMoving), fa.GetBool(AnimationsID.NPCIsFlying));
                Host.RunUntil(() => flyer.GetComponent<NavMeshAgent>().velocity == Vector3.zero, 7);
            }
            // After TurnOffWandering the walker never left its last destination during the flyer's
            // cycles.
            Assert.Equal(to, walker.transform.position);
            Assert.False(anim.GetBool(AnimationsID.NPCIsMoving));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void J32_MoreSmallBehaviours()
        {
            EpisodeScenes.Register();
            PlayerController pc = null; StatueFadeController statue = null; ParticleController drill = null; ChangeMaterial ship = null;
            MeshRenderer water = null; Material sea = new Material((Shader)null) { name = "Sea" };
            Transform spin = null, dir = null, mover = null, orbit = null; CFX_ShurikenThreadFix fix = null; AnimEventProxy feet = null;
            Rig.Scenes(() =>
            {
                pc = Rig.Hero();
                statue = Build.Go("Statue", null, typeof(Animator), typeof(AudioSource)).AddComponent<StatueFadeController>();
                (statue.startVisible, statue.particle) = (true, Build.Add<ParticleSystem>("Glow"));
                drill = Build.Add<Animator>("Miner").gameObject.AddComponent<ParticleController>();
                drill.GetComponent<Animator>().parameters = Params("Drill");
                (drill.shouldDrill, drill.keepDrilling, drill.aSource) = (false, true, Build.Add<AudioSource>("Engine"));
                Build.Add<ParticleSystem>("Dust", drill.transform); Build.Add<ParticleSystem>("Smoke", drill.transform);
                ship = Build.Add<ChangeMaterial>("Ship");
                (ship.meshRenderer, ship.wreckedShipMaterial, ship.newShipMaterial) = (ship.gameObject.AddComponent<MeshRenderer>(), new Material((Shader)null), new Material((Shader)null));
                sea.SetVector("_WaveAndDistance", new Vector4(0, 0, 5, 10));
                (water = Build.Add<MeshRenderer>("Water")).Set("m_Material", sea).gameObject.AddComponent<AxeyWorksMobileDistortion>();
                spin = Build.Add<CFX2_AutoRotate>("Spin").transform;
                var rd = Build.Add<CFX_Demo_RandomDir>("Dir");
                (dir, rd.min, rd.max) = (rd.transform, new Vector3(10, 20, 30), new Vector3(10, 20, 30));
                var tr = Build.Add<CFX_Demo_RandomDirectionTranslate>("Mover");
                (mover, tr.speed, tr.baseDir, tr.gravity) = (tr.transform, 1, Vector3.right, true);
                var cam = Build.Add<CFX_Demo_RotateCamera>("Orbit");
                (orbit = cam.transform).position = Vector3.right;
                (cam.speed, cam.rotationCenter) = (90, Build.Go("Center").transform);
                fix = Build.Add<ParticleSystem>("Fx").gameObject.AddComponent<CFX_ShurikenThreadFix>();
                Build.Add<ParticleSystem>("Sub", fix.transform);
                feet = Build.Go("Model").AddComponent<AnimEventProxy>();
                (feet.rightFootSmokePS, feet.leftFootSmokePS) = (Build.Add<ParticleSystem>("R"), Build.Add<ParticleSystem>("L"));
            });
            Host.Run(29 / 30f);   // one second with the scene's first frame
            var a = drill.GetComponent<Animator>();
            Assert.Equal((true, false, true), (statue.GetComponent<Animator>().GetBool("FadeIn"), a.GetBool(AnimationsID.ShouldDrill), a.GetBool(AnimationsID.KeepDrilling)));
            // Auto-rotate reaches 40 degrees of yaw, checked to 2 decimal places.
            Assert.Equal(40f, spin.eulerAngles.y, 2);
            // min equals max, so the random direction is exactly (10,20,30).
            Assert.True(dir.rotation == Quaternion.Euler(10, 20, 30));
            // After one second: x is 1 from speed 1 along right, y is -9.81 with gravity on, and z
            // is random within [0,1].
            Assert.True(Vector3.Distance(mover.position, new Vector3(1, -9.81f, mover.position.z)) < 1e-3f && mover.position.z >= 0 && mover.position.z <= 1, mover.position.ToString());
            // 90 degrees per second around the centre for one second turns (1,0,0) into (0,0,-1).
            Assert.True(Vector3.Distance(orbit.position, Vector3.back) < 1e-3f, orbit.position.ToString());
            // The static flag pauses every orbit camera; it is restored before the assertion so a
            // failure cannot leave it off.
            CFX_Demo_RotateCamera.rotating = false;
            var p = orbit.position;
            Host.Step();
            CFX_Demo_RotateCamera.rotating = true;
            Assert.Equal(p, orbit.position);

            statue.PlayAudio(); statue.EnableParticle();
            Assert.Equal((Rig.Clip(SFX.ZORIA_HOLOGRAM_FADE_IN), true), (statue.GetComponent<AudioSource>().oneShots.Single(), statue.particle.isPlaying));
            statue.DisableParticle();
            drill.TurnOn();
            // TurnOn plays both child systems, Dust and Smoke.
            Assert.Equal((false, 2), (statue.particle.isPlaying, drill.particle.Count(x => x.isPlaying)));
            drill.TurnOff(); drill.PlayDrillingSFX();
            // Drilling sets the looping source clip, while stopping the engine uses a one-shot.
            Assert.Equal((0, Rig.Clip(SFX.FURAFURA_DRILLING), true), (drill.particle.Count(x => x.isPlaying), drill.aSource.clip, drill.aSource.isPlaying));
            drill.PlayStopEngineSFX(); drill.StopDrilling();
            Assert.Equal((Rig.Clip(SFX.FURAFURA_STOP_ENGINES), false), (drill.aSource.oneShots.Single(), a.GetBool(AnimationsID.KeepDrilling)));

            ship.WreckedShip();
            Assert.Same(ship.wreckedShipMaterial, ship.meshRenderer.material);
            ship.NewShip();
            Assert.Same(ship.newShipMaterial, ship.meshRenderer.material);
            var w = water.material.GetVector("_WaveAndDistance");
            // The distortion writes to the renderer's own material instance: x moves into (0,1)
            // with y = -x, z and w keep 5 and 10, and the shared Sea material keeps x at 0.
            Assert.True(w.x > 0 && w.x < 1 && w.y == -w.x && w.z == 5 && w.w == 10 && sea.GetVector("_WaveAndDistance").x == 0, w.ToString());
            var al = fix.gameObject.AddComponent<AlignWithMe>();
            fix.transform.rotation = Quaternion.Euler(0, 70, 0);
            al.Align(spin);
            Assert.Equal(fix.transform.rotation, spin.rotation);

            var subs = fix.GetComponentsInChildren<ParticleSystem>();
            subs[0].Play();
            // Re-enabling the fix stops the child systems at once; all of them restart on the next
            // frame.
            fix.enabled = false; fix.enabled = true;
            Assert.DoesNotContain(true, subs.Select(x => x.isPlaying));
            Host.Step();
            Assert.All(subs, x => Assert.True(x.isPlaying));
            // The tablet pair ends with the player's emissive screen off.
            feet.RightFoot(); feet.LeftFoot(); feet.TurnOnTablet(); feet.TurnOffTablet();
            Assert.Equal((true, true, false), (feet.rightFootSmokePS.isPlaying, feet.leftFootSmokePS.isPlaying, pc.EmissiveScreen.activeSelf));
            Assert.Empty(Host.Errors);
        }
    }
}

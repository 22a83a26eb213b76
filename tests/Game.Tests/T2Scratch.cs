using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Teldavia;
using Teldavia.Challenge.UI;
using Teldavia.UI.HUD;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests
{
    public class T2Scratch : GameTest
    {
        readonly ITestOutputHelper o;
        public T2Scratch(ITestOutputHelper o) { this.o = o; }
        void Ep(int n = 1)
        {
            Program.Register();
            PlayerPrefs.SetString("HERO_PATH", LoginScene.HeroAventureiroPath);
            Host.LoadScene("Login");
            Host.Step();
            Host.LoadScene("Assets/Scenes/T4E" + n + ".unity");
            Host.Step();
        }
        static T At<T>(string name, float x, float z) where T : Component
        {
            var go = Build.Go(name, null, typeof(BoxCollider));
            go.transform.position = new Vector3(x, 0, z);
            return go.AddComponent<T>();
        }
        static Cinematic Cine(GameObject flag)
        {
            var a = ScriptableObject.CreateInstance<ActivateAction>();
            a.targets = new List<GameObject> { flag }; a.setActive = true;
            var c = ScriptableObject.CreateInstance<Cinematic>(); c.actions = new ActionBase[] { a }; return c;
        }
        static GameObject Flag(string n) { var g = new GameObject(n); g.SetActive(false); return g; }
        [Fact]
        public void Explore()
        {
            Ep();
            var p = PlayerController.instance;
            var anim = p.GetComponent<Animator>();
            SimpleInteractable box = null; StateMachineInteractable sm = null; Lever lever = null; LeverState ls = null; TEC tec = null; Carryable crate = null; DroppableArea area = null;
            GameObject f1 = null, fOn = null, fLift = null;
            int count = 0;
            Host.Build(() =>
            {
                f1 = Flag("f1"); fOn = Flag("fOn"); fLift = Flag("fLift");
                box = At<SimpleInteractable>("Box", 4, -6); box.canInteract = true; box.OnInteract = new UnityEvent(); box.OnInteract.AddListener(() => count++); box.OnInteractCinematic = Cine(f1);
                sm = At<StateMachineInteractable>("SM", -4, -6); sm.canInteract = true; sm.canInteractWhilePlayerCarryingSomething = true; sm.OnInteract = new UnityEvent();
                sm.Set("_states", new[] { "A", "B", "C" }.Select(n => Build.Go(n, sm.transform)).ToArray()).Set("_startIndex", 1);
                lever = At<Lever>("Lever", 0, -10); lever.canInteract = true; lever.posRef1 = Build.Go("Ref1", lever.transform).transform; lever.posRef1.position = new Vector3(-1, 0, -10);
                lever.posRef2 = Build.Go("Ref2", lever.transform).transform; lever.posRef2.position = new Vector3(1, 0, -10);
                lever.lever = Build.Go("Handle", lever.transform).transform; var lit = Build.Add<MeshRenderer>("Lit", lever.transform); lit.material = new Material(Shader.Find("Standard")); lever.Set("_onOffLit", lit);
                lever.OnLeverOn = new UnityEvent(); lever.OnLeverOff = new UnityEvent(); lever.OnLeverOnCinematic = Cine(fOn);
                ls = lever.gameObject.AddComponent<LeverState>(); ls.Set("_lever", lever);
                tec = At<TEC>("TEC", 0, -2); tec.canInteract = true; tec.screenAnimator = tec.gameObject.AddComponent<Animator>(); tec.selectedDialogueText = "Energia é vida";
                var pool = Build.Add<ParticlePool>("ParticlePool"); pool.carryableParticlePrefab = Host.Prefab("Glow"); pool.Set("puffSmokeEffect", Build.Add<ParticleSystem>("Puff", pool.transform));
                crate = At<Carryable>("Crate", 3, -3); crate.canInteract = true; crate.physicCollider = crate.GetComponent<Collider>(); crate.obstacle = crate.gameObject.AddComponent<NavMeshObstacle>(); crate.OnLiftedByPlayerCinematic = Cine(fLift);
                area = At<DroppableArea>("Slot", -3, -3); area.OnDroppedEvent = new DroppedEvent(); area.fx = Build.Add<ParticleSystem>("SlotFx", area.transform); area.Set("_loadedFX", Build.Add<ParticleSystem>("Loaded", area.transform));
            });
            Host.Step();
            o.WriteLine($"sm state {sm.GetState()} lever {ls.GetState()} rot {lever.lever.localEulerAngles}");
            box.OnPointerClick(null);
            Host.Run(3);
            o.WriteLine($"box count {count} f1 {f1.activeSelf} pos {p.transform.position} fwd {p.transform.forward}");
            sm.OnPointerClick(null); Host.Run(3); o.WriteLine($"sm {sm.GetState()} pos {p.transform.position}");
            sm.OnPointerClick(null); Host.Run(3); o.WriteLine($"sm {sm.GetState()}");
            // lever
            lever.OnPointerClick(null); Host.Run(2);
            o.WriteLine($"lever pos {p.transform.position} push {anim.GetBool("PushLever")} pull {anim.GetBool("PullLever")} state {ls.GetState()} frozen {p.Freezed}");
            Host.Run(2);
            o.WriteLine($"lever {ls.GetState()} on {lever.IsOn} rot {lever.lever.localEulerAngles} col {((MeshRenderer)lever.Get("_onOffLit")).material.color} fOn {fOn.activeSelf} frozen {p.Freezed}");

            new PlayerLeverAnimBehaviour().OnStateUpdate(anim, new AnimatorStateInfo { speed = 1, normalizedTime = 0.5f }, 0);
            o.WriteLine($"leverrot0 {lever.lever.localEulerAngles}");
            anim.SetFloat("LeverRot", 0.5f);
            ScriptableObject.CreateInstance<PlayerLeverAnimBehaviour>().OnStateUpdate(anim, new AnimatorStateInfo { speed = 1, normalizedTime = 0.5f }, 0);
            o.WriteLine($"leverrot {lever.lever.localEulerAngles}");
            // TEC
            tec.OnPointerClick(null);
            Host.Run(2);
            o.WriteLine($"tec open {tec.screenAnimator.GetBool("open")} frozen {p.Freezed} tabletOpen {Tablet.instance.IsOpen}");
            Host.Run(3);
            o.WriteLine($"tec tabletOpen {Tablet.instance.IsOpen} text '{GameObject.Find("QuestionText")?.GetComponent<TMPro.TextMeshProUGUI>().text}' " + Commands.Show().Replace("\n"," / "));
            o.WriteLine(Commands.Run("click ConfirmButton"));
            Host.Run(2);
            o.WriteLine($"tec open {tec.screenAnimator.GetBool("open")} frozen {p.Freezed} tabletOpen {Tablet.instance.IsOpen}");
            // carry
            var det = Build.Go("Det"); Host.Build(() => { det = Build.Go("Det", p.transform); det.AddComponent<CarryableDetector>().Set("_layerMask", (LayerMask)(-1)); });
            Host.Run(1);
            var glow = crate.transform.Find("Glow(Clone)");
            o.WriteLine($"glow {glow?.gameObject.activeSelf} pos {p.transform.position}");
            crate.OnPointerClick(null); Host.Run(3);
            o.WriteLine($"lifted carrying {p.IsCarryingSomething()} anim {anim.GetBool("Carrying")} frozen {p.Freezed} col {crate.physicCollider.enabled} obst {crate.obstacle.enabled} fLift {fLift.activeSelf} box {box.canInteract} sm {sm.canInteract} area {area.canInteract} fx {area.fx.isPlaying} glow {glow?.gameObject.activeSelf}");
            p.gameObject.SendMessage("GrabCarryable");
            Host.Run(1.5f);
            o.WriteLine($"grab parent {crate.transform.parent?.name} frozen {p.Freezed} sustain {AudioManager.Instance.Get("_sfxSustainAS") is AudioSource a1 && a1.isPlaying} {((AudioSource)AudioManager.Instance.Get("_sfxSustainAS")).clip?.name}");
            // blocked
            p.Set("_interactionMask", (LayerMask)(-1));
            GameObject wall = null;
            Host.Build(() => { wall = Build.Go("Wall", null, typeof(BoxCollider)); wall.transform.position = p.transform.position + p.transform.forward * 1.2f + Vector3.up; });
            var sfx = (AudioSource)AudioManager.Instance.Get("_sfxAS");
            p.Drop(); Host.Step();
            o.WriteLine($"blocked last {sfx.oneShots.LastOrDefault()?.name} carrying {p.IsCarryingSomething()}");
            UnityEngine.Object.Destroy(wall); Host.Step();
            p.Drop(); Host.Step();
            o.WriteLine($"drop anim {anim.GetBool("Carrying")} frozen {p.Freezed} carrying {p.IsCarryingSomething()}");
            ScriptableObject.CreateInstance<PlayerThrowAnimBehaviour>().OnStateExit(anim, default, 0);
            Host.Step();
            o.WriteLine($"released parent {crate.transform.parent?.name} carrying {p.IsCarryingSomething()} frozen {p.Freezed} col {crate.physicCollider.enabled} obst {crate.obstacle.enabled} box {box.canInteract} area {area.canInteract} fx {area.fx.isPlaying}");
            Transform dropped = null; area.OnDroppedEvent.AddListener(t => dropped = t);
            crate.OnPointerClick(null); Host.Run(3); p.gameObject.SendMessage("GrabCarryable"); Host.Step();
            area.OnPointerClick(null); Host.Run(3);
            o.WriteLine($"area dropped {dropped?.name} cur {area.CurrentCarryable?.name} last {sfx.oneShots.LastOrDefault()?.name} loaded {((ParticleSystem)area.Get("_loadedFX")).isPlaying}");
            ScriptableObject.CreateInstance<PlayerThrowAnimBehaviour>().OnStateExit(anim, default, 0); Host.Step();
            o.WriteLine($"area2 {area.canInteract} carrying {p.IsCarryingSomething()}");
            crate.OnPointerClick(null); Host.Run(3);
            o.WriteLine($"relift cur {area.CurrentCarryable?.name} area {area.canInteract} loaded {((ParticleSystem)area.Get("_loadedFX")).isPlaying}");
            o.WriteLine(string.Join("\n", Host.Errors));
        }
    }
}

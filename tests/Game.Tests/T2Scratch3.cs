using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Example;
using Teldavia;
using Teldavia.UI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests
{
    public class T2Scratch3 : GameTest
    {
        readonly ITestOutputHelper o;
        public T2Scratch3(ITestOutputHelper o) { this.o = o; }
        void Ep(int n = 1)
        {
            Program.Register();
            PlayerPrefs.SetString("HERO_PATH", LoginScene.HeroAventureiroPath);
            Host.LoadScene("Login");
            Host.Step();
            Host.LoadScene("Assets/Scenes/T4E" + n + ".unity");
            Host.Step();
        }
        static Cinematic Cine(params ActionBase[] a) { var c = ScriptableObject.CreateInstance<Cinematic>(); c.actions = a; return c; }
        static ActivateAction Act(GameObject g) { var a = ScriptableObject.CreateInstance<ActivateAction>(); a.targets = new List<GameObject> { g }; a.setActive = true; return a; }
        [Fact]
        public void Triggers()
        {
            Ep();
            var p = PlayerController.instance; var pc = p.GetComponent<Collider>();
            PresenceActivator pa = null; TouchActivator ta = null; AudioArea aa = null; ChallengeStart cs = null; GameObject fIn = null, fOut = null, fT = null; int touched = 0; AudioSource[] srcs = null;
            Host.Build(() =>
            {
                fIn = new GameObject("fIn"); fIn.SetActive(false); fOut = new GameObject("fOut"); fOut.SetActive(false); fT = new GameObject("fT"); fT.SetActive(false);
                pa = Build.Go("Presence", null, typeof(BoxCollider)).AddComponent<PresenceActivator>(); pa.canInteract = true; pa.autoDisableOnEnter = false; pa.OnEnterCinematic = Cine(Act(fIn)); pa.OnExitCinematic = Cine(Act(fOut));
                ta = Build.Go("Touch", null, typeof(BoxCollider)).AddComponent<TouchActivator>(); ta.OnTouch = new UnityEvent(); ta.OnTouch.AddListener(() => touched++); ta.OnTouchActions = Cine(Act(fT));
                aa = Build.Go("AudioArea", null, typeof(BoxCollider)).AddComponent<AudioArea>();
                srcs = new[] { Build.Add<AudioSource>("Amb1", aa.transform), Build.Add<AudioSource>("Amb2", aa.transform) };
                foreach (var s in srcs) s.enabled = false;
                aa.Set("_targets", srcs).Set("_sfxs", new[] { SFX.COLLECT, SFX.ZORG_HIT }).Set("_minInterval", 0.5f).Set("_maxInterval", 1f);
                cs = Build.Add<ChallengeStart>("ChallengeStart"); cs.challengeCanvas = Build.Group(Build.Go("ChallengeCanvas"), false); cs.markCanvas = Build.Group(Build.Go("Mark"), false);
            });
            Host.Step();
            o.WriteLine($"layer {pa.gameObject.layer} {aa.gameObject.layer} mark {cs.markCanvas.alpha}");
            pa.gameObject.SendMessage("OnTriggerEnter", pc); Host.Step();
            o.WriteLine($"in {fIn.activeSelf} can {pa.canInteract}");
            pa.gameObject.SendMessage("OnTriggerExit", pc); Host.Step();
            o.WriteLine($"out {fOut.activeSelf} can {pa.canInteract}");
            ta.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = pc }); Host.Step();
            o.WriteLine($"touch {touched} {fT.activeSelf} col {ta.GetComponent<Collider>().enabled}");
            aa.gameObject.SendMessage("OnTriggerEnter", pc); Host.Step();
            o.WriteLine($"amb " + string.Join(",", srcs.Select(s => $"{s.enabled}/{s.isPlaying}/{s.clip?.name}")));
            Host.Run(3);
            o.WriteLine($"amb " + string.Join(",", srcs.Select(s => $"{s.enabled}/{s.isPlaying}/{s.clip?.name}")));
            aa.gameObject.SendMessage("OnTriggerExit", pc); Host.Run(2);
            o.WriteLine($"amb " + string.Join(",", srcs.Select(s => $"{s.enabled}/{s.isPlaying}/{s.clip?.name}")));
            Host.PressKey(KeyCode.Return); Host.Step();
            o.WriteLine($"cs {cs.challengeCanvas.alpha} mark {cs.markCanvas.alpha} en {cs.enabled} frozen {p.Freezed}");
            o.WriteLine(string.Join("\n", Host.Errors));
        }
        [Fact]
        public void DialogCams()
        {
            Ep();
            var p = PlayerController.instance; var flix = Flix.instance;
            CinemachineVirtualCamera[] cams = null; FixCamPlayer fix = null;
            Host.Build(() =>
            {
                cams = new[] { ("PlayerCam", 5), ("FlixCam", 20), ("DoorCam", 10) }.Select(c => { var v = Build.Add<CinemachineVirtualCamera>(c.Item1); v.Priority = c.Item2; return v; }).ToArray();
                fix = Build.Add<FixCamPlayer>("FixCam"); fix.Set("_playerCam", cams[0]).Set("_flixCam", cams[1]);
            });
            Host.Step();
            var vc = VirtualCameraController.Instance;
            Host.Step();
            o.WriteLine($"follow {cams[0].Follow?.name} {cams[1].Follow?.name} names {string.Join(",", vc.GetAllVTsNames())} idx {vc.GetVTIndex("DoorCam")} {vc.GetVTIndex("x")} name {vc.GetVTName(3)} active {string.Join(",", cams.Select(c => c.gameObject.activeSelf))}");
            o.WriteLine($"set {vc.SetVTActive("DoorCam")} {vc.SetVTActive("DoorCam")} {vc.SetVTActive("*")} {vc.SetVTActive("nope")} active {string.Join(",", cams.Select(c => c.gameObject.activeSelf))}");
            o.WriteLine($"def {vc.SetVTActive()} active {string.Join(",", cams.Select(c => c.gameObject.activeSelf))}");
            var va = ScriptableObject.CreateInstance<VirtualCamAction>(); va.selectedVT = "FlixCam"; va.duration = 2; va.waitFinish = true;
            bool done = false; Cine(va).Execute(p, () => done = true); Host.Step();
            o.WriteLine($"va frozen {p.Freezed} active {string.Join(",", cams.Select(c => c.gameObject.activeSelf))}");
            Host.Run(3.6f);
            o.WriteLine($"va2 done {done} frozen {p.Freezed} active {string.Join(",", cams.Select(c => c.gameObject.activeSelf))}");
            Host.Run(1.6f);
            o.WriteLine($"va3 done {done} frozen {p.Freezed}");
            // dialog
            ShowDialogAction.dialogueItemCollection = null;
            var sd = ScriptableObject.CreateInstance<ShowDialogAction>(); sd.target = flix.transform; sd.fadeIn = true; sd.waitFinish = true; sd.dialogueItemIndex = 2; sd.virtualCamera = "FlixCam";
            sd.audioClip = AudioClip.Create("fala", 44100 * 3, 1, 44100, false); sd.Check();
            var bgm = (AudioSource)AudioManager.Instance.Get("_bgmAS");
            float v0 = bgm.volume;
            done = false; Cine(sd).Execute(p, () => done = true);
            Host.Run(3);
            var dlg = Dialog.instance; var cg = (CanvasGroup)dlg.Get("_canvasGroup");
            o.WriteLine($"dlg text '{GameObject.Find("DialogText").GetComponent<TMPro.TextMeshProUGUI>().text}' alpha {cg.alpha} flix {flix.transform.position} player {p.transform.position} talk {flix.animator.GetBool("IsTalking")} listen {p.GetComponent<Animator>().GetBool("listen")} bgm {v0}->{bgm.volume} frozen {p.Freezed} follow {flix.followingPlayer} cams {string.Join(",", cams.Select(c => c.gameObject.activeSelf))}");
            Host.Run(3);
            o.WriteLine($"after audio talk {flix.animator.GetBool("IsTalking")} done {done}");
            o.WriteLine(Commands.Run("click DialogClose"));
            Host.Run(2);
            o.WriteLine($"closed alpha {cg.alpha} bgm {bgm.volume} listen {p.GetComponent<Animator>().GetBool("listen")} done {done} frozen {p.Freezed} follow {flix.followingPlayer} cams {string.Join(",", cams.Select(c => c.gameObject.activeSelf))}");
            // help
            GameObject fh = new GameObject("fh"); fh.SetActive(false);
            var ex = (GameObject)flix.Get("_yellowExclamation");
            flix.SetRoundHelp(Cine(Act(fh)));
            o.WriteLine($"help ex {ex.activeSelf} can {flix.canInteract}");
            flix.OnPointerClick(null); Host.Run(4);
            o.WriteLine($"help played {fh.activeSelf} pp {p.transform.position} fp {flix.transform.position}");
            flix.UnSetRoundHelp(); o.WriteLine($"unset ex {ex.activeSelf} {flix.canInteract}");
            var mf = ScriptableObject.CreateInstance<MoveFlixAction>(); var dest = new GameObject("Dest"); dest.transform.position = new Vector3(5, 0, 5); mf.destination = dest.transform; mf.waitFinish = true;
            done = false; Cine(mf).Execute(flix, () => done = true); Host.Run(4);
            o.WriteLine($"moved {flix.transform.position} follow {flix.followingPlayer} done {done} fwd {flix.transform.forward}");
            o.WriteLine(string.Join("\n", Host.Errors));
        }
    }
}

/*
 * Checks dialog lines, Flix behaviours and the virtual camera controller in an episode scene.
 * Scene adds three Cinemachine cameras with priorities and a FixCamPlayer that is handed the
 * player and Flix cameras, then caches the controller instance. Live reads whether a camera's
 * object is active, which is how the controller's current camera shows. The dialog test chains a
 * dialog line, a kept-open clone, round help and Flix moves on one scene, so each step starts from
 * the state the previous one left.
 */
using System.Linq;
using Cinemachine;
using Example;
using Teldavia;
using Teldavia.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DialogCameraTests : EpisodeSceneTest
    {
        /// <summary>
        /// Build order: 0 PlayerCam, 1 FlixCam, 2 DoorCam; this is not priority order.
        /// </summary>
        CinemachineVirtualCamera[] _cams;
        VirtualCameraController _vc;

        // The episode with its virtual cameras (player, door, Flix by priority) and the follow fix.
        void Scene()
        {
            Episode();
            Host.Build(() =>
            {
                _cams = new[] { ("PlayerCam", 5), ("FlixCam", 20), ("DoorCam", 10) }.Select(c =>
                {
                    var v = Build.Add<CinemachineVirtualCamera>(c.Item1);
                    v.Priority = c.Item2;
                    return v;
                }).ToArray();
                Build.Add<FixCamPlayer>("FixCam").Set("_playerCam", _cams[0]).Set("_flixCam", _cams[1]);
            });
            _vc = VirtualCameraController.Instance;
            Host.Step();
        }

        bool Live(int cam) => _cams[cam].gameObject.activeSelf;

        [Fact]
        public void J23_DialogAndFlix()
        {
            Scene();
            var flix = Flix.instance;
            var say = ScriptableObject.CreateInstance<ShowDialogAction>();
            say.target = flix.transform;
            say.fadeIn = say.waitFinish = true;
            say.dialogueItemIndex = 2;
            say.virtualCamera = "FlixCam";
            // The 3 s clip (44100*3 samples at 44100 Hz) sets how long Flix talks: still talking
            // at 2.5 s, stopped by 5.5 s.
            say.audioClip = AudioClip.Create("line2", 44100 * 3, 1, 44100, false);
            say.Check();
            bool done = false;
            Cine(say).Execute(P, () => done = true);
            Host.Run(2.5f);
            Assert.Equal("Siga em frente e observe tudo com atenção.", Text("DialogText"));
            Assert.Equal(1, ((CanvasGroup)Dialog.instance.Get("_canvasGroup")).alpha);
            Assert.Equal(new Vector3(-3, 0, -6), flix.transform.position);
            Assert.True(flix.animator.GetBool("IsTalking") && Anim.GetBool("listen"));
            // BGM volume drops to 10 while the line is open and is back at 100 after closing.
            Assert.Equal(10f, AudioManager.Instance.Get("_currentBGMVolume"));
            Assert.True(P.Freezed && Live(1));
            Assert.False(flix.followingPlayer);
            Host.Run(3);
            Assert.False(flix.animator.GetBool("IsTalking"));
            // Talking ends with the clip, but waitFinish keeps the action open until the close
            // click.
            Assert.False(done);

            Assert.Equal("", Commands.Run("click DialogClose"));
            Host.Run(0.5f);
            Assert.Equal(0, ((CanvasGroup)Dialog.instance.Get("_canvasGroup")).alpha);
            Assert.Equal(100f, AudioManager.Instance.Get("_currentBGMVolume"));
            Assert.False(Anim.GetBool("listen"));
            Assert.Equal("UI_CLOSE_DIALOGUE", Source("_sfxUI").oneShots.Last().name);
            Assert.True(Live(0));
            Assert.False(Live(1));
            // The player is still frozen just after closing; the callback, following and unfreeze
            // come within 1.5 s more.
            Assert.True(P.Freezed);
            Host.Run(1.5f);
            Assert.True(done && flix.followingPlayer);
            Assert.False(P.Freezed);

            // Kept open: Close only moves on; the box stays and the player stays frozen.
            var next = (ShowDialogAction)say.DeepClone();
            next.keepOpen = true;
            next.target = null;
            next.virtualCamera = "";
            done = false;
            Cine(next).Execute(P, () => done = true);
            Host.Run(1);
            Commands.Run("click DialogClose");
            Host.Run(1);
            Assert.True(done && P.Freezed);
            Assert.Equal(1, ((CanvasGroup)Dialog.instance.Get("_canvasGroup")).alpha);
            // Closing a kept-open box plays the next-line click instead of the close sound.
            Assert.Equal("UI_CLICK_NEXT", Source("_sfxUI").oneShots.Last().name);
            // keepOpen left the player frozen, so the next step needs a manual unfreeze.
            P.Unfreeze();

            // Round help: the exclamation shows and interacting with Flix plays the help cinematic.
            var help = Flag("Help");
            var exclamation = (GameObject)flix.Get("_yellowExclamation");
            flix.SetRoundHelp(Cine(help));
            Assert.True(exclamation.activeSelf);
            flix.OnPointerClick(null);
            Host.Run(1);
            Assert.True(help.activeSelf);
            flix.UnSetRoundHelp();
            // Removing the help also turns off Flix's interaction.
            Assert.False(exclamation.activeSelf || flix.canInteract);

            // Flix moves to a spot and looks back, then follows again.
            var move = ScriptableObject.CreateInstance<MoveFlixAction>();
            move.destination = new GameObject("Spot").transform;
            move.destination.position = new Vector3(2, 0, -2);
            move.waitFinish = true;
            done = false;
            Cine(move).Execute(flix, () => done = true);
            Host.Run(3);
            Assert.True(done);
            Assert.Equal(new Vector3(2, 0, -2), flix.transform.position);
            Assert.False(flix.followingPlayer);
            // After arriving, Flix faces back (negative z) to within 5 degrees.
            Assert.True(Vector3.Angle(Vector3.back, flix.transform.forward) < 5);
            move.destination = null;
            Cine(move).Execute(flix);
            Host.Run(1);
            Assert.True(flix.followingPlayer);
            // Flix ends about 3 units from the player, with a tolerance of 1.
            Assert.Equal(3, Vector3.Distance(flix.transform.position, P.transform.position), 1);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void J24_VirtualCameras()
        {
            Scene();
            Assert.Equal(P.transform, _cams[0].Follow);
            Assert.Equal(Flix.instance.transform, _cams[1].Follow);
            // '*' comes first, then cameras by ascending priority: PlayerCam 5, DoorCam 10,
            // FlixCam 20.
            Assert.Equal(new[] { "*", "PlayerCam", "DoorCam", "FlixCam" }, _vc.GetAllVTsNames());
            Assert.Equal(2, _vc.GetVTIndex("DoorCam"));
            // An unknown name maps to 0, the '*' slot.
            Assert.Equal(0, _vc.GetVTIndex("Nope"));
            Assert.Equal("FlixCam", _vc.GetVTName(3));

            Assert.True(_vc.SetVTActive("DoorCam"));
            // SetVTActive returns true only when it switches: the live camera again, '*' and an
            // unknown name all return false.
            Assert.False(_vc.SetVTActive("DoorCam"));
            Assert.False(_vc.SetVTActive("*"));
            Assert.False(_vc.SetVTActive("Nope"));
            Assert.True(Live(2));
            // With no argument it returns to the player camera.
            Assert.True(_vc.SetVTActive());
            Assert.True(Live(0));
            Assert.False(Live(2));

            // The action holds its camera, returns to the player's and unfreezes.
            var shot = ScriptableObject.CreateInstance<VirtualCamAction>();
            shot.selectedVT = "FlixCam";
            shot.duration = 2;
            shot.waitFinish = true;
            bool done = false;
            Cine(shot).Execute(P, () => done = true);
            Host.Step();
            Assert.True(P.Freezed && Live(1));
            Assert.False(Live(0));
            // duration 2: by 3.6 s the player camera is back, but the player stays frozen until
            // the callback within 1.5 s more.
            Host.Run(3.6f);
            Assert.True(Live(0));
            Assert.False(Live(1));
            Assert.True(P.Freezed);
            Host.Run(1.5f);
            Assert.True(done);
            Assert.False(P.Freezed);
            // duration 0 keeps the shot: after 2 s it is still live and the player still frozen.
            shot.duration = 0;
            Cine(shot).Execute(P);
            Host.Run(2);
            Assert.True(P.Freezed && Live(1));
            Assert.Empty(Host.Errors);

            // A second DoorCam logs the duplicate-name error and is not added, so the list keeps
            // four entries.
            Host.Build(() => Build.Add<CinemachineVirtualCamera>("DoorCam"));
            Assert.Equal(4, _vc.GetAllVTsNames().Length);
            Assert.Contains(Host.Errors, e => e.Contains("Cannot have 2 Virtual Cameras with same name: DoorCam"));
        }
    }
}

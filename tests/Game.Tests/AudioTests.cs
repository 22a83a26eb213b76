/*
 * Builds a login scene holding the audio manager, its pool and five sources, plus an optional map
 * scene, and runs one long test through the audio system. Rig keeps the manager that scene 0
 * creates in a static field, so Rig.Scenes must run before Src or Clip. The test advances time in
 * spans with Host.Run and checks music tracks, dialogue ducking, combat music driven by aggro
 * events, positioned and sustained effects, clip lookup, the stop-all fade and the volume sliders.
 */
using System;
using System.Linq;
using Example;
using Teldavia;
using Teldavia.Persistence;
using Teldavia.UI.HUD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
namespace Game.Tests
{
    // A Login-like scene 0 with the persistent managers the game needs, and a scene 1 "Map".
    static class Rig
    {
        /// <summary>
        /// Set by the login scene's callback in Scenes; null before the first Scenes call and
        /// replaced by each later one.
        /// </summary>
        public static AudioManager Am;
        public static AudioSource Src(string name) => (AudioSource)Am.Get(name);
        public static AudioClip Clip(SFX s) => Am.GetClip(s);
        public static FeedbackUI Feedback()
        {
            var fb = Build.Add<FeedbackUI>("FeedbackUI");
            var panel = Build.Go("Panel", fb.transform, typeof(RectTransform));
            return fb.Set("_panel", panel.GetComponent<RectTransform>()).Set("_canvasGroup", Build.Group(fb.gameObject, false))
              .Set("_text", Build.Tmp("Text", panel.transform)).Set("_buttons", new[] { Build.Add<Button>("OK", panel.transform) });
        }
        public static Teldavia.Challenge.UI.Tablet Tablet() => Build.Add<Teldavia.Challenge.UI.Tablet>("Tablet").Set("_tabletVTGO", Build.Go("VT")).Set("_hiddenGOs", new GameObject[0]);
        // The example's hero (needs EpisodeScenes.Register) with the tablet its Start wants.
        public static PlayerController Hero() { Tablet(); return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(LoginScene.HeroAventureiroPath)).GetComponent<PlayerController>(); }
        /// <summary>
        /// Scene 0 (Login) builds the listener, the persistent managers and the AudioManager; scene
        /// 1 (Map) runs the given callback or nothing. Loading Login and stepping once before
        /// returning lets the caller read Am at once, as J29 does.
        /// </summary>
        public static void Scenes(Action login = null, Action map = null)
        {
            foreach (SFX s in Enum.GetValues(typeof(SFX)))
                Host.RegisterResource("Audio/" + s, AudioClip.Create(s.ToString(), 441 * (int)s + 1, 1, 44100, false));
            Host.RegisterScene("Login", 0, () =>
            {
                Build.Add<AudioListener>("Main Camera").tag = "MainCamera";
                Build.Go("Managers", null, typeof(SceneLoader), typeof(PersistenceManager), typeof(QualityManager));
                Am = Build.Add<AudioManager>("AudioManager");
                var pool = Am.gameObject.AddComponent<AudioPool>();
                // Each definition points at a resource path registered above; J29 later removes
                // GRAB_INIT from this same list.
                pool.Set("SfxCollection", Enum.GetValues(typeof(SFX)).Cast<SFX>().Select(s => new SfxDefinition { sfx = s, audioName = "Audio/" + s }).ToList());
                // Each source gets its own child object and is stored in the manager's private
                // field of the same name.
                foreach (var f in new[] { "_sfxAS", "_sfxSustainAS", "_bgmAS", "_bgfxAS", "_sfxUI" }) Am.Set(f, Build.Add<AudioSource>(f, Am.transform));
                Am.Set("_audioPool", pool);
                Src("_bgmAS").loop = true;
                login?.Invoke();
            });
            Host.RegisterScene("Map", 1, map ?? (() => { }));
            Host.LoadScene("Login");
            Host.Step();
        }
    }

    public class AudioTests : GameTest
    {
        // Raises Zorg's static aggro event for this test's manager only (managers of earlier tests stay subscribed).
        static void Aggro(string e)
        {
            foreach (var d in ((Delegate)typeof(Zorg).GetField(e, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).GetInvocationList())
                if (d.Target == (object)Rig.Am) d.DynamicInvoke(new object[] { null });
        }

        [Fact]
        public void J29_Audio()
        {
            // Saved before the scene loads: the BGM channel starts at 0.5 and the BGM slider later
            // reads 50.
            PlayerPrefs.SetFloat("S_VOLUME_BGM", 50);
            AudioSource bgmCh = null, sfxCh = null, gate = null, loop = null;
            AudioSettingsController ui = null;
            Rig.Scenes(() =>
            {
                AudioSource Tagged(string tag) { var s = Build.Add<AudioSource>(tag); s.tag = tag; s.gameObject.AddComponent<AudioSourceInit>(); return s; }
                bgmCh = Tagged("SOUND_BGM_CHANNEL"); sfxCh = Tagged("SOUND_SFX_CHANNEL");
                gate = Build.Add<AudioSource>("Gate");
                gate.gameObject.AddComponent<SFX_PlayFromClip>().Set("asource", gate);
                loop = Build.Add<AudioSource>("Loop");
                loop.clip = AudioClip.Create("loop", 441, 1, 44100, false);
                loop.loop = true;
                // With delay 0.5 and disableDelay 1, the loop is silent at 0.3 s, plays at 0.7 s
                // and has stopped at 1.7 s, about a second after its 0.5 s start.
                var play = loop.gameObject.AddComponent<SFX_Play>();
                (play.aSource, play.delay, play.disableDelay) = (loop, 0.5f, 1);
                ui = Build.Add<AudioSettingsController>("AudioSettings");
                foreach (var n in new[] { "Master", "BGM", "SFX", "Dialogue" })
                {
                    var s = Build.Add<Slider>(n, ui.transform);
                    s.maxValue = 100;
                    s.onValueChanged.AddListener(n == "Master" ? ui.SetVolumeMaster : n == "BGM" ? ui.SetVolumeBGM : n == "SFX" ? ui.SetVolumeSFX : ui.SetVolumeDialogue);
                    ui.Set(n == "Master" ? "_volumeSliderMaster" : "_volumeSlider" + n, s).Set(n == "Master" ? "_volumeLabel" : "_volume" + n + "Label", Build.Tmp(n + "Label", ui.transform));
                }
                ui.gameObject.SetActive(false);
            });
            var bgm = Rig.Src("_bgmAS");
            Host.Run(0.3f);
            Assert.False(loop.isPlaying);
            Host.Run(0.4f);
            // At 0.7 s: login track playing, channels at 0.5 and 1, listener at 1, delayed loop
            // started.
            Assert.Equal((Rig.Clip(SFX.TRACK_LOGIN), true, 0.5f, 1f, 1f, true), (bgm.clip, bgm.isPlaying, bgmCh.volume, sfxCh.volume, AudioListener.volume, loop.isPlaying));
            Host.Run(1);
            Assert.False(loop.isPlaying);

            Rig.Am.SetDialogueMode();
            Assert.Equal(0.05f, bgmCh.volume, 4);
            Rig.Am.PlayBGM(SFX.TRACK_MAP);
            Host.Run(0.7f);
            // A track switched in while ducked stays ducked: the music source itself sits at 0.05.
            Assert.Equal((Rig.Clip(SFX.TRACK_MAP), 0.05f), (bgm.clip, bgm.volume));
            Rig.Am.SetNormalMode();
            Assert.Equal(0.5f, bgmCh.volume);

            // Aggro starts are counted: after two starts, one stop leaves the combat track on for
            // 2.5 s, and only the second stop brings back the game track.
            Aggro("StartAggro"); Aggro("StartAggro");
            Host.Run(0.4f);
            Assert.Equal(Rig.Clip(SFX.TRACK_COMBAT), bgm.clip);
            Aggro("StopAggro");
            Host.Run(2.5f);
            Assert.Equal(Rig.Clip(SFX.TRACK_COMBAT), bgm.clip);
            Aggro("StopAggro");
            Host.Run(2.5f);
            Assert.Equal(Rig.Clip(SFX.TRACK_GAME), bgm.clip);
            // A new aggro within 2 s of the last one's end keeps the combat track.
            Aggro("StartAggro"); Host.Run(0.4f); Aggro("StopAggro"); Host.Run(1); Aggro("StartAggro");
            // The new start came 1 s after the stop; 1.5 s on, 2.5 s past that stop, combat
            // remains.
            Host.Run(1.5f);
            Assert.Equal(Rig.Clip(SFX.TRACK_COMBAT), bgm.clip);

            var uiSfx = Rig.Src("_sfxUI");
            Rig.Am.PlayUISFX(SFX.UI_TABLET_INVALID);
            Host.Run(0.5f);
            Rig.Am.PlayUISFX(SFX.GRAB_INIT);
            Host.Step();
            Assert.False(uiSfx.isPlaying);

            var sfx = Rig.Src("_sfxAS");
            var sus = Rig.Src("_sfxSustainAS");
            sus.loop = true;
            Rig.Am.PlaySFX(SFX.COLLECT, gate.transform);
            gate.transform.position = new Vector3(3, 0, 0);
            Rig.Am.PlaySFXSustain(SFX.ZORG_MOVE_SUSTAIN, gate.transform);
            gate.transform.position = new Vector3(5, 0, 0);
            Host.Run(0.6f);
            // The one-shot source stays where the gate was at the call (origin, not 3), while the
            // sustain source follows the gate to 5 and plays at volume 1.
            Assert.Equal((Vector3.zero, Rig.Clip(SFX.COLLECT), new Vector3(5, 0, 0), 1f, true), (sfx.transform.position, sfx.oneShots.Last(), sus.transform.position, sus.volume, sus.isPlaying));
            Rig.Am.StopSFXSustain();
            gate.transform.position = Vector3.one;
            Host.Run(0.6f);
            // Once stopped, the sustain no longer follows: the gate is at (1,1,1) but the source
            // stays at (5,0,0).
            Assert.Equal((new Vector3(5, 0, 0), false), (sus.transform.position, sus.isPlaying));
            // A sustain started while the last one still fades out keeps playing.
            Rig.Am.PlaySFXSustain(SFX.ZORG_MOVE_SUSTAIN);
            Rig.Am.StopSFXSustain();
            Host.Run(0.2f);
            Rig.Am.PlaySFXSustain(SFX.ZORG_MOVE_SUSTAIN);
            Host.Run(0.6f);
            Assert.Equal((1f, true), (sus.volume, sus.isPlaying));

            gate.GetComponent<SFX_PlayFromClip>().Gate_Opening();
            Assert.Equal(Rig.Clip(SFX.GATE_OPENING), gate.oneShots.Last());
            ((System.Collections.Generic.List<SfxDefinition>)Rig.Am.GetComponent<AudioPool>().Get("SfxCollection")).RemoveAll(d => d.sfx == SFX.GRAB_INIT);
            // GetClip reads the pool's list as it is at call time, so the removed entry gives
            // null.
            Assert.Null(Rig.Am.GetClip(SFX.GRAB_INIT));
            Rig.Am.StopAll();
            Assert.True(bgm.isPlaying);
            Host.Run(0.4f);
            // StopAll lets the music run on briefly; 0.4 s later it is off.
            Assert.False(bgm.isPlaying);

            ui.gameObject.SetActive(true);
            var sliders = ui.GetComponentsInChildren<Slider>();
            // Sliders come in creation order Master, BGM, SFX, Dialogue; BGM shows the 50 saved at
            // the start, the others 100.
            Assert.Equal(new float[] { 100, 50, 100, 100 }, sliders.Select(s => s.value));
            sliders[1].value = 40;
            // Moving the BGM slider to 40 sets its label, puts the channel at 0.4 and saves 40.
            Assert.Equal(("40", 0.4f, 40f), (((TMPro.TMP_Text)ui.Get("_volumeBGMLabel")).text, bgmCh.volume, PlayerPrefs.GetFloat("S_VOLUME_BGM")));
            sliders[0].value = 30;
            Assert.Equal(0.3f, AudioListener.volume);
        }
    }
}

// Scene 0 "Login" as the engine's scene file would hold it: the persistent managers, the feedback
// dialog, the login and bundle-settings panels and the HUD that stays for the other scenes.
using System;
using System.Linq;
using Teldavia;
using Teldavia.Assetbundle;
using Teldavia.Network;
using Teldavia.Persistence;
using Teldavia.UI;
using Teldavia.UI.Assetbundle;
using Teldavia.UI.HUD;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class LoginScene
    {
        public const string HeroAventureiroPath = "Heroes/Aventureiro", HeroAventureiraPath = "Heroes/Aventureira";

        // Where AudioPool loads each sound from.
        public static string SfxPath(SFX sfx) => "Audio/" + sfx;

        public static void Register()
        {
            foreach (SFX sfx in Enum.GetValues(typeof(SFX)))
                Host.RegisterResource(SfxPath(sfx), AudioClip.Create(sfx.ToString(), 4410, 1, 44100, false));
            Host.RegisterScene("Login", 0, Scene);
        }

        static void Scene()
        {
            var cam = Build.Add<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.gameObject.AddComponent<AudioListener>();
            Build.Add<EventSystem>("EventSystem");
            Audio();
            foreach (var t in new[] { typeof(SceneLoader), typeof(PersistenceManager), typeof(UserProfile), typeof(ConnectionManager), typeof(AnalyticsManager), typeof(QualityManager) })
                Build.Go(t.Name, null, t);
            var abm = Build.Add<AssetbundlesManager>("AssetbundlesManager");
            var flix = Build.Go("Flix", abm.transform, typeof(RectTransform));
            flix.SetActive(false);
            abm.Set("_progressBar", Build.Add<Image>("ProgressBar", abm.transform)).Set("_progressText", Build.Add<Text>("ProgressText", abm.transform))
               .Set("_flix", flix.GetComponent<RectTransform>());
            Feedback();
            var settings = BundleSettings();
            Login(settings);
            Hud();
        }

        static void Audio()
        {
            var am = Build.Add<AudioManager>("AudioManager");
            var pool = am.gameObject.AddComponent<AudioPool>();
            pool.Set("SfxCollection", Enum.GetValues(typeof(SFX)).Cast<SFX>().Select(s => new SfxDefinition { sfx = s, audioName = SfxPath(s) }).ToList());
            AudioSource Source(string name) => Build.Add<AudioSource>(name, am.transform);
            var bgm = Source("BGM");
            bgm.loop = true;
            am.Set("_sfxAS", Source("SFX")).Set("_sfxSustainAS", Source("SFXSustain")).Set("_bgmAS", bgm).Set("_bgfxAS", Source("BGFX"))
              .Set("_sfxUI", Source("UISFX")).Set("_audioPool", pool);
        }

        static void Feedback()
        {
            var fb = Build.Add<FeedbackUI>("FeedbackUI");
            var panel = Build.Go("FeedbackPanel", fb.transform, typeof(RectTransform));
            var buttons = new[] { "FeedbackOK", "FeedbackButton2", "FeedbackButton3", "FeedbackButton4" }.Select(n => Build.Add<Button>(n, panel.transform)).ToArray();
            fb.Set("_panel", panel.GetComponent<RectTransform>()).Set("_canvasGroup", Build.Group(fb.gameObject, false))
              .Set("_text", Build.Tmp("FeedbackText", panel.transform)).Set("_buttons", buttons);
        }

        static AssetbundlesSettings BundleSettings()
        {
            var row = Host.Prefab("BundleRow", go =>
            {
                var r = go.AddComponent<BundleSettingsRow>();
                foreach (var (field, name) in new[] { ("m_bundleNameLbl", "BundleName"), ("m_bundleStateLbl", "BundleState"), ("m_bundleHashLbl", "BundleHash"), ("m_bundleSizeLbl", "BundleSize") })
                    r.Set(field, Build.Tmp(name, go.transform));
                r.Set("m_updateButton", Build.Btn("UpdateButton", go.transform, r.OnUpdatedButtonClicked)).Set("m_deleteButton", Build.Btn("DeleteButton", go.transform, r.OnDeleteButtonClicked))
                 .Set("m_updatedColor", Color.green).Set("m_notUpdatedColor", Color.yellow).Set("m_notFoundColor", Color.red);
            });
            var s = Build.Add<AssetbundlesSettings>("BundleSettings");
            s.Set("m_assetbundleCanvasGroupPanel", Build.Group(s.gameObject, false)).Set("m_scrollViewContent", Build.Go("BundleRows", s.transform).transform)
             .Set("m_bundleSettingRowPrefab", row.GetComponent<BundleSettingsRow>()).Set("m_bundleSizeLbl", Build.Tmp("BundlesTotal", s.transform));
            Build.Btn("UpdateAllButton", s.transform, s.UpdateAllBtnHandler);
            Build.Btn("DeleteAllButton", s.transform, s.DeleteAll);
            Build.Btn("CloseBundlesButton", s.transform, s.CloseAssetbundlesSettingsPanel);
            return s;
        }

        static void Login(AssetbundlesSettings settings)
        {
            var lc = Build.Add<LoginController>("LoginController");
            Build.Btn("BundlesButton", lc.transform, settings.OpenAssetbundlesSettingsPanel);
            var panel = Build.Go("LoginPanel", lc.transform);
            var group = Build.Group(panel, false);
            group.blocksRaycasts = true;
            var t = panel.transform;
            var user = Build.Add<TMPro.TMP_InputField>("UserField", t);
            var pass = Build.Add<TMPro.TMP_InputField>("PassField", t);
            user.onValueChanged.AddListener(_ => lc.PlayTypeSFX());
            pass.onValueChanged.AddListener(_ => lc.PlayTypeSFX());
            var ps = Build.Add<PlayerSelection>("PlayerSelection", t);
            var boy = Build.Add<Image>("AventureiroButton", ps.transform);
            var girl = Build.Add<Image>("AventureiraButton", ps.transform);
            boy.gameObject.AddComponent<Button>().onClick.AddListener(() => ps.SelectAventureiro());
            girl.gameObject.AddComponent<Button>().onClick.AddListener(() => ps.SelectAventureira());
            ps.Set("_aventureiroImg", boy).Set("_aventureiraImg", girl).Set("_aventureiroResourcePath", HeroAventureiroPath).Set("_aventureiraResourcePath", HeroAventureiraPath)
              .Set("_aventureiro", Build.Art("aventureiro")).Set("_aventureiroSelected", Build.Art("aventureiro_selected"))
              .Set("_aventureira", Build.Art("aventureira")).Set("_aventureiraSelected", Build.Art("aventureira_selected"))
              .Set("_lbl", Build.Tmp("ChooseLabel", ps.transform, "Escolha seu aventureiro"));
            lc.Set("_userField", user).Set("_passField", pass).Set("_rememberUser", Build.Tgl("RememberToggle", t)).Set("_guestMode", Build.Tgl("GuestToggle", t, lc.SetGuestMode))
              .Set("_sendButton", Build.Btn("LoginButton", t, lc.Login)).Set("_loginCanvasGroupPanel", group).Set("_playerSelection", ps);
        }

        // One HUD for every scene: MainHUDVisibility keeps it and shows its parts on the map and in episodes.
        static void Hud()
        {
            var hud = Build.Add<MainHUDVisibility>("HUD");
            var tv = Build.Add<TVHUDController>("TVHUD", hud.transform);
            var ping = Build.Tmp("PingTime", tv.transform);
            ping.gameObject.SetActive(false);
            tv.Set("_starsAmount", Build.Tmp("StarsAmount", tv.transform, "0")).Set("_cubeAmount", Build.Tmp("CubeAmount", tv.transform, "0"))
              .Set("_connectionHealthImage", Build.Add<Image>("ConnectionHealth", tv.transform)).Set("m_pingTimeLbl", ping);
            Build.Btn("PingButton", tv.transform, tv.ShowPing);
            var slider = Build.Add<SliderHUDController>("SliderHUD", hud.transform);
            var btns = slider.gameObject.AddComponent<BtnsHandlerHUD>();
            var panel = Build.Go("SliderPanel", slider.transform, typeof(RectTransform));
            slider.Set("_canvasGroup", Build.Group(slider.gameObject, true)).Set("_slider", panel.GetComponent<RectTransform>());
            Build.Btn("SliderButton", slider.transform, slider.SliderOpenCloseToggle);
            Build.Btn("SettingsButton", panel.transform, btns.OpenSettingsBtnHandler);
            Build.Btn("ExitButton", panel.transform, btns.ExitBtnHandler);
            tv.gameObject.SetActive(false);
            slider.gameObject.SetActive(false);
            hud.Set("_hudObjs", new[] { tv.gameObject, slider.gameObject });
            var fade = Build.Add<CameraFade>("CameraFade", hud.transform);
            fade.canvasGroup = Build.Group(fade.gameObject, true);
            fade.canvasGroup.blocksRaycasts = false;
        }
    }
}

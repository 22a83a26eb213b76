// Scene 1 "Map" as the engine's scene file would hold it: the camera and its bounds, 32 episode
// button places, the tutorial button, TEC buttons, the zoom toggle and the map tablet.
using System;
using System.Collections.Generic;
using System.Linq;
using Teldavia;
using Teldavia.Challenge.UI;
using Teldavia.Map;
using Teldavia.UI;
using Teldavia.UI.HUD;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class MapScene
    {
        public static string TecBalloonPath(int i) => "TEC/Balloon" + i;
        public static string TecBasePath(int i) => "TEC/Base" + i;

        public static void Register()
        {
            for (int i = 0; i < 32; i++)
            {
                Host.RegisterResource(TecBalloonPath(i), Build.Art("balloon" + i));
                Host.RegisterResource(TecBasePath(i), Build.Art("base" + i));
            }
            Host.RegisterScene("Map", 1, Scene);
        }

        static MapBtn Button(Transform parent)
        {
            var b = Build.Add<MapBtn>("MapBtn", parent);
            b.Set("_baseAnimator", b.gameObject.AddComponent<Animator>()).Set("_levelLabel", Build.Tmp("Level", b.transform))
             .Set("_star", Build.Go("Star", b.transform)).Set("_starsLabel", Build.Tmp("Stars", b.transform)).Set("_tv", Build.Go("Screen", b.transform));
            return b;
        }

        static void Scene()
        {
            var cam = Build.Add<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            Build.Add<EventSystem>("EventSystem");
            var prefab = Host.Prefab(() => Button(null).gameObject);

            var map = Build.Add<MapController>("Map");
            var bounds = map.gameObject.AddComponent<BoxCollider2D>();
            bounds.size = new Vector2(2048, 1280);
            var g4 = Build.Go("G4", map.transform);
            var g5 = Build.Go("G5", map.transform);
            g5.SetActive(false);
            var places = new Transform[32];
            for (int i = 0; i < 32; i++)
            {
                places[i] = Build.Go("Episode" + (i + 1), g4.transform).transform;
                places[i].position = new Vector3(-896 + i % 8 * 256, -480 + i / 8 * 320, 0);
            }
            var tutorial = Build.Go("Tutorial", g4.transform).transform;
            tutorial.position = new Vector3(-960, -600, 0);
            Button(tutorial);
            map.Set("_cameraTransform", cam.transform).Set("_camera", cam).Set("_myBoxCollider", bounds).Set("_g4Root", g4).Set("_g5Root", g5)
               .Set("_mapBtnPrefab", prefab.GetComponent<MapBtn>()).Set("_g4BtnsPosRef", places).Set("_g5BtnsPosRef", new Transform[32])
               .Set("_g4TutorialPosRef", tutorial).Set("_g5TutorialPosRef", tutorial);

            var tecs = Build.Go("TECs", g4.transform).transform;
            for (int i = 0; i < 32; i++)
            {
                var tec = Build.Add<TECController>("TEC" + (i + 1), tecs);
                tec.transform.position = places[i].position + new Vector3(100, 100, 0);
                tec.Set("_tecIndex", i).Set("_episodeLiberation", i + 1).Set("_canvasGroup", Build.Group(tec.gameObject, false))
                   .Set("_baloolRT", Build.Go("Balloon", tec.transform, typeof(RectTransform)).GetComponent<RectTransform>());
            }

            var zoom = Build.Add<MapZoomController>("MapZoom");
            zoom.Set("_camera", cam).Set("_zoomAnimTime", 0.5f).Set("_zoomLabel", Build.Tmp("ZoomLabel", zoom.transform));
            Build.Btn("ZoomButton", zoom.transform, zoom.ZoomToogle);
            var tablet = Tablet(null);
            Build.Btn("CloseTabletButton", tablet.transform.Find("TabletScreen"), map.CloseTablet);
        }

        // Four challenges of three stars each, as RadarUI and AftermathUI hold them (their own struct types).
        static Array Stars(Type star, Transform parent)
        {
            var stars = Array.CreateInstance(star, 4);
            for (int c = 0; c < 4; c++)
            {
                object s = Activator.CreateInstance(star);
                for (int n = 1; n <= 3; n++)
                {
                    var go = Build.Tmp($"C{c + 1}Star{n}", parent, "*").gameObject;
                    go.SetActive(false);
                    s.Set("_star" + n, go);
                }
                stars.SetValue(s, c);
            }
            return stars;
        }

        // The tablet with every panel its map entry points use; its screen stays hidden until opened.
        // Episode scenes may reuse it and add the answer subpanels (Tablet._answerPanel).
        public static Tablet Tablet(Transform parent)
        {
            var tablet = Build.Add<Tablet>("Tablet", parent);
            var screen = Build.Go("TabletScreen", tablet.transform);
            var s = screen.transform;
            var q = Build.Add<QuestionPanel>("QuestionPanel", s);
            var qText = Build.Tmp("QuestionText", q.transform);
            var qTextImg = Build.Tmp("QuestionTextAndImage", q.transform);
            var qImgText = Build.Add<Image>("QuestionImageAndText", q.transform);
            var qImg = Build.Add<Image>("QuestionImage", q.transform);
            q.Set("_textOnlyGO", qText.gameObject).Set("_textAndImageGO", qTextImg.gameObject).Set("_imageAndTextGO", qImgText.gameObject).Set("_imageOnlyGO", qImg.gameObject)
             .Set("_textOnly", qText).Set("_textAndImage", qTextImg).Set("_imageAndText", qImgText).Set("_imageOnly", qImg);
            var answer = Build.Add<AnswerPanel>("AnswerPanel", s);
            Build.Btn("ConfirmButton", answer.transform, answer.ConfirmButtonHandler);
            Build.Btn("ClearButton", answer.transform, answer.ClearButtonHandler);
            Build.Btn("HelpButton", answer.transform, tablet.PlayHelpDialogue);

            var after = Build.Add<AftermathUI>("Aftermath", s);
            after.Set("_canvasGroup", Build.Group(after.gameObject, false)).Set("_titleText", Build.Tmp("AftermathTitle", after.transform))
                 .Set("_totalStarsText", Build.Tmp("AftermathTotal", after.transform)).Set("_challenge", Stars(typeof(AftermathUI.ChallengeConceptStarsUI), after.transform));
            var radar = Build.Add<RadarUI>("Radar", s);
            radar.Set("_canvasGroup", Build.Group(radar.gameObject, false)).Set("_titleText", Build.Tmp("RadarTitle", radar.transform))
                 .Set("_challenge", Stars(typeof(RadarUI.ChallengeConceptStarsUI), radar.transform));
            Build.Btn("PlayButton", radar.transform, () => radar.OpenChallenge(0));
            for (int c = 1; c <= 4; c++)
            {
                int n = c;
                Build.Btn("Challenge" + c + "Button", radar.transform, () => radar.OpenChallenge(n));
            }

            var settings = Build.Add<SettingsUI>("Settings", s);
            settings.Set("_canvasGroup", Build.Group(settings.gameObject, false));
            var audio = Build.Add<AudioSettingsController>("AudioSettings", settings.transform);
            foreach (var (name, set) in new (string, Action<float>)[] { ("Master", audio.SetVolumeMaster), ("BGM", audio.SetVolumeBGM), ("SFX", audio.SetVolumeSFX), ("Dialogue", audio.SetVolumeDialogue) })
            {
                var slider = Build.Add<Slider>(name + "Slider", audio.transform);
                slider.maxValue = 100;
                slider.wholeNumbers = true;
                slider.onValueChanged.AddListener(v => set(v));
                audio.Set(name == "Master" ? "_volumeSliderMaster" : "_volumeSlider" + name, slider)
                     .Set(name == "Master" ? "_volumeLabel" : "_volume" + name + "Label", Build.Tmp(name + "Volume", audio.transform));
            }
            var quality = Build.Add<QualitySettingsConstroller>("QualitySettings", settings.transform);
            var group = quality.gameObject.AddComponent<ToggleGroup>();
            foreach (var (field, name, set) in new (string, string, Action<bool>)[] { ("_low", "Low", quality.SetLowQuality), ("_medium", "Medium", quality.SetMediumQuality), ("_high", "High", quality.SetHighQuality), ("_ultra", "Ultra", quality.SetUltraQuality) })
            {
                var toggle = Build.Tgl(name + "Toggle", quality.transform, v => set(v));
                toggle.group = group;
                quality.Set(field, toggle);
            }
            quality.Set("_autoAdjust", Build.Tgl("AutoAdjustToggle", quality.transform, quality.SetAutoAdjust));

            var tec = Build.Add<TecOnMapUI>("TecInfo", s);
            tec.Set("_canvasGroup", Build.Group(tec.gameObject, false)).Set("_tecNameText", Build.Tmp("TecName", tec.transform)).Set("_tecDescText", Build.Tmp("TecText", tec.transform))
               .Set("_balloonImage", Build.Add<Image>("TecBalloon", tec.transform)).Set("_baseImage", Build.Add<Image>("TecBase", tec.transform))
               .Set("_tecInfoList", Enumerable.Range(0, 32).Select(i => new TecOnMapUI.TECInfo { tecName = "TEC " + (i + 1), tecDescription = $"Texto da TEC {i + 1}.", balloonSpritePath = TecBalloonPath(i), baseSpritePath = TecBasePath(i) }).ToList());

            var vcam = Build.Go("TabletVCam", tablet.transform);
            vcam.SetActive(false);
            screen.SetActive(false);
            tablet.Set("TabletOpened", new UnityEngine.Events.UnityEvent()).Set("TabletClosed", new UnityEngine.Events.UnityEvent())
                  .Set("_questionBG", q.gameObject).Set("_questionPanel", q).Set("_answerPanel", answer).Set("_aftermathUI", after).Set("_radarUI", radar)
                  .Set("_settingsUI", settings).Set("_tecOnMapUI", tec).Set("_armAnimator", Build.Add<Animator>("Arm", tablet.transform)).Set("_tabletVTGO", vcam)
                  .Set("_focusPanel", Build.Go("Focus", tablet.transform, typeof(RectTransform)).GetComponent<RectTransform>()).Set("_hiddenGOs", new[] { screen });
            return tablet;
        }
    }
}

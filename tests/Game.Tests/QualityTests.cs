/*
 * Runs one scenario for the quality system. The rig holds an FPS counter and a quality panel with
 * four level toggles and an auto-adjust toggle. A T4E3 scene holds objects tagged RemoveLow and
 * Shadow. Host.Run with a fixed frame step stands in for a given frame rate. The test checks the
 * FPS colours, manual level changes, auto-adjust raising and lowering quality with a feedback
 * popup, and that an open tablet keeps the level from dropping.
 */
using System.Linq;
using Example;
using Teldavia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
namespace Game.Tests
{
    public class QualityTests : GameTest
    {
        [Fact]
        public void J30_Quality()
        {
            QualitySettingsConstroller ui = null; Text fps = null; FeedbackUI fb = null;
            GameObject bush = null, shadow = null; Teldavia.Challenge.UI.Tablet tablet = null;
            Rig.Scenes(() =>
            {
                fb = Rig.Feedback();
                fps = Build.Add<Text>("FPS");
                fps.gameObject.AddComponent<HUDFPS>();
                ui = Build.Add<QualitySettingsConstroller>("Quality");
                foreach (var n in new[] { "_low", "_medium", "_high", "_ultra" })
                    ui.Set(n, Build.Tgl(n, ui.transform, v => typeof(QualitySettingsConstroller).GetMethod("Set" + char.ToUpper(n[1]) + n.Substring(2) + "Quality").Invoke(ui, new object[] { v })));
                ui.Set("_autoAdjust", Build.Tgl("auto", ui.transform, ui.SetAutoAdjust));
                // The panel starts inactive. Once enabled, its toggles are read in the order low,
                // medium, high, ultra, auto.
                ui.gameObject.SetActive(false);
            });
            Host.RegisterScene("Assets/Scenes/T4E3.unity", () =>
            {
                (bush = Build.Go("Bush")).tag = "RemoveLow";
                (shadow = Build.Go("Projector")).tag = "Shadow";
                tablet = Rig.Tablet();
            });
            var qm = QualityManager.Instance;
            Assert.Equal((QualityManager.QualityLevel.High, true), (qm.Quality, qm.AutoAdjust));
            // Frame steps of 1/60, 1/20 and 1/5 s turn the counter green, yellow and red. At 1/5 s
            // it reads "5.00 FPS".
            Host.Run(1.1f, 1 / 60f);
            Assert.Equal(Color.green, fps.material.color);
            Host.Run(1.1f, 1 / 20f);
            Assert.Equal(Color.yellow, fps.material.color);
            Host.Run(1.1f, 1 / 5f);
            Assert.Equal(("5.00 FPS", Color.red), (fps.text, fps.material.color));

            ui.gameObject.SetActive(true);
            var t = ui.GetComponentsInChildren<Toggle>();
            Assert.Equal(new[] { false, false, true, false, true }, t.Select(x => x.isOn));
            t[0].isOn = true;
            // Low maps to engine quality level 0. The later check expects Medium to map to 1.
            Assert.Equal((QualityManager.QualityLevel.Low, 0), (qm.Quality, QualitySettings.GetQualityLevel()));
            t[4].isOn = false;
            Assert.False(qm.AutoAdjust);

            Host.LoadScene("T4E3");
            Host.Step();
            // At Low, RemoveLow objects are disabled while the Shadow-tagged projector stays
            // active.
            Assert.Equal((false, true), (bush.activeSelf, shadow.activeSelf));
            // With auto-adjust off, seven seconds leave the level at Low.
            Host.Run(7);
            Assert.Equal(QualityManager.QualityLevel.Low, qm.Quality);
            t[4].isOn = true;
            // Turning auto-adjust on again raises the level to Medium within 4 s and opens the
            // good-performance popup. The bush stays inactive while the popup is open.
            Assert.True(Until(fb.IsOpen, 4));
            Assert.Equal((QualityManager.QualityLevel.Medium, false), (qm.Quality, bush.activeSelf));
            Assert.StartsWith("O jogo está com ótimo desempenho!", ((TMPro.TMP_Text)fb.Get("_text")).text);
            Host.Run(3.1f, 1 / 15f);
            // About 3 s later the popup has closed, the bush is active and the engine level is 1.
            Assert.Equal((true, true, false, 1), (bush.activeSelf, shadow.activeSelf, fb.IsOpen(), QualitySettings.GetQualityLevel()));
            tablet.SetVisible(true);
            // While the tablet is visible, 4 s at 5 FPS don't lower the level.
            Host.Run(4, 1 / 5f);
            Assert.Equal(QualityManager.QualityLevel.Medium, qm.Quality);
            tablet.SetVisible(false);
            // Once the tablet is hidden, the same low frame rate drops the level to Low and shows
            // the low-performance message. When that popup closes, the bush is disabled again.
            Assert.True(Host.RunUntil(fb.IsOpen, 4, 1 / 5f));
            Assert.Equal(QualityManager.QualityLevel.Low, qm.Quality);
            Assert.StartsWith("O jogo está com baixo desempenho.", ((TMPro.TMP_Text)fb.Get("_text")).text);
            Host.Run(3.1f, 1 / 15f);
            Assert.Equal((false, true, false), (bush.activeSelf, shadow.activeSelf, fb.IsOpen()));
            Assert.Empty(Host.Errors);
        }
    }
}

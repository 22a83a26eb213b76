/*
 * Drives the screenshot and quit components. Each Space press saves a capture whose folder depends
 * on the screen size and whose name carries the size and a running count. A fixed file name
 * replaces that scheme. Quitting first disables input and fades the screen, and only then requests
 * the quit.
 */
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
namespace Game.Tests
{
    public class ScreenshotQuitTests : GameTest
    {
        [Fact]
        public void J35_ScreenshotAndQuit()
        {
            PrintScreen ps = null; QuitGame q = null; CameraFade fade = null; EventSystem es = null;
            Host.Build(() =>
            {
                es = Build.Add<EventSystem>("ES");
                ps = Build.Add<PrintScreen>("Print");
                q = Build.Add<QuitGame>("Quit");
                fade = Build.Add<CameraFade>("Fade");
                fade.canvasGroup = Build.Group(fade.gameObject, false);
            });
            Screen.SetResolution(2688, 1242, true);
            Host.PressKey(KeyCode.Space);
            Host.Step(); Host.Step();
            // The trailing 1, and 2 for the next capture, is a counter that rises with each shot.
            Assert.True(File.Exists(Path.Combine(DataDir, "Docs/AppStore/TELDAVIA/6.5/TELDAVIA_2688x1242_1.png")));
            Screen.SetResolution(1000, 800, true);
            Host.PressKey(KeyCode.Space); Host.Step(); Host.Step();
            Assert.True(File.Exists(Path.Combine(DataDir, "Docs/AppStore/TELDAVIA/12.9/TELDAVIA_1000x800_2.png")));
            // A full file name overrides both the size-based folder and the numbered name.
            ps.fullFileName = "shot.png";
            Host.PressKey(KeyCode.Space); Host.Step(); Host.Step();
            Assert.True(File.Exists(Path.Combine(DataDir, "shot.png")));

            q.Quit();
            Host.Run(0.2f);
            // Quitting is delayed: after 0.2 s no request has been made but input is already off;
            // the request comes within another second, with the fade fully opaque.
            Assert.False(Host.QuitRequested);
            Assert.False(es.enabled);
            Assert.True(Host.RunUntil(() => Host.QuitRequested, 1));
            Assert.Equal(1, fade.canvasGroup.alpha);
        }
    }
}

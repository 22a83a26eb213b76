/*
 * Drives the game with text commands from login through the map to episode 1 and checks the HUD
 * along the way. It covers the settings opened from the map and from the episode, the exit button
 * going back first to the map and then to login, the ping indicator, the slider panel's positions
 * and lock, and the star and cube counters.
 */
using Example;
using Teldavia;
using Teldavia.Challenge.UI;
using Teldavia.Map;
using Teldavia.UI.HUD;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
namespace Game.Tests
{
    public class HudTests : FlowTest
    {
        /// <summary>
        /// The value is rounded so the panel's position compares as a whole number.
        /// </summary>
        static float SliderX => Mathf.Round(Commands.Find("SliderPanel").GetComponent<RectTransform>().anchoredPosition.x);

        void ToEpisode1()
        {
            // The map counts as ready once all 33 map buttons exist, and only then is Episode1
            // clicked. The episode counts as loaded once the scene is T4E1 and the loading text is
            // gone.
            Assert.True(Soon(() => Object.FindObjectsOfType<MapBtn>().Length == 33));
            Do("click Episode1");
            Assert.True(Soon(() => Tablet.instance.IsRadarOpen()));
            Do("click PlayButton");
            Assert.True(Soon(() => Scene == "T4E1" && !Shows("Carregando")));
        }

        [Fact]
        public void J12_HudButtons()
        {
            LoginToMap("professor", "prof123");
            Do("click SliderButton");
            Host.Run(0.5f);
            Do("click SettingsButton");
            Assert.True(Tablet.instance.IsOpen);
            Assert.True(Soon(() => Opaque("Settings")));
            Do("click ConfirmButton");
            Host.Run(1);
            Assert.False(Tablet.instance.IsOpen);

            ToEpisode1();
            Do("click SliderButton");
            Host.Run(0.5f);
            Do("click SettingsButton");
            Assert.True(Soon(() => Opaque("Settings")));
            Do("click ConfirmButton");
            Host.Run(2);
            Assert.False(Tablet.instance.IsOpen);
            Do("click SliderButton");
            Host.Run(0.5f);
            Do("click ExitButton");
            // Exit does not change the scene at once; the map arrives a little later.
            Assert.Equal("T4E1", Scene);
            Assert.True(Soon(() => Scene == "Map"));
            Host.Run(1);
            Do("click SliderButton");
            Host.Run(0.5f);
            Do("click ExitButton");
            Assert.True(Soon(() => Scene == "Login"));
            // Back at login, the HUD is gone and exactly one MainHUDVisibility remains. Logging in
            // again must still reach the map, with the scene dump given as the failure message.
            Assert.Null(Commands.Find("TVHUD"));
            Assert.Single(Object.FindObjectsOfType<MainHUDVisibility>());
            Login("professor", "prof123");
            Assert.True(Soon(() => Scene == "Map"), Commands.Show());
        }

        [Fact]
        public void J31_Hud()
        {
            // The seeded account has 5 cubes and stars of 3, 2, 1 and 3 for episode 1. The map
            // shows 0 stars, and 9, their sum, appears only once episode 1 is entered.
            Seed("aluno", "aluno123", 5, (1, new[] { 3, 2, 1, 3 }));
            Boot();
            Assert.Null(Commands.Find("TVHUD"));
            Login("aluno", "aluno123");
            Assert.True(Soon(() => Scene == "Map"));
            Assert.Equal(("0", "5"), (Text("StarsAmount"), Text("CubeAmount")));
            var tv = Object.FindObjectOfType<TVHUDController>();
            var ping = (TMP_Text)tv.Get("m_pingTimeLbl");
            Assert.False(ping.gameObject.activeSelf);
            Do("click PingButton");
            Assert.True(Soon(() => ping.text.StartsWith("Ok ")));
            Host.Run(1.5f);
            Assert.Equal(Color.green, Commands.Find("ConnectionHealth").GetComponent<Image>().color);
            Do("click PingButton");
            Assert.False(ping.gameObject.activeSelf);

            Do("click SliderButton");
            Host.Run(0.5f);
            // The panel is at 205 half a second after the click and back at -68 four seconds
            // later, with no further click.
            Assert.Equal(205, SliderX);
            Host.Run(4);
            Assert.Equal(-68, SliderX);
            Do("click SliderButton");
            Host.Run(0.5f);
            Assert.True(Soon(() => Object.FindObjectsOfType<MapBtn>().Length == 33));
            Do("click Episode1");
            Host.Run(0.5f);
            // While the tablet shows an episode, the slider stays at -68 and its group cannot be
            // used until the tablet is closed.
            Assert.Equal((-68f, false), (SliderX, Group("SliderHUD").interactable));
            Do("click CloseTabletButton");
            Assert.True(Group("SliderHUD").interactable);
            Host.Run(1);
            ToEpisode1();
            Assert.Equal("9", Text("StarsAmount"));
        }
    }
}

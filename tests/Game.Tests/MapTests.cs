/*
 * Tests the map screen end to end through FlowTest helpers. Each test seeds or logs in a user and
 * waits for 33 MapBtn objects. It then issues text commands such as "click Episode4" and checks
 * the labels, the UI sounds, the tablet and the main camera. Part and Label find an episode's
 * button by its EpisodeN object and read named children such as Stars, Level and Screen. Drag
 * calls MapController's pointer handlers directly. The tests cover star totals and locking, zoom
 * and clamped panning, the challenge radar, a failed asset-bundle load that reloads the map, and
 * TEC balloons.
 */
using System.Linq;
using Example;
using Teldavia;
using Teldavia.Challenge.UI;
using Teldavia.Map;
using Teldavia.Network;
using Teldavia.Persistence;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
namespace Game.Tests
{
    public class MapTests : FlowTest
    {
        /// <summary>
        /// Transform.Find returns null when the named child is absent, so Label would then fail on
        /// the null.
        /// </summary>
        static Transform Part(int episode, string part) => Commands.Find("Episode" + episode).GetComponentInChildren<MapBtn>().transform.Find(part);
        static string Label(int episode, string part) => Part(episode, part).GetComponent<TMP_Text>().text;
        static Camera Cam => Camera.main;
        static bool Active(string name) => Commands.Find(name) != null;

        void StudentMap()
        {
            // Each tuple gives an episode's stars per challenge. Episode 1 has 3+2+1+3 = 9 and
            // episode 3 has 2+0+0+0 = 2, matching the "9/12" and "2/12" labels checked below,
            // where 12 is four challenges times three stars.
            Seed("aluno", "aluno123", 5, (1, new[] { 3, 2, 1, 3 }), (2, new[] { 1, 1, 1, 1 }), (3, new[] { 2, 0, 0, 0 }));
            LoginToMap("aluno", "aluno123");
            // 33 buttons: the 32 numbered episodes plus the Tutorial button.
            Assert.True(Soon(() => Object.FindObjectsOfType<MapBtn>().Length == 33));
        }

        static void Drag(Vector2 from, Vector2 to)
        {
            // A begin-drag at from and a single drag event to to. No end-drag is sent.
            MapController.instance.OnBeginDrag(new PointerEventData(EventSystem.current) { position = from });
            MapController.instance.OnDrag(new PointerEventData(EventSystem.current) { position = to });
        }

        [Fact]
        public void J09_Map()
        {
            StudentMap();
            Do("click ZoomButton");   // before the first zoom-in: the camera keeps its depth
            Assert.True(Soon(() => Label(1, "Stars") == "9/12" && Label(3, "Stars") == "2/12"));
            Assert.Equal(Enumerable.Range(1, 32).Select(i => i.ToString()), Enumerable.Range(1, 32).Select(i => Label(i, "Level")));
            Assert.Equal("Tutorial", Commands.Find("Tutorial").transform.Find("MapBtn/Level").GetComponent<TMP_Text>().text);
            // Episodes 1 and 3 show their screen, while episode 4, which has no seeded stars, does
            // not. Clicking it plays the invalid sound and leaves the tablet closed.
            Assert.Equal((true, true, false, "0/12"), (Part(1, "Screen").gameObject.activeSelf, Part(3, "Screen").gameObject.activeSelf, Part(4, "Screen").gameObject.activeSelf, Label(4, "Stars")));
            Do("click Episode4");
            Assert.Equal("UI_TABLET_INVALID", LastUiSound);
            Assert.False(Tablet.instance.IsOpen);

            // Zoomed in on episode 3 (the first with an unplayed challenge), held within the bounds.
            Host.Run(2.5f);
            Assert.Equal(new Vector3(-384, -352, -10), Cam.transform.position);
            // The label shows "-" while zoomed in, and ZoomButton switches the orthographic size
            // between 288 and 576.
            Assert.Equal(("-", 288f), (Text("ZoomLabel"), Cam.orthographicSize));
            Drag(new Vector2(0, 0), new Vector2(-5000, -5000));
            // A 5000-pixel drag is clamped to the corner (512,352).
            Assert.Equal(new Vector3(512, 352, -10), Cam.transform.position);
            Do("click ZoomButton");
            Host.Run(1);
            Assert.Equal(("+", 576f), (Text("ZoomLabel"), Cam.orthographicSize));
            Do("click ZoomButton");
            Host.Run(1);
            Assert.Equal(("-", 288f), (Text("ZoomLabel"), Cam.orthographicSize));

            Do("click Episode1");
            // Clicking an episode while zoomed doesn't free the camera: the drag stays clamped at
            // the same corner.
            Drag(new Vector2(0, 0), new Vector2(300, 300));
            Assert.Equal(new Vector3(512, 352, -10), Cam.transform.position);

            // Blocked by the teacher: screen hidden, invalid sound.
            UserProfile.Instance.conceptMap.episodes["3"].releaseType = EpisodeLiberationTypes.BLOCK_BY_TEACHER;
            // The map is reloaded so the changed release type is read again.
            SceneLoader.Instance.LoadMap();
            Host.Step();
            Assert.True(Soon(() => Object.FindObjectsOfType<MapBtn>().Length == 33));
            Assert.False(Part(3, "Screen").gameObject.activeSelf);
            // Clearing the recorded one-shots means LastUiSound can only come from the next click.
            Source("_sfxUI").oneShots.Clear();
            Do("click Episode3");
            Assert.Equal(("UI_TABLET_INVALID", false), (LastUiSound, Tablet.instance.IsOpen));
        }
    
        [Fact]
        public void J10_Radar()
        {
            StudentMap();
            Do("click Episode3");
            Assert.True(Tablet.instance.IsOpen);
            // Challenge 1 of episode 3 shows two stars, the seeded 2, so C1Star2 is active and
            // C1Star3 is not.
            Assert.True(Soon(() => Tablet.instance.IsRadarOpen() && Active("C1Star2")));
            Assert.Equal(("Episódio 3", false, false), (Text("RadarTitle"), Active("C1Star3"), Active("C2Star1")));
            Do("click ConfirmButton");
            Do("click Challenge2Button");
            // Choosing challenge 2 is rejected with the invalid sound, and the tablet stays open
            // until CloseTabletButton is clicked.
            Assert.Equal("UI_TABLET_INVALID", LastUiSound);
            Host.Run(1);
            Assert.True(Tablet.instance.IsOpen);
            Do("click CloseTabletButton");
            Host.Run(1);
            Assert.False(Tablet.instance.IsOpen);

            Do("click Episode1");
            // Challenge 4 of episode 1 was seeded with 3 stars.
            Assert.True(Soon(() => Active("C4Star3")));
            Do("click Challenge2Button");
            Assert.True(Soon(() => Scene == "T4E1" && !Shows("Carregando")));
            Assert.True(EpisodeManager.instance.JustOneChallenge());
            // Launching one challenge from the map loads T4E1 in single-challenge mode and places
            // the player at (8,0,-3) with the hint index at 1.
            Assert.Equal((new Vector3(8, 0, -3), 1), (PlayerController.instance.transform.position, NextStageHintController.Instance.currentIndex));
        }

        [Fact]
        public void J08_MissingBundle_TeacherOpensAny()
        {
            LoginToMap("professor", "prof123");
            var config = ConnectionManager.Instance.connectionConfig;
            // Bundle requests now go to a path the test server doesn't serve, so the challenge
            // load fails.
            config.assetbundlesURL = Server.BaseUrl + "/none/";
            Assert.True(Soon(() => Object.FindObjectsOfType<MapBtn>().Length == 33));
            Do("click Episode32");
            Assert.True(Soon(() => Tablet.instance.IsRadarOpen()));
            Do("click Challenge3Button");
            Assert.True(Wait("FeedbackText: Falha ao carregar episódio"));
            // The old controller is kept to confirm that the map is rebuilt: Unity's overloaded ==
            // makes a destroyed object compare equal to null.
            var old = MapController.instance;
            // The click is retried until the command returns an empty string, that is, until
            // FeedbackOK accepts it.
            Assert.True(Soon(() => Commands.Run("click FeedbackOK") == ""));
            Assert.True(Soon(() => old == null && Object.FindObjectsOfType<MapBtn>().Length == 33));
            // With the URL restored, the tutorial starts normally and reaches T4_Intro.
            config.assetbundlesURL = Server.BaseUrl + "/bundles/";
            Do("click Tutorial");
            Assert.True(Soon(() => Tablet.instance.IsRadarOpen()));
            Do("click PlayButton");
            Assert.True(Soon(() => Scene == "T4_Intro"));
        }

        [Fact]
        public void J11_TecOnMap()
        {
            StudentMap();
            Assert.Equal(0, Group("TEC1").alpha);
            // TEC1 starts transparent and fades in until it is opaque and interactable. Its
            // balloon then moves within 0.3 s.
            Assert.True(Soon(() => Opaque("TEC1") && Group("TEC1").interactable));
            var balloon = Commands.Find("TEC1").transform.Find("Balloon");
            float y = balloon.localPosition.y;
            Host.Run(0.3f);
            Assert.NotEqual(y, balloon.localPosition.y);
            Assert.Equal(0, Group("TEC3").alpha);
            // TEC3 stays at alpha 0, and the command reports its click as ignored.
            Assert.StartsWith("ignored", Commands.Run("click TEC3"));
            Do("click TEC2");
            Assert.True(Soon(() => Opaque("TecInfo")));
            // TEC2's info panel shows its name, text, balloon sprite and base sprite.
            Assert.Equal(("TEC 2", "Texto da TEC 2.", "balloon1", "base1"), (Text("TecName"), Text("TecText"), Sprite("TecBalloon"), Sprite("TecBase")));
            Do("click ConfirmButton");
            Host.Run(1);
            Assert.False(Tablet.instance.IsOpen);
        }
    }
}

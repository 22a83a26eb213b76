/*
 * Drives whole episode scenes through login and tablet challenges, then checks the music, question
 * text, star scores, the server's concept map and scene changes. EpisodeTest holds the shared
 * steps. Enter loads Login, points the connection config at the test server, waits for the
 * essential bundles, logs in and waits for the remote concept sync when asked, then Load opens
 * scene T4E<n>. Play walks to a terminal and waits for the tablet. Answer then clicks one
 * alternative toggle and the confirm button for each answer, in the order given.
 */
using System.Linq;
using System.Net.Http;
using Example;
using Newtonsoft.Json.Linq;
using Teldavia;
using Teldavia.Challenge.UI;
using Teldavia.Network;
using Teldavia.Persistence;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public abstract class EpisodeTest : GameTest
    {
        /// <summary>
        /// Filled by the DoLogin callback, so it stays null after an offline Enter; only tests that
        /// enter online can query the server with it.
        /// </summary>
        protected LoginInfo Info;

        // The login scene's managers, the student logged in (online when asked), then episode n.
        protected void Enter(int n, bool online = false)
        {
            Program.Register();
            Host.LoadScene("Login");
            // Set before any login or bundle request so that both go to the local test server.
            var cfg = ConnectionManager.Instance.connectionConfig;
            cfg.serverURL = Server.BaseUrl;
            cfg.assetbundlesURL = Server.BaseUrl + "/bundles/";
            // Until yields a bool, and the assertion fails the test if the essentials never finish
            // loading or a feedback panel stays open.
            Assert.True(Until(() => Teldavia.Assetbundle.AssetbundlesManager.Instance.HasEssentialsLoaded() && !FeedbackUI.Instance.IsOpen()));
            PersistenceManager.Instance.SetString("HERO_PATH", LoginScene.HeroAventureiroPath);
            if (online)
            {
                bool synced = false;
                // DoLogin answers through a callback; the following Until polls for it.
                ConnectionManager.Instance.DoLogin("aluno", "aluno123", i => Info = i);
                Assert.True(Until(() => Info != null));
                // The handler is attached before SetLoginInfo so a sync event raised during that
                // call is not missed; synced then gates loading the episode.
                UserProfile.Instance.OnConceptMapUpdatedByRemoteEvent += () => synced = true;
                UserProfile.Instance.SetLoginInfo("aluno", "aluno123", Info);
                Assert.True(Until(() => synced));
            }
            Load(n);
        }

        protected static void Load(int n)
        {
            Host.LoadScene("Assets/Scenes/T4E" + n + ".unity");
            // One host step gives the newly loaded episode a frame before anything is clicked.
            Host.Step();
        }

        /// <summary>
        /// Commands.Run returns an empty string on success, so any other text is the failure
        /// message and fails the assertion.
        /// </summary>
        protected static void Click(string name) => Assert.Equal("", Commands.Run("click " + name));
        protected static string Text(string name) => Commands.Find(name).GetComponent<TMP_Text>().text;
        protected static string Bgm => ((AudioSource)AudioManager.Instance.Get("_bgmAS")).clip?.name;
        protected static string UiSfx => ((AudioSource)AudioManager.Instance.Get("_sfxUI")).oneShots.Last().name;
        /// <summary>
        /// Per-challenge concept scores of the episode keyed ep; index i is challenge i+1, e.g.
        /// {0,0,0,2} means only challenge 4 scored, with 2.
        /// </summary>
        protected static int[] Stars(string ep) => UserProfile.Instance.conceptMap.episodes[ep].GetConcepts();

        // A cinematic that notes its name in log when it runs (after delay seconds).
        protected static Cinematic Cine(System.Collections.Generic.List<string> log, string name, float delay = 0)
        {
            // The action's UnityEvent appends name to log when it fires, so a test can read which
            // cinematics ran and in what order.
            var a = ScriptableObject.CreateInstance<BehaviourAction>();
            a.monoBehaviour = new UnityEvent();
            a.monoBehaviour.AddListener(() => log.Add(name));
            a.delayBeforeExecution = delay;
            a.waitFinish = true;
            var c = ScriptableObject.CreateInstance<Cinematic>();
            c.actions = new ActionBase[] { a };
            return c;
        }

        // Walks to the terminal, which opens the tablet and starts its challenge.
        protected static void Play(int terminal, params int[] answers)
        {
            Click("Terminal" + terminal);
            // Up to 20 s for the walk and the tablet opening; the extra half second passes before
            // the first answer is clicked.
            Assert.True(Until(() => Tablet.instance.IsOpen, 20));
            Host.Run(0.5f);
            Answer(answers);
        }

        protected static void Answer(params int[] answers)
        {
            foreach (var a in answers)
            {
                // Each answer is one attempt, a pick followed by a confirm; e.g. Play(1, 2) picks
                // alternative 2 once on terminal 1.
                Click("Alternative" + a + "Toggle");
                Click("ConfirmButton");
            }
        }
    }

    public class ChallengeTests : EpisodeTest
    {
        [Fact]
        public void J25_ChallengeFlow()
        {
            Enter(1, online: true);
            // No answers yet, so the challenge's music and question can be checked before any
            // attempt.
            Play(4);
            Assert.Equal("TRACK_CHALLENGE", Bgm);
            Assert.Equal("Quanto é 10 - 7?", Text("QuestionText"));
            // A first attempt with alternative 1 leaves that toggle non-interactable, so the
            // second attempt uses alternative 2.
            Answer(1);
            Assert.False(Commands.Find("Alternative1Toggle").GetComponent<UnityEngine.UI.Toggle>().interactable);
            Answer(2);
            Assert.True(Until(() => FeedbackUI.Instance.IsOpen()));
            Assert.Equal("Sincronizando dados...", Text("FeedbackText"));
            // Success on the second attempt stores 2 for challenge 4, where a first-try success
            // stores 3 in the next test.
            Assert.Equal(new[] { 0, 0, 0, 2 }, Stars("1"));
            Assert.True(Until(() => Bgm == "VIGNETTE_VICTORY", 3));
            Assert.True(Until(() => !FeedbackUI.Instance.IsOpen()));
            // Reads the server's concept map with the login token, so the score is proven synced
            // and not only stored in the local profile.
            var map = JObject.Parse(new HttpClient().GetStringAsync(Info.api + "/concepts?token=" + Info.token).Result);
            Assert.Equal(2, (int)map["episodes"]["1"]["challenges"].First(c => (int)c["id"] == 4)["concept"]);
            Host.Run(1);
            var stars = PlayerController.instance.GetComponentInChildren<starFxController>();
            // Two full stars out of three match the score of 2.
            Assert.Equal(new[] { "FullStar", "FullStar", "EmptyStar" }, stars.starRenderer.Select(r => r.material.name));
            Assert.True(Until(() => Tablet.instance.IsAftermathOpen() && Text("AftermathTotal") == "2", 10));
            Assert.Equal("VIGNETTE_EPISODE", Bgm);
            Click("AftermathOK");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "Map", 5));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ChallengeEnd_SingleModeAndTutorial()
        {
            Enter(1);
            Play(1, 2);
            Assert.True(Until(() => Bgm == "TRACK_GAME", 8));
            Assert.False(Tablet.instance.IsAftermathOpen());
            Assert.Equal(new[] { 3, 0, 0, 0 }, Stars("1"));

            Load(1);
            EpisodeManager.instance.SetStartChallenge(2);
            Play(2, 1);
            // Challenge 2 started directly after a reload; a total of 6 is consistent with 3 kept
            // from challenge 1 plus 3 for this first-try answer.
            Assert.True(Until(() => Tablet.instance.IsAftermathOpen() && Text("AftermathTotal") == "6", 12));

            // Episode 0 goes straight back to the map after a correct answer and keeps all its
            // scores at 0.
            Load(0);
            Play(1, 2);
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "Map", 8));
            Assert.Equal(new[] { 0, 0, 0, 0 }, Stars("0"));
            Assert.Empty(Host.Errors);
        }
    }
}

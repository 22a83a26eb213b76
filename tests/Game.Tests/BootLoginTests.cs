using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Example;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Teldavia;
using Teldavia.Network;
using Teldavia.Persistence;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
namespace Game.Tests
{
    // Starts the example's Login scene against the server stand-in and plays the user through Commands.
    public abstract class FlowTest : GameTest
    {
        protected void Boot(bool wait = true)
        {
            typeof(LoginController).GetField("_essentialsDownloaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Program.Register();
            Host.LoadScene("Login");
            var c = ConnectionManager.Instance.connectionConfig;
            c.serverURL = Server.BaseUrl;
            c.assetbundlesURL = Server.BaseUrl + "/bundles/";
            if (wait) Assert.True(Until(() => Group("LoginPanel").alpha == 1), Commands.Show());
        }
        protected void Restart(bool wait = true)
        {
            Host.Reset();
            Host.DataPath = DataDir;
            Boot(wait);
        }
        // Gives a server user these grades (episode, grades of its four challenges) and cubes.
        protected void Seed(string user, string pass, int cubes, params (int ep, int[] g)[] grades)
        {
            using var http = new HttpClient();
            var login = JObject.Parse(http.PostAsync(Server.BaseUrl + "/login", new StringContent(JsonConvert.SerializeObject(new { user, pass }))).Result.Content.ReadAsStringAsync().Result);
            var map = new { energyCubes = cubes, episodes = grades.ToDictionary(e => e.ep.ToString(), e => new { challenges = e.g.Select((g, i) => new { id = i + 1, concept = g }) }) };
            http.PostAsync(login["api"] + "/concepts?token=" + login["token"], new StringContent(JsonConvert.SerializeObject(map))).Result.EnsureSuccessStatusCode();
        }
        protected void LoginToMap(string user, string pass)
        {
            Boot();
            Login(user, pass);
            Assert.True(Until(() => Scene == "Map"), Commands.Show());
        }
        protected static CanvasGroup Group(string name) => Commands.Find(name).GetComponent<CanvasGroup>();
        protected static void Do(string command) => Assert.Equal("", Commands.Run(command));
        protected static string Text(string name)
        {
            var go = Commands.Find(name);
            return go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>().text;
        }
        protected static bool Shows(string text) => Commands.Show().Contains(text);
        protected static bool Wait(string text, float seconds = 15) => Until(() => Shows(text), seconds);
        protected static string Scene => SceneManager.GetActiveScene().name;
        protected static AudioSource Source(string field) => (AudioSource)AudioManager.Instance.Get(field);
        protected static string LastUiSound => Source("_sfxUI").oneShots.Last().name;
        protected static void Login(string user, string pass)
        {
            Do("type UserField " + user);
            Do("type PassField " + pass);
            Do("click LoginButton");
        }
    }

    public class BootLoginTests : FlowTest
    {
        [Fact]
        public void J01_Boot()
        {
            PlayerPrefs.SetInt("RememberUserLogin", 1);
            PlayerPrefs.SetString("UserLogin", "aluno");
            PlayerPrefs.SetString("HERO_PATH", LoginScene.HeroAventureiroPath);
            Boot(false);
            bool loading = false, progress = false;
            Assert.True(Until(() =>
            {
                loading |= Shows("FeedbackText: Carregando...");
                progress |= Text("ProgressText").StartsWith("Atualizando essentials (V5711da51)");
                return Group("LoginPanel").alpha == 1;
            }));
            Assert.True(loading && progress);
            Assert.False(Shows("Carregando"));
            Assert.True(File.Exists(Path.Combine(DataDir, "bundles", "essentials")));
            Assert.Equal("5711da51", PlayerPrefs.GetString("essentials"));
            Assert.True(Group("LoginPanel").interactable);
            Assert.Contains("input UserField: aluno\n", Commands.Show());
            Assert.Contains("toggle RememberToggle: on", Commands.Show());
            Assert.Equal("aventureiro_selected", Commands.Find("AventureiroButton").GetComponent<Image>().sprite.name);
            Assert.Equal(("TRACK_LOGIN", true), (Source("_bgmAS").clip.name, Source("_bgmAS").isPlaying));

            // Next start, server down: the network message, then the saved bundle.
            Server.Stop();
            Restart(false);
            Assert.True(Wait("FeedbackText: Cannot connect"));
            Assert.True(Until(() => Group("LoginPanel").alpha == 1));
        }

        [Fact]
        public void J01_ServerDown_BundleSettings()
        {
            Server.Stop();
            Boot(false);
            var sw = System.Diagnostics.Stopwatch.StartNew(); Assert.True(Wait("Pacote Básico de dados extras não encontrado"), sw.ElapsedMilliseconds + " " + Time.time + Commands.Show());
            Do("click FeedbackOK");
            Assert.True(Until(() => Group("BundleSettings").alpha == 1 && Shows("BundlesTotal: 0 B")), Commands.Show());
            Assert.Contains("BundleName: Básico\ntext  BundleState: Não encontrado", Commands.Show());
            Server.Start();
            Do("click UpdateButton");
            Assert.False(Group("BundleSettings").interactable);
            Assert.True(Until(() => Group("LoginPanel").alpha == 1));
            Assert.True(Group("BundleSettings").interactable);
            Assert.Equal("33 B", Text("BundlesTotal"));
        }
    }
}

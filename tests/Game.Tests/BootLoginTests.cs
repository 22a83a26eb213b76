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
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
namespace Game.Tests
{
    // Starts the example's Login scene against the server stand-in and plays the user through Commands.
    public abstract class FlowTest : GameTest
    {
        /// <summary>
        /// The static flag outlives earlier boots in the same process, so it is cleared first; J01
        /// expects the essentials download on boot. The config is set after LoadScene, so
        /// ConnectionManager.Instance must exist once LoadScene returns. With wait false the caller
        /// watches the start itself, as tests expecting a failure or a passing message do.
        /// </summary>
        protected void Boot(bool wait = true)
        {
            typeof(LoginController).GetField("_essentialsDownloaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Program.Register();
            Host.LoadScene("Login");
            var c = ConnectionManager.Instance.connectionConfig;
            c.serverURL = Server.BaseUrl;
            c.assetbundlesURL = Server.BaseUrl + "/bundles/";
            if (wait) Assert.True(Soon(() => Opaque("LoginPanel")), Commands.Show());
        }
        /// <summary>
        /// The data path is set again to the same DataDir after the reset, so files saved there,
        /// such as the essentials bundle, are there for the next boot.
        /// </summary>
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
            Assert.True(Soon(() => Scene == "Map"), Commands.Show());
        }
        protected static CanvasGroup Group(string name) => Commands.Find(name).GetComponent<CanvasGroup>();
        /// <summary>
        /// False when no object has that name; only alpha exactly 1 counts, so a panel still fading
        /// in does not.
        /// </summary>
        protected static bool Opaque(string name) => Commands.Find(name) is GameObject g && g.GetComponent<CanvasGroup>().alpha == 1;
        /// <summary>
        /// Commands.Run returns an empty string when the command went through; anything else, such
        /// as the "ignored" reply in J06, fails with that text.
        /// </summary>
        protected static void Do(string command) => Assert.Equal("", Commands.Run(command));
        protected static string Text(string name)
        {
            var go = Commands.Find(name);
            return go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>().text;
        }
        protected static string Sprite(string name) => Commands.Find(name).GetComponent<Image>().sprite.name;
        protected static bool Shows(string text) => Commands.Show().Contains(text);
        protected static bool Soon(System.Func<bool> condition) => Until(condition, 60);
        protected static bool Wait(string text) => Soon(() => Shows(text));
        protected static string Scene => SceneManager.GetActiveScene().name;
        protected static AudioSource Source(string field) => (AudioSource)AudioManager.Instance.Get(field);
        /// <summary>
        /// Last throws if the UI source has played no one-shot yet.
        /// </summary>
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
            // Saved before boot, so the Login scene must show the remembered user, the toggle on
            // and the Aventureiro button selected.
            PlayerPrefs.SetInt("RememberUserLogin", 1);
            PlayerPrefs.SetString("UserLogin", "aluno");
            PlayerPrefs.SetString("HERO_PATH", LoginScene.HeroAventureiroPath);
            Boot(false);
            // Both messages may show only briefly, so each poll ORs them in rather than checking
            // once at the end.
            bool loading = false, progress = false;
            Assert.True(Soon(() =>
            {
                loading |= Shows("FeedbackText: Carregando...");
                progress |= Text("ProgressText").StartsWith("Atualizando essentials (V5711da51)");
                return Opaque("LoginPanel");
            }));
            // After loading, the Carregando message is gone, the essentials file is in DataDir and
            // the version named in the progress text is stored in PlayerPrefs.
            Assert.True(loading && progress);
            Assert.False(Shows("Carregando"));
            Assert.True(File.Exists(Path.Combine(DataDir, "bundles", "essentials")));
            Assert.Equal("5711da51", PlayerPrefs.GetString("essentials"));
            Assert.True(Group("LoginPanel").interactable);
            Assert.Contains("input UserField: aluno\n", Commands.Show());
            Assert.Contains("toggle RememberToggle: on", Commands.Show());
            Assert.Equal("aventureiro_selected", Sprite("AventureiroButton"));
            Assert.Equal(("TRACK_LOGIN", true), (Source("_bgmAS").clip.name, Source("_bgmAS").isPlaying));

            // Next start, server down: the network message, then the saved bundle.
            Server.Stop();
            // The server is down but the essentials saved by the first boot remain, so after the
            // network message the login panel still opens.
            Restart(false);
            Assert.True(Wait("FeedbackText: Cannot connect"));
            Assert.True(Soon(() => Opaque("LoginPanel")));
        }

        [Fact]
        public void J01_ServerDown_BundleSettings()
        {
            Server.Stop();
            Boot(false);
            // No server and no saved bundle: OK on the missing-pack message opens the bundle
            // settings with 0 B stored.
            Assert.True(Wait("Pacote Básico de dados extras não encontrado"));
            Do("click FeedbackOK");
            Assert.True(Soon(() => Opaque("BundleSettings") && Shows("BundlesTotal: 0 B")));
            Assert.Contains("BundleName: Básico\ntext  BundleState: Não encontrado", Commands.Show());
            Server.Start();
            // The panel stays non-interactable while downloading and is usable again once the
            // login panel shows, with the 33 B of the essentials counted.
            Do("click UpdateButton");
            Assert.False(Group("BundleSettings").interactable);
            Assert.True(Soon(() => Opaque("LoginPanel")));
            Assert.True(Group("BundleSettings").interactable);
            Assert.Equal("33 B", Text("BundlesTotal"));
        }

        [Fact]
        public void J02_BundleSettings()
        {
            Boot();
            Do("click BundlesButton");
            Assert.True(Soon(() => Shows("BundlesTotal: 33 B")));
            var rows = Object.FindObjectsOfType<BundleSettingsRow>();
            // 35 rows: Básico, Introdução, Tutorial and Episódio 1 to 32, so Episódio 32 is row
            // 34.
            Assert.Equal(35, rows.Length);
            Assert.Equal(new[] { "Básico", "Introdução", "Tutorial", "Episódio 1", "Episódio 32" }, new[] { 0, 1, 2, 3, 34 }.Select(i => Row(i, "BundleName").text));
            Assert.Equal(("Atualizado", Color.green, "5711da51", "33 B"), (Row(0, "BundleState").text, Row(0, "BundleState").color, Row(0, "BundleHash").text, Row(0, "BundleSize").text));
            Assert.Equal(("Não encontrado", Color.red), (Row(1, "BundleState").text, Row(1, "BundleName").color));
            // UpdateButton#2 is the button of the second row, Row(1), Introdução; the total goes
            // from 33 B to 94 B, so that bundle is 61 B.
            Do("click UpdateButton#2");
            Assert.False(Group("BundleSettings").interactable);
            Assert.True(Soon(() => Row(1, "BundleState").text == "Atualizado"));
            Assert.True(Group("BundleSettings").interactable);
            Assert.Equal("94 B", Text("BundlesTotal"));
            // A stored version that no longer matches makes the reopened panel mark the row
            // Desatualizado in yellow.
            PlayerPrefs.SetString("g4_intro", "old");
            Do("click CloseBundlesButton");
            Do("click BundlesButton");
            Assert.True(Soon(() => Shows("BundleState: Desatualizado")));
            Assert.Equal(Color.yellow, Row(1, "BundleState").color);
            Do("click UpdateAllButton");
            Assert.True(Soon(() => !Shows("Desatualizado") && !Shows("Não encontrado")));
            Do("click DeleteButton#2");
            Assert.Equal("Não encontrado", Row(1, "BundleState").text);
            Do("click DeleteAllButton");
            // The count of pieces less one is the number of matches: all 35 rows read Não
            // encontrado after DeleteAll.
            Assert.Equal(("0 B", 35), (Text("BundlesTotal"), Commands.Show().Split("Não encontrado").Length - 1));
            Assert.False(File.Exists(Path.Combine(DataDir, "bundles", "essentials")));

            // With the essentials gone, Login points to this panel.
            Do("click CloseBundlesButton");
            // With the essentials deleted, login stops at the basic-pack message with the invalid
            // sound, and OK opens the bundle panel.
            Login("aluno", "aluno123");
            Assert.True(Shows("FeedbackText: Pacote Básico"));
            Assert.Equal("UI_TABLET_INVALID", LastUiSound);
            Do("click FeedbackOK");
            Assert.True(Soon(() => Opaque("BundleSettings")));
        }

        [Fact]
        public void J03_Avatar()
        {
            Boot();
            Do("click AventureiroButton");
            Assert.Equal(("aventureiro_selected", "aventureira"), (Sprite("AventureiroButton"), Sprite("AventureiraButton")));
            Assert.Equal((LoginScene.HeroAventureiroPath, "UI_TABLET_CLICK_SELECTION"), (PlayerPrefs.GetString("HERO_PATH"), LastUiSound));
            Do("click AventureiraButton");
            Assert.Equal(("aventureiro", "aventureira_selected"), (Sprite("AventureiroButton"), Sprite("AventureiraButton")));
            Assert.Equal(LoginScene.HeroAventureiraPath, PlayerPrefs.GetString("HERO_PATH"));
        }

        [Fact]
        public void J04_OnlineLogin()
        {
            Boot();
            Do("click LoginButton");
            Assert.True(Shows("FeedbackText: Favor digitar usuário e senha."));
            Assert.Equal("UI_TABLET_INVALID", LastUiSound);
            Do("click FeedbackOK");
            Login("aluno", "errada");
            Assert.False(Commands.Find("LoginButton").GetComponent<Button>().interactable);
            Assert.True(Wait("FeedbackText: Usuário ou senha inválidos."));
            Assert.True(Commands.Find("LoginButton").GetComponent<Button>().interactable);
            Do("click FeedbackOK");
            Do("click RememberToggle");
            Login("aluno", "aluno123");
            bool logging = false, syncing = false;
            Assert.True(Soon(() =>
            {
                logging |= Shows("Efetuando login.");
                syncing |= Shows("Sincronizando dados.");
                return Scene == "T4_Intro";
            }));
            Assert.True(logging && syncing);
            // One click on RememberToggle leaves RememberUserLogin at 1 and the user name saved.
            Assert.Equal(("Aluno Teste", "aluno", 1), (UserProfile.Instance.loginInfo.name, PlayerPrefs.GetString("UserLogin"), PlayerPrefs.GetInt("RememberUserLogin")));
        }

        [Fact]
        public void J05_OfflineLogin()
        {
            // One graded challenge in episode 1, so login lands on Map rather than the intro J04
            // reaches.
            Seed("aluno", "aluno123", 0, (1, new[] { 3, 0, 0, 0 }));
            LoginToMap("aluno", "aluno123");
            Server.Stop();
            Restart();
            // Offline, a wrong password for the user seen online still gives the invalid message,
            // an unknown user a general failure, and the right password an offline login showing
            // the seeded grade as 3 stars.
            Login("aluno", "errada");
            Assert.True(Wait("FeedbackText: Usuário ou senha inválidos."));
            Login("ninguem", "x");
            Assert.True(Wait("FeedbackText: Falha ao realizar login."));
            Assert.True(Commands.Find("LoginButton").GetComponent<Button>().interactable);
            Login("aluno", "aluno123");
            Assert.True(Wait("FeedbackText: Login offline"));
            Assert.True(Soon(() => Scene == "Map"));
            Assert.Equal(3, UserProfile.Instance.GetTotalStars());
        }

        [Fact]
        public void J06_Guest()
        {
            Boot();
            Do("type UserField aluno");
            Do("click RememberToggle");
            // Guest mode empties and locks both fields and switches Remember off; typing or
            // toggling afterwards answers "ignored".
            Do("click GuestToggle");
            Assert.Contains("input UserField: \ninput PassField: \n", Commands.Show());
            Assert.Contains("toggle RememberToggle: off", Commands.Show());
            Assert.StartsWith("ignored", Commands.Run("type UserField aluno"));
            Assert.StartsWith("ignored", Commands.Run("click RememberToggle"));
            Do("click LoginButton");
            Assert.Equal("UI_LOGIN_ACCEPTED", LastUiSound);
            Assert.True(Soon(() => Scene == "T4_Intro"));
            Assert.True(UserProfile.Instance.IsGuest);

            // The intro requests E0 at once, behind "Carregando...".
            bool loading = false;
            // The OR keeps the loading message once seen, even if it has gone by the time T4E0 is
            // active.
            Assert.True(Soon(() => (loading |= Shows("FeedbackText: Carregando...")) && Scene == "T4E0" && !Shows("Carregando")));
            Assert.True(File.Exists(Path.Combine(DataDir, "bundles", "g4e0")));
            Do("click SliderButton");
            Host.Run(0.5f);
            Do("click ExitButton");
            // 33 buttons, episodes 0 to 32; past the first, only the next one shows its Screen,
            // and Episode2 is refused with the invalid sound.
            Assert.True(Soon(() => Object.FindObjectsOfType<Teldavia.Map.MapBtn>().Length == 33));
            var screens = Object.FindObjectsOfType<Teldavia.Map.MapBtn>().Skip(1).Select(b => b.transform.Find("Screen").gameObject.activeSelf);
            Assert.Equal(Enumerable.Range(1, 32).Select(i => i == 1), screens);
            Do("click Episode2");
            Assert.Equal("UI_TABLET_INVALID", LastUiSound);
        }

        [Fact]
        public void J07_IntroSkip()
        {
            Boot();
            Do("click GuestToggle");
            Do("click LoginButton");
            Assert.True(Soon(() => Scene == "T4_Intro"));
            Do("click SkipIntro");
            // Skipping turns input off at once; it must be back, with loading done and the fade
            // fully clear, once T4E0 is active.
            Assert.False(Object.FindObjectOfType<EventSystem>().enabled);
            Assert.True(Soon(() => Scene == "T4E0" && !Shows("Carregando") && Object.FindObjectOfType<CameraFade>().canvasGroup.alpha == 0 && EventSystem.current != null));
        }

        /// <summary>
        /// Relies on FindObjectsOfType giving rows in list order, as J02's name checks confirm.
        /// </summary>
        static TMP_Text Row(int i, string label) => Object.FindObjectsOfType<BundleSettingsRow>()[i].transform.Find(label).GetComponent<TMP_Text>();
    }
}

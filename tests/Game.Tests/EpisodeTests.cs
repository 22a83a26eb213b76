/*
 * Loads real episode scenes the way the game reaches them and checks where the player starts, the
 * next-stage hint line, walking by clicking the ground, and the TEC challenge terminal. The
 * abstract base holds helpers that later tests share: Episode loads a scene, At and Flag add
 * objects, Cine builds cinematics, and small readers return sounds and texts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using Teldavia;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // An episode scene as the game reaches it: the login scene's persistent managers, then T4E<n>.
    public abstract class EpisodeSceneTest : GameTest
    {
        protected PlayerController P;
        protected Animator Anim => P.GetComponent<Animator>();

        /// <summary>
        /// Order matters here. The login scene must load and run a frame first so its persistent
        /// managers exist, and only then does the episode scene load. P is read straight after that
        /// load, and one more frame lets the scene's start-up run.
        /// </summary>
        protected void Episode(int n = 1, string hero = LoginScene.HeroAventureiroPath)
        {
            // Host.Reset drops objects without OnDisable: clear the game's static events of earlier tests' subscribers.
            foreach (var (type, name) in new[] { (typeof(Zorg), "StartAggro"), (typeof(Zorg), "StopAggro"), (typeof(CollectableEnergyCube), "OnCubeConsumed") })
                type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Program.Register();
            PlayerPrefs.SetString("HERO_PATH", hero);
            Host.LoadScene("Login");
            Host.Step();
            // The dialogue collection is static, so a value left by the login scene or by an
            // earlier test would otherwise carry over.
            ShowDialogAction.dialogueItemCollection = null;
            Host.LoadScene("Assets/Scenes/T4E" + n + ".unity");
            P = PlayerController.instance;
            Host.Step();
        }

        /// <summary>
        /// Places a new object with a BoxCollider on the ground plane at (x, 0, z) and adds the
        /// component under test, so the player can click it and reach it.
        /// </summary>
        protected static T At<T>(string name, float x, float z) where T : Component
        {
            var go = Build.Go(name, null, typeof(BoxCollider));
            go.transform.position = new Vector3(x, 0, z);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The flag is inactive from creation, so any later activeSelf of true proves that a
        /// cinematic switched it on.
        /// </summary>
        protected static GameObject Flag(string name)
        {
            var g = new GameObject(name);
            g.SetActive(false);
            return g;
        }

        // A cinematic whose one action switches the flag on.
        protected static Cinematic Cine(GameObject flag) => Cine(Act(flag));
        protected static Cinematic Cine(params ActionBase[] actions)
        {
            var c = ScriptableObject.CreateInstance<Cinematic>();
            c.actions = actions;
            return c;
        }
        static ActionBase Act(GameObject flag)
        {
            var a = ScriptableObject.CreateInstance<ActivateAction>();
            a.targets = new List<GameObject> { flag };
            a.setActive = true;
            return a;
        }

        /// <summary>
        /// Reads a private audio manager field by name. LastSfx uses it to get the name of the last
        /// clip played on _sfxAS, or null when none has played.
        /// </summary>
        protected static AudioSource Source(string field) => (AudioSource)AudioManager.Instance.Get(field);
        protected static string LastSfx => Source("_sfxAS").oneShots.LastOrDefault()?.name;
        protected static string Text(string name) => GameObject.Find(name).GetComponent<TMPro.TMP_Text>().text;
    }

    public class EpisodeTests : EpisodeSceneTest
    {
        /// <summary>
        /// Only the raycast's world position is filled in, and the ground dispatcher is expected to
        /// work from that point alone.
        /// </summary>
        static PointerEventData Click(float x, float z) =>
            new PointerEventData(EventSystem.current) { pointerCurrentRaycast = new RaycastResult { worldPosition = new Vector3(x, 0, z) } };

        [Fact]
        public void J13_EpisodeStart()
        {
            Episode(1, LoginScene.HeroAventureiraPath);
            Assert.Equal(new Vector3(0, 0, -6), P.transform.position);
            Assert.NotNull(P.transform.Find("AventureiraMesh"));
            // The companion is expected one unit off from the hero's spawn at (0, 0, -6) in both x
            // and z.
            Assert.True(Vector3.Distance(new Vector3(-1, 0, -7), Flix.instance.transform.position) < 0.2f);

            var hint = NextStageHintController.Instance;
            var line = hint.hint;
            Host.Build(() => Build.Go("Waypoint", GameObject.Find("Terminal1").transform).transform.position = new Vector3(-4, 0, -4));
            Host.Step();
            // With a waypoint under Terminal1 at (-4, 0, -4), the line runs from the player
            // through that waypoint to (-8, 0, 0), with every point raised to y 0.1.
            Assert.Equal(new[] { new Vector3(0, .1f, -6), new Vector3(-4, .1f, -4), new Vector3(-8, .1f, 0) },
                Enumerable.Range(0, line.positionCount).Select(line.GetPosition));
            P.SetPosition(new Vector3(-6, 0, -1));
            Host.Step();
            Assert.Equal(4, line.positionCount);
            Assert.Equal(new Vector3(-8, .1f, 0), line.GetPosition(3));
            hint.SetStage(3);
            // Advancing from stage 3 is expected to bring the index back to 0.
            hint.SetNextStage();
            Assert.Equal(0, hint.currentIndex);
            Assert.Empty(Host.Errors);

            // Episode 0 leaves Flix where the scene put it.
            Host.LoadScene("Assets/Scenes/T4E0.unity");
            Assert.Equal(Vector3.zero, Flix.instance.transform.position);
        }

        [Fact]
        public void J14_Walking()
        {
            Episode();
            var ground = GameObject.Find("Ground").GetComponent<PointAndClickDispatcher>();
            var mark = GameObject.Find("LandMarks").transform.GetChild(0).gameObject;
            P.CurrentEnergy = 5;
            ground.OnPointerDown(Click(4, -6));
            Host.Step();
            // Agent speed follows energy: 5 when energy is 5 and 3 when it is 0, each checked one
            // frame after the change.
            Assert.Equal(5f, P.GetComponent<NavMeshAgent>().speed);
            Assert.True(mark.activeSelf);
            // The landmark marks the clicked point, raised to y 0.15, and hides once the player
            // arrives there within a second.
            Assert.Equal(new Vector3(4, .15f, -6), mark.transform.position);
            Host.Run(1);
            Assert.False(mark.activeSelf);
            Assert.True(Vector3.Distance(P.transform.position, new Vector3(4, 0, -6)) < 0.2f);
            P.CurrentEnergy = 0;
            Host.Step();
            Assert.Equal(3f, P.GetComponent<NavMeshAgent>().speed);

            P.Freeze();
            // While the player is frozen, the click is ignored: no landmark appears and the player
            // stays near x=4.
            ground.OnPointerDown(Click(-4, -6));
            Host.Run(1);
            Assert.False(mark.activeSelf);
            Assert.True(P.transform.position.x > 3);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void J17_TecInEpisode()
        {
            Episode();
            TEC tec = null;
            Host.Build(() =>
            {
                tec = At<TEC>("TEC", 0, -2);
                tec.canInteract = true;
                tec.screenAnimator = tec.gameObject.AddComponent<Animator>();
                tec.selectedDialogueText = "Energia é vida";
            });
            tec.OnPointerClick(null);
            // The terminal's screen opens within a second with the player frozen, but the tablet
            // is still closed at 2.5 seconds and only open by 4.5, when it shows
            // selectedDialogueText as the question.
            Host.Run(1);
            Assert.True(P.Freezed);
            Assert.True(tec.screenAnimator.GetBool("open"));
            Host.Run(1.5f);
            Assert.False(Teldavia.Challenge.UI.Tablet.instance.IsOpen);
            Host.Run(2);
            Assert.True(Teldavia.Challenge.UI.Tablet.instance.IsOpen);
            Assert.Equal("Energia é vida", Text("QuestionText"));

            // Confirming is expected to give empty command output. The player stays frozen for
            // half a second more and is released, with screen and tablet closed, by 1.5 seconds.
            Assert.Equal("", Commands.Run("click ConfirmButton"));
            Host.Run(0.5f);
            Assert.True(P.Freezed);
            Host.Run(1);
            Assert.False(P.Freezed);
            Assert.False(tec.screenAnimator.GetBool("open"));
            Assert.False(Teldavia.Challenge.UI.Tablet.instance.IsOpen);
            Assert.Empty(Host.Errors);
        }
    }
}

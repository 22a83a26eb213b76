/*
 * Tests challenge rounds on episode 1. Setup builds a ChallengeController with challenge id 2 and
 * lets each test attach rounds. It then wires every round's three error cinematics to append "e1",
 * "e2" or "e3" to log, so tests assert on the error sequence. Tablet rounds are answered through
 * the tablet UI, droppable rounds by walking the player to boxes and slots, and a state round
 * through a dial and a lever whose cinematics validate it. Wins are detected by waiting on
 * Stars("1")[1].
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Teldavia;
using Teldavia.Challenge;
using Teldavia.Challenge.Data;
using Teldavia.Challenge.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using V = Teldavia.Challenge.MultiDroppableRound.ValidationType;

namespace Game.Tests
{
    public class RoundTests : EpisodeTest
    {
        /// <summary>
        /// Shared by all cinematics of a test: Cine appends its label here.
        /// </summary>
        readonly List<string> log = new List<string>();
        /// <summary>
        /// Set by Setup and used by Open and by the tests to start the challenge.
        /// </summary>
        ChallengeController ch;

        // Episode 1 with a challenge (id 2) of the rounds add puts on it, each reporting errors 1-3 into log.
        RoundBase[] Setup(System.Action<GameObject> add)
        {
            Enter(1);
            Host.Build(() =>
            {
                Build.Add<ParticlePool>("ParticlePool").carryableParticlePrefab = Host.Prefab("Highlight");
                ch = Build.Add<ChallengeController>("Challenge");
                ch.challengeID = 2;
                ch.Set("_episode", 1);
                add(ch.gameObject);
                // Collected after add runs, so each test indexes the returned array in the order
                // it added the rounds.
                ch.rounds = ch.GetComponents<RoundBase>();
                foreach (var r in ch.rounds)
                {
                    r.challengeController = ch;
                    r.onError1Cinematic = Cine(log, "e1");
                    r.onError2Cinematic = Cine(log, "e2");
                    r.onError3Cinematic = Cine(log, "e3");
                }
            });
            // One step lets the built objects initialize before the tests drive them.
            Host.Step();
            return ch.rounds;
        }

        // The tablet's order and typed-answer panels, which the example's tablet lacks.
        static void AddPanels()
        {
            // Read from the tablet's private field. The new panels are parented under it and
            // assigned back to it.
            var ap = (AnswerPanel)Tablet.instance.Get("_answerPanel");
            Host.Build(() =>
            {
                var sort = Build.Add<SortAlternativePanel>("Sort", ap.transform);
                var items = new List<SortItemUI>();
                // Five sort items. Item i has button SortButtoni, which calls its own handler, and
                // rank label Ranki.
                for (int i = 1; i <= 5; i++)
                {
                    var it = Build.Add<SortItemUI>("Sort" + i, sort.transform);
                    it.Set("_alternativeText", Build.Tmp("SortText" + i, it.transform)).Set("_buttonLabel", Build.Tmp("Rank" + i, it.transform))
                      .Set("_parentPanel", sort).Set("_button", Build.Btn("SortButton" + i, it.transform, it.SortButtonHandler));
                    items.Add(it);
                }
                sort.Set("_sortAlternativeItems", items);
                var typed = Build.Add<TypedAnswerPanel>("Typed", ap.transform);
                typed.Set("_textField", Build.Add<TMP_InputField>("AnswerField", typed.transform));
                sort.gameObject.SetActive(false);
                typed.gameObject.SetActive(false);
                ap.Set("_sortAlternativePanel", sort).Set("_typedAnswerPanel", typed);
            });
        }

        /// <summary>
        /// AddPanels must run before StartChallenge so that order and typed questions find their
        /// panels. The extra half second lets the tablet finish opening.
        /// </summary>
        void Open()
        {
            AddPanels();
            ch.StartChallenge();
            PlayerController.instance.OpenTabletView();
            Assert.True(Until(() => Tablet.instance.IsOpen, 5));
            Host.Run(0.5f);
        }

        /// <summary>
        /// Item i gets correctIndex ranks[i]. For example, Order(...,2,1,3) makes Item1 first,
        /// Item0 second and Item2 third, so Sort(2,1,3) is the correct answer.
        /// </summary>
        static QuestionData Order(QuestionType type, params int[] ranks)
        {
            var q = new QuestionData { answerType = AnswerType.Order, questionType = type, questionText = "Ordene" };
            for (int i = 0; i < ranks.Length; i++)
                q.sortItensList[i] = new SortItem { text = "Item" + i, correctIndex = ranks[i] };
            return q;
        }

        /// <summary>
        /// Each click gives the clicked item the next rank. ConfirmButton then submits.
        /// </summary>
        static void Sort(params int[] clicks)
        {
            foreach (var c in clicks) Click("SortButton" + c);
            Click("ConfirmButton");
        }

        /// <summary>
        /// Joins the first three rank labels, each followed by a comma, for example "3,1,2,".
        /// </summary>
        static string Ranks => string.Concat(Enumerable.Range(1, 3).Select(i => Text("Rank" + i) + ","));

        [Fact]
        public void J26_TabletRounds()
        {
            var sprite = Build.Art("pic");
            var select = new QuestionData { questionType = QuestionType.ImageOnly, questionSprite = sprite };
            // Alternative index 2 is correct. Alternative 0 has its own error cinematic, logged as
            // "own" instead of "e1".
            for (int i = 0; i < 3; i++) select.selectionItensList[i] = new SelectionItem { text = "A" + i, isCorrect = i == 2 };
            select.selectionItensList[0].errorCinematic = Cine(log, "own");
            // Accepts "São Paulo" while ignoring case, extra spaces, punctuation and accents. The
            // test toggles caseInsensitive later.
            var typed = new QuestionData { answerType = AnswerType.FreeType, questionText = "Capital?", freeTypeCorrectText = "São Paulo",
                caseInsensitive = true, skipExtraSpace = true, skipPonctuation = true, removeAccentuation = true };
            Setup(g =>
            {
                g.AddComponent<TabletRound>().question = select;
                g.AddComponent<TabletRound>().question = Order(QuestionType.TextAndImage, 2, 1, 3);
                g.AddComponent<TabletRound>().question = typed;
            });
            Open();
            Assert.Same(sprite, Commands.Find("QuestionImage").GetComponent<Image>().sprite);
            Assert.Null(Commands.Find("QuestionText"));
            Click("ConfirmButton");
            // Confirming with nothing selected only plays the invalid sound.
            Assert.Equal("UI_TABLET_INVALID", UiSfx);
            // Answer is 1-based, so this picks alternative 0. Its own cinematic runs, and that
            // alternative is disabled and greyed.
            Answer(1);
            Host.Step();
            Assert.Equal(new[] { "own" }, log);
            Assert.False(Commands.Find("Alternative1Toggle").GetComponent<Toggle>().interactable);
            Assert.Equal(Color.gray, Commands.Find("Alternative1Text").GetComponent<TMP_Text>().color);
            Answer(3);
            Assert.Equal("Ordene", Text("QuestionTextAndImage"));
            Assert.NotNull(Commands.Find("QuestionImageAndText"));
            Click("SortButton1");
            // A second click on an already ranked item doesn't give it another rank.
            Click("SortButton1");
            Assert.Equal("1,,,", Ranks);
            Click("ClearButton");
            Assert.Equal(",,,", Ranks);
            Assert.Equal("UI_TABLET_CLEAR", UiSfx);
            // Sort(1,2,3) is wrong for ranks 2,1,3. The ranks are cleared, and the log shows "e1",
            // so errors are counted per round.
            Sort(1, 2, 3);
            Host.Step();
            Assert.Equal(",,,", Ranks);
            Assert.Equal(new[] { "own", "e1" }, log);
            Sort(2, 1, 3);
            Assert.Equal("Capital?", Text("QuestionText"));
            typed.caseInsensitive = false;
            // With caseInsensitive off, "SAO PAULO" fails and becomes the typed round's first
            // error ("e1"). "nutella" below is its second ("e2").
            Commands.Run("type AnswerField SAO PAULO");
            Click("ConfirmButton");
            Host.Step();
            Assert.Equal(new[] { "own", "e1", "e1" }, log);
            Commands.Run("type AnswerField nutella");
            Click("ConfirmButton");
            Host.Step();
            Assert.Equal(new[] { "own", "e1", "e1", "e2" }, log);
            typed.caseInsensitive = true;
            // With caseInsensitive back on, the spaced, unaccented, punctuated text is accepted.
            // The empty result means the type command succeeded.
            Assert.Equal("", Commands.Run("type AnswerField   sao   paulo! "));
            Click("ConfirmButton");
            Assert.True(Until(() => Stars("1")[1] == 1));
        }

        [Fact]
        public void Rounds_VictoryLeavesNextRoundsHelp()
        {
            var r = Setup(g =>
            {
                g.AddComponent<DroppableRound>();
                g.AddComponent<MultiDroppableRound>();
                var s = g.AddComponent<StateRound>();
                (s.stateResolvers, s.counts) = (new StateResolverWrapper[0], new StateDictionary[0]);
                g.AddComponent<DroppableRound>();
            });
            ch.StartChallenge();
            var help = (GameObject)Flix.instance.Get("_yellowExclamation");
            // The first three rounds are validated without anything placed. After each one the
            // help marker must stay on, because another round follows. The assertion message names
            // the round type that failed.
            for (int i = 0; i < 3; i++)
            {
                r[i].ValidateRound();
                Assert.True(help.activeSelf, r[i].GetType().Name);
            }
        }

        [Fact]
        public void TabletRound_ThreeErrorsAndHelp()
        {
            var r = Setup(g => g.AddComponent<TabletRound>().question = Order(QuestionType.TextOnly, 3, 1, 2))[0];
            r.onHelpCinematic = Cine(log, "help", 1);
            Open();
            // The test expects two of these three help clicks to play the help cinematic, and the
            // player to be frozen while it runs.
            Click("HelpButton");
            Click("HelpButton");
            Host.Run(1.5f);
            Assert.True(PlayerController.instance.Freezed);
            Click("HelpButton");
            Host.Run(1.5f);
            Assert.Equal(new[] { "help", "help" }, log);
            log.Clear();
            // With the third error cinematic removed, three wrong answers log "e1", "e2", "e2".
            // Afterwards the ranks show the correct order, 3,1,2, so a plain confirm wins.
            r.onError3Cinematic = null;
            for (int i = 0; i < 3; i++) Sort(1, 2, 3);
            Host.Step();
            Assert.Equal(new[] { "e1", "e2", "e2" }, log);
            Assert.Equal("3,1,2,", Ranks);
            Click("ConfirmButton");
            Assert.True(Until(() => Stars("1")[1] == 1));
        }

        Carryable Box(string id, float x, float z)
        {
            // The name includes id and x so each box is unique and can be clicked by name.
            var c = Build.Add<BoxCollider>("Box" + id + x, null).gameObject.AddComponent<Carryable>();
            c.carryableID = id;
            c.canInteract = true;
            c.physicCollider = c.GetComponent<Collider>();
            c.transform.position = new Vector3(x, 0, z);
            return c;
        }

        static DroppableArea Slot(string name, float x, float z)
        {
            var a = Build.Add<BoxCollider>(name, null).gameObject.AddComponent<DroppableArea>();
            a.transform.position = new Vector3(x, 0, z);
            a.OnDroppedEvent = new DroppedEvent();
            // A dropped item snaps to the slot's position.
            a.OnDroppedEvent.AddListener(t => t.position = a.transform.position);
            return a;
        }

        static ParticleSystem Fx(float x, float z)
        {
            var p = Build.Add<ParticleSystem>("Fx", null);
            p.transform.position = new Vector3(x, 0, z);
            return p;
        }

        // Walks to c, lifts it, walks to a and puts it there (the animation events done as the engine would).
        static void Carry(Carryable c, DroppableArea a, System.Action whileCarried = null)
        {
            Click(c.name);
            // Waits up to 20 s for the player to reach the box and hold it.
            Assert.True(Until(() => PlayerController.instance.GetCurrentCarryable() == c, 20));
            PlayerController.instance.GrabCarryable();
            whileCarried?.Invoke();
            Click(a.name);
            Assert.True(Until(() => a.CurrentCarryable == c, 20));
            // Called directly, like GrabCarryable above. The extra second lets the drop settle.
            PlayerController.instance.ReleaseCarryable();
            Host.Run(1);
        }

        [Fact]
        public void J27_DroppableRounds()
        {
            Carryable a = null, b = null;
            DroppableArea s1 = null, s2 = null, s3 = null;
            ParticleSystem fx = null;
            var r = Setup(g =>
            {
                a = Box("A", -3, -3);
                b = Box("B", 3, -3);
                s1 = Slot("Slot1", -3, 3);
                s2 = Slot("Slot2", 0, 3);
                s3 = Slot("Slot3", 3, 3);
                // Group A covers slots 1 and 2 and needs one match.
                g.AddComponent<DroppableRound>().droppableGroups.Add(new DroppableRound.DroppableGroup { droppableGroupID = "A", droppableAreas = new[] { s1, s2 }, matchsToValidate = 1 });
                var m = g.AddComponent<MultiDroppableRound>();
                m.layer = -1;
                m.validationType = V.MATCHGROUP;
                // Group B needs one item in an area of size 2, and its particle sits at (3,3), the
                // same position as Slot3.
                m.validationItens.Add(new MultiDroppableRound.ValidationItem { groupID = "B", itemAmount = 1, size = 2, validationAreaParticle = fx = Fx(3, 3) });
            });
            ch.StartChallenge();
            var help = (GameObject)Flix.instance.Get("_yellowExclamation");
            Assert.True(help.activeSelf);
            Carry(a, s1);
            Carry(b, s2);
            // With A in Slot1 and B in Slot2, validating the first round counts as its first
            // error.
            r[0].ValidateRound();
            Host.Step();
            Assert.Equal(new[] { "e1" }, log);
            // The area particle plays while B is being carried and stops once B is dropped on
            // Slot3, which also frees Slot2.
            Carry(b, s3, () => Assert.True(fx.isPlaying));
            Assert.False(fx.isPlaying);
            Assert.Null(s2.CurrentCarryable);
            r[0].ValidateRound();
            r[1].ValidateRound();
            // With both rounds valid the challenge is won with 2 stars, and the help marker turns
            // off.
            Assert.True(Until(() => Stars("1")[1] == 2));
            Assert.False(help.activeSelf);
        }

        [Fact]
        public void MultiDroppable_ValidationRules()
        {
            var c = new Carryable[4];
            MultiDroppableRound m = null;
            Setup(g =>
            {
                // The ids are "2", "3", "x" and "2", placed at x = 20, 23, 26 and 29, clear of
                // both areas.
                for (int i = 0; i < 4; i++) c[i] = Box("23x2"[i].ToString(), 20 + 3 * i, 20);
                m = g.AddComponent<MultiDroppableRound>();
                m.layer = -1;
                m.validationItens.Add(new MultiDroppableRound.ValidationItem { size = 2, validationAreaParticle = Fx(-5, 10) });
                m.validationItens.Add(new MultiDroppableRound.ValidationItem { size = 2, validationAreaParticle = Fx(5, 10) });
            });
            // Fills every round slot of the controller with m.
            ch.rounds = Enumerable.Repeat<RoundBase>(m, 20).ToArray();
            var (i1, i2) = (m.validationItens[0], m.validationItens[1]);
            // at: each carryable's area (1, 2, or - for none); true when the round is won.
            bool Ok(V type, string at)
            {
                m.validationType = type;
                for (int i = 0; i < 4; i++)
                    c[i].transform.position = at[i] == '-' ? new Vector3(20 + 3 * i, 0, 20) : new Vector3(at[i] == '1' ? -5 : 5, 0, 10);
                m.ValidateRound();
                return m.Errors == 0;
            }
            i1.totalSum = 5;
            i2.canBeEmpty = true;
            // With a total of 5 and area 2 allowed to be empty, "111-" passes while "1-1-" (ids 2
            // and x in area 1) fails.
            Assert.True(Ok(V.TOTALSUM, "111-"));
            Assert.False(Ok(V.TOTALSUM, "1-1-"));
            i2.canBeEmpty = false;
            // Once area 2 may not be empty, "11--" fails.
            Assert.False(Ok(V.TOTALSUM, "11--"));
            i1.groupID = "2";
            i1.itemAmount = 2;
            i2.groupID = "3";
            i2.itemAmount = 1;
            // Area 1 wants two "2" items and area 2 one "3". "12-1" meets that; "1211" adds x to
            // area 1, and "21-1" swaps the first two boxes, so both fail.
            Assert.True(Ok(V.MATCHGROUP, "12-1"));
            Assert.False(Ok(V.MATCHGROUP, "1211"));
            Assert.False(Ok(V.MATCHGROUP, "21-1"));
            Assert.True(Ok(V.ITEMTYPE, "12-1"));
            // ITEMTYPE accepts "12-1" but rejects "-211", where x takes a "2" item's place in area
            // 1.
            Assert.False(Ok(V.ITEMTYPE, "-211"));
        }

        [Fact]
        public void J28_StateRounds()
        {
            StateMachineInteractable dial = null;
            Setup(g =>
            {
                var round = g.AddComponent<StateRound>();
                // One cinematic holding a validate action is shared by the dial and the lever, so
                // each interaction validates the round.
                var validate = ScriptableObject.CreateInstance<RoundValidateAction>();
                validate.round = round;
                var cine = ScriptableObject.CreateInstance<Cinematic>();
                cine.actions = new ActionBase[] { validate };
                dial = Build.Add<BoxCollider>("Dial", null).gameObject.AddComponent<StateMachineInteractable>();
                dial.transform.position = new Vector3(-3, 0, 0);
                dial.canInteract = true;
                dial.OnInteract = new UnityEvent();
                dial.OnInteractCinematic = cine;
                dial.Set("_states", new[] { Build.Go("Red", dial.transform), Build.Go("Green", dial.transform) });
                var lever = Build.Add<BoxCollider>("Lever", null).gameObject.AddComponent<Lever>();
                lever.transform.position = new Vector3(3, 0, 0);
                lever.canInteract = true;
                lever.lever = Build.Go("Handle", lever.transform).transform;
                lever.posRef1 = Build.Go("Pos1", lever.transform).transform;
                lever.posRef2 = Build.Go("Pos2", lever.transform).transform;
                lever.posRef1.localPosition = new Vector3(0, 0, -2);
                lever.posRef2.localPosition = new Vector3(0, 0, 2);
                lever.OnLeverOn = new UnityEvent();
                lever.OnLeverOnCinematic = cine;
                var lit = Build.Add<MeshRenderer>("Lit", lever.transform);
                lit.material = new Material(Shader.Find("Standard"));
                lever.Set("_onOffLit", lit);
                lever.gameObject.AddComponent<LeverState>().Set("_lever", lever);
                round.stateResolvers = new Component[] { dial, lever }.Select(x => x.gameObject.AddComponent<StateResolverWrapper>()).ToArray();
                // The round is won when the dial shows Green and the lever is ON.
                round.counts = new[] { ("Red", 0), ("Green", 1), ("ON", 1), ("OFF", 0) }.Select(p => new StateDictionary { state = p.Item1, count = p.Item2 }).ToArray();
            });
            ch.StartChallenge();
            Click("Dial");
            // Clicking the dial moves it to Green. With the lever still off, validation fails and
            // logs "e1".
            Assert.True(Until(() => log.Count == 1, 15));
            Assert.Equal("Green", dial.GetState());
            Click("Lever");
            // Switching the lever on satisfies both counts, so the round is won with 2 stars and
            // no further error is logged.
            Assert.True(Until(() => Stars("1")[1] == 2, 15));
            Assert.Equal(new[] { "e1" }, log);
            Assert.Empty(Host.Errors);
        }
    }
}

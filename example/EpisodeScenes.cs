// The intro scene, the episode scenes T4E0..T4E32 (one small builder for all) and the two hero
// prefabs, as the engine's build and the episodes' asset bundles would hold them.
using System;
using Teldavia;
using Teldavia.Challenge;
using Teldavia.Challenge.Data;
using Teldavia.Challenge.UI;
using Teldavia.UI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class EpisodeScenes
    {
        public static void Register()
        {
            Host.RegisterResource(LoginScene.HeroAventureiroPath, Hero("Aventureiro"));
            Host.RegisterResource(LoginScene.HeroAventureiraPath, Hero("Aventureira"));
            Host.RegisterScene("Assets/Scenes/T4_Intro.unity", Intro);
            for (int n = 0; n <= 32; n++)
            {
                int episode = n;
                Host.RegisterScene("Assets/Scenes/T4E" + n + ".unity", () => Episode(episode));
            }
        }

        static Animator Anim(GameObject go, params (string, AnimatorControllerParameterType)[] parameters)
        {
            var a = go.AddComponent<Animator>();
            a.parameters = Array.ConvertAll(parameters, p => new AnimatorControllerParameter { name = p.Item1, type = p.Item2 });
            return a;
        }

        const AnimatorControllerParameterType F = AnimatorControllerParameterType.Float, B = AnimatorControllerParameterType.Bool,
            I = AnimatorControllerParameterType.Int, T = AnimatorControllerParameterType.Trigger;

        // The hero: PlayerController with its animator, agent, tablet pivot and the stars of the aftermath.
        static GameObject Hero(string name) => Host.Prefab(name, go =>
        {
            go.tag = "Player";
            go.AddComponent<BoxCollider>();
            var agent = go.AddComponent<NavMeshAgent>();
            agent.stoppingDistance = 0.1f;
            var animator = Anim(go, ("speed", F), ("idle", B), ("attack", B), ("PushLever", T), ("PullLever", T), ("Carrying", B), ("jump", T),
                ("TabletView", B), ("Aftermath", T), ("Hit", T), ("listen", B));
            go.AddComponent<HeroAnimatorStates>();
            var t = go.transform;
            var tabletMesh = Build.Go("TabletMesh", t);
            var screenLight = Build.Go("TabletScreenLight", tabletMesh.transform);
            screenLight.SetActive(false);
            var stars = Build.Add<starFxController>("Stars", t);
            stars.starFX = new GameObject[3];
            stars.starRenderer = new Renderer[3];
            for (int i = 0; i < 3; i++)
            {
                stars.starFX[i] = Build.Go("StarFX" + (i + 1), stars.transform);
                stars.starFX[i].SetActive(false);
                stars.starRenderer[i] = Build.Add<MeshRenderer>("Star" + (i + 1), stars.transform);
            }
            stars.fullStarMat = new Material(Shader.Find("Standard")) { name = "FullStar", color = Color.yellow };
            stars.emptyStartMat = new Material(Shader.Find("Standard")) { name = "EmptyStar", color = Color.gray };
            stars.ea = 3;
            stars.delay = 0.5f;
            var pc = go.AddComponent<PlayerController>();
            pc.Set("_animator", animator).Set("_agent", agent).Set("starsFx", stars).Set("carriableAnchor", Build.Go("CarryAnchor", t).transform);
            pc.tablet3DPivot = Build.Go("TabletPivot", t).transform;
            pc.meshAventureiro = Build.Go(name + "Mesh", t);
            pc.meshTabletPlayer = tabletMesh;
            pc.tabletAnimator = Anim(tabletMesh, ("Open", B));
            pc.EmissiveScreen = screenLight;
        });

        static void Basics(Vector3 camera)
        {
            var cam = Build.Add<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = camera;
            Build.Add<EventSystem>("EventSystem");
        }

        // T4_Intro: requests E0 as soon as it is enabled; SkipIntro fades and requests it again.
        static void Intro()
        {
            Basics(new Vector3(0, 0, -10));
            var loader = Build.Add<IntroTutorialLoader>("IntroTutorial");
            Build.Tmp("IntroText", loader.transform, "Bem-vindo!");
            Build.Btn("SkipIntro", loader.transform, loader.SkipIntro);
        }

        static Cinematic Cine(params ActionBase[] actions)
        {
            var c = ScriptableObject.CreateInstance<Cinematic>();
            c.actions = actions;
            return c;
        }

        static TabletAction TabletView(bool open)
        {
            var a = ScriptableObject.CreateInstance<TabletAction>();
            a.open = open;
            a.waitFinish = true;
            return a;
        }

        static readonly (string question, string[] answers, int right)[] Questions =
        {
            ("Quanto é 2 + 2?", new[] { "3", "4", "5" }, 1),
            ("Quanto é 3 x 3?", new[] { "9", "6", "12" }, 0),
            ("Qual é a capital do Brasil?", new[] { "Salvador", "Rio de Janeiro", "Brasília" }, 2),
            ("Quanto é 10 - 7?", new[] { "2", "3", "4" }, 1),
        };

        static QuestionData Question(int challenge)
        {
            var (text, answers, right) = Questions[challenge];
            var q = new QuestionData { questionType = QuestionType.TextOnly, questionText = text, answerType = AnswerType.Selection };
            for (int i = 0; i < answers.Length; i++)
            {
                q.selectionItensList[i].text = answers[i];
                q.selectionItensList[i].isCorrect = i == right;
            }
            return q;
        }

        // One episode scene: hero start, challenge markers, ground, Flix, dialog box, tablet and four
        // challenge terminals, each starting a ChallengeController with one TabletRound.
        static void Episode(int n)
        {
            Basics(new Vector3(0, 12, -16));
            // First, so the hero exists before the others' OnEnable reads PlayerController.instance.
            var manager = Build.Add<EpisodeManager>("EpisodeManager");
            var start = Build.Go("PlayerStartPos");
            start.tag = "PlayerStartPos";
            start.transform.position = new Vector3(0, 0, -6);

            var ground = Build.Go("Ground", null, typeof(MeshCollider), typeof(PointAndClickDispatcher));
            ground.transform.localScale = new Vector3(40, 1, 40);
            var landmarks = Build.Add<LandMarkManager>("LandMarks");
            var mark = Build.Go("MoveMark", landmarks.transform);
            mark.SetActive(false);
            landmarks.Set("_moveMark", mark.transform);

            var title = Build.Add<Title>("Title");
            title.Set("_animator", title.gameObject.AddComponent<Animator>()).Set("_textTitle", Build.Tmp("TitleText", title.transform, n == 0 ? "Tutorial" : "Episódio " + n));

            var flixGo = Build.Go("Flix", null, typeof(BoxCollider));
            flixGo.tag = "Flix";
            var flix = flixGo.AddComponent<Flix>();
            flix.animator = Anim(flixGo, ("IsTalking", B), ("IsMoving", B), ("Gesture", I));
            flix.agent = flixGo.AddComponent<NavMeshAgent>();
            flix.updateTime = 0.5f;
            flix.followingPlayer = true;
            var exclamation = Build.Go("FlixExclamation", flixGo.transform);
            exclamation.SetActive(false);
            flix.Set("_yellowExclamation", exclamation);

            var dialog = Build.Add<Dialog>("DialogBox");
            dialog.Set("_text", Build.Tmp("DialogText", dialog.transform)).Set("_canvasGroup", Build.Group(dialog.gameObject, false))
                  .Set("_audioSource", dialog.gameObject.AddComponent<AudioSource>());
            Anim(Build.Go("FlixDialogo", dialog.transform), ("IsTalking", B), ("Gesture", I));
            Build.Btn("DialogClose", dialog.transform, dialog.Close);

            var tablet = EpisodeTablet();

            var terminals = new Transform[4];
            var markers = new Transform[4];
            for (int c = 0; c < 4; c++)
            {
                var term = Build.Go("Terminal" + (c + 1), null, typeof(BoxCollider));
                term.transform.position = new Vector3(c % 2 == 0 ? -8 : 8, 0, c < 2 ? 0 : 8);
                terminals[c] = term.transform;
                var controller = term.AddComponent<ChallengeController>();
                controller.challengeID = c + 1;
                controller.Set("_episode", n).Set("_game", Game.Teldavia4);
                var round = term.AddComponent<TabletRound>();
                round.challengeController = controller;
                round.question = Question(c);
                round.onVictoryCinematic = Cine(TabletView(false));
                controller.rounds = new RoundBase[] { round };
                var interactable = term.AddComponent<SimpleInteractable>();
                interactable.canInteract = true;
                interactable.OnInteract = new UnityEvent();
                interactable.OnInteract.AddListener(controller.StartChallenge);
                interactable.OnInteractCinematic = Cine(TabletView(true));

                markers[c] = Build.Go("Challenge" + (c + 1) + "Start", manager.transform).transform;
                markers[c].position = term.transform.position + new Vector3(0, 0, -3);
                markers[c].gameObject.SetActive(false);
            }
            manager.Set("_challengesPosRef", markers).Set("_hintIndex", new[] { 0, 1, 2, 3 });

            var hint = Build.Add<NextStageHintController>("StageHint");
            hint.hint = hint.gameObject.AddComponent<LineRenderer>();
            hint.stageHintPosition = terminals;
        }

        // The map's tablet plus what the episode's path uses: the selection panel and the aftermath's OK.
        static Tablet EpisodeTablet()
        {
            var tablet = MapScene.Tablet(null);
            var answer = (AnswerPanel)tablet.Get("_answerPanel");
            var panel = Build.Add<SelectAlternativePanel>("Alternatives", answer.transform);
            var group = panel.gameObject.AddComponent<ToggleGroup>();
            group.allowSwitchOff = true;
            var items = new System.Collections.Generic.List<SelectionItemUI>();
            for (int i = 1; i <= 5; i++)
            {
                var item = Build.Add<SelectionItemUI>("Alternative" + i, panel.transform);
                var toggle = Build.Tgl("Alternative" + i + "Toggle", item.transform, item.SetSelected);
                toggle.group = group;
                item.Set("bgImage", item.gameObject.AddComponent<Image>()).Set("alternativeText", Build.Tmp("Alternative" + i + "Text", item.transform))
                    .Set("alternativeToogle", toggle);
                items.Add(item);
            }
            panel.Set("_toggleGroup", group).Set("_alternativeItems", items);
            answer.Set("_selectAlternativePanel", panel);
            panel.gameObject.SetActive(false);
            var aftermath = (AftermathUI)tablet.Get("_aftermathUI");
            Build.Btn("AftermathOK", aftermath.transform, tablet.CloseAftermatchEpisode);
            return tablet;
        }
    }

    // The engine's part of the hero's animator controller: an "Aftermath" trigger enters the
    // aftermath state, whose clip plays 3 s; leaving it runs that state's behaviour.
    public class HeroAnimatorStates : MonoBehaviour
    {
        float _aftermathLeft;

        void Update()
        {
            var animator = GetComponent<Animator>();
            if (animator.GetBool(AnimationsID.PlayerAftermath))
            {
                animator.SetBool(AnimationsID.PlayerAftermath, false);
                _aftermathLeft = 3;
            }
            else if (_aftermathLeft > 0 && (_aftermathLeft -= Time.deltaTime) <= 0)
                ScriptableObject.CreateInstance<PlayerAftermathAnimBehaviour>().OnStateExit(animator, default, 0);
        }
    }
}

/*
 * Controls the in-game tablet, a singleton found lazily, which callers use to load a question, the
 * aftermath results, the radar, a TEC text or the settings into shared question, answer and side
 * panels. Each entry point first blanks the panels it does not use, and ResetUI hides all of them.
 * SetVisible switches the hidden objects and IsOpen. Opening and closing on the map also fire
 * TabletOpened and TabletClosed, set arm animator triggers and run delayed callbacks. Initialize
 * parents the tablet to its 3D pivot and starts it hidden.
 */
using System;
using Teldavia.Challenge.Data;
using Teldavia.Dialogues;
using Teldavia.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Teldavia.Challenge.UI
{
    public class Tablet : TeldaviaBehaviour
    {
        private static Tablet _instance;
        public static Tablet instance
        {
            get
            {
                // Falls back to a scene search when the property is read before this object's
                // Awake has assigned the field.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<Tablet>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            // The assignment is unconditional, so a second Tablet's Awake replaces the first as
            // the instance.
            _instance = this;
        }

        public UnityEvent TabletOpened, TabletClosed;

        [Header("Question Panel")]
        [SerializeField] private GameObject _questionBG;
        [SerializeField] private QuestionPanel _questionPanel;

        [SerializeField] private AnswerPanel _answerPanel;

        [SerializeField] private AftermathUI _aftermathUI;
        [SerializeField] private RadarUI _radarUI;
        [SerializeField] private SettingsUI _settingsUI;
        [SerializeField] private TecOnMapUI _tecOnMapUI;
        [SerializeField] Animator _armAnimator;
        [SerializeField] private GameObject _tabletVTGO;

        [SerializeField] private RectTransform _focusPanel;

        [Header("Hidden Game Objects")]
        [SerializeField] private GameObject[] _hiddenGOs;

        public bool IsOpen { get; private set; }
        private Cinematic _helpCinematic;
        /// <summary>
        /// Stops PlayHelpDialogue from starting the help cinematic again while it is still running.
        /// </summary>
        private bool _executingHelpCinematic;
        /// <summary>
        /// Kept so that CloseOnMap can stop a radar animation that is still running.
        /// </summary>
        private Coroutine _radarCoroutine;

        public void SetQuestion(QuestionData question, Cinematic helpCinematic, Action<bool> callback)
        {
            // Hides any aftermath screen first, because PlayHelpDialogue does nothing while it is
            // open.
            _aftermathUI.Hide();
            _questionPanel.SetQuestion(question);
            _answerPanel.SetQuestion(question, callback);
            // The callback goes to the answer panel. A null cinematic turns help off.
            _helpCinematic = helpCinematic;
        }

        public void SetVisible(bool visible)
        {
            foreach (GameObject go in _hiddenGOs)
                go.SetActive(visible);

            // IsOpen mirrors the last call here and does not read the objects' actual state.
            IsOpen  = visible;
        }

        public void PlayHelpDialogue()
        {
            if (_aftermathUI.IsOpen())
                return;

            if (!_executingHelpCinematic && _helpCinematic != null)
            {
                _executingHelpCinematic = true;
                // When the cinematic ends, the player is frozen again and the guard clears so that
                // help can be replayed.
                _helpCinematic.Execute(this, () =>
                {                    
                    PlayerController.instance.Freeze();
                    _executingHelpCinematic = false;
                });
            }
        }

        public void CloseAftermatchEpisode()
        {
            Singleton<CameraFade>.Instance.FadeIn(0.5f);
            // Waits the same 0.5 s as the fade before loading the map.
            Invoke(.5f, ()=>
            {
                Singleton<SceneLoader>.Instance.LoadMap();
            });
        }

        public bool IsAftermathOpen()
        {
            return _aftermathUI.IsOpen();
        }

        public void SetAftermathEpisode()
        {
            _questionPanel.SetQuestion(null);
            _answerPanel.SetQuestion(null, null);

            // The active scene's episode ID, as a string, selects the player's concept results for
            // the aftermath screen.
            string episode = Helper.EpisodeID(SceneManager.GetActiveScene()).ToString();

            StartCoroutine(_aftermathUI.Show(PlayerController.instance.GetConcepts(episode)));
        }

        public void SetActiveVirtualCam(bool active)
        {
            _tabletVTGO.SetActive(active);
        }

        public void Initialize(Transform tablet3DPivot)
        {
            transform.SetParent(tablet3DPivot);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            SetActiveVirtualCam(false);
            SetVisible(false);
        }

        public void SetCorrectAnswer()
        {
            _answerPanel.SetCorrectAnswer();
        }

        public void SetTEC(string tecTxt)
        {
            _questionPanel.SetTEC(tecTxt);
            _answerPanel.SetQuestion(null, null);
        }

        public void ResetUI()
        {
            _aftermathUI.Hide();
            _questionPanel.SetQuestion(null);
            _answerPanel.SetQuestion(null, null);
            _settingsUI.Hide();
            _tecOnMapUI.Hide();
            _radarUI.Hide();
            // With the cinematic cleared, help does nothing until the next SetQuestion.
            _helpCinematic = null;
        }

        public void SetSettings()
        {
            ResetUI();
            _settingsUI.Show();
        }

        public void ShowInitialHelpLigarComp()
        {
            // Unlike the other help steps, this one places the focus panel at once, without a
            // tween.
            _focusPanel.anchoredPosition3D = new Vector3(-340, -52, 0);
        }

        public void ShowInitialHelpBotaoAmarelo()
        {
            _focusPanel.DOAnchorPos3D(new Vector3(185, 70, 0), 0.5f);
        }

        public void ShowInitialHelpAjuda()
        {
            _focusPanel.DOAnchorPos3D(new Vector3(-327, 70, 0), 0.5f);
        }

        public void ShowInitialHelpBotaoLimpar()
        {
            _focusPanel.DOAnchorPos3D(new Vector3(-62, 70, 0), 0.5f);
        }

        public void OpenSettingsOnMap()
        {
            ResetUI();
            _radarUI.Hide();
            SetVisible(true);
            TabletOpened.Invoke();
            _armAnimator.SetTrigger(AnimationsID.TabletOpenOnMap);
            // The settings appear 1 s after the open trigger fires.
            Invoke(1, ()=>
            {
                _settingsUI.Show();
            });
        }

        public void OpenOnMap()
        {
            SetVisible(true);
            TabletOpened.Invoke();
            _armAnimator.SetTrigger(AnimationsID.TabletOpenOnMap);
        }

        public void CloseOnMap()
        {
            // Stops a radar reveal that is still running so it does not continue after the close.
            if (_radarCoroutine != null)
            {
                StopCoroutine(_radarCoroutine);
                _radarCoroutine = null;
            }
            TabletClosed.Invoke();
            _armAnimator.SetTrigger(AnimationsID.TabletCloseOnMap);
            // Hiding and resetting wait 0.9 s, so the close animation plays while the content is
            // still shown.
            Invoke(0.9f, ()=>
            {
                SetVisible(false);
                ResetUI();
            });
        }

        public void SetRadar(TeldaviaScene level, int[] stars, string title)
        {
            _questionPanel.SetQuestion(null);
            _answerPanel.SetQuestion(null, null);
            TabletOpened.Invoke();
            // The handle is stored so that CloseOnMap can stop this coroutine.
            _radarCoroutine = StartCoroutine(_radarUI.Show(level, stars, title));
        }

        public bool IsRadarOpen()
        {
            return _radarUI.IsOpen();
        }

        public void SetTECOnMap(int tecID)
        {
            TabletOpened.Invoke();
            _questionPanel.SetQuestion(null);
            _answerPanel.SetQuestion(null, null);
            // Unlike SetRadar, this coroutine's handle is not stored, so CloseOnMap does not stop
            // it.
            StartCoroutine(_tecOnMapUI.Show(tecID));
        }
    }
}

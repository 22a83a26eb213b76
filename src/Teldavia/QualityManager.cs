/*
 * Keeps a quality level and an auto-adjust flag in persistent storage and applies them when an
 * episode scene becomes active. On each scene change into an episode it gathers the tagged
 * objects, restarts the FPS sampler and applies the stored level. The sampler averages frame rate
 * over updateInterval seconds and, with auto-adjust on and the tablet closed, steps the level up
 * or down one notch. Each level maps to a QualitySettings index 0-3 and toggles the two tagged
 * object groups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;
using Teldavia.Challenge.UI;
using Teldavia.Persistence;

namespace Teldavia
{
    public class QualityManager : PersistentSingleton<QualityManager>
    {
        public enum QualityLevel
        {
            Low,
            Medium,
            High,
            Ultra
        }

        #region Variables

        public QualityLevel Quality {
            get
            {
                // Stored as an int; enum values 0-3 match the QualitySettings indices used below.
                // Defaults to High when nothing is saved.
                return (QualityLevel)PersistenceManager.Instance.GetInt("S_QUALITY", (int)QualityLevel.High);
            }

            set
            {
                PersistenceManager.Instance.SetInt("S_QUALITY", (int)value);
            }
        }

        public bool AutoAdjust
        {
            get
            {
                return PersistenceManager.Instance.GetBool("S_AUTO_ADJUST", true);
            }

            set
            {
                PersistenceManager.Instance.SetBool("S_AUTO_ADJUST", value);
            }
        }

        [SerializeField]
        private TextMeshProUGUI _fpsLabel;

        [SerializeField]
        private float updateInterval = 3f;
        
        private GameObject[] _bushesBuffer;
        private GameObject[] _projectorsBuffer;

        private float accum = 0;
        private int frames = 0;
        private float timeleft;

        private Coroutine _fpsObserverCo;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            // Scene changes are watched for the object's lifetime; the handler ignores non-episode
            // scenes.
            UnityEngine.SceneManagement.SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        }

        private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
        {
            // The handler reads the active scene itself rather than using its arguments.
            if (!Helper.isEpisode(SceneManager.GetActiveScene()))
            {
                return;
            }

            // Buffers are gathered before AjustQuality because the setters toggle those objects.
            CollectBuffers();
            // A running sampler is stopped so only one ever runs.
            if (_fpsObserverCo != null)
            {
                StopCoroutine(_fpsObserverCo);
            }
            _fpsObserverCo = StartCoroutine(FPSObserver());
            AjustQuality();
        }

        #region Control quality and FPS

        private void AjustQuality()
        {
            switch (Quality)
            {
                case QualityLevel.Low:
                    SetLowQuality();
                    break;
                case QualityLevel.Medium:
                    SetMediumQuality();
                    break;
                case QualityLevel.High:
                    SetHighQuality();
                    break;
                case QualityLevel.Ultra:
                    SetUltraQuality();
                    break;
                default:
                    break;
            }
        }

        IEnumerator FPSObserver()
        {
            // A fixed 3 second warm-up skips the first frames of the scene before sampling begins.
            var wait = new WaitForSeconds(3);

            yield return wait;
            timeleft = updateInterval;

            accum = 0;
            frames = 0;

            while (true)
            {
                timeleft -= Time.deltaTime;
                // Each frame adds its instantaneous rate, so the average is of per-frame FPS: 90
                // frames at 1/30 s each sum to 2700, giving 30. With timeScale 0 a frame adds 0.
                accum += Time.timeScale / Time.deltaTime;
                frames++;

                if (timeleft <= 0.0f)
                {
                    float fps = accum / frames;

                    if (_fpsLabel != null)
                    {
                        _fpsLabel.text = string.Format("{0:F1} FPS", fps);
                    }

                    if (!Tablet.instance.IsOpen)
                    {
                        // Above 25 FPS the level rises and below 8 it falls; between them nothing
                        // changes.
                        if (fps > 25 && AutoAdjust)
                        {
                            StartCoroutine(RaiseQuality());
                        }
                        else if (fps < 8 && AutoAdjust)
                        {
                            StartCoroutine(DropQuality());
                        }
                    }

                    // Counters reset after each decision so every window is measured on its own.
                    timeleft = updateInterval;
                    accum = 0f;
                    frames = 0;
                }

                yield return null;
            }
        }

        IEnumerator DropQuality()
        {

            if (!Helper.isEpisode(SceneManager.GetActiveScene()))
            {
                yield break;
            }

            // At the lowest or highest level the step is skipped.
            if (Quality == QualityLevel.Low)
            {
                yield break;
            }

            // Reads, decrements and writes the stored value in one step, so the new level is saved
            // before the 3 second notice ends and it is applied.
            Quality--;

            FeedbackUI.Instance.SetText("O jogo está com baixo desempenho.\n Vamos baixar a qualidade visual para melhorar a jogabilidade.\n Aguarde um instante.\nVocê pode desativar o ajuste automático através das configurações, menu 'Qualidade'.")
                .SetButtons(false, false, false, false)
                .Show();

            yield return new WaitForSeconds(3);

            AjustQuality();
            FeedbackUI.Instance.Close();
        }

        IEnumerator RaiseQuality()
        {
            if (!Helper.isEpisode(SceneManager.GetActiveScene()))
            {
                yield break;
            }

            if (Quality == QualityLevel.Ultra)
            {
                yield break;
            }

            Quality++;

            FeedbackUI.Instance.SetText("O jogo está com ótimo desempenho! \nVamos aumentar a qualidade visual para deixa-lo mais bonito.\n Aguarde um instante.\nVocê pode desativar o ajuste automático através das configurações, menu 'Qualidade'.")
                .SetButtons(false, false, false, false)
                .Show();

            yield return new WaitForSeconds(3);

            AjustQuality();
            FeedbackUI.Instance.Close();
        }

        private void CollectBuffers()
        {
            // FindGameObjectsWithTag returns only active objects, so only objects active at the
            // scene change are gathered.
            _bushesBuffer = GameObject.FindGameObjectsWithTag("RemoveLow");
            _projectorsBuffer = GameObject.FindGameObjectsWithTag("Shadow");
        }

        #endregion


        #region Setters

        public void SetLowQuality()
        {
            // Low: bushes tagged RemoveLow hidden, shadow projectors shown. Medium shows both;
            // High and Ultra show bushes and hide projectors.
            QualitySettings.SetQualityLevel(0);
            Quality = QualityLevel.Low;

            // Outside episodes only the engine level and stored value change; the buffers are not
            // touched.
            if (!Helper.isEpisode(SceneManager.GetActiveScene()))
            {
                return;
            }

            SetBushVisibility(false);
            SetProjectorVisibility(true);
        }

        public void SetMediumQuality()
        {
            QualitySettings.SetQualityLevel(1);
            Quality = QualityLevel.Medium;

            if (!Helper.isEpisode(SceneManager.GetActiveScene()))
            {
                return;
            }

            SetBushVisibility(true);
            SetProjectorVisibility(true);
        }

        public void SetHighQuality()
        {
            QualitySettings.SetQualityLevel(2);
            Quality = QualityLevel.High;

            if (!Helper.isEpisode(SceneManager.GetActiveScene()))
            {
                return;
            }

            SetBushVisibility(true);
            SetProjectorVisibility(false);
        }

        public void SetUltraQuality()
        {
            QualitySettings.SetQualityLevel(3);
            Quality = QualityLevel.Ultra;

            if (!Helper.isEpisode(SceneManager.GetActiveScene()))
            {
                return;
            }

            SetBushVisibility(true);
            SetProjectorVisibility(false);
        }

        private void SetBushVisibility(bool v)
        {
            for (int i = 0; i < _bushesBuffer.Length; i++)
            {
                _bushesBuffer[i].SetActive(v);
            }
        }

        private void SetProjectorVisibility(bool v)
        {
            for (int i = 0; i < _projectorsBuffer.Length; i++)
            {
                // Entries destroyed since collection compare equal to null in Unity and are logged
                // and skipped.
                if(_projectorsBuffer[i] == null)
                {
                    LogError("[QUALITY MANAGER] _projectorsBuffer NAO DEVERIA SER NULO NUNCA");
                    continue;
                }

                _projectorsBuffer[i].SetActive(v);
            }
        }
        #endregion
    }
}

/*
 * Presents an episode's tablet panel. Show clears the four challenge rows, sets the title, waits
 * 1.2 seconds, fades in and lights stars one at a time every 0.25 seconds. OpenChallenge closes
 * the tablet and loads a scene through CameraFade and SceneLoader: index 0 loads the episode
 * itself, with E0 going to the intro scene, and higher indices load that challenge of _level.
 * _level is stored by Show, so Show must run before OpenChallenge.
 */
using DG.Tweening;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using Teldavia.Map;
using Teldavia.Persistence;

namespace Teldavia.UI {
    public class RadarUI : TeldaviaBehaviour {
        #region SERIALIZED FIELDS
        [SerializeField]
        CanvasGroup _canvasGroup;
        [SerializeField]
        ChallengeConceptStarsUI[] _challenge;
        [SerializeField]
        TextMeshProUGUI _titleText;
        #endregion

        #region PRIVATE FIEDLS
        /// <summary>
        /// Written only by Show and read by OpenChallenge.
        /// </summary>
        TeldaviaScene _level;
        #endregion

        void Start() {
            Hide();
        }

        public IEnumerator Show(TeldaviaScene level, int[] stars, string title) {
            _level = level;

            // Resets stars and hasStars, so rows left from a previous episode don't show or count.
            for (int i = 0; i <= 3; i++) { // Clear previous results
                _challenge[i].SetStars(0);
            }

            _titleText.text = title;

            yield return new WaitForSeconds(1.2f);
            // Input is enabled at once, while the fade is still running.
            _canvasGroup.DOFade(1, 0.2f);
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;

            WaitForSeconds smallInterval = new WaitForSeconds(0.25f);

            for (int i = 0; i <= 3; i++) {
                for (int j = 1; j <= stars[i]; j++) {
                    _challenge[i].SetStars(j);

                    AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_STAR_COUNTER);
                    yield return smallInterval;
                }
            }
        }

        public void Hide() {
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }

        /// <summary>
        /// Alpha reaches exactly 1 only when the 0.2 second DOFade finishes, so this is false
        /// during the fade.
        /// </summary>
        public bool IsOpen() {
            return _canvasGroup.alpha == 1;
        }

        public void OpenChallenge(int challengeIndex) {
            // Users whose role is "Professor" can open any challenge without the star requirement.
            if(challengeIndex > 0 && UserProfile.Instance.loginInfo.role == "Professor")
            {
                MapController.instance.CloseTablet();
                CameraFade.Instance.FadeIn(() => {
                    SceneLoader.Instance.LoadScene(_level, challengeIndex);
                },1);

                return;
            }
        

             if (challengeIndex > 0) {
                // Every row must hold at least one star from the last Show; stars {2,0,1,3} fail
                // on the second row, so the invalid sound plays, nothing loads and the tablet
                // stays open.
                if(_challenge.All(ch => ch.hasStars))
                {
                    MapController.instance.CloseTablet();
                    CameraFade.Instance.FadeIn(() => {
                        SceneLoader.Instance.LoadScene(_level, challengeIndex);
                    },1);
                    return;
                    
                } else {
                    AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_INVALID);
                }
                return;
            }
            MapController.instance.CloseTablet();
            if (_level == TeldaviaScene.E0) {
                CameraFade.Instance.FadeIn(() => {
                    SceneLoader.Instance.LoadScene(TeldaviaScene._Intro);
                },1);
            } else {
                CameraFade.Instance.FadeIn(() => {
                    SceneLoader.Instance.LoadScene(_level);
                },1);
            }
        }

        #region INTERNAL DATA STRUCT
        [System.Serializable]
        public struct ChallengeConceptStarsUI {
            [SerializeField]
            GameObject _star1;

            [SerializeField]
            GameObject _star2;

            [SerializeField]
            GameObject _star3;

            /// <summary>
            /// Not serialized, so it is false until SetStars runs.
            /// </summary>
            public bool hasStars { get; private set; }
            
            public void SetStars(int n) {
                hasStars = n > 0;
                _star1.SetActive(n >= 1);
                _star2.SetActive(n >= 2);
                _star3.SetActive(n >= 3);
            }
        }
        #endregion
    }
}

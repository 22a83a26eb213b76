/*
 * Shows the end-of-episode star summary. Show makes the panel visible and interactive at once,
 * then counts stars row by row, lighting one more star, updating the running total and playing a
 * counter sound every 0.35 seconds. Start puts Title.TitleText in the title and hides the panel.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Teldavia.UI {
    public class AftermathUI : TeldaviaBehaviour{
    #region SERIALIZED FIELDS
        [SerializeField]
        CanvasGroup _canvasGroup;
        [SerializeField]
        ChallengeConceptStarsUI[] _challenge;
        [SerializeField]
        TextMeshProUGUI _totalStarsText;

        [SerializeField]
        TextMeshProUGUI _titleText;
    #endregion

        void Start() {
            _titleText.text = Title.TitleText;
            Hide();
        }  

        public IEnumerator Show(int[] stars) {
            _canvasGroup.alpha = 1;
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;

            WaitForSeconds smallInterval = new WaitForSeconds(0.35f);

            int total = 0;

            // Four rows, indices 0 to 3, are read, so both stars and _challenge need at least four
            // entries; stars {3,1,0,2} gives six ticks and ends with a total of 6.
            for (int i = 0; i <= 3; i++) {
                for (int j = 1; j <= stars[i]; j++) {
                    _challenge[i].SetStars(j);
                    total++;

                    _totalStarsText.text = total.ToString();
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

        public bool IsOpen() {
            // An exact comparison works because Show and Hide assign alpha directly instead of
            // tweening it.
            return _canvasGroup.alpha == 1;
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
            /// Values of 3 or more light all three stars, and 0 or less lights none.
            /// </summary>
            public void SetStars(int n) {
                _star1.SetActive(n >= 1);
                _star2.SetActive(n >= 2);
                _star3.SetActive(n >= 3);
            }
        }
        #endregion
    }
}

/*
 * Toggles the settings panel: Show fades it in over 0.2 seconds with input enabled at once, and
 * Hide snaps it hidden and inert. IsOpen checks alpha for exactly 1, so it turns true only after
 * the fade completes.
 */
using DG.Tweening;
using UnityEngine;

namespace Teldavia.UI {
    public class SettingsUI : MonoBehaviour {
    #region SERIALIZED FIELDS
        [SerializeField]
        CanvasGroup _canvasGroup;
    #endregion

        public void Show() {
            _canvasGroup.DOFade(1, 0.2f);
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
        }

        public void Hide() {
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }

        public bool IsOpen() {
            return _canvasGroup.alpha == 1;
        }
    }
}

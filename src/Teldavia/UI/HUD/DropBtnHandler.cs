/*
 * Shows the drop button while the player carries something, fading it in on PlayerController's
 * lift event and out on its drop event, and passes taps to PlayerController.Drop. Subscriptions
 * are made in OnEnable and removed in OnDisable.
 */
using DG.Tweening;
using UnityEngine;

namespace Teldavia.UI.HUD {
    public class DropBtnHandler : TeldaviaBehaviour {
        [SerializeField]
        private CanvasGroup _canvasGroup;
        protected bool _isLoadingNewScene;

        private void OnEnable() {
            PlayerController.instance.OnCarryableLifted.AddListener(Show);
            PlayerController.instance.OnCarryableDroped.AddListener(Hide);

            SceneLoader.Instance.BeforeLoadScene += OnBeforeSceneLoad;
        }

        private void OnDisable() {
            // During application quit, or once a scene load has been announced, OnDisable leaves
            // PlayerController and SceneLoader untouched.
            if (isApplicationQuitting || _isLoadingNewScene) {
                return;
            }

            PlayerController.instance.OnCarryableLifted.RemoveListener(Show);
            PlayerController.instance.OnCarryableDroped.RemoveListener(Hide);

            SceneLoader.Instance.BeforeLoadScene -= OnBeforeSceneLoad;
        }

        /// <summary>
        /// Unsubscribes itself so it runs once, and OnDisable won't try to remove it again.
        /// </summary>
        private void OnBeforeSceneLoad() {
            SceneLoader.Instance.BeforeLoadScene -= OnBeforeSceneLoad;
            _isLoadingNewScene = true;
        }

        private void Hide() {
            // Input is cut only after the fade-out completes, so the button stays pressable while
            // fading.
            _canvasGroup.DOFade(0, 1f).OnComplete(() => {
                _canvasGroup.interactable = false;
                _canvasGroup.blocksRaycasts = false;
            });
        }

        private void Show() {
            _canvasGroup.DOFade(1, 1f).OnComplete(() => {
                _canvasGroup.interactable = true;
                _canvasGroup.blocksRaycasts = true;
            });
        }

        public void Drop() {
            PlayerController.instance.Drop();
        }
    }
}

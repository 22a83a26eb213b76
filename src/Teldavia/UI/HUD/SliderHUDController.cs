/*
 * Slides a HUD panel horizontally between two x positions. It opens or closes on request, closes
 * itself four seconds after opening, and locks while the tablet is open. OnEnable subscribes to
 * the tablet's open and close events and places the slider at the closed position. Opening the
 * tablet slides the panel closed and disables its input; closing the tablet turns input back on.
 */
using Teldavia.Challenge.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Teldavia.UI.HUD
{
    public class SliderHUDController : MonoBehaviour
	{
        [SerializeField] CanvasGroup _canvasGroup;
        [SerializeField] RectTransform _slider;
        [SerializeField] float _sliderMinX = -68, _sliderMaxX = 205;
        float _sliderMiddleX;

        Coroutine _timerToClose;

        private void OnEnable()
        {
            // Without a tablet instance, nothing is subscribed and the position and midpoint are
            // left unchanged.
            if (Tablet.instance == null)
            {
                return;
            }

            Tablet.instance.TabletOpened.AddListener(OnTabletOpen);
            Tablet.instance.TabletClosed.AddListener(OnTabletClose);

            // With the default bounds, the midpoint is (205 + -68) / 2 = 68.5. Positions left of
            // this count as closed.
            _sliderMiddleX = (_sliderMaxX + _sliderMinX) / 2;
            _slider.anchoredPosition = new Vector2(_sliderMinX, _slider.anchoredPosition.y);
        }

        private void OnDisable()
        {
            if (Tablet.instance == null)
            {
                return;
            }

            Tablet.instance.TabletOpened.RemoveListener(OnTabletOpen);
            Tablet.instance.TabletClosed.RemoveListener(OnTabletClose);
        }

        void OnTabletClose()
        {
            _canvasGroup.interactable = true;
        }

        void OnTabletOpen()
        {
            _slider.DOAnchorPosX(_sliderMinX, .3f).SetEase(Ease.InOutQuad);
            _canvasGroup.interactable = false;
        }

        public void SliderOpenCloseToggle()
        {
            if (Tablet.instance.IsOpen)
            {
                return;
            }

            // An earlier auto-close timer is cancelled here, so it cannot close a slider that was
            // just reopened.
            if (_timerToClose != null)
            {
                StopCoroutine(_timerToClose);
            }

            // The decision reads the current position, so a toggle pressed mid-tween goes by
            // whichever side of the midpoint the slider has reached.
            if (_slider.anchoredPosition.x < _sliderMiddleX)
            {
                _timerToClose = StartCoroutine(TimedClose());
                _slider.DOAnchorPosX(_sliderMaxX, .3f).SetEase(Ease.InOutQuad);
            }
            else
            {
                _slider.DOAnchorPosX(_sliderMinX, .3f).SetEase(Ease.InOutQuad);
            }
        }

        IEnumerator TimedClose()
        {
            yield return new WaitForSeconds(4f);
            // The field is cleared before closing, so a later toggle does not try to stop a
            // coroutine that has already finished.
            _timerToClose = null;
            _slider.DOAnchorPosX(_sliderMinX, .3f).SetEase(Ease.InOutQuad);
        }
    }
}

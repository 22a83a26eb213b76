/*
 * The game's message dialog: a text, four buttons (OK first) and a canvas group, kept across scenes.
 * The setters return the dialog so calls can be chained before Show. The OK button closes the
 * dialog and then runs the callback given by SetOKFeedback, which is cleared on every Close.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teldavia
{
    public class FeedbackUI : PersistentSingleton<FeedbackUI>
    {
        [SerializeField] RectTransform _panel;
        [SerializeField] CanvasGroup _canvasGroup;
        [SerializeField] TextMeshProUGUI _text;
        [SerializeField] Button[] _buttons;
        [SerializeField] float _verticalOffset = 250f;

        Action _okFeedback;
        Vector2 _centerPosition;

        protected override void Awake()
        {
            base.Awake();
            _centerPosition = _panel.anchoredPosition;
            _buttons[0].onClick.AddListener(OK);
            Close();
        }

        void OK()
        {
            Action feedback = _okFeedback;
            Close();
            if (feedback != null)
            {
                feedback();
            }
        }

        public FeedbackUI SetText(string text)
        {
            _text.text = text;
            return this;
        }

        public FeedbackUI SetButtons(bool ok, bool second, bool third, bool fourth)
        {
            bool[] visible = { ok, second, third, fourth };
            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].gameObject.SetActive(visible[i]);
            }
            return this;
        }

        public FeedbackUI SetOKFeedback(Action feedback)
        {
            _okFeedback = feedback;
            return this;
        }

        public void SetTopPosition()
        {
            _panel.anchoredPosition = _centerPosition + Vector2.up * _verticalOffset;
        }

        public void SetBottomPosition()
        {
            _panel.anchoredPosition = _centerPosition + Vector2.down * _verticalOffset;
        }

        //mensagem de cinematica: so o OK a fecha
        public void Show(string message)
        {
            SetText(message).SetButtons(true, false, false, false).Show();
        }

        public void Show()
        {
            _panel.gameObject.SetActive(true);
            _canvasGroup.alpha = 1;
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
        }

        public void ShowNetworkMsg(string text)
        {
            SetText(text).SetButtons(false, false, false, false).Show();
        }

        public void Close()
        {
            _okFeedback = null;
            _panel.anchoredPosition = _centerPosition;
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
            _panel.gameObject.SetActive(false);
        }

        public bool IsOpen()
        {
            return _panel.gameObject.activeSelf;
        }
    }
}

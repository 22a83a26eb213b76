/*
 * Drives the tablet's answer area. SetQuestion picks one of three answer subpanels by the
 * question's answer type and stores the callback; the clear and confirm buttons then act on that
 * subpanel. Confirm asks whether an answer is ready, validates it, optionally resets the subpanel
 * after a wrong answer, and reports the result through the stored callback. With no question set,
 * confirm closes the tablet instead. Both buttons do nothing while the tablet's aftermath or radar
 * view is open.
 */
using Teldavia.Challenge.Data;

using System;

using UnityEngine;

namespace Teldavia.Challenge.UI
{

    public class AnswerPanel : TeldaviaBehaviour
    {

        [SerializeField]
        private AnswerSubpanelBase _sortAlternativePanel;
        [SerializeField]
        private AnswerSubpanelBase _selectAlternativePanel;
        [SerializeField]
        private AnswerSubpanelBase _typedAnswerPanel;

        private AnswerSubpanelBase _currentPanel;
        private QuestionData _currentQuestion;

        Action<bool> returnMethod;

        public void SetQuestion(QuestionData question, Action<bool> callback)
        {
            _currentQuestion = question;

            // The previous subpanel is hidden first, so a null question leaves none visible.
            if (_currentPanel != null)
            {
                _currentPanel.gameObject.SetActive(false);
            }

            // A null question stops here, keeping the earlier callback and subpanel reference.
            if(question == null)
            {
                return;
            }

            // Any other answerType leaves _currentPanel as it was, possibly null, before it is
            // activated.
            switch (_currentQuestion.answerType)
            {
                case AnswerType.Selection:

                    _currentPanel = _selectAlternativePanel;
                    break;
                case AnswerType.Order:
                    _currentPanel = _sortAlternativePanel;
                    break;
                case AnswerType.FreeType:
                    _currentPanel = _typedAnswerPanel;
                    break;
            }

            _currentPanel.gameObject.SetActive(true);
            _currentPanel.ResetQuestion(_currentQuestion);

            // Stored last and replaced on every non-null question, so only the latest caller
            // receives results.
            returnMethod = callback;
        }

        public void ClearButtonHandler()
        {

            if (Tablet.instance.IsAftermathOpen())
            {
                return;
            }

            if (Tablet.instance.IsRadarOpen())
            {
                return;
            }

            if (_currentQuestion == null)
            {
                return;
            }
            Singleton<AudioManager>.Instance.PlayUISFX(SFX.UI_TABLET_CLEAR);
            _currentPanel.ResetQuestion(_currentQuestion);
        }

        public void ConfirmButtonHandler()
        {

            if (Tablet.instance.IsAftermathOpen())
            {
                return;
            }

            if (Tablet.instance.IsRadarOpen())
            {
                return;
            }


            if (_currentQuestion == null)
            {
                
                Singleton<AudioManager>.Instance.PlayUISFX(SFX.UI_TABLET_CONFIRM);
                // With no question, the confirm button closes the tablet: directly on the map, and
                // through the player in other scenes.
                if (Helper.isMap(UnityEngine.SceneManagement.SceneManager.GetActiveScene()))
                {
                    Tablet.instance.CloseOnMap();
                }else
                {
					PlayerController.instance.CloseTabletOtherView();
                }
                return;
            }

            // An incomplete answer only plays the invalid sound; no attempt is counted.
            if (!_currentPanel.ReadyToValidate(_currentQuestion))
            {
                Singleton<AudioManager>.Instance.PlayUISFX(SFX.UI_TABLET_INVALID);
                return;
            }
            
            Singleton<AudioManager>.Instance.PlayUISFX(SFX.UI_TABLET_CONFIRM);
            var result = _currentPanel.ValidateAnswer(_currentQuestion);
            // Subpanels that keep their state after an error, such as SelectAlternativePanel,
            // return false from ClearOnError.
            if (!result && _currentPanel.ClearOnError())
            {
                _currentPanel.ResetQuestion(_currentQuestion);
            }
            // The result reaches the callback, such as TabletRound.OnValidationRound, after any
            // reset.
            returnMethod.Invoke(result);
        }

        internal void SetCorrectAnswer()
        {
            _currentPanel.SetCorrectAnswer(_currentQuestion);
        }
    }

}

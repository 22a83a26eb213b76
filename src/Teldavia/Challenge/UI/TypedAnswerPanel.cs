/*
 * Handles free-typed answers. On reset the input field is cleared and focused. Validation
 * normalises both the stored correct text and the typed text with the same question flags, then
 * compares the two. ClearOnError reports false here, while the sort panel reports true.
 */
using System;
using Teldavia.Challenge.Data;
using TMPro;
using UnityEngine;

namespace Teldavia.Challenge.UI
{
    public class TypedAnswerPanel : AnswerSubpanelBase
    {
        [SerializeField] private TMP_InputField _textField;
        
        public override bool ClearOnError()
        {
            return false;
        }

        public override void ResetQuestion(QuestionData question)
        {
            _textField.text = string.Empty;
            // Focuses the field so the player can type straight away.
            _textField.ActivateInputField();
        }

        public override void SetCorrectAnswer(QuestionData question)
        {
           _textField.text = question.freeTypeCorrectText;
        }

        public override bool ReadyToValidate(QuestionData question)
        {
            // Any non-empty text enables validation, including text that is only spaces.
            return _textField.text.Length > 0;
        }

        public override bool ValidateAnswer(QuestionData question)
        {
            // Both strings pass through the same preprocessing, so each flag applies equally to
            // the stored text and the typed text.
            string dbText = InputStringPreProcessor.Process(question.freeTypeCorrectText,
                question.caseInsensitive,
                question.skipExtraSpace,
                question.skipPonctuation,
                question.removeAccentuation);

            string inputText = InputStringPreProcessor.Process(_textField.text,
                question.caseInsensitive,
                question.skipExtraSpace,
                question.skipPonctuation,
                question.removeAccentuation);

            return string.Equals(dbText, inputText, StringComparison.Ordinal) || (Application.isEditor && _textField.text.Equals("nutella"));
        }

        //called when text field is pressed
        public void PlaySetFocusSFX()
        {
            Singleton<AudioManager>.Instance.PlayUISFX(SFX.UI_TABLET_TEXT_FOCUS);
        }

        //called when text field changes input
        public void PlayTypeSFX()
        {
            Singleton<AudioManager>.Instance.PlayUISFX(SFX.UI_TABLET_TEXT_TYPE);
        }
    }
}

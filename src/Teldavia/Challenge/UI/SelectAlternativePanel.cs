/*
 * Handles multiple-choice answers, with one toggle item per alternative. ResetQuestion fills the
 * items and notes which alternative is correct. ValidateAnswer compares the first selected toggle
 * with that index and greys out a wrong choice. The choice stays greyed because ClearOnError
 * returns false.
 */
using Teldavia.Challenge.Data;


using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace Teldavia.Challenge.UI
{

    public class SelectAlternativePanel : AnswerSubpanelBase
    {
        /// <summary>
        /// Static, so it is shared by all instances; TabletRound reads it right after validation to
        /// find the chosen alternative's error cinematic.
        /// </summary>
        public static int LastAnswerIndex { get; private set; }

        [SerializeField]
        private ToggleGroup _toggleGroup;
        [SerializeField]
        private List<SelectionItemUI> _alternativeItems;

        int indexOfCorrectAnswer;

        public override bool ClearOnError()
        {
            return false;
        }

        /// <summary>
        /// Fills one UI item per alternative, so _alternativeItems needs at least as many entries.
        /// Items past the list keep their previous state, and an alternative with empty text is
        /// hidden.
        /// </summary>
        public override void ResetQuestion(QuestionData question)
        {
            for (int i = 0; i < question.selectionItensList.Count; i++)
            {
                _alternativeItems[i].SetAlternative(question.selectionItensList[i]);
                _alternativeItems[i].gameObject.SetActive(!string.IsNullOrEmpty(question.selectionItensList[i].text));

                // If several alternatives are marked correct, the last one wins; if none is, the
                // previous question's index stays.
                if (question.selectionItensList[i].isCorrect)
                {
                    indexOfCorrectAnswer = i;
                }
            }
        }

        public override void SetCorrectAnswer(QuestionData question)
        {
        }

        public override bool ReadyToValidate(QuestionData question)
        {
            // Ready as soon as any toggle is on.
            return _alternativeItems.Any(r => r.AlternativeToogle.isOn);
        }

        public override bool ValidateAnswer(QuestionData question)
        {

            // FindIndex returns the first toggled item; ReadyToValidate guarantees one exists when
            // AnswerPanel calls this.
            LastAnswerIndex = _alternativeItems.FindIndex(r => r.AlternativeToogle.isOn);
            if (LastAnswerIndex != indexOfCorrectAnswer)
            {

                // Disabling the wrong item keeps it out of later attempts on the same question
                // until ResetQuestion.
                _alternativeItems[LastAnswerIndex].DisableMe();
                return false;
            }

            return true;
        }
    }


}

/*
 * Runs an ordering question. Each SortItemUI shows one alternative and, when clicked, takes the
 * next rank from a counter shared through this panel. ResetQuestion must run first so that ranks
 * clear and the counter restarts at 1. Validation then compares each item's rank with its
 * correctIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using Teldavia.Challenge.Data;

namespace Teldavia.Challenge.UI
{
    public class SortAlternativePanel : AnswerSubpanelBase
    {
        [SerializeField] private List<SortItemUI> _sortAlternativeItems;

        /// <summary>
        /// Next rank to hand out. It starts at 1 so that 0 can mean an unranked item in SortItemUI.
        /// </summary>
        private int _nextIndex;

        public override void ResetQuestion(QuestionData question)
        {
            _nextIndex = 1;
            // Loops over the question's list, so _sortAlternativeItems needs at least that many
            // entries; QuestionData always builds five. Slots whose text is empty are hidden.
            for (int i = 0; i < question.sortItensList.Count; i++)
            {
                _sortAlternativeItems[i].SetAlternative(question.sortItensList[i]);
                _sortAlternativeItems[i].gameObject.SetActive(!string.IsNullOrEmpty(question.sortItensList[i].text));

            }
        }

        public int GetNextIndex()
        {
            // Post-increment returns the current rank and then advances, so successive clicks get
            // 1, 2, 3.
            return _nextIndex++;
        }

        public override bool ReadyToValidate(QuestionData question)
        {
            for (int i = 0; i < _sortAlternativeItems.Count; i++)
            {
                // Items with a correctIndex of 0 are skipped, so hidden slots need no rank.
                // Example: correct ranks 2,1,0,0,0 need only the first two items clicked.
                if (question.sortItensList[i].correctIndex > 0 && _sortAlternativeItems[i].SelectedIndex == 0)
                    return false;
            }
            return true;
        }

        public override bool ValidateAnswer(QuestionData question)
        {
            for (int i = 0; i < _sortAlternativeItems.Count; i++)
            {
                if (question.sortItensList[i].correctIndex > 0 && _sortAlternativeItems[i].SelectedIndex != question.sortItensList[i].correctIndex)
                    return false;
            }
            return true;
        }

        public override bool ClearOnError()
        {
            return true;
        }

        public override void SetCorrectAnswer(QuestionData question)
        {
            for (int i = 0; i < question.sortItensList.Count; i++)
            {
                // Passing true shows each item's correctIndex as its rank.
                _sortAlternativeItems[i].SetAlternative(question.sortItensList[i], true);
                _sortAlternativeItems[i].gameObject.SetActive(!string.IsNullOrEmpty(question.sortItensList[i].text));
            }
        }
    }
}

/*
 * Serializable record of one challenge question. It holds the dialogue, the text or sprite
 * content, the answer type and the data for each answer style: selection items, sort items, or the
 * typed solution with its normalisation flags. The constructor always fills both item lists with
 * five blank entries, so panels can index slots 0 to 4 safely.
 */
using System.Collections.Generic;
using Teldavia.Dialogues.Data;
using UnityEngine;

namespace Teldavia.Challenge.Data
{
    [System.Serializable]
    public class QuestionData
    {
        public DialogueItemCollection dialogueItemCollection;
        public QuestionType questionType;
        public string questionTextKey;
        public string questionText;

        public string questionSpriteName;
        public Sprite questionSprite;

        public AnswerType answerType;
        public List<SelectionItem> selectionItensList;
        public List<SortItem> sortItensList;
        public string freeTypeCorrectText;
        public bool numericOnly;
        public bool caseInsensitive;
        public bool skipExtraSpace;
        public bool skipPonctuation;
        public bool removeAccentuation;

        public QuestionData()
        {
            CreateSelectionList();
            CreateSortItensList();
        }

        /// <summary>
        /// Replaces any existing list, which discards sort items that were already set.
        /// </summary>
        public void CreateSortItensList()
        {
            sortItensList = new List<SortItem>();
            //como sao 5 alternativas, no maximo, 5 numeros de arrastar estarao sempre na lista
            for (int i = 0; i < 5; i++)
            {
                sortItensList.Add(new SortItem());
            }
        }
        public void CreateSelectionList()
        {
            selectionItensList = new List<SelectionItem>();
            for (int i = 0; i < 5; i++)
            {
                selectionItensList.Add(new SelectionItem());
            }

        }
    }
}

/*
 * Contract for one answer input style. AnswerPanel resets it per question and checks
 * ReadyToValidate before ValidateAnswer. It resets the subpanel after a wrong answer only when
 * ClearOnError is true, and calls SetCorrectAnswer to show the answer.
 */
using Teldavia.Challenge.Data;
using UnityEngine;

namespace Teldavia.Challenge.UI
{
    public abstract class AnswerSubpanelBase : TeldaviaBehaviour
    {
        public abstract void ResetQuestion(QuestionData question);

        public abstract bool ReadyToValidate(QuestionData question);

        public abstract bool ValidateAnswer(QuestionData question);

        public abstract bool ClearOnError();

        public abstract void SetCorrectAnswer(QuestionData question);
    }
}

/*
 * Runs a round as a question on the shared tablet UI. The answer comes back through the
 * OnValidationRound callback rather than through ValidateRound. Start caches Tablet.instance, so
 * StartRound must not run before Start. StartRound then hands the tablet the question, a help
 * cinematic and the callback.
 */
using Teldavia.Challenge.Data;
using Teldavia.Challenge.UI;

namespace Teldavia.Challenge
{
    public class TabletRound : RoundBase
    {
        public QuestionData question;

        private Tablet _tablet;

        void Start()
        {
            _tablet = Tablet.instance;
        }
        public override void StartRound()
        {

            base.StartRound();

            if (onHelpCinematic == null || onHelpCinematic.actions == null || onHelpCinematic.actions.Length == 0)
            {
                _tablet.SetQuestion(question, onStartRoundCinematic, OnValidationRound);
            }
            else
            {
                _tablet.SetQuestion(question, onHelpCinematic, OnValidationRound);
            }
        }

        /// <summary>
        /// Left empty, because the tablet reports results through OnValidationRound.
        /// </summary>
        public override void ValidateRound()
        {
        }

        private void OnValidationRound(bool result)
        {
            if (!result)
            {
                if (question.answerType == AnswerType.Selection)
                {
                    // SelectAlternativePanel.ValidateAnswer sets LastAnswerIndex just before
                    // AnswerPanel invokes this callback, so it names the alternative just chosen.
                    var cinematic = question.selectionItensList[SelectAlternativePanel.LastAnswerIndex].errorCinematic;

                    if (cinematic != null)
                    {
                        // A wrong alternative with its own error cinematic counts the error and
                        // plays only that cinematic. The escalation and the correct-answer reveal
                        // are skipped.
                        this.IncrementeErrorAndExecuteThisActions(cinematic);
                        return;
                    }
                }
                
                IncrementeErrorAndExecuteActions();

                // From the third failed attempt on, the tablet reveals the correct answer.
                if(_triedAmount > 2)
                {
                    _tablet.SetCorrectAnswer();
                }
            }
            else
            {
                ExecuteVictoryActions();
            }
        }
    }

}

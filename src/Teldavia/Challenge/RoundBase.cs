/*
 * Base for all challenge rounds. It holds the cinematics shown at start, for help, on errors and
 * on victory, plus the count of failed attempts. A subclass runs StartRound, checks the player's
 * work, then calls an error method or ExecuteVictoryActions. ExecuteVictoryActions hands control
 * back to challengeController.OnRoundEnd, which reads Errors into the challenge's star count.
 */
using UnityEngine;

namespace Teldavia.Challenge
{
    [System.Serializable]
    public abstract class RoundBase : TeldaviaBehaviour
    {
        public ChallengeController challengeController;
        public Cinematic onStartRoundCinematic;
        public Cinematic onHelpCinematic;
        public Cinematic onError1Cinematic;
        public Cinematic onError2Cinematic;
        public Cinematic onError3Cinematic;
        public Cinematic onVictoryCinematic;

        /// <summary>
        /// Failed attempts in the current round, reset in StartRound; ChallengeController sums it
        /// through Errors.
        /// </summary>
        protected int _triedAmount = 0;

        public abstract void ValidateRound();

        public int Errors
        {
            get
            {
                return _triedAmount;
            }
        }

        public virtual void StartRound()
        {

            // The start cinematic is optional and is started before the counter is reset.
            if (onStartRoundCinematic != null)
            {
                onStartRoundCinematic.Execute(this, null);
            }
            _triedAmount = 0;
        }

        protected void IncrementeErrorAndExecuteActions()
        {
            _triedAmount++;

            // Error cinematics escalate with the attempt number and fall back to the nearest
            // earlier one that is set. Attempt 2 without onError2Cinematic plays
            // onError1Cinematic; attempt 3 or later tries 3, then 2, then 1. If none is set, only
            // the counter changes.
            switch (_triedAmount)
            {
                case 1:
                    if (onError1Cinematic != null)
                    {
                        onError1Cinematic.Execute(this, null);
                    }

                    break;
                case 2:
                    if (onError2Cinematic != null)
                    {
                        onError2Cinematic.Execute(this, null);
                    }
                    else if (onError1Cinematic != null)
                    {
                        onError1Cinematic.Execute(this, null);
                    }
                    break;
                default:
                    if (onError3Cinematic != null)
                    {
                        onError3Cinematic.Execute(this, null);
                    }
                    else if (onError2Cinematic != null)
                    {
                        onError2Cinematic.Execute(this, null);
                    }else if (onError1Cinematic != null)
                    {
                        onError1Cinematic.Execute(this, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts the error but plays the given cinematic instead of the escalating ones. The
        /// argument must be non-null, since it is executed directly.
        /// </summary>
        protected void IncrementeErrorAndExecuteThisActions(Cinematic cinematic)
        {
            _triedAmount++;
            cinematic.Execute(this, null);
        }

        protected void ExecuteVictoryActions()
        {
            if (onVictoryCinematic != null)
            {
                // With a victory cinematic, OnRoundEnd is passed as that cinematic's callback
                // instead of being called here, and the cinematic runs with the controller as its
                // owner.
                onVictoryCinematic.Execute(this.challengeController, () => challengeController.OnRoundEnd());
            }
            else
            {
                challengeController.OnRoundEnd();
            }
        }
    }
}

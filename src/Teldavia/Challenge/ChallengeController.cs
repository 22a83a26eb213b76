/*
 * Runs one challenge as an ordered list of rounds and scores it. StartChallenge resets the round
 * index, error tally and start time, then starts round 0 and the challenge music. Each round
 * reports back through OnRoundEnd, which adds that round's Errors and starts the next round until
 * the last one leads to EndChallenge. EndChallenge turns the tally into 1 to 3 stars, saves
 * progress and sends analytics, except when the active scene's episode ID is 0. StartChallenge
 * must run first, and rounds needs at least one entry or rounds[0] throws.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Teldavia.Challenge
{
    public class ChallengeController : TeldaviaBehaviour
    {
        [SerializeField]
        private Game _game = Game.Undefined;
        [Range(1, 4)]
        public int challengeID = 1;
        [SerializeField]
        private int _episode;

        public RoundBase[] rounds;

        private int _currentRound;
        private int _errorCount;
        private DateTime _startDate;

        public int Episode
        {
            get
            {
                return _episode;
            }
        }
        public Game Game
        {
            get
            {
                return _game;
            }
        }

        public void StartChallenge()
        {
            _currentRound = 0;
            _errorCount = 0;
            _startDate = DateTime.Now;
            rounds[_currentRound].StartRound();

            Singleton<AudioManager>.Instance.PlayBGM(SFX.TRACK_CHALLENGE);
        }

        public void EndChallenge()
        {
            // With scene episode ID 0, no stars, progress or analytics are recorded. The player
            // gets the 3-star aftermath, and after a delay of 4 a fade whose completion loads the
            // map.
            if (Helper.EpisodeID(SceneManager.GetActiveScene()) == 0)
            {
                PlayerController.instance.PlayAfterMathAnimation(3);
                Singleton<AudioManager>.Instance.PlayBGM(SFX.VIGNETTE_VICTORY);
                Invoke(4f, () =>
                {
                    Singleton<CameraFade>.Instance.FadeIn(() =>
                    {
                        Singleton<SceneLoader>.Instance.LoadMap();
                    }, .5f);
                });
            }
            else
            {

                // Each error costs one star, with a floor of 1. 0 errors gives 3 stars and 1 error
                // gives 2. 5 errors gives 3-5 = -2, clamped to 1.
                int stars = Mathf.Clamp(3 - _errorCount, 1, 3);
                //salvar progresso da fase
                PlayerController.instance.SetConcept(_episode.ToString(), challengeID - 1, stars, _startDate);

                PlayerController.instance.PlayAfterMathAnimation(stars);
                // Whole seconds since StartChallenge, truncated: 95.8 s becomes 95.
                int secondElapsed = (int)(DateTime.Now - _startDate).TotalSeconds;
                Singleton<AnalyticsManager>.Instance.SendEndChallenge(_episode, challengeID, stars, secondElapsed);
                Singleton<AudioManager>.Instance.PlayBGM(SFX.VIGNETTE_VICTORY);

                // Challenge 4, or an episode with only one challenge, ends the episode: the
                // aftermath tablet opens and the episode vignette plays after a delay of 4.
                // Otherwise the game track resumes after a delay of 5.
                if (this.challengeID == 4 || EpisodeManager.instance.JustOneChallenge())
                {
                    Invoke(4, PlayerController.instance.OpenTabletAftermathEpisode);
                    this.Invoke(4, (Singleton<AudioManager>.Instance.PlayBGM), SFX.VIGNETTE_EPISODE);

                    // The end-of-episode event is sent only for challenge 4 of a multi-challenge
                    // episode. Its time is measured since the level loaded, not since this
                    // challenge began.
                    if (challengeID == 4 && !EpisodeManager.instance.JustOneChallenge())
                        Singleton<AnalyticsManager>.Instance.SendEndEpisode(_episode, (int)Time.timeSinceLevelLoad);
                } else
                {
                    this.Invoke(5, (Singleton<AudioManager>.Instance.PlayBGM), SFX.TRACK_GAME);
                }
            }

        }

        public void OnRoundEnd()
        {
            // The finished round's Errors is read before the index advances, so each round is
            // added exactly once.
            _errorCount += rounds[_currentRound].Errors;
            _currentRound++;
            // True once the index passes the last round; for example, 3 rounds end on the third
            // OnRoundEnd.
            if (_currentRound > rounds.Length - 1)
            {
                EndChallenge();
            }
            else
            {
                rounds[_currentRound].StartRound();
            }
        }
    }
}

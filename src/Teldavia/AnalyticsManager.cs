/*
 * Offers a persistent analytics entry point for intro, login, challenge-end and episode-end
 * events. Every send method has an empty body, so callers can invoke them freely and nothing is
 * recorded or sent.
 */
using UnityEngine;

namespace Teldavia
{
    public class AnalyticsManager : PersistentSingleton<AnalyticsManager>
    {
        internal void SendSkipIntro(double totalSeconds)
        {
        }

        internal void SendStartIntro()
        {
        }

        public void SendOfflineLogin()
        {

        }

        public void SendLogin()
        {

        }

        public void SendGuestLogin()
        {

        }

        public void SendLoginError(string message)
        {

        }

        public void SendEndChallenge(int episode, int challengeID, int concept, int totalSec)
        {

        }

        public void SendEndEpisode(int episode, int totalSec)
        {

        }
    }
}

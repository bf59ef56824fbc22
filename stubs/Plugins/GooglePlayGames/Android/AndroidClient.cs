// Stand-in for the Google Play Games plugin's AndroidClient (the device bridge): it signs in at once and prints what it is asked.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.Android
{
    public class AndroidClient : IPlayGamesClient
    {
        private bool m_authenticated;

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in here always succeeds at once with no account, whereas the plugin's device
            // client can fail.
            m_authenticated = true;
            Debug.Log("[play games] Signed in");
            callback(true);
        }

        public bool IsAuthenticated()
        {
            return m_authenticated;
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            Debug.Log("[play games] Score " + score + " to " + leaderboardId);
            callback(m_authenticated);
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            Debug.Log("[play games] Unlock achievement " + achievementId);
            callback(m_authenticated);
        }

        public void RevealAchievement(string achievementId, Action<bool> callback)
        {
            Debug.Log("[play games] Reveal achievement " + achievementId);
            callback(m_authenticated);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[play games] Show achievements screen");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("[play games] Show leaderboards screen");
        }
    }
}

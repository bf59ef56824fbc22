// Stand-in for the Google Play Games plugin's IPlayGamesClient and DummyClient (the editor's client, which never signs in).
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    /// <summary>What PlayGamesPlatform asks of a client.</summary>
    public interface IPlayGamesClient
    {
        /// <summary>
        /// Only the calls PlayGamesPlatform makes here are declared; the plugin's client interface
        /// has more, such as incrementing achievements.
        /// </summary>
        void Authenticate(Action<bool> callback);
        bool IsAuthenticated();
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void UnlockAchievement(string achievementId, Action<bool> callback);
        void RevealAchievement(string achievementId, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI(string leaderboardId);
    }

    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("[play games] DummyClient: sign-in is not available in the editor");
            callback(false);
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            callback(false);
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            callback(false);
        }

        public void RevealAchievement(string achievementId, Action<bool> callback)
        {
            callback(false);
        }

        public void ShowAchievementsUI()
        {
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
        }
    }
}

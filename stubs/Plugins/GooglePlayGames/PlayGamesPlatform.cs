// Stand-in for the Google Play Games plugin's PlayGamesPlatform: Unity's Social platform over a Play Games client.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private class LocalUser : ILocalUser
        {
            private readonly IPlayGamesClient m_client;

            public LocalUser(IPlayGamesClient client)
            {
                m_client = client;
            }

            public bool authenticated
            {
                get { return m_client.IsAuthenticated(); }
            }

            public void Authenticate(Action<bool> callback)
            {
                m_client.Authenticate(callback);
            }
        }

        private readonly IPlayGamesClient m_client;
        private readonly ILocalUser m_localUser;

        private PlayGamesPlatform(IPlayGamesClient client)
        {
            m_client = client;
            m_localUser = new LocalUser(client);
        }

        /// <summary>Makes Social.Active a platform over this build's client.</summary>
        public static PlayGamesPlatform Activate()
        {
            // The plugin's Activate sets and returns one shared instance; this one builds a new
            // platform on every call.
            PlayGamesPlatform platform = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient());
            Social.Active = platform;
            return platform;
        }

        public ILocalUser localUser
        {
            get { return m_localUser; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            m_client.SubmitScore(board, score, callback);
        }

        /// <summary>Play Games achievements are all or nothing: 0 reveals one, 100 unlocks it.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (progress <= 0)
            {
                m_client.RevealAchievement(achievementID, callback);
            }
            else if (progress >= 100)
            {
                m_client.UnlockAchievement(achievementID, callback);
            }
            else
            {
                // Progress between 0 and 100 just fails here, whereas the plugin turns it into
                // steps of an incremental achievement.
                callback(false);
            }
        }

        public void ShowAchievementsUI()
        {
            m_client.ShowAchievementsUI();
        }

        public void ShowLeaderboardUI()
        {
            m_client.ShowLeaderboardUI(null);
        }
    }
}

using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Android;

namespace GooglePlayGames
{
    /// <summary>
    /// Class responsible for instantiating classes related to the Google Play Games
    /// Client.
    /// </summary>
    internal class PlayGamesClientFactory
    {
        /// <summary>
        /// Gets the platform specific Play Games Client.
        /// </summary>
        /// <returns> An IPlayGamesClient that corresponds to the platform this is code
        /// is running on.
        /// </returns>
        internal static IPlayGamesClient GetPlatformPlayGamesClient()
        {
            // The editor has no Android runtime to bridge to, so it gets a placeholder client;
            // every device build gets the Android client.
            if (Application.isEditor)
            {
                return new DummyClient();
            }
            else
            {
                return new AndroidClient();
            }
        }
    }
}

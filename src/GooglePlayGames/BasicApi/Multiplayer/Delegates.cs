namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Delegate for match-related updates sent from the real-time server.
    /// </summary>
    /// <param name="match">The state of the relevant match.</param>
    /// <param name="shouldAutoLaunch">If true, the game should automatically launch a match if the user takes no further action.</param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}

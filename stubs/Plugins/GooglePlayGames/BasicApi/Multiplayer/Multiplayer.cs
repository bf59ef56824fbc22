// Stand-in for the Google Play Games plugin's Invitation and TurnBasedMatch, which the game only names in delegates.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}

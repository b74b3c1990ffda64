/*
 * Declares leaderboard options numbered from one: public or social collection, top-score or
 * player-centered start, and daily, weekly or all-time span.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2,
    }

    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2,
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }
}

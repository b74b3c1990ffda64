namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Only the first value is explicit, so members must keep this order.
    /// </summary>
    public enum MilestoneState
    {
        NotStarted = 1, // must be 1 for Native call
        NotCompleted, // must be 2 for Native call
        CompletedNotClaimed, // must be 3 for Native call
        Claimed // must be 4 for Native call
    }
}

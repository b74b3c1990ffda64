/*
 * Lists quest lifecycle states, numbered one to six from upcoming through failed.
 */
namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestState
    {
        Upcoming = 1,
        Open = 2,
        Accepted = 3,
        Completed = 4,
        Expired = 5,
        Failed = 6
    }
}

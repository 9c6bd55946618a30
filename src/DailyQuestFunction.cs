/// <summary>
/// What a daily quest counts (TableDailyQuest). DailyQuestCount rows reward finishing that many
/// daily quests; the other values name the tasks of the quests themselves.
/// </summary>
public enum DailyQuestFunction
{
    None = 0,
    DailyQuestCount = 1,
}

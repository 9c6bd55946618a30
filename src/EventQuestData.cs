using Creatures;

/// <summary>
/// One event quest's progress: the event sequence the reward request names, the tier's table number
/// and the value reached (-1 when the quest has ended).
/// </summary>
public class EventQuestData : DataStructBase
{
    public int eventSeq;
    public int tier;
    public int value;

    public EventQuestData(creatures.Response.Achievement data)
    {
        eventSeq = data.func_no;
        tier = data.tier;
        value = data.value;
    }
}

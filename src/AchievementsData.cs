using Creatures;

/// <summary>
/// One achievement's progress: its function, its current tier's table number and the value reached
/// (-1 when the achievement is finished).
/// </summary>
public class AchievementsData : DataStructBase
{
    public int funcNo;
    public int tableNo;
    public int value;

    public AchievementsData(creatures.Response.Achievement data)
    {
        funcNo = data.func_no;
        tableNo = data.tier;
        value = data.value;
    }
}

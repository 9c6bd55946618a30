/// <summary>
/// One PvP hot-time event as the client keeps it (StorageDungeon.pvpHotTimeEventList).
/// </summary>
public class PvPHotTimeEvent
{
    public int ladderBonus;
    public int goldBonus;
    public int cpBonus;
    public int bpBonus;
    public int startTime;
    public int endTime;
    public bool isActive;
}

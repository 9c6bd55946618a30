/// <summary>
/// One hot-time or active event region as the client keeps it (StorageDungeon); bonuses are
/// percentages, a region index of 0 applies to every region.
/// </summary>
public class EventRegion
{
    public int regionIndex;
    public int apBonus;
    public int expBonus;
    public int goldBonus;
    public int dropBonus;
    public int crystalBonus;
    public long startTime;
    public long endTime;
}

namespace Creatures
{
    /// <summary>
    /// A hot-time or region event with its bonuses in percent; regionIndex 0 means every region.
    /// </summary>
    public struct EventRegion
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
}

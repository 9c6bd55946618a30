using System.Collections.Generic;

namespace Creatures
{
    /// <summary>
    /// The dungeon being played or about to be, how the last one ended, and the events running.
    /// </summary>
    public class StorageDungeon : GSingleton<StorageDungeon>
    {
        public ViewNo lastViewNo = ViewNo.None;
        public DungeonResultState dungeonResultState = DungeonResultState.None;
        public DungeonProcessorType dungeonProcessorType = DungeonProcessorType.None;

        public int currentRegionNo;
        public int currentDungeonNo;
        public List<int> currentAreaList = new List<int>();

        public List<EventRegion> hotTimeEventList = new List<EventRegion>();
        public List<EventRegion> activeEventRegionList = new List<EventRegion>();
        public List<PvPHotTimeEvent> pvpHotTimeEventList = new List<PvPHotTimeEvent>();

        /// <summary>
        /// Whether a dungeon left unfinished was saved to continue.
        /// </summary>
        public bool IsHaveSaveData()
        {
            return GSingleton<GameSaveDataForProcess>.instance.IsExist();
        }
    }
}

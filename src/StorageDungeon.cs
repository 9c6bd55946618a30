using System.Collections.Generic;
using Creatures;

/// <summary>
/// The dungeon the player is about to enter or has just played: world, region and dungeon numbers,
/// its areas and drops from the entry reply, the processor that runs it, the friend helper, raid
/// boss state, bought buffs, the event and hot-time regions and where to go after the result.
/// </summary>
public class StorageDungeon : GSingleton<StorageDungeon>
{
    public DungeonProcessorType dungeonProcessorType = DungeonProcessorType.None;
    public DungeonResultState dungeonResultState = DungeonResultState.None;

    public int currentWorldNo;
    public int currentRegionNo;
    public int currentDungeonNo;
    public List<int> currentAreaList = new List<int>();
    public List<int> droppedCreatureList = new List<int>();
    public List<int> droppedItemList = new List<int>();
    public List<int> waveTableIndexList = new List<int>();

    public CreatureData friendCreature;
    public List<int> userBuffList = new List<int>();

    public long currentRaidId;
    public int currentRaidTableNo;
    public int raidBossLevel;
    public long raidBossHp;
    public int raidTotalDamage;
    public int lastAttackTableNo;

    public List<EventRegion> hotTimeEventList = new List<EventRegion>();
    public List<EventRegion> activeEventRegionList = new List<EventRegion>();
    public List<PvPHotTimeEvent> pvpHotTimeEventList = new List<PvPHotTimeEvent>();
    public bool isPvpEvent;

    public RegionType lastRegion = RegionType.None;
    public RegionSimpleInfo lastRegionSimpleInfo;
    public ViewNo lastViewNo = ViewNo.None;
    public int lastPlayChallengeTowerNo = -1;
    public bool isOpenPostDungeonDialog;
    public bool isBattleFail;

    /// <summary>
    /// True while a story dungeon left unfinished is saved on the device.
    /// </summary>
    public bool IsHaveSaveData()
    {
        return new GameSaveDataForProcess().IsExist();
    }

    public void SetCurrentDungeonData(int regionNo, int dungeonNo, List<int> areaList, List<int> droppedCreatures, List<int> droppedItems)
    {
        currentRegionNo = regionNo;
        currentDungeonNo = dungeonNo;
        currentAreaList = new List<int>(areaList);
        droppedCreatureList = new List<int>(droppedCreatures);
        droppedItemList = new List<int>(droppedItems);
    }

    /// <summary>
    /// Stores the raid and its boss state, and makes the raid's region and its start dungeon the
    /// current ones.
    /// </summary>
    public void SetRaidDataWithSetDungeonData(long raidId, int raidTableNo, int bossLevel, long bossHp)
    {
        currentRaidId = raidId;
        currentRaidTableNo = raidTableNo;
        raidBossLevel = bossLevel;
        raidBossHp = bossHp;

        currentRegionNo = TableRaidList.GetRaidRegionNo(raidTableNo);
        currentDungeonNo = TableRegion.GetStartDungeonNo(currentRegionNo);
        currentAreaList = TableDungeon.ComposeRandomArea(currentDungeonNo);
    }

    /// <summary>
    /// True when an event is active on the region (region 0 stands for all regions).
    /// </summary>
    public bool IsActiveEventRegion(int regionNo)
    {
        foreach (EventRegion eventRegion in activeEventRegionList)
        {
            if (eventRegion.regionIndex == regionNo)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The sum of one bonus kind over the active events of the region and those of all regions.
    /// </summary>
    public int GetTotalBonusByType(EventBonusType type, int regionNo)
    {
        int total = 0;
        foreach (EventRegion eventRegion in activeEventRegionList)
        {
            if (eventRegion.regionIndex != regionNo && eventRegion.regionIndex != 0)
                continue;

            switch (type)
            {
                case EventBonusType.ApBonus: total += eventRegion.apBonus; break;
                case EventBonusType.ExpBonus: total += eventRegion.expBonus; break;
                case EventBonusType.GoldBonus: total += eventRegion.goldBonus; break;
                case EventBonusType.DropBonus: total += eventRegion.dropBonus; break;
                case EventBonusType.CrystalBonus: total += eventRegion.crystalBonus; break;
            }
        }
        return total;
    }
}

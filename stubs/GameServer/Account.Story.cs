// Stand-in for the game's servers: a player's story progress, stars, the dungeon being played and the friends who help.
using System;
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// What ENTER_DUNGEON drew for the run, kept until CLEAR_DUNGEON or an abandon.
        /// </summary>
        public class PlayingDungeon
        {
            public int dungeonNo;
            public int regionNo;
            public List<int> areas;
            public List<int> droppedCreatures;
            public List<int> droppedItems = new List<int>();
            /// <summary>The buffs bought for the run (shop products of the dungeon's dungeonBuffList).</summary>
            public List<int> buffs = new List<int>();
        }

        /// <summary>
        /// No table gives these: the chance in percent that an area drops one of its creatures, the
        /// rank exp per action point spent (with the 400 exp of each rank in 104_UserRank, a rank
        /// every four clears of a 5-AP dungeon), the creature exp per dungeon level, and the
        /// hard-mode tokens, hell-mode crystals and advent points per action point spent.
        /// </summary>
        public const int DropChancePercent = 30;
        public const int UserExpPerActionPoint = 20;
        public const int CreatureExpPerDungeonLevel = 20;
        public const int ModeGoodsPerActionPoint = 1;

        /// <summary>
        /// The last dungeon cleared in each story mode (Normal, Hard, Hell); none before the first.
        /// </summary>
        public readonly Dictionary<RegionType, int> storyProgress = new Dictionary<RegionType, int>();
        /// <summary>
        /// The most stars won in each dungeon.
        /// </summary>
        public readonly Dictionary<int, int> dungeonStars = new Dictionary<int, int>();
        /// <summary>
        /// The next 195_StarReward row of each star function (-1 once all are claimed); a function
        /// not yet claimed from is at its first row.
        /// </summary>
        public readonly Dictionary<int, int> starRewardTiers = new Dictionary<int, int>();
        public PlayingDungeon playingDungeon;
        /// <summary>
        /// When each friend (friendIds) was last hired to lend their leader in battle.
        /// </summary>
        public readonly Dictionary<int, DateTime> helperHireTimes = new Dictionary<int, DateTime>();

        public static TableRow DungeonRow(int dungeonNo)
        {
            return TableFile.Get("201_Dungeon").Find(dungeonNo);
        }

        public static TableRow RegionRow(int regionNo)
        {
            return TableFile.Get("202_Region").Find(regionNo);
        }

        public static int InitData(string column)
        {
            return TableFile.Get("101_InitData").rows[0].Int(column);
        }

        public static int InitCost(string column)
        {
            return TableFile.Get("102_InitCost").rows[0].Int(column);
        }

        /// <summary>
        /// A region holds dungeonCount dungeons numbered on from its startDungeonNo.
        /// </summary>
        public static bool IsInRegion(int dungeonNo, int regionNo)
        {
            TableRow region = RegionRow(regionNo);
            return region != null && region.Int("startDungeonNo") <= dungeonNo && dungeonNo < region.Int("startDungeonNo") + region.Int("dungeonCount");
        }

        /// <summary>
        /// The first dungeon of a story mode, opened before any clear.
        /// </summary>
        public static int StartDungeonNo(RegionType mode)
        {
            switch (mode)
            {
                case RegionType.Hard: return InitData("startHardModeDungeonNo");
                case RegionType.Hell: return InitData("startHellModeDungeonNo");
            }
            return RegionRow(InitData("startRegion")).Int("startDungeonNo");
        }

        public static bool IsStoryMode(RegionType type)
        {
            return type == RegionType.Normal || type == RegionType.Hard || type == RegionType.Hell;
        }

        public int Progress(RegionType mode)
        {
            int dungeonNo;
            return storyProgress.TryGetValue(mode, out dungeonNo) ? dungeonNo : 0;
        }

        /// <summary>
        /// The furthest dungeon of a story mode open to play (the client's progress index): the
        /// mode's first, or the one after the last clear.
        /// </summary>
        public int OpenProgress(RegionType mode)
        {
            int progress = Progress(mode);
            return progress == 0 ? StartDungeonNo(mode) : progress + 1;
        }

        /// <summary>
        /// A story dungeon is open once cleared or when it follows the last clear of its mode; other
        /// dungeons are always open. Each needs its dungeonOpenRank.
        /// </summary>
        public bool IsDungeonOpen(int dungeonNo, RegionType type)
        {
            if (rank < DungeonRow(dungeonNo).Int("dungeonOpenRank"))
                return false;
            if (!IsStoryMode(type))
                return true;
            int progress = Progress(type);
            return dungeonNo <= progress || dungeonNo == (progress == 0 ? StartDungeonNo(type) : progress + 1);
        }

        /// <summary>
        /// The areas of one run: areaCount - 1 drawn from areaNoList, then a boss area from
        /// lastAreaNoList (as the client's TableDungeon.ComposeRandomArea draws them).
        /// </summary>
        public static List<int> ComposeAreas(int dungeonNo)
        {
            TableRow dungeon = DungeonRow(dungeonNo);
            List<int> normalAreas = dungeon.Ints("areaNoList");
            List<int> bossAreas = dungeon.Ints("lastAreaNoList");
            var areas = new List<int>();
            for (int i = 1; i < dungeon.Int("areaCount") && 0 < normalAreas.Count; i++)
                areas.Add(normalAreas[random.Next(normalAreas.Count)]);
            if (0 < bossAreas.Count)
                areas.Add(bossAreas[random.Next(bossAreas.Count)]);
            return areas;
        }

        /// <summary>
        /// Each area drops one of its creatureDropList creatures at DropChancePercent.
        /// </summary>
        public static List<int> DrawDrops(List<int> areas)
        {
            var drops = new List<int>();
            foreach (int areaNo in areas)
            {
                List<int> dropList = TableFile.Get("204_Area").Find(areaNo).Ints("creatureDropList");
                if (0 < dropList.Count && random.Next(100) < DropChancePercent)
                    drops.Add(dropList[random.Next(dropList.Count)]);
            }
            return drops;
        }

        /// <summary>
        /// The stars won in the dungeons of a world's regions (regionCount regions numbered on from
        /// startRegionNo).
        /// </summary>
        public int WorldStars(TableRow world)
        {
            int stars = 0;
            foreach (KeyValuePair<int, int> dungeon in dungeonStars)
                for (int region = world.Int("startRegionNo"); region < world.Int("startRegionNo") + world.Int("regionCount"); region++)
                    if (IsInRegion(dungeon.Key, region))
                        stars += dungeon.Value;
            return stars;
        }

        /// <summary>
        /// One entry per star function from 1 to the highest of 195_StarReward (the client indexes
        /// them by function - 1): its next reward row and the stars of the world that gains it.
        /// </summary>
        public List<Response.Achievement> StarProgress()
        {
            List<TableRow> starRewards = TableFile.Get("195_StarReward").rows;
            int lastFunction = 0;
            foreach (TableRow row in starRewards)
                lastFunction = Math.Max(lastFunction, row.Int("questFunction"));

            var progress = new List<Response.Achievement>();
            for (int function = 1; function <= lastFunction; function++)
            {
                var entry = new Response.Achievement();
                entry.func_no = function;
                entry.tier = StarRewardTier(function);
                TableRow world = StarWorld(function);
                entry.value = world == null ? 0 : WorldStars(world);
                progress.Add(entry);
            }
            return progress;
        }

        public int StarRewardTier(int function)
        {
            int tier;
            if (starRewardTiers.TryGetValue(function, out tier))
                return tier;
            TableRow first = TableFile.Get("195_StarReward").rows.Find(row => row.Int("questFunction") == function);
            return first == null ? -1 : first.no;
        }

        /// <summary>
        /// The first world whose gainStarRewardNo belongs to the star function.
        /// </summary>
        public static TableRow StarWorld(int function)
        {
            return TableFile.Get("203_World").rows.Find(world =>
                TableFile.Get("195_StarReward").Find(world.Int("gainStarRewardNo")) != null &&
                TableFile.Get("195_StarReward").Find(world.Int("gainStarRewardNo")).Int("questFunction") == function);
        }

        /// <summary>
        /// Seconds since the friend was last hired, up to the hire cooldown (friendAccompanyCooldown),
        /// which means free to hire.
        /// </summary>
        public int HelperRentSeconds(int friendUserId)
        {
            int cooldown = InitData("friendAccompanyCooldown");
            DateTime hired;
            if (!helperHireTimes.TryGetValue(friendUserId, out hired))
                return cooldown;
            return (int)Math.Min(cooldown, (DateTime.UtcNow - hired).TotalSeconds);
        }
    }
}

// Stand-in for the game's servers: one raid of a guild (a 510_RaidList row): key creature donations, the boss battle, its records.
using System;
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    /// <summary>
    /// Summoning until Guild.RaidDonationsToSummon key creatures are donated, then Battle until
    /// the boss falls or raidTimeLimit runs out; either way the raid goes into its history (the
    /// records GET_RAID_RECORD pages through) and a new one of the same row starts Summoning, one
    /// boss level higher after a kill.
    /// </summary>
    public class Raid
    {
        static long _lastRaidId;

        public readonly Guild guild;
        public readonly int raidDataId;
        public Response.RaidInfo info;
        /// <summary>
        /// Finished raids, newest first.
        /// </summary>
        public readonly List<Response.RaidInfo> history = new List<Response.RaidInfo>();
        /// <summary>
        /// Members between TRY_RAID and END_TRYING_RAID.
        /// </summary>
        public readonly HashSet<int> tryingUserIds = new HashSet<int>();
        DateTime _endTime;

        public Raid(Guild guild, int raidDataId)
        {
            this.guild = guild;
            this.raidDataId = raidDataId;
            Start(1);
        }

        /// <summary>
        /// Weeks since 1970, the period of the raid rankings.
        /// </summary>
        public static int week
        {
            get { return (int)((DateTime.UtcNow - DateTime.UnixEpoch).TotalDays / 7); }
        }

        TableRow raidRow
        {
            get { return TableFile.Get("510_RaidList").Find(raidDataId); }
        }

        public int keyCreatureDataId
        {
            get { return raidRow.Int("keyCreatureNo"); }
        }

        public int requiredBattlePoint
        {
            get { return raidRow.Int("requireBp"); }
        }

        public int gemAttackId
        {
            get { return raidRow.Int("gemAttackIndex"); }
        }

        void Start(int bossLevel)
        {
            info = new Response.RaidInfo();
            info.raid_id = System.Threading.Interlocked.Increment(ref _lastRaidId);
            info.raid_data_id = raidDataId;
            info.boss_level = bossLevel;
            info.state = Response.RaidInfo.RaidState.Summoning;
            info.donator_nickname = new List<string>();
            info.members = new List<Response.RaidMemberInfo>();
            // The boss is the first creature of the last area of the raid region's dungeon.
            int dungeonNo = Account.RegionRow(raidRow.Int("raidRegionNo")).Int("startDungeonNo");
            int areaNo = Account.DungeonRow(dungeonNo).Int("lastAreaNoList");
            info.boss_data_id = TableFile.Get("204_Area").Find(areaNo).Int("creatureNoList");
        }

        /// <summary>
        /// The boss's health at its level, by the creature table's formula (base plus growth per
        /// level above 1).
        /// </summary>
        public int bossMaxHp
        {
            get
            {
                TableRow boss = Account.CreatureRow(info.boss_data_id);
                return boss.Int("baseHp") + boss.Int("increaseHp") * (info.boss_level - 1);
            }
        }

        string bossName
        {
            get { return Account.CreatureRow(info.boss_data_id).Text("name"); }
        }

        public void Summon()
        {
            info.state = Response.RaidInfo.RaidState.Battle;
            info.boss_hp = bossMaxHp;
            _endTime = DateTime.UtcNow.AddSeconds(raidRow.Int("raidTimeLimit"));
            guild.Log(LogRemainType.GuildRaidLog, MessageParsingType.SummonedComplete, bossName);
        }

        /// <summary>
        /// Ends a battle whose time ran out, and brings the counters the client shows up to date.
        /// </summary>
        public Response.RaidInfo Refresh()
        {
            if (info.state == Response.RaidInfo.RaidState.Battle && DateTime.UtcNow >= _endTime) Finish(false);
            info.remain_time = info.state == Response.RaidInfo.RaidState.Battle ? (long)(_endTime - DateTime.UtcNow).TotalSeconds : 0;
            info.trying_raid_user_count = tryingUserIds.Count;
            // The raids run by the week (Raid.week).
            info.limited_start_time = (long)week * 7 * 86400;
            info.limited_end_time = info.limited_start_time + 7 * 86400;
            info.history_size = history.Count;
            return info;
        }

        public void Finish(bool isBossDefeated)
        {
            info.state = Response.RaidInfo.RaidState.CalculatingReward;
            history.Insert(0, info);
            tryingUserIds.Clear();
            guild.Log(LogRemainType.GuildRaidLog, isBossDefeated ? MessageParsingType.SuccessRaid : MessageParsingType.FailRaid, bossName);
            Start(isBossDefeated ? info.boss_level + 1 : info.boss_level);
        }

        public Response.RaidMemberInfo Member(Account account)
        {
            Response.RaidMemberInfo member = info.members.Find(raidMember => raidMember.user_id == account.userId);
            if (member != null) return member;
            member = new Response.RaidMemberInfo();
            member.user_id = account.userId;
            member.nickname = account.nickname;
            member.rank = account.rank;
            member.leader_creature_data_id = account.leaderCreatureDataId;
            member.guild_member_level = (int)guild.members[account.userId];
            info.members.Add(member);
            return member;
        }
    }
}

/*
 * Wraps one raid entry from the server and exposes its fields as properties. Values such as
 * region, dungeon, required BP and creature name are looked up in tables from the raid and boss
 * table IDs. The constructor copies a few fields out of the response and computes a local end
 * time. Most other properties read or write straight through to the held response object, so local
 * edits to donation count, boss HP or state are seen by anything else reading that object.
 * RaidView builds a fresh instance for each raid in a GET_RAIDS reply.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using creatures;

namespace Creatures
{
    public class RaidData : DataStructBase
    {
        /// <summary>
        /// Kept public, and the setters below modify this object in place rather than a copy of its
        /// fields.
        /// </summary>
        public Response.RaidInfo _raidInfo;

        private DateTime _endTime;

        private int _creatureTableID = -1;

        public int _tryingUserCount = -1;
        private List<string> _supportNameList = new List<string>();

        private int _remainLevelDownCount = -1;

        /// <summary>
        /// The constructor always overwrites the -1 field defaults. End time is anchored to the
        /// local clock at construction: remain_time 3600 gives a moment one hour after this object
        /// is built, not one hour after the server sent it.
        /// </summary>
        public RaidData(Response.RaidInfo raidinfo)
        {
            this._raidInfo = raidinfo;
            _creatureTableID = raidinfo.boss_data_id;
            _endTime = DateTime.Now.AddSeconds(raidinfo.remain_time);
            this._tryingUserCount = raidinfo.trying_raid_user_count;
            _supportNameList = raidinfo.donator_nickname;

            _remainLevelDownCount = raidinfo.remain_level_down_count;
        }

        #region 지역 정보
        /// <summary>
        /// A chain of table lookups: raid table ID, then its region number, then that region's
        /// start dungeon, then that dungeon's area at order 0.
        /// </summary>
        public int regionTableIndex
        {
            get { return TableRaidList.GetRaidRegionNo(raidTableID); }
        }
        public int dungeonTableIndex
        {
            get { return TableRegion.GetStartDungeonNo(regionTableIndex); }
        }
        public int areaTableIndex
        {
            get { return TableDungeon.GetAreaNoByOrder(dungeonTableIndex, 0); }
        }
        #endregion

        #region 공통정보
        public long id
        {
            get { return _raidInfo.raid_id; }
        }
        public int raidTableID
        {
            get { return _raidInfo.raid_data_id; }
        }
        /// <summary>
        /// Returns the value cached in the constructor, so later changes to _raidInfo.boss_data_id
        /// are not reflected here.
        /// </summary>
        public int creatureTableID
        {
            get { return _creatureTableID; }
        }
        public RaidType type
        {
            get { return TableRaidList.GetType(raidTableID); }
        }
        public int creatureLevel
        {
            get { return _raidInfo.boss_level; }
        }
        public string creatureName
        {
            get { return TableCreature.GetName(_creatureTableID); }
        }
        public int donatedCount
        {
            get { return _raidInfo.donation_count; }
            set { _raidInfo.donation_count = value; }
        }
        public int bossCurrentHP
        {
            get { return _raidInfo.boss_hp; }
            set { _raidInfo.boss_hp = value; }
        }
        public int costBP
        {
            get { return TableRaidList.GetRequireBp(raidTableID); }
        }
        public int historySize
        {
            get { return _raidInfo.history_size; }
            set { _raidInfo.history_size = value; }
        }
        public long limitedRemainTime
        {
            get { return _raidInfo.limited_remain_time; }
        }
        public DateTime endTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
        public int raidPoint
        {
            get { return _raidInfo.raid_point; }
            set { _raidInfo.raid_point = value; }
        }

        public Response.RaidInfo.RaidState state
        {
            get { return _raidInfo.state; }
            set { _raidInfo.state = value;}
        }

        #endregion

        public int keyCreatureTableID
        {
            get { return TableRaidList.GetKeyCreatureNo(raidTableID); }
        }
        public int rewardCreatureNo
        {
            get { return TableRaidList.GetPointExchangeCreatureNo(raidTableID); }
        }

        public List<string> supportNameList
        {
            get { return _supportNameList; }
            set { _supportNameList = value; }
        }
        public int remainLevelDownCount
        {
            get { return _remainLevelDownCount; }
            set { _remainLevelDownCount = value; }
        }
    }
}

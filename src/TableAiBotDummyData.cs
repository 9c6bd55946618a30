/*
 * Parses one row of the AI bot dummy sheet into matching targets (rank, MMR, ladder score, league)
 * and up to four creatures. Each creature slot takes four consecutive columns, and each cell is
 * added to its own list unless it is the text "-1". The properties expose the lists directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// AI 더미 데이터 way 데이터.
    /// </summary>
    public class TableAiBotDummyData
    {
        #region protected field
        protected int _no;                    // 일련번호
        protected int _rank;                  // 걸맞은 랭크
        protected int _mMR;                   // 걸맞은 MMR
        protected int _ladderScore;               // 걸맞은 래더점수
        protected int _leagueNo;              // 걸맞은 리그
        /// <summary>
        /// Four lists filled in slot order: creature numbers, levels, skill levels and upgrade
        /// tiers. Because each cell is filtered separately, the lists line up only when each slot's
        /// four cells are all set or all "-1".
        /// </summary>
        protected List<int> _creatureNoList = new List<int>();
        protected List<int> _creatureLevelList = new List<int>();
        protected List<int> _creatureSkillLevelList = new List<int>();
        protected List<int> _creatureUpgradeTierList = new List<int>();
        #endregion

        #region constructor & destructor
        /// <summary>
        /// constructor
        /// </summary>
        public TableAiBotDummyData(string[] splitData)
        {
            // Columns 0 to 4 are read without a "-1" check. The row needs at least 21 columns, or
            // indexing throws IndexOutOfRangeException.
            _no = Convert.ToInt32(splitData[0]);
            _rank = Convert.ToInt32(splitData[1]);
            _mMR = Convert.ToInt32(splitData[2]);
            _ladderScore = Convert.ToInt32(splitData[3]);
            _leagueNo = Convert.ToInt32(splitData[4]);
            //보유 크리쳐 No1
            if (splitData[5] != "-1")
            {
                // Slot n starts at column 5 + 4 * (n - 1). For example, slot 1 uses columns 5 to 8
                // and slot 4 uses columns 17 to 20, in the order number, level, skill level,
                // upgrade tier.
                _creatureNoList.Add(Convert.ToInt32(splitData[5]));
            }
            //보유 크리쳐 레벨1
            if (splitData[6] != "-1")
            {
                _creatureLevelList.Add(Convert.ToInt32(splitData[6]));
            }
            //보유 크리쳐 스킬레벨1
            if (splitData[7] != "-1")
            {
                _creatureSkillLevelList.Add(Convert.ToInt32(splitData[7]));
            }
            //보유 크리쳐 승급단계1
            if (splitData[8] != "-1")
            {
                _creatureUpgradeTierList.Add(Convert.ToInt32(splitData[8]));
            }

            //보유 크리쳐 No2
            if (splitData[9] != "-1")
            {
                // Slot 2, columns 9 to 12. Filled slots are appended after slot 1's entries, so an
                // empty slot 1 shifts slot 2 to position 0.
                _creatureNoList.Add(Convert.ToInt32(splitData[9]));
            }
            //보유 크리쳐 레벨2
            if (splitData[10] != "-1")
            {
                _creatureLevelList.Add(Convert.ToInt32(splitData[10]));
            }
            //보유 크리쳐 스킬레벨2
            if (splitData[11] != "-1")
            {
                _creatureSkillLevelList.Add(Convert.ToInt32(splitData[11]));
            }
            //보유 크리쳐 승급단계2
            if (splitData[12] != "-1")
            {
                _creatureUpgradeTierList.Add(Convert.ToInt32(splitData[12]));
            }

            //보유 크리쳐 No3
            if (splitData[13] != "-1")
            {
                _creatureNoList.Add(Convert.ToInt32(splitData[13]));
            }
            //보유 크리쳐 레벨3
            if (splitData[14] != "-1")
            {
                _creatureLevelList.Add(Convert.ToInt32(splitData[14]));
            }
            //보유 크리쳐 스킬레벨3
            if (splitData[15] != "-1")
            {
                _creatureSkillLevelList.Add(Convert.ToInt32(splitData[15]));
            }
            //보유 크리쳐 승급단계3
            if (splitData[16] != "-1")
            {
                _creatureUpgradeTierList.Add(Convert.ToInt32(splitData[16]));
            }

            //보유 크리쳐 No4
            if (splitData[17] != "-1")
            {
                _creatureNoList.Add(Convert.ToInt32(splitData[17]));
            }
            //보유 크리쳐 레벨4
            if (splitData[18] != "-1")
            {
                _creatureLevelList.Add(Convert.ToInt32(splitData[18]));
            }
            //보유 크리쳐 스킬레벨4
            if (splitData[19] != "-1")
            {
                _creatureSkillLevelList.Add(Convert.ToInt32(splitData[19]));
            }
            //보유 크리쳐 승급단계4
            if (splitData[20] != "-1")
            {
                _creatureUpgradeTierList.Add(Convert.ToInt32(splitData[20]));
            }
        }
        #endregion

        #region public property
        public int no { get { return _no; } }
        public int rank { get { return _rank; } }
        public int mMR { get { return _mMR; } }
        public int ladderScore { get { return _ladderScore; } }
        public int leagueNo { get { return _leagueNo; } }
        /// <summary>
        /// Returns the live lists, so any changes made by a caller persist in this row.
        /// </summary>
        public List<int> creatureNoList { get { return _creatureNoList; } }
        public List<int> creatureLevelList { get { return _creatureLevelList; } }
        public List<int> creatureSkillLevelList { get { return _creatureSkillLevelList; } }
        public List<int> creatureUpgradeTierList { get { return _creatureUpgradeTierList; } }
        #endregion
    }
}

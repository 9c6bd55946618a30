/*
 * Holds one creature's battle stats by pairing a CreatureData record with three buff sources and a
 * defense bonus. Derived values such as maxHP, attack, defense and criticalChance are summed again
 * on every read, so buff changes show at once. One of the two Init methods has to run first: it
 * picks where the CreatureData comes from by creature type and dungeon mode, sets current hp,
 * caches base attack, defense and critical chance, and fills the four-slot tile footprint.
 * ApplyCreatureLevel recomputes the cached bases after level or item changes, while current hp is
 * kept apart through SetHp and GetHp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Creatures
{
	/// <summary>
	/// 크리쳐의 고유값이나 레벨, 스킬 레벨 등에 따라 능력치 등이 변하거나 하지 않는 값을 보관
	/// </summary>
	[Serializable]
	public class CreatureGameData : MonoBehaviour
	{
	    /// <summary>
	    /// Current hp, kept apart from maxHP and not clamped to it.
	    /// </summary>
	    int _hp;
	    /// <summary>
	    /// Cached base stats; baseMaxHp, baseAttack and baseDefense treat 0 as not yet computed and
	    /// fill themselves on first read.
	    /// </summary>
	    int _baseMaxHp;
	    int _baseAttack;
	    int _baseDefense;
	    int _baseCriticalChance;
	    int _itemAttack;
	    int _itemDefense;
	    int _itemHp;
	    float _itemCriticalChanceRatio;
	    /// <summary>
	    /// Source record for most forwarding properties below; those getters dereference it
	    /// directly, so they throw until an Init method has set it.
	    /// </summary>
	    CreatureData _creaturedata;
	    /// <summary>
	    /// Flat defense bonus added in defense, set from outside through recoverIncreaseDefense.
	    /// </summary>
	    int _recoverIncreaseDefense;
	    /// <summary>
	    /// The three buff objects are created once and handed out by reference, so callers change
	    /// buffs in place and the stat getters pick the change up on the next read.
	    /// </summary>
	    BuffData _buffDataLeader = new BuffData();
	    BuffData _buffDataGuild = new BuffData();
	    BuffData _buffData = new BuffData();
	    TeamEnum _team = TeamEnum.None;
	    CreatureType _creatureType = CreatureType.None;
	    /// <summary>
	    /// Tiles the creature covers: four copies of one tile for a normal creature, a 2x2 block
	    /// for big bosses.
	    /// </summary>
	    int[] _tileIndexArray = new int[4];
	    /// <summary>
	    /// Per-direction counts indexed by AttackDir and read through GetAttackDirCount; the getter
	    /// hands out the array itself, so its elements can be changed through it.
	    /// </summary>
	    int[] _attackDirArray = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
	    int _baseTileId = -1;
	    Formation _formation = Formation.None;
	    bool _isOppositeElemental = false;

	    #region GetSet

	    public List<ItemData> itemDataList
	    {
	        get
	        {
	            // Returns a fresh empty list when no record is set, so callers can iterate without
	            // a null check; anything added to that list is not kept.
	            if (_creaturedata == null)
	                return new List<ItemData>();
	            else
	                return _creaturedata.itemDataList;
	        }
	    }


	    public CreatureData creaturedata
	    {
	        get
	        {
	            return _creaturedata;
	        }
	        set
	        {
	            _creaturedata = value;
	        }
	    }

	    public BuffData buffDataLeader
	    {
	        get
	        {
	            return _buffDataLeader;
	        }
	    }
	    public BuffData buffDataGuild
	    {
	        get
	        {
	            return _buffDataGuild;
	        }
	    }
	    public BuffData buffData
	    {
	        get
	        {
	            return _buffData;
	        }
	    }

	    public int creatureId
	    {
	        get
	        {
	            return _creaturedata.creatureId;
	        }
	    }
	    public int tableIndex
	    {
	        get
	        {
	            return _creaturedata.tableIndex;
	        }
	    }
	    public string creatureName
	    {
	        get
	        {
	            return _creaturedata.creatureName;
	        }
	    }

	    public int level
	    {
	        get
	        {
	            return _creaturedata.level;
	        }
	        set
	        {
	            _creaturedata.level = value;
	        }
	    }

	    public int exp
	    {
	        get
	        {
	            return _creaturedata.curLevelExp;
	        }
	        set
	        {
	            _creaturedata.curLevelExp = value;
	        }
	    }

	    public int skillLevel
	    {
	        get
	        {
	            return _creaturedata.skillLevel;
	        }
	        set
	        {
	            _creaturedata.skillLevel = value;
	        }
	    }

	    public int skillUpgradeLevel
	    {
	        get
	        {
	            return _creaturedata.skillUpgradeLevel;
	        }
	        set
	        {
	            _creaturedata.skillUpgradeLevel = value;
	        }
	    }

	    public int reinforceLevel
	    {
	        get
	        {
	            return _creaturedata.upgradePlus;
	        }
	        set
	        {
	            _creaturedata.upgradePlus = value;
	        }
	    }

	    public int transcendenceLevel
	    {
	        get
	        {
	            return _creaturedata.transLevel;
	        }
	    }

	    /// <summary>
	    /// UserBonus 등 레벨, 각성, 진화, 파밍으로 상승시킬 수 있는 능력치를 제외한 공격력
	    /// </summary>
	    public int baseAttack
	    {
	        get
	        {
	            // A stored 0 means not computed yet, so a creature whose real base attack is 0
	            // recomputes it on each read; baseDefense and baseMaxHp work the same way.
	            if (_baseAttack == 0)
	                _baseAttack = Util.GameContents.GetCreatureBaseAttack(_creaturedata);
	            return _baseAttack;
	        }
	    }
	    /// <summary>
	    /// UserBonus 등 레벨, 각성, 진화, 파밍으로 상승시킬 수 있는 능력치를 제외한 방어력
	    /// </summary>
	    public int baseDefense
	    {
	        get
	        {
	            if (_baseDefense == 0)
	                _baseDefense = Util.GameContents.GetCreatureBaseDefense(_creaturedata);
	            return _baseDefense;
	        }
	    }
	    /// <summary>
	    /// UserBonus 등 레벨, 각성, 진화, 파밍으로 상승시킬 수 있는 능력치를 제외한 체력
	    /// </summary>
	    public int baseMaxHp
	    {
	        get
	        {
	            if (_baseMaxHp == 0)
	                _baseMaxHp = Util.GameContents.GetCreatureBaseHp(_creaturedata);
	            return _baseMaxHp;
	        }
	    }
	    /// <summary>
	    /// UserBonus 등 레벨, 각성, 진화, 파밍으로 상승시킬 수 있는 능력치를 제외한 치명타율
	    /// </summary>
	    public int baseCriticalChance
	    {
	        get
	        {
	            // Unlike the other base stats this one has no lazy fill; it stays 0 until an Init
	            // method, ApplyCreatureLevel or the setter assigns it.
	            return _baseCriticalChance;
	        }
	        set
	        {
	            _baseCriticalChance = value;
	        }
	    }

	    public int maxHP
	    {
	        get
	        {
	            // Base plus the three buff sources' flat bonuses with no ratio applied, e.g. 1000
	            // + 50 + 20 + 30 = 1100.
	            int maxHP = baseMaxHp + _buffDataLeader._addMaxHp + _buffDataGuild._addMaxHp + _buffData._addMaxHp;

	            return maxHP;
	        }
	    }

	    public float attack
	    {
	        get
	        {
	            // Integer sum of base and buff attack, widened to float on return.
	            int attack = baseAttack + _buffDataLeader._attack + _buffDataGuild._attack + _buffData._attack;

	            return attack;
	        }
	    }

	    public float defense
	    {
	        get
	        {
	            int defense = baseDefense + _buffData._defense + _buffDataLeader._defense + _buffDataGuild._defense + _recoverIncreaseDefense;
	            // Negative buffs can push the sum below zero, so it is clamped: base 50 with buffs
	            // totalling -80 gives 0 rather than -30.
	            if (defense < 0)
	                defense = 0;
	            return defense;
	        }
	    }

	    public int criticalChance
	    {
	        get
	        {
	            // Flat chance from base and buffs is scaled by criticalChanceRatio and floored:
	            // base 10 plus buffs 5 with ratio 0.1 gives 15 × 1.1 = 16.5, returned as 16.
	            float calcCriticalChance = _baseCriticalChance + _buffDataLeader._criticalChance + buffDataGuild._criticalChance + _buffData._criticalChance;
	            calcCriticalChance = calcCriticalChance * (1 + criticalChanceRatio);

	            return Mathf.FloorToInt(calcCriticalChance);
	        }
	    }

	    public float criticalChanceRatio
	    {
	        get
	        {
	            // Sums the three buff sources' critical ratios with every equipped item's option
	            // ratio; it reads creaturedata directly, so a record must be set.
	            float criticalChanceRatio = _buffDataLeader._criticalRatio + buffDataGuild._criticalRatio + _buffData._criticalRatio;
	            // 인게임으로 들어온 캐릭터가 i값이 0이면 장비를 하나도 안입었다는 소리
	            for (int i = 0; i < creaturedata.itemDataList.Count; i++)
	            {
	                criticalChanceRatio += creaturedata.itemDataList[i].itemOptionData.GetCriticalRatio();
	            }
	            return criticalChanceRatio;
	        }
	    }

	    public int recoverIncreaseDefense
	    {
	        get
	        {
	            return _recoverIncreaseDefense;
	        }
	        set
	        {
	            _recoverIncreaseDefense = value;
	        }
	    }

	    public ElementalType elemental
	    {
	        get
	        {
	            // Element and race are looked up in the creature table by tableIndex on each read,
	            // not stored.
	            return TableCreature.GetElemental(tableIndex);
	        }
	    }

	    public RaceType raceType
	    {
	        get
	        {
	            return TableCreature.GetRace(tableIndex);
	        }
	    }

	    public Formation formation
	    {
	        get
	        {
	            return _formation;
	        }
	    }

	    public TeamEnum teamSide
	    {
	        get
	        {
	            return _team;
	        }
	    }

	    public CreatureType creatureType
	    {
	        get
	        {
	            return _creatureType;
	        }
	    }

	    public int[] tileIndexArray
	    {
	        get
	        {
	            return _tileIndexArray;
	        }
	        set
	        {
	            _tileIndexArray = value;
	        }
	    }

	    public int[] attackDirArray
	    {
	        get
	        {
	            return _attackDirArray;
	        }
	    }

	    public int baseTileId
	    {
	        get
	        {
	            return _baseTileId;
	        }
	        set
	        {
	            _baseTileId = value;
	        }
	    }

	    public bool isOppositeElemental
	    {
	        get
	        {
	            return _isOppositeElemental;
	        }
	        set
	        {
	            _isOppositeElemental = value;
	        }
	    }

	    #endregion
	    #region PvP
	    /// <summary>
	    /// Builds the record from a PvP creature message. Current hp starts at full base max hp
	    /// unless reconnecting, when the hp carried in the message is floored and used instead.
	    /// Base stats come from the table, and the creature covers a single tile written into all
	    /// four slots.
	    /// </summary>
	    public void InitPvPCreatureGameData(creatures.Creature creatureData, int tileId, CreatureType creatureType, Formation formation, TeamEnum teamSide, bool isReconnect)
	    {
	        _creaturedata = new CreatureData(creatureData);

	        // Reads baseMaxHp, which computes from the new record when no value is cached yet.
	        _hp = baseMaxHp;
	        if(isReconnect == true)
	        {
				_hp = Mathf.FloorToInt(creatureData.hp);
	        }

	        _baseAttack = TableCreature.GetCreatureAttack(_creaturedata, true, true, true);
	        _baseDefense = TableCreature.GetCreatureDef(_creaturedata, true, true, true);
	        _baseCriticalChance = TableCreature.GetCreatureCritical(_creaturedata, true, true, true);

	        _team = teamSide;
	        _creatureType = creatureType;
	        _formation = formation;

	        _tileIndexArray[0] = tileId;
	        _tileIndexArray[1] = tileId;
	        _tileIndexArray[2] = tileId;
	        _tileIndexArray[3] = tileId;
	    }
	    #endregion

	    /// <summary>
	    /// Chooses the CreatureData source by creatureType: NPC types build a record from dungeon
	    /// tables, Player and Enemy copy from arena lists or the current replay, Player otherwise
	    /// looks one up in user storage, and Friend takes the dungeon's friend creature. Any case
	    /// that leaves no record falls back to one built from the parameters. Then hp is set with
	    /// boss and divide overrides, base stats are read from the table and the tile footprint is
	    /// filled.
	    /// </summary>
	    public void InitCreatureGameData(int creatureId, int tableIndex, int tileId, int level, int skillLevel, int plus_Level, int transcendence_Level, CreatureType creatureType, Formation formation, TeamEnum teamSide)
	    {
	        _creaturedata = null;
	        switch (creatureType)
	        {
	            case CreatureType.TestPlayer:
	            case CreatureType.TestEnemy:
	            case CreatureType.NormalNPC:
	            case CreatureType.BigBossNPC:
	                // Level source: a big boss in a raid area takes the stored raid boss level;
	                // otherwise, outside the challenge arena, the dungeon level is used; in the
	                // challenge arena the passed level is kept.
	                if (creatureType == CreatureType.BigBossNPC && 
						GameHandler.data.GetAreaType() == AreaType.RaidBoss)
	                {
	                    level = GSingleton<StorageDungeon>.instance.raidBossLevel;
	                }
						else if(GameHandler.data.regionType != RegionType.ChallengeArena)
	                { 
						level = TableDungeon.GetDungeonLevel(GameHandler.data._currentDungeonNo);
	                }

                    // Outside the challenge arena the skill and reinforce levels also come from
                    // the dungeon table.
                    if (GameHandler.data.regionType != RegionType.ChallengeArena)
                    {
                        skillLevel = TableDungeon.GetDungeonCreatureSkillLv(GameHandler.data._currentDungeonNo);
                        plus_Level = TableDungeon.GetDungeonCreatureReinforce(GameHandler.data._currentDungeonNo);
                        transcendence_Level = 0;
                    }

	                // Only level, skill level and reinforce level come from the caller or the
	                // tables; the remaining constructor arguments are fixed zeros or false.
	                _creaturedata = new CreatureData(creatureId, tableIndex, level, skillLevel, 0, plus_Level, 0,
	                    false, 0, 0, 0, 0, 0, 0, 0, 0);
	                break;
	            case CreatureType.Player:
	                if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon)
	                {
	                    // An empty arena list leaves the record null for the fallback below;
	                    // otherwise the formation value indexes the list.
	                    if (GSingleton<StorageArena>.instance.playerCreatureList.Count == 0)
	                        _creaturedata = null;

	                    else
	                        _creaturedata = new CreatureData(GSingleton<StorageArena>.instance.playerCreatureList[(int)formation]);
	                }
	                else if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon)
	                {
	                    // In a replay the player side is the recorded blue team when _isBlueTeam
	                    // is set and red otherwise; Enemy takes the opposite side.
	                    if (GameHandler.replay.currentReplay._isBlueTeam == true)
	                    {
	                        _creaturedata = new CreatureData(GameHandler.replay.currentReplay._blueCreatures[(int)formation]);
	                    }
	                    else
	                    {
	                        _creaturedata = new CreatureData(GameHandler.replay.currentReplay._redCreatures[(int)formation]);
	                    }
	                }
	                else
	                {
	                    // Assigns the stored record itself rather than a copy, so the level, exp
	                    // and skill setters here write to that same object.
	                    _creaturedata = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(creatureId);
	                }
	                break;
	            case CreatureType.Enemy:
	                if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon)
	                {
	                    if (GSingleton<StorageArena>.instance.enemyCreatureList.Count == 0)
	                        _creaturedata = null;

	                    else
	                        _creaturedata = new CreatureData(GSingleton<StorageArena>.instance.enemyCreatureList[(int)formation]);
	                }
	                else if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon)
	                {
	                    // 내 캐릭이 블루팀이면 상대가 레드팀
	                    // 내 캐릭이 레드팀이면 상대가 블루팀
	                    if (GameHandler.replay.currentReplay._isBlueTeam == true)
	                    {
	                        _creaturedata = new CreatureData(GameHandler.replay.currentReplay._redCreatures[(int)formation]);
	                    }
	                    else
	                    {
	                        _creaturedata = new CreatureData(GameHandler.replay.currentReplay._blueCreatures[(int)formation]);
	                    }
	                }
	                // Enemy in any other dungeon mode sets no record and relies on the fallback.
	                break;
	            case CreatureType.Friend:
	                // Uses the dungeon's friend record itself, so setters here write to that
	                // shared object.
	                _creaturedata = GSingleton<StorageDungeon>.instance.friendCreature;
	                break;
	            case CreatureType.DivdeNPC:
					// Divided NPCs always take dungeon level, skill and reinforce levels, with no
					// challenge arena check.
					level = TableDungeon.GetDungeonLevel(GameHandler.data._currentDungeonNo);
                    skillLevel = TableDungeon.GetDungeonCreatureSkillLv(GameHandler.data._currentDungeonNo);
                    plus_Level = TableDungeon.GetDungeonCreatureReinforce(GameHandler.data._currentDungeonNo);
                    transcendence_Level = 0;
	                _creaturedata = new CreatureData(creatureId, tableIndex, level, skillLevel, 0, plus_Level, 0,
	                    false, 0, 0, 0, 0, 0, 0, 0, 0);
	                break;
	            case CreatureType.BigBossCombineNPC:
	                // The recombined boss keeps the passed levels unchanged.
	                _creaturedata = new CreatureData(creatureId, tableIndex, level, skillLevel, 0, plus_Level, 0,
	                    false, 0, 0, 0, 0, 0, 0, 0, 0);
	                break;
	        }

	        // Fallback for every case that left no record, including creature types with no case
	        // above.
	        if (_creaturedata == null)
	        {
	            _creaturedata = new CreatureData(creatureId, tableIndex, level, skillLevel, 0, plus_Level, 0,
	                false, 0, 0, 0, 0, 0, 0, 0, 0);
	        }

	        // Full hp by default; the switch below overrides it for raid bosses and for the split
	        // and recombined big boss.
	        _hp = baseMaxHp;
	        switch(creatureType)
	        {
	            case CreatureType.BigBossNPC:
	                if (GameHandler.data.GetAreaType() == AreaType.RaidBoss)
	                {
	                    // A raid boss resumes from the stored raid hp, truncated to int.
	                    _hp = (int)GSingleton<StorageDungeon>.instance.raidBossHp;
	                }
	                break;
	            case CreatureType.DivdeNPC:
	                // Each divided piece gets a tenth of the saved boss hp as both current and max
	                // hp, e.g. 12345 × 0.1 floored is 1234, and that value is saved for the
	                // recombine step.
	                _hp = _baseMaxHp = Mathf.FloorToInt(GameHandler.data.bigBossDivideSaveData._hp * 0.1f);
	                GameHandler.data.bigBossDivideSaveData._divideCreatureHp = _hp;
	                break;
	            case CreatureType.BigBossCombineNPC:
	                _hp = Mathf.FloorToInt(GameHandler.data.bigBossDivideSaveData._hp);
	                // The recombined boss starts from the saved boss hp minus four pieces' worth,
	                // e.g. 12345 − 4 × 1234 = 7409, so it relies on the value stored by the
	                // DivdeNPC case.
	                _hp -= GameHandler.data.bigBossDivideSaveData._divideCreatureHp * 4;
	                break;
	        }

	        // Base stats are overwritten once the record is chosen, replacing any values cached
	        // from an earlier use of this component.
	        _baseAttack = TableCreature.GetCreatureAttack(_creaturedata, true, true, true);
	        _baseDefense = TableCreature.GetCreatureDef(_creaturedata, true, true, true);
	        _baseCriticalChance = TableCreature.GetCreatureCritical(_creaturedata, true, true, true);

	        _team = teamSide;
	        _creatureType = creatureType;
	        _formation = formation;

	        // Big bosses cover a 2x2 block: the given tile, its right neighbour and the two tiles
	        // one row below, e.g. tileXCount 10 and tileId 23 give 23, 24, 33, 34.
	        if(_creatureType == CreatureType.BigBossNPC || _creatureType == CreatureType.BigBossCombineNPC)
	        {
	            _tileIndexArray[0] = tileId;
	            _tileIndexArray[1] = tileId + 1;
	            _tileIndexArray[2] = _tileIndexArray[0] + GameHandler.data.tileXCount;
	            _tileIndexArray[3] = _tileIndexArray[1] + GameHandler.data.tileXCount;
	        }
	        else
	        {
	            _tileIndexArray[0] = tileId;
	            _tileIndexArray[1] = tileId;
	            _tileIndexArray[2] = tileId;
	            _tileIndexArray[3] = tileId;
	        }
	    }

	    public int GetAttackDirCount(AttackDir attackDir)
	    {
	        // Only values above NONE and below 8 index the eight-slot array; anything else logs
	        // and returns 0.
	        if(attackDir <= AttackDir.NONE || (int)attackDir >= 8)
	        {
	            Debug.Log(name + " : GetAttackDirCount() is 0 : attackDir = " + attackDir);
	            return 0;
	        }

	        return _attackDirArray[(int)attackDir];
	    }

	    /// <summary>
	    /// Recomputes the cached base stats from the current record. Hp is table hp plus flat item
	    /// hp, scaled by the summed item ratio and multiplier: (1000 + 200) × 1.1 × 1.05 = 1386.
	    /// Current hp is left untouched, so callers adjust it through SetHp when needed.
	    /// </summary>
	    public void ApplyCreatureLevel()
	    {
	        float hp = 0.0f;
	        float hpRatio = 0.0f;
	        float hpMulti = 0.0f;

	        hp = TableCreature.GetCreatureHP(_creaturedata, true, true, true);
	        // 인게임으로 들어온 캐릭터가 i값이 0이면 장비를 하나도 안입었다는 소리
	        for (int i = 0; i < _creaturedata.itemDataList.Count; i++)
	        {
	            hp += _creaturedata.itemDataList[i].itemOptionData.GetHpValue();
	            hpRatio += _creaturedata.itemDataList[i].itemOptionData.GetHpRatio();
	            hpMulti += _creaturedata.itemDataList[i].itemOptionData.GetHpMulti();
	        }

	        hp = hp * (1.0f + hpRatio) * (1.0f + hpMulti);
	        _baseMaxHp = Mathf.FloorToInt(hp);

	        // Attack and defense here come from Util.GameContents, the same path the lazy getters
	        // use, while the Init methods take them from TableCreature.
	        _baseAttack = Util.GameContents.GetCreatureBaseAttack(_creaturedata);
	        _baseDefense = Util.GameContents.GetCreatureBaseDefense(_creaturedata);
	        _baseCriticalChance = TableCreature.GetCreatureCritical(_creaturedata, true, true, true);
	    }

	    public void SetHp(int hp)
	    {
	        // Stored as given, with no clamp to 0 or to maxHP.
	        _hp = hp;
	    }

	    public int GetHp()
	    {
	        return _hp;
	    }
	}
}

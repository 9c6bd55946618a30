/*
 * Holds one parsed row of a creature table. The constructor reads a pre-split string array of at
 * least 80 cells by fixed column index into protected fields, and read-only properties expose
 * those fields. Numeric cells become ints, floats or enum values, text cells are stored as given,
 * and two runs of optional cells are collected into lists. Within this class, only
 * ChangeLocalizeData changes a field after construction: it swaps in localized name, description
 * and speech texts. The two list properties also hand out the lists themselves, so callers can
 * change them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Creatures
{
	/// <summary>
	/// Fields are protected rather than private, so subclasses can read or overwrite any column
	/// value directly without going through the properties.
	/// </summary>
	public class TableCreatureData  
	{
		protected int _no;

		protected string _iD;

		protected string _name;

		protected RaceType _race;

		protected int _rarity;

		protected GachaType _gachaClass;

		protected int _getFrequency;

		protected ElementalType _elemental;

		protected int _maxLevel;

		protected CreatureStatType _type;

		protected int _cost;

		protected int _expTable;

		protected int _basicExp;

		protected int _levelUpCostGold;
		
		protected int _exp; 

		protected int _attackDirection;

		/// <summary>
		/// Cells 16 to 31 form four groups of four: Hp, Atk, Def and Crt for base, increase,
		/// upgrade and trancend. In each group the first three are floats and Crt is an int.
		/// </summary>
		protected float _baseHp;

		protected float _baseAtk;

		protected float _baseDef;

		protected int _baseCrt;

		protected float _increaseHp;

		protected float _increaseAtk;

		protected float _increaseDef;

		protected int _increaseCrt;

		protected float _upgradeHp;

		protected float _upgradeAtk;

		protected float _upgradeDef;

		protected int _upgradeCrt;

		protected float _trancendHp;

		protected float _trancendAtk;

		protected float _trancendDef;

		protected int _trancendCrt;

		protected int _trancendExpTable;

		protected int _trancendCostGold;

		protected int _trancendBasicExp;

		protected int _maxTrancendCount;

		protected int _skillUpgradeCostDC;

		protected int _skillLevelupCostGold;

		protected int _unitSkill;

		protected int _leaderSkill;
		
		/// <summary>
		/// Filled from cells 40 to 42, so it holds zero to three ids in column order. It is never
		/// null; a row whose three cells are all "-1" leaves it empty.
		/// </summary>
		protected List<int> _abilityList = new List<int>();

		protected int _evoTier;

		protected int _evolution;

		/// <summary>
		/// Filled from cells 45 to 49, so it holds zero to five ids in column order, and it is
		/// empty rather than null when every cell is "-1".
		/// </summary>
		protected List<int> _evoMaterialList = new List<int>();

		protected int _evoGold;

		protected int _sellGold;

		protected string _resource;

		protected string _creatureResourceNo;

		protected string _potraitAtlasName;

		protected string _ingamePotraitAtlasName;

		protected string _illustAtlasName;

		protected string _dialogIllustAtlasName;

		protected string _appearImgName;

		protected string _dropImgName;

		protected int _dropGold;

		protected int _bigBossPatternNo;

		protected int _creatureNo;

		protected int _creatureSpeciesSort;
		
		protected string _simpleDescription;
		
		protected int _creatureAi;
		
		protected string _speechCharging;
		
		protected string _speechAppear;
		
		protected string _speechWait;
		
		protected string _speechDeath;

		protected int _maxRarity;

		protected int _creatureDropInfoNo;

		protected int _creatureGainInfoNo;

		protected CreatureGrade _gradeType;

		protected int _grownUpType;

		protected int _upgradeCorrectionRate;

		protected CreatureMixType _creatureMixClass;

		protected int _mixGetFrequency;

		protected string _creatureGradeInfo;

		protected int _creatureAppearanceInfo;

		/// <summary>
		/// splitData must hold at least 80 entries, indexes 0 to 79. A shorter array throws
		/// IndexOutOfRangeException partway through, and entries past index 79 are ignored. Cells
		/// are read by position, so inserting a table column shifts every later field.
		/// </summary>
		public TableCreatureData(string[] splitData)
		{
			// Convert.ToInt32 parses with the current culture, while Convert.ToSingle uses the
			// invariant culture, so a float column such as "1.5" parses the same under any
			// locale. An empty cell throws FormatException rather than giving 0, because
			// Convert maps only null to 0.
			_no = Convert.ToInt32(splitData[0]);
			_iD = splitData[1];
			_name = splitData[2];
			// The enum casts do not check that the number is a defined member. For example, a cell
			// "99" is stored as (RaceType)99 and no exception is thrown.
			_race = (RaceType)Convert.ToInt32(splitData[3]);
			_rarity = Convert.ToInt32(splitData[4]);
			_gachaClass = (GachaType)Convert.ToInt32(splitData[5]);
			_getFrequency = Convert.ToInt32(splitData[6]);
			_elemental = (ElementalType)Convert.ToInt32(splitData[7]);
			_maxLevel = Convert.ToInt32(splitData[8]);
			_type = (CreatureStatType)Convert.ToInt32(splitData[9]);
			_cost = Convert.ToInt32(splitData[10]);
			_expTable = Convert.ToInt32(splitData[11]);
			_basicExp = Convert.ToInt32(splitData[12]);

			_levelUpCostGold = Convert.ToInt32(splitData[13]);
			
		    _exp = Convert.ToInt32(splitData[14]);
			
		    _attackDirection = Convert.ToInt32(splitData[15]);

			_baseHp = Convert.ToSingle(splitData[16], CultureInfo.InvariantCulture); 
			_baseAtk = Convert.ToSingle(splitData[17], CultureInfo.InvariantCulture); 
			_baseDef = Convert.ToSingle(splitData[18], CultureInfo.InvariantCulture);

			// Crt columns are parsed as int, so a cell such as "1.5" throws FormatException here,
			// although the neighbouring Hp, Atk and Def cells would accept it.
			_baseCrt = Convert.ToInt32(splitData[19]); 

			_increaseHp = Convert.ToSingle(splitData[20], CultureInfo.InvariantCulture); 
			_increaseAtk = Convert.ToSingle(splitData[21], CultureInfo.InvariantCulture);
			_increaseDef = Convert.ToSingle(splitData[22], CultureInfo.InvariantCulture);
			_increaseCrt = Convert.ToInt32(splitData[23]); 

			_upgradeHp = Convert.ToSingle(splitData[24], CultureInfo.InvariantCulture); 
			_upgradeAtk = Convert.ToSingle(splitData[25], CultureInfo.InvariantCulture);
			_upgradeDef = Convert.ToSingle(splitData[26], CultureInfo.InvariantCulture);
			_upgradeCrt = Convert.ToInt32(splitData[27]); 

			_trancendHp = Convert.ToSingle(splitData[28], CultureInfo.InvariantCulture);
			_trancendAtk = Convert.ToSingle(splitData[29], CultureInfo.InvariantCulture);
			_trancendDef =  Convert.ToSingle(splitData[30], CultureInfo.InvariantCulture);
			_trancendCrt = Convert.ToInt32(splitData[31]);
			
			_trancendExpTable = Convert.ToInt32(splitData[32]);
			_trancendCostGold = Convert.ToInt32(splitData[33]);
			_trancendBasicExp = Convert.ToInt32(splitData[34]);
			_maxTrancendCount = Convert.ToInt32(splitData[35]);

			_skillUpgradeCostDC = Convert.ToInt32(splitData[36]);
			_skillLevelupCostGold = Convert.ToInt32(splitData[37]);
			_unitSkill =Convert.ToInt32(splitData[38]);
			_leaderSkill = Convert.ToInt32(splitData[39]);

			// The check compares the raw text before parsing. With cells "12", "-1", "7" the list
			// becomes [12, 7]. A cell that only looks like -1, such as " -1", passes the check and
			// adds -1, because integer parsing allows surrounding whitespace.
			if(splitData[40] != "-1")
			{
				_abilityList.Add(Convert.ToInt32(splitData[40]));
			}
			if(splitData[41] != "-1")
			{
				_abilityList.Add(Convert.ToInt32(splitData[41]));
			}
			if(splitData[42] != "-1")
			{
				_abilityList.Add(Convert.ToInt32(splitData[42]));
			}

			// These two single values sit between the ability cells and the evolution-material
			// cells, which is why the index jumps from 42 to 43 and then to 45.
			_evoTier = Convert.ToInt32(splitData[43]);
			_evolution = Convert.ToInt32(splitData[44]);

			// Same sentinel rule as the ability cells, applied to five cells. All five at "-1"
			// give an empty list with Count 0.
			if(splitData[45] != "-1")
			{
				_evoMaterialList.Add(Convert.ToInt32(splitData[45]));
			}
			if(splitData[46] != "-1")
			{
				_evoMaterialList.Add(Convert.ToInt32(splitData[46]));
			}
			if(splitData[47] != "-1")
			{
				_evoMaterialList.Add(Convert.ToInt32(splitData[47]));
			}
			if(splitData[48] != "-1")
			{
				_evoMaterialList.Add(Convert.ToInt32(splitData[48]));
			}
			if(splitData[49] != "-1")
			{
				_evoMaterialList.Add(Convert.ToInt32(splitData[49]));
			}

			_evoGold = Convert.ToInt32(splitData[50]);
			_sellGold = Convert.ToInt32(splitData[51]);

			// Text cells 52 to 59 are stored exactly as split: no trimming, no empty check. An
			// empty cell stays an empty string.
			_resource = splitData[52];
			_creatureResourceNo = splitData[53];
			_potraitAtlasName = splitData[54];
			_ingamePotraitAtlasName = splitData[55];
			_illustAtlasName = splitData[56];
			_dialogIllustAtlasName = splitData[57];
			_appearImgName = splitData[58];
			_dropImgName = splitData[59]; 
			_dropGold = Convert.ToInt32(splitData[60]); 
			
			// The integer cells from 60 to 65 are interleaved with text at 64, so the
			// index-to-type pairing must be kept in step if the table layout changes.
			_bigBossPatternNo = Convert.ToInt32(splitData[61]);  

			_creatureNo = Convert.ToInt32(splitData[62]);
			_creatureSpeciesSort = Convert.ToInt32(splitData[63]);
			_simpleDescription = splitData[64];
			_creatureAi = Convert.ToInt32(splitData[65]);
			
			// These four speech texts, like _name and _simpleDescription, are only the table's
			// initial values, and ChangeLocalizeData may replace them later.
			_speechCharging = splitData[66];
			_speechAppear = splitData[67];
			_speechWait = splitData[68];
			_speechDeath = splitData[69];

			_maxRarity = Convert.ToInt32(splitData[70]);

			_creatureDropInfoNo = Convert.ToInt32(splitData[71]);
			_creatureGainInfoNo = Convert.ToInt32(splitData[72]);

			_gradeType = (CreatureGrade)Convert.ToInt32(splitData[73]);
			_grownUpType = Convert.ToInt32(splitData[74]);
			_upgradeCorrectionRate = Convert.ToInt32(splitData[75]);
			_creatureMixClass = (CreatureMixType)Convert.ToInt32(splitData[76]);
			_mixGetFrequency = Convert.ToInt32(splitData[77]);
			_creatureGradeInfo = splitData[78];
			// Index 79 is the highest cell read, which sets the 80-entry minimum for splitData.
			_creatureAppearanceInfo = Convert.ToInt32(splitData[79]);
		}

		public int no
		{
			get{return _no;}
		}
			
		public string iD
		{
			get{return _iD;}
		}

		public string name
		{
			get{return _name;}
		}

		public RaceType race
		{
			get{return _race;}
		}

		public int rarity
		{
			get{return _rarity;}
		}

		public GachaType gachaClass
		{
			get{return _gachaClass;}
		}
			
		public int getFrequency
		{
			get{return _getFrequency;}
		}

		public ElementalType elemental
		{
			get{return _elemental;}
		}

		public int maxLevel
		{
			get{return _maxLevel;}
		}

		public CreatureStatType type
		{
			get{return _type;}
		}

		public int cost
		{
			get{return _cost;}
		}

		public int expTable
		{
			get{return _expTable;}
		}

		public int basicExp
		{
			get{return _basicExp;}
		}

		public int levelUpCostGold
		{
			get{return _levelUpCostGold;}
		}
		
		public int exp
		{
			get{return _exp;}
		}
		
		public int attackDirection
		{
			get{return _attackDirection;}
		}

		public float baseHp
		{
			get{return _baseHp;}
		}

		public float baseAtk
		{
			get{return _baseAtk;}
		}

		public float baseDef
		{
			get{return _baseDef;}
		}

		public int baseCrt
		{
			get{return _baseCrt;}
		}

		public float increaseHp
		{
			get{return _increaseHp;}
		}

		public float increaseAtk
		{
			get{return _increaseAtk;}
		}

		public float increaseDef
		{
			get{return _increaseDef;}
		}

		public int increaseCrt
		{
			get{return  _increaseCrt;}
		}

		public float upgradeHp
		{
			get{return _upgradeHp;}
		}

		public float upgradeAtk
		{
			get{return _upgradeAtk;}
		}

		public float upgradeDef
		{
			get{return _upgradeDef;}
		}

		public int upgradeCrt
		{
			get{return  _upgradeCrt;}
		}

		public float trancendHp
		{
			get{return _trancendHp;}
		}

		public float trancendAtk 
		{
			get{return _trancendAtk;}
		}

		public float trancendDef
		{
			get{return _trancendDef;}
		}

		public int trancendCrt
		{
			get{return _trancendCrt;}
		}

		public int trancendExpTable
		{
			get{return _trancendExpTable;}
		}

		public int trancendCostGold
		{
			get{return _trancendCostGold;}
		}

		public int trancendBasicExp
		{
			get{return _trancendBasicExp;}
		}

		public int maxTrancendCount
		{
			get{return _maxTrancendCount;}
		}

		public int skillUpgradeCostDC
		{
			get{return _skillUpgradeCostDC;}
		}

		public int skillLevelupCostGold
		{
			get{return _skillLevelupCostGold;}
		}

		public int unitSkill
		{
			get{return _unitSkill;}
		}

		public int leaderSkill
		{
			get{return _leaderSkill;}
		}

		/// <summary>
		/// Returns the same list instance the constructor filled. A caller's Add or Remove changes
		/// this record for every other holder of it.
		/// </summary>
		public List<int> abilityList
		{
			get{return _abilityList;}
		}

		public int evoTier
		{
			get{return _evoTier;}
		}

		public int evolution
		{
			get{return _evolution;}
		}

		/// <summary>
		/// Like abilityList, this exposes the live list, not a copy.
		/// </summary>
		public List<int> evoMaterialList
		{
			get{return _evoMaterialList;}
		}
			
		public int evoGold
		{
			get{return _evoGold;}
		}

		public int sellGold
		{
			get{return _sellGold;}
		}

		public string resource
		{
			get{return _resource;}
		}

		public string creatureResourceNo
		{
			get{return _creatureResourceNo;}
		}

		public string potraitAtlasName
		{
			get{return _potraitAtlasName;}
		}

		public string ingamePotraitAtlasName
		{
			get{return _ingamePotraitAtlasName;}
		}
		
		public string illustAtlasName
		{
			get{return _illustAtlasName;}
		}
		
		public string dialogIllustAtlasName
		{
			get{return _dialogIllustAtlasName;}
		}
		public string appearImgName
		{
			get{return _appearImgName;}
		}

		public string dropImgName
		{
			get{return _dropImgName;}
		}

		public int dropGold
		{
			get{ return _dropGold; }
		}

		public int bigBossPatternNo
		{
			get{ return _bigBossPatternNo; }
		}

		public int creatureNo
		{
			get{ return _creatureNo; }
		}

		public int creatureSpeciesSort
		{
			get{ return _creatureSpeciesSort;}
		}

		public string simpleDescription
		{
			get{return _simpleDescription;}
		}

		public int creatureAi
		{
			get{return _creatureAi;}
		}

		public string speechCharging
		{
			get{return _speechCharging;}
		}

		public string speechAppear
		{
			get{return _speechAppear;}
		}
		
		public string speechWait
		{
			get{return _speechWait;}
		}
		
		public string speechDeath
		{
			get{return _speechDeath;}
		}

		public int maxRarity
		{
			get{ return _maxRarity; }
		}

		public int creatureDropInfoNo
		{
			get{ return _creatureDropInfoNo; }
		}

		public int creatureGainInfoNo
		{
			get{ return _creatureGainInfoNo; }
		}

		/// <summary>
		/// Holds whatever number the cell had, cast without a range check, so it may not match any
		/// named CreatureGrade member.
		/// </summary>
		public CreatureGrade gradeType
		{
			get{ return _gradeType; }
		}

		public int grownUpType
		{
			get{ return _grownUpType; }
		}

		public int upgradeCorrectionRate
		{
			get{ return _upgradeCorrectionRate; }
		}

		public CreatureMixType creatureMixClass
		{
			get{ return _creatureMixClass; }
		}

		public int mixGetFrequency
		{
			get{ return _mixGetFrequency; }
		}

		/// <summary>
		/// Returned as the raw cell text. Unlike the neighbouring integer columns, it is never
		/// parsed.
		/// </summary>
		public string creatureGradeInfo
		{
			get{ return _creatureGradeInfo; }
		}

		/// <summary>
		/// Parsed from the last column read, index 79.
		/// </summary>
		public int creatureAppearanceInfo
		{
			get{return _creatureAppearanceInfo;}
		}

		/// <summary>
		/// Overwrites six text fields by position: entry 0 is the name, 1 the description, and 2 to
		/// 5 are the charging, appear, wait and death speech. The list needs at least six entries.
		/// With only three, the name, description and charging speech are replaced before
		/// ArgumentOutOfRangeException is thrown, leaving the record partly localized. No other
		/// field changes, and entries past index 5 are ignored.
		/// </summary>
		public void ChangeLocalizeData(List<string> localizeString)
		{
			_name = localizeString[0];
			_simpleDescription = localizeString[1];
			_speechCharging = localizeString[2];
			_speechAppear = localizeString[3];
			_speechWait = localizeString[4];
			_speechDeath = localizeString[5];
		}
	}
}

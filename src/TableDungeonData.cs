/*
 * Parses one dungeon row of at least thirty-six tab-split columns into ints, enums, three
 * compacted number lists and raw strings. Localized texts can later replace the name and
 * description. TableDungeon.ComposeRandomArea draws from areaNoList and lastAreaNoList, and
 * areaCount decides how many draws it makes.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableDungeon (TableData/201_Dungeon).
/// </summary>
public class TableDungeonData
{
	protected int _no;
	protected string _dungeonName;
	protected string _dungeonDescription;
	protected int _linkedDungeonNo;
	protected ElementalType _elemental;
	protected int _dungeonLevel;
	protected int _dungeonCreatureSkillLv;
	protected int _dungeonCreatureReinforce;
	protected int _dungeonOpenRank;
	protected int _reqAp;
	protected TutorialNo _gameTutorialNo;
	protected int _areaCount;
	protected List<int> _areaNoList = new List<int>();
	protected List<int> _lastAreaNoList = new List<int>();
	protected List<int> _dungeonBuffList = new List<int>();
	protected int _goldGradeGold;
	protected int _silverGradeGold;
	protected int _bronzeGradeGold;
	protected string _dungeonBgmName;
	protected string _fieldIllustImg;
	protected string _preDungeonDialogue;
	protected string _postDungeonDialogue;
	protected string _preBossDialogue;
	protected string _postBossDialogue;
	protected string _dungeonBannerBoardName;
	protected string _dungeonBannerAddName;
	protected string _dungeonBossPotraitBoardName;

	/// <summary>
	/// Reads fixed columns 0-35, so a shorter row throws IndexOutOfRangeException and a non-numeric
	/// cell in an int column throws FormatException.
	/// </summary>
	public TableDungeonData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_dungeonName = splitData[1];
		_dungeonDescription = splitData[2];
		_linkedDungeonNo = Convert.ToInt32(splitData[3]);
		// Enum casts store any int without a range check, including numbers with no named member.
		_elemental = (ElementalType)Convert.ToInt32(splitData[4]);
		_dungeonLevel = Convert.ToInt32(splitData[5]);
		_dungeonCreatureSkillLv = Convert.ToInt32(splitData[6]);
		_dungeonCreatureReinforce = Convert.ToInt32(splitData[7]);
		_dungeonOpenRank = Convert.ToInt32(splitData[8]);
		_reqAp = Convert.ToInt32(splitData[9]);
		_gameTutorialNo = (TutorialNo)Convert.ToInt32(splitData[10]);
		// This is not checked against the list lengths below; it only sets how many areas
		// ComposeRandomArea draws, with repeats allowed.
		_areaCount = Convert.ToInt32(splitData[11]);
		// Columns 12-16 hold up to five normal areas. "-1" slots are dropped, so "3, 8, -1, -1, 9"
		// yields [3, 8, 9] and GetAreaNoByOrder(no, 2) returns 9.
		for (int i = 12; i < 17; ++i)
		{
			if (splitData[i] != "-1") { _areaNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		// Columns 17-19 hold up to three boss areas, compacted the same way.
		for (int i = 17; i < 20; ++i)
		{
			if (splitData[i] != "-1") { _lastAreaNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		// Columns 20-23 hold up to four buff numbers, also compacted.
		for (int i = 20; i < 24; ++i)
		{
			if (splitData[i] != "-1") { _dungeonBuffList.Add(Convert.ToInt32(splitData[i])); }
		}
		// Columns 24-26 are plain ints, with no "-1" filtering.
		_goldGradeGold = Convert.ToInt32(splitData[24]);
		_silverGradeGold = Convert.ToInt32(splitData[25]);
		_bronzeGradeGold = Convert.ToInt32(splitData[26]);
		// Columns 27-35 are kept as raw cell text with no trimming, and ChangeLocalizeData never
		// touches them.
		_dungeonBgmName = splitData[27];
		_fieldIllustImg = splitData[28];
		_preDungeonDialogue = splitData[29];
		_postDungeonDialogue = splitData[30];
		_preBossDialogue = splitData[31];
		_postBossDialogue = splitData[32];
		_dungeonBannerBoardName = splitData[33];
		_dungeonBannerAddName = splitData[34];
		_dungeonBossPotraitBoardName = splitData[35];
	}

	public int no { get { return _no; } }
	public string dungeonName { get { return _dungeonName; } }
	public string dungeonDescription { get { return _dungeonDescription; } }
	public int linkedDungeonNo { get { return _linkedDungeonNo; } }
	public ElementalType elemental { get { return _elemental; } }
	public int dungeonLevel { get { return _dungeonLevel; } }
	public int dungeonCreatureSkillLv { get { return _dungeonCreatureSkillLv; } }
	public int dungeonCreatureReinforce { get { return _dungeonCreatureReinforce; } }
	public int dungeonOpenRank { get { return _dungeonOpenRank; } }
	public int reqAp { get { return _reqAp; } }
	public TutorialNo gameTutorialNo { get { return _gameTutorialNo; } }
	public int areaCount { get { return _areaCount; } }
	public List<int> areaNoList { get { return _areaNoList; } }
	public List<int> lastAreaNoList { get { return _lastAreaNoList; } }
	public List<int> dungeonBuffList { get { return _dungeonBuffList; } }
	public int goldGradeGold { get { return _goldGradeGold; } }
	public int silverGradeGold { get { return _silverGradeGold; } }
	public int bronzeGradeGold { get { return _bronzeGradeGold; } }
	public string dungeonBgmName { get { return _dungeonBgmName; } }
	public string fieldIllustImg { get { return _fieldIllustImg; } }
	public string preDungeonDialogue { get { return _preDungeonDialogue; } }
	public string postDungeonDialogue { get { return _postDungeonDialogue; } }
	public string preBossDialogue { get { return _preBossDialogue; } }
	public string postBossDialogue { get { return _postBossDialogue; } }
	public string dungeonBannerBoardName { get { return _dungeonBannerBoardName; } }
	public string dungeonBannerAddName { get { return _dungeonBannerAddName; } }
	public string dungeonBossPotraitBoardName { get { return _dungeonBossPotraitBoardName; } }

	/// <summary>
	/// Replaces only name and description with the first two entries; the other text columns keep
	/// the main sheet's values. Fewer than two entries throws ArgumentOutOfRangeException.
	/// </summary>
	public void ChangeLocalizeData(List<string> localizeString)
	{
		_dungeonName = localizeString[0];
		_dungeonDescription = localizeString[1];
	}
}

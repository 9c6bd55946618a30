/*
 * Loads the dungeon table into a dictionary keyed by dungeon number, overlays the current
 * language's name and description, and serves rows, single fields and a random area layout for one
 * run. GetRow and GetSheet re-run ReloadStringSheet with the current language before returning, so
 * a language switch is applied on the next access. ComposeRandomArea is the only method that
 * builds a new value; the others return what the row holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// Dungeons: areaCount areas, the last one drawn from the boss areas, the others from the normal
/// areas. A dialogue column holds "none" where the dungeon has none.
/// </summary>
class TableDungeon : GSingleton<TableDungeon>
{
	/// <summary>
	/// The language last applied to the dungeon texts. ReloadStringSheet skips its work while this
	/// matches the current language.
	/// </summary>
	private Language _localize;
	private Dictionary<int, TableDungeonData> _sheet = new Dictionary<int, TableDungeonData>();

	public TableDungeon()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/201_Dungeon", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// The header line is skipped, '\r' is trimmed and the line is tab-split. Blank lines
			// are skipped, and a repeated dungeon number makes Add throw.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableDungeonData data = new TableDungeonData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static TableDungeonData GetData(int tableNo)
	{ return GetRow(tableNo); }

	/// <summary>
	/// Refreshes the texts, then returns the live dictionary itself; changes a caller makes to it
	/// affect every later lookup.
	/// </summary>
	public static Dictionary<int, TableDungeonData> GetSheet()
	{
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet;
	}

	public static string GetDungeonName(int tableNo)
	{ return GetRow(tableNo).dungeonName; }

	public static string GetDungeonDescription(int tableNo)
	{ return GetRow(tableNo).dungeonDescription; }

	public static int GetLinkedDungeonNo(int tableNo)
	{ return GetRow(tableNo).linkedDungeonNo; }

	public static ElementalType GetElemental(int tableNo)
	{ return GetRow(tableNo).elemental; }

	public static int GetDungeonLevel(int tableNo)
	{ return GetRow(tableNo).dungeonLevel; }

	public static int GetDungeonCreatureSkillLv(int tableNo)
	{ return GetRow(tableNo).dungeonCreatureSkillLv; }

	public static int GetDungeonCreatureReinforce(int tableNo)
	{ return GetRow(tableNo).dungeonCreatureReinforce; }

	public static int GetDungeonOpenRank(int tableNo)
	{ return GetRow(tableNo).dungeonOpenRank; }

	public static int GetReqAp(int tableNo)
	{ return GetRow(tableNo).reqAp; }

	public static TutorialNo GetGameTutorialNo(int tableNo)
	{ return GetRow(tableNo).gameTutorialNo; }

	public static int GetAreaCount(int tableNo)
	{ return GetRow(tableNo).areaCount; }

	/// <summary>
	/// order indexes the compacted normal-area list, so it must be below the number of area columns
	/// that are not "-1".
	/// </summary>
	public static int GetAreaNoByOrder(int tableNo, int order)
	{ return GetRow(tableNo).areaNoList[order]; }

	public static int GetLastAreaNoByOrder(int tableNo, int order)
	{ return GetRow(tableNo).lastAreaNoList[order]; }

	public static List<int> GetDungeonBuffList(int tableNo)
	{ return GetRow(tableNo).dungeonBuffList; }

	public static string GetDungeonBgmName(int tableNo)
	{ return GetRow(tableNo).dungeonBgmName; }

	public static string GetFieldIllustImg(int tableNo)
	{ return GetRow(tableNo).fieldIllustImg; }

	public static string GetPreDungeonDialogue(int tableNo)
	{ return GetRow(tableNo).preDungeonDialogue; }

	public static string GetPostDungeonDialogue(int tableNo)
	{ return GetRow(tableNo).postDungeonDialogue; }

	public static string GetPreBossDialogue(int tableNo)
	{ return GetRow(tableNo).preBossDialogue; }

	public static string GetPostBossDialogue(int tableNo)
	{ return GetRow(tableNo).postBossDialogue; }

	/// <summary>
	/// Draws the areas of one run of the dungeon: areaCount - 1 normal areas, then one boss area.
	/// </summary>
	public static List<int> ComposeRandomArea(int tableNo)
	{
		// This goes through GetRow, so an unknown number is logged and then throws
		// KeyNotFoundException before anything is drawn.
		TableDungeonData data = GetRow(tableNo);
		List<int> areaList = new List<int>();
		// Starting at 1 makes the loop add areaCount - 1 normal areas: areaCount 4 gives three
		// normal draws plus the boss draw, four in all. For areaCount 1 or less the loop adds
		// nothing and the result is the boss area alone.
		for (int i = 1; i < data.areaCount; ++i)
		{
			// Random.Range with int bounds excludes the maximum, so the index is 0..Count-1. Draws
			// are independent, so the same area can repeat. If areaNoList is empty while the loop
			// runs, index 0 throws ArgumentOutOfRangeException.
			areaList.Add(data.areaNoList[UnityEngine.Random.Range(0, data.areaNoList.Count)]);
		}
		// Appended last, so the final element is always the boss area. An empty lastAreaNoList
		// throws here.
		areaList.Add(data.lastAreaNoList[UnityEngine.Random.Range(0, data.lastAreaNoList.Count)]);
		return areaList;
	}

	private static TableDungeonData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// Reloading on every lookup costs little, because ReloadStringSheet returns at once unless
		// the language changed.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/201_Dungeon_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		// Language.None and the language already applied both leave the texts untouched.
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/201_Dungeon_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			// Column 0 of the localize sheet is the dungeon number, and the rest becomes name then
			// description. A number missing from the main sheet throws KeyNotFoundException.
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}

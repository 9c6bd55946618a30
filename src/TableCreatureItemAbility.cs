/*
 * Loads the creature item ability table from a tab-separated text resource into a process-wide
 * singleton, one TableCreatureItemAbilityData per row keyed by its number column, then overwrites
 * each row's name and description from a table for the current language. The constructor parses
 * the base rows first and calls ReloadStringSheet last, because localisation writes into rows that
 * must already exist in _sheet. Static getters all go through the singleton instance. GetData,
 * GetSheet, GetName and GetDescription compare the cached language with StringTableLoader's
 * current one and reload on a mismatch, so a language switch takes effect on the next such call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// Holds one parsed row of the ability table; fields are set only by the constructor, except
	/// name and description, which ChangeLocalizeData replaces.
	/// </summary>
	public class TableCreatureItemAbilityData  
	{

		protected int _no = 0;

		protected string _iD = "";

		protected string _name = "";

		protected CreatureItemStatusType _statusType = CreatureItemStatusType.None;

		protected ItemOptionType _optionType = ItemOptionType.None;

		protected int _itemBaseValue = 0;

		protected float _itemBaseMulti = 0f;

		protected float _itemBaseRatio = 0f;

		protected string _description = "";

		protected EffectTargetType _activeEffectTarget = EffectTargetType.None;

		protected EffectActionType _activeEffectAction = EffectActionType.None;

		protected float _activeEffectTime = 0f;

		protected EffectSprayType _activeEffectSpray = EffectSprayType.None;

		protected string _activeEffect = "";

		protected string _preturnEffect = "";

		protected string _durationIconName = "";

		protected string _representIconName = "";

		protected RaceType _targetRace = RaceType.None;

		protected ElementalType _targetElemental = ElementalType.None;

		protected GradeType _abilityGradeType = GradeType.None;


		/// <summary>
		/// Maps columns by fixed position, 0 through 19, so a row needs at least 20 columns or
		/// indexing throws IndexOutOfRangeException. Enum columns are parsed as integers and cast,
		/// and the cast does not check that the number is a defined member of the enum.
		/// </summary>
		public TableCreatureItemAbilityData(string[] splitData)  
		{
			_no = System.Convert.ToInt32(splitData[0]);
			_iD = splitData[1];
			_name = splitData[2];
			_statusType = (CreatureItemStatusType)System.Convert.ToInt32(splitData[3]);
			_optionType = (ItemOptionType)System.Convert.ToInt32(splitData[4]);
			_itemBaseValue = System.Convert.ToInt32(splitData[5]);
			// Float columns are read with the invariant culture, so the file's decimal point is
			// read the same whatever the device culture.
			_itemBaseMulti = System.Convert.ToSingle(splitData[6], System.Globalization.CultureInfo.InvariantCulture);
			_itemBaseRatio = System.Convert.ToSingle(splitData[7], System.Globalization.CultureInfo.InvariantCulture);
			_description = splitData[8];
			_activeEffectTarget = (EffectTargetType)System.Convert.ToInt32(splitData[9]);
			_activeEffectAction = (EffectActionType)System.Convert.ToInt32(splitData[10]);
			_activeEffectTime = System.Convert.ToSingle(splitData[11], System.Globalization.CultureInfo.InvariantCulture);
			_activeEffectSpray = (EffectSprayType)System.Convert.ToInt32(splitData[12]);
			_activeEffect = splitData[13];
			_preturnEffect = splitData[14];
			_durationIconName = splitData[15];
			_representIconName = splitData[16];
			_targetRace = (RaceType)System.Convert.ToInt32(splitData[17]);
			_targetElemental = (ElementalType)System.Convert.ToInt32(splitData[18]);
			_abilityGradeType = (GradeType)System.Convert.ToInt32(splitData[19]);
		}
		 

		public int no { get { return _no; } }

		public string iD { get { return _iD; } }

		public string name { get { return _name; } }

		public Creatures.CreatureItemStatusType statusType { get { return _statusType; } }

		public Creatures.ItemOptionType optionType { get { return _optionType; } }

		public int itemBaseValue { get { return _itemBaseValue; } }

		public float itemBaseMulti { get { return _itemBaseMulti; } }

		public float itemBaseRatio { get { return _itemBaseRatio; } }

		public string description { get { return _description; } }

		public Creatures.EffectTargetType activeEffectTarget { get { return _activeEffectTarget; } }

		public Creatures.EffectActionType activeEffectAction { get { return _activeEffectAction; } }

		public float activeEffectTime { get { return _activeEffectTime; } }

		public Creatures.EffectSprayType activeEffectSpray { get { return _activeEffectSpray; } }

		public string activeEffect { get { return _activeEffect; } }

		public string preturnEffect { get { return _preturnEffect; } }

		public string durationIconName { get { return _durationIconName; } }

		public string representIconName { get { return _representIconName; } }

		public Creatures.RaceType targetRace { get { return _targetRace; } }

		public Creatures.ElementalType targetElemental { get { return _targetElemental; } }

		public Creatures.GradeType abilityGradeType { get { return _abilityGradeType; } }

		/// <summary>
		/// Takes a localized row without its number column: element 0 becomes the name and element
		/// 1 the description, so a list with fewer than two entries throws. For example the row
		/// "7\tFlame\tBurns foes" arrives here as ["Flame", "Burns foes"].
		/// </summary>
		public void ChangeLocalizeData(List<string> localizeString)
		{
			_name = localizeString[0];
			_description = localizeString[1];
		}
	}


	class TableCreatureItemAbility : GSingleton<TableCreatureItemAbility>
	{
		/// <summary>
		/// Language whose strings are currently applied to _sheet; stays None until
		/// ReloadStringSheet gets past its early returns.
		/// </summary>
		Language _localize = Language.None;

		/// <summary>
		/// Localized columns keyed by row number, cleared and rebuilt on each language change.
		/// </summary>
		Dictionary<int, List<string>> _stringSheet = new Dictionary<int, List<string>>();

		/// <summary>
		/// Parsed rows keyed by their number column; every static getter reads from this
		/// dictionary.
		/// </summary>
		Dictionary<int, TableCreatureItemAbilityData> _sheet = new Dictionary<int, TableCreatureItemAbilityData>();


		public TableCreatureItemAbility()
		{

			TextAsset csvFile = (TextAsset)ResourceLoader.LoadResource("TableData/162_CreatureItemAbility", typeof(TextAsset));
			string[] lines = csvFile.text.Split('\n');

			// Starts at 1 to skip the header row.
			for (int i=1; i<lines.Length; i++)
			{
					// Keeping only the text before the first CR lets files with LF or CRLF line
					// endings parse the same way.
					string[] split1 = lines[i].Split('\r');
					string[] splitData = split1[0].Split('\t');
					// Blank lines, including the empty piece after a trailing newline, split into
					// a single empty field and are skipped.
					if (splitData.Length <= 1)
							continue;

					TableCreatureItemAbilityData data = new TableCreatureItemAbilityData(splitData);
					// Dictionary.Add throws ArgumentException if two rows share a number, so
					// numbers must be unique in the file.
					_sheet.Add(data.no, data);
			}

			// Must follow the row loop, because localisation looks each localized row up in
			// _sheet.
			ReloadStringSheet(StringTableLoader.instance.curLanguage);
		}


		public Language localize { get { return _localize; } }


		public static int GetTableCount()
		{
			return GSingleton<TableCreatureItemAbility>.instance._sheet.Count;
		}


		/// <summary>
		/// Looks the row up without a key check, so an unknown number throws KeyNotFoundException
		/// with no log entry.
		/// </summary>
		public static TableCreatureItemAbilityData GetData(int tableNo)
		{
			if(GSingleton<TableCreatureItemAbility>.instance.localize != StringTableLoader.instance.curLanguage)
			{
				GSingleton<TableCreatureItemAbility>.instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
			}

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo];
		}


		/// <summary>
		/// Returns the live dictionary, not a copy, after syncing the language, so callers that
		/// modify it change the table for every other caller.
		/// </summary>
		public static Dictionary<int, TableCreatureItemAbilityData> GetSheet()
		{
			if(GSingleton<TableCreatureItemAbility>.instance.localize != StringTableLoader.instance.curLanguage)
			{
				GSingleton<TableCreatureItemAbility>.instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
			}

			return GSingleton<TableCreatureItemAbility>.instance._sheet;
		}

		/// <summary>
		/// Because rows are keyed by their own number, this returns tableNo itself when the key
		/// exists. For a missing key the error is logged first and the indexer then throws
		/// KeyNotFoundException; the per-field getters below follow the same pattern.
		/// </summary>
		public static int GetNo(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].no;
		}

		public static string GetID(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].iD;
		}

		/// <summary>
		/// Checks the key before syncing the language, and reloads only when the cached language
		/// differs, so repeated calls in one language parse nothing.
		/// </summary>
		public static string GetName(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			if(GSingleton<TableCreatureItemAbility>.instance.localize != StringTableLoader.instance.curLanguage)
			{
				GSingleton<TableCreatureItemAbility>.instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
			}

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].name;
		}

		public static Creatures.CreatureItemStatusType GetStatusType(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].statusType;
		}

		public static Creatures.ItemOptionType GetOptionType(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].optionType;
		}

		public static int GetItemBaseValue(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].itemBaseValue;
		}

		public static float GetItemBaseMulti(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].itemBaseMulti;
		}

		public static float GetItemBaseRatio(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].itemBaseRatio;
		}

		/// <summary>
		/// Syncs the language like GetName because description is the other localized column; the
		/// remaining getters skip the check since their fields never change after parsing.
		/// </summary>
		public static string GetDescription(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			if(GSingleton<TableCreatureItemAbility>.instance.localize != StringTableLoader.instance.curLanguage)
			{
				GSingleton<TableCreatureItemAbility>.instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
			}

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].description;
		}

		public static Creatures.EffectTargetType GetActiveEffectTarget(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].activeEffectTarget;
		}

		public static Creatures.EffectActionType GetActiveEffectAction(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].activeEffectAction;
		}

		public static float GetActiveEffectTime(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].activeEffectTime;
		}

		public static Creatures.EffectSprayType GetActiveEffectSpray(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].activeEffectSpray;
		}

		public static string GetActiveEffect(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].activeEffect;
		}

		public static string GetPreturnEffect(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].preturnEffect;
		}

		public static string GetDurationIconName(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].durationIconName;
		}

		public static string GetRepresentIconName(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].representIconName;
		}

		public static Creatures.RaceType GetTargetRace(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].targetRace;
		}

		public static Creatures.ElementalType GetTargetElemental(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].targetElemental;
		}

		public static Creatures.GradeType GetAbilityGradeType(int tableNo)
		{
			if(!GSingleton<TableCreatureItemAbility>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemAbility>.instance._sheet[tableNo].abilityGradeType;
		}

		/// <summary>
		/// Replaces name and description in every row listed in the localized file for the given
		/// language. None is ignored, and a language already applied returns at once, which keeps
		/// the checks in the getters cheap.
		/// </summary>
		public void ReloadStringSheet(Language nation)
		{
			if(nation == Language.None)
				return;

			if(_localize == nation)
				return;

			// Recorded before parsing; the equality test above relies on this value.
			_localize = nation;

			_stringSheet.Clear();


			// The file name is the enum member's name appended to the base name, so each Language
			// value used needs a matching resource.
			string fullLocalFilename = "TableDataLocalize/162_CreatureItemAbility_" + nation.ToString();

			TextAsset loadLocalfile = (TextAsset)ResourceLoader.LoadResource(fullLocalFilename, typeof(TextAsset));

			string[] localLines = loadLocalfile.text.Split('\n');

			for (int i=1; i<localLines.Length; i++)
			{
				string[] split1 = localLines[i].Split('\r');
				string[] splitData = split1[0].Split('\t');
				if (splitData.Length <= 1)
					continue;

				// Column 0 is the row number; the remaining columns, in order, are passed to
				// ChangeLocalizeData.
				int _no = System.Convert.ToInt32(splitData[0]);

				List<string> localizeString = new List<string>();

				for(int j=1; j<splitData.Length; j++)
				{
					localizeString.Add(splitData[j]);
				}

				// Add throws ArgumentException if the localized file repeats a number.
				_stringSheet.Add(_no, localizeString);

				// Throws KeyNotFoundException if the localized file has a number absent from the
				// base table; rows not listed in the localized file keep their previous text.
				_sheet[_no].ChangeLocalizeData(localizeString);

			}
		}
	}
}

/*
 * Loads a tab-separated creature item table from a text resource and serves lookups over it
 * through a shared singleton instance. Each data row becomes a TableCreatureItemData, stored in a
 * dictionary keyed by its first column. TableCreatureItemData parses at least 53 columns into
 * typed fields and drops "-1" entries from its multi-slot lists. After loading, the constructor
 * applies name and description strings from a per-language resource. Getters that return localized
 * text or whole rows reload those strings first if the current language has changed. A few helpers
 * derive values from the columns: next-level exp through TableCreatureItemExp, level-scaled sell
 * gold, and sprite names.
 */
#define ENABLE_LOG
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Creatures
{
	/// <summary>
	/// One parsed table row. Fields are set once by the constructor, except name and description,
	/// which ChangeLocalizeData overwrites whenever a language is applied.
	/// </summary>
	public class TableCreatureItemData
	{
		protected int         _no;                                                              //_no
		protected string      _iD;                                                              //_id
		protected string      _name;                                                            //_name_string
		protected CreatureItemType      _itemType;                                                        //_item_type
		protected int         _itemRarity;                                                      //_item_rarity
		protected ItemGachaType      _gachaClass;                                                      //_gacha_class
		protected int         _itemGetFrequency;                                                //_item_get_frequency
		protected CreatureStatType      _itemRestrictType;                                                //_item_restrict_type
		protected int         _checkTrancendenCount;                                            //_check_trancenden_count
		protected int         _itemMaxLevel;                                                    //_item_max_level
		protected int         _creatureItemExpTable;                                            //_creature_item_exp_table
		protected int         _itemBasicExp;                                                    //_item_basic_exp
		protected int         _itemLevelUpCostGold;                                             //_item_level_up_cost_gold
		protected CreatureItemStatusType      _statusType;                                                      //_status_type
		protected ItemOptionType      _optionType;                                                      //_option_type
		protected int         _itemBaseValue;                                                   //_item_base_value
		protected int         _itemIncreaseValue;                                               //_item_increase_value
		/// <summary>
		/// Filled from column 17 alone, so it holds zero or one entry.
		/// </summary>
		protected List<int>   _itemAbilityList              = new List<int>();                  //_item_ability!
		protected int         _randomItemAbility;                                               //_random_item_ability
		protected int         _itemEvoTier;                                                     //_item_evo_tier
		protected int         _itemEvolution;                                                   //_item_evolution
		/// <summary>
		/// Filled from columns 21 to 25 in column order. Slots holding "-1" are skipped rather than
		/// stored, so a list index is not a slot number. For example, slots 7, -1, 9, -1, -1 give
		/// [7, 9], and index 1 is the value from the third slot.
		/// </summary>
		protected List<int>   _itemEvoCreatureList          = new List<int>();                  //_item_evo_creature!
		/// <summary>
		/// Same compaction as the creature list, from columns 26 to 30, so it holds at most five
		/// entries.
		/// </summary>
		protected List<int>   _itemEvoMaterialList          = new List<int>();                  //_item_evo_material!
		protected int         _itemEvoGold;                                                     //_item_evo_gold
		protected int         _itemSellGold;                                                    //_item_sell_gold
		protected string      _itemResourceNo;                                                  //_item_resource_name
		protected string      _itemIllustName;                                                  //_item_illust_name
		protected string      _itemIllustAtlasName;                                             //_item_illust_atlas_name
		protected string      _itemPotraitName;                                                 //_item_potrait_name
		protected string      _itemPotraitAtlasName;                                            //_item_potrait_atlas_name
		protected string      _itemDropImgName;                                                 //_item_drop_img_name
		protected int         _itemNo;                                                          //_item_no
		protected string      _simpleItemDescription;                                           //_simple_item_description_string
		protected int         _maxRarity;                                                       //_max_rarity
		protected int         _itemDropInfoNo;                                                  //_item_drop_info_no
		protected int         _itemGainInfoNo;                                                  //_item_gain_info_no
		protected CreatureItemGrade      _itemGradeType;                                                   //_item_grade_type
		protected int         _unequipItemCost;                                                 //_unequip_item_cost
		/// <summary>
		/// Compacted from the seven columns 46 to 52, so it holds zero to seven entries in column
		/// order.
		/// </summary>
		protected List<int>   _gachaSecondTypeList          = new List<int>();                  //_gacha_second_type!

		/// <summary>
		/// Expects the caller to have removed the trailing carriage return and split on tabs.
		/// Indices 0 to 52 are read directly, so a row with fewer than 53 fields throws
		/// IndexOutOfRangeException. Numeric fields go through Convert.ToInt32, which throws
		/// FormatException on non-numeric text and OverflowException outside the int range. Enum
		/// casts accept any integer without checking that it is a defined member.
		/// </summary>
		public TableCreatureItemData(string[] splitData)
		{
			_no = Convert.ToInt32(splitData[0]); // _no
			_iD = splitData[1]; // _id
			_name = splitData[2]; // _name_string
			_itemType = (CreatureItemType)Convert.ToInt32(splitData[3]); // _item_type
			_itemRarity = Convert.ToInt32(splitData[4]); // _item_rarity
			_gachaClass = (ItemGachaType)Convert.ToInt32(splitData[5]); // _gacha_class
			_itemGetFrequency = Convert.ToInt32(splitData[6]); // _item_get_frequency
			_itemRestrictType = (CreatureStatType)Convert.ToInt32(splitData[7]); // _item_restrict_type
			_checkTrancendenCount = Convert.ToInt32(splitData[8]); // _check_trancenden_count
			_itemMaxLevel = Convert.ToInt32(splitData[9]); // _item_max_level
			_creatureItemExpTable = Convert.ToInt32(splitData[10]); // _creature_item_exp_table
			_itemBasicExp = Convert.ToInt32(splitData[11]); // _item_basic_exp
			_itemLevelUpCostGold = Convert.ToInt32(splitData[12]); // _item_level_up_cost_gold
			_statusType = (CreatureItemStatusType)Convert.ToInt32(splitData[13]); // _status_type
			_optionType = (ItemOptionType)Convert.ToInt32(splitData[14]); // _option_type
			_itemBaseValue = Convert.ToInt32(splitData[15]); // _item_base_value
			_itemIncreaseValue = Convert.ToInt32(splitData[16]); // _item_increase_value
			// The empty-slot test is an exact text comparison, so only the literal "-1" leaves the
			// slot out. Any other text is parsed and added.
			if (splitData[17] != "-1") { _itemAbilityList.Add(Convert.ToInt32(splitData[17])); } // _item_ability!
			_randomItemAbility = Convert.ToInt32(splitData[18]); // _random_item_ability
			_itemEvoTier = Convert.ToInt32(splitData[19]); // _item_evo_tier
			_itemEvolution = Convert.ToInt32(splitData[20]); // _item_evolution
			// These five checks run in slot order, and that order is what the ByOrder getters
			// index into.
			if (splitData[21] != "-1") { _itemEvoCreatureList.Add(Convert.ToInt32(splitData[21])); } // _item_evo_creature!
			if (splitData[22] != "-1") { _itemEvoCreatureList.Add(Convert.ToInt32(splitData[22])); } // _item_evo_creature2!
			if (splitData[23] != "-1") { _itemEvoCreatureList.Add(Convert.ToInt32(splitData[23])); } // _item_evo_creature3!
			if (splitData[24] != "-1") { _itemEvoCreatureList.Add(Convert.ToInt32(splitData[24])); } // _item_evo_creature4!
			if (splitData[25] != "-1") { _itemEvoCreatureList.Add(Convert.ToInt32(splitData[25])); } // _item_evo_creature5!
			if (splitData[26] != "-1") { _itemEvoMaterialList.Add(Convert.ToInt32(splitData[26])); } // _item_evo_material!
			if (splitData[27] != "-1") { _itemEvoMaterialList.Add(Convert.ToInt32(splitData[27])); } // _item_evo_material2!
			if (splitData[28] != "-1") { _itemEvoMaterialList.Add(Convert.ToInt32(splitData[28])); } // _item_evo_material3!
			if (splitData[29] != "-1") { _itemEvoMaterialList.Add(Convert.ToInt32(splitData[29])); } // _item_evo_material4!
			if (splitData[30] != "-1") { _itemEvoMaterialList.Add(Convert.ToInt32(splitData[30])); } // _item_evo_material5!
			_itemEvoGold = Convert.ToInt32(splitData[31]); // _item_evo_gold
			_itemSellGold = Convert.ToInt32(splitData[32]); // _item_sell_gold
			_itemResourceNo = splitData[33]; // _item_resource_name
			_itemIllustName = splitData[34]; // _item_illust_name
			_itemIllustAtlasName = splitData[35]; // _item_illust_atlas_name
			_itemPotraitName = splitData[36]; // _item_potrait_name
			_itemPotraitAtlasName = splitData[37]; // _item_potrait_atlas_name
			_itemDropImgName = splitData[38]; // _item_drop_img_name
			_itemNo = Convert.ToInt32(splitData[39]); // _item_no
			_simpleItemDescription = splitData[40]; // _simple_item_description_string
			_maxRarity = Convert.ToInt32(splitData[41]); // _max_rarity
			_itemDropInfoNo = Convert.ToInt32(splitData[42]); // _item_drop_info_no
			_itemGainInfoNo = Convert.ToInt32(splitData[43]); // _item_gain_info_no
			_itemGradeType = (CreatureItemGrade)Convert.ToInt32(splitData[44]); // _item_grade_type
			_unequipItemCost = Convert.ToInt32(splitData[45]); // _unequip_item_cost
			// Seven optional slots. Each value that is not "-1" is appended, so the list length
			// equals the number of filled slots.
			if (splitData[46] != "-1") { _gachaSecondTypeList.Add(Convert.ToInt32(splitData[46])); } // _gacha_second_type!
			if (splitData[47] != "-1") { _gachaSecondTypeList.Add(Convert.ToInt32(splitData[47])); } // _gacha_second_type2!
			if (splitData[48] != "-1") { _gachaSecondTypeList.Add(Convert.ToInt32(splitData[48])); } // _gacha_second_type3!
			if (splitData[49] != "-1") { _gachaSecondTypeList.Add(Convert.ToInt32(splitData[49])); } // _gacha_second_type4!
			if (splitData[50] != "-1") { _gachaSecondTypeList.Add(Convert.ToInt32(splitData[50])); } // _gacha_second_type5!
			if (splitData[51] != "-1") { _gachaSecondTypeList.Add(Convert.ToInt32(splitData[51])); } // _gacha_second_type6!
			if (splitData[52] != "-1") { _gachaSecondTypeList.Add(Convert.ToInt32(splitData[52])); } // _gacha_second_type7!
		}

		/// <summary>
		/// Getters only. The three List properties return the row's own list objects, so a caller
		/// that modifies a returned list changes the table for every later reader.
		/// </summary>
		public int        no                                   { get { return _no; } }
		public string     iD                                   { get { return _iD; } }
		public string     name                                 { get { return _name; } }
		public CreatureItemType     itemType                             { get { return _itemType; } }
		public int        itemRarity                           { get { return _itemRarity; } }
		public ItemGachaType     gachaClass                           { get { return _gachaClass; } }
		public int        itemGetFrequency                     { get { return _itemGetFrequency; } }
		public CreatureStatType     itemRestrictType                     { get { return _itemRestrictType; } }
		public int        checkTrancendenCount                 { get { return _checkTrancendenCount; } }
		public int        itemMaxLevel                         { get { return _itemMaxLevel; } }
		public int        creatureItemExpTable                 { get { return _creatureItemExpTable; } }
		public int        itemBasicExp                         { get { return _itemBasicExp; } }
		public int        itemLevelUpCostGold                  { get { return _itemLevelUpCostGold; } }
		public CreatureItemStatusType     statusType                           { get { return _statusType; } }
		public ItemOptionType     optionType                           { get { return _optionType; } }
		public int        itemBaseValue                        { get { return _itemBaseValue; } }
		public int        itemIncreaseValue                    { get { return _itemIncreaseValue; } }
		public List<int>  itemAbilityList                      { get { return _itemAbilityList; } }
		public int        randomItemAbility                    { get { return _randomItemAbility; } }
		public int        itemEvoTier                          { get { return _itemEvoTier; } }
		public int        itemEvolution                        { get { return _itemEvolution; } }
		public List<int>  itemEvoCreatureList                  { get { return _itemEvoCreatureList; } }
		public List<int>  itemEvoMaterialList                  { get { return _itemEvoMaterialList; } }
		public int        itemEvoGold                          { get { return _itemEvoGold; } }
		public int        itemSellGold                         { get { return _itemSellGold; } }
		public string     itemResourceNo                       { get { return _itemResourceNo; } }
		public string     itemIllustName                       { get { return _itemIllustName; } }
		public string     itemIllustAtlasName                  { get { return _itemIllustAtlasName; } }
		public string     itemPotraitName                      { get { return _itemPotraitName; } }
		public string     itemPotraitAtlasName                 { get { return _itemPotraitAtlasName; } }
		public string     itemDropImgName                      { get { return _itemDropImgName; } }
		public int        itemNo                               { get { return _itemNo; } }
		public string     simpleItemDescription                { get { return _simpleItemDescription; } }
		public int        maxRarity                            { get { return _maxRarity; } }
		public int        itemDropInfoNo                       { get { return _itemDropInfoNo; } }
		public int        itemGainInfoNo                       { get { return _itemGainInfoNo; } }
		public CreatureItemGrade     itemGradeType                        { get { return _itemGradeType; } }
		public int        unequipItemCost                      { get { return _unequipItemCost; } }
		public List<int>  gachaSecondTypeList                  { get { return _gachaSecondTypeList; } }

		/// <summary>
		/// Takes the localized columns that follow the key in the language file, in order: entry 0
		/// replaces the name and entry 1 the short description. A list with fewer than two entries
		/// throws ArgumentOutOfRangeException. The values are overwritten in place, so every holder
		/// of this row object sees the new language at once.
		/// </summary>
		public void ChangeLocalizeData(List<string> localizeString)
		{
			_name = localizeString[0];
			_simpleItemDescription = localizeString[1];
		}
	}

	/// <summary>
	/// Every static accessor goes through instance. The first access therefore runs the
	/// constructor, which reads the whole table and the localized strings.
	/// </summary>
	class TableCreatureItem : GSingleton<TableCreatureItem>
	{
		/// <summary>
		/// The language whose strings are currently applied to _sheet. It stays at the enum's
		/// default value until the first successful ReloadStringSheet.
		/// </summary>
		private Language                                       _localize;
		/// <summary>
		/// Localized columns of the current language, keyed by the same row number as _sheet.
		/// </summary>
		private Dictionary<int, List<string>>                  _stringSheet  = new Dictionary<int, List<string>>();                                  // 문자열 시트
		/// <summary>
		/// Rows keyed by their no column. Row objects are created once and only have their
		/// localized text replaced afterwards.
		/// </summary>
		private Dictionary<int, TableCreatureItemData>         _sheet        = new Dictionary<int, TableCreatureItemData>();                                 // 시트

		public TableCreatureItem()
		{
			// The cast assumes the loaded object is a TextAsset, and the next line reads its text
			// straight away.
			var txtAsset    = (TextAsset)ResourceLoader.LoadResource("TableData/160_CreatureItem", typeof(TextAsset));
			var txtData     = txtAsset.text.Split('\n');

			// Starts at 1 because row 0 is the header line.
			for (int row = 1; row < txtData.Length; row++)
			{
				// Keeping only the part before '\r' strips the carriage return of CRLF line
				// endings, which would otherwise stay attached to the last column.
				var splitRow    = txtData[row].Split('\r');
				var splitData   = splitRow[0].Split('\t');
				// A blank line, such as the empty piece after a final newline, splits into a
				// single field and is skipped.
				if (splitData.Length <= 1)
				{
					continue;
				}

				var tableData = new TableCreatureItemData(splitData);
				// Dictionary.Add throws ArgumentException if two rows share the same no value.
				_sheet.Add(tableData.no, tableData);
			}

			// Applies the strings of the current language right away, so rows hold localized text
			// from their first use.
			ReloadStringSheet(StringTableLoader.instance.curLanguage);
		}

		public Language localize                       { get { return _localize; } }

		/// <summary>
		/// No language check here, because the row count does not depend on the language.
		/// </summary>
		public static int GetTableCount()               { return instance._sheet.Count; }		

		/// <summary>
		/// The language check comes first so that the returned row's name and description match the
		/// current language. A missing key throws KeyNotFoundException without a log entry.
		/// </summary>
		public static TableCreatureItemData GetData(int tableNo)
		{
			if (instance.localize != StringTableLoader.instance.curLanguage)
				instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);

			return instance._sheet[tableNo];
		}

		/// <summary>
		/// Returns the live dictionary, not a copy. Adding or removing entries through it changes
		/// the table for all callers.
		/// </summary>
		public static Dictionary<int, TableCreatureItemData> GetSheet()
		{
			if (instance.localize != StringTableLoader.instance.curLanguage)
				instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);

			return instance._sheet;
		}

		// _no Column
		public static int GetNo(int tableNo)
		{
			// The key check only logs. The indexer on the next line still throws
			// KeyNotFoundException for a missing key, so a bad key both logs and throws. The same
			// applies to every column getter below. Getters of non-text columns skip the language
			// check, since their values never change with the language.
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].no;
		}

		// _id Column
		public static string GetID(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].iD;
		}

		// _name_string Column
		public static string GetName(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}

			// Name is one of the two localized columns, so the current language is applied before
			// it is read.
			if (instance.localize != StringTableLoader.instance.curLanguage)
				instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);

			return instance._sheet[tableNo].name;
		}

		// _item_type Column
		public static CreatureItemType GetItemType(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemType;
		}

		// _item_rarity Column
		public static int GetItemRarity(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemRarity;
		}

		// _gacha_class Column
		public static ItemGachaType GetGachaClass(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].gachaClass;
		}

		// _item_get_frequency Column
		public static int GetItemGetFrequency(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemGetFrequency;
		}

		// _item_restrict_type Column
		public static CreatureStatType GetItemRestrictType(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemRestrictType;
		}

		// _check_trancenden_count Column
		public static int GetCheckTrancendenCount(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].checkTrancendenCount;
		}

		// _item_max_level Column
		public static int GetItemMaxLevel(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemMaxLevel;
		}

		// _creature_item_exp_table Column
		public static int GetCreatureItemExpTable(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].creatureItemExpTable;
		}

		// _item_basic_exp Column
		public static int GetItemBasicExp(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemBasicExp;
		}

		// _item_level_up_cost_gold Column
		public static int GetItemLevelUpCostGold(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemLevelUpCostGold;
		}

		// _status_type Column
		public static CreatureItemStatusType GetStatusType(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].statusType;
		}

		// _option_type Column
		public static ItemOptionType GetOptionType(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].optionType;
		}

		// _item_base_value Column
		public static int GetItemBaseValue(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemBaseValue;
		}

		// _item_increase_value Column
		public static int GetItemIncreaseValue(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemIncreaseValue;
		}

		// _item_ability Column
		public static List<int> GetItemAbilityList(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemAbilityList;
		}

		// _item_ability Column by order
		public static int GetItemAbilityByOrder(int tableNo, int order)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			// order indexes the compacted ability list. This list holds at most one entry, so only
			// order 0 works, and only when column 17 was not "-1". Any other order throws
			// ArgumentOutOfRangeException.
			return instance._sheet[tableNo].itemAbilityList[order];
		}

		// _random_item_ability Column
		public static int GetRandomItemAbility(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].randomItemAbility;
		}

		// _item_evo_tier Column
		public static int GetItemEvoTier(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemEvoTier;
		}

		// _item_evolution Column
		public static int GetItemEvolution(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemEvolution;
		}

		// _item_evo_creature Column
		public static List<int> GetItemEvoCreatureList(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemEvoCreatureList;
		}

		// _item_evo_creature Column by order
		public static int GetItemEvoCreatureByOrder(int tableNo, int order)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			// order counts filled slots only, so order 1 is the second non-"-1" creature slot, not
			// necessarily the second column. An order at or past the list count throws
			// ArgumentOutOfRangeException.
			return instance._sheet[tableNo].itemEvoCreatureList[order];
		}

		// _item_evo_material Column
		public static List<int> GetItemEvoMaterialList(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemEvoMaterialList;
		}

		// _item_evo_material Column by order
		public static int GetItemEvoMaterialByOrder(int tableNo, int order)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			// Same compacted indexing as the creature list: order runs from 0 to one less than the
			// number of filled material slots.
			return instance._sheet[tableNo].itemEvoMaterialList[order];
		}

		// _item_evo_gold Column
		public static int GetItemEvoGold(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemEvoGold;
		}

		// _item_sell_gold Column
		public static int GetItemSellGold(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemSellGold;
		}

		// _item_resource_name Column
		public static string GetItemResourceNo(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemResourceNo;
		}

		// _item_illust_name Column
		public static string GetItemIllustName(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemIllustName;
		}

		// _item_illust_atlas_name Column
		public static string GetItemIllustAtlasName(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemIllustAtlasName;
		}

		// _item_potrait_name Column
		public static string GetItemPotraitName(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemPotraitName;
		}

		// _item_potrait_atlas_name Column
		public static string GetItemPotraitAtlasName(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemPotraitAtlasName;
		}

		// _item_drop_img_name Column
		public static string GetItemDropImgName(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemDropImgName;
		}

		// _item_no Column
		public static int GetItemNo(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemNo;
		}

		// _simple_item_description_string Column
		public static string GetSimpleItemDescription(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}

			// Description is the second localized column, so it gets the same language check as
			// GetName.
			if (instance.localize != StringTableLoader.instance.curLanguage)
				instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);

			return instance._sheet[tableNo].simpleItemDescription;
		}

		// _max_rarity Column
		public static int GetMaxRarity(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].maxRarity;
		}

		// _item_drop_info_no Column
		public static int GetItemDropInfoNo(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemDropInfoNo;
		}

		// _item_gain_info_no Column
		public static int GetItemGainInfoNo(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemGainInfoNo;
		}

		// _item_grade_type Column
		public static CreatureItemGrade GetItemGradeType(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].itemGradeType;
		}

		// _unequip_item_cost Column
		public static int GetUnequipItemCost(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].unequipItemCost;
		}

		// _gacha_second_type Column
		public static List<int> GetGachaSecondTypeList(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			return instance._sheet[tableNo].gachaSecondTypeList;
		}

		// _gacha_second_type Column by order
		public static int GetGachaSecondTypeByOrder(int tableNo, int order)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			// Indexes the compacted gacha list. With slots 3, -1, 5 and the rest "-1", order 1
			// returns 5 and order 2 throws.
			return instance._sheet[tableNo].gachaSecondTypeList[order];
		}
		//--------------------------------------------------------------------/
		//--- PLEASE CREATE CUSTOM FUNCTION BELOW THIS SCRIPT. -------------/
		//--------------------------------------------------------------------/
		public void ReloadStringSheet(Language nation)
		{
			// Language.None leaves _localize and the strings unchanged. While the current language
			// is None, each localized getter calls here again and returns at this point.
			if (nation == Language.None)
			{
				return;
			}
			// Reloading the already applied language is skipped, which keeps the per-call checks
			// in the getters cheap. _localize is updated before the file is read, so if loading
			// throws, that language still counts as applied and is not retried by this check.
			if (_localize == nation)
				return;
			else
				_localize = nation;
			// Cleared so that the Add calls below do not collide with keys from the previous
			// language.
			_stringSheet.Clear();

			// The resource name is the fixed prefix followed by the enum member's name, so each
			// Language value needs a resource named exactly that way.
			string reName     = @"TableDataLocalize/160_CreatureItem_" + nation.ToString();
			TextAsset txtFile = (TextAsset)ResourceLoader.LoadResource(reName, typeof(TextAsset));

			var txtData   = txtFile.text.Split('\n');

			// Row 0 is a header, and rows are split the same way as the main table, including
			// carriage return stripping and skipping blank lines.
			for (int row = 1; row < txtData.Length; row++)
			{
				var splitRow    = txtData[row].Split('\r');
				var splitData   = splitRow[0].Split('\t');

				if (splitData.Length <= 1)
				{
					continue;
				}

				// The first column must match a no value in the main table.
				var descriptionIndex = Convert.ToInt32(splitData[0]);
				List<string> data = new List<string>();

				// All columns after the key are kept in order. ChangeLocalizeData reads only the
				// first two; any extras remain only in _stringSheet.
				for (int column = 1; column < splitData.Length; column++)
				{
					data.Add(splitData[column]);
				}
				// A repeated key within one language file throws ArgumentException.
				_stringSheet.Add(descriptionIndex, data);
				// A key missing from _sheet throws KeyNotFoundException and stops the reload
				// partway. Rows absent from the language file keep whatever text was applied
				// before.
				_sheet[descriptionIndex].ChangeLocalizeData(data);
			}
		}
		/// <summary>
		/// Returns -1 once level reaches the item's max level, meaning no further level exists.
		/// Otherwise it looks up this item's exp table id and asks TableCreatureItemExp for the
		/// entry at index level - 1. For example, with max level 10, level 3 reads index 2 and
		/// level 10 returns -1. An unknown item number logs and throws inside GetItemMaxLevel.
		/// </summary>
		public static int GetExpFromExpTable(int itemTableIndex, int level)
		{
			int itemMaxLevel = GetItemMaxLevel(itemTableIndex);
			
			if( level >= itemMaxLevel){
				return -1;
			}

			int nextLevelUpExp = TableCreatureItemExp.GetNextItemLevelExpByOrder(GetCreatureItemExpTable(itemTableIndex),level-1);			
			return nextLevelUpExp;
		}

		public static int  GetSellGoldWithLevel(int itemTableNo, int level){
			float baseGold = GetItemSellGold(itemTableNo);

			// Adds 5% of the base per level above 1, computed in float and truncated toward zero
			// by the cast. For base 1000 at level 5: 1000 + 4 * 0.05 * 1000 = 1200. For base 333
			// at level 2: 333 + 16.65 = 349.65, which returns 349. Level 1 returns the base
			// unchanged.
			float gold = baseGold + (level -1)*0.05f * baseGold;
			return (int)gold;
		}

		/// <summary>
		/// Built from the resource column passed to Util.Text.StringFormat with a fixed prefix, not
		/// from the portrait name column.
		/// </summary>
		public static string GetPortraitName(int tableIndex){

			string resourceNo = GetItemResourceNo(tableIndex);
			return Util.Text.StringFormat("ui_itemportrait_",resourceNo);
		}
		/// <summary>
		/// Same as GetPortraitName but with the illustration prefix. Both depend on the resource
		/// column only.
		/// </summary>
		public static string GetIllustName(int tableIndex){
			string resourceNo = GetItemResourceNo(tableIndex);
			return Util.Text.StringFormat("ui_itemillust_",resourceNo);
		}
	}
}

/*
 * Loads the skill table into a dictionary keyed by skill number, then overlays the localized texts
 * of the current language from a matching localize sheet. Every static getter fetches its row
 * through GetRow, which first re-runs ReloadStringSheet with the current language, so texts follow
 * a language switch on the next lookup. The GetResult helpers turn a row's value, multi or ratio
 * into a number using the caller's attack, base value or max HP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The creature skills (rows are TableCreatureSkillData). The GetResultBy... results are those of
/// skill level 1; callers add the level increases.
/// </summary>
class TableCreatureSkill : GSingleton<TableCreatureSkill>
{
	/// <summary>
	/// The language whose localize sheet was last applied. ReloadStringSheet compares against it
	/// and skips the reload while it is unchanged.
	/// </summary>
	private Language _localize;
	private Dictionary<int, TableCreatureSkillData> _sheet = new Dictionary<int, TableCreatureSkillData>();

	public TableCreatureSkill()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/111_CreatureSkill", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// The header line is skipped, each line is cut at '\r' and tab-split, and blank lines
			// are skipped. A repeated skill number makes Add throw ArgumentException.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableCreatureSkillData data = new TableCreatureSkillData(splitData);
			_sheet.Add(data.no, data);
		}
		// This must run after the sheet is filled, because the localize rows are written into rows
		// already in _sheet.
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	/// <summary>
	/// Each Get... getter returns one field of the row unchanged. All of them pass through GetRow,
	/// so every call also performs the language check.
	/// </summary>
	public static int GetActiveCombo(int tableNo)
	{ return GetRow(tableNo).activeCombo; }

	public static string GetActiveEffect(int tableNo)
	{ return GetRow(tableNo).activeEffect; }

	public static EffectActionType GetActiveEffectAction(int tableNo)
	{ return GetRow(tableNo).activeEffectAction; }

	public static float GetActiveEffectDestroyTime(int tableNo)
	{ return GetRow(tableNo).activeEffectDestroyTime; }

	public static EffectSprayType GetActiveEffectSpray(int tableNo)
	{ return GetRow(tableNo).activeEffectSpray; }

	public static EffectTargetType GetActiveEffectTarget(int tableNo)
	{ return GetRow(tableNo).activeEffectTarget; }

	public static float GetActiveEffectTime(int tableNo)
	{ return GetRow(tableNo).activeEffectTime; }

	public static ActiveType GetActivePoint(int tableNo)
	{ return GetRow(tableNo).activePoint; }

	public static string GetAddEffectName(int tableNo)
	{ return GetRow(tableNo).addEffectName; }

	public static float GetAddEffectTime(int tableNo)
	{ return GetRow(tableNo).addEffectTime; }

	public static string GetAfterEffect(int tableNo)
	{ return GetRow(tableNo).afterEffect; }

	public static float GetAfterEffectDestroyTime(int tableNo)
	{ return GetRow(tableNo).afterEffectDestroyTime; }

	public static EffectTargetType GetAfterEffectTarget(int tableNo)
	{ return GetRow(tableNo).afterEffectTarget; }

	public static float GetAfterEffectTime(int tableNo)
	{ return GetRow(tableNo).afterEffectTime; }

	public static SkillCasterType GetCaster(int tableNo)
	{ return GetRow(tableNo).caster; }

	public static int GetChainedSkillNo(int tableNo)
	{ return GetRow(tableNo).chainedSkillNo; }

	public static GradeType GetCreatureAbilityGrade(int tableNo)
	{ return GetRow(tableNo).creatureAbilityGrade; }

	/// <summary>
	/// Once a localize sheet has been applied, this text comes from it; before that, it is the main
	/// sheet's cell.
	/// </summary>
	public static string GetDescription(int tableNo)
	{ return GetRow(tableNo).description; }

	public static int GetDuelSkillEffNo(int tableNo)
	{ return GetRow(tableNo).duelSkillEffNo; }

	public static int GetDuration(int tableNo)
	{ return GetRow(tableNo).duration; }

	public static string GetDurationEffect(int tableNo)
	{ return GetRow(tableNo).durationEffect; }

	public static string GetDurationIconName(int tableNo)
	{ return GetRow(tableNo).durationIconName; }

	public static ElementalType GetElemental(int tableNo)
	{ return GetRow(tableNo).elemental; }

	public static float GetIncreaseMulti(int tableNo)
	{ return GetRow(tableNo).increaseMulti; }

	public static float GetIncreaseRatio(int tableNo)
	{ return GetRow(tableNo).increaseRatio; }

	public static int GetIncreaseValue(int tableNo)
	{ return GetRow(tableNo).increaseValue; }

	public static int GetInterval(int tableNo)
	{ return GetRow(tableNo).interval; }

	public static int GetMaxEnergy(int tableNo)
	{ return GetRow(tableNo).maxEnergy; }

	public static int GetMaxEnergyStackCount(int tableNo)
	{ return GetRow(tableNo).maxEnergyStackCount; }

	public static int GetMaxSkillLevel(int tableNo)
	{ return GetRow(tableNo).maxSkillLevel; }

	public static float GetMulti(int tableNo)
	{ return GetRow(tableNo).multi; }

	public static string GetName(int tableNo)
	{ return GetRow(tableNo).name; }

	public static string GetPreturnEffect(int tableNo)
	{ return GetRow(tableNo).preturnEffect; }

	public static SkillPrimaryType GetPrimaryType(int tableNo)
	{ return GetRow(tableNo).primaryType; }

	public static int GetRange(int tableNo)
	{ return GetRow(tableNo).range; }

	public static float GetRatio(int tableNo)
	{ return GetRow(tableNo).ratio; }

	public static SkillSecondaryType GetSecondaryType(int tableNo)
	{ return GetRow(tableNo).secondaryType; }

	public static ElementalType GetTargetElemental(int tableNo)
	{ return GetRow(tableNo).targetElemental; }

	public static float GetTargetHpRatioAbove(int tableNo)
	{ return GetRow(tableNo).targetHpRatioAbove; }

	public static float GetTargetHpRatioBelow(int tableNo)
	{ return GetRow(tableNo).targetHpRatioBelow; }

	public static RaceType GetTargetRace(int tableNo)
	{ return GetRow(tableNo).targetRace; }

	public static float GetUpgradeMulti(int tableNo)
	{ return GetRow(tableNo).upgradeMulti; }

	public static float GetUpgradeRatio(int tableNo)
	{ return GetRow(tableNo).upgradeRatio; }

	public static int GetUpgradeValue(int tableNo)
	{ return GetRow(tableNo).upgradeValue; }

	public static int GetValue(int tableNo)
	{ return GetRow(tableNo).value; }

	/// <summary>
	/// Returns the row's int value widened to float, with no scaling by the caller's stats.
	/// </summary>
	public static float GetResultByValue(int tableNo)
	{
		return GetRow(tableNo).value;
	}

	/// <summary>
	/// Scales the caller's attack by the row's multi: attack 200 with multi 1.5 gives 300.
	/// </summary>
	public static float GetResultByMulti(int tableNo, float attack)
	{
		return attack * GetRow(tableNo).multi;
	}

	/// <summary>
	/// Multiplies baseValue by the row's ratio: base 1000 with ratio 0.1 gives 100.
	/// </summary>
	public static float GetResultByRatio(int tableNo, int baseValue)
	{
		return baseValue * GetRow(tableNo).ratio;
	}

	/// <summary>
	/// The same product as GetResultByRatio, with maxHp as the base: maxHp 2400 with ratio 0.25
	/// gives 600.
	/// </summary>
	public static float GetResultHealRatio(int tableNo, int maxHp)
	{
		return maxHp * GetRow(tableNo).ratio;
	}

	private static TableCreatureSkillData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// This runs on every lookup, even after an unknown key was logged. It returns at once
		// unless the current language differs from the one last applied, so only the first lookup
		// after a switch reloads texts.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/111_CreatureSkill_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		// Language.None and the language already applied both leave the rows untouched.
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/111_CreatureSkill_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			// Column 0 is the skill number. Removing it keeps the texts in order, so
			// localizeString[0] is column 1 of the localize sheet.
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			// A number in the localize sheet with no row in the main sheet makes this indexer
			// throw KeyNotFoundException. Rows absent from the localize sheet keep their previous
			// texts.
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}

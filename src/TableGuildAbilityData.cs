/*
 * Holds one guild ability row: the number, the ability kind cast from column 1, the index of the
 * skill behind it, an icon string and the level the ability opens at.
 */
using System;
using Creatures;

/// <summary>
/// One row of TableGuildAbility (TableData/512_GuildAbility).
/// </summary>
public class TableGuildAbilityData
{
	protected int _no;
	protected GuildAbilityType _abilityType;
	protected int _guildAbilityIndex;
	protected string _abilityicon;
	protected int _openAbilityLevel;

	public TableGuildAbilityData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// The cast accepts any integer, so a value with no GuildAbilityType member is kept as it
		// is.
		_abilityType = (GuildAbilityType)Convert.ToInt32(splitData[1]);
		_guildAbilityIndex = Convert.ToInt32(splitData[2]);
		_abilityicon = splitData[3];
		_openAbilityLevel = Convert.ToInt32(splitData[4]);
	}

	public int no { get { return _no; } }
	public GuildAbilityType abilityType { get { return _abilityType; } }
	public int guildAbilityIndex { get { return _guildAbilityIndex; } }
	public string abilityicon { get { return _abilityicon; } }
	public int openAbilityLevel { get { return _openAbilityLevel; } }
}

/*
 * Holds one assist ability row: the number, the SubAbilityType it changes, cast from column 1
 * without a range check, and the base and per-level ratio integers from columns 2 and 3.
 */
using System;
using Creatures;

/// <summary>
/// One row of TableGuildAssistAbility (TableData/513_GuildAssistAbility).
/// </summary>
public class TableGuildAssistAbilityData
{
	protected int _no;
	protected SubAbilityType _skillSecondaryType;
	protected int _ratio;
	protected int _increaseRatio;

	public TableGuildAssistAbilityData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_skillSecondaryType = (SubAbilityType)Convert.ToInt32(splitData[1]);
		_ratio = Convert.ToInt32(splitData[2]);
		_increaseRatio = Convert.ToInt32(splitData[3]);
	}

	public int no { get { return _no; } }
	public SubAbilityType skillSecondaryType { get { return _skillSecondaryType; } }
	public int ratio { get { return _ratio; } }
	public int increaseRatio { get { return _increaseRatio; } }
}

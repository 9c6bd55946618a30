using Creatures;

/// <summary>
/// One ability of a creature or an item: its table row, the race it acts against, and its
/// flat value, ratio and multiplier.
/// </summary>
public class AbilityData
{
	public AbilityDataType _abilityDataType;
	public int _tableIndex;
	public RaceType _targetRace;
	public int _value;
	public float _ratio;
	public float _multi;
}

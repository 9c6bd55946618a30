using UnityEngine;
using Creatures;

/// <summary>
/// Colours of the battle and book UI: the player's side is blue, the enemy's red; each race has
/// its book colour.
/// </summary>
public static class UIColor
{
	static bool IsPlayerSide(CreatureType creatureType)
	{
		return creatureType == CreatureType.Player || creatureType == CreatureType.Friend || creatureType == CreatureType.TestPlayer;
	}

	public static Color GetAttackArrowColor(CreatureType creatureType)
	{
		return IsPlayerSide(creatureType) ? new Color(0.3f, 0.6f, 1f, 1f) : new Color(1f, 0.3f, 0.3f, 1f);
	}

	public static Color GetHealthGaugeColor(CreatureType creatureType)
	{
		return IsPlayerSide(creatureType) ? Color.green : Color.red;
	}

	public static Color GetCreatureBookContentsColor(RaceType raceType)
	{
		switch (raceType)
		{
			case RaceType.Beast:	return new Color(0.8f, 0.5f, 0.2f, 1f);
			case RaceType.Devil:	return new Color(0.6f, 0.2f, 0.7f, 1f);
			case RaceType.Dragon:	return Color.red;
			case RaceType.Fairy:	return Color.green;
			case RaceType.God:		return Color.yellow;
			case RaceType.Human:	return new Color(0.3f, 0.6f, 1f, 1f);
		}
		return Color.white;
	}
}

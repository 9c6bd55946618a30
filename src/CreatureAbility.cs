using UnityEngine;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// The creature's own abilities in battle, by kind: extra damage against a race when attacking,
/// less damage from a race when defending, and the weak-point pierce and counter. A creature
/// starts with none; damage passes through unchanged then.
/// </summary>
public class CreatureAbility : MonoBehaviour
{
	Dictionary<SkillSecondaryType, AbilityData> _abilities = new Dictionary<SkillSecondaryType, AbilityData>();

	public bool HasAbility(SkillSecondaryType abilityType)
	{
		return _abilities.ContainsKey(abilityType);
	}

	public float GetAbilityRatio(SkillSecondaryType abilityType)
	{
		AbilityData data;
		return _abilities.TryGetValue(abilityType, out data) ? data._ratio : 0f;
	}

	/// <summary>The attack damage on a creature of the race, floored.</summary>
	public int UseCreatureAbilityByAttack(RaceType targetRace, float damage)
	{
		foreach (AbilityData data in _abilities.Values)
		{
			if (data._targetRace == targetRace && data._multi > 0f)
			{
				damage *= 1f + data._multi;
			}
		}
		return Mathf.FloorToInt(damage);
	}

	/// <summary>The damage taken from a creature of the race.</summary>
	public int UseCreatureAbilityByDef(RaceType attackerRace, int damage)
	{
		foreach (AbilityData data in _abilities.Values)
		{
			if (data._targetRace == attackerRace && data._ratio > 0f)
			{
				damage = Mathf.FloorToInt(damage * (1f - data._ratio));
			}
		}
		return damage;
	}
}

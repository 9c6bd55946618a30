using UnityEngine;
using Creatures;

/// <summary>
/// The big boss's portrait on the battle HUD with its HP gauge (a slider of the HP share) and,
/// in a raid, the grade of the damage dealt so far.
/// </summary>
public class InGamePortraitBigBoss : MonoBehaviour
{
	int _maxHp = 1;

	public void SetPortrait(CreatureGameData creatureGameData)
	{
		_maxHp = System.Math.Max(1, creatureGameData.maxHP);
		UpdateBossPortraitGauge(creatureGameData.GetHp());
	}

	/// <summary>
	/// The raid grade label shows how many tenths of the boss's HP are gone.
	/// </summary>
	public void UpdateRaidDamageGrade()
	{
		int hp = GameHandler.data.redTeamCreatures.Count > 0 ? GameHandler.data.redTeamCreatures[0].GetCreatureHp() : 0;
		GetComponentsInChildren<UILabel>(true)[0].text = ((_maxHp - hp) * 10 / _maxHp).ToString();
	}

	/// <summary>
	/// The gauge follows the boss also while the portrait is hidden: a boss appears (and a resumed
	/// one comes back) before its portrait is shown.
	/// </summary>
	public void UpdateBossPortraitGauge(int hp)
	{
		GetComponentsInChildren<UISlider>(true)[0].value = (float)hp / _maxHp;
	}
}

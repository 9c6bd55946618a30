using UnityEngine;
using Creatures;

/// <summary>
/// The big boss's portrait on the battle HUD with its HP gauge (a slider of the HP share).
/// </summary>
public class InGamePortraitBigBoss : MonoBehaviour
{
	int _maxHp = 1;

	public void SetPortrait(CreatureGameData creatureGameData)
	{
		_maxHp = Mathf.Max(1, creatureGameData.maxHP);
		UpdateBossPortraitGauge(creatureGameData.GetHp());
	}

	public void UpdateBossPortraitGauge(int hp)
	{
		GetComponentInChildren<UISlider>().value = (float)hp / _maxHp;
	}
}

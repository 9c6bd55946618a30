using UnityEngine;

/// <summary>
/// The icon of an ability shown over a battle creature; it is shown while the ability can still
/// fire.
/// </summary>
public class AbilityIconClass
{
	GameObject _iconObject;
	int _abilityIndex;
	AbilityDataType _abilityDataType;

	public AbilityIconClass(GameObject iconObject, int abilityIndex, AbilityDataType abilityDataType)
	{
		_iconObject = iconObject;
		_abilityIndex = abilityIndex;
		_abilityDataType = abilityDataType;
	}

	public void EnableAbilityIcon(bool isEnable)
	{
		_iconObject.SetActive(isEnable);
	}
}

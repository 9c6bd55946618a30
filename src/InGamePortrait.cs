using UnityEngine;
using Creatures;

/// <summary>
/// A creature's portrait on the battle HUD: its skill energy and stacks, whether it is alive,
/// and the button that uses its skill. The HUD keeps one per formation slot.
/// </summary>
public class InGamePortrait : MonoBehaviour
{
	public CreatureSkill creatureSkill;
	public Formation formation = Formation.None;
	public bool isDead;
	UILabel _skillCount;

	UILabel GetSkillCountLabel()
	{
		if (null == _skillCount)
		{
			_skillCount = GetComponentInChildren<UILabel>();
		}
		return _skillCount;
	}

	public void SetPortrait(CreatureSkill skill)
	{
		creatureSkill = skill;
		LifeState(false, true);
		UpdateSkillEnergyUI();
	}

	public bool IsEnableCastSkill()
	{
		return null != creatureSkill && false == isDead && creatureSkill.IsEnableCastSkill();
	}

	public void UseSkill()
	{
		creatureSkill.UseSkill(SkillUserType.Player);
	}

	/// <summary>Shows how many skill uses are stacked.</summary>
	public void UseSkillCount()
	{
		if (null != creatureSkill)
		{
			GetSkillCountLabel().text = creatureSkill.skillStackCount.ToString();
		}
	}

	public void UpdateSkillEnergyUI()
	{
		UseSkillCount();
	}

	public void SetLeaderSkillStateUI()
	{
	}

	public void LifeState(bool isDie, bool isDirect)
	{
		isDead = isDie;
		GetComponent<UIButton>().isEnabled = false == isDie;
	}

	public void ShowPortraitSkillRange()
	{
		GameHandler.skillEffect.ShowAttackerSkillRangeDirection(creatureSkill.GetCreatureActivation());
	}

	public void CancelSkill()
	{
		GameHandler.skillEffect.HideAllSkillRangeMark(true);
	}

	public void RunPortraitScale()
	{
	}

	public void StopPortraitScale()
	{
	}
}

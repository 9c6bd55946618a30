/*
 * Holds one leader skill for a creature and reapplies its per-turn value while the creature lives,
 * using a fixed level of 1, an upgrade level of 0 and no duel skill. A skill id of -1 means no
 * skill is held. Either release method undoes Buff or Debuff effects and then clears the id, so
 * only the first release after AddSkill does anything.
 */
using UnityEngine;

namespace Creatures
{
	public class LeaderSkillUpdater
	{
		#region Member Variable
		private int _skillId = -1;
		#endregion

		#region Creature Referrence
		private CreatureActivatior _target;
		#endregion

		#region Constructor
		public LeaderSkillUpdater()
		{

		}
		#endregion
		#region Property
		public int skillId { get { return _skillId; } }
		#endregion

		#region Method
		private int _interval;
		private int _turnCount;

		public void AddSkill(CreatureActivatior target, int skillId)
		{
			_skillId = skillId;

			_target = target;
			_interval = TableCreatureSkill.GetInterval(_skillId);
		}

		/// <summary>
		/// Returns false when there is no target or no skill, or when the creature has 0 HP;
		/// otherwise returns the result from GameHandler.skill.
		/// </summary>
		public bool UpdateLeaderSkill()
		{
			if (_target == null)
			{
				return false;
			}

			if (_skillId == -1)
			{
				return false;
			}

			if (_target.GetCreatureHp() == 0)
			{
				return false;
			}

			return GameHandler.skill.UpdateBuffValuePerTurn(_target, _skillId, -1, 1, 0, 0f);
		}

		public void ReleaseLeaderSkillForHP()
		{
			if (_skillId == -1)
			{
				return;
			}

			
			SkillPrimaryType skillPrimaryType = TableCreatureSkill.GetPrimaryType(_skillId);
			if (skillPrimaryType == SkillPrimaryType.Buff || skillPrimaryType == SkillPrimaryType.Debuff)
			{
				GameHandler.skill.ReleaseBuffSkillValueForHP(_target, _skillId, -1, 1, 0);
			}

			_skillId = -1;
		}
		public void ReleaseLeaderSkillForHPGauge()
		{
			if (_skillId == -1)
			{
				return;
			}

			SkillPrimaryType skillPrimaryType = TableCreatureSkill.GetPrimaryType(_skillId);
			if (skillPrimaryType == SkillPrimaryType.Buff || skillPrimaryType == SkillPrimaryType.Debuff)
			{
				GameHandler.skill.ReleaseBuffSkillValueForHPGauge(_target, _skillId, -1);
			}

			_skillId = -1;
		}
		#endregion
	}
}

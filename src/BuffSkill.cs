/*
 * Tracks one buff or debuff skill applied to a creature, with a countdown read from the skill
 * table at construction. At each turn start, UpdateBuffValueByStartTurn spawns the skill's
 * pre-turn effect. For over-time secondary types it also passes the per-turn heal or damage to
 * GameHandler.skill. UpdateDuration then counts the turn down and releases the skill values once
 * the count reaches zero. The two release methods undo the skill's HP or HP-gauge changes, but
 * only for the Buff and Debuff primary types. BuffSkillSaveData holds the same numbers in flat
 * form for saving.
 */
using UnityEngine;


namespace Creatures
{
	public class BuffSkill : System.IDisposable
	{
		#region Member Variable
		private int _skillId = -1;
		private int _skillIdDuel = -1;
		private int _skillLevel = 1;
		private int _skillUpgradeLevel;
		private int _durationCount;

		private int _barrier;

		// according to skill
		private float _skillDamageIncreaseMulti;   // ダメージをｘ倍する
		#endregion

		#region Creature Referrence
		private CreatureActivatior _target;
		#endregion

		#region Constructor
		public BuffSkill(int skillId, int skillIdDuel, int skillLevel, int skillUpgradeLevel, CreatureActivatior target)
		{
			_skillId = skillId;
			_skillIdDuel = skillIdDuel;
			_skillLevel = skillLevel;
			_skillUpgradeLevel = skillUpgradeLevel;

			// The countdown starts from the table duration for the skill id; the level and upgrade
			// level play no part in it.
			this._durationCount = TableCreatureSkill.GetDuration(_skillId);
			this._target = target;
		}
		#endregion
		#region Property
		public int skillId
		{
			get { return _skillId; }
		}
		public int skillIdDuel
		{
			get { return _skillIdDuel; }
		}
		public int skillLevel
		{
			get { return _skillLevel; }
		}
		public int skillUpgradeLevel
		{
			get { return _skillUpgradeLevel; }
		}
		public int durationCount
		{
			get { return _durationCount; }
			set { _durationCount = value; }
		}
		public int barrier
		{
			get { return _barrier; }
			set { _barrier = value; }
		}
		public float skillDamageIncreaseMulti
		{
			get { return _skillDamageIncreaseMulti; }
			set { _skillDamageIncreaseMulti = value; }
		}
		#endregion
		#region Method
		public void Dispose()
		{
			_target = null;
		}

		/// <summary>
		/// Returns false at once when no turns remain, so an expired buff neither plays its effect
		/// nor ticks. The effect is spawned for any secondary type, but only the types listed below
		/// also tick and return true.
		/// </summary>
		public bool UpdateBuffValueByStartTurn()
		{
			if (_durationCount <= 0)
			{
				return false;
			}

			GameObject clone = ResourceLoader.CreatePrefab("EffectCombat", TableCreatureSkill.GetPreturnEffect(_skillId) + ".prefab", _target.transform.position);
			if (clone != null)
			{
				Util.Layer.SetSortingLayer(clone, "EffectUpper");
				GameHandler.direction.SetEffectParentByTeam(clone, _target);
			}

			SkillSecondaryType skillSecondaryType = TableCreatureSkill.GetSecondaryType(_skillId);
			if (skillSecondaryType == SkillSecondaryType.HotRatio
				|| skillSecondaryType == SkillSecondaryType.HealRatioAndHotValueByTarget
                || skillSecondaryType == SkillSecondaryType.HpRatioAndHotValue
				|| skillSecondaryType == SkillSecondaryType.DamageReduceAndHotValue
				|| skillSecondaryType == SkillSecondaryType.DamageIncreaseAndHotValue
				|| skillSecondaryType == SkillSecondaryType.HotValue
				|| skillSecondaryType == SkillSecondaryType.DotValue
				|| skillSecondaryType == SkillSecondaryType.DamageMultiAndDotValueByTarget
				)
			{
				GameHandler.skill.UpdateBuffValuePerTurn(_target, _skillId, _skillIdDuel, _skillLevel, _skillUpgradeLevel, _skillDamageIncreaseMulti);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Counts one turn down and returns true only on the call that releases the skill. A count
		/// of exactly 99 is never decremented, so such a buff is never released here. Example:
		/// starting at 3, the third call brings the count to 0, releases the skill and returns
		/// true.
		/// </summary>
		public bool UpdateDuration()
		{
			if (_durationCount == 99)
			{
				return false;
			}

			_durationCount--;
			if (_durationCount <= 0)
			{
				GameHandler.skill.ReleaseBuffSkillValueForDuration(_target, _skillId, _skillIdDuel, _skillLevel, _skillUpgradeLevel);
				return true;
			}
			return false;
		}

		public void ReleaseBuffSkillForHP()
		{
			SkillPrimaryType skillPrimaryType = TableCreatureSkill.GetPrimaryType(_skillId);
			if (skillPrimaryType == SkillPrimaryType.Buff || skillPrimaryType == SkillPrimaryType.Debuff)
			{
				GameHandler.skill.ReleaseBuffSkillValueForHP(_target, _skillId, _skillIdDuel, _skillLevel, _skillUpgradeLevel);
			}
		}
		public void ReleaseBuffSkillForHPGauge()
		{
			SkillPrimaryType skillPrimaryType = TableCreatureSkill.GetPrimaryType(_skillId);
			if (skillPrimaryType == SkillPrimaryType.Buff || skillPrimaryType == SkillPrimaryType.Debuff)
			{
				GameHandler.skill.ReleaseBuffSkillValueForHPGauge(_target, _skillId, _skillIdDuel);
			}
		}

		/// <summary>
		/// Matches on skill id alone, so two buffs of the same skill with different levels or
		/// durations compare equal.
		/// </summary>
		public bool Equals(BuffSkill other)
		{
			if (other == null)
			{
				return false;
			}

			return this._skillId.Equals(other._skillId);
		}
		#endregion
	}

	public struct BuffSkillSaveData
	{
		public int _skillId;
		public int _skillIdDuel;
		public int _skillLevel;
		public int _skillUpgradeLevel;
		public int _durationCount;

		public float _skillDamageIncreaseMulti;
		/// <summary>
		/// Sums five ints and one float to match the fields above: 5 × 4 + 4 = 24 bytes.
		/// </summary>
		public static int GetDataSize()
		{
			int dataSize = 0;
			dataSize += sizeof(int) * 5;

			dataSize += sizeof(float);

			return dataSize;
		}
	}
}

/*
 * Gives each creature object one place to reach its sibling components, its effect anchor
 * transforms and a few derived facts. Each getter looks its component up on first use and keeps it
 * in a field, so later calls skip the search; OnDestroy or Release empties those fields so the
 * next call searches again. Effect roots and the jump and shadow transforms all come through the
 * attack arrow component. GetCreatureTroop reads game data, activation and skill components to
 * build a creatures.Creature snapshot, adding buff skills and enabled revive item options to its
 * buff list.
 */
using UnityEngine;


using creatures;

namespace Creatures
{
	public class CreatureBase : MonoBehaviour
	{
		protected	CreatureGameData		_creatureGameData;
		protected	CreatureActivatior		_creatureActivation;
		protected	CreatureAlphaControl	_creatureAlphaControl;
		protected	CreatureColorControl	_creatureColorControl;
		protected	CreatureAbility			_creatureAbility;
		protected	ItemAbility				_itemOption;
		protected	CreatureSkill			_creatureSkill;
		
		protected	CreatureHealthGauge		_creatureHealthGaugeScript;
		protected	CreatureAttackArrow		_creatureAttackArrow;
		
		protected Transform _effectRoot;
		protected Transform _effectRootRevive;
		protected Transform _effectRootBuff;
		
		protected Transform _continousEffectRoot;
		
		/// <summary>
		/// Drops the cached references so a later getter call looks the component up again instead
		/// of returning a stale one; Release runs the same steps on demand.
		/// </summary>
		protected void OnDestroy()
		{
			_creatureGameData 			= null;
			_creatureActivation 		= null;
			_creatureAlphaControl 		= null;
			_creatureColorControl 		= null;
			_creatureAbility 			= null;
			_itemOption 				= null;
			_creatureSkill 				= null;
			_creatureHealthGaugeScript 	= null;
			_creatureAttackArrow 		= null;
			_effectRoot 				= null;
			_effectRootRevive 			= null;
			_effectRootBuff 			= null;
		}
		
		public void Release()
		{
			OnDestroy();
		}
		
		
		/// <summary>
		/// Each getter below caches its first lookup; Unity's null test also treats a destroyed
		/// component as null, so that case is looked up again too.
		/// </summary>
		public CreatureGameData GetCreatureGameData()
		{
			if (null == _creatureGameData)
			{
				_creatureGameData = GetComponent<CreatureGameData>();
			}
			
			return _creatureGameData;
		}

		public CreatureActivatior GetCreatureActivation()
		{
			if (null == _creatureActivation)
			{
				_creatureActivation = GetComponent<CreatureActivatior>();
			}
			
			return _creatureActivation;
		}

		public CreatureAlphaControl GetCreatureAlphaControl()
		{
			if (null == _creatureAlphaControl)
			{
				// Found on the child named creature_jump_position rather than on this object; if
				// that child is missing, FindChild returns null and the call throws.
				_creatureAlphaControl = transform.FindChild("creature_jump_position").GetComponent<CreatureAlphaControl>();
			}
			
			return _creatureAlphaControl;
		}
		
		public CreatureColorControl GetCreatureColorControl()
		{
			if (null == _creatureColorControl)
			{
				_creatureColorControl = transform.FindChild("creature_jump_position").GetComponent<CreatureColorControl>();
			}
		
		    return _creatureColorControl;
		}
		
		public CreatureAbility GetCreatureAbility()
		{
			if (null == _creatureAbility)
			{
				_creatureAbility = GetComponent<CreatureAbility>();
			}
			
			return _creatureAbility;
		}
		
		public ItemAbility GetItemAbility()
		{
			if (null == _itemOption)
			{
				_itemOption = GetComponent<ItemAbility>();
			}
			
			return _itemOption;
		}
		
		public CreatureSkill GetCreatureskill()
		{
			if (null == _creatureSkill)
			{
				_creatureSkill = GetComponent<CreatureSkill>();
			}
			
			return _creatureSkill;
		}

		protected CreatureHealthGauge GetCreatureHPGauge()
		{
			if (null == _creatureHealthGaugeScript)
			{
				_creatureHealthGaugeScript = GetComponent<CreatureHealthGauge>();
			}
			
			return _creatureHealthGaugeScript;
		}
		
		public CreatureAttackArrow GetAttackArrow()
		{
			if (null == _creatureAttackArrow)
			{
				_creatureAttackArrow = GetComponent<CreatureAttackArrow>();
			}
			
			return _creatureAttackArrow;
		}

		public Transform GetEffectRoot()
		{
			if (null == _effectRoot)
			{
				// Effect anchors are children of the attack arrow's jump transform, so
				// GetAttackArrow must resolve first; the three roots are named EffectRoot,
				// EffectRootRevive and EffectRootBuff.
				_effectRoot = GetAttackArrow().jumpTransform.FindChild("EffectRoot");
			}
			
			return _effectRoot;
		}

		public Transform GetEffectRootRevive()
		{
			if (null == _effectRootRevive)
			{
				_effectRootRevive = GetAttackArrow().jumpTransform.FindChild("EffectRootRevive");
			}
			
			return _effectRootRevive;
		}

		public Transform GetEffectRootBuff()
		{
			if (null == _effectRootBuff)
			{
				_effectRootBuff = GetAttackArrow().jumpTransform.FindChild("EffectRootBuff");
			}
			
			return _effectRootBuff;
		}
		
		public Transform GetJumpTransform()
		{
			return GetAttackArrow().jumpTransform;
		}
		
		public Transform GetShadowTransform()
		{
			return GetAttackArrow().GetShadowTransform();
		}

		public void DestroyEffects()
		{
			// Unity's Destroy only takes effect at the end of the frame, so childCount stays the
			// same during the loop and every child is reached.
			for (int i = 0 ; i < GetEffectRoot().childCount ; i++)
			{
				Destroy(GetEffectRoot().GetChild(i).gameObject);
			}
		}
		
		public void DestroyReviveEffects()
		{
			for (int i = 0 ; i < GetEffectRootRevive().childCount ; i++)
			{
				Destroy(GetEffectRootRevive().GetChild(i).gameObject);
			}
		}

		public int GetGaugeHp()
		{
			// With no UI gauge attached the reported HP is 0; otherwise the float HP is rounded
			// down, so 37.8 gives 37.
			if (null == GetCreatureHPGauge().uiHealthGauge)
			{
				return 0;
			}
			
			return Mathf.FloorToInt(GetCreatureHPGauge().uiHealthGauge.currentHP);
		}
		
		public Transform GetGlobalCtrl()
		{
			return GetAttackArrow().GetGlobalCtrl();
		}

		public bool IsFlip()
		{
			return GetAttackArrow().IsFlip();
		}

		public bool IsBigBoss()
		{
			// True for either of the two big-boss creature types, false for every other type.
			return 	GetCreatureGameData().creatureType == CreatureType.BigBossNPC || 
					GetCreatureGameData().creatureType == CreatureType.BigBossCombineNPC? true : false;
		}
		
		public int GetAttackDirCount(AttackDir attackDir)
		{
			// Start and End are bounds rather than directions: any value at or below Start or at
			// or above End returns 0 instead of indexing attackDirArray.
			if ((int)attackDir <= (int)AttackDir.Start || (int)attackDir >= (int)AttackDir.End)
			{
				return 0;
			}
			
			return GetCreatureGameData().attackDirArray[(int)attackDir];
		}

		/// <summary>
		/// Fills attackDirArray from the direction table for every direction from TopLeft up to
		/// End. When isFlip is set, the count read for a direction is stored under the mirrored
		/// direction given by TableDirection.GetFlipDirection, so the stored counts are mirrored as
		/// a whole.
		/// </summary>
		public void UpdateAttackDirection(int attackDirTableIndex, bool isFlip)
		{
			int n = 0;
			AttackDir dirName = AttackDir.Start;
			
			for (AttackDir key = AttackDir.TopLeft ; key < AttackDir.End ; key++)
			{
				n = TableDirection.GetAttackDirectionCount(key, attackDirTableIndex);
				dirName = key;
				
				if (isFlip)
				{
					dirName = TableDirection.GetFlipDirection(key);
				}
				
				GetCreatureGameData().attackDirArray[(int)dirName] = n;
			}
		}

        /// <summary>
        /// Builds a new creatures.Creature from the current state without changing the creature
        /// itself. Position is the first entry of tileIndexArray, skill energy is rounded down
        /// (42.9 gives 42), and the barrier is the HP barrier held in buffData.
        /// </summary>
        public Creature GetCreatureTroop()
        {
            creatures.Creature creature = new creatures.Creature();
            creature.creature_id = GetCreatureGameData().creatureId;
            creature.creature_data_id = GetCreatureGameData().tableIndex;
            creature.exp = GetCreatureGameData().exp;
            creature.hp = GetCreatureActivation().GetCreatureHp();
            creature.level = GetCreatureGameData().creaturedata.level;
            creature.position = GetCreatureGameData().tileIndexArray[0];
            creature.skill_energy = Mathf.FloorToInt(GetCreatureskill().skillEnergy);
            creature.skill_stack_count = GetCreatureskill().skillStackCount;
            creature.skill_level = GetCreatureGameData().skillLevel;
            creature.plus_level = GetCreatureGameData().reinforceLevel;
            creature.transcendence_level = GetCreatureGameData().transcendenceLevel;
            creature.barrier = GetCreatureGameData().buffData._hpBarrier;

            // Creates a list only if the new object does not already have one, so the adds below
            // have somewhere to go.
            if (creature.buff_list == null)
            {
                creature.buff_list = new System.Collections.Generic.List<Creature.Buff>();
            }

            // Each active buff skill becomes one Buff entry carrying its ids, levels, remaining
            // duration and damage multiplier.
            for (int index = 0; index < GetCreatureskill().buffSkills.Count; index++)
            {
                Creature.Buff buff = new Creature.Buff();
                buff.skill_data_id = GetCreatureskill().buffSkills[index].skillId;
                buff.skill_id_duel = GetCreatureskill().buffSkills[index].skillIdDuel;
                buff.skill_level = GetCreatureskill().buffSkills[index].skillLevel;
                buff.skill_upgrade_level = GetCreatureskill().buffSkills[index].skillUpgradeLevel;
                buff.duration = GetCreatureskill().buffSkills[index].durationCount;
                buff.skill_damage_increase_multi = GetCreatureskill().buffSkills[index].skillDamageIncreaseMulti;

                creature.buff_list.Add(buff);
            }

            ItemAbility itemAbility = this.gameObject.GetComponent<ItemAbility>();
            // Enabled revive item options are also sent as buffs, each with only the option's
            // table index and a duration of 1; other option types and disabled ones are skipped.
            foreach (ItemAbilityData iaData in itemAbility.itemOptionDataList)
            {
                if (iaData._optionType == ItemOptionType.Revive &&
                   iaData._abilityState == AbilityState.Enable)
                {
                    Creature.Buff buff = new Creature.Buff();
                    buff.skill_data_id = iaData._tableIndex;
                    buff.duration = 1;
                    creature.buff_list.Add(buff);
                }
            }
            return creature;
        }
	}
}

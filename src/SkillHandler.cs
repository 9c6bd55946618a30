/*
 * Runs creature skills on a tiled battlefield and returns how many seconds the caller should wait
 * for their effects. Every public Use* entry point funnels into RunSkill, which resolves chained
 * ids and dispatches by primary type to RunActiveSkill or RunBuffSkill; those find target tiles
 * and creatures, start effects and sum wait times. ApplyActiveSkillTarget changes one target's HP
 * or position for an active skill. AddBuffSkillValue adds buff or debuff deltas into one of three
 * stores on the target (leader, guild, ordinary). The Release methods recompute the same deltas to
 * take them out, and UpdateBuffValuePerTurn applies one turn of heal or damage over time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Creatures
{
	/// <summary>
	/// Derives from MonoBehaviour so ShowAddDamageEffect can run as a coroutine through
	/// StartCoroutine. The class declares no fields; every method works on the creatures passed in
	/// and on shared state reached through GameHandler and the static skill tables.
	/// </summary>
	public class SkillHandler : MonoBehaviour
	{
		/// <summary>
		/// Runs a leader skill with no duel id (-1), no explicit target tiles and no cut-in, so the
		/// targets come from the skill's table range around tileId. The value returned is
		/// RunSkill's wait time, which is 0 when skillId is -1.
		/// </summary>
		public float UseLeaderSkill (CreatureActivatior attacker, int tileId, int skillId)
		{
			float waitTime = RunSkill(attacker, tileId, skillId, -1, null, false, false);

			return waitTime;
		}

		/// <summary>
		/// Dispatches exactly like UseLeaderSkill. For guild buffs, the level used for the values
		/// is read later inside RunBuffSkill from the caster's creature skill through
		/// GetGuildAbilitySkillLevel.
		/// </summary>
		public float UseGuildAbilitySkill (CreatureActivatior attacker, int tileId, int skillId, int skillLevel)
		{
			float waitTime = RunSkill(attacker, tileId, skillId, -1, null, false, false);

			return waitTime;
		}

		/// <summary>
		/// The only entry point that forwards a duel skill id. When skillIdDuel is above 0,
		/// RunSkill takes the primary type from the duel skill instead of skillId. A non-empty
		/// targetTileIds list skips the range search in the handlers.
		/// </summary>
		public float UseSkill (CreatureActivatior attacker, int skillId, int skillIdDuel, int tileId, List<int> targetTileIds, bool isShowCutIn)
		{
			float waitTime = RunSkill(attacker, tileId, skillId, skillIdDuel, targetTileIds, isShowCutIn, false);
			
			return waitTime;
		}
		
		/// <summary>
		/// Passes isChainSkill, so RunSkill swaps skillId for its chained skill from the table
		/// before doing anything else. When the table has no chain for that id (-1), nothing runs
		/// and 0 is returned.
		/// </summary>
		public float UseChainSkill (CreatureActivatior attacker, int skillId, int tileId, List<int> targetTileIds, bool isShowCutIn)
		{
			float waitTime = RunSkill(attacker, tileId, skillId, -1, targetTileIds, isShowCutIn, true);

			return waitTime;
		}
		
		/// <summary>
		/// Field skills have no caster creature, so null is passed as the attacker. Damage cases in
		/// ApplyActiveSkillTarget that need caster stats either floor the raw rate or skip the hit
		/// when the caster is null.
		/// </summary>
		public float UseFieldSkill (int skillId, int tileId, List<int> targetTileIds, bool isShowCutIn)
		{
			float waitTime = RunSkill(null, tileId, skillId, -1, targetTileIds, isShowCutIn, false);
			
			return waitTime;
		}

		/// <summary>
		/// Resolves which id to run, picks the handler by primary type and returns that handler's
		/// wait time. Primary types other than Active, Buff and Debuff match no case, so nothing is
		/// shown and 0 is returned.
		/// </summary>
		float RunSkill (CreatureActivatior attacker, int tileId, int skillId, int skillIdDuel, List<int> targetTileIds, bool isShowCutIn, bool isChainSkill)
		{
			// -1 marks an empty skill slot, so an unset skill costs no time and shows nothing.
			if (skillId == -1) return 0;

			int runSkillId = skillId;
			// For a chain skill, the table maps the triggering skill to another id, and only that
			// mapped id is run and shown. A missing mapping (-1) ends the call with 0 wait, the
			// same as an empty slot.
			if (isChainSkill)
			{
				runSkillId = TableCreatureSkill.GetChainedSkillNo(skillId);
				if (runSkillId == -1) return 0;
			}

			float skillApplyWaitTime = 0.0f;
			
			SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(runSkillId);
			// A duel id changes only the type used for dispatch. runSkillId is still the skill
			// handed on, together with skillIdDuel, so a duel id whose primary type is Debuff
			// sends even an Active runSkillId to RunBuffSkill.
			if (skillIdDuel > 0)
			{
				primaryType = TableCreatureSkill.GetPrimaryType(skillIdDuel);
			}
			switch (primaryType)
			{
			case SkillPrimaryType.Active:
				skillApplyWaitTime = RunActiveSkill(attacker, tileId, runSkillId, skillIdDuel, targetTileIds, isShowCutIn);
				break;
			case SkillPrimaryType.Buff:
			// Buff and Debuff share one handler. Whether values are added or subtracted is decided
			// later in AddBuffSkillValue from the primary type.
			case SkillPrimaryType.Debuff:
				skillApplyWaitTime = RunBuffSkill(attacker, tileId, runSkillId, skillIdDuel, targetTileIds, isShowCutIn);
				break;
			}

			return skillApplyWaitTime;
		}

		/// <summary>
		/// Does not change HP itself. It picks the target tiles and creatures, registers leader
		/// skills on the targets, starts the visual effect and returns the summed time the caller
		/// should wait before going on.
		/// </summary>
		float RunActiveSkill (CreatureActivatior caster, int tileId, int skillId, int skillIdDuel, List<int> targetTileIds, bool isShowCutIn)
		{
			List<int> colTileIndexes = null;
			// Explicit target tiles win over the table range. They are copied into a new list, so
			// the later calls work on a list separate from the caller's.
			if (targetTileIds != null && targetTileIds.Count > 0)
			{
				colTileIndexes = new List<int>(targetTileIds);
			}
			else
			{
				// With no explicit targets, the tiles come from the skill's range around tileId
				// for this caster and duel id. FindSkillTargets then picks the creatures on those
				// tiles that the skill can hit.
				colTileIndexes = GameHandler.skillFunc.FindSkillRangeTileIndexes(caster, tileId, skillId, skillIdDuel);
			}
			List<CreatureActivatior> colActiveTargets = GameHandler.skillFunc.FindSkillTargets(caster, colTileIndexes, skillId, skillIdDuel);

			// A Leader active skill is added to every target's skill updater before the effect
			// starts. With no targets the loop simply does nothing.
			if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.Leader)
			{
				for (int i = 0; i < colActiveTargets.Count; ++i)
				{
					colActiveTargets[i].GetCreatureskill().AddLeaderSkillToUpdater(skillId);
				}
			}

			// Field-caster skills use a separate effect path, which takes no duel id.
			if (TableCreatureSkill.GetCaster (skillId) == SkillCasterType.Field)
			{
				GameHandler.skillEffect.ShowFieldSkillEffect (caster, tileId, skillId, colTileIndexes, colActiveTargets, isShowCutIn);
			}
			else
			{
				GameHandler.skillEffect.ShowSkillEffect (caster, tileId, skillId, skillIdDuel, colTileIndexes, colActiveTargets, isShowCutIn);
			}

			// The wait is the optional cut-in time plus the effect time for these tiles and
			// targets plus the time to apply the values. For example, a cut-in of 1.0 s, an effect
			// of 0.8 s and an apply time of 0.5 s give 2.3 s.
			float waitTime = 0.0f;

			if( isShowCutIn )
				waitTime += GameHandler.direction.skillValue._skillCutInTime;

			waitTime += GameHandler.skillFunc.GetSkillEffectWaitTime (skillId, colTileIndexes, colActiveTargets);
			waitTime += GameHandler.skillFunc.GetApplySkillValueTime (caster, skillId, skillIdDuel, tileId, colTileIndexes);
			
			return waitTime;
		}
		
		/// <summary>
		/// Leader and guild buffs are applied to every target at once, with no effect shown and 0
		/// returned. Every other buff or debuff only starts its effect here and returns its wait
		/// time; AddBuffSkillValue is not called on that path in this method.
		/// </summary>
		float RunBuffSkill (CreatureActivatior caster, int tileId, int skillId, int skillIdDuel, List<int> targetTileIds, bool isShowCutIn)
		{
			float waitTime = 0.0f;
			List<int> colTileIndexes = null;
			if (targetTileIds != null && targetTileIds.Count > 0)
			{
				colTileIndexes = new List<int>(targetTileIds);
			}
			else
			{
				colTileIndexes = GameHandler.skillFunc.FindSkillRangeTileIndexes(caster, tileId, skillId, skillIdDuel);
			}
			List<CreatureActivatior> colActiveTargets = GameHandler.skillFunc.FindSkillTargets(caster, colTileIndexes, skillId, skillIdDuel);

			// On the leader path, each target gets the skill on its updater first. Then the values
			// are added at skill level 1 and upgrade level 0, whatever level the skill has
			// elsewhere.
			if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.Leader)
			{
				for (int i = 0; i < colActiveTargets.Count; ++i)
				{
					colActiveTargets[i].GetCreatureskill().AddLeaderSkillToUpdater(skillId);
					// In a PvP reconnect game, the values are still added for every type except
					// the six heal-over-time kinds listed. For those kinds the skill stays
					// registered on the updater but AddBuffSkillValue is not called. Outside a
					// reconnect game, every type is applied.
					if (GameHandler.data.isPvPReconnectGame == true)
					{
						if (TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.HotValue &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.HotRatio &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.HealRatioAndHotValueByTarget &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.HpRatioAndHotValue &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.DamageReduceAndHotValue &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.DamageIncreaseAndHotValue)
						{
							AddBuffSkillValue (caster, colActiveTargets[i], skillId, skillIdDuel, 1, 0, 0.0f);
						}
					}
					else
					{
						AddBuffSkillValue (caster, colActiveTargets[i], skillId, skillIdDuel, 1, 0, 0.0f);
					}
				}
			}
			else if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.GuildBuff)
			{
				for (int i = 0; i < colActiveTargets.Count; ++i)
				{
					if (GameHandler.data.isPvPReconnectGame == true)
					{
						if (TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.HotValue &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.HotRatio &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.HealRatioAndHotValueByTarget &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.HpRatioAndHotValue &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.DamageReduceAndHotValue &&
						    TableCreatureSkill.GetSecondaryType(skillId) != SkillSecondaryType.DamageIncreaseAndHotValue)
						{
							AddBuffSkillValue (caster, colActiveTargets[i], skillId, skillIdDuel, caster.GetCreatureskill().GetGuildAbilitySkillLevel(skillId), 0, 0.0f);
						}
					}
					else
					{
						AddBuffSkillValue (caster, colActiveTargets[i], skillId, skillIdDuel, caster.GetCreatureskill().GetGuildAbilitySkillLevel(skillId), 0, 0.0f);
					}
				}
			}
			else
			{	
				// For ordinary buffs and debuffs, only the effect is started here. The wait
				// follows the same sum as in RunActiveSkill.
				SkillCasterType casterType = TableCreatureSkill.GetCaster (skillId);
				
				if (casterType == SkillCasterType.Field)
				{
					GameHandler.skillEffect.ShowFieldSkillEffect (caster, tileId, skillId, colTileIndexes, colActiveTargets, isShowCutIn);
				}
				else
				{	
					GameHandler.skillEffect.ShowSkillEffect (caster, tileId, skillId, skillIdDuel, colTileIndexes, colActiveTargets, isShowCutIn);
				}
				
				if (isShowCutIn)
					waitTime += GameHandler.direction.skillValue._skillCutInTime;

				// The effect time is looked up with the duel id when one is above 0, but the apply
				// time is always asked with both ids.
				if (skillIdDuel > 0)
				{
					waitTime += GameHandler.skillFunc.GetSkillEffectWaitTime (skillIdDuel, colTileIndexes, colActiveTargets);
					waitTime += GameHandler.skillFunc.GetApplySkillValueTime (caster, skillId, skillIdDuel, tileId, colTileIndexes);
				}
				else
				{
					waitTime += GameHandler.skillFunc.GetSkillEffectWaitTime (skillId, colTileIndexes, colActiveTargets);
					waitTime += GameHandler.skillFunc.GetApplySkillValueTime (caster, skillId, skillIdDuel, tileId, colTileIndexes);
				}
			}
				
			return waitTime;
		}

		/// <summary>
		/// 특정 캐릭터에 Active스킬 데미지만 준다.
		/// </summary>
		/// <param name="caster">Caster.</param>
		/// <param name="skillId">Skill identifier.</param>
		/// <param name="target">Target.</param>
		public float ApplyActiveSkillTarget
		(
			CreatureActivatior caster, int skillId, int skillIdDuel, int skillLevel, int skillUpgradeLevel,
			int tileId, CreatureActivatior target, int targetTileId
		)
		{
			ElementalType skillElemental = TableCreatureSkill.GetElemental(skillId);
			float elementalRate = CreatureDamageBase.GetElementalRate(skillElemental, target.GetCreatureGameData().elemental);
			// resultDamageRate holds the float amount before abilities turn it into whole damage.
			// pureAddDamage stays 0 in every case except AddDamageMultiByTarget, and that 0 makes
			// ShowAddDamageEffect end without doing anything.
			float resultDamageRate = 0.0f;
			float skillWaitTime = 0.0f;
			int skillDamage = 0;
			int pureAddDamage = 0;
			int resultHeal = 0;
			// The secondary type alone picks the kind of hit below. The duel id is used only to
			// choose which skill the target reacts to.
			SkillSecondaryType secondaryType = TableCreatureSkill.GetSecondaryType(skillId);
			switch(secondaryType)
			{
			// All three value types deal the same table-based damage here. Their second part (heal
			// interrupt or dispell) is a separate case in AddBuffSkillValue and the release code.
			case SkillSecondaryType.DamageValueAndHealInterruptRatioByTarget:
			case SkillSecondaryType.DamageValueAndDispellByTarget:
			case SkillSecondaryType.DamageValue:
				// The order is fixed: first the base value against the target, then the caster's
				// skill damage multipliers scale it up, then the target's damage reduction scales
				// it down. Each helper takes the rate by ref and returns the updated value.
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_DamageValue (skillId, skillLevel, skillUpgradeLevel, target);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffSkillIncreaseMulti(caster, ref resultDamageRate);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(target, ref resultDamageRate);

				// With a caster, four steps turn the rate into an int in this order: the caster's
				// attack ability against the target's race, the item bonus against that race, the
				// target's defense ability against the caster's race, and a flat item damage
				// bonus. A field skill has no caster and just floors the rate, so 57.9 becomes 57.
				if (caster != null)
				{
					skillDamage = caster.GetCreatureAbility().UseCreatureAbilityByAttack(target.GetCreatureGameData().raceType, resultDamageRate);
					skillDamage = caster.GetItemAbility().UseItemAbilityIncreaseDamageByTarget(target.GetCreatureGameData().raceType, skillDamage);
					skillDamage = target.GetCreatureAbility().UseCreatureAbilityByDef(caster.GetCreatureGameData().raceType, skillDamage);
					skillDamage = caster.GetItemAbility().UseItemAbilityDamageValue(skillDamage);
				}
				else
				{
					skillDamage = Mathf.FloorToInt(resultDamageRate);
				}

				// Damage never goes below 1, so every hit removes at least one HP even when
				// reductions push the result to 0 or below.
				if (skillDamage <= 0) skillDamage = 1;

				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", skillDamage = " + skillDamage);

				// HP is lowered before the gauge sync so the gauge shows the new value. The hit
				// reaction is keyed to the duel id when it is above 0, and to skillId otherwise.
				target.DecreaseHPBySkill (skillDamage);
				target.SyncHPGauge ();
				if(skillIdDuel > 0)
				{
					target.UnderAttackBySkill (skillIdDuel);
				}
				else
				{	
					target.UnderAttackBySkill (skillId);
				}

				// For a big boss, the floating number is placed at the target tile's position
				// instead of the creature's transform. The time the number takes is the wait this
				// hit adds.
				if (target.IsBigBoss ())
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, GameHandler.data.GetTilePos (targetTileId), skillDamage, 0.75f);
				}
				else
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, target.transform.position, skillDamage, 0.75f);
				}
				break;
			// Multiplier types scale from the caster's stats, so without a caster the case breaks
			// at once. No HP changes and the hit adds 0 wait, though the shake and add-effect
			// checks after the switch still run.
			case SkillSecondaryType.DamageMultiAndAtkValueByTarget:
			case SkillSecondaryType.DamageMultiAndDefValueByTarget:
			case SkillSecondaryType.DamageMultiAndHealInterruptRatioByTarget:
			case SkillSecondaryType.DamageMultiAndDotValueByTarget:
			case SkillSecondaryType.DamageMultiAndDispellByTarget:
			case SkillSecondaryType.DamageMultiAndEnergyChargeValueByTarget:
			case SkillSecondaryType.DamageMulti:
				if (caster == null)
				{
					skillWaitTime = 0.0f;
					break;
				}

				// Unlike the value formula, the multiplier formula takes both caster and target,
				// so the caster's attack feeds the rate before the same buff and ability chain as
				// the value cases.
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_DamageMulti(skillId, skillLevel, skillUpgradeLevel, caster, target);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffSkillIncreaseMulti(caster, ref resultDamageRate);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(target, ref resultDamageRate);

				skillDamage = caster.GetCreatureAbility().UseCreatureAbilityByAttack(target.GetCreatureGameData().raceType, resultDamageRate);
				skillDamage = caster.GetItemAbility().UseItemAbilityIncreaseDamageByTarget(target.GetCreatureGameData().raceType, skillDamage);
				skillDamage = target.GetCreatureAbility().UseCreatureAbilityByDef(caster.GetCreatureGameData().raceType, skillDamage);
				skillDamage = caster.GetItemAbility().UseItemAbilityDamageValue(skillDamage);

				if (skillDamage <= 0) skillDamage = 1;

				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", skillDamage = " + skillDamage);

				target.DecreaseHPBySkill(skillDamage);
				target.SyncHPGauge();
				if(skillIdDuel > 0)
				{
					target.UnderAttackBySkill (skillIdDuel);
				}
				else
				{	
					target.UnderAttackBySkill (skillId);
				}

				if (target.IsBigBoss ())
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, GameHandler.data.GetTilePos (targetTileId), skillDamage, 0.75f);
				}
				else
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, target.transform.position, skillDamage, 0.75f);
				}
				break;
			// Knockback deals no damage and adds no wait. The direction comes from the caster's
			// range directions and where the target stands relative to tileId. The destination
			// tile is then found from that direction.
			case SkillSecondaryType.KnockBack:
				int knockbackTileIndex = -1;
				Dictionary<AttackDir, int> dicSkillRange = GameHandler.skillFunc.GetSkillRangeAndDirection (caster, TableCreatureSkill.GetRange (skillId));
				AttackDir knockbackDir = AttackDir.Start;
				knockbackDir = GameHandler.skillFunc.GetSkillDirection (target, tileId, dicSkillRange);
				
				// The target's first occupied tile is the anchor for the push, so a creature
				// covering several tiles is moved from tileIndexArray[0].
				knockbackTileIndex = GameHandler.skillFunc.FindKnockbackTileIndex (target.GetCreatureGameData().tileIndexArray[0], knockbackDir);
				target.Knockback (knockbackTileIndex, knockbackDir, skillId);
				break;
			// Heals add no wait time. SKILL_VALUETYPE tells the heal formula whether to use a flat
			// value or a ratio, and ProduceHealing shows the healed amount at the target.
			case SkillSecondaryType.HealValue:
				resultHeal = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_Heal(skillId, skillLevel, skillUpgradeLevel, target, SKILL_VALUETYPE.Value);
				
				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", healHP = " + resultHeal);
				
				target.IncreaseHPBySkill(resultHeal);
				target.SyncHPGauge ();
				GameHandler.direction.ProduceHealing (target, resultHeal);
				break;
			// Same as HealValue, but the heal formula is asked for the ratio-based amount.
			case SkillSecondaryType.HealRatio:
				resultHeal = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_Heal(skillId, skillLevel, skillUpgradeLevel, target, SKILL_VALUETYPE.Ratio);
				
				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", healHP = " + resultHeal);
				
				target.IncreaseHPBySkill(resultHeal);
				target.SyncHPGauge ();
				GameHandler.direction.ProduceHealing (target, resultHeal);
				break;
			// Deals the same multiplier damage as DamageMulti and also works out an extra pure
			// damage amount. That extra amount is not dealt in this case; it is handed to
			// ShowAddDamageEffect after the switch and applied once the main number has been
			// shown.
			case SkillSecondaryType.AddDamageMultiByTarget:
				if(caster == null)
				{
					skillWaitTime = 0.0f;
					break;
				}
				
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_DamageMulti(skillId, skillLevel, skillUpgradeLevel, caster, target);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffSkillIncreaseMulti(caster, ref resultDamageRate);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(target, ref resultDamageRate);
				
				skillDamage = caster.GetCreatureAbility().UseCreatureAbilityByAttack(target.GetCreatureGameData().raceType, resultDamageRate);
				skillDamage = caster.GetItemAbility().UseItemAbilityIncreaseDamageByTarget(target.GetCreatureGameData().raceType, skillDamage);
				skillDamage = target.GetCreatureAbility().UseCreatureAbilityByDef(caster.GetCreatureGameData().raceType, skillDamage);
				skillDamage = caster.GetItemAbility().UseItemAbilityDamageValue(skillDamage);

				if (skillDamage <= 0) skillDamage = 1;
				
				// The extra amount comes straight from its own formula for the target. It does not
				// pass through the abilities or the minimum of 1 that the main hit gets.
				pureAddDamage = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_PureAddDamage (skillId, skillLevel, skillUpgradeLevel, target);
				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", skillDamage = " + skillDamage);
				
				target.DecreaseHPBySkill(skillDamage);
				target.SyncHPGauge();
				if(skillIdDuel > 0)
				{
					target.UnderAttackBySkill (skillIdDuel);
				}
				else
				{	
					target.UnderAttackBySkill (skillId);
				}
				
				if (target.IsBigBoss ())
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, GameHandler.data.GetTilePos (targetTileId), skillDamage, 0.75f);
				}
				else
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, target.transform.position, skillDamage, 0.75f);
				}
				break;
			// The caster regains HP from the rate before abilities: recoverRatio is the table
			// ratio plus (skillLevel - 1) × the increase ratio. For example, ratio 0.2, increase
			// 0.05 and level 3 give 0.3, so a rate of 200 heals the caster 60.
			case SkillSecondaryType.DamageMultiAndRecovery:
				if(caster == null)
				{
					skillWaitTime = 0.0f;
					break;
				}
				
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_DamageMulti(skillId, skillLevel, skillUpgradeLevel, caster, target);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffSkillIncreaseMulti(caster, ref resultDamageRate);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(target, ref resultDamageRate);
				
				float recoverRatio = TableCreatureSkill.GetRatio (skillId) + ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				float recoverHp = resultDamageRate * recoverRatio;
				
				skillDamage = caster.GetCreatureAbility().UseCreatureAbilityByAttack(target.GetCreatureGameData().raceType, resultDamageRate);
				skillDamage = caster.GetItemAbility().UseItemAbilityIncreaseDamageByTarget(target.GetCreatureGameData().raceType, skillDamage);
				skillDamage = target.GetCreatureAbility().UseCreatureAbilityByDef(caster.GetCreatureGameData().raceType, skillDamage);
				skillDamage = caster.GetItemAbility().UseItemAbilityDamageValue(skillDamage);

				if (skillDamage <= 0) skillDamage = 1;
	
				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", skillDamage = " + skillDamage);
				
				target.DecreaseHPBySkill(skillDamage);
				target.SyncHPGauge();
				if(skillIdDuel > 0)
				{
					target.UnderAttackBySkill (skillIdDuel);
				}
				else
				{	
					target.UnderAttackBySkill (skillId);
				}
				
				if (target.IsBigBoss ())
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, GameHandler.data.GetTilePos (targetTileId), skillDamage, 0.75f);
				}
				else
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, target.transform.position, skillDamage, 0.75f);
				}
				
				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", recoverHp = " + recoverHp);

				// The heal is floored to an int. It is based on resultDamageRate, not skillDamage,
				// so the abilities and the minimum of 1 do not change how much the caster gets
				// back.
				caster.IncreaseHPBySkill(Mathf.FloorToInt(recoverHp));
				target.SyncHPGauge ();
				break;
			// Passing true to the formula makes it ignore defense. This case also leaves out
			// BuffDamageReduce, so the target's damage reduction buffs do not lower the hit.
			case SkillSecondaryType.IgnoreDefDamageMulti:
				if(caster == null)
				{
					skillWaitTime = 0.0f;
					break;
				}
				
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_DamageMulti(skillId, skillLevel, skillUpgradeLevel, caster, target, true);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffSkillIncreaseMulti(caster, ref resultDamageRate);
				
				skillDamage = caster.GetCreatureAbility().UseCreatureAbilityByAttack(target.GetCreatureGameData().raceType, resultDamageRate);
				skillDamage = caster.GetItemAbility().UseItemAbilityIncreaseDamageByTarget(target.GetCreatureGameData().raceType, skillDamage);
				skillDamage = target.GetCreatureAbility().UseCreatureAbilityByDef(caster.GetCreatureGameData().raceType, skillDamage);
				skillDamage = caster.GetItemAbility().UseItemAbilityDamageValue(skillDamage);

				if (skillDamage <= 0) skillDamage = 1;
	
				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", skillDamage = " + skillDamage);
				
				target.DecreaseHPBySkill(skillDamage);
				target.SyncHPGauge();
				if(skillIdDuel > 0)
				{
					target.UnderAttackBySkill (skillIdDuel);
				}
				else
				{	
					target.UnderAttackBySkill (skillId);
				}
				
				if (target.IsBigBoss ())
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, GameHandler.data.GetTilePos (targetTileId), skillDamage, 0.75f);
				}
				else
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, target.transform.position, skillDamage, 0.75f);
				}
				break;
			// Value damage with defense ignored. Unlike IgnoreDefDamageMulti, it keeps the
			// target's damage reduction but leaves out the caster's skill damage multiplier. It
			// still works without a caster by flooring the rate.
			case SkillSecondaryType.IgnoreDefDamageValue:
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_DamageValue(skillId, skillLevel, skillUpgradeLevel, target, true);
				resultDamageRate = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(target, ref resultDamageRate);

				if (caster != null)
				{
					skillDamage = caster.GetCreatureAbility().UseCreatureAbilityByAttack(target.GetCreatureGameData().raceType, resultDamageRate);
					skillDamage = caster.GetItemAbility().UseItemAbilityIncreaseDamageByTarget(target.GetCreatureGameData().raceType, skillDamage);
					skillDamage = target.GetCreatureAbility().UseCreatureAbilityByDef(caster.GetCreatureGameData().raceType, skillDamage);
					skillDamage = caster.GetItemAbility().UseItemAbilityDamageValue(skillDamage);
				}
				else
				{
					skillDamage = Mathf.FloorToInt(resultDamageRate);
				}

				if (skillDamage <= 0) skillDamage = 1;

				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", skillDamage = " + skillDamage);
				
				target.DecreaseHPBySkill(skillDamage);
				target.SyncHPGauge();
				if(skillIdDuel > 0)
				{
					target.UnderAttackBySkill (skillIdDuel);
				}
				else
				{	
					target.UnderAttackBySkill (skillId);
				}
				
				if (target.IsBigBoss ())
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, GameHandler.data.GetTilePos (targetTileId), skillDamage, 0.75f);
				}
				else
				{
					skillWaitTime += GameHandler.damage.ShowSkillDamage (skillId, target.transform.position, skillDamage, 0.75f);
				}
				break;
			// Heals a share of the target's max HP: the table heal for maxHP, plus maxHP × (level
			// - 1) × the increase ratio, then cut by the heal interrupt ratio. For example, maxHP
			// 1000, a table heal of 100, increase 0.02 and level 3 add 40; an interrupt of 0.25
			// then leaves floor(140 × 0.75) = 105.
			case SkillSecondaryType.HealRatioAndAtkValueByTarget:
			case SkillSecondaryType.HealRatioAndDefValueByTarget:
			case SkillSecondaryType.HealRatioAndBarrierValueByTarget:
			case SkillSecondaryType.HealRatioAndHotValueByTarget:
			case SkillSecondaryType.HealRatioAndCureByTarget:
			case SkillSecondaryType.HealRatioAndEnergyChargeValueByTarget:
				resultDamageRate = TableCreatureSkill.GetResultHealRatio (skillId, target.GetCreatureGameData().maxHP);
				resultDamageRate += target.GetCreatureGameData().maxHP * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				// Flooring here and again when the heal is applied keeps it whole. The second part
				// of these types (attack, defense, barrier, HOT, cure or energy) is a case in
				// AddBuffSkillValue.
				resultDamageRate = Mathf.FloorToInt(resultDamageRate * (1.0f - target.GetCreatureGameData().buffData._healInterruptRatio));

				Util.LOG.DebugSaveLog("Active Skill Damage : caster = " + caster + ", target = " + target + ", HealValue = " + resultDamageRate);
				
				target.IncreaseHPBySkill(Mathf.FloorToInt(resultDamageRate));
				target.SyncHPGauge();
				break;
			}

			// The camera shakes only when the skill's range row has GetWhole equal to 1 and the
			// type is plain DamageMulti or DamageValue. Combined damage types never shake here.
			if ( TableRange.GetWhole(TableCreatureSkill.GetRange(skillId)) == 1 )
			{
				if (secondaryType == SkillSecondaryType.DamageMulti || secondaryType == SkillSecondaryType.DamageValue)
				{
					GameHandler.direction.ProduceShakeCamera (CameraShakeType.NormalAttack, 0.0f);
				}
			}

			// When the skill names an extra effect, the coroutine is started whatever the
			// secondary type was. The returned wait is raised to at least the extra effect's time:
			// a 0.75 s number with a 1.2 s effect returns 1.2 s.
			if (!string.IsNullOrEmpty(TableCreatureSkill.GetAddEffectName(skillId)))
			{
				float addEffectTime = TableCreatureSkill.GetAddEffectTime(skillId);
				
				// The coroutine gets the wait before it is raised, so the extra effect starts
				// after the main damage number rather than after the extra effect's own time.
				StartCoroutine( ShowAddDamageEffect(skillId, pureAddDamage, target, skillWaitTime, addEffectTime) );
				if (skillWaitTime < addEffectTime) skillWaitTime = addEffectTime;
			}
			
			return skillWaitTime;
		}
		
		/// <summary>
		/// A delayed second hit. It waits waitTime seconds, spawns the named effect prefab at the
		/// target and then deals pureAddDamage. It ends with nothing shown when there is no extra
		/// damage, when the target has 0 HP at the start, or when the prefab cannot be created.
		/// </summary>
		IEnumerator ShowAddDamageEffect (int skillId, int pureAddDamage, CreatureActivatior target, float waitTime, float effectTime)
		{
			if (pureAddDamage == 0)
				yield break;

			// HP is checked only before the wait, so a target that drops to 0 during the delay
			// still gets the effect and the damage.
			if (target.GetCreatureHp() == 0.0f)
				yield break;

			yield return new WaitForSeconds(waitTime);

			// The prefab is looked up under EffectCombat/ by the skill's add-effect name with
			// .prefab appended.
			GameObject skillEffect = ResourceLoader.CreatePrefab("EffectCombat/", 
			                                                     Util.Text.StringFormat (new string[]{TableCreatureSkill.GetAddEffectName(skillId), ".prefab"}));
			if (skillEffect == null)
				yield break;
					
			skillEffect.transform.position = target.GetCreaturePosition();
			// The sorting layer and the team parent are set before any damage, so the effect is
			// placed and layered before the number appears.
			Util.Layer.SetSortingLayer (skillEffect, "EffectUpper");
			
			GameHandler.direction.SetEffectParentByTeam (skillEffect, target);

			// Only positive extra damage is applied. A negative amount still shows the prefab but
			// changes no HP.
			if (pureAddDamage > 0)
			{
				GameHandler.damage.ShowPureAddDamage (skillId, target.transform.position, pureAddDamage, 0.75f);
				
				target.DecreaseHPBySkill(pureAddDamage);
				target.SyncHPGauge();
			}
		}

		/// <summary>
		/// 특정 캐릭터에 Buff/Debuff스킬 데미지만 준다.
		/// </summary>
		/// <returns>The buff skill dmg.</returns>
		/// <param name="target">Target.</param>
		/// <param name="skillId">Skill identifier.</param>
		public BuffSkill AddBuffSkillValue (CreatureActivatior caster, CreatureActivatior target, int skillId, int skillIdDuel, int skillLevel, int skillUpgradeLevel, float savedSkillDamageIncreaseMulti)
		{	
			// Every result accumulator starts at 0, so a secondary type changes only the stats its
			// case sets. After the switch, all of them are added to one buff store, or taken from
			// it for debuffs, and the zeros leave the other stats alone.
			float resultHp = 0.0f;
			float resultAtkValue = 0.0f;
			float resultCriticalChance = 0.0f;
			float resultCriticalRatio = 0.0f;
			float resultCriticalDamageMulti = 0.0f;
			float resultDefValue = 0.0f;
			float resultHotValue = 0.0f;
			float resultDamageIncrease = 0.0f;
			float resultDamageIncreaseByGuild = 0.0f;
			float resultDamageReduce = 0.0f;
			float resultHealInterruptRatio = 0.0f;
			float resultSkillEnergyChargeValue = 0.0f;
			float resultMaxHpRatio = 0.0f;
			float resultSkillDamageIncreaseMulti = 0.0f;
			float resultCasterSkillDamageIncreaseMulti = 0.0f;

			// Read once for the guild check further down. The leader check reads the table again.
			ActiveType skillActiveType = TableCreatureSkill.GetActivePoint (skillId);

			int resultCreatureHp = 0;
			int resultActiveCombo = 0;
			int resultActiveComboByGuildAbility = 0;
			int resultBarrier = 0;

			// The target's game data is read before anything else, so callers must pass a non-null
			// target.
			CreatureGameData targetGameData = target.GetCreatureGameData();

			if (target != null)
			{
				// The combo starts at the target's current value, so on the leader path a type
				// that sets no combo writes the same value back.
				resultActiveCombo = target.GetCreatureskill().activeCombo;
			}

			// As in RunSkill, a duel id replaces the primary type. That type decides between the
			// buff and debuff signs and whether the leader or guild store is written at all.
			SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(skillId);
			if (skillIdDuel > 0)
			{
				primaryType = TableCreatureSkill.GetPrimaryType(skillIdDuel);
			}

			// Most cases below use one pattern: base + (skillLevel - 1) × increase +
			// skillUpgradeLevel × upgrade. Ratio kinds take the base from the table applied to a
			// base stat and scale the level step by that stat; value kinds use flat table numbers.
			// For example, baseAttack 200, a table ratio giving 20, increase 0.05, level 3 and
			// upgrade 2 with upgrade ratio 1 give 20 + 20 + 2 = 42.
			switch(TableCreatureSkill.GetSecondaryType(skillId))
			{
			// AllStat raises attack, defense and max HP with the same ratio, level and upgrade
			// terms, each scaled by its own base stat.
			case SkillSecondaryType.AllStat:
				resultAtkValue += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseAttack);
				resultAtkValue += targetGameData.baseAttack * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultAtkValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultDefValue += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseDefense);
				resultDefValue += targetGameData.baseDefense * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultDefValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				resultHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.AtkRatio:
				resultAtkValue += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseAttack);
				resultAtkValue += targetGameData.baseAttack * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultAtkValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			// The critical ratio is a plain table ratio plus level and upgrade steps. No stat of
			// the target scales it.
			case SkillSecondaryType.CriticalRatio:
				resultCriticalRatio = TableCreatureSkill.GetRatio (skillId);
				resultCriticalRatio += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultCriticalRatio += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			// Multiplier values use 1 as no change. The block after the switch turns any value
			// above 1 into its bonus share.
			case SkillSecondaryType.CriticalDamageMulti:
				resultCriticalDamageMulti = TableCreatureSkill.GetMulti (skillId);
				resultCriticalDamageMulti += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				resultCriticalDamageMulti += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);
				break;
			// The combined ByTarget types reuse the flat defense bonus. Their damage or heal part
			// is handled in ApplyActiveSkillTarget.
			case SkillSecondaryType.DefValue:
			case SkillSecondaryType.HealRatioAndDefValueByTarget:
			case SkillSecondaryType.DamageMultiAndDefValueByTarget:
				resultDefValue += TableCreatureSkill.GetResultByValue (skillId);
				resultDefValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultDefValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.DefRatio:
				resultDefValue += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseDefense);
				resultDefValue += targetGameData.baseDefense * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultDefValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.HpRatio:
				resultHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				resultHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.HpValue:
				resultHp += TableCreatureSkill.GetResultByValue (skillId);
				resultHp += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			// A flat heal over time. On the ordinary buff path it is also healed once when
			// applied, cut by heal interrupt, and UpdateBuffValuePerTurn works out the same amount
			// for each turn.
			case SkillSecondaryType.HotValue:
			case SkillSecondaryType.HealRatioAndHotValueByTarget:
				resultHotValue = TableCreatureSkill.GetResultByValue (skillId);
				resultHotValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultHotValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			// A share of base max HP. The level step is also scaled by base max HP, the same way
			// UpdateBuffValuePerTurn does it.
			case SkillSecondaryType.HotRatio:
				resultHotValue = TableCreatureSkill.GetResultHealRatio (skillId, targetGameData.baseMaxHp);
				resultHotValue += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultHotValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			// Damage over time: a flat value minus the target's current defense, times the
			// elemental rate, then the caster multiplier and the target's damage reduction. For
			// example, value 120, defense 40 and elemental rate 1.5 give 120 before the
			// multipliers.
			case SkillSecondaryType.DotValue:
			case SkillSecondaryType.DamageMultiAndDotValueByTarget:
				resultHotValue = TableCreatureSkill.GetResultByValue (skillId);
				resultHotValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultHotValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				resultHotValue -= target.GetCreatureGameData().defense;
				resultHotValue *= CreatureDamageBase.GetElementalRate(TableCreatureSkill.GetElemental(skillId), target.GetCreatureGameData().elemental);

				// With a caster, its skill damage multipliers scale the amount, and the three
				// multiplier sources are summed and handed to AddBuffSkillToUpdater at the end.
				// Without a caster, a saved multiplier is applied only when the dungeon storage
				// has save data.
				if (caster != null)
				{
					resultHotValue = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffSkillIncreaseMulti(caster, ref resultHotValue);
					resultCasterSkillDamageIncreaseMulti = caster.GetCreatureGameData().buffDataLeader._skillDamageIncreaseMulti + caster.GetCreatureGameData().buffDataGuild._skillDamageIncreaseMulti + caster.GetCreatureGameData().buffData._skillDamageIncreaseMulti;
				}
				else if (GSingleton<StorageDungeon>.instance.IsHaveSaveData())
				{
					resultHotValue *= 1.0f + savedSkillDamageIncreaseMulti;
				}

				resultHotValue = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(target, ref resultHotValue);
				// A negative result is raised to 1, so a damage tick never heals. A result of
				// exactly 0 is kept.
				if (resultHotValue < 0.0f)
					resultHotValue = 1.0f;

				if(skillIdDuel > 0)
				{
					target.UnderAttackBySkill (skillIdDuel);
				}
				else
				{	
					target.UnderAttackBySkill (skillId);
				}
				// This only shows the amount. The HP loss happens on the debuff path below, where
				// resultHotValue is taken from HP.
				GameHandler.damage.ShowSkillDamage (skillId, target.transform.position, resultHotValue, 0.5f);
				break;
			// Status effects act on the target directly and add no stats. The release method ends
			// them through ReleaseSituation.
			case SkillSecondaryType.Bind:
				target.Bind();
				break;
			case SkillSecondaryType.Stun:
				target.Stun();
				break;
			case SkillSecondaryType.Disarmament:
				target.Disarmament();
				break;
			// Also takes the active combo from the table. On the leader path that value replaces
			// the target's combo; the ordinary path does not write the combo.
			case SkillSecondaryType.DamageIncrease:
				resultDamageIncrease = TableCreatureSkill.GetMulti (skillId);
				resultDamageIncrease += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				resultDamageIncrease += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);
				resultActiveCombo = TableCreatureSkill.GetActiveCombo (skillId);
				break;
			// The guild variant keeps its increase and combo in separate accumulators, which only
			// the guild branch reads.
			case SkillSecondaryType.DamageIncreaseByGuild:
				resultDamageIncreaseByGuild = TableCreatureSkill.GetMulti (skillId);
				resultDamageIncreaseByGuild += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				resultDamageIncreaseByGuild += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);
				resultActiveComboByGuildAbility = TableCreatureSkill.GetActiveCombo (skillId);
				break;
			case SkillSecondaryType.DamageReduce:
				resultDamageReduce = TableCreatureSkill.GetRatio (skillId);
				resultDamageReduce += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultDamageReduce += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			// Full charge happens at once. On the ordinary path the skill is still registered with
			// the updater at the end.
			case SkillSecondaryType.SkillFullCharge:
				target.GetCreatureskill().SkillChargingBySkill (skillId);
				break;
			// Energy charge is instant and returns null before any store or updater is touched. A
			// caster targeting itself gets nothing. A buff adds the floored value and a debuff
			// drains it; for example, 15 + (3 - 1) × 5 = 25 charges or removes 25.
			case SkillSecondaryType.EnergyChargeValue:
			case SkillSecondaryType.HealRatioAndEnergyChargeValueByTarget:
			case SkillSecondaryType.DamageMultiAndEnergyChargeValueByTarget:
				if (caster != null && caster == target)
					return null;

				resultSkillEnergyChargeValue = TableCreatureSkill.GetValue (skillId);
				resultSkillEnergyChargeValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultSkillEnergyChargeValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);

				if (primaryType == SkillPrimaryType.Buff)
				{
					target.GetCreatureskill().ChargingEnergyByValue (Mathf.FloorToInt (resultSkillEnergyChargeValue));
				}
				else
				{
					target.GetCreatureskill().ChargingEnergyByValue (-Mathf.FloorToInt (resultSkillEnergyChargeValue));
				}
				return null;
			// Raises the skill level directly. Release subtracts the same value and keeps the
			// level at 1 or above.
			case SkillSecondaryType.SkillPlusValue:
				target.GetCreatureGameData().skillLevel += TableCreatureSkill.GetValue (skillId);
				break;
			// Lowers the level with a floor of 1 and reapplies the level stats. Release adds the
			// value back, capped at the table's max level.
			case SkillSecondaryType.ReduceLvValue:
				target.GetCreatureGameData().level -= TableCreatureSkill.GetValue (skillId);
				if (target.GetCreatureGameData().level < 1)
				{
					target.GetCreatureGameData().level = 1;
				}
				target.GetCreatureGameData().ApplyCreatureLevel ();
				break;
			// Sets the arena score bonus rate instead of adding to it, so the last skill applied
			// decides the rate.
			case SkillSecondaryType.PlusScoreRatio:
				GameHandler.data.challengeArenaScoreBonusRate = TableCreatureSkill.GetRatio (skillId);
				break;
			// Unlike AllStat, the level and upgrade steps here are added as plain ratios and are
			// not multiplied by the base stat.
			case SkillSecondaryType.MoveRestricrion:
				resultAtkValue += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseAttack);
				resultAtkValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultAtkValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				
				resultDefValue += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseDefense);
				resultDefValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultDefValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				
				resultHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				resultHp += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.AtkValue:
			case SkillSecondaryType.HealRatioAndAtkValueByTarget:
			case SkillSecondaryType.DamageMultiAndAtkValueByTarget:
				resultAtkValue += TableCreatureSkill.GetResultByValue (skillId);
				resultAtkValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultAtkValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			// This share is used only on the debuff path. There it is added to the target's heal
			// interrupt ratio, which cuts later heals by that share.
			case SkillSecondaryType.HealInterruptRatio:
			case SkillSecondaryType.DamageMultiAndHealInterruptRatioByTarget:
			case SkillSecondaryType.DamageValueAndHealInterruptRatioByTarget:
				resultHealInterruptRatio = TableCreatureSkill.GetRatio (skillId);
				resultHealInterruptRatio += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultHealInterruptRatio += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			// Cure and dispell act at once and return null, so no store is changed and no updater
			// entry is made.
			case SkillSecondaryType.Cure:
			case SkillSecondaryType.HealRatioAndCureByTarget:
				target.GetCreatureskill().RemoveDebuffByCure();
				return null;

			case SkillSecondaryType.Dispell:
			case SkillSecondaryType.DamageMultiAndDispellByTarget:
			case SkillSecondaryType.DamageValueAndDispellByTarget:
				target.GetCreatureskill().RemoveBuffByDispell();
				return null;

			// Barrier amounts are assigned, not added, to the ordinary store's HP and gauge
			// barriers, so a new barrier replaces the old one.
			case SkillSecondaryType.BarrierValue:
			case SkillSecondaryType.HealRatioAndBarrierValueByTarget:
				resultBarrier += TableCreatureSkill.GetValue (skillId) + ((skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId));
				resultBarrier += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			// A barrier from base max HP. For example, maxHP 2000, ratio 0.1 and level 2 with
			// increase 0.05 give 200 + 100 = 300, plus the upgrade term, then floored.
			case SkillSecondaryType.BarrierRatio:
				resultMaxHpRatio = targetGameData.baseMaxHp * TableCreatureSkill.GetRatio (skillId);
				resultMaxHpRatio += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultMaxHpRatio += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultBarrier += Mathf.FloorToInt(resultMaxHpRatio);
				break;
			// Only the table multiplier is used; level and upgrade do not change this type.
			case SkillSecondaryType.SkillDamageIncreaseMulti:
				resultSkillDamageIncreaseMulti = TableCreatureSkill.GetMulti (skillId);
				break;
			case SkillSecondaryType.HpRatioAndAtkValue:
				resultHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				resultHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));

				resultAtkValue += TableCreatureSkill.GetResultByValue (skillId);
				resultAtkValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultAtkValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.HpRatioAndDefValue:
				resultHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				resultHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));

				resultDefValue += TableCreatureSkill.GetResultByValue (skillId);
				resultDefValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultDefValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			// Sets both a max HP bonus and a heal over time. The HOT part puts this type among
			// those the reconnect filter in RunBuffSkill leaves unapplied.
			case SkillSecondaryType.HpRatioAndHotValue:
				resultHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				resultHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultHotValue = TableCreatureSkill.GetResultByValue (skillId);
				resultHotValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultHotValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.CriticalRatioAndAtkValue:
				resultCriticalRatio = TableCreatureSkill.GetRatio (skillId);
				resultCriticalRatio += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultCriticalRatio += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultAtkValue += TableCreatureSkill.GetResultByValue (skillId);
				resultAtkValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultAtkValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.CriticalRatioAndCriticalDamageMulti:
				resultCriticalRatio = TableCreatureSkill.GetRatio (skillId);
				resultCriticalRatio += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultCriticalRatio += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultCriticalDamageMulti = TableCreatureSkill.GetMulti (skillId);
				resultCriticalDamageMulti += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				resultCriticalDamageMulti += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);
				break;
			case SkillSecondaryType.AtkRatioAndDefValue:
				resultAtkValue += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseAttack);
				resultAtkValue += targetGameData.baseAttack * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultAtkValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultDefValue += TableCreatureSkill.GetResultByValue (skillId);
				resultDefValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultDefValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.DamageReduceAndAtkValue:
				resultDamageReduce = TableCreatureSkill.GetRatio (skillId);
				resultDamageReduce += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultDamageReduce += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultAtkValue += TableCreatureSkill.GetResultByValue (skillId);
				resultAtkValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultAtkValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.DamageReduceAndDefValue:
				resultDamageReduce = TableCreatureSkill.GetRatio (skillId);
				resultDamageReduce += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultDamageReduce += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultDefValue += TableCreatureSkill.GetResultByValue (skillId);
				resultDefValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultDefValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.DamageReduceAndHotValue:
				resultDamageReduce = TableCreatureSkill.GetRatio (skillId);
				resultDamageReduce += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				resultDamageReduce += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				resultHotValue = TableCreatureSkill.GetResultByValue (skillId);
				resultHotValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultHotValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.DamageIncreaseAndAtkValue:
				resultDamageIncrease = TableCreatureSkill.GetMulti (skillId);
				resultDamageIncrease += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				resultDamageIncrease += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);

				resultAtkValue += TableCreatureSkill.GetResultByValue (skillId);
				resultAtkValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultAtkValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				resultActiveCombo = TableCreatureSkill.GetActiveCombo (skillId);
				break;
			case SkillSecondaryType.DamageIncreaseAndDefValue:
				resultDamageIncrease = TableCreatureSkill.GetMulti (skillId);
				resultDamageIncrease += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				resultDamageIncrease += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);

				resultDefValue += TableCreatureSkill.GetResultByValue (skillId);
				resultDefValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultDefValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				resultActiveCombo = TableCreatureSkill.GetActiveCombo (skillId);
				break;
			case SkillSecondaryType.DamageIncreaseAndHotValue:
				resultDamageIncrease = TableCreatureSkill.GetMulti (skillId);
				resultDamageIncrease += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				resultDamageIncrease += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);

				resultHotValue = TableCreatureSkill.GetResultByValue (skillId);
				resultHotValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultHotValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				resultActiveCombo = TableCreatureSkill.GetActiveCombo (skillId);
				break;
			}

			// The table gives multipliers with 1 as neutral, so any value above 1 is turned into
			// its bonus share: 1.3 becomes 0.3. Values of 1 or below are kept as they are.
			if (resultSkillDamageIncreaseMulti > 1) resultSkillDamageIncreaseMulti--;
			if (resultDamageIncrease > 1) resultDamageIncrease--;
			if (resultDamageIncreaseByGuild > 1) resultDamageIncreaseByGuild--;
			if (resultCriticalDamageMulti > 1) resultCriticalDamageMulti--;

			// Leader values go to buffDataLeader only when the primary type is Buff. A leader
			// debuff changes nothing here and the method returns null.
			if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.Leader)
			{
				if(primaryType == SkillPrimaryType.Buff)
				{
					targetGameData.buffDataLeader._attack += Mathf.FloorToInt(resultAtkValue);
					targetGameData.buffDataLeader._criticalChance += Mathf.FloorToInt(resultCriticalChance);
					targetGameData.buffDataLeader._criticalRatio += resultCriticalRatio;
					targetGameData.buffDataLeader._defense += Mathf.FloorToInt(resultDefValue);
					targetGameData.buffDataLeader._addMaxHp += Mathf.FloorToInt(resultHp);
					targetGameData.buffDataLeader._damageIncreaseCombo += resultDamageIncrease;
					targetGameData.buffDataLeader._damageReduceRatio += resultDamageReduce;
					targetGameData.buffDataLeader._skillDamageIncreaseMulti += resultSkillDamageIncreaseMulti;
					targetGameData.buffDataLeader._resultCriticalDamageMulti += resultCriticalDamageMulti;

					// On a PvP reconnect, or when the target retries its leader skill after a
					// revive, only the max HP gauge is refreshed and current HP is left alone.
					// Otherwise HP rises by the HOT and the max HP bonus: 500 HP with +100 max HP
					// and HOT 30 becomes 630.
					if (GameHandler.data.isPvPReconnectGame == true)
					{
						target.UpdateHPGaugeMaxHP();
					}
					else if(target.isTryUseLeaderSkillByRevive == true)
					{
						target.UpdateHPGaugeMaxHP();
					}
					else
					{
						resultCreatureHp = target.GetCreatureHp();
						resultCreatureHp += Mathf.FloorToInt(resultHotValue);
						resultCreatureHp += Mathf.FloorToInt(resultHp);
						// The max HP is refreshed before the raised HP is set, so the new value
						// can go above the old maximum.
						target.UpdateHPGaugeMaxHP();
						target.SetCreatureHP(resultCreatureHp);
						target.SyncHPGauge ();
					}

					// The combo is written for every leader buff. Types that set none write back
					// the value read at the top.
					target.GetCreatureskill().activeCombo = resultActiveCombo;
				}
			}
			else if (skillActiveType == ActiveType.GuildBuff)
			{
				// Guild values are doubled when the caster has this skill equipped as a guild
				// ability; for example, attack 25 adds 50. With a null caster, the single values
				// are used.
				if (primaryType == SkillPrimaryType.Buff)
				{			
					bool isGuildAbilitySkill = false;

					if (caster != null)
					{
						isGuildAbilitySkill = caster.GetCreatureskill().IsEquipGuildAbilitySkill(skillId);
					}

					if (isGuildAbilitySkill == true)
					{
						targetGameData.buffDataGuild._attack += Mathf.FloorToInt(resultAtkValue * 2.0f);
						targetGameData.buffDataGuild._criticalChance += Mathf.FloorToInt(resultCriticalChance * 2.0f);
						targetGameData.buffDataGuild._criticalRatio += resultCriticalRatio * 2.0f;
						targetGameData.buffDataGuild._defense += Mathf.FloorToInt(resultDefValue * 2.0f);
						targetGameData.buffDataGuild._addMaxHp += Mathf.FloorToInt(resultHp * 2.0f);
						targetGameData.buffDataGuild._damageIncreaseCombo += resultDamageIncreaseByGuild * 2.0f;
						targetGameData.buffDataGuild._damageReduceRatio += resultDamageReduce * 2.0f;
						targetGameData.buffDataGuild._skillDamageIncreaseMulti += resultSkillDamageIncreaseMulti * 2.0f;
						targetGameData.buffDataGuild._resultCriticalDamageMulti += resultCriticalDamageMulti * 2.0f;
					}
					else
					{
						targetGameData.buffDataGuild._attack += Mathf.FloorToInt(resultAtkValue);
						targetGameData.buffDataGuild._criticalChance += Mathf.FloorToInt(resultCriticalChance);
						targetGameData.buffDataGuild._criticalRatio += resultCriticalRatio;
						targetGameData.buffDataGuild._defense += Mathf.FloorToInt(resultDefValue);
						targetGameData.buffDataGuild._addMaxHp += Mathf.FloorToInt(resultHp);
						targetGameData.buffDataGuild._damageIncreaseCombo += resultDamageIncreaseByGuild;
						targetGameData.buffDataGuild._damageReduceRatio += resultDamageReduce;
						targetGameData.buffDataGuild._skillDamageIncreaseMulti += resultSkillDamageIncreaseMulti;
						targetGameData.buffDataGuild._resultCriticalDamageMulti += resultCriticalDamageMulti;
					}

					if (GameHandler.data.isPvPReconnectGame == true)
					{
						target.UpdateHPGaugeMaxHP();
					}
					else if(target.isTryUseLeaderSkillByRevive == true)
					{
						target.UpdateHPGaugeMaxHP();
					}
					else
					{
						resultCreatureHp = target.GetCreatureHp();
						if (isGuildAbilitySkill == true)
						{
							resultCreatureHp += Mathf.FloorToInt(resultHotValue * 2.0f);
							resultCreatureHp += Mathf.FloorToInt(resultHp * 2.0f);
						}
						else
						{
							resultCreatureHp += Mathf.FloorToInt(resultHotValue);
							resultCreatureHp += Mathf.FloorToInt(resultHp);
						}
						target.UpdateHPGaugeMaxHP();
						target.SetCreatureHP(resultCreatureHp);
						target.SyncHPGauge ();
					}

					// This is always overwritten, so every guild buff other than
					// DamageIncreaseByGuild resets it to 0.
					target.GetCreatureskill().activeComboByGuildAbility = resultActiveComboByGuildAbility;
				}
			}
			else
			{
				// Ordinary buffs and debuffs change stats only when the target's skill reports the
				// skill as applicable. Either way, the skill is then registered with the updater
				// and that entry is returned.
				if (primaryType == SkillPrimaryType.Buff)
				{
					if(target.GetCreatureskill().IsApplyableBuffSkill (skillId))
					{
						targetGameData.buffData._attack += Mathf.FloorToInt(resultAtkValue);
						targetGameData.buffData._criticalChance += Mathf.FloorToInt(resultCriticalChance);
						targetGameData.buffData._criticalRatio += resultCriticalRatio;
						targetGameData.buffData._defense += Mathf.FloorToInt(resultDefValue);
						targetGameData.buffData._addMaxHp += Mathf.FloorToInt(resultHp);
						targetGameData.buffData._damageIncreaseCombo += resultDamageIncrease;
						targetGameData.buffData._damageReduceRatio += resultDamageReduce;
						targetGameData.buffData._skillDamageIncreaseMulti += resultSkillDamageIncreaseMulti;
						targetGameData.buffData._resultCriticalDamageMulti += resultCriticalDamageMulti;
						targetGameData.buffData._hpBarrier = resultBarrier;
						targetGameData.buffData._gaugeBarrier = resultBarrier;

						// The heal at apply time is the HOT cut by heal interrupt plus the max HP
						// bonus. For example, HOT 80, interrupt 0.25 and a max HP bonus of 50 give
						// 60 + 50 = 110.
						resultCreatureHp = Mathf.FloorToInt(resultHotValue * (1.0f - targetGameData.buffData._healInterruptRatio));
						resultCreatureHp += Mathf.FloorToInt(resultHp);

						// HP is read before and after, so the healing number shows only what was
						// actually gained. It shows nothing when the target is already at full HP.
						int prevHp = target.GetCreatureHp();
						target.UpdateHPGaugeMaxHP ();
						target.IncreaseHPBySkill (resultCreatureHp);
						target.SyncHPGauge ();
						target.SyncHPGauge ();
						int newHp = target.GetCreatureHp();
						
						if (newHp > prevHp) GameHandler.direction.ProduceHealing (target, newHp - prevHp);

					}
				}
				else if(primaryType == SkillPrimaryType.Debuff)
				{
					// Debuffs subtract the same stats and keep the skill damage multiplier at 0 or
					// above. They add the heal interrupt share and take the HOT (DOT damage) plus
					// the HP amount from current HP.
					if(target.GetCreatureskill().IsApplyableBuffSkill (skillId))
					{
						targetGameData.buffData._attack -= Mathf.FloorToInt(resultAtkValue);
						targetGameData.buffData._criticalChance -= Mathf.FloorToInt(resultCriticalChance);
						targetGameData.buffData._criticalRatio -= resultCriticalRatio;
						targetGameData.buffData._defense -= Mathf.FloorToInt(resultDefValue);
						targetGameData.buffData._addMaxHp -= Mathf.FloorToInt(resultHp);
						targetGameData.buffData._damageIncreaseCombo -= resultDamageIncrease;
						targetGameData.buffData._damageReduceRatio -= resultDamageReduce;
						targetGameData.buffData._skillDamageIncreaseMulti -= resultSkillDamageIncreaseMulti;
						if(targetGameData.buffData._skillDamageIncreaseMulti < 0) targetGameData.buffData._skillDamageIncreaseMulti = 0;
						targetGameData.buffData._healInterruptRatio += resultHealInterruptRatio;

						resultCreatureHp = Mathf.FloorToInt(resultHotValue);
						resultCreatureHp += Mathf.FloorToInt(resultHp);
						
						target.UpdateHPGaugeMaxHP ();
						target.DecreaseHPBySkill (resultCreatureHp);
						target.SyncHPGauge ();
					}
				}

				// The updater entry carries the level, the upgrade and the caster's summed
				// multiplier, so the release and per-turn code can work out the same values again.
				return target.GetCreatureskill().AddBuffSkillToUpdater (skillId, skillIdDuel, skillLevel, skillUpgradeLevel, resultCasterSkillDamageIncreaseMulti);
			}

			// Leader and guild paths end here with null, since they are not registered with the
			// updater in this method.
			return null;
		}
		
		
		/// <summary>
		/// SkillDamage처리를 되돌린다. (Duration종료 시)
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="skillId">Skill identifier.</param>
		public void ReleaseBuffSkillValueForHP(CreatureActivatior target, int skillId, int skillIdDuel, int skillLevel, int skillUpgradeLevel)
		{	
			// Works out each delta again with the same formulas as AddBuffSkillValue, from the
			// same level and upgrade. The amounts removed match the amounts added when the base
			// stats have not changed in between.
			float skillMaxHp = 0.0f;
			float skillAttack = 0.0f;
			float skillCriticalChance = 0.0f;
			float skillCriticalRatio = 0.0f;
			float skillCriticalDamageMulti = 0.0f;
			float skillDefense = 0.0f;
			float skillDamageIncrease = 0.0f;
			float skillDamageReduce = 0.0f;
			float skillHelValue = 0.0f;
			float resultSkillDamageIncreaseMulti = 0.0f;
			int skillBarrier = 0;
			int skillActiveCombo = 0;

			// As on apply, the target's data is read first, so the target must be non-null.
			CreatureGameData targetGameData = target.GetCreatureGameData();

			if (target != null)
			{
				// The combo starts at its current value, and only the DamageIncrease types set it
				// to 0. The leader branch writes it back.
				skillActiveCombo = target.GetCreatureskill().activeCombo;
			}

			SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(skillId);
			if (skillIdDuel > 0)
			{
				primaryType = TableCreatureSkill.GetPrimaryType(skillIdDuel);
			}

			switch(TableCreatureSkill.GetSecondaryType(skillId))
			{
			case SkillSecondaryType.AllStat:
				skillAttack += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseAttack);
				skillAttack += targetGameData.baseAttack * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillAttack += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				skillDefense += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseDefense);
				skillDefense += targetGameData.baseDefense * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillDefense += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				skillMaxHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				skillMaxHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillMaxHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.AtkRatio:
				skillAttack += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseAttack);
				skillAttack += targetGameData.baseAttack * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillAttack += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.CriticalRatio:
				skillCriticalRatio = TableCreatureSkill.GetRatio (skillId);
				skillCriticalRatio += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillCriticalRatio += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.CriticalDamageMulti:
				skillCriticalDamageMulti = TableCreatureSkill.GetMulti (skillId);
				skillCriticalDamageMulti += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				skillCriticalDamageMulti += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);
				break;
			case SkillSecondaryType.DefValue:
			case SkillSecondaryType.HealRatioAndDefValueByTarget:
			case SkillSecondaryType.DamageMultiAndDefValueByTarget:
				skillDefense += TableCreatureSkill.GetResultByValue (skillId);
				skillDefense += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillDefense += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.DefRatio:
				skillDefense += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseDefense);
				skillDefense += targetGameData.baseDefense * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillDefense += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.HpRatio:
				skillMaxHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				skillMaxHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillMaxHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.HpValue:
				skillMaxHp += TableCreatureSkill.GetResultByValue (skillId);
				skillMaxHp += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillMaxHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			// Status effects are ended through ReleaseSituation and change no stats.
			case SkillSecondaryType.Bind:
			case SkillSecondaryType.Disarmament:
			case SkillSecondaryType.Stun:
				target.ReleaseSituation();
				break;
			// On release, DamageIncrease also resets the active combo to 0.
			case SkillSecondaryType.DamageIncrease:
				skillDamageIncrease = TableCreatureSkill.GetMulti (skillId);
				skillDamageIncrease += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				skillDamageIncrease += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);
				skillActiveCombo = 0;
				break;
			case SkillSecondaryType.DamageReduce:
				skillDamageReduce = TableCreatureSkill.GetRatio (skillId);
				skillDamageReduce += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillDamageReduce += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			// Takes back the skill level bonus and keeps the level at 1 or above.
			case SkillSecondaryType.SkillPlusValue:
				target.GetCreatureGameData().skillLevel -= TableCreatureSkill.GetValue (skillId);
				if (target.GetCreatureGameData().skillLevel < 1)
				{
					target.GetCreatureGameData().skillLevel = 1;
				}
				break;
			// Gives back the lowered levels, capped at the table's max level for this creature,
			// and then reapplies the level stats.
			case SkillSecondaryType.ReduceLvValue:
				target.GetCreatureGameData().level += TableCreatureSkill.GetValue (skillId);
				if (target.GetCreatureGameData().level > TableCreature.GetMaxLevel (target.GetCreatureGameData().tableIndex))
				{
					target.GetCreatureGameData().level = TableCreature.GetMaxLevel (target.GetCreatureGameData().tableIndex);	
				}
				target.GetCreatureGameData().ApplyCreatureLevel ();
				break;
			case SkillSecondaryType.PlusScoreRatio:
				GameHandler.data.challengeArenaScoreBonusRate = TableCreatureSkill.GetRatio (skillId);
				break;
			case SkillSecondaryType.MoveRestricrion:
				skillAttack += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseAttack);
				skillAttack += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillAttack += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				
				skillDefense += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseDefense);
				skillDefense += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillDefense += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				
				skillMaxHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				skillMaxHp += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillMaxHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			// Energy charge and cure acted at once when applied, so there is nothing to undo.
			case SkillSecondaryType.EnergyChargeValue:
			case SkillSecondaryType.HealRatioAndEnergyChargeValueByTarget:
			case SkillSecondaryType.DamageMultiAndEnergyChargeValueByTarget:
				break;
			case SkillSecondaryType.AtkValue:
			case SkillSecondaryType.HealRatioAndAtkValueByTarget:
			case SkillSecondaryType.DamageMultiAndAtkValueByTarget:
				skillAttack += TableCreatureSkill.GetResultByValue (skillId);
				skillAttack += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillAttack += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.HealInterruptRatio:
			case SkillSecondaryType.DamageMultiAndHealInterruptRatioByTarget:
			case SkillSecondaryType.DamageValueAndHealInterruptRatioByTarget:
				skillHelValue = TableCreatureSkill.GetRatio (skillId);
				skillHelValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillHelValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.Cure:
			case SkillSecondaryType.HealRatioAndCureByTarget:
				break;
			// Dispell types call RemoveBuffByDispell again when released.
			case SkillSecondaryType.Dispell:
			case SkillSecondaryType.DamageMultiAndDispellByTarget:
				target.GetCreatureskill().RemoveBuffByDispell();
				break;
			// Barrier types leave skillBarrier at 0, and the store assignment below writes that 0
			// over the HP barrier. The gauge barrier is cleared in
			// ReleaseBuffSkillValueForHPGauge.
			case SkillSecondaryType.BarrierValue:
			case SkillSecondaryType.BarrierRatio:
			case SkillSecondaryType.HealRatioAndBarrierValueByTarget:
				skillBarrier = 0;
				break;
			case SkillSecondaryType.SkillDamageIncreaseMulti:
				resultSkillDamageIncreaseMulti = TableCreatureSkill.GetMulti (skillId);
				break;
			case SkillSecondaryType.HpRatioAndAtkValue:
				skillMaxHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				skillMaxHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillMaxHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				skillAttack += TableCreatureSkill.GetResultByValue (skillId);
				skillAttack += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillAttack += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.HpRatioAndDefValue:
				skillMaxHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				skillMaxHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillMaxHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				skillDefense += TableCreatureSkill.GetResultByValue (skillId);
				skillDefense += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillDefense += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.HpRatioAndHotValue:
				skillMaxHp += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseMaxHp);
				skillMaxHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillMaxHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.CriticalRatioAndAtkValue:
				skillCriticalRatio = TableCreatureSkill.GetRatio (skillId);
				skillCriticalRatio += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillCriticalRatio += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				skillAttack += TableCreatureSkill.GetResultByValue (skillId);
				skillAttack += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillAttack += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.CriticalRatioAndCriticalDamageMulti:
				skillCriticalRatio = TableCreatureSkill.GetRatio (skillId);
				skillCriticalRatio += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillCriticalRatio += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				skillCriticalDamageMulti = TableCreatureSkill.GetMulti (skillId);
				skillCriticalDamageMulti += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				skillCriticalDamageMulti += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);
				break;
			case SkillSecondaryType.AtkRatioAndDefValue:
				skillAttack += TableCreatureSkill.GetResultByRatio (skillId, targetGameData.baseAttack);
				skillAttack += targetGameData.baseAttack * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				skillAttack += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				skillDefense += TableCreatureSkill.GetResultByValue (skillId);
				skillDefense += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillDefense += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.DamageReduceAndAtkValue:
				skillDamageReduce = TableCreatureSkill.GetRatio (skillId);
				skillDamageReduce += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillDamageReduce += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				skillAttack += TableCreatureSkill.GetResultByValue (skillId);
				skillAttack += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillAttack += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.DamageReduceAndDefValue:
				skillDamageReduce = TableCreatureSkill.GetRatio (skillId);
				skillDamageReduce += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillDamageReduce += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				skillDefense += TableCreatureSkill.GetResultByValue (skillId);
				skillDefense += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillDefense += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				break;
			case SkillSecondaryType.DamageReduceAndHotValue:
				skillDamageReduce = TableCreatureSkill.GetRatio (skillId);
				skillDamageReduce += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId);
				skillDamageReduce += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);
				break;
			case SkillSecondaryType.DamageIncreaseAndAtkValue:
				skillDamageIncrease = TableCreatureSkill.GetMulti (skillId);
				skillDamageIncrease += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				skillDamageIncrease += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);

				skillAttack += TableCreatureSkill.GetResultByValue (skillId);
				skillAttack += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillAttack += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				skillActiveCombo = 0;
				break;
			case SkillSecondaryType.DamageIncreaseAndDefValue:
				skillDamageIncrease = TableCreatureSkill.GetMulti (skillId);
				skillDamageIncrease += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				skillDamageIncrease += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);

				skillDefense += TableCreatureSkill.GetResultByValue (skillId);
				skillDefense += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				skillDefense += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				skillActiveCombo = 0;
				break;
			case SkillSecondaryType.DamageIncreaseAndHotValue:
				skillDamageIncrease = TableCreatureSkill.GetMulti (skillId);
				skillDamageIncrease += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti (skillId);
				skillDamageIncrease += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti (skillId);
				skillActiveCombo = 0;
				break;
			}

			// The same conversion to a bonus share as on apply, so a table 1.3 removes 0.3.
			if (skillDamageIncrease > 1) skillDamageIncrease--;
			if (resultSkillDamageIncreaseMulti > 1) resultSkillDamageIncreaseMulti--;
			if (skillCriticalDamageMulti > 1) skillCriticalDamageMulti--;

			// Buffs are removed from the store that received them, chosen by active point. Clamps
			// stop damage reduction and skill damage multiplier from going below 0, and critical
			// damage multiplier from going below 1.
			if (primaryType == SkillPrimaryType.Buff)
			{	
				if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.Leader)
				{
					targetGameData.buffDataLeader._attack -= Mathf.FloorToInt(skillAttack);
					targetGameData.buffDataLeader._criticalChance -= Mathf.FloorToInt(skillCriticalChance);
					targetGameData.buffDataLeader._criticalRatio -= skillCriticalRatio;
					targetGameData.buffDataLeader._defense -= Mathf.FloorToInt(skillDefense);
					targetGameData.buffDataLeader._addMaxHp -= Mathf.FloorToInt(skillMaxHp);
					targetGameData.buffDataLeader._damageIncreaseCombo -= skillDamageIncrease;
					targetGameData.buffDataLeader._damageReduceRatio -= skillDamageReduce;
					if (targetGameData.buffDataLeader._damageReduceRatio < 0)
					{
						targetGameData.buffDataLeader._damageReduceRatio = 0;
					}
					targetGameData.buffDataLeader._hpBarrier = skillBarrier;
					targetGameData.buffDataLeader._skillDamageIncreaseMulti -= resultSkillDamageIncreaseMulti;
					if (targetGameData.buffDataLeader._skillDamageIncreaseMulti < 0)
					{
						targetGameData.buffDataLeader._skillDamageIncreaseMulti = 0;
					}
					targetGameData.buffDataLeader._resultCriticalDamageMulti -= skillCriticalDamageMulti;
					if (targetGameData.buffDataLeader._resultCriticalDamageMulti < 1)
					{
						targetGameData.buffDataLeader._resultCriticalDamageMulti = 1;
					}

					target.GetCreatureskill().activeCombo = skillActiveCombo;
				}
				else if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.GuildBuff)
				{
					bool isGuildAbilitySkill = false;

					// On release, whether to double is decided from the target's equipped guild
					// ability skills.
					if (target != null)
					{
						isGuildAbilitySkill = target.GetCreatureskill().IsEquipGuildAbilitySkill(skillId);
					}
					
					if (isGuildAbilitySkill == true)
					{
						targetGameData.buffDataGuild._attack -= Mathf.FloorToInt(skillAttack * 2.0f);
						targetGameData.buffDataGuild._criticalChance -= Mathf.FloorToInt(skillCriticalChance * 2.0f);
						targetGameData.buffDataGuild._criticalRatio -= skillCriticalRatio * 2.0f;
						targetGameData.buffDataGuild._defense -= Mathf.FloorToInt(skillDefense * 2.0f);
						targetGameData.buffDataGuild._addMaxHp -= Mathf.FloorToInt(skillMaxHp * 2.0f);
						targetGameData.buffDataGuild._damageIncreaseCombo -= skillDamageIncrease * 2.0f;
						targetGameData.buffDataGuild._damageReduceRatio -= skillDamageReduce * 2.0f;
						if (targetGameData.buffDataGuild._damageReduceRatio < 0)
						{
							targetGameData.buffDataGuild._damageReduceRatio = 0;
						}
						targetGameData.buffDataGuild._skillDamageIncreaseMulti -= resultSkillDamageIncreaseMulti * 2.0f;
						if (targetGameData.buffDataGuild._skillDamageIncreaseMulti < 0)
						{
							targetGameData.buffDataGuild._skillDamageIncreaseMulti = 0;
						}
						targetGameData.buffDataGuild._resultCriticalDamageMulti -= skillCriticalDamageMulti * 2.0f;
						if (targetGameData.buffDataGuild._resultCriticalDamageMulti < 1)
						{
							targetGameData.buffDataGuild._resultCriticalDamageMulti = 1;
						}
					}
					else
					{
						targetGameData.buffDataGuild._attack -= Mathf.FloorToInt(skillAttack);
						targetGameData.buffDataGuild._criticalChance -= Mathf.FloorToInt(skillCriticalChance);
						targetGameData.buffDataGuild._criticalRatio -= skillCriticalRatio;
						targetGameData.buffDataGuild._defense -= Mathf.FloorToInt(skillDefense);
						targetGameData.buffDataGuild._addMaxHp -= Mathf.FloorToInt(skillMaxHp);
						targetGameData.buffDataGuild._damageIncreaseCombo -= skillDamageIncrease;
						targetGameData.buffDataGuild._damageReduceRatio -= skillDamageReduce;
						if (targetGameData.buffDataGuild._damageReduceRatio < 0)
						{
							targetGameData.buffDataGuild._damageReduceRatio = 0;
						}
						targetGameData.buffDataGuild._skillDamageIncreaseMulti -= resultSkillDamageIncreaseMulti;
						if (targetGameData.buffDataGuild._skillDamageIncreaseMulti < 0)
						{
							targetGameData.buffDataGuild._skillDamageIncreaseMulti = 0;
						}
						targetGameData.buffDataGuild._resultCriticalDamageMulti -= skillCriticalDamageMulti;
						if (targetGameData.buffDataGuild._resultCriticalDamageMulti < 1)
						{
							targetGameData.buffDataGuild._resultCriticalDamageMulti = 1;
						}
					}

					// The guild combo is reset to 0 for every guild buff release.
					target.GetCreatureskill().activeComboByGuildAbility = 0;
				}
				else
				{
					targetGameData.buffData._attack -= Mathf.FloorToInt(skillAttack);
					targetGameData.buffData._criticalChance -= Mathf.FloorToInt(skillCriticalChance);
					targetGameData.buffData._criticalRatio -= skillCriticalRatio;
					targetGameData.buffData._defense -= Mathf.FloorToInt(skillDefense);
					targetGameData.buffData._addMaxHp -= Mathf.FloorToInt(skillMaxHp);
					targetGameData.buffData._damageIncreaseCombo -= skillDamageIncrease;
					targetGameData.buffData._damageReduceRatio -= skillDamageReduce;
					if (targetGameData.buffData._damageReduceRatio < 0)
					{
						targetGameData.buffData._damageReduceRatio = 0;
					}
					targetGameData.buffData._hpBarrier = skillBarrier;
					targetGameData.buffData._skillDamageIncreaseMulti -= resultSkillDamageIncreaseMulti;
					if (targetGameData.buffData._skillDamageIncreaseMulti < 0)
					{
						targetGameData.buffData._skillDamageIncreaseMulti = 0;
					}
					targetGameData.buffData._resultCriticalDamageMulti -= skillCriticalDamageMulti;
					if (targetGameData.buffData._resultCriticalDamageMulti < 1)
					{
						targetGameData.buffData._resultCriticalDamageMulti = 1;
					}
				}
			}
			else if (primaryType == SkillPrimaryType.Debuff)
			{
				// Debuff release adds back the stat losses and removes the heal interrupt share
				// that apply added. HP lost to the debuff is not given back.
				targetGameData.buffData._attack += Mathf.FloorToInt(skillAttack);
				targetGameData.buffData._criticalChance += Mathf.FloorToInt(skillCriticalChance);
				targetGameData.buffData._criticalRatio += skillCriticalRatio;
				targetGameData.buffData._defense += Mathf.FloorToInt(skillDefense);
				targetGameData.buffData._addMaxHp += Mathf.FloorToInt(skillMaxHp);
				targetGameData.buffData._damageIncreaseCombo += skillDamageIncrease;
				targetGameData.buffData._damageReduceRatio += skillDamageReduce;
				targetGameData.buffData._skillDamageIncreaseMulti += resultSkillDamageIncreaseMulti;
				targetGameData.buffData._healInterruptRatio -= skillHelValue;
			}
			// Runs for every primary type, after the stores have been updated.
			target.SynHPToMaxHP();
		}
		
		
		/// <summary>
		/// SkillDamage처리를 되돌린다. (Duration종료 시)
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="skillId">Skill identifier.</param>
		public void ReleaseBuffSkillValueForHPGauge(CreatureActivatior target, int skillId, int skillIdDuel)
		{
			// Clears the gauge barrier in the store the buff lives in. Only Buff skills with a
			// barrier type change anything, but the max HP gauge is refreshed on every call.
			SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(skillId);
			if (skillIdDuel > 0)
			{
				primaryType = TableCreatureSkill.GetPrimaryType(skillIdDuel);
			}

			if (primaryType == SkillPrimaryType.Buff)
			{
				switch(TableCreatureSkill.GetSecondaryType(skillId))
				{
				case SkillSecondaryType.BarrierValue:
				case SkillSecondaryType.BarrierRatio:
				case SkillSecondaryType.HealRatioAndBarrierValueByTarget:
					if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.Leader)
					{
						target.GetCreatureGameData().buffDataLeader._gaugeBarrier = 0;
					}
					else if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.GuildBuff)
					{
						target.GetCreatureGameData().buffDataGuild._gaugeBarrier = 0;
					}
					else
					{
						target.GetCreatureGameData().buffData._gaugeBarrier = 0;
					}
					break;
				// For this type, the barrier is cleared only when there is no duel id (below 1).
				case SkillSecondaryType.BarrierRatioAndDefValueByTarget:
					if (skillIdDuel < 1)
					{
						if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.Leader)
						{
							target.GetCreatureGameData().buffDataLeader._gaugeBarrier = 0;
						}
						else if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.GuildBuff)
						{
							target.GetCreatureGameData().buffDataGuild._gaugeBarrier = 0;
						}
						else
						{
							target.GetCreatureGameData().buffData._gaugeBarrier = 0;
						}
					}
					break;
				}
			}

			target.UpdateHPGaugeMaxHP();
		}

		/// <summary>
		/// SkillDamage처리를 되돌린다. (Duration종료 시)
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="skillId">Skill identifier.</param>
		public void ReleaseBuffSkillValueForDuration(CreatureActivatior target, int skillId, int skillIdDuel, int skillLevel, int skillUpgradeLevel)
		{
			// HP-side values are taken out first; after that the gauge barrier is cleared and the
			// max HP gauge refreshed.
			ReleaseBuffSkillValueForHP(target, skillId, skillIdDuel, skillLevel, skillUpgradeLevel);
			ReleaseBuffSkillValueForHPGauge(target, skillId, skillIdDuel);
		}

		/// <summary>
		/// Duration의 턴제 효과 (HOT/DOT)
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="skillId">Skill identifier.</param>
		public bool UpdateBuffValuePerTurn (CreatureActivatior target, int skillId, int skillidDuel, int skillLevel, int skillUpgradeLevel
		                                    , float savedSkillDamageIncreaseMulti)
		{
			// Works out one turn of heal or damage over time and applies it by primary type. It
			// returns true for every per-turn type, even when the primary type is neither Buff nor
			// Debuff and HP is left unchanged.
			CreatureGameData targetGameData = target.GetCreatureGameData();
			bool result = false;
			float resultHp = 0.0f;

			switch(TableCreatureSkill.GetSecondaryType(skillId))
			{
			// For example, value 40, increase 10, level 3 and upgrade 1 with an upgrade value of 5
			// give 40 + 20 + 5 = 65, doubled to 130 for an equipped guild ability.
			case SkillSecondaryType.HotValue:
			case SkillSecondaryType.DamageReduceAndHotValue:
			case SkillSecondaryType.DamageIncreaseAndHotValue:
			case SkillSecondaryType.HpRatioAndHotValue:
				// Skill HotValue만 고려
				resultHp += TableCreatureSkill.GetResultByValue (skillId);
				resultHp += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);

				if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.GuildBuff
				    && target.GetCreatureskill().IsEquipGuildAbilitySkill(skillId) == true)
				{
					resultHp *= 2.0f;
				}

				result = true;
				break;
			// Ratio heals are doubled for an equipped guild ability, the same as the value heals.
			case SkillSecondaryType.HotRatio:
			case SkillSecondaryType.HealRatioAndHotValueByTarget:
				resultHp += TableCreatureSkill.GetResultHealRatio (skillId, targetGameData.baseMaxHp);
				// The level term here adds a share of max HP, matching the same term on apply.
				resultHp += targetGameData.baseMaxHp * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio (skillId));
				resultHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio (skillId);

				if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.GuildBuff
				    && target.GetCreatureskill().IsEquipGuildAbilitySkill(skillId) == true)
				{
					resultHp *= 2.0f;
				}

				result = true;
				break;
			// DOT ticks repeat the apply-time formula, but the caster multiplier always comes from
			// savedSkillDamageIncreaseMulti because no caster is passed in. The number is shown on
			// every tick.
			case SkillSecondaryType.DotValue:
			case SkillSecondaryType.DamageMultiAndDotValueByTarget:
				resultHp = TableCreatureSkill.GetResultByValue (skillId);
				resultHp += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue (skillId);
				resultHp += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue (skillId);
				resultHp -= target.GetCreatureGameData().defense;
				resultHp *= CreatureDamageBase.GetElementalRate(TableCreatureSkill.GetElemental(skillId), target.GetCreatureGameData().elemental);
				resultHp *= 1.0f + savedSkillDamageIncreaseMulti;
				
				resultHp = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(target, ref resultHp);
				if (resultHp < 0.0f)
					resultHp = 1.0f;
				
				if (skillidDuel > 0)
				{
					target.UnderAttackBySkill (skillidDuel);
				}
				else
				{	
					target.UnderAttackBySkill (skillId);
				}
				GameHandler.damage.ShowSkillDamage (skillId, target.transform.position, resultHp, 0.5f);
				result = true;
				break;
			}
			// The tick uses the duel id's primary type when there is one. Buffs heal, cut by the
			// target's heal interrupt; debuffs lose the floored amount. For example, 130 with an
			// interrupt of 0.2 heals 104.
			if( result )
			{
				SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(skillId);
				if (skillidDuel > 0)
				{
					primaryType = TableCreatureSkill.GetPrimaryType(skillidDuel);
				}
				int resultHotValue = 0;
				if (primaryType == SkillPrimaryType.Buff)
				{
					resultHotValue = Mathf.FloorToInt(resultHp * (1.0f - targetGameData.buffData._healInterruptRatio));
					target.IncreaseHPBySkill (resultHotValue);
					target.SyncHPGauge ();
				}
				else if (primaryType == SkillPrimaryType.Debuff)
				{
					resultHotValue = Mathf.FloorToInt(resultHp);
					target.DecreaseHPBySkill (resultHotValue);
					target.SyncHPGauge ();
				}
			}

			return result;
		}
	}
}

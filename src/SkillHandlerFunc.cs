/*
 * Works out skill targeting and timing on a tile board stored row by row, where a step up
 * subtracts tileXCount and a step left subtracts one. GetSkillRangeAndDirection turns a
 * range-table row into per-direction reach counts. FindSkillRangeTileIndexes and the
 * AddTargetTiles helpers turn those counts into tile indexes. FindSkillTargets turns the tile
 * indexes into living creatures, filtered by team, element, race and HP ratio;
 * GetApplySkillValueTime and GetSkillEffectWaitTime run that chain and turn the outcome into wait
 * times. The same board arithmetic also drives knockback landing tiles, direction lookup and the
 * farthest tile per direction, and the closing formulas compute skill damage, buff scaling and
 * healing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// Unity component holding the skill range, target and formula helpers. Its only instance state
    /// is the exclusion scratch list used by FindSkillTargets; every other input is read from the
    /// skill, range and direction tables and from GameHandler.
    /// </summary>
    public class SkillHandlerFunc : MonoBehaviour
    {
        #region Field

        /// <summary>
        /// Scratch list of creatures to drop from the current FindSkillTargets result. It is
        /// cleared partway through each FindSkillTargets call and refilled there, so between calls
        /// it holds the exclusions from the most recent call only.
        /// </summary>
        List<CreatureActivatior> _exceptCreatures = new List<CreatureActivatior>();
        #endregion

        #region Method


        /// <summary>
        /// Adds up how long the skill's visual effects run: the active effect time, an extra serial
        /// delay for each hit after the first when the effect is sprayed serially, and the
        /// after-effect time when at least one target exists. For example, a Target-type serial
        /// skill with 3 targets, a serial delay of 0.2 and an effect time of 1.0 gives (3 - 1) *
        /// 0.2 + 1.0 = 1.4, plus the after-effect time if that is set.
        /// </summary>
        public float GetSkillEffectWaitTime(int skillId, List<int> tileIds, List<CreatureActivatior> targets)
        {
            // Stays 0 when the skill has neither an active effect target nor an after-effect
            // target.
            float retValue = 0.0f;

            // The active effect part is skipped entirely when the table gives
            // EffectTargetType.None.
            EffectTargetType targetType = TableCreatureSkill.GetActiveEffectTarget(skillId);
            if (EffectTargetType.None != targetType)
            {
                // The switch only adds the serial stagger. The base effect time below is added for
                // every non-None target type, including types not listed here.
                switch (targetType)
                {
                    case EffectTargetType.Target:
                        // In serial mode the first hit starts at once and each later hit waits one
                        // more serial delay, which is why the count is reduced by one.
                        if (EffectSprayType.Serial == TableCreatureSkill.GetActiveEffectSpray(skillId))
                        {
                            // Counts the creature targets passed in, so the stagger grows with the
                            // number of creatures hit.
                            retValue += ((targets.Count - 1) * GameHandler.direction.skillValue._skillSerialDelay);
                        }
                        break;
                    case EffectTargetType.Tile:
                        if (EffectSprayType.Serial == TableCreatureSkill.GetActiveEffectSpray(skillId))
                        {
                            // Tile-targeted effects stagger once per affected tile index, whether
                            // or not a creature stands there.
                            retValue += ((tileIds.Count - 1) * GameHandler.direction.skillValue._skillSerialDelay);
                        }
                        break;
                    case EffectTargetType.WideRandom:
                        if (EffectSprayType.Serial == TableCreatureSkill.GetActiveEffectSpray(skillId))
                        {
                            // Wide random effects count the positions already placed in the skill
                            // effect handler's posArray, not either argument, so those positions
                            // must be filled before this is called.
                            retValue += ((GameHandler.skillEffect.posArray.Count - 1) * GameHandler.direction.skillValue._skillSerialDelay);
                        }
                        break;
                    // A single wide effect plays once, so it has no stagger and only the effect
                    // time below applies.
                    case EffectTargetType.WideOnce:
                        break;
                }

                retValue += TableCreatureSkill.GetActiveEffectTime(skillId);
            }

            // The same variable is reused for the after-effect target type read from the table.
            targetType = TableCreatureSkill.GetAfterEffectTarget(skillId);
            // The after-effect time counts only when there are creature targets. Tile ids play no
            // part here.
            if (EffectTargetType.None != targetType && targets.Count > 0)
            {
                retValue += TableCreatureSkill.GetAfterEffectTime(skillId);
            }

            return retValue;
        }

        /// <summary>
        /// Estimates how long applying the skill's value takes to show. It first builds the tile
        /// list: a copy of targetTileIds when given, otherwise the caster's computed range. It then
        /// resolves creatures with FindSkillTargets and returns 0 when nobody is hit. When somebody
        /// is hit, the time depends on the primary type, where the duel skill overrides the primary
        /// type, and on the secondary type of skillId.
        /// </summary>
        public float GetApplySkillValueTime(CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, List<int> targetTileIds)
        {
            float retValue = 0.0f;

            List<int> tileIds = null;
            // A non-null list is copied into a fresh list, so the caller's list is never handed on
            // to the target search.
            if (null != targetTileIds)
            {
                tileIds = new List<int>();
                tileIds.AddRange(targetTileIds);
            }
            else
            {
                // With no explicit tiles, the area comes from the caster's position and the skill
                // range. Big bosses get their 2x2 footprint version.
                tileIds = FindSkillRangeTileIndexes(caster, tileId, skillId, skillIdDuel);
            }

            List<CreatureActivatior> targetList = FindSkillTargets(caster, tileIds, skillId, skillIdDuel);
            // No surviving target means nothing to show, so no time is added for the skill.
            if (true == (targetList.Count <= 0))
                return 0.0f;

            SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(skillId);
            // A positive duel id replaces only the primary type. The secondary type used below
            // still comes from skillId.
            if (skillIdDuel > 0)
                primaryType = TableCreatureSkill.GetPrimaryType(skillIdDuel);

            // Primary types other than Active, Buff and Debuff add nothing, so the result stays 0.
            switch (primaryType)
            {
                case SkillPrimaryType.Active:
                    SkillSecondaryType secondaryType = TableCreatureSkill.GetSecondaryType(skillId);
                    // Damage-dealing secondary types wait for the damage number display through
                    // the damage handler, heals add nothing, and knockback waits the configured
                    // knockback time. Any unlisted type adds 0.
                    switch (TableCreatureSkill.GetSecondaryType(skillId))
                    {
                        case SkillSecondaryType.DamageMulti:
                        case SkillSecondaryType.DamageValue:
                        case SkillSecondaryType.AddDamageMultiByTarget:
                        case SkillSecondaryType.DamageMultiAndRecovery:
                        case SkillSecondaryType.IgnoreDefDamageValue:
                        case SkillSecondaryType.IgnoreDefDamageMulti:
                        case SkillSecondaryType.DamageMultiAndHealInterruptRatioByTarget:
                            // The 0.75f argument is passed unchanged to the damage handler's
                            // display-time calculation.
                            retValue += GameHandler.damage.GetShowSkillDamageTime(skillId, 0.75f);
                            break;
                        case SkillSecondaryType.HealRatio:
                        case SkillSecondaryType.HealValue:
                            // Heals add no extra delay here.
                            retValue += 0.0f;
                            break;
                        case SkillSecondaryType.KnockBack:
                            // Knockback uses the shared knockback duration from the direction
                            // settings rather than a per-skill value.
                            retValue += GameHandler.direction.skillValue._knockbackTime;
                            break;
                        default:
                            break;
                    }
                    break;


                case SkillPrimaryType.Buff:
                case SkillPrimaryType.Debuff:
                    // Buffs and debuffs always add a fixed 1.0 before their subtype is checked, so
                    // a buff with any subtype returns at least 1.0 when it has a target.
                    retValue += 1.0f;
                    SkillSecondaryType subType = TableCreatureSkill.GetSecondaryType(skillId);

                    // Only DotValue adds more; every other buff or debuff subtype keeps the fixed
                    // 1.0.
                    switch (subType)
                    {
                        //지속 피해
                        case SkillSecondaryType.DotValue:
                            {
                                // Damage-over-time waits for a damage display with 0.5f passed as
                                // the display argument.
                                retValue += GameHandler.damage.GetShowSkillDamageTime(skillId, 0.5f);
                                break;
                            }
                    }
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// Turns tile indexes into the creatures a skill will affect. It picks a target team from
        /// the caster and skill type, then collects living, non-knocked-back creatures of that team
        /// from the tiles. A big boss is appended once at the end. The list is then narrowed by the
        /// skill's element and race filters (for leader, guild buff and dungeon skills, or duel
        /// skills) and by the HP ratio bounds. A null caster leaves the team unset, so every
        /// creature on the tiles qualifies before filtering.
        /// </summary>
        public List<CreatureActivatior> FindSkillTargets(CreatureActivatior caster, List<int> targetTileIds, int skillId, int skillIdDuel)
        {
            List<CreatureActivatior> targetList = new List<CreatureActivatior>();
            // A big boss covers several tiles, so it is remembered here and added at most once
            // after the tile loop instead of once per tile.
            CreatureActivatior bigBossCreature = null;

            Tile tile = null;
            // None means no team filter. That happens with a null caster, with an Active secondary
            // type not listed below, or with a primary type other than Active, Buff and Debuff.
            TeamEnum targetTeam = TeamEnum.None;
            ElementalType elemental = ElementalType.None;
            RaceType raceType = RaceType.None;

            //caster==null : 대상 타일의 모든 캐릭터가 타겟
            if (null != caster)
            {
                //타겟 팀을 정한다.
                SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(skillId);
                // A duel id overrides the primary type used to choose the team; the secondary type
                // still comes from skillId.
                if (skillIdDuel > 0)
                    primaryType = TableCreatureSkill.GetPrimaryType(skillIdDuel);

                // Only the secondary type decides the team for Active skills: damage and knockback
                // variants go to the opposing team, heal variants to the caster's own team.
                SkillSecondaryType secondaryType = TableCreatureSkill.GetSecondaryType(skillId);

                if (primaryType == SkillPrimaryType.Active)
                {
                    switch (secondaryType)
                    {
                        //적팀
                        case SkillSecondaryType.AddDamageMultiByTarget:
                        case SkillSecondaryType.DamageMultiAndRecovery:
                        case SkillSecondaryType.IgnoreDefDamageValue:
                        case SkillSecondaryType.IgnoreDefDamageMulti:
                        case SkillSecondaryType.DamageMultiAndAtkValueByTarget:
                        case SkillSecondaryType.DamageMultiAndDefValueByTarget:
                        case SkillSecondaryType.DamageMultiAndHealInterruptRatioByTarget:
                        case SkillSecondaryType.DamageValueAndHealInterruptRatioByTarget:
                        case SkillSecondaryType.DamageMultiAndDotValueByTarget:
                        case SkillSecondaryType.DamageMultiAndDispellByTarget:
                        case SkillSecondaryType.DamageMultiAndEnergyChargeValueByTarget:

                        case SkillSecondaryType.DamageMulti:
                        case SkillSecondaryType.DamageValue:
                        case SkillSecondaryType.KnockBack:
                            // Any damage-dealing variant, including those with an extra effect on
                            // the target, aims at the team opposite the caster.
                            targetTeam = GameHandler.data.GetOppositeTeam(caster);
                            break;

                        //아군팀
                        case SkillSecondaryType.HealRatioAndAtkValueByTarget:
                        case SkillSecondaryType.HealRatioAndDefValueByTarget:
                        case SkillSecondaryType.HealRatioAndBarrierValueByTarget:
                        case SkillSecondaryType.HealRatioAndHotValueByTarget:
                        case SkillSecondaryType.HealRatioAndCureByTarget:
                        case SkillSecondaryType.HealRatioAndEnergyChargeValueByTarget:

                        case SkillSecondaryType.HealRatio:
                        case SkillSecondaryType.HealValue:
                            // Heal variants aim at the caster's own team side.
                            targetTeam = caster.GetCreatureGameData().teamSide;
                            break;
                    }
                }
                else if (primaryType == SkillPrimaryType.Buff)
                {
                    //아군팀
                    targetTeam = caster.GetCreatureGameData().teamSide;
                }
                else if (primaryType == SkillPrimaryType.Debuff)
                {
                    //적팀
                    targetTeam = GameHandler.data.GetOppositeTeam(caster);
                }
            }

            //타겟이 있는 타일의 타겟을 담는다.
            for (int i = 0; i < targetTileIds.Count; ++i)
            {
                // An index of -1 marks an empty slot in the tile list and is skipped.
                if (-1 == targetTileIds[i])
                    continue;

                // Tile data comes from the shared game data by index, so each index here is
                // expected to be on the board.
                tile = GameHandler.data.GetTileInfo(targetTileIds[i]);
                // Empty tiles add nothing.
                if (null == tile._linkedCreature)
                    continue;

                // Only creatures whose HP is exactly 0 are treated as dead and skipped.
                if (tile._linkedCreature.GetCreatureHp() == 0)
                    continue;

                // Boss tiles only record the boss. Its team check happens after the loop, and no
                // knockback check is applied to it.
                if (tile._attribute == TileAttr.BigBoss)
                {
                    // When several boss tiles are in the list this is simply reassigned to the
                    // same boss, keeping it a single entry.
                    bigBossCreature = tile._linkedCreature;
                }
                else if (tile._attribute == TileAttr.Creature)
                {
                    // With no team filter, any creature that is not in the middle of a knockback
                    // is taken.
                    if (targetTeam == TeamEnum.None)
                    {
                        //상성 이펙트 출력 및 기타 연출 할 때와,  powerPointAbility.EvaluateCreature()에서 
                        //돌진이랑 넉백때문에 팀을 구분하지 않을 경우가 있으니 if (primaryType == SkillPrimaryType.Active) 때줌 
                        if (false == tile._linkedCreature.isKnockback)
                            targetList.Add(tile._linkedCreature);
                    }
                    else if (targetTeam == tile._linkedCreature.GetCreatureGameData().teamSide)
                    {
                        // Creatures being knocked back are left out even when they are on the
                        // right team.
                        if (false == tile._linkedCreature.isKnockback)
                            targetList.Add(tile._linkedCreature);
                    }
                }
            }

            // The boss goes in last, so when present it is always the final entry before
            // filtering.
            if (null != bigBossCreature)
            {
                if (targetTeam == TeamEnum.None)
                {
                    // With no team filter the boss is added unconditionally.
                    targetList.Add(bigBossCreature);
                }
                else if (targetTeam == bigBossCreature.GetCreatureGameData().teamSide)
                {
                    // Otherwise the boss must belong to the chosen target team.
                    targetList.Add(bigBossCreature);
                }
            }

            // Cleared here, so exclusions from an earlier call never leak into this result.
            _exceptCreatures.Clear();

            //리더스킬
            ActiveType activeusagePoint = TableCreatureSkill.GetActivePoint(skillId);
            // Leader, guild buff and dungeon skills filter by skillId's target element and race.
            // Other skills filter only when a duel id is given, using the duel skill's values;
            // plain skills get no element or race filter.
            if (activeusagePoint == ActiveType.Leader || activeusagePoint == ActiveType.GuildBuff || activeusagePoint == ActiveType.Dungeon)
            {
                elemental = TableCreatureSkill.GetTargetElemental(skillId);
                raceType = TableCreatureSkill.GetTargetRace(skillId);
                for (int i = 0; i < targetList.Count; ++i)
                {
                    // A creature whose element differs from a non-None target element is excluded.
                    // The Contains check keeps each creature in the list once.
                    if (ElementalType.None != elemental && elemental != targetList[i].GetCreatureGameData().elemental
                        && false == _exceptCreatures.Contains(targetList[i]))
                    {
                        _exceptCreatures.Add(targetList[i]);
                    }

                    // The race test is separate, so a creature survives only if it matches every
                    // filter that is not None. For example, with a fire element filter and a race
                    // filter, a fire creature of another race is still excluded.
                    if (RaceType.None != raceType && raceType != targetList[i].GetCreatureGameData().raceType
                        && false == _exceptCreatures.Contains(targetList[i]))
                    {
                        _exceptCreatures.Add(targetList[i]);
                    }
                }
            }
            else if (skillIdDuel > 0)
            {
                // Same element and race filtering, driven by the duel skill's table row instead of
                // skillId's.
                elemental = TableCreatureSkill.GetTargetElemental(skillIdDuel);
                raceType = TableCreatureSkill.GetTargetRace(skillIdDuel);
                for (int i = 0; i < targetList.Count; ++i)
                {
                    if (ElementalType.None != elemental && elemental != targetList[i].GetCreatureGameData().elemental
                        && false == _exceptCreatures.Contains(targetList[i]))
                    {
                        _exceptCreatures.Add(targetList[i]);
                    }

                    if (RaceType.None != raceType && raceType != targetList[i].GetCreatureGameData().raceType
                        && false == _exceptCreatures.Contains(targetList[i]))
                    {
                        _exceptCreatures.Add(targetList[i]);
                    }
                }
            }

            //체력 비율 조건
            float hpRatioAbove = TableCreatureSkill.GetTargetHpRatioAbove(skillId);
            // Ratios are fractions of max HP. Zero on a side means that side has no bound.
            float hpRatioBelow = TableCreatureSkill.GetTargetHpRatioBelow(skillId);
            // A duel skill replaces both bounds, even if its values are zero.
            if (skillIdDuel > 0)
            {
                hpRatioAbove = TableCreatureSkill.GetTargetHpRatioAbove(skillIdDuel);
                hpRatioBelow = TableCreatureSkill.GetTargetHpRatioBelow(skillIdDuel);
            }

            // Thresholds are recomputed per creature, since each creature has its own max HP.
            int minHp = 0;
            int maxHp = 0;
            for (int i = 0; i < targetList.Count; ++i)
            {
                // When both ratios are zero there is no HP condition, so the loop exits on its
                // first pass.
                if (hpRatioAbove == 0.0f && hpRatioBelow == 0.0f)
                    break;

                // Both bounds set: the creature's HP must lie between the two thresholds,
                // inclusive.
                if (hpRatioAbove > 0.0f && hpRatioBelow > 0.0f)
                {
                    // Example: max HP 1000, above 0.3 and below 0.7 give minHp 300 and maxHp 700.
                    // HP 250 or 800 is excluded and HP 500 stays. FloorToInt rounds the thresholds
                    // down, so 0.35 of 999 gives 349.
                    minHp = Mathf.FloorToInt(targetList[i].GetCreatureGameData().maxHP * hpRatioAbove);
                    maxHp = Mathf.FloorToInt(targetList[i].GetCreatureGameData().maxHP * hpRatioBelow);
                    // This list may already hold the creature from the element or race pass. A
                    // repeated entry does no harm, because removal below checks Contains first.
                    if (targetList[i].GetCreatureHp() < minHp)
                        _exceptCreatures.Add(targetList[i]);

                    if (targetList[i].GetCreatureHp() > maxHp)
                        _exceptCreatures.Add(targetList[i]);
                }
                else if (hpRatioAbove > 0.0f && hpRatioBelow == 0.0f)
                {
                    // Only a lower bound: creatures below the floored threshold are excluded.
                    minHp = Mathf.FloorToInt(targetList[i].GetCreatureGameData().maxHP * hpRatioAbove);
                    if (targetList[i].GetCreatureHp() < minHp)
                        _exceptCreatures.Add(targetList[i]);
                }
                else if (hpRatioAbove == 0.0f && hpRatioBelow > 0.0f)
                {
                    // Only an upper bound: creatures above the floored threshold are excluded.
                    maxHp = Mathf.FloorToInt(targetList[i].GetCreatureGameData().maxHP * hpRatioBelow);
                    if (targetList[i].GetCreatureHp() > maxHp)
                        _exceptCreatures.Add(targetList[i]);
                }
            }

            //최종 타겟.
            for (int i = 0; i < _exceptCreatures.Count; ++i)
            {
                // Each exclusion removes one matching entry from the result. The Contains guard
                // skips exclusions that were already removed.
                if (true == targetList.Contains(_exceptCreatures[i]))
                    targetList.Remove(_exceptCreatures[i]);
            }
            // A new list is built for each call, so the caller may keep or change it freely.
            return targetList;
        }

        //공격 범위의 타일 id 반환
        public List<int> FindActiveRangeTileIndexes(int tileId, int activeRangeTileId)
        {
            // Lists the tiles a range-table row covers from tileId, with the origin first and no
            // caster, so directions are never flipped. Each direction is walked from 1 to its
            // reach, adding tiles that TileHandler accepts for that direction.
            List<int> tiles = new List<int>();
            // A range id of -1 means no range, so the result is empty and does not even include
            // the origin.
            if (activeRangeTileId == -1)
            {
                return tiles;
            }

            tiles.Add(tileId);

            // A whole-board range adds every tile index from 0 to the tile count minus one after
            // the origin, ignoring direction data.
            if (1 == TableRange.GetWhole(activeRangeTileId))
            {
                int tileCount = GameHandler.data.GetTileCount();
                for (int i = 0; i < tileCount; ++i)
                {
                    tiles.Add(i);
                }

                return tiles;
            }

            // Passing a null caster skips the red-team flip in GetSkillRangeAndDirection.
            Dictionary<AttackDir, int> dirs = GetSkillRangeAndDirection(null, activeRangeTileId);

            int targetTileIndex = -1;
            // Row width used to step vertically: subtracting it moves up one row, adding it moves
            // down one.
            int tileXCount = GameHandler.data.tileXCount;
            foreach (var dir in dirs)
            {
                switch (dir.Key)
                {
                    case AttackDir.TopLeft:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Example on a 5-wide board from tile 12 (row 2, column 2): range 1
                            // gives 12 - 1 - 5 = 6, and range 2 gives 12 - 2 - 10 = 0.
                            targetTileIndex = tileId - range - (tileXCount * range);
                            // A rejected step is skipped with continue rather than ending the
                            // walk, so farther steps in the same direction are still tested.
                            if (false == TileHandler.VerifySkillTargetTileId(AttackDir.TopLeft, tileId, targetTileIndex))
                                continue;

                            tiles.Add(targetTileIndex);
                        }
                        break;

                    case AttackDir.Top:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Moves straight up one row per step. From tile 12 on a 5-wide board,
                            // range 1 and range 2 give 7 and 2.
                            targetTileIndex = tileId - (tileXCount * range);
                            if (false == TileHandler.VerifySkillTargetTileId(AttackDir.Top, tileId, targetTileIndex))
                                continue;

                            tiles.Add(targetTileIndex);
                        }
                        break;

                    case AttackDir.TopRight:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Up-right diagonal. From tile 12 on a 5-wide board, range 1 gives 12
                            // + 1 - 5 = 8.
                            targetTileIndex = tileId + range - (tileXCount * range);
                            if (false == TileHandler.VerifySkillTargetTileId(AttackDir.TopRight, tileId, targetTileIndex))
                                continue;

                            tiles.Add(targetTileIndex);
                        }
                        break;

                    case AttackDir.Left:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Stays in the same row index arithmetic, so whether the step crossed
                            // into the previous row is left to the TileHandler check.
                            targetTileIndex = tileId - range;
                            if (false == TileHandler.VerifySkillTargetTileId(AttackDir.Left, tileId, targetTileIndex))
                                continue;

                            tiles.Add(targetTileIndex);
                        }
                        break;

                    case AttackDir.Right:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Right steps add one per range. Tile 14 plus one would be 15, and it
                            // is TileHandler's verification that decides whether such an index
                            // counts for this direction.
                            targetTileIndex = tileId + range;
                            if (false == TileHandler.VerifySkillTargetTileId(AttackDir.Right, tileId, targetTileIndex))
                                continue;

                            tiles.Add(targetTileIndex);
                        }
                        break;

                    case AttackDir.BottomLeft:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Down-left diagonal. From tile 12 on a 5-wide board, range 1 gives 12
                            // - 1 + 5 = 16.
                            targetTileIndex = tileId - range + (tileXCount * range);
                            if (false == TileHandler.VerifySkillTargetTileId(AttackDir.BottomLeft, tileId, targetTileIndex))
                                continue;

                            tiles.Add(targetTileIndex);
                        }
                        break;

                    case AttackDir.Bottom:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Straight down one row per step. From tile 12 on a 5-wide board,
                            // range 1 gives 17.
                            targetTileIndex = tileId + (tileXCount * range);
                            if (false == TileHandler.VerifySkillTargetTileId(AttackDir.Bottom, tileId, targetTileIndex))
                                continue;

                            tiles.Add(targetTileIndex);
                        }
                        break;

                    case AttackDir.BottomRight:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Down-right diagonal. From tile 12 on a 5-wide board, range 1 gives
                            // 12 + 1 + 5 = 18.
                            targetTileIndex = tileId + range + (tileXCount * range);
                            if (false == TileHandler.VerifySkillTargetTileId(AttackDir.BottomRight, tileId, targetTileIndex))
                                continue;

                            tiles.Add(targetTileIndex);
                        }
                        break;

                    default:
                        break;
                }
            }

            return tiles;
        }

        //타일 id 반환
        public List<int> FindSkillRangeTileIndexes(CreatureActivatior caster, int curTileId, int skillId, int skillIdDuel)
        {
            // Builds the caster's skill area from curTileId. A whole-board range is filtered tile
            // by tile. Otherwise the origin tile, or a big boss's 2x2 footprint, comes first, and
            // directional tiles are added by AddTargetTiles or AddTargetTilesForBigBoss.
            List<int> targetTileIndex = new List<int>();

            // A skill id of -1 yields an empty area.
            if (skillId == -1)
            {
                return targetTileIndex;
            }

            //리더스킬
            ActiveType activeusagePoint = TableCreatureSkill.GetActivePoint(skillId);
            // The caster type decides below whether board tiles are filtered by occupant.
            SkillCasterType skillCaster = TableCreatureSkill.GetCaster(skillId);

            bool isCollectTile = false;
            //전체 타일
            if (TableRange.GetWhole(TableCreatureSkill.GetRange(skillId)) == 1)
            {
                for (int i = 0; i < GameHandler.data.GetTileCount(); ++i)
                {
                    isCollectTile = false;

                    // Leader and guild buff skills test tiles against the caster's team, so caster
                    // must not be null on this path.
                    if (activeusagePoint == ActiveType.Leader || activeusagePoint == ActiveType.GuildBuff)
                    {
                        isCollectTile = IsLeaderSkillTargetTile(i, skillId, caster.GetCreatureGameData().teamSide);
                    }
                    //캐릭터 스킬인 경우
                    else if (skillCaster == SkillCasterType.Creature || skillCaster == SkillCasterType.Object)
                    {
                        // Creature and object skills use the creature rule, which decides by the
                        // current team and the skill type.
                        isCollectTile = IsCreatureSkillTargetTile(i, skillId, skillIdDuel);
                    }
                    else
                    {
                        // Any other caster type takes every tile.
                        isCollectTile = true;
                    }

                    //범위스킬에서는 공격범위에 자신도 포함
                    if (i == curTileId)
                    {
                        // The caster's own tile is forced in whatever the filters above decided.
                        isCollectTile = true;
                    }

                    if (true == isCollectTile)
                    {
                        targetTileIndex.Add(i);
                    }
                }
                return targetTileIndex;
            }

            // A null caster or a non-boss caster takes the single-tile path.
            if (null != caster && true == caster.IsBigBoss())
            {
                // The boss footprint is its tile, the one to the right, the one below and the one
                // below-right. On a 5-wide board from tile 6 that is 6, 7, 11 and 12.
                if (false == targetTileIndex.Exists(x => x == curTileId))
                {
                    targetTileIndex.Add(curTileId);
                }
                if (false == targetTileIndex.Exists(x => x == curTileId + 1))
                {
                    targetTileIndex.Add(curTileId + 1);
                }
                if (false == targetTileIndex.Exists(x => x == curTileId + GameHandler.data.tileXCount))
                {
                    targetTileIndex.Add(curTileId + GameHandler.data.tileXCount);
                }
                if (false == targetTileIndex.Exists(x => x == curTileId + 1 + GameHandler.data.tileXCount))
                {
                    targetTileIndex.Add(curTileId + 1 + GameHandler.data.tileXCount);
                }

                // Directional tiles for the boss are cast from the footprint's edge tiles, not
                // only from curTileId.
                AddTargetTilesForBigBoss(caster, skillId, skillIdDuel, curTileId, targetTileIndex);
            }
            else
            {
                // A regular caster's area always contains its own tile first, before any
                // directional tiles.
                targetTileIndex.Add(curTileId);
                AddTargetTiles(caster, skillId, skillIdDuel, curTileId, targetTileIndex);
            }

            return targetTileIndex;
        }

        /// <summary>
        /// Reports whether every given tile lies along a direction TileHandler accepts from the
        /// boss's first footprint tile. It returns false as soon as one tile fails, false for
        /// whole-board skills, and true for an empty list.
        /// </summary>
        public bool CheckBigBossSkillEffectOutScope(CreatureActivatior bigBoss, int skillId, List<int> tileIds)
        {
            //전체타일
            if (TableRange.GetWhole(TableCreatureSkill.GetRange(skillId)) == 1)
            {
                return false;
            }

            // Only the early returns inside the loop can produce false here.
            bool result = true;
            for (int i = 0; i < tileIds.Count; ++i)
            {
                // The direction is worked out from the boss's game data toward each tile, and that
                // direction is then checked for validity.
                AttackDir dir = TileHandler.GetAttackDirection(bigBoss.GetCreatureGameData(), tileIds[i], false);
                // Writes one Unity console line per tile checked.
                Debug.Log("CheckBigBossSkillEffectOutScope() : AttackDir = " + dir);

                // The boss's first footprint tile is used as the origin for the check.
                if (false == TileHandler.VerifySkillTargetTileId(dir, bigBoss.GetCreatureGameData().tileIndexArray[0], tileIds[i]))
                {
                    return false;
                }
            }

            return result;
        }

        /// <summary>
        /// Appends to tiles each directional tile within the skill's range that passes both the
        /// TileHandler direction check and the creature targeting rule. The caster is passed on, so
        /// red-team casters get flipped directions.
        /// </summary>
        void AddTargetTiles(CreatureActivatior caster, int skillId, int skillIdDuel, int curTileId, List<int> tiles)
        {
            // Reach per direction comes from the skill's range row. Its keys are already flipped
            // for red-team casters.
            Dictionary<AttackDir, int> dirs = GetSkillRangeAndDirection(caster, TableCreatureSkill.GetRange(skillId));

            int tileXCount = GameHandler.data.tileXCount;
            int targetTileIndex = -1;

            foreach (var dir in dirs)
            {
                switch (dir.Key)
                {
                    case AttackDir.TopLeft:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId - range - (tileXCount * range);
                            // A tile whose occupant fails the targeting rule is skipped, but the
                            // walk continues, so tiles beyond it in the same direction can still
                            // be added.
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopLeft, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel)
                                && false == tiles.Exists(x => x == targetTileIndex))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Top:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId - (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Top, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel)
                                && false == tiles.Exists(x => x == targetTileIndex))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.TopRight:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId + range - (tileXCount * range);
                            // The same offset arithmetic as FindActiveRangeTileIndexes, here also
                            // filtered by IsCreatureSkillTargetTile.
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopRight, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Left:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId - range;
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Left, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Right:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId + range;
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Right, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.BottomLeft:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId - range + (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomLeft, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Bottom:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId + (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Bottom, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.BottomRight:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId + range + (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomRight, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Directional tiles for a 2x2 boss footprint whose top-left tile is curTileId. Straight
        /// directions cast two parallel rays from the two tiles on that side of the block, and
        /// diagonals cast one ray from the matching corner. For example, on a 5-wide board from
        /// tile 6, Top at range 1 adds tiles 1 and 2.
        /// </summary>
        void AddTargetTilesForBigBoss(CreatureActivatior caster, int skillId, int skillIdDuel, int curTileId, List<int> tiles)
        {
            Dictionary<AttackDir, int> dirs = GetSkillRangeAndDirection(caster, TableCreatureSkill.GetRange(skillId));

            int tileXCount = GameHandler.data.tileXCount;
            int targetTileIndex = -1;

            foreach (var dir in dirs)
            {
                switch (dir.Key)
                {
                    case AttackDir.TopLeft:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // The up-left ray starts from the top-left tile itself.
                            targetTileIndex = curTileId - range - (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopLeft, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Top:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId - (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Top, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }

                            // Second upward ray from the top-right tile. On a 5-wide board with
                            // curTileId 6 this is 7 - 5 = 2 at range 1.
                            targetTileIndex = (curTileId + 1) - (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Top, (curTileId + 1), targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.TopRight:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // The up-right diagonal starts at the top-right tile. From 7 on a
                            // 5-wide board, range 1 gives 3.
                            targetTileIndex = (curTileId + 1) + range - (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopRight, (curTileId + 1), targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Left:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = curTileId - range;
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Left, curTileId, targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }

                            // Second left ray from the bottom-left tile, one row below curTileId.
                            targetTileIndex = (curTileId + tileXCount) - range;
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Left, (curTileId + tileXCount), targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Right:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Right rays start from the right column of the block, top-right and
                            // bottom-right.
                            targetTileIndex = (curTileId + 1) + range;
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Right, (curTileId + 1), targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }

                            targetTileIndex = (curTileId + 1 + tileXCount) + range;
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Right, (curTileId + 1 + tileXCount), targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.BottomLeft:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // The down-left diagonal starts at the bottom-left tile. From 11 on a
                            // 5-wide board, range 1 gives 15.
                            targetTileIndex = (curTileId + tileXCount) - range + (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomLeft, (curTileId + tileXCount), targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Bottom:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Downward rays start from the bottom row of the block, bottom-left
                            // and bottom-right.
                            targetTileIndex = (curTileId + tileXCount) + (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Bottom, (curTileId + tileXCount), targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }

                            targetTileIndex = (curTileId + 1 + tileXCount) + (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Bottom, (curTileId + 1 + tileXCount), targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.BottomRight:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // The down-right diagonal starts at the bottom-right tile. From 12 on
                            // a 5-wide board, range 1 gives 18.
                            targetTileIndex = (curTileId + 1 + tileXCount) + range + (tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomRight, (curTileId + 1 + tileXCount), targetTileIndex)
                                && true == IsCreatureSkillTargetTile(targetTileIndex, skillId, skillIdDuel))
                            {
                                tiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        //리더스킬
        bool IsLeaderSkillTargetTile(int tileId, int skillId, TeamEnum teamSide)
        {
            // The duel id is fixed at -1, so only skillId's primary type counts, and the team
            // comes from the caller.
            return IsSkillTargetTile(tileId, skillId, -1, teamSide);
        }

        //캐릭터 스킬
        bool IsCreatureSkillTargetTile(int tileId, int skillId, int skillIdDuel)
        {
            // The team passed on is the shared currentTeam, so the result depends on whose turn it
            // is.
            return IsSkillTargetTile(tileId, skillId, skillIdDuel, GameHandler.data.currentTeam);
        }

        /// <summary>
        /// Decides whether one tile belongs in a skill area. Missing tiles are rejected. Charge
        /// skills accept any existing tile, and empty tiles are accepted. An occupied tile is
        /// accepted only when its creature is on the side the skill type aims at.
        /// </summary>
        bool IsSkillTargetTile(int tileId, int skillId, int skillIdDuel, TeamEnum teamSide)
        {
            Tile tile = GameHandler.data.GetTileInfo(tileId);
            // An index with no tile data is rejected before any skill lookup.
            if (null == tile)
                return false;

            bool collectTargetTile = false;

            // Charge skills take every existing tile regardless of what stands on it.
            if (TableCreatureSkill.GetActivePoint(skillId) == ActiveType.Charge)
                return true;

            if (null != tile._linkedCreature)
            {
                SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(skillId);
                // A duel id overrides the primary type, as elsewhere in this class.
                if (skillIdDuel > 0)
                    primaryType = TableCreatureSkill.GetPrimaryType(skillIdDuel);

                switch (primaryType)
                {
                    // For Active skills the team comparison uses GameHandler.data.currentTeam, not
                    // the teamSide argument. Heal variants accept current-team creatures and all
                    // other variants accept the rest.
                    case SkillPrimaryType.Active:
                        //아군
                        if (TableCreatureSkill.GetSecondaryType(skillId) == SkillSecondaryType.HealValue
                            || TableCreatureSkill.GetSecondaryType(skillId) == SkillSecondaryType.HealRatio
                            || TableCreatureSkill.GetSecondaryType(skillId) == SkillSecondaryType.HealRatioAndAtkValueByTarget
                            || TableCreatureSkill.GetSecondaryType(skillId) == SkillSecondaryType.HealRatioAndDefValueByTarget
                            || TableCreatureSkill.GetSecondaryType(skillId) == SkillSecondaryType.HealRatioAndBarrierValueByTarget
                            || TableCreatureSkill.GetSecondaryType(skillId) == SkillSecondaryType.HealRatioAndHotValueByTarget
                            || TableCreatureSkill.GetSecondaryType(skillId) == SkillSecondaryType.HealRatioAndCureByTarget
                            || TableCreatureSkill.GetSecondaryType(skillId) == SkillSecondaryType.HealRatioAndEnergyChargeValueByTarget)
                        {
                            // Heal variants accept only creatures on the current team.
                            if (tile._linkedCreature.GetCreatureGameData().teamSide == GameHandler.data.currentTeam)
                            {
                                collectTargetTile = true;
                            }
                        }
                        //적군
                        else if (tile._linkedCreature.GetCreatureGameData().teamSide != GameHandler.data.currentTeam)
                        {
                            collectTargetTile = true;
                        }
                        break;

                    case SkillPrimaryType.Buff:
                        // Buffs accept creatures on the given team side.
                        if (tile._linkedCreature.GetCreatureGameData().teamSide == teamSide)
                        {
                            collectTargetTile = true;
                        }
                        break;

                    case SkillPrimaryType.Debuff:
                        // Debuffs accept creatures not on the given team side.
                        if (tile._linkedCreature.GetCreatureGameData().teamSide != teamSide)
                        {
                            collectTargetTile = true;
                        }
                        break;
                }

            }
            else
            {
                // Empty tiles are accepted, so an area still covers open ground.
                collectTargetTile = true;
            }

            return collectTargetTile;
        }

        /// <summary>
        /// Chooses where a knocked-back creature lands. With AttackDir.Start, all eight
        /// neighbouring tiles are candidates. Otherwise the neighbour in the knockback direction is
        /// tried first, and if it is rejected or occupied, the two directions on either side of it
        /// are tried. A candidate must pass TileHandler's direction check and be empty. With no
        /// candidates a random empty tile anywhere is used; otherwise one candidate is picked.
        /// </summary>
        public int FindKnockbackTileIndex(int curTileId, AttackDir attackDir)
        {
            int targetTileIndex = -1;
            List<int> enableTiles = new List<int>();
            if (attackDir == AttackDir.Start)
            {
                // Walks the enum values from TopLeft up to but not including MaxCount.
                // GetTileIdByAttackDir returns -1 for any value it does not map.
                for (AttackDir dir = AttackDir.TopLeft; dir < AttackDir.MaxCount; ++dir)
                {
                    targetTileIndex = GetTileIdByAttackDir(dir, curTileId, GameHandler.data.tileXCount);
                    if (true == TileHandler.VerifySkillTargetTileId(dir, curTileId, targetTileIndex)
                        && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                    {
                        enableTiles.Add(targetTileIndex);
                    }
                }
            }
            else
            {
                // The neighbour straight along the knockback direction is the first choice.
                targetTileIndex = GetTileIdByAttackDir(attackDir, curTileId, GameHandler.data.tileXCount);

                switch (attackDir)
                {
                    // The preferred tile is kept alone when usable. Only if it fails are both side
                    // alternatives tested, and both may be added.
                    case AttackDir.TopLeft:
                        if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopLeft, curTileId, targetTileIndex)
                            && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                        {
                            enableTiles.Add(targetTileIndex);
                        }
                        else
                        {
                            // Up-left falls back to straight up and straight left, the two
                            // directions next to the diagonal.
                            targetTileIndex = GetTileIdByAttackDir(AttackDir.Top, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Top, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }

                            targetTileIndex = GetTileIdByAttackDir(AttackDir.Left, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Left, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Top:
                        if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Top, curTileId, targetTileIndex)
                            && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                        {
                            enableTiles.Add(targetTileIndex);
                        }
                        else
                        {
                            // Straight up falls back to the two upward diagonals.
                            targetTileIndex = GetTileIdByAttackDir(AttackDir.TopLeft, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopLeft, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }

                            targetTileIndex = GetTileIdByAttackDir(AttackDir.TopRight, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopRight, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.TopRight:
                        if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopRight, curTileId, targetTileIndex)
                            && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                        {
                            enableTiles.Add(targetTileIndex);
                        }
                        else
                        {
                            // Up-right falls back to straight up and straight right.
                            targetTileIndex = GetTileIdByAttackDir(AttackDir.Top, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Top, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }

                            targetTileIndex = GetTileIdByAttackDir(AttackDir.Right, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Right, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Left:
                        if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Left, curTileId, targetTileIndex)
                            && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                        {
                            enableTiles.Add(targetTileIndex);
                        }
                        else
                        {
                            // Left falls back to the two left-hand diagonals.
                            targetTileIndex = GetTileIdByAttackDir(AttackDir.TopLeft, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopLeft, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }

                            targetTileIndex = GetTileIdByAttackDir(AttackDir.BottomLeft, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomLeft, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Right:
                        if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Right, curTileId, targetTileIndex)
                            && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                        {
                            enableTiles.Add(targetTileIndex);
                        }
                        else
                        {
                            // Right falls back to the two right-hand diagonals.
                            targetTileIndex = GetTileIdByAttackDir(AttackDir.TopRight, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopRight, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }

                            targetTileIndex = GetTileIdByAttackDir(AttackDir.BottomRight, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomRight, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.BottomLeft:
                        if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomLeft, curTileId, targetTileIndex)
                            && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                        {
                            enableTiles.Add(targetTileIndex);
                        }
                        else
                        {
                            // Down-left falls back to straight left and straight down.
                            targetTileIndex = GetTileIdByAttackDir(AttackDir.Left, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Left, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }

                            targetTileIndex = GetTileIdByAttackDir(AttackDir.Bottom, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Bottom, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.Bottom:
                        if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Bottom, curTileId, targetTileIndex)
                            && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                        {
                            enableTiles.Add(targetTileIndex);
                        }
                        else
                        {
                            // Straight down falls back to the two downward diagonals.
                            targetTileIndex = GetTileIdByAttackDir(AttackDir.BottomLeft, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomLeft, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }

                            targetTileIndex = GetTileIdByAttackDir(AttackDir.BottomRight, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomRight, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }
                        }
                        break;

                    case AttackDir.BottomRight:
                        if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomRight, curTileId, targetTileIndex)
                            && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                        {
                            enableTiles.Add(targetTileIndex);
                        }
                        else
                        {
                            // Down-right falls back to straight right and straight down.
                            targetTileIndex = GetTileIdByAttackDir(AttackDir.Right, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Right, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }

                            targetTileIndex = GetTileIdByAttackDir(AttackDir.Bottom, curTileId, GameHandler.data.tileXCount);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Bottom, curTileId, targetTileIndex)
                                && true == GameHandler.dungeon.IsEmptyTile(targetTileIndex))
                            {
                                enableTiles.Add(targetTileIndex);
                            }
                        }
                        break;
                }
            }

            // With no usable neighbour, the dungeon handler supplies an empty tile from anywhere
            // on the board.
            if (0 == enableTiles.Count)
            {
                targetTileIndex = GameHandler.dungeon.GetRandomEmptyTile();
            }
            else if (1 == enableTiles.Count)
            {
                // A single candidate is used without touching the random generator.
                targetTileIndex = enableTiles[0];
            }
            else
            {
                // The random value is used directly as an index into enableTiles, so it has to
                // fall between 0 and Count - 1.
                int random = Util.RANDOM.GetRandomInGame(0, enableTiles.Count);
                targetTileIndex = enableTiles[random];
            }

            return targetTileIndex;
        }

        /// <summary>
        /// Returns the first direction in skillRanges whose walk from objectTileId reaches the
        /// target's first tile index and passes TileHandler's check, or AttackDir.Start when none
        /// does. Only tileIndexArray[0] is compared, so a multi-tile creature is found only through
        /// that tile.
        /// </summary>
        public AttackDir GetSkillDirection(CreatureActivatior target, int objectTileId, Dictionary<AttackDir, int> skillRanges)
        {
            int targetTileIndex = -1;
            foreach (var dir in skillRanges)
            {
                switch (dir.Key)
                {
                    case AttackDir.TopLeft:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Equivalent to objectTileId - range - tileXCount * range. From 12 on
                            // a 5-wide board at range 1 that is 6.
                            targetTileIndex = objectTileId - ((GameHandler.data.tileXCount * range) + range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopLeft, objectTileId, targetTileIndex)
                                && targetTileIndex == target.GetCreatureGameData().tileIndexArray[0])
                            {
                                return dir.Key;
                            }
                        }
                        break;

                    case AttackDir.Top:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = objectTileId - (GameHandler.data.tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Top, objectTileId, targetTileIndex)
                                && targetTileIndex == target.GetCreatureGameData().tileIndexArray[0])
                            {
                                return dir.Key;
                            }
                        }
                        break;

                    case AttackDir.TopRight:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Equivalent to objectTileId + range - tileXCount * range. From 12 on
                            // a 5-wide board at range 1 that is 8.
                            targetTileIndex = objectTileId - ((GameHandler.data.tileXCount * range) - range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.TopRight, objectTileId, targetTileIndex)
                                && targetTileIndex == target.GetCreatureGameData().tileIndexArray[0])
                            {
                                return dir.Key;
                            }
                        }
                        break;

                    case AttackDir.Left:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // A match at any step returns at once, so directions listed later in
                            // the dictionary are not examined.
                            targetTileIndex = objectTileId - range;
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Left, objectTileId, targetTileIndex)
                                && targetTileIndex == target.GetCreatureGameData().tileIndexArray[0])
                            {
                                return dir.Key;
                            }
                        }
                        break;

                    case AttackDir.Right:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = objectTileId + range;
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Right, objectTileId, targetTileIndex)
                                && targetTileIndex == target.GetCreatureGameData().tileIndexArray[0])
                            {
                                return dir.Key;
                            }
                        }
                        break;

                    case AttackDir.BottomLeft:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Equivalent to objectTileId - range + tileXCount * range. From 12 on
                            // a 5-wide board at range 1 that is 16.
                            targetTileIndex = objectTileId + ((GameHandler.data.tileXCount * range) - range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomLeft, objectTileId, targetTileIndex)
                                && targetTileIndex == target.GetCreatureGameData().tileIndexArray[0])
                            {
                                return dir.Key;
                            }
                        }
                        break;

                    case AttackDir.Bottom:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            targetTileIndex = objectTileId + (GameHandler.data.tileXCount * range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.Bottom, objectTileId, targetTileIndex)
                                && targetTileIndex == target.GetCreatureGameData().tileIndexArray[0])
                            {
                                return dir.Key;
                            }
                        }
                        break;

                    case AttackDir.BottomRight:
                        for (int range = 1; range <= dir.Value; ++range)
                        {
                            // Equivalent to objectTileId + range + tileXCount * range. From 12 on
                            // a 5-wide board at range 1 that is 18.
                            targetTileIndex = objectTileId + ((GameHandler.data.tileXCount * range) + range);
                            if (true == TileHandler.VerifySkillTargetTileId(AttackDir.BottomRight, objectTileId, targetTileIndex)
                                && targetTileIndex == target.GetCreatureGameData().tileIndexArray[0])
                            {
                                return dir.Key;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }

            // Start serves as the "not in range" result.
            return AttackDir.Start;
        }

        //공격방향에 따른 마지막 타일 반환
        public List<int> GetSkillRangeLastTiles(CreatureActivatior caster, int tileId, int skillId)
        {
            // Finds, for each direction in the skill's range, the farthest tile TileHandler
            // accepts. A direction with no accepted tile adds nothing, so the result has at most
            // one tile per direction.
            int rangeTableIndex = TableCreatureSkill.GetRange(skillId);

            // The caster is passed on, so red-team casters get flipped directions here too.
            Dictionary<AttackDir, int> dirs = GetSkillRangeAndDirection(caster, rangeTableIndex);

            List<int> lastTiles = new List<int>();

            int targetTileIndex = -1;
            foreach (var dir in dirs)
            {
                switch (dir.Key)
                {
                    case AttackDir.TopLeft:
                        // Walks from the full reach back toward 1 and stops at the first accepted
                        // tile. With reach 3, if steps 3 and 2 are rejected and step 1 passes,
                        // only the step-1 tile is added.
                        for (int range = dir.Value; range >= 1; --range)
                        {
                            targetTileIndex = tileId - range - (GameHandler.data.tileXCount * range);
                            if (true != TileHandler.VerifySkillTargetTileId(AttackDir.TopLeft, tileId, targetTileIndex))
                                continue;

                            // The break ends the walk for this direction once the farthest valid
                            // tile is found.
                            lastTiles.Add(targetTileIndex);
                            break;
                        }
                        break;

                    case AttackDir.Top:
                        for (int range = dir.Value; range >= 1; --range)
                        {
                            // Straight up. With reach 2 from tile 12 on a 5-wide board, 2 is tried
                            // before 7.
                            targetTileIndex = tileId - (GameHandler.data.tileXCount * range);
                            if (true != TileHandler.VerifySkillTargetTileId(AttackDir.Top, tileId, targetTileIndex))
                                continue;

                            lastTiles.Add(targetTileIndex);
                            break;
                        }
                        break;

                    case AttackDir.TopRight:
                        for (int range = dir.Value; range >= 1; --range)
                        {
                            targetTileIndex = tileId + range - (GameHandler.data.tileXCount * range);
                            if (true != TileHandler.VerifySkillTargetTileId(AttackDir.TopRight, tileId, targetTileIndex))
                                continue;

                            lastTiles.Add(targetTileIndex);
                            break;
                        }
                        break;

                    case AttackDir.Left:
                        for (int range = dir.Value; range >= 1; --range)
                        {
                            // Same row arithmetic. TileHandler decides whether the far-left step
                            // is still valid from tileId.
                            targetTileIndex = tileId - range;
                            if (true != TileHandler.VerifySkillTargetTileId(AttackDir.Left, tileId, targetTileIndex))
                                continue;

                            lastTiles.Add(targetTileIndex);
                            break;
                        }
                        break;

                    case AttackDir.Right:
                        for (int range = dir.Value; range >= 1; --range)
                        {
                            targetTileIndex = tileId + range;
                            if (true != TileHandler.VerifySkillTargetTileId(AttackDir.Right, tileId, targetTileIndex))
                                continue;

                            lastTiles.Add(targetTileIndex);
                            break;
                        }
                        break;

                    case AttackDir.BottomLeft:
                        for (int range = dir.Value; range >= 1; --range)
                        {
                            targetTileIndex = tileId - range + (GameHandler.data.tileXCount * range);
                            if (true != TileHandler.VerifySkillTargetTileId(AttackDir.BottomLeft, tileId, targetTileIndex))
                                continue;

                            lastTiles.Add(targetTileIndex);
                            break;
                        }
                        break;

                    case AttackDir.Bottom:
                        for (int range = dir.Value; range >= 1; --range)
                        {
                            // Straight down. With reach 2 from tile 12 on a 5-wide board, 22 is
                            // tried before 17.
                            targetTileIndex = tileId + (GameHandler.data.tileXCount * range);
                            if (true != TileHandler.VerifySkillTargetTileId(AttackDir.Bottom, tileId, targetTileIndex))
                                continue;

                            lastTiles.Add(targetTileIndex);
                            break;
                        }
                        break;

                    case AttackDir.BottomRight:
                        for (int range = dir.Value; range >= 1; --range)
                        {
                            targetTileIndex = tileId + range + (GameHandler.data.tileXCount * range);
                            if (true != TileHandler.VerifySkillTargetTileId(AttackDir.BottomRight, tileId, targetTileIndex))
                                continue;

                            lastTiles.Add(targetTileIndex);
                            break;
                        }
                        break;

                    default:
                        break;
                }
            }
            return lastTiles;
        }

        /// <summary>
        /// Builds a map from direction to reach out of the eight per-direction counts in a
        /// range-table row, keeping only counts above zero. When the caster is on the red team,
        /// each direction is first passed through TableDirection.GetFlipDirection, so the same row
        /// mirrors for that side. A null caster never flips.
        /// </summary>
        public Dictionary<AttackDir, int> GetSkillRangeAndDirection(CreatureActivatior caster, int rangeTableIndex)
        {
            bool isFlip = false;
            // Only RedTeam casters flip; every other team side uses the table's directions as
            // written.
            if (null != caster && caster.GetCreatureGameData().teamSide == TeamEnum.RedTeam)
            {
                isFlip = true;
            }

            // Holds the flipped key for whichever entry is being added. It is reassigned before
            // each flipped Add.
            AttackDir dir = AttackDir.Start;

            //공격범위
            Dictionary<AttackDir, int> dirs = new Dictionary<AttackDir, int>();
            // A count of 0 or less leaves that direction out entirely, so later walks never see
            // it.
            if (TableRange.GetTileLT(rangeTableIndex) > 0)
            {
                if (true == isFlip)
                {
                    // Dictionary.Add throws on a repeated key, so the flip table must send the
                    // eight directions to distinct values.
                    dir = TableDirection.GetFlipDirection(AttackDir.TopLeft);
                    dirs.Add(dir, TableRange.GetTileLT(rangeTableIndex));
                }
                else
                {
                    dirs.Add(AttackDir.TopLeft, TableRange.GetTileLT(rangeTableIndex));
                }
            }

            if (TableRange.GetTileT(rangeTableIndex) > 0)
            {
                if (true == isFlip)
                {
                    // The flipped key keeps the reach of the unflipped direction it came from.
                    dir = TableDirection.GetFlipDirection(AttackDir.Top);
                    dirs.Add(dir, TableRange.GetTileT(rangeTableIndex));
                }
                else
                {
                    dirs.Add(AttackDir.Top, TableRange.GetTileT(rangeTableIndex));
                }
            }

            if (TableRange.GetTileRT(rangeTableIndex) > 0)
            {
                if (true == isFlip)
                {
                    dir = TableDirection.GetFlipDirection(AttackDir.TopRight);
                    dirs.Add(dir, TableRange.GetTileRT(rangeTableIndex));
                }
                else
                {
                    dirs.Add(AttackDir.TopRight, TableRange.GetTileRT(rangeTableIndex));
                }
            }

            if (TableRange.GetTileL(rangeTableIndex) > 0)
            {
                if (true == isFlip)
                {
                    dir = TableDirection.GetFlipDirection(AttackDir.Left);
                    // Horizontal reaches are read under the table's left and right columns and
                    // stored under whatever key the flip returns.
                    dirs.Add(dir, TableRange.GetTileL(rangeTableIndex));
                }
                else
                {
                    dirs.Add(AttackDir.Left, TableRange.GetTileL(rangeTableIndex));
                }
            }

            if (TableRange.GetTileR(rangeTableIndex) > 0)
            {
                if (true == isFlip)
                {
                    dir = TableDirection.GetFlipDirection(AttackDir.Right);
                    dirs.Add(dir, TableRange.GetTileR(rangeTableIndex));
                }
                else
                {
                    dirs.Add(AttackDir.Right, TableRange.GetTileR(rangeTableIndex));
                }
            }

            if (TableRange.GetTileLB(rangeTableIndex) > 0)
            {
                if (true == isFlip)
                {
                    // The lower diagonals follow the same pattern, with the reach taken from the
                    // LB and RB columns.
                    dir = TableDirection.GetFlipDirection(AttackDir.BottomLeft);
                    dirs.Add(dir, TableRange.GetTileLB(rangeTableIndex));
                }
                else
                {
                    dirs.Add(AttackDir.BottomLeft, TableRange.GetTileLB(rangeTableIndex));
                }
            }

            if (TableRange.GetTileB(rangeTableIndex) > 0)
            {
                if (true == isFlip)
                {
                    dir = TableDirection.GetFlipDirection(AttackDir.Bottom);
                    dirs.Add(dir, TableRange.GetTileB(rangeTableIndex));
                }
                else
                {
                    dirs.Add(AttackDir.Bottom, TableRange.GetTileB(rangeTableIndex));
                }
            }

            if (TableRange.GetTileRB(rangeTableIndex) > 0)
            {
                if (true == isFlip)
                {
                    dir = TableDirection.GetFlipDirection(AttackDir.BottomRight);
                    dirs.Add(dir, TableRange.GetTileRB(rangeTableIndex));
                }
                else
                {
                    dirs.Add(AttackDir.BottomRight, TableRange.GetTileRB(rangeTableIndex));
                }
            }

            // Only the directions with positive reach are present, so an all-zero row gives an
            // empty map.
            return dirs;
        }

        /// <summary>
        /// Returns the index one step from curTileIndex in the given direction using row-major
        /// offsets, without any bounds check. On a 5-wide board from 12, TopLeft gives 6 and
        /// BottomRight gives 18. Values outside the eight directions give -1.
        /// </summary>
        public int GetTileIdByAttackDir(AttackDir attackDir, int curTileIndex, int tileXCount)
        {
            // Stays -1 for Start or any direction value the switch does not handle.
            int targetTileId = -1;
            switch (attackDir)
            {
                case AttackDir.TopLeft:
                    targetTileId = curTileIndex - tileXCount - 1;
                    break;

                case AttackDir.Top:
                    targetTileId = curTileIndex - tileXCount;
                    break;

                case AttackDir.TopRight:
                    targetTileId = curTileIndex - tileXCount + 1;
                    break;

                case AttackDir.Left:
                    targetTileId = curTileIndex - 1;
                    break;

                case AttackDir.Right:
                    targetTileId = curTileIndex + 1;
                    break;

                case AttackDir.BottomLeft:
                    targetTileId = curTileIndex + tileXCount - 1;
                    break;

                case AttackDir.Bottom:
                    targetTileId = curTileIndex + tileXCount;
                    break;

                case AttackDir.BottomRight:
                    targetTileId = curTileIndex + tileXCount + 1;
                    break;
            }
            return targetTileId;
        }

        public bool IsHaveChainSkill(int skillId)
        {
            // A chained skill number of -1 in the table means the skill has no follow-up skill.
            int chainSkillId = TableCreatureSkill.GetChainedSkillNo(skillId);
            if (chainSkillId != -1)
            {
                return true;
            }
            return false;
        }
        #endregion


        #region Skill & Damage Formula
        //원소상성이 적용된 기본 스킬 데미지
        public float SKILLDAMAGE_FORMULA_DamageValue(int skillId, int skillLevel, int skillUpgradeLevel, CreatureActivatior target, bool isIgnoreDefense = false)
        {
            //기초값
            float calcDamage = TableCreatureSkill.GetResultByValue(skillId);

            //레벨 증가 타입
            calcDamage += ((skillLevel - 1) * TableCreatureSkill.GetIncreaseValue(skillId));

            //초월(초각성) 증가 타입
            calcDamage += (skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue(skillId));

            //방어력 계산. 방어무시 스킬일 경우 계산하지 않는다.
            if (false == isIgnoreDefense)
            {
                // Raw amount is base + (level - 1) * increase + upgradeLevel * upgrade, minus
                // defense unless ignored. Example: base 100, level 3, increase 10, upgrade level
                // 1, upgrade 5, defense 30 gives 100 + 20 + 5 - 30 = 95. Level 1 adds no level
                // bonus.
                calcDamage -= target.GetCreatureGameData().defense;
            }

            //원소상성
            ElementalType attack = TableCreatureSkill.GetElemental(skillId);
            // The elemental rate compares the skill's element with the target's element and scales
            // the whole amount, after defense has been taken off.
            float elementalRate = CreatureDamageBase.GetElementalRate(attack, target.GetCreatureGameData().elemental);
            calcDamage *= elementalRate;

            // Returned unrounded; callers receive a float.
            return calcDamage;
        }

        //원소상성이 적용된 기본 스킬 데미지
        public float SKILLDAMAGE_FORMULA_DamageMulti(int skillId, int skillLevel, int skillUpgradeLevel, CreatureActivatior caster, CreatureActivatior target, bool isIgnoreDefense = false)
        {
            //기초값
            float calcDamage = TableCreatureSkill.GetResultByMulti(skillId, caster.GetCreatureGameData().attack);

            //레벨 증가 타입
            calcDamage += caster.GetCreatureGameData().attack * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti(skillId));

            //초월(초각성) 증가 타입
            calcDamage += (skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue(skillId));

            //방어력 계산. 방어무시 스킬일 경우 계산하지 않는다.
            if (false == isIgnoreDefense)
            {
                // Before this, the base and level bonus scale with the caster's attack while the
                // upgrade bonus stays flat. Example: attack 200, increase multi 0.1, level 3 gives
                // a level bonus of 200 * (2 * 0.1) = 40 on top of the table's base result.
                calcDamage -= target.GetCreatureGameData().defense;
            }

            //원소상성
            ElementalType attack = TableCreatureSkill.GetElemental(skillId);
            // The element comes from the skill, not from the caster.
            float elementalRate = CreatureDamageBase.GetElementalRate(attack, target.GetCreatureGameData().elemental);
            calcDamage *= elementalRate;

            return calcDamage;
        }

        //버프에 의한 데미지 경감
        public float SKILLDAMAGE_FORMULA_BuffDamageReduce(CreatureActivatior target, ref float calcDamage)
        {
            // Sums the target's damage reduction from items, leader buffs, guild buffs and its own
            // buffs. Example: 0.2 + 0.1 + 0 + 0.3 = 0.6, so damage 100 becomes 40.
            float reduceRatio = target.GetItemAbility().GetDamageReduceRatio()
                + target.GetCreatureGameData().buffDataLeader._damageReduceRatio
                + target.GetCreatureGameData().buffDataGuild._damageReduceRatio
                + target.GetCreatureGameData().buffData._damageReduceRatio;
            // Capped at 1, so full reduction brings damage to 0. No lower cap is applied.
            if (reduceRatio > 1.0f)
                reduceRatio = 1.0f;

            // The assignment writes the reduced value back through ref and also returns it, so
            // callers can use either one.
            return calcDamage = calcDamage * (1.0f - reduceRatio);
        }

        //스킬 데미지 증대
        public float SKILLDAMAGE_FORMULA_BuffSkillIncreaseMulti(CreatureActivatior caster, ref float calcDamage)
        {
            // A null caster leaves the damage unchanged, in both the ref variable and the return
            // value.
            if (null == caster)
                return calcDamage;

            // Adds the leader, guild and personal skill damage increases and scales by one plus
            // the total. Example: 0.1 + 0.05 + 0.1 = 0.25 turns 80 into 100. The result is written
            // back through ref.
            return calcDamage = calcDamage * (1.0f + (caster.GetCreatureGameData().buffDataLeader._skillDamageIncreaseMulti
                + caster.GetCreatureGameData().buffDataGuild._skillDamageIncreaseMulti
                + caster.GetCreatureGameData().buffData._skillDamageIncreaseMulti));
        }
        
        //모든 계산 끝나고 순수추가 데미지 적용
        //가라표 계산이라 성장 시스템 데미지 부분에 추가가 되어야하나 순수 추가 데미지가 조금만 되어야하니
        //그나마 덜 가라표 상태인 지금 계산식에 정수로 추가해준다. 물론 맨 마지막에 추가
        public int SKILLDAMAGE_FORMULA_PureAddDamage(int skillId, int skillLevel, int skillUpgradeLevel, CreatureActivatior target)
        {
            // Stays 0 unless the target matches the skill's target element or race.
            float calcDamage = 0.0f;

            //타겟의 원소 타입
            ElementalType elementalType = TableCreatureSkill.GetTargetElemental(skillId);

            // A set target element takes precedence: the race filter is never consulted for such
            // skills, even when the element does not match.
            if (ElementalType.None != elementalType)
            {
                if (elementalType == target.GetCreatureGameData().elemental)
                {
                    // Flat bonus: table value + (level - 1) * increase + upgradeLevel * upgrade.
                    // Example: value 50, level 2, increase 5, upgrade level 0 gives 55.
                    calcDamage = TableCreatureSkill.GetValue(skillId);
                    //레벨 증가 타입
                    calcDamage += ((skillLevel - 1) * TableCreatureSkill.GetIncreaseValue(skillId));
                    //초월(초각성) 증가 타입
                    calcDamage += (skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue(skillId));
                }

                // Rounded down to an int. A mismatched element returns 0 here.
                return Mathf.FloorToInt(calcDamage);
            }

            //타겟의 종족 타입
            RaceType raceType = TableCreatureSkill.GetTargetRace(skillId);

            // Only reached when no target element is set.
            if (RaceType.None != raceType)
            {
                if (raceType == target.GetCreatureGameData().raceType)
                {
                    // Same flat formula as the element case, applied when the race matches.
                    calcDamage = TableCreatureSkill.GetValue(skillId);
                    //레벨 증가 타입
                    calcDamage += ((skillLevel - 1) * TableCreatureSkill.GetIncreaseValue(skillId));
                    //초월(초각성) 증가 타입
                    calcDamage += (skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue(skillId));
                }

                return Mathf.FloorToInt(calcDamage);
            }

            // Skills with neither a target element nor a target race add no pure damage.
            return 0;
        }
        
        //기본 스킬 회복량
        public int SKILLDAMAGE_FORMULA_Heal(int skillId, int skillLevel, int skillUpgradeLevel, CreatureActivatior target, SKILL_VALUETYPE skillvalueType)
        {
            // Value types use a flat base plus level and upgrade increases. Ratio types scale
            // everything by the target's max HP. Any other value type starts from 0.
            float calcHeal = 0.0f;

            // Flat healing: base + (level - 1) * increase + upgradeLevel * upgrade.
            if (skillvalueType == SKILL_VALUETYPE.Value)
            {
                //기초값
                calcHeal = TableCreatureSkill.GetResultByValue(skillId);

                //레벨 증가 타입
                calcHeal += ((skillLevel - 1) * TableCreatureSkill.GetIncreaseValue(skillId));

                //초월(초각성) 증가 타입
                calcHeal += (skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue(skillId));
            }
            else if (skillvalueType == SKILL_VALUETYPE.Ratio)
            {
                //기초값
                calcHeal = TableCreatureSkill.GetResultByRatio(skillId, target.GetCreatureGameData().maxHP);

                //레벨 증가 타입
                calcHeal += target.GetCreatureGameData().maxHP * ((skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio(skillId));

                //초월(초각성) 증가 타입
                calcHeal += target.GetCreatureGameData().maxHP * (skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio(skillId));
            }

            //회복 방해
            calcHeal = Mathf.FloorToInt(calcHeal * (1.0f - target.GetCreatureGameData().buffData._healInterruptRatio));

            // Heal interrupt only reads the target's own buff data, not leader or guild buffs.
            // Example: 150 heal with 0.4 interrupt gives FloorToInt(90) = 90. The second
            // FloorToInt leaves an already whole value unchanged.
            return Mathf.FloorToInt(calcHeal);
        }
        #endregion
    }
}

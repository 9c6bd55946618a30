/*
 * Builds an item's combined stats from the item and item-ability tables. UpdateItemOptionData
 * writes the item's own stat into _baseOptionData from base value, per-level increase and level.
 * It then rebuilds _abilityDataList from the item's fixed abilities plus an optional extra option,
 * each turned into an ItemAbilityData by GetItemOptionAbilityData. Every Get...Value/Ratio/Multi
 * method adds the item's own field to the same field of each ability in the list. The getters read
 * whatever the last update call left behind, and the constructor runs that update once so they are
 * ready immediately.
 */
using System.Collections.Generic;

namespace Creatures
{
    /// <summary>
    /// 아이템옵션 데이터 리스트.
    /// </summary>
    public class ItemOptionData
    {
        #region protected field
        /// <summary>
        /// Holds the item's own stat from the item table, which UpdateItemOptionData writes. Each
        /// getter uses it as the starting value before adding ability bonuses.
        /// </summary>
        private ItemBaseOption _baseOptionData = new ItemBaseOption();
        /// <summary>
        /// Rebuilt in place on every update: first the item's fixed abilities in table order, then
        /// the extra option if one was given.
        /// </summary>
        private List<ItemAbilityData> _abilityDataList = new List<ItemAbilityData>();
        #endregion

        #region constructor & destructor
        /// <summary>
        /// constructor
        /// </summary>
        public ItemOptionData(int itemTableIndex, int optionIndex, int level)
        {
            // Fills stats and abilities at construction, so the getters return table-based values
            // without a separate update call.
            UpdateItemOptionData(itemTableIndex, optionIndex, level);
        }
        #endregion

        #region public property
        /// <summary>
        /// Returns the held instance itself, so changes made through it show up in the getters.
        /// </summary>
        public ItemBaseOption baseOptionData { get { return _baseOptionData; } }
        /// <summary>
        /// Returns the same list object that UpdateItemOptionData clears and refills, so a
        /// reference kept by a caller sees the new contents after each update.
        /// </summary>
        public List<ItemAbilityData> abilityDataList { get { return _abilityDataList; } }
        #endregion

        #region public method
        /// <summary>
        /// 레벨에 해당하는 아이템 강화 능력치 수치를 불러오는 메서드.
        /// </summary>
        public void UpdateItemOptionData(int itemTableIndex, int optionIndex, int level)
        {
            // The item table's option type picks which one base field gets the levelled value.
            // Only AtkValue, DefValue and HpValue are handled; any other type writes no base
            // field.
            ItemOptionType itemDefaultOption = TableCreatureItem.GetOptionType(itemTableIndex);
            switch (itemDefaultOption)
            {
                case ItemOptionType.AtkValue:
                    _baseOptionData._attackValue = TableCreatureItem.GetItemBaseValue(itemTableIndex);
                    // Value grows linearly from level 1. For example, base 10, increase 3 and
                    // level 4 give 10 + 3 * 3 = 19. Level 1 gives the base alone, and level 0
                    // gives base minus one increase.
                    _baseOptionData._attackValue += TableCreatureItem.GetItemIncreaseValue(itemTableIndex) * (level - 1);
                    break;
                case ItemOptionType.DefValue:
                    _baseOptionData._defenseValue = TableCreatureItem.GetItemBaseValue(itemTableIndex);
                    _baseOptionData._defenseValue += TableCreatureItem.GetItemIncreaseValue(itemTableIndex) * (level - 1);
                    break;
                case ItemOptionType.HpValue:
                    _baseOptionData._hpValue = TableCreatureItem.GetItemBaseValue(itemTableIndex);
                    _baseOptionData._hpValue += TableCreatureItem.GetItemIncreaseValue(itemTableIndex) * (level - 1);
                    break;
            }

            // Fixed abilities listed for this item in the item table, as ability-table indices.
            List<int> abilityIndexList = TableCreatureItem.GetItemAbilityList(itemTableIndex);
            // Cleared first so that calling the update again, such as after a level change,
            // replaces the abilities instead of appending duplicates.
            _abilityDataList.Clear();
            for (int i = 0; i < abilityIndexList.Count; i++)
            {
                ItemAbilityData itemAbilityData = GetItemOptionAbilityData(abilityIndexList[i]);
                _abilityDataList.Add(itemAbilityData);
            }

            // Zero or a negative index means there is no extra option, and nothing is appended. A
            // positive index is looked up in the ability table like the fixed abilities.
            if (optionIndex > 0)
            {
                ItemAbilityData itemAbilityData = GetItemOptionAbilityData(optionIndex);
                _abilityDataList.Add(itemAbilityData);
            }
        }

        /// <summary>
        /// 해당 아이템의 총 공격력을 계산하는 메서드.
        /// </summary>
        public int GetAttackValue()
        {
            // Own value plus the attackValue of every ability in the list. For example, 19 from
            // the item plus abilities giving 5 and 0 returns 24. Abilities whose option type set
            // some other field add nothing here.
            int returnValue = _baseOptionData._attackValue;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //직선 보너스
                returnValue += _abilityDataList[i]._baseOptionData._attackValue;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 총 방어력을 계산하는 메서드.
        /// </summary>
        public int GetDefenseValue()
        {
            // Same summing as GetAttackValue, using the defense fields.
            int returnValue = _baseOptionData._defenseValue;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //직선 보너스
                returnValue += _abilityDataList[i]._baseOptionData._defenseValue;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 총 HP를 계산하는 메서드.
        /// </summary>
        public int GetHpValue()
        {
            int returnValue = _baseOptionData._hpValue;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //직선 보너스
                returnValue += _abilityDataList[i]._baseOptionData._hpValue;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 크리티컬 계수를 계산하는 메서드.
        /// </summary>
        public float GetCriticalRatio()
        {
            // Float sum of the item's own critical ratio and each ability's critical ratio. For
            // example, 0 + 0.05 + 0.1 returns 0.15.
            float returnValue = _baseOptionData._criticalRatio;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //직선 보너스
                returnValue += _abilityDataList[i]._baseOptionData._criticalRatio;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 데미지 감소율을 계산하는 메서드.
        /// </summary>
        public float GetDamageReduceRatio()
        {
            float returnValue = _baseOptionData._damageReduceRatio;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //직선 보너스
                returnValue += _abilityDataList[i]._baseOptionData._damageReduceRatio;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 고정 데미지 수치를 계산하는 메서드.
        /// </summary>
        public int GetFixedDamageValue()
        {
            // Integer sum of fixed damage. Only abilities of type DamageValue set this field in
            // GetItemOptionAbilityData.
            int returnValue = _baseOptionData._fixedDamageValue;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //직선 보너스
                returnValue += _abilityDataList[i]._baseOptionData._fixedDamageValue;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 공격력 계수를 계산하는 메서드.
        /// </summary>
        public float GetAttackRatio()
        {
            float returnValue = _baseOptionData._attackRatio;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //직선 보너스
                returnValue += _abilityDataList[i]._baseOptionData._attackRatio;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 방어력 계수를 계산하는 메서드.
        /// </summary>
        public float GetDefenseRatio()
        {
            float returnValue = _baseOptionData._defenseRatio;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //직선 보너스
                returnValue += _abilityDataList[i]._baseOptionData._defenseRatio;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 HP 계수를 계산하는 메서드.
        /// </summary>
        public float GetHpRatio()
        {
            float returnValue = _baseOptionData._hpRatio;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //직선 보너스
                returnValue += _abilityDataList[i]._baseOptionData._hpRatio;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 공격력 승수를 계산하는 메서드.
        /// </summary>
        public float GetAttackMulti()
        {
            // Multipliers are added, not multiplied, the same way as the ratio getters. For
            // example, own 0 plus abilities 0.2 and 0.3 returns 0.5.
            float returnValue = _baseOptionData._attackMulti;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //곱셈 계산
                returnValue += _abilityDataList[i]._baseOptionData._attackMulti;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 방어력 승수를 계산하는 메서드.
        /// </summary>
        public float GetDefenseMulti()
        {
            float returnValue = _baseOptionData._defenseMulti;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //곱셈 계산
                returnValue += _abilityDataList[i]._baseOptionData._defenseMulti;
            }
            return returnValue;
        }

        /// <summary>
        /// 해당 아이템의 HP 승수를 계산하는 메서드.
        /// </summary>
        public float GetHpMulti()
        {
            float returnValue = _baseOptionData._hpMulti;
            for (int i = 0; i < _abilityDataList.Count; i++)
            {
                //곱셈 계산
                returnValue += _abilityDataList[i]._baseOptionData._hpMulti;
            }
            return returnValue;
        }
        #endregion

        #region private method
        /// <summary>
        /// ItemOptionAbility 데이터 시트에서 옵션 목록을 불러오는 메서드.
        /// </summary>
        private ItemAbilityData GetItemOptionAbilityData(int tableIndex)
        {
            // A new object is built on each call, so list entries are never shared between
            // updates.
            ItemAbilityData returnData = new ItemAbilityData();
            returnData._tableIndex = tableIndex;
            returnData._statusType = TableCreatureItemAbility.GetStatusType(tableIndex);
            returnData._optionType = TableCreatureItemAbility.GetOptionType(tableIndex);
            // Every ability built here starts enabled.
            returnData._abilityState = AbilityState.Enable;

            // Race and element targets are copied as read from the table. This class does not
            // consult them, and the getters add every ability regardless of target.
            returnData._targetRace = TableCreatureItemAbility.GetTargetRace(tableIndex);
            returnData._targetElemental = TableCreatureItemAbility.GetTargetElemental(tableIndex);

            // Each known option type fills exactly one field of the ability's _baseOptionData.
            // Value types read the base value, Ratio types the base ratio, and Multi types the
            // base multiplier. These are the fields the getters above sum.
            switch (returnData._optionType)
            {
                case ItemOptionType.AtkValue:
                    returnData._baseOptionData._attackValue = TableCreatureItemAbility.GetItemBaseValue(tableIndex);
                    break;
                case ItemOptionType.AtkRatio:
                    returnData._baseOptionData._attackRatio = TableCreatureItemAbility.GetItemBaseRatio(tableIndex);
                    break;
                case ItemOptionType.AtkMulti:
                    returnData._baseOptionData._attackMulti = TableCreatureItemAbility.GetItemBaseMulti(tableIndex);
                    break;
                case ItemOptionType.DefValue:
                    returnData._baseOptionData._defenseValue = TableCreatureItemAbility.GetItemBaseValue(tableIndex);
                    break;
                case ItemOptionType.DefRatio:
                    returnData._baseOptionData._defenseRatio = TableCreatureItemAbility.GetItemBaseRatio(tableIndex);
                    break;
                case ItemOptionType.DefMulti:
                    returnData._baseOptionData._defenseMulti = TableCreatureItemAbility.GetItemBaseMulti(tableIndex);
                    break;
                case ItemOptionType.HpValue:
                    returnData._baseOptionData._hpValue = TableCreatureItemAbility.GetItemBaseValue(tableIndex);
                    break;
                case ItemOptionType.HpRatio:
                    returnData._baseOptionData._hpRatio = TableCreatureItemAbility.GetItemBaseRatio(tableIndex);
                    break;
                case ItemOptionType.HpMulti:
                    returnData._baseOptionData._hpMulti = TableCreatureItemAbility.GetItemBaseMulti(tableIndex);
                    break;
                case ItemOptionType.ItemCriticalRatio:
                    returnData._baseOptionData._criticalRatio = TableCreatureItemAbility.GetItemBaseRatio(tableIndex);
                    break;
                case ItemOptionType.DamageReduce:
                    returnData._baseOptionData._damageReduceRatio = TableCreatureItemAbility.GetItemBaseRatio(tableIndex);
                    break;
                case ItemOptionType.DamageValue:
                    returnData._baseOptionData._fixedDamageValue = TableCreatureItemAbility.GetItemBaseValue(tableIndex);
                    break;
                // Unlisted option types store all three table numbers in _value, _ratio and _multi
                // instead. None of the getters in this class reads those fields, so these
                // abilities add nothing to the sums.
                default:
                    returnData._value = TableCreatureItemAbility.GetItemBaseValue(tableIndex);
                    returnData._ratio = TableCreatureItemAbility.GetItemBaseRatio(tableIndex);
                    returnData._multi = TableCreatureItemAbility.GetItemBaseMulti(tableIndex);
                    break;
            }
            return returnData;
        }
        #endregion
    }
}

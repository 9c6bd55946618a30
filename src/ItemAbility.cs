/*
 * Manages the item-granted abilities of one creature. It gathers the ItemAbility entries from the
 * creature's equipped items into one list and shows an icon for each option type. It then answers
 * lookups by option type for evasion, pierce, counter, healing, revive and damage bonuses. Each
 * entry carries an Enable or Disable state; Revive disables its own entry and icon when used, and
 * ResetAbility enables them again. Counter attacks take two steps: ComposeCounterDamage
 * precomputes a damage per target, and UseCounterAbilityToGauge later applies the stored damage
 * and shows it. Static helpers walk the team lists to apply Fighter stats, regeneration and
 * per-turn resets.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace Creatures
{
	public class ItemAbility : CreatureBase
	{
		#region Constructor
		#endregion
		#region Member
		/// <summary>
		/// Child transform named creature_jump_position, found lazily by CreateIcon and used as the
		/// parent of every ability icon.
		/// </summary>
		private Transform _jumpTransform;

		/// <summary>
		/// Flattened ItemAbility entries from all equipped items, in item order and then entry
		/// order; Save writes their states by position in this order.
		/// </summary>
		List<ItemAbilityData>	_itemAbilityDataList						= new List<ItemAbilityData>();
		/// <summary>
		/// One precomputed counter damage per attacking target; only the first damage composed for
		/// a target is kept until ClearCounterDamage.
		/// </summary>
		Dictionary<CreatureActivatior, NormalDamage> _counterDamagesDic		= new Dictionary<CreatureActivatior, NormalDamage>();
		/// <summary>
		/// Weak-point counter damages, keyed by the damageID of the matching entry in
		/// _counterDamagesDic.
		/// </summary>
		Dictionary<int, NormalDamage>	_weakPointCounterDamageDic			= new Dictionary<int, NormalDamage>();
		
		/// <summary>
		/// One icon per option type; a second entry with the same option type gets no icon.
		/// </summary>
		Dictionary<ItemOptionType, AbilityIconClass>	_abilityIconList	= new Dictionary<ItemOptionType, AbilityIconClass>();
		Vector3 _abilityIconPos												= Vector3.zero;
		#endregion

		#region Property
		public List<ItemAbilityData> itemOptionDataList
		{
			get { return _itemAbilityDataList; }
		}
		public Vector3 abilityIconPos
		{
			get { return _abilityIconPos; }
			set { _abilityIconPos = value; }
		}
		#endregion

		#region Monobehavior Function
		/// <summary>
		/// Releases the lists and stored counter damages before the base cleanup runs.
		/// </summary>
		void OnDestroy()
		{
			if (_itemAbilityDataList != null)
			{
				_itemAbilityDataList.Clear();
				_itemAbilityDataList = null;
			}

			ClearCounterDamage();
			_jumpTransform = null;

			if (_abilityIconList != null)
			{
				_abilityIconList.Clear();
				_abilityIconList = null;
			}

			base.OnDestroy();
		}

		void Awake()
		{
			// Assigns this component to the inherited _itemOption field.
			_itemOption = this;
		}
		#endregion

		#region Method
		/// <summary>
		/// Must run after the creature's game data and items are set, because it rebuilds the list
		/// from them. Icons are laid out from the creature's team side. Blue starts at x = -35 and
		/// steps +21 (-35, -14, 7); red starts at 35 and steps -21 (35, 14, -7).
		/// </summary>
		public void Initialize()
		{
            SetAllOptionDataList();

			float interval = 0;
			if(GetCreatureGameData().teamSide== TeamSide.Blue)
			{ 
				_abilityIconPos = new Vector3(-35, -18, 0);
				interval = 21;
			}
			else
			{ 
				_abilityIconPos = new Vector3(35, -18, 0);
				interval = -21;
			}
			Vector3 isSmallPos = Vector3.zero;
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				CreateIcon(_itemAbilityDataList[i]._tableIndex, _itemAbilityDataList[i]._optionType, _abilityIconPos);
				// The position advances even when CreateIcon skips a duplicate option type.
				_abilityIconPos.x += interval;
			}
		}
        /// <summary>
        /// Clears the list first, so calling it again does not duplicate entries; only entries
        /// whose status type is ItemAbility are kept.
        /// </summary>
        public void SetAllOptionDataList()
        {
            _itemAbilityDataList.Clear();
            for (int i = 0; i < GetCreatureGameData().itemDataList.Count; i++)
            {
                for (int j = 0; j < GetCreatureGameData().itemDataList[i].itemOptionData.abilityDataList.Count; j++)
                {
                    if (GetCreatureGameData().itemDataList[i].itemOptionData.abilityDataList[j]._statusType == CreatureItemStatusType.ItemAbility)
                    {
                        _itemAbilityDataList.Add(GetCreatureGameData().itemDataList[i].itemOptionData.abilityDataList[j]);
                    }
                }
            }
        }
		/// <summary>
		/// Logs and returns without creating an icon when the option type already has one or the
		/// prefab fails to load. Otherwise the icon is parented to the jump transform, placed at
		/// the given local position and scaled to half size.
		/// </summary>
		private void CreateIcon(int abilityIndex, ItemOptionType optiontype, Vector3 position)
		{
			// duplication check
			if (_abilityIconList.ContainsKey(optiontype))
			{
				Util.LOG.DebugError("Err> Aleady contain same ItemOptionType : ItemOptionType = " + optiontype);
				return;
			}

			if (null == _jumpTransform)
			{
				_jumpTransform = gameObject.transform.FindChild("creature_jump_position");
			}
			
			string iconName = Util.Text.StringFormat("UI/Icon/Ability/", TableCreatureItemAbility.GetDurationIconName(abilityIndex));

			GameObject iconObject = ResourceLoader.CreatePrefab(iconName, _jumpTransform);
			if (null == iconObject)
			{
				Debug.LogError("Ability icon Load is failed : iconName = " + iconName);
				return;
			}

			iconObject.transform.parent = _jumpTransform;
			iconObject.transform.localPosition = position;
			iconObject.transform.localScale = new Vector3(0.5f,0.5f,0.5f);

			AbilityIconClass iconClass = new AbilityIconClass(iconObject, abilityIndex, AbilityDataType.Item);
			_abilityIconList.Add(optiontype, iconClass);
		}

		/// <summary>
		/// Checks every entry with the option type and is true if any of them is enabled. The
		/// getters below read only the first match.
		/// </summary>
		public bool HasAndEnableAbility(ItemOptionType optiontype)
		{
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				if (optiontype == _itemAbilityDataList[i]._optionType &&
					_itemAbilityDataList[i]._abilityState == AbilityState.Enable)
				{
					return true;
				}
			}
			return false;
		}
		public bool HasAbility(ItemOptionType optiontype)
		{
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				if (optiontype == _itemAbilityDataList[i]._optionType)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first matching entry's table index, or -1 when the creature has no such
		/// option; callers treat -1 as the absent case.
		/// </summary>
		public int GetAbilityTableIndex(ItemOptionType optiontype)
		{
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				if (_itemAbilityDataList[i]._optionType == optiontype)
				{
					return _itemAbilityDataList[i]._tableIndex;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns 0 when the option is absent; GetAbilityRatio and GetAbilityMulti below follow
		/// the same first-match, zero-default rule.
		/// </summary>
		public int GetAbilityValue(ItemOptionType optiontype)
		{
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				if (_itemAbilityDataList[i]._optionType == optiontype)
				{
					return _itemAbilityDataList[i]._value;
				}
			}
			return 0;
		}
		public float GetAbilityRatio(ItemOptionType optiontype)
		{
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				if (_itemAbilityDataList[i]._optionType == optiontype)
				{
					return _itemAbilityDataList[i]._ratio;
				}
			}
			return 0;
		}
		public float GetAbilityMulti(ItemOptionType optiontype)
		{
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				if (_itemAbilityDataList[i]._optionType == optiontype)
				{
					return _itemAbilityDataList[i]._multi;
				}
			}
			return 0;
		}
		/// <summary>
		/// Enables only the first matching entry, whereas SetDisableAbility disables every match.
		/// ItemAbilityData is a class, so changing data changes the entry held in the list.
		/// </summary>
		public void SetEnableAbility(ItemOptionType optiontype)
		{
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				ItemAbilityData data = _itemAbilityDataList[i];
				if (optiontype == data._optionType)
				{
					data._abilityState = AbilityState.Enable;
					break;
				}
			}
		}

		public void SetDisableAbility(ItemOptionType optiontype)
		{
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				ItemAbilityData data = _itemAbilityDataList[i];
				if (optiontype == data._optionType)
				{
					data._abilityState = AbilityState.Disable;
				}
			}
		}

		/// <summary>
		/// Hides the Revive icon if one was created; a revive calls this right after disabling its
		/// entry.
		/// </summary>
		public void DisableReviveIcon()
		{
			if (!_abilityIconList.ContainsKey(ItemOptionType.Revive))
			{
				return;
			}

			AbilityIconClass aib = null;
			if (_abilityIconList.TryGetValue(ItemOptionType.Revive, out aib))
			{
				aib.EnableAbilityIcon(false);
			}
		}

		/// <summary>
		/// The counter damage is computed before the check for an existing entry, so a repeated
		/// call for the same target computes a damage and then discards it. A weak-point counter is
		/// prepared only when CalcDamageWeakPointCounter is positive. It reuses the base damage's
		/// damageID so that UseCounterAbilityToGauge can find it.
		/// </summary>
		public void ComposeCounterDamage(CreatureActivatior target, AttackDir attackDir)
		{
			NormalDamage attackDamage = new NormalDamage(GetCreatureActivation(), target, null, attackDir, true, 0);
			attackDamage.ApplyCounterDamage(false);

			if (_counterDamagesDic.ContainsKey(target))
				return;

			_counterDamagesDic.Add(target, attackDamage);

			if (attackDamage.CalcDamageWeakPointCounter() > 0)//弱点カウンターあるかどうか
			{
				NormalDamage attackDamageWeakPoint = new NormalDamage(GetCreatureActivation(), target, null, attackDir, true, attackDamage.damageID);
				attackDamageWeakPoint.ApplyCounterDamageWeakPoint(false);//計算実行
				_weakPointCounterDamageDic.Add(attackDamage.damageID, attackDamageWeakPoint);//嫌なハッシュキー
			}
		}

		/// <summary>
		/// Empties both damage tables; until new counters are composed, UseCounterAbilityToGauge
		/// finds nothing to apply.
		/// </summary>
		public void ClearCounterDamage()
		{
			foreach (var pair in _counterDamagesDic)
			{
				NormalDamage normalDamage = pair.Value;
				normalDamage = null;
			}
			_counterDamagesDic.Clear();

			foreach (var pair in _weakPointCounterDamageDic)
			{
				NormalDamage normalDamage = pair.Value;
				normalDamage = null;
			}
			_weakPointCounterDamageDic.Clear();

		}

		//eva
		public bool CheckEvasion()
		{
			// False when the creature has no Evasion entry or that entry is disabled. Otherwise
			// the first Evasion entry's ratio is passed to IsProbabilityOK as the chance.
			int itemAbilityIndex = GetAbilityTableIndex(ItemOptionType.Evasion);
			if (itemAbilityIndex == -1)
			{
				return false;
			}

			if (!HasAndEnableAbility(ItemOptionType.Evasion))
			{
				return false;
			}

			float probabilityToUseAbility = GetAbilityRatio(ItemOptionType.Evasion);
			
			for(int i=0;i<_itemAbilityDataList.Count;i++)
			{
				if (_itemAbilityDataList[i]._optionType == ItemOptionType.Evasion)
				{
					probabilityToUseAbility = _itemAbilityDataList[i]._ratio;
					break;
				}
			}
            

			if (Util.RANDOM.IsProbabilityOK(probabilityToUseAbility))
			{
				return true;
			}
			
			return false;
		}
		/// <summary>
		/// A big boss occupies several tiles, so an attack direction is worked out toward each of
		/// them; the first tile that yields a pierce target returns true.
		/// </summary>
		public bool IsHavePierceTarget(CreatureActivatior target, bool isCheckArrow, bool isApplyGaugeHP)
		{			
			AttackDir attackDir = AttackDir.Count;
			if (target.IsBigBoss())//ビックボスなら
			{
				for (int i = 0; i < target.GetCreatureGameData().tileIndexArray.Length; i++)
				{
					attackDir = TileHandler.GetAttackDirection(GetCreatureGameData(), target.GetCreatureGameData().tileIndexArray[i], isCheckArrow);
					if (target.FindPierceTarget(GetCreatureActivation(), attackDir, isApplyGaugeHP) != null)
					{
						return true;
					}
				}
			}
			else
			{
				attackDir = TileHandler.GetAttackDirection(GetCreatureActivation(), target, isCheckArrow);
				if (target.FindPierceTarget(GetCreatureActivation(), attackDir, isApplyGaugeHP) != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Composes the counter damage and charges energy: one point to this creature for attacking
		/// and one to the target for being hit. AttackDir.Start is treated as no usable direction
		/// and returns before anything is stored.
		/// </summary>
		public void UseCounterAbilityToValue(CreatureActivatior target)
		{
			if (!GetCreatureActivation().IsCountAttackableTarget(target, false))
			{
				return;
			}

			AttackDir attackDir = AttackDir.Start;
			if (null != target)
			{
				attackDir = TileHandler.GetAttackDirection(GetCreatureActivation(), target, true);
				if (attackDir == AttackDir.Start)
				{
					return;
				}
			}

			ComposeCounterDamage(target, attackDir);
			GetCreatureskill().ChargingEnergyByAttack(1, 0, false);
			target.GetCreatureskill().ChargingEnergyByUnderAttack(1);
		}

		/// <summary>
		/// Applies a counter composed earlier by UseCounterAbilityToValue. Returns false when the
		/// target can't be counter-attacked, or when the direction matches but no damage is stored
		/// for it. Otherwise it returns true, even when the direction check fails and nothing is
		/// applied.
		/// </summary>
		public bool UseCounterAbilityToGauge(CreatureActivatior target)
		{
			if (!GetCreatureActivation().IsCountAttackableTarget(target, true))
			{
				return false;
			}

			if (GetCreatureActivation().CounterAttackDirection(target))
			{
				if (!_counterDamagesDic.ContainsKey(target))
				{
					return false;
				}

				NormalDamage normalDamage = null;
				if (_counterDamagesDic.TryGetValue(target, out normalDamage))
				{
					// Applies the damage only when it was composed by this creature.
					if (GetCreatureActivation() == normalDamage.attacker)
					{
						normalDamage.ApplyCounterDamage(true);
						GameHandler.damage.ShowCounterDamage(normalDamage, target.transform.position, DamageType.Counter);	//カウンターダメージ表記

						NormalDamage weakPointNormalDamage = null;
						if (_weakPointCounterDamageDic.TryGetValue(normalDamage.damageID, out weakPointNormalDamage))
						{
							weakPointNormalDamage.ApplyCounterDamageWeakPoint(true);
							GameHandler.damage.ShowCounterDamage(normalDamage, target.transform.position, DamageType.CounterWeakPoint);
						}
						StartCoroutine(GameHandler.direction.ProduceItemAbility(GetCreatureActivation(), ItemOptionType.Counter, 0));
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Applies Fighter to every creature on both teams, blue first; creatures without an
		/// enabled Fighter entry return early inside.
		/// </summary>
		static public void ActiveAllItemOption_Fighter()
		{
			for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
			{
				CreatureActivatior target = GameHandler.data.blueTeamCreatures[i];
				target.GetItemAbility().ActiveItemOption_Fighter();
			}

			for (int i = 0; i < GameHandler.data.redTeamCreatures.Count; i++)
			{
				CreatureActivatior target = GameHandler.data.redTeamCreatures[i];
				target.GetItemAbility().ActiveItemOption_Fighter();
			}
		}

		/// <summary>
		/// Adds ratio × base stat to attack, defense, critical chance and max HP, each rounded
		/// down. Every call adds again, so it has to be paired with DisableItemOption_Fighter.
		/// Example: a ratio of 0.1 and a base attack of 205 add 20 attack.
		/// </summary>
		public void ActiveItemOption_Fighter()
		{
			if (!HasAndEnableAbility(ItemOptionType.Fighter))
			{
				return;
			}
			
			float ratio = GetAbilityRatio(ItemOptionType.Fighter);
			float hp = GetCreatureGameData().baseMaxHp * ratio;

			GetCreatureGameData().buffData._attack += Mathf.FloorToInt(GetCreatureGameData().baseAttack * ratio);
			GetCreatureGameData().buffData._defense += Mathf.FloorToInt(GetCreatureGameData().baseDefense * ratio);
			GetCreatureGameData().buffData._criticalChance += Mathf.FloorToInt(GetCreatureGameData().baseCriticalChance * ratio);
			GetCreatureGameData().buffData._addMaxHp += Mathf.FloorToInt(hp);

			// In a PvP reconnect only the gauge's maximum is refreshed and current HP is not
			// raised; otherwise the bonus HP is also added to current HP.
			if (GameHandler.data.isPvPReconnectGame)
			{
				GetCreatureActivation().UpdateHPGaugeMaxHP();
			}
			else
			{
				int currentHp = GetCreatureActivation().GetCreatureHp() + Mathf.FloorToInt(hp);

				GetCreatureActivation().SetCreatureHP(currentHp);
				GetCreatureActivation().UpdateHPGaugeMaxHP();
				GetCreatureActivation().SyncHPGauge();
			}
			StartCoroutine(GameHandler.direction.ProduceItemAbility(GetCreatureActivation(), ItemOptionType.Fighter, 0));
		}

		/// <summary>
		/// Subtracts the same floored amounts that ActiveItemOption_Fighter added, which match only
		/// if the ratio and base stats are unchanged in between. It then syncs HP against the new
		/// maximum.
		/// </summary>
		public void DisableItemOption_Fighter()
		{
			if (!HasAndEnableAbility(ItemOptionType.Fighter))
			{
				return;
			}
            
			float ratio = GetAbilityRatio(ItemOptionType.Fighter);
			float hp = GetCreatureGameData().baseMaxHp * ratio;

			GetCreatureGameData().buffData._attack -= Mathf.FloorToInt(GetCreatureGameData().baseAttack * ratio);
			GetCreatureGameData().buffData._defense -= Mathf.FloorToInt(GetCreatureGameData().baseDefense * ratio);
			GetCreatureGameData().buffData._criticalChance -= Mathf.FloorToInt(GetCreatureGameData().baseCriticalChance * ratio);
			GetCreatureGameData().buffData._addMaxHp -= Mathf.FloorToInt(hp);

			GetCreatureActivation().SynHPToMaxHP();
			// 도전의 투구의 경우, 이 함수안에서 처리하지 말고
			// 이 함수 호출후 DisableItemOption_Fighter_ToGauge를 호출해 따로 처리해준다.
		}

		public void DisableItemOption_Fighter_ToGauge()
		{
			GetCreatureActivation().UpdateHPGaugeMaxHP();
		}

		/// <summary>
		/// Returns false when the option is missing or disabled, or when its case rejects the
		/// creature's state. Otherwise it plays the ability direction with itemAbilityValue, which
		/// stays 0 for Pierce, Evasion and Revive. Option types without a case here still play the
		/// direction and return true.
		/// </summary>
		public bool UseItemAbility(CreatureActivatior target, ItemOptionType optiontype, int healValue)
		{
			if (!HasAndEnableAbility(optiontype))
			{
				return false;
			}

			float originHealValue = 0;
			float itemAbilityValue = 0;
			float resultHealValue = 0;

			switch (optiontype)
			{
				case ItemOptionType.Pierce:

					if (GetCreatureActivation().GetCreatureHp() == 0)
					{
						return false;
					}
					if (!IsHavePierceTarget(target, true, true))//アロー向きであるか。
					{
						return false;
					}
					break;

				case ItemOptionType.Evasion:
					if (GetCreatureActivation().GetCreatureHp() == 0)
					{
						return false;
					}

					GameHandler.direction.ShowCreatureEffect("eff_ability_evasion_01", GetCreatureActivation(), EffectType.Ability, true, 0f);
					break;

				case ItemOptionType.RecoveryIncrease:
					
					// Example: a heal of 100, a ratio of 0.2 and an interrupt ratio of 0.25 give
					// 100 × 0.2 × 0.75 = 15. At 90 of 100 HP the result is capped at 100 and the
					// shown value is 10. An interrupt ratio above 1 would make the heal negative,
					// hence the clamp to 0.
					originHealValue = healValue * GetAbilityRatio(optiontype);
					originHealValue *= (1.0f - GetCreatureGameData().buffData._healInterruptRatio);

					if (originHealValue < 0)
					{
						originHealValue = 0;
					}

					resultHealValue = GetCreatureActivation().GetCreatureHp() + originHealValue;
					if (resultHealValue > GetCreatureGameData().maxHP)
					{
						resultHealValue = GetCreatureGameData().maxHP;
						itemAbilityValue = resultHealValue - GetCreatureActivation().GetCreatureHp();
					}
					else
					{
						itemAbilityValue = originHealValue;
					}
					GetCreatureActivation().SetCreatureHP(Mathf.FloorToInt(resultHealValue));
					GetCreatureActivation().SyncHPGauge();
                    
					int itemAbilityIndex = GetAbilityTableIndex(ItemOptionType.RecoveryIncrease);
					if (itemAbilityIndex != -1)
					{
						// The defense bonus uses the uncapped heal (15 in the example above) and
						// accumulates until UpdateItemOption resets it.
						int recoverIncreaseDefense = Mathf.FloorToInt(originHealValue * TableCreatureItemAbility.GetItemBaseMulti(itemAbilityIndex));
						GetCreatureActivation().GetCreatureGameData().recoverIncreaseDefense += recoverIncreaseDefense;
					}
					break;

				case ItemOptionType.HotValue:
					// Flat heal from the entry's value, reduced and capped the same way as
					// RecoveryIncrease.
					originHealValue = GetAbilityValue(optiontype);
					originHealValue *= (1.0f - GetCreatureGameData().buffData._healInterruptRatio);
					if (originHealValue < 0)
					{
						originHealValue = 0;
					}

					resultHealValue = GetCreatureActivation().GetCreatureHp() + originHealValue;
					if (resultHealValue > GetCreatureGameData().maxHP)
					{
						resultHealValue = GetCreatureGameData().maxHP;
						itemAbilityValue = resultHealValue - GetCreatureActivation().GetCreatureHp();
					}
					else
					{
						itemAbilityValue = originHealValue;
					}
					GetCreatureActivation().SetCreatureHP(Mathf.FloorToInt(resultHealValue));
					break;

				case ItemOptionType.HotRatio:
					float ratio = GetAbilityRatio(optiontype);
					// The heal is maxHP × ratio, e.g. 1000 × 0.05 = 50 before the interrupt
					// reduction.
					originHealValue = GetCreatureActivation().GetCreatureGameData().maxHP * ratio;
					originHealValue *= (1.0f - GetCreatureGameData().buffData._healInterruptRatio);
					if (originHealValue < 0)
					{
						originHealValue = 0;
					}

					resultHealValue = GetCreatureActivation().GetCreatureHp() + originHealValue;
					if (resultHealValue > GetCreatureGameData().maxHP)
					{
						resultHealValue = GetCreatureGameData().maxHP;
						itemAbilityValue = resultHealValue - GetCreatureActivation().GetCreatureHp();
					}
					else
					{
						itemAbilityValue = originHealValue;
					}
					GetCreatureActivation().SetCreatureHP(Mathf.FloorToInt(resultHealValue));
					break;

				case ItemOptionType.Revive:
					// Only a creature at 0 HP can revive.
					if (GetCreatureActivation().GetCreatureHp() != 0)
					{
						return false;
					}

						if (IsBigBoss())
						{
							// A big boss is registered back on four tiles, a normal creature on
							// its first tile only.
							for (int i = 0; i < 4; i++)
							{
								GameHandler.data.SetTileInfo(GetCreatureGameData().tileIndexArray[i], TileAttr.BigBoss, GetCreatureActivation());
							}
						}
						else
						{
							GameHandler.data.SetTileInfo(GetCreatureGameData().tileIndexArray[0], TileAttr.Creature, GetCreatureActivation());
						}

					//퇴치할 때 부활만 작동할 것이기에 무조건 true
					gameObject.SetActive(true);

					GetJumpTransform().gameObject.SetActive(true);
					GetCreatureAlphaControl().gameObject.SetActive(true);

					GetCreatureActivation().situation = Situation.None;
					GetCreatureActivation().SetActiveHPGauge(true);

					// Restores maxHP × ratio through IncreaseHP, rounded down.
					originHealValue = GetCreatureGameData().maxHP * GetAbilityRatio(optiontype);

					GetCreatureActivation().IncreaseHP(Mathf.FloorToInt(originHealValue));
					GetCreatureActivation().SyncHPGauge();


					// Disabling the entry and its icon blocks a second revive until ResetAbility
					// runs.
					SetDisableAbility(ItemOptionType.Revive);
					DisableReviveIcon();

					// The flag is true only while these two skill calls run.
					GetCreatureActivation().isTryUseLeaderSkillByRevive = true;
					GetCreatureActivation().GetCreatureskill().UseLeaderSkill();
					GetCreatureActivation().GetCreatureskill().UseGuildAbilitySkill();
					GetCreatureActivation().isTryUseLeaderSkillByRevive = false;

					// Fighter bonuses are applied again after the revive.
					ActiveItemOption_Fighter();
					GetCreatureActivation().GetCreatureskill().SetPortraitState(false);

					GameHandler.data.reviveCreatureTileIds.Add(GetCreatureGameData().tileIndexArray[0]);
					break;
			}
		
			StartCoroutine(GameHandler.direction.ProduceItemAbility(GetCreatureActivation(), optiontype, (int)itemAbilityValue));
			return true;
		}
		/// <summary>
		/// Heals each living creature of the current team through its HotRatio ability; returns
		/// true if at least one creature healed.
		/// </summary>
		static public bool UpdateRegenerationAbilityCurrentTeam()
		{
			bool result = false;

			List<CreatureActivatior> currentTeamList = GameHandler.data.GetCurrentTeamList();
			for (int i = 0; i < currentTeamList.Count; i++)
			{
				if (currentTeamList[i].GetGaugeHp() == 0)
				{
					continue;
				}

				// 재생 옵션이 있는 크리쳐는 재생능력이 추가된다.
				if (currentTeamList[i].GetItemAbility().UseItemAbility(null, ItemOptionType.HotRatio, 0))
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Enables every disabled entry and shows its icon again when one was created.
		/// </summary>
		public void ResetAbility()
		{
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				if (_itemAbilityDataList[i]._abilityState == AbilityState.Disable)
				{
					_itemAbilityDataList[i]._abilityState = AbilityState.Enable;

					AbilityIconClass aib = null;
					if (!_abilityIconList.ContainsKey(_itemAbilityDataList[i]._optionType))
					{
						continue;
					}

					if (_abilityIconList.TryGetValue(_itemAbilityDataList[i]._optionType, out aib))
					{
						aib.EnableAbilityIcon(true);
					}
				}
			}
		}

		public void Revive()
		{
            UseItemAbility(null, ItemOptionType.Revive, 0);
        }

		/// <summary>
		/// Sums the ratios of all DamageReduce entries with no upper bound; for example, 0.1 and
		/// 0.15 give 0.25.
		/// </summary>
		public float GetDamageReduceRatio()
		{
			float ratioSum = 0;
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				if (_itemAbilityDataList[i]._optionType == ItemOptionType.DamageReduce)
				{
					ratioSum += _itemAbilityDataList[i]._ratio;
				}
			}
			return ratioSum;
		}

		/// <summary>
		/// Writes the entry count and then each state as an int, in list order. Option types are
		/// not written, so the states match entries only by position.
		/// </summary>
		public void Save(System.IO.BinaryWriter binWriter)
		{
			binWriter.Write(_itemAbilityDataList.Count);
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				int abilityState = (int)_itemAbilityDataList[i]._abilityState;
				binWriter.Write(abilityState);
			}
		}

		/// <summary>
		/// Only living creatures of the team whose turn it is are updated; the other team keeps its
		/// values.
		/// </summary>
		static public void UpdateAllItemOption()
		{
			if (GameHandler.data.currentTeam == TeamEnum.BlueTeam)
			{
				for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
				{
					if (GameHandler.data.blueTeamCreatures[i].GetCreatureHp() == 0)
					{
						continue;
					}
						
					GameHandler.data.blueTeamCreatures[i].GetItemAbility().UpdateItemOption();
				}
			}
			else if (GameHandler.data.currentTeam == TeamEnum.RedTeam)
			{
				for (int i = 0; i < GameHandler.data.redTeamCreatures.Count; i++)
				{
					if (GameHandler.data.redTeamCreatures[i].GetCreatureHp() == 0)
					{
						continue;
					}
					
					GameHandler.data.redTeamCreatures[i].GetItemAbility().UpdateItemOption();
				}
			}
		}

		/// <summary>
		/// Clears the defense bonus that RecoveryIncrease builds up.
		/// </summary>
		public void UpdateItemOption()
		{
			GetCreatureActivation().GetCreatureGameData().recoverIncreaseDefense = 0;
		}

		// 해당 타겟의 속성에 대해 대미지 증가
		public int UseItemAbilityIncreaseDamageByTarget(RaceType racetype, float resultDamage)
		{
			// Multiplies by 1 plus the summed multis and rounds down: 100 damage with a sum of 0.3
			// gives 130.
			float ratio = GetIncreaseDamageByTargetMulti(racetype);
			float increaseValue = resultDamage * (1 + ratio);

			return Mathf.FloorToInt(increaseValue);
		}

		/// <summary>
		/// Adds the multi of every IncreaseDamageByTarget entry whose target race matches.
		/// </summary>
		float GetIncreaseDamageByTargetMulti(RaceType racetype)
		{
			float ratioSum = 0;
			for (int i = 0; i < _itemAbilityDataList.Count; i++)
			{
				if (_itemAbilityDataList[i]._optionType == ItemOptionType.IncreaseDamageByTarget 
					&& _itemAbilityDataList[i]._targetRace == racetype)
				{
					ratioSum += _itemAbilityDataList[i]._multi;
				}
			}
			return ratioSum;
		}

		/// <summary>
		/// Adds the summed flat value of every DamageValue entry; for example, 50 with entries of
		/// 20 and 10 gives 80.
		/// </summary>
		public int UseItemAbilityDamageValue(int resultDamage)
		{
			int valueSum = 0;
            for (int i = 0; i < _itemAbilityDataList.Count; i++)
            {
                if (_itemAbilityDataList[i]._optionType == ItemOptionType.DamageValue)
                {
                    valueSum += _itemAbilityDataList[i]._value;
                }
            }

            resultDamage += valueSum;
			return resultDamage;
		}
		#endregion
	}

	/// <summary>
	/// Plain holder of per-stat flat values, ratios and multipliers, all zero by default.
	/// </summary>
	public class ItemBaseOption
	{
		public int		_attackValue		= 0;
		public int		_defenseValue		= 0;
		public int		_hpValue			= 0;
		public float	_attackRatio		= 0;
		public float	_defenseRatio		= 0;
		public float	_hpRatio			= 0;
		public float	_attackMulti		= 0;
		public float	_defenseMulti		= 0;
		public float	_hpMulti			= 0;

		public float	_criticalRatio		= 0;
		public float	_damageReduceRatio	= 0;
		public int		_fixedDamageValue	= 0;
	}

	/// <summary>
	/// Item-sourced ability entry; every new entry starts enabled.
	/// </summary>
	public class ItemAbilityData : AbilityData
	{
		public ItemAbilityData()
		{
			_abilityDataType = AbilityDataType.Item;
			
		}
		public CreatureItemStatusType	_statusType;
		public ItemOptionType			_optionType;
		public ElementalType			_targetElemental;
		public ItemBaseOption			_baseOptionData		= new ItemBaseOption();
		public AbilityState				_abilityState		= AbilityState.Enable;
	}
}

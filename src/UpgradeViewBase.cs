/*
 * Shared base for the level-up and transcendence screens. OpenView attaches a creature inventory,
 * and OpenViewByCreatureData sets the target creature, hides creatures that may not be fed and
 * draws the target's current stats in a side panel. Each feeder toggle goes through SelectFeeder,
 * which edits the inventory's selectedIds and calls the virtual UpdateUpgradeInfo. That method
 * forecasts the gained exp and the resulting level and stats, and fills the gauges and change
 * labels. Derived views override it to add a gold cost, read the exp total it returns, and after a
 * server reply call SetLevelUpInfo and UpdateUpgradeInfo again.
 */
using UnityEngine;

using LitJson;

using State = LocalData.State;

namespace Creatures
{
	public class UpgradeViewBase : ContentsViewBase
	{
		protected enum Parts { InventoryPos = 1, SimpleInfoPosition, ExpCurGage, ExpPreGage, ExpLabel, }
		/// <summary>
		/// Indexes into the lists UI.GetUIChildList returns for the side panel, one call per
		/// component type; each number must match a position in the list returned for that type.
		/// </summary>
		protected enum InfoParts
		{
			Background = 0,

			PortraitPos = 1,
			AnimationPortraitPos = 2,

			LevelValueLabel = 10,
			CostValueLabel = 11,
			HpValueLabel = 12,
			AttackValueLabel = 13,
			DefenceValueLabel = 14,

			ChangeLevelValueLabel = 20,
			ChangeCostValueLabel = 21,
			ChangeHpValueLabel = 22,
			ChangeAttackValueLabel = 23,
			ChangeDefenceValueLabel = 24
		}

		// data
		protected CreatureData _creatureData;

		// portrait
		protected IconPortrait _portrait;
		protected Transform _animationPortraitParent;
		/// <summary>
		/// Created on the first SetLevelUpInfo call and reused afterwards, with only its portrait
		/// replaced.
		/// </summary>
		protected AnimationPortrait _animationCreature;

		// value
		protected UILabel _levelValueLabel;
		protected UILabel _costValueLabel;
		protected UILabel _hpValueLabel;
		protected UILabel _attackValueLabel;
		protected UILabel _defenseValueLabel;

		// change value
		protected UILabel _changeLevelValueLabel;
		protected UILabel _changeCostValueLabel;
		protected UILabel _changeHpValueLabel;
		protected UILabel _changeAttackValueLabel;
		protected UILabel _changeDefenseValueLabel;

		// creature
		protected CreatureInventory _inventory;

		// exp
		protected UISlider _expCurGage;
		protected UISlider _expPreGage;
		protected UILabel _expLabel;

		/// <summary>
		/// Cap on selected feeders; once it is reached, SelectFeeder ignores further additions.
		/// </summary>
		protected int _maxFeedingCount;
		/// <summary>
		/// When true, CalculateGainExp uses a base multiplier of 1.1 instead of 1.0; every open
		/// path here sets it false.
		/// </summary>
		protected bool _isRequestView;
		int _forecastLevel;

		public UpgradeViewBase()
		{

		}

		public override void OnInitialize()
		{
			// 좌상단 보여지는 ui 셋팅
			Transform simpleInfoTrans = GetPart<Transform>(Parts.SimpleInfoPosition);
			// The portrait prefab is created under PortraitPos and stays hidden until
			// SetLevelUpInfo has a creature to show.
			Transform portraitPos = UI.GetUIChildList<Transform>(simpleInfoTrans.gameObject)[(int)InfoParts.PortraitPos];
			_portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", portraitPos).GetComponent<IconPortrait>();
			_portrait.gameObject.SetActive(false);
			_animationPortraitParent = UI.GetUIChildList<Transform>(simpleInfoTrans.gameObject)[(int)InfoParts.AnimationPortraitPos];

			_levelValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.LevelValueLabel];
			_costValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.CostValueLabel];
			_hpValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.HpValueLabel];
			_attackValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.AttackValueLabel];
			_defenseValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.DefenceValueLabel];

			_changeLevelValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.ChangeLevelValueLabel];
			_changeCostValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.ChangeCostValueLabel];
			_changeHpValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.ChangeHpValueLabel];
			_changeAttackValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.ChangeAttackValueLabel];
			_changeDefenseValueLabel = UI.GetUIChildList<UILabel>(simpleInfoTrans.gameObject)[(int)InfoParts.ChangeDefenceValueLabel];

			_expCurGage = GetPart<UISlider>(Parts.ExpCurGage);
			_expPreGage = GetPart<UISlider>(Parts.ExpPreGage);
			_expLabel = GetPart<UILabel>(Parts.ExpLabel);
		}

		/// <summary>
		/// Sets the target and writes its current values into both the plain and the change labels;
		/// UpdateUpgradeInfo later overwrites the change labels with the forecast. A null creature
		/// leaves everything as it was.
		/// </summary>
		protected void SetLevelUpInfo(CreatureData data)
		{
			if (null == data)
				return;

			_creatureData = data;
			_portrait.SetPortrait(_creatureData);
			_portrait.gameObject.SetActive(true);

			int hp = TableCreature.GetCreatureHP(_creatureData, true, false, true);
			int attack = TableCreature.GetCreatureAttack(_creatureData, true, false, true);
			int def = TableCreature.GetCreatureDef(_creatureData, true, false, true);

			// The shown level adds transcendence levels to the normal level: level 30 with
			// transLevel 2 shows as 32 over the table maximum.
			int	curLevel = _creatureData.level + _creatureData.transLevel;
			int maxLevel	= TableCreature.GetMaxLevel(_creatureData.tableIndex);

			_levelValueLabel.text		= Util.Text.StringFormat(curLevel.ToString(), "/", maxLevel.ToString());
			_costValueLabel.text		= TableCreature.GetCost(_creatureData.tableIndex).ToString();
			_hpValueLabel.text			= hp.ToString();
			_attackValueLabel.text		= attack.ToString();
			_defenseValueLabel.text		= _defenseValueLabel.ToString();

			_changeLevelValueLabel.text = Util.Text.StringFormat(curLevel.ToString(), "/", maxLevel.ToString());
			_changeCostValueLabel.text	= TableCreature.GetCost(_creatureData.tableIndex).ToString();
			_changeHpValueLabel.text	= hp.ToString();
			_changeAttackValueLabel.text= attack.ToString();
			_changeDefenseValueLabel.text = def.ToString();

			// 수정 수치 보여주기 [A349A3] 은 초월 한 경우만 [bbae94] 은 강화 한 경우만
			System.Text.StringBuilder hpText		= new System.Text.StringBuilder();
			System.Text.StringBuilder attackText	= new System.Text.StringBuilder();
			System.Text.StringBuilder defText		= new System.Text.StringBuilder();

			if (0 < _creatureData.transLevel)
			{
				hpText.Append(	"[A349A3]");
				attackText.Append("[A349A3]");
				defText.Append(	"[A349A3]");
			}

			hpText.Append(hp.ToString());
			attackText.Append(attack.ToString());
			defText.Append(def.ToString());

			// Each stat's upgrade bonus is the table's per-step value times upgradePlus, floored:
			// 12.5 per step with upgradePlus 3 gives 37.5, shown as "(+37)".
			if (0 < _creatureData.upgradePlus)
			{
				int upHp	= Mathf.FloorToInt(TableCreature.GetUpgradeHp(_creatureData.tableIndex) * _creatureData.upgradePlus);
				int upAtk	= Mathf.FloorToInt(TableCreature.GetUpgradeAtk(_creatureData.tableIndex) * _creatureData.upgradePlus);
				int upDef	= Mathf.FloorToInt(TableCreature.GetUpgradeDef(_creatureData.tableIndex) * _creatureData.upgradePlus);

				hpText.Append("[bbae94](+");
				hpText.Append(upHp.ToString());
				hpText.Append(")");
				attackText.Append("[bbae94](+");
				attackText.Append(upAtk.ToString());
				attackText.Append(")");
				defText.Append("[bbae94](+");
				defText.Append(upDef.ToString());
				defText.Append(")");
			}

			// These replace the values written above, so the current-stat labels end up with the
			// tagged text.
			_hpValueLabel.text		= hpText.ToString();
			_attackValueLabel.text	= attackText.ToString();
			_defenseValueLabel.text	= defText.ToString();
			// 수정 수치 보여주기 끝

			if (null == _animationCreature)
			{
				_animationCreature = ResourceLoader.CreatePrefab("UI/", "AnimationPortrait.prefab", _animationPortraitParent).GetComponent<AnimationPortrait>();
			}

			_animationCreature.SetPortrait(_creatureData);
			_animationCreature.SetCreaturePrefabScale(new Vector3(0.8f, 0.8f, 0.8f));
		}

		/// <summary>
		/// Clears the panel and drops the target; after this, UpdateUpgradeInfo shows "0/0" and
		/// returns 0. The change labels are cleared only when the current view is the level-up
		/// view.
		/// </summary>
		public void ResetSimpleInfo()
		{
			_creatureData = null;
			_levelValueLabel.text = string.Empty;
			_costValueLabel.text = string.Empty;
			_hpValueLabel.text = string.Empty;
			_attackValueLabel.text = string.Empty;
			_defenseValueLabel.text = string.Empty;
			if (ViewNo.Upgrade == currentView.viewNo)
			{
				_changeLevelValueLabel.text = string.Empty;
				_changeCostValueLabel.text = string.Empty;
				_changeHpValueLabel.text = string.Empty;
				_changeAttackValueLabel.text = string.Empty;
				_changeDefenseValueLabel.text = string.Empty;
			}

			_portrait.ResetSlot();
			_portrait.gameObject.SetActive(false);

			if (null != _animationCreature)
				_animationCreature.SetPortrait(null);
		}

		/// <summary>
		/// Order matters: OpenView attaches the inventory (and the derived overrides hook
		/// SelectFeeder) before the target is set and the inventory is filtered. UpdateUpgradeInfo
		/// runs last so the forecast uses the new target.
		/// </summary>
		public virtual void OpenViewByCreatureData(CreatureData data)
		{
			OpenView();
			SetLevelUpInfo(data);
			_isRequestView = false;

			System.Collections.Generic.List<int> hideTypes;
			// Both views hide by the Upgrade, Equipped and Lock types, keyed to the target's id;
			// transcendence also passes DifferentRarity.
			if (ViewNo.Transcendence == currentView.viewNo)
			{
				hideTypes = _inventory.GetHideCreatureIds(
					data.creatureId,
					new InvenHideType[] { InvenHideType.Upgrade, InvenHideType.Equipped, InvenHideType.Lock, InvenHideType.DifferentRarity });
			}
			else
			{
				hideTypes = _inventory.GetHideCreatureIds(
					data.creatureId,
					new InvenHideType[] { InvenHideType.Upgrade, InvenHideType.Equipped, InvenHideType.Lock });
			}
			_inventory.SetInvenType(true, hideTypes.ToArray());
			_inventory.RefreshAllDeckWithCheckState();
			_inventory.ResetPosition();

			UpdateUpgradeInfo();
		}

		public override void OpenView()
		{
			base.OpenView();

			// Attached under InventoryPos on each open; this inventory becomes the shared source
			// of invenIds and selectedIds.
			_inventory = (CreatureInventory)AddAttachUI(AttachUINo.CreatureInventory, GetPart<Transform>(Parts.InventoryPos));
			_inventory.RefreshAllDeckWithCheckState();
		}

		public override void CloseView()
		{
			base.CloseView();
		}

		/// <summary>
		/// Tap handler for inventory portraits: a selected creature is deselected, and an
		/// unselected one is added unless the cap is reached. The forecast is refreshed after
		/// either change. A tap with no current portrait does nothing.
		/// </summary>
		protected void SelectFeeder()
		{
			if (null == PortraitBase.current)
				return;

			// Portraits in Upgrade state or any state after it cannot be selected.
			if (PortraitBase.current.state >= PortraitState.Upgrade)
				return;

			if (_inventory.selectedIds.Contains(PortraitBase.current.creatureId))
			{
				_inventory.selectedIds.Remove(PortraitBase.current.creatureId);

				PortraitBase.current.SelectSlot(false);
			}
			else
			{
				// At the cap the tap is ignored and no refresh happens.
				if (_inventory.selectedIds.Count >= _maxFeedingCount)
					return;

				_inventory.selectedIds.Add(PortraitBase.current.creatureId);

				PortraitBase.current.SelectSlot(true);
			}

			UpdateUpgradeInfo();
		}

		/// <summary>
		/// Sums level-up exp over the selected feeders and truncates only the final total. Each
		/// feeder gives its table exp raised 10% per level above 1, times the base multiplier plus
		/// 0.2 when its element matches the target. Example: base exp 100 at level 5, same element,
		/// not a request view: 100 + 4 * 0.1 * 100 = 140, times 1.2 = 168.
		/// </summary>
		protected int CalculateGainExp()
		{
			float totalExp = 0;

			ElementalType baseElemType = _creatureData.elemental;

			float guildMultiplier = _isRequestView ? 1.1f : 1.0f;
			for (int i = 0; i < _inventory.selectedIds.Count; i++)
			{
				int selectedCreatureId = _inventory.selectedIds[i];
				CreatureData selectedCreature = StorageUser.instance.GetCreatureDataAsNo(selectedCreatureId);

				float typeMultiplier = (selectedCreature.elemental == baseElemType) ? 0.2f : 0f;
				float basicExp = TableCreature.GetBasicExp(selectedCreature.tableIndex);
				float selectedLevel = selectedCreature.level;
				float adjustedBasicExp = basicExp + (selectedLevel - 1) * 0.1f * basicExp;

				totalExp += adjustedBasicExp * (guildMultiplier + typeMultiplier);
			}

			return (int)totalExp;
		}

		/// <summary>
		/// Sums transcendence exp only from feeders with a different table entry than the target;
		/// identical feeders add nothing here and are only counted in equalIndexCount. Each other
		/// feeder gives its transcendence base exp raised 10% per upgradePlus, times a table bonus
		/// when the element matches. Example: base 200, upgradePlus 2, different element gives 200
		/// * 1.2 = 240.
		/// </summary>
		protected void CalculateGainTranscendenceExp(ref int gainExp, ref int equalIndexCount)
		{
			equalIndexCount = 0;
			float totalExp = 0;

			int baseCreatureIndex = _creatureData.tableIndex;
			ElementalType baseElemType = _creatureData.elemental;

			for (int i = 0; i < _inventory.selectedIds.Count; i++)
			{
				int selectedCreatureId = _inventory.selectedIds[i];
				CreatureData selectedCreature = StorageUser.instance.GetCreatureDataAsNo(selectedCreatureId);

				if (selectedCreature.tableIndex == baseCreatureIndex)
				{
					++equalIndexCount;
					continue;
				}

				float trancendBonusMLT = selectedCreature.elemental == baseElemType ? TableInitData.GetTrancendElementalBonusExpMulti(1) : 1f;
				float baseExp = TableCreature.GetTrancendBasicExp(selectedCreature.tableIndex);
				float upgradePlus = selectedCreature.upgradePlus;

				totalExp += baseExp * (1f + (upgradePlus * 0.1f)) * trancendBonusMLT;
			}

			gainExp = (int)totalExp;
		}

		/// <summary>
		/// Returns the forecast exp and fills the gauges and change labels for the current view;
		/// any other view number leaves them alone and returns 0.
		/// </summary>
		virtual protected int UpdateUpgradeInfo()
		{
			if(_creatureData == null)
			{
				_expLabel.text = string.Format("{0}/{1}", 0, 0);
				return 0;
			}

			int gainExp = 0;
			int gainExtraExp = 0;
			int equalIndexCount = 0;
			switch (currentView.viewNo)
			{
				case ViewNo.Upgrade:
				{
					gainExp = CalculateGainExp();

					// A negative requirement from the table means the level is maxed: both gauges
					// fill and the label shows "Max". Otherwise, with need 500, current 200 and
					// gain 168, the gauges read 0.4 and 0.736 and the label "368/500".
					float needExp = TableCreature.GetExpFromExpTable(_creatureData.tableIndex, _creatureData.level);
					float originExp = _creatureData.curLevelExp;
					float afterExp = originExp + gainExp;

					if(needExp <0)
					{
						_expLabel.text = "Max";
						_expCurGage.value = 1;
						_expPreGage.value = 1;
					}
					else
					{
						_expCurGage.value = originExp / needExp;
						_expPreGage.value = afterExp / needExp;
						_expLabel.text = string.Format("{0}/{1}", afterExp, needExp);
					}

					int level = _creatureData.level;
					// The forecast is written to the local level, not to the creature's level
					// field.
					_creatureData.PostCalculateUpgrade(ref level, _creatureData.curLevelExp, gainExp);

					int hp = TableCreature.GetCreatureHP(_creatureData.tableIndex, level, 0, 0);
					int attack = TableCreature.GetCreatureAttack(_creatureData.tableIndex, level, 0, 0);
					int def = TableCreature.GetCreatureDef(_creatureData.tableIndex, level, 0, 0);
					int _maxLevel = TableCreature.GetMaxLevel(_creatureData.tableIndex);

					// On a level change the level label turns red, and each stat label is seeded
					// with a color tag that StringFormat below puts with the new value. Otherwise
					// the seed is empty and only the value shows.
					if (level != _creatureData.level)
					{
						_changeLevelValueLabel.color = Color.red;
						_changeHpValueLabel.text = "[78f30c]";
						_changeAttackValueLabel.text = "[78f30c]";
						_changeDefenseValueLabel.text = "[78f30c]";
					}
					else
					{
						_changeLevelValueLabel.color = Color.white;
						_changeHpValueLabel.text = string.Empty;
						_changeAttackValueLabel.text = string.Empty;
						_changeDefenseValueLabel.text = string.Empty;
					}

					_changeLevelValueLabel.text = Util.Text.StringFormat(level.ToString(), "/", _maxLevel.ToString());
					_changeHpValueLabel.text = Util.Text.StringFormat(_changeHpValueLabel.text, hp.ToString());
					_changeAttackValueLabel.text = Util.Text.StringFormat(_changeAttackValueLabel.text, attack.ToString());
					_changeDefenseValueLabel.text = Util.Text.StringFormat(_changeDefenseValueLabel.text, def.ToString());

					_forecastLevel = level;
					break;
				}
				case ViewNo.Transcendence:
				{
					CalculateGainTranscendenceExp(ref gainExp, ref equalIndexCount);
					int tmaxTransLevel = TableCreature.GetMaxTrancendCount(_creatureData.tableIndex);

					float needExp = TableCreature.GetTransExpFromTransExpTable(_creatureData.tableIndex, _creatureData.transLevel);
					float originExp = _creatureData.curTransLevelExp;

					// Each feeder identical to the target is worth one full transcendence level.
					// First the levels reached by regular exp alone are forecast, leaving tlevel
					// as the number gained. Then the requirements of the next equalIndexCount
					// levels after those are added. Example: transLevel 2, regular exp reaching 3
					// (tlevel 1), two identical feeders: the requirements at levels 3 and 4 are
					// added. A requirement of 0 or less adds nothing.
					if (equalIndexCount > 0)
					{
						int tlevel = _creatureData.transLevel;
						_creatureData.PostCalculateTrans(ref tlevel, (int)originExp, gainExp);
						tlevel -= _creatureData.transLevel;

						for (int idx = tlevel; idx < equalIndexCount + tlevel; ++idx)
						{
							int tneedExp = (int)TableCreature.GetTransExpFromTransExpTable(_creatureData.tableIndex, _creatureData.transLevel + idx);
							if ( tneedExp > 0)
							{
								gainExtraExp = gainExtraExp + tneedExp;
							}
						}
					}

					float afterExp = originExp + gainExp + gainExtraExp;

					if (needExp < 0)
					{
						_expLabel.text = "Max";
						_expCurGage.value = 1;
						_expPreGage.value = 1;
					}
					else
					{
						_expCurGage.value = originExp / needExp;
						_expPreGage.value = afterExp / needExp;
						_expLabel.text = string.Format("{0}/{1}", afterExp, needExp);
					}

					int tlevel2 = _creatureData.transLevel;
					_creatureData.PostCalculateTrans(ref tlevel2, _creatureData.curTransLevelExp, gainExp + gainExtraExp);
					// The forecast is capped at the table's maximum transcendence count.
					if ( tmaxTransLevel < tlevel2 )
						tlevel2 = tmaxTransLevel;

					int thp = TableCreature.GetCreatureHP(_creatureData.tableIndex, _creatureData.level, 0, tlevel2);
					int tattack = TableCreature.GetCreatureAttack(_creatureData.tableIndex, _creatureData.level, 0, tlevel2);
					int tdef = TableCreature.GetCreatureDef(_creatureData.tableIndex, _creatureData.level, 0, tlevel2);
					int _maxLevel = TableCreature.GetMaxLevel(_creatureData.tableIndex);

					if (tlevel2 != _creatureData.transLevel)
					{
						_changeLevelValueLabel.color = Color.red;
						_changeHpValueLabel.text = "[78f30c]";
						_changeAttackValueLabel.text = "[78f30c]";
						_changeDefenseValueLabel.text = "[78f30c]";
					}
					else
					{
						_changeLevelValueLabel.color = Color.white;
						_changeHpValueLabel.text = string.Empty;
						_changeAttackValueLabel.text = string.Empty;
						_changeDefenseValueLabel.text = string.Empty;
					}

					// The label shows normal level plus forecast transcendence level, matching how
					// SetLevelUpInfo shows the current level.
					tlevel2 += _creatureData.level;
					_changeLevelValueLabel.text = Util.Text.StringFormat(tlevel2.ToString(), "/", _maxLevel.ToString());
					_changeHpValueLabel.text = Util.Text.StringFormat(_changeHpValueLabel.text, thp.ToString());
					_changeAttackValueLabel.text = Util.Text.StringFormat(_changeAttackValueLabel.text, tattack.ToString());
					_changeDefenseValueLabel.text = Util.Text.StringFormat(_changeDefenseValueLabel.text, tdef.ToString());

					break;
				}
			}

			// In the transcendence view this includes the extra exp from identical feeders, which
			// TranscendenceView keeps as _gainExp.
			return gainExp + gainExtraExp;
		}
	}
}

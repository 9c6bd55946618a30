/*
 * Runs a screen that either mixes two creatures into a new one or reinforces a base creature by
 * consuming a feeder. Which widgets are used depends on ViewType. OpenViewByCreatureData sets the
 * base creature, tells the attached creature inventory which creatures to hide, and registers
 * SelectFeeder as the click handler for inventory portraits. SelectFeeder records a single feeder
 * and updates the preview, the success-rate text and the gold cost. ConfirmButton checks the
 * choice and the gold, then StartMix or StartReinforce leads through a confirmation popup to a
 * server request. Each response handler stores the reply in _resultMsg and plays a direction
 * popup; half a second later ResultMix or ResultReinforce applies the reply to user storage and
 * redraws.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public class MixAndReinforceView : ContentsViewBase
	{
		/// <summary>
		/// Chooses between the Mix and Reinforce behaviour in almost every method.
		/// OpenViewByCreatureData assigns it before opening the view.
		/// </summary>
		private ViewType _viewType;

		private IconPortrait _basePortrait;
		/// <summary>
		/// The creature being mixed or reinforced. ResetSimpleInfo clears it, and ResultMix and
		/// ResultReinforce read it after the server replies.
		/// </summary>
		private CreatureData _baseCreatureData;
		public CreatureData baseCreatureData { get { return _baseCreatureData; } }
		/// <summary>
		/// Attached inventory panel, created again on each OpenView; it owns the hide list, the
		/// selectedIds set and the portrait click callback.
		/// </summary>
		private CreatureInventory _inventory;

		private UILabel _needGold;
		private UIButton _confirmButton;

		private UILabel _topInfoLabel;
		private UILabel _bottomInfoLabel;
		private UILabel _rewardLabel;
		private UILabel _infoLabel;

		// mix variable
		private UISprite _rewardStone;
		private IconPortrait _rewardPortrait;

		private GameObject _creatureValues;
		private UILabel _level;
		private UILabel _cost;
		private UILabel _hp;
		private UILabel _attack;
		private UILabel _defence;
		private UILabel _changeLevel;
		private UILabel _changeCost;
		private UILabel _changeHp;
		private UILabel _changeAttack;
		private UILabel _changeDefence;

		/// <summary>
		/// Gold cost worked out by UpdateNeedGold. ConfirmButton compares it with the user's gold,
		/// and the confirmation popup shows it.
		/// </summary>
		private int _needGoldAmount = 0;
		/// <summary>
		/// Server reply held between a response handler and its delayed Result method; it is set
		/// back to null once applied, so a second delayed call does nothing.
		/// </summary>
		private creatures.Response _resultMsg;

		// reinforce variable
		private IconPortrait _sacrificePortrait;
		private CreatureData _sacrificePortrait_Data;

		/// <summary>
		/// True when the base creature's current upgrade step needs a specific material creature,
		/// so the B layout (feeder plus material) is used instead of the A layout (feeder only).
		/// </summary>
		bool _checkReinforceUpgradeMat = false;

		private IconPortrait _sacrificePortrait_A;
		private CreatureData _sacrificeCreature_A_Data;
		/// <summary>
		/// Exposes the Mix feeder field, not the A or B reinforce slots.
		/// </summary>
		public CreatureData sacrificeCreature_Data
		{
			get { return _sacrificePortrait_Data; }
			set { _sacrificePortrait_Data = value; }
		}
		public CreatureData sacrificeCreature_A_Data
		{
			get { return _sacrificeCreature_A_Data; }
			set { _sacrificeCreature_A_Data = value; }
		}
		
		private UILabel _successProbabilityLabel_A;
		private UILabel _infoLabelA;

		private IconPortrait _sacrificePortrait_B_0;
		private CreatureData _sacrificeCreature_B_0_Data;
		public CreatureData sacrificeCreature_B_0_Data
		{
			get { return _sacrificeCreature_B_0_Data; }
			set { _sacrificeCreature_B_0_Data = value; }
		}
		private IconPortrait _sacrificePortrait_B_1;
		private CreatureData _sacrificeCreature_B_1_Data;
		public CreatureData sacrificeCreature_B_1_Data
		{
			get { return _sacrificeCreature_B_1_Data; }
			set { _sacrificeCreature_B_1_Data = value; }
		}
		private UILabel _successProbabilityLabel_B;
		private UILabel _infoLabelB;

		/// <summary>
		/// Root objects of the two reinforce layouts. OpenViewByCreatureData and ResultReinforce
		/// keep exactly one of them active, following _checkReinforceUpgradeMat.
		/// </summary>
		GameObject _A_Object;
		GameObject _B_Object;

		/// <summary>
		/// First inventory creature found whose table index matches the required upgrade material
		/// and which is not in any of the user's decks; it stays null when no material is needed or
		/// none is owned.
		/// </summary>
		CreatureData _my_creature_material_data;

		/// <summary>
		/// Creature id of the selected feeder, or -1 when nothing is selected. SelectFeeder treats
		/// only positive ids as a previous selection.
		/// </summary>
		private int _selectIconPortraitId = -1;
		private GameObject _noDataGObject;

		/// <summary>
		/// Creature passed to ReMixCreature, kept until ResponseReMixCreature removes it from
		/// storage.
		/// </summary>
		private CreatureData _remixData = null;

		/// <summary>
		/// Looks up widgets and creates a portrait prefab under each slot transform. Only the
		/// branch matching _viewType at that moment runs; when the field still has its default
		/// value 0, which is neither Mix (1) nor Reinforce (2), only the shared widgets are
		/// created.
		/// </summary>
		public override void OnInitialize ()
		{
			Transform trm = GetPart<Transform>(Parts.BasePortrait);
			_basePortrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", trm).GetComponent<IconPortrait>();
			_needGold = GetPart<UILabel>(Parts.NeedGold);
			_confirmButton = GetPart<UIButton>(Parts.DoneButton);
			// One handler serves both modes; ConfirmButton branches on _viewType itself.
			EventDelegate.Add(_confirmButton.onClick, ConfirmButton);

			_topInfoLabel = GetPart<UILabel>(Parts.TopInfoLabel);
			_bottomInfoLabel = GetPart<UILabel>(Parts.BottomInfoLabel);
			_rewardLabel = GetPart<UILabel>(Parts.RewardLabel);

			if (_viewType == ViewType.Mix)
			{
				// Initial creation
				_rewardStone = GetPart<UISprite>(Parts.RewardStone);

				_infoLabel = GetPart<UILabel>(Parts.InfoLabel);

				trm = GetPart<Transform>(Parts.SacrificePortrait);
				_sacrificePortrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", trm).GetComponent<IconPortrait>();
				// Slot portraits start hidden and are only shown once a creature is assigned to
				// them.
				_sacrificePortrait.gameObject.SetActive(false);
			}
			else if (_viewType == ViewType.Reinforce)
			{
				_A_Object = GetPart<GameObject>(Parts.Rainforce_A);
				_A_Object.SetActive(false);
				_B_Object = GetPart<GameObject>(Parts.Rainforce_B);
				_B_Object.SetActive(false);

				// Child index positions inside the B layout: 0 and 1 are the feeder and material
				// slots, 2 is the info label, 3 is the success label. In the A layout, 0 is the
				// slot, 1 the success label and 2 the info label.
				trm = UI.GetUIChildList<Transform>(_B_Object)[0];
				_sacrificePortrait_B_0 = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", trm).GetComponent<IconPortrait>();
				_sacrificePortrait_B_0.gameObject.SetActive(false);

				trm = UI.GetUIChildList<Transform>(_B_Object)[1];
				_sacrificePortrait_B_1 = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", trm).GetComponent<IconPortrait>();
				_sacrificePortrait_B_1.gameObject.SetActive(false);

				_infoLabelB = UI.GetUIChildList<UILabel>(_B_Object)[2];
				_successProbabilityLabel_B = UI.GetUIChildList<UILabel>(_B_Object)[3];

				trm = UI.GetUIChildList<Transform>(_A_Object)[0];
				_sacrificePortrait_A = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", trm).GetComponent<IconPortrait>();
				_sacrificePortrait_A.gameObject.SetActive(false);

				_infoLabelA = UI.GetUIChildList<UILabel>(_A_Object)[2];
				_successProbabilityLabel_A = UI.GetUIChildList<UILabel>(_A_Object)[1];

				trm = GetPart<Transform>(Parts.RewardPortrait);
				_rewardPortrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", trm).GetComponent<IconPortrait>();
				_rewardPortrait.gameObject.SetActive(false);

				// Starting text for both success labels: base rate, then the extra bonus in
				// brackets, each with NGUI colour tags.
				_successProbabilityLabel_A.text = "[b4ddff]0% [71f348](+0%)";
				_successProbabilityLabel_B.text = "[b4ddff]0% [71f348](+0%)";

				_creatureValues = GetPart<GameObject>(Parts.CreatureValues);
				// Each CreatureValueParts value is used directly as an index into the child label
				// list, so the list needs at least 16 entries to reach ChangeDefence at index 15.
				_level = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.Level];
				_cost = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.Cost];
				_hp = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.Hp];
				_attack = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.Attack];
				_defence = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.Defence];
				_changeLevel = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.ChangeLevel];
				_changeCost = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.ChangeCost];
				_changeHp = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.ChangeHp];
				_changeAttack = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.ChangeAttack];
				_changeDefence = UI.GetUIChildList<UILabel>(_creatureValues)[(int)CreatureValueParts.ChangeDefence];
			}

			_noDataGObject = GetPart<GameObject>(Parts.NoData);
			_noDataGObject.SetActive(false);
		}

		/// <summary>
		/// Opens the view for one base creature. It sets the mode, creates the inventory through
		/// OpenView, clears the previous selection, then builds the hide list and, in Reinforce
		/// mode, the material slot and the stat table. _viewType has to be set before
		/// ResetSimpleInfo, because that method branches on it.
		/// </summary>
		public void OpenViewByCreatureData(CreatureData data, ViewType viewType)
		{
			_viewType = viewType;
			OpenView();

			ResetSimpleInfo();
			_baseCreatureData = data;
			_basePortrait.SetPortrait(_baseCreatureData);

			List<int> _hides = null;

			switch (_viewType)
			{
			case ViewType.Mix:
				// Mix hides many more categories than Reinforce, including creatures that are not
				// at max level or max reinforcement, creatures of a different rarity, and locked
				// ones; only compatible feeders remain clickable.
				_hides = _inventory.GetHideCreatureIds(data.creatureId, InvenHideType.Upgrade, InvenHideType.Equipped, InvenHideType.NotMaxLevel, InvenHideType.NotMaxReinforce,
									InvenHideType.DifferentRarity, InvenHideType.MaterialCreature, InvenHideType.Lock);
				break;

			case ViewType.Reinforce:
				_my_creature_material_data = null;

				// A result of -1 means the next upgrade step needs no special material; any other
				// value is the table index of the creature that must be consumed alongside the
				// feeder.
				var materialNo = TableFomulaReference.GetUpgradeMaterialNo(_baseCreatureData.upgradePlus);
				if (materialNo != -1)
				{
					_checkReinforceUpgradeMat = true;

					_A_Object.SetActive(false);
					_B_Object.SetActive(true);

					// 지금 현재 크리쳐의 재료 마스터 정보를 가지고 있나??
					foreach (var crea in GSingleton<StorageUser>.instance.invenCreatures.Values)
					{
						// Creatures in any deck are skipped, so a material is never taken from a
						// formation.
						if (crea.tableIndex == materialNo && !FormationDeck.IsInMyDecks(crea.creatureId))
						{
							_my_creature_material_data =  crea;
							break;
						}
					}

					// 있다면. 굴려야지~~
					if (_my_creature_material_data != null)
					{
						//_b
						_sacrificePortrait_B_1.ResetSlot();
						_sacrificePortrait_B_1.SetPortrait(_my_creature_material_data);
						_sacrificePortrait_B_1.gameObject.SetActive(true);
						
						// _my_creature_material_data가 제거대상에 포함되어 선택되면 뺀다.
						var materialPortrait = _inventory.GetPortraitByCreatureId(_my_creature_material_data.creatureId);
						// If the material's portrait is loaded it is marked through the portrait;
						// otherwise only its id goes into selectedIds, so it still counts as
						// selected.
						if (materialPortrait != null)
						{
							materialPortrait.SelectSlot();
						}
						else
						{
							_inventory.selectedIds.Add(_my_creature_material_data.creatureId);
						}
					}
					// 아니.. 못찾았어!! 꺄아악
					else
					{
						_sacrificePortrait_B_1.ResetSlot();
						_sacrificePortrait_B_1.SetPortraitFromTableIndex(materialNo);
						_sacrificePortrait_B_1.gameObject.SetActive(true);
						// With no owned material, slot B_1 shows the required creature from table
						// data in a disabled state. DecideReinforce later refuses to send the
						// request.
						_sacrificePortrait_B_1.EnablePortrait(false);
					}
				}
				else 
				{
					_A_Object.SetActive(true);
					_B_Object.SetActive(false);

					_checkReinforceUpgradeMat = false;
				}

				if (_my_creature_material_data != null)
				{
					// Passes the reserved material to the inventory so it is not offered as an
					// ordinary feeder.
					_inventory.SetHideMatId(_my_creature_material_data.creatureId);
				}

				_hides = _inventory.GetHideCreatureIds(data.creatureId, InvenHideType.Upgrade, 
																		InvenHideType.Equipped,
																		InvenHideType.Lock);
			
				int level = _baseCreatureData.level;
				int maxLevel = TableCreature.GetMaxLevel(_baseCreatureData.tableIndex);
				// Current and preview columns start out the same; the preview bonus columns show a
				// dash until a feeder is chosen.
				_level.text = Util.Text.StringFormat(level.ToString(), "/", maxLevel.ToString());
				_cost.text = TableCreature.GetCost(_baseCreatureData.tableIndex).ToString();
				_hp.text = TableCreature.GetCreatureHP(_baseCreatureData).ToString();
				_attack.text = TableCreature.GetCreatureAttack(_baseCreatureData).ToString();
				_defence.text = TableCreature.GetCreatureDef(_baseCreatureData).ToString();


				_changeLevel.text = Util.Text.StringFormat(level.ToString(), "/", maxLevel.ToString());
				_changeCost.text = TableCreature.GetCost(_baseCreatureData.tableIndex).ToString();
				_changeHp.text = "[ffffff]-";
				_changeAttack.text = "[ffffff]-";
				_changeDefence.text = "[ffffff]-";

				// Adds the bonus already gained. It is the per-step upgrade value, cast to int,
				// multiplied by upgradePlus: for example, an HP step of 40 at upgradePlus 3
				// appends "(+120)".
				if (0 < _baseCreatureData.upgradePlus)
				{
					_hp.text = Util.Text.StringFormat(_hp.text, "[bbae94](+", ((int)TableCreature.GetUpgradeHp(_baseCreatureData.tableIndex) * _baseCreatureData.upgradePlus).ToString(), ")");
					_attack.text = Util.Text.StringFormat(_attack.text, "[bbae94](+", ((int)TableCreature.GetUpgradeAtk(_baseCreatureData.tableIndex) * _baseCreatureData.upgradePlus).ToString(), ")");
					_defence.text = Util.Text.StringFormat(_defence.text, "[bbae94](+", ((int)TableCreature.GetUpgradeDef(_baseCreatureData.tableIndex) * _baseCreatureData.upgradePlus).ToString(), ")");
				}

				break;

			default:
				break;
			}

			// Applies the hide list, redraws and scrolls the inventory, then routes portrait
			// clicks to SelectFeeder.
			_inventory.SetInvenType(true, _hides.ToArray());
			_inventory.RefreshAllDeckWithCheckState();
			_inventory.ResetPosition();
			_inventory.SetPortraitFunc(SelectFeeder);

			// Repeats the material marking made in the Reinforce branch, this time after
			// SetInvenType and the refresh have reconfigured the inventory.
			if (_my_creature_material_data != null)
			{
				// 실제 인벤토리에 선택됨 Flag를 강제 셋
				var materialPortrait = _inventory.GetPortraitByCreatureId(_my_creature_material_data.creatureId);
				if (materialPortrait != null)
				{
					materialPortrait.SelectSlot();
				}
				else
				{
					_inventory.selectedIds.Add(_my_creature_material_data.creatureId);
				}
			}


			// Shows the empty-state object when the inventory has no entries to list.
			if (_inventory.invenIds.Count == 0)
			{
				_noDataGObject.SetActive(true);
			}
			else
			{
				_noDataGObject.SetActive(false);
			}
		}

        public override void OpenView()
        {
            base.OpenView();

            // A new inventory is attached on every open, so all inventory state depends on this
            // call having run before the rest of OpenViewByCreatureData.
            _inventory = (CreatureInventory)AddAttachUI(AttachUINo.CreatureInventory, GetPart<Transform>(Parts.InventoryPos));
			_inventory.RefreshAllDeckWithCheckState();
            _inventory.ResetPosition();
        }

        public override void CloseView()
        {
            base.CloseView();

			ResetSimpleInfo();
			
        }

		/// <summary>
		/// Clears the base portrait, the gold label and the slots of the current mode, using the
		/// same layout flag so only the active reinforce layout is reset. The Mix reward stone goes
		/// back to the rarity-1 icon.
		/// </summary>
		public void ResetSimpleInfo()
		{
			_basePortrait.ResetSlot();
			_baseCreatureData = null;

			UpdateNeedGoldWithButtonState(0);

			if (_viewType == ViewType.Reinforce)
			{
				if (_checkReinforceUpgradeMat)
				{
					_sacrificePortrait_B_0.ResetSlot();
					_sacrificePortrait_B_0.gameObject.SetActive(false);
					_sacrificeCreature_B_0_Data = null;

					_sacrificePortrait_B_1.ResetSlot();
					_sacrificePortrait_B_1.gameObject.SetActive(false);
					_sacrificeCreature_B_1_Data = null;
				}
				else
				{
					_sacrificePortrait_A.ResetSlot();
					_sacrificePortrait_A.gameObject.SetActive(false);
					_sacrificeCreature_A_Data = null;
				}

				_rewardPortrait.ResetSlot();
				_rewardPortrait.gameObject.SetActive(false);

				if (_checkReinforceUpgradeMat) _successProbabilityLabel_B.text = "[b4ddff]0% [71f348](+0%)";
				else _successProbabilityLabel_A.text = "[b4ddff]0% [71f348](+0%)";
			}
			else if (_viewType == ViewType.Mix)
			{
				_sacrificePortrait.ResetSlot();
				_sacrificePortrait.gameObject.SetActive(false);
				_sacrificePortrait_Data = null;

				_rewardStone.spriteName = TableCreatureMix.GetCreatureStoneIconName(1);
			}
		}

		/// <summary>
		/// Click handler for inventory portraits. Clicking a new creature makes it the single
		/// feeder, replacing any earlier one. Clicking the current feeder again deselects it and
		/// resets the slots, cost and preview. After a selection, Reinforce mode previews the next
		/// upgrade step and its success rate; Mix mode shows the stone for the base rarity.
		/// </summary>
		void SelectFeeder()
		{
			if (null == PortraitBase.current)
			{
				return;
			}

			// 보유개체수 이상으로 진화를 시도하거나, 릭루팅이 되는 넘을 눌렀다면 바로 리턴
			if (PortraitBase.current.state >= PortraitState.Upgrade )
			{
				return;
			}

			// Looked up before the positive-id check; with -1 there is no previous feeder to
			// restore.
			var beforeFeeder = _inventory.GetPortraitByCreatureId(_selectIconPortraitId);
			if (0 < _selectIconPortraitId)
			{
				// 이전에 선택한 대상이 있으면 원상 복귀시킨다.
				if(null != beforeFeeder)
				{
					beforeFeeder.SelectSlot(false);
					// Clearing the whole set also removes a material id added to it earlier.
					_inventory.selectedIds.Clear();
				}

				// 이전 선택한 대상과 현재 선택한 대상이 같다면. minus를 해준다!
				if (_selectIconPortraitId == PortraitBase.current.creatureId)
				{
					UpdateNeedGoldWithButtonState(0);
					// 비용 오브젝트 리셋
					_selectIconPortraitId = -1;

					if (_viewType == ViewType.Reinforce)
					{
						if (_checkReinforceUpgradeMat)
						{
							_sacrificePortrait_B_0.ResetSlot();
							_sacrificePortrait_B_0.gameObject.SetActive(false);
							_sacrificeCreature_B_0_Data = null;
						}
						else
						{
							_sacrificePortrait_A.ResetSlot();
							_sacrificePortrait_A.gameObject.SetActive(false);
							_sacrificeCreature_A_Data = null;
						}

						_rewardPortrait.ResetSlot();
						_rewardPortrait.gameObject.SetActive(false);

						if (_checkReinforceUpgradeMat) _successProbabilityLabel_B.text = "[b4ddff]0% [71f348](+0%)";
						else _successProbabilityLabel_A.text = "[b4ddff]0% [71f348](+0%)";

						_changeHp.text = "[ffffff]-";
						_changeAttack.text = "[ffffff]-";
						_changeDefence.text = "[ffffff]-";
					}
					else if (_viewType == ViewType.Mix)
					{
						_sacrificePortrait.ResetSlot();
						_sacrificePortrait.gameObject.SetActive(false);
						_sacrificePortrait_Data = null;

						_rewardStone.spriteName = TableCreatureMix.GetCreatureStoneIconName(1);
					}

					return;
				}
			}

			// Feeder data comes from user storage by the clicked portrait's creature id, so the id
			// must exist there.
			CreatureData newFeeder = GSingleton<StorageUser>.instance.invenCreatures[PortraitBase.current.creatureId];

			// 본인 혹은, 결과값을 보여주는 곳 (A계, B계에 상관없이 결과 포트레잇은 하나다.) 공용
			CreatureData _sacrificePortraitData = null;
			IconPortrait _sacrificePortraitBaseLink = null;

			if (_viewType == ViewType.Reinforce)
			{
				if (_checkReinforceUpgradeMat)
				{
					_sacrificeCreature_B_0_Data = newFeeder;
					_sacrificePortrait_B_0.SetPortrait(_sacrificeCreature_B_0_Data);
					_sacrificePortrait_B_0.gameObject.SetActive(true);
				}
				else
				{
					_sacrificeCreature_A_Data = newFeeder;
					_sacrificePortrait_A.SetPortrait(_sacrificeCreature_A_Data);
					_sacrificePortrait_A.gameObject.SetActive(true);
				}

				if (_checkReinforceUpgradeMat)
				{
					_sacrificePortraitData = _sacrificeCreature_B_0_Data;
					_sacrificePortraitBaseLink = _sacrificePortrait_B_0;
				}
				else 
				{
					_sacrificePortraitData = _sacrificeCreature_A_Data;
					_sacrificePortraitBaseLink = _sacrificePortrait_A;
				}
			}
			else 
			{
				_sacrificePortrait_Data = newFeeder;
				_sacrificePortrait.SetPortrait(_sacrificeCreature_A_Data);
				_sacrificePortrait.gameObject.SetActive(true);

				_sacrificePortraitData = _sacrificePortrait_Data;
				_sacrificePortraitBaseLink = _sacrificePortrait;
			}

			// Whatever slot was chosen above, the feeder is written to it again here, so the shown
			// slot always ends up holding newFeeder.
			_sacrificePortraitData = newFeeder;
			_sacrificePortraitBaseLink.SetPortrait(_sacrificePortraitData);
			_sacrificePortraitBaseLink.gameObject.SetActive(true);

			_selectIconPortraitId = PortraitBase.current.creatureId;

			// 선택한 대상의 SortId
			beforeFeeder = PortraitBase.current;

			_inventory.selectedIds.Clear();
			_inventory.selectedIds.Add( _selectIconPortraitId );
			beforeFeeder.SelectSlot();

			// Cost is recalculated only once a feeder exists; until then the label stays at 0.
			UpdateNeedGold();

			if (_viewType == ViewType.Reinforce) 
			{
				// Clones the base creature and raises upgradePlus by one to show the next step
				// without changing the real data: an HP step of 40 at upgradePlus 3 previews
				// "(+160)".
				var tmpVirtualChangedCreatureData = _baseCreatureData.Clone();
				tmpVirtualChangedCreatureData.upgradePlus ++;

				_changeHp.text = Util.Text.StringFormat("[78F30C](+", ((int)TableCreature.GetUpgradeHp(tmpVirtualChangedCreatureData.tableIndex) * tmpVirtualChangedCreatureData.upgradePlus).ToString(), ")");
				_changeAttack.text = Util.Text.StringFormat("[78F30C](+", ((int)TableCreature.GetUpgradeAtk(tmpVirtualChangedCreatureData.tableIndex) * tmpVirtualChangedCreatureData.upgradePlus).ToString(), ")");
				_changeDefence.text = Util.Text.StringFormat("[78F30C](+", ((int)TableCreature.GetUpgradeDef(tmpVirtualChangedCreatureData.tableIndex) * tmpVirtualChangedCreatureData.upgradePlus).ToString(), ")");

				int successRate = 0;

				// When the feeder has no correction rate, the rate comes from the upgrade table,
				// keyed by base rarity and feeder rarity minus one, divided by 100 and multiplied
				// by the step multiplier. The division is integer division, so 5000 gives 50 and
				// 150 gives 1. A non-zero correction rate replaces that result after its own
				// division by 100.
				if (TableCreature.GetUpgradeCorrectionRate(_sacrificePortraitData.tableIndex) == 0)
				{
					successRate = ((TableCreatureUpgrade.GetUpgradeRateByOrder(TableCreature.GetRarity(_baseCreatureData.tableIndex), TableCreature.GetRarity(_sacrificePortraitData.tableIndex) - 1) / 100) * TableFomulaReference.GetUpgradeMulti(_baseCreatureData.upgradePlus));
				}
				else
				{
					successRate = TableCreature.GetUpgradeCorrectionRate(_sacrificePortraitData.tableIndex) / 100;
				}

				// The bonus is the creature's stored reinforce bonus divided by 100, plus the
				// floored ratio of the first guild convenience ability of the EnforceRateRatio
				// type; the loop stops at that first match.
				int guildEvolutionRatio = (_baseCreatureData.reinforceBonusPercent > 0) ? _baseCreatureData.reinforceBonusPercent / 100 : 0;
				if( 0 < GSingleton<StorageUser>.instance.guildId ) {
					List<int> abilityKeyList = new List<int>(GSingleton<StorageUser>.instance.guildData.guildAbilityList.Keys);
					for( int i = 0, count = abilityKeyList.Count; i < count; ++i ) {
						int abilityNo = abilityKeyList[i];
						if( TableGuildAbility.GetAbilityType(abilityNo) == GuildAbilityType.ConvenienceAbility &&
							TableGuildAssistAbility.GetSkillSecondaryType(TableGuildAbility.GetGuildAbilityIndex(abilityNo)) == SubAbilityType.EnforceRateRatio ) {
								guildEvolutionRatio += Mathf.FloorToInt(Util.GameContents.GetGuildAssistAbilityRatio(TableGuildAbility.GetGuildAbilityIndex(abilityNo), GSingleton<StorageUser>.instance.guildData.guildAbilityList[abilityNo]));
								break;
							}
					}
				}


				// 강화가 재료가 필요없는 단계인 경우엔 만약 같은종류가 선택되었다면 성공률을 100으로 바꾸어 준다.
				if (_baseCreatureData.tableIndex == _sacrificePortraitData.tableIndex)
				{
					successRate = 100;
				}

				if (_checkReinforceUpgradeMat) _successProbabilityLabel_B.text = Util.Text.StringFormat("[b4ddff]", successRate.ToString(), "% [71f348](+", guildEvolutionRatio.ToString(), "%)");
				else _successProbabilityLabel_A.text = Util.Text.StringFormat("[b4ddff]", successRate.ToString(), "% [71f348](+", guildEvolutionRatio.ToString(), "%)");

				_rewardPortrait.SetPortrait(tmpVirtualChangedCreatureData);
				_rewardPortrait.gameObject.SetActive(true);
			} 
			else if (_viewType == ViewType.Mix) 
			{
				_rewardStone.spriteName = TableCreatureMix.GetCreatureStoneIconName(TableCreature.GetRarity(_baseCreatureData.tableIndex));
			}
		}

		/// <summary>
		/// Works out the gold cost of the current action and refreshes the label. Mix uses the shop
		/// cost of the rarity's result rate, reduced by the first guild MixCostReduceRatio ability.
		/// Reinforce reads the cost by rarity and current upgradePlus.
		/// </summary>
		private void UpdateNeedGold()
		{
			_needGoldAmount = 0;

			switch (_viewType)
			{
			case ViewType.Mix:
				_needGoldAmount = TableShop.GetBuyCostAmount(TableCreatureMix.GetResultRate(TableCreature.GetRarity(_baseCreatureData.tableIndex)));

				// 길드 어시스트 효과
				if( 0 < GSingleton<StorageUser>.instance.guildId ) {
					List<int> abilityKeyList = new List<int>(GSingleton<StorageUser>.instance.guildData.guildAbilityList.Keys);
					for( int i = 0, count = abilityKeyList.Count; i < count; ++i ) {
						int abilityNo = abilityKeyList[i];
						if( TableGuildAbility.GetAbilityType(abilityNo) == GuildAbilityType.ConvenienceAbility &&
							TableGuildAssistAbility.GetSkillSecondaryType(TableGuildAbility.GetGuildAbilityIndex(abilityNo)) == SubAbilityType.MixCostReduceRatio ) {
							// The ratio is a percentage: a cost of 10000 with a ratio of 15 loses
							// floor(1500), leaving 8500.
							_needGoldAmount = _needGoldAmount - Mathf.FloorToInt(_needGoldAmount * ( Util.GameContents.GetGuildAssistAbilityRatio(TableGuildAbility.GetGuildAbilityIndex(abilityNo), GSingleton<StorageUser>.instance.guildData.guildAbilityList[abilityNo]) * 0.01f ));
							break;
						}
					}
				}

				break;

			case ViewType.Reinforce:
				_needGoldAmount = TableCreatureUpgrade.GetUpgradeCostGoldByOrder(TableCreature.GetRarity(_baseCreatureData.tableIndex), _baseCreatureData.upgradePlus);
				break;
			}
			UpdateNeedGoldWithButtonState(_needGoldAmount);
		}

		/// <summary>
		/// Shows the amount with thousand separators and colours it red when it is above the user's
		/// gold, white otherwise.
		/// </summary>
		private void UpdateNeedGoldWithButtonState(int gold)
		{
			_needGold.text = UI.AddThousandComma(gold);

			if (gold > GSingleton<StorageUser>.instance.gold) {
				_needGold.color = Color.red;
			}
			else {
				_needGold.color = Color.white;
			}
		}

		/// <summary>
		/// Checks in a fixed order: the feeder slot for the current layout is filled, then the gold
		/// is enough, and only then starts the action. Each failure opens a caution popup and
		/// stops.
		/// </summary>
		void ConfirmButton()
		{
			// 재료 지정이 안된 상태.
			if (_viewType == ViewType.Reinforce)
			{
				if (_checkReinforceUpgradeMat)
				{
					if (_sacrificeCreature_B_0_Data == null)
					{
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotSelectMaterial", false);
						return;
					}
				}
				else
				{
					if (_sacrificeCreature_A_Data == null)
					{
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotSelectMaterial", false);
						return;
					}
				}
			}
			else
			{
				if (_sacrificePortrait_Data == null)
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotSelectMaterial", false);
					return;
				}
			}

			// 돈이 부족할 때 상점 열기.
			if (_needGoldAmount > GSingleton<StorageUser>.instance.gold)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
				// Confirming the not-enough-gold popup opens the gold shop instead of going on
				// with the action.
				GlobalSystemPopup.SetConfirmationFunc(OpenGoldShopPopup);
				return;
			}

			if (_viewType == ViewType.Mix)
			{
				StartMix();
			}
			else if (_viewType == ViewType.Reinforce)
			{
				StartReinforce();
			}
		}
		private void OpenGoldShopPopup()
		{
			ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
			popup.OpenPopup(ShopCategory.GoldShop, true);
			// When the shop closes, the cost is recalculated so the label colour reflects any gold
			// bought.
			popup.SetCloseAfterFunc(UpdateNeedGold);
		}

		private void StartMix()
		{
			// The confirmation popup is shown only once the Mix tutorial is complete; during the
			// tutorial the mix is sent right away.
			if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureMix))
			{
				CheckConfirmPopup("Title_CreatureMix", "Cont_CreatureMix1");
			}
			else
			{
				DecideMix();
			}
		}
		
		private void StartReinforce()
		{
			if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureReinforce))
			{
				CheckConfirmPopup("Title_CreatureUpgrade", "Cont_CreatureUpgrade1");
			}
			else
			{
				DecideReinforce();
			}
		}

		/// <summary>
		/// Builds the shared confirmation popup with the cost and portraits; its confirm button
		/// calls DecideReinforce or DecideMix. Reinforce shows only the feeder, at position 0; Mix
		/// shows the base at 0 and the feeder at 1.
		/// </summary>
		private void CheckConfirmPopup(string title, string topMsg)
		{
			string costMsg = Util.Localize.GetLocalizeText("ConsumptionCostGold", _needGoldAmount);

			PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitLargePopup);
			popup.OpenPopup();
			popup.SetPopupLabel(title, topMsg, string.Empty);
			popup.SetCostValue(_needGoldAmount, ItemType.Gold);

			if (_viewType == ViewType.Reinforce)
			{
				popup.SetConfirmationFunc(DecideReinforce);
				popup.SetPortraitFromMyCreature(_selectIconPortraitId, 0);
				popup.RefreshPortrait(1);
			}
			else if (_viewType == ViewType.Mix)
			{
				popup.SetConfirmationFunc(DecideMix);
				popup.SetPortraitFromMyCreature(_baseCreatureData.creatureId, 0);
				popup.SetPortraitFromMyCreature(_selectIconPortraitId, 1);
				popup.RefreshPortrait(2);
			}
		}

		/// <summary>
		/// Returns true when the needed gold minus the user's gold is zero or less, meaning the
		/// user can pay.
		/// </summary>
		private bool PrecheckAblePayment()
		{
			long remain = _needGoldAmount - GSingleton<StorageUser>.instance.gold;

			if (remain > 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Picks the feeder for the current layout, refuses the mix if either creature is locked,
		/// then asks PurchaseManager to buy the mix. A false result opens the charge shop.
		/// </summary>
		private void DecideMix()
		{
			// 크리쳐 LOCK!
			CreatureData tmpSelectCreatureData = null;

			if (_viewType == ViewType.Reinforce)
			{
				if (_checkReinforceUpgradeMat)
				{
					tmpSelectCreatureData = _sacrificeCreature_B_0_Data;
				}
				else
				{
					tmpSelectCreatureData = _sacrificeCreature_A_Data;
				}
			}
			else
			{
				tmpSelectCreatureData =	_sacrificePortrait_Data;
			}

			if (_baseCreatureData.isLock || tmpSelectCreatureData.isLock)
			{
				InstancePopup.OpenAndSetPopup("LockCreature_Plural");
				return;
			}

			int resultRate = TableCreatureMix.GetResultRate(TableCreature.GetRarity(_baseCreatureData.tableIndex));
			if (MonoSingleton<TutorialHandler>.instance.isRunTutorial)
			{
				// While a tutorial runs, the result rate comes from the tutorial mix entry instead
				// of the base rarity.
				resultRate = TableCreatureMix.GetResultRate(TableInitData.GetTutorialMixNo(1));
			}

			if (GSingleton<PurchaseManager>.instance.MixCreature(resultRate, _baseCreatureData.creatureId, tmpSelectCreatureData.creatureId, ResponseMixCreature) == false)
			{
				ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
				popup.OpenPopup(ShopCategory.Charge, true);
			}
		}

		/// <summary>
		/// Reinforce checks only the feeder's lock, not the base creature's. It also refuses when
		/// the step needs a material and none was found, then sends the base, feeder and optional
		/// material ids to the server.
		/// </summary>
		private void DecideReinforce()
		{
			// 크리쳐 LOCK!
			CreatureData tmpSelectCreatureData = null;

			if (_viewType == ViewType.Reinforce)
			{
				if (_checkReinforceUpgradeMat)
				{
					tmpSelectCreatureData = _sacrificeCreature_B_0_Data;
				}
				else
				{
					tmpSelectCreatureData = _sacrificeCreature_A_Data;
				}
			}
			else
			{
				tmpSelectCreatureData =	_sacrificePortrait_Data;
			}

			if (tmpSelectCreatureData.isLock)
			{
				InstancePopup.OpenAndSetPopup("LockCreature_Single");
				return;
			}

			// _my_creature_material_data 이것을 체크해서 
			// 재료가 있는 몬스터인데 현재 데이터가 비어있다면 강화를 시도하면 안된다.
			if (TableFomulaReference.GetUpgradeMaterialNo(_baseCreatureData.upgradePlus) != -1 &&
			    _my_creature_material_data == null)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughMaterial", false);
				return;
			}

			creatures.Request param = new creatures.Request();
			param.creature_id = _baseCreatureData.creatureId;
			// The feeder id is taken from the click state, not from the slot data.
			param.feed_id = _selectIconPortraitId;

			if (_my_creature_material_data != null)
			{
				param.special_feed_id = _my_creature_material_data.creatureId;
			}

			SendGameServer(creatures.C2S_Command.UPGRADE_PLUS_CREATURE, param, ResponseReinforceCreature, false);
		}

		/// <summary>
		/// Buys a re-mix of one creature using the re-mix rate for its rarity; tutorial mode
		/// overrides the rate as in DecideMix. The creature is kept in _remixData so the response
		/// can remove it.
		/// </summary>
		public void ReMixCreature(CreatureData _data)
		{
			int tableIndex = TableCreature.GetRarity(_data.tableIndex);
			_remixData = _data;

			int resultRate = TableCreatureMix.GetRemixResultRate(tableIndex);
			if( MonoSingleton<TutorialHandler>.instance.isRunTutorial )
			{
				resultRate = TableCreatureMix.GetResultRate(TableInitData.GetTutorialMixNo(1));
			}

			if( GSingleton<PurchaseManager>.instance.ReMixCreature(resultRate, ResponseReMixCreature, _data) == false )
			{
				ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
				popup.OpenPopup(ShopCategory.Charge, true);
			}
		}

		private void ResponseReMixCreature(creatures.Response msg)
		{
			// The direction popup is shown with the Mix feeder field as the second creature.
			CreatureData _liveCreatureData = _sacrificePortrait_Data;

			// Gem balance is taken from the server value instead of being worked out locally.
			GSingleton<StorageUser>.instance.gem = msg.server_gem;
			_resultMsg = msg;

			MixDirectionPopup refinePopup = (MixDirectionPopup)PopupBase.GetPopup(PopupUINo.MixDirectionPopup);

			// Only the first reward entry is read, both for the popup and for the creature added
			// to storage.
			CreatureData _getCreatureData = new CreatureData(msg.rewards[0].creature);

			refinePopup.OpenDirection(_baseCreatureData, _liveCreatureData, _getCreatureData, msg.is_recipe_creature);

			// All mix material ejection
			if(_remixData != null)
			{
				GSingleton<StorageUser>.instance.creatureSort.Remove(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_remixData.creatureId));
				GSingleton<StorageUser>.instance.invenCreatures.Remove(_remixData.creatureId);
			}
			_remixData = null; 

			GSingleton<StorageUser>.instance.AddCreature(
				_resultMsg.rewards[0].creature.creature_id,
				_resultMsg.rewards[0].creature.creature_data_id,
				_resultMsg.rewards[0].creature.level,
				_resultMsg.rewards[0].creature.exp,
				_resultMsg.rewards[0].creature.skill_level,
				_resultMsg.rewards[0].creature.plus_level,
				_resultMsg.rewards[0].creature.plus_bonus_rate,
				false,
				_resultMsg.rewards[0].creature.transcendence_level,
				_resultMsg.rewards[0].creature.transcendence_exp
				);

			_topUserInfo.RefreshData();

		}
		
		/// <summary>
		/// Marks the Mix tutorial complete on the first mix done during a tutorial, stores the
		/// reply, and plays the mix direction with the base, the feeder and the new creature.
		/// </summary>
		private void ResponseMixCreature(creatures.Response msg)
		{
			if (MonoSingleton<TutorialHandler>.instance.isRunTutorial)
			{
				if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureMix) == false)
				{
					GSingleton<StorageScenario>.instance.CompleteTutorial(TutorialNo.CreatureMix);
				}
			}

			CreatureData tmpSelectCreatureData = null;

			if (_viewType == ViewType.Reinforce)
			{
				if (_checkReinforceUpgradeMat)
				{
					tmpSelectCreatureData = _sacrificeCreature_B_0_Data;
				}
				else
				{
					tmpSelectCreatureData = _sacrificeCreature_A_Data;
				}
			}
			else
			{
				tmpSelectCreatureData =	_sacrificePortrait_Data;
			}

			// 결과 메세지 저장
			_resultMsg = msg;
			//이팩트 팝업
			MixDirectionPopup refinePopup = (MixDirectionPopup)PopupBase.GetPopup(PopupUINo.MixDirectionPopup);

			CreatureData _getCreatureData = new CreatureData(msg.rewards[0].creature);

			refinePopup.OpenDirection(_baseCreatureData, tmpSelectCreatureData, _getCreatureData, msg.is_recipe_creature);

			// Invoke looks up ResultMix by name, so renaming that method stops the delayed update
			// without any compile error.
			this.Invoke("ResultMix", 0.5f);

		}

		/// <summary>
		/// Applies a stored mix reply: removes the base and the feeder from the sorted list and
		/// from the inventory map, adds the reward creature, re-sorts the inventory and sets gold
		/// to the server's value.
		/// </summary>
		private void ResultMix()
		{
			if (_resultMsg == null)
			{
				return;
			}

			// baseCreature Sort&Invent 제거
			GSingleton<StorageUser>.instance.creatureSort.Remove(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_baseCreatureData.creatureId));
			GSingleton<StorageUser>.instance.creatureSort.Remove(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_selectIconPortraitId));

			GSingleton<StorageUser>.instance.invenCreatures.Remove(_baseCreatureData.creatureId);
			GSingleton<StorageUser>.instance.invenCreatures.Remove(_selectIconPortraitId);
			// result Sort&Invent 추가
			GSingleton<StorageUser>.instance.AddCreature(
				_resultMsg.rewards[0].creature.creature_id, 
				_resultMsg.rewards[0].creature.creature_data_id, 
				_resultMsg.rewards[0].creature.level,
				_resultMsg.rewards[0].creature.exp,
				_resultMsg.rewards[0].creature.skill_level,
				_resultMsg.rewards[0].creature.plus_level,
				_resultMsg.rewards[0].creature.plus_bonus_rate,
				false,
				_resultMsg.rewards[0].creature.transcendence_level,
				_resultMsg.rewards[0].creature.transcendence_exp
				);

			_inventory.RefreshAllDeckWithCheckState();
			_inventory.EquipSort();

			GSingleton<StorageUser>.instance.gold = _resultMsg.server_gold;

			_topUserInfo.RefreshData(ItemType.Gold);

			_resultMsg = null;

		}

		/// <summary>
		/// Marks the Reinforce tutorial complete if needed, writes the server's upgrade level and
		/// bonus onto the stored creature, and plays the reinforce direction.
		/// </summary>
		private void ResponseReinforceCreature(creatures.Response msg)
		{
			if (MonoSingleton<TutorialHandler>.instance.isRunTutorial)
			{
				if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureReinforce) == false)
				{
					GSingleton<StorageScenario>.instance.CompleteTutorial(TutorialNo.CreatureReinforce);
				}
			}

			CreatureData tmpSelectCreatureData = null;

			if (_viewType == ViewType.Reinforce)
			{
				if (_checkReinforceUpgradeMat)
				{
					tmpSelectCreatureData = _sacrificeCreature_B_0_Data;
				}
				else
				{
					tmpSelectCreatureData = _sacrificeCreature_A_Data;
				}
			}
			else
			{
				tmpSelectCreatureData =	_sacrificePortrait_Data;
			}

			// 결과 메세지 저장
			_resultMsg = msg;

			// The clone is taken before the stored record is updated below, so the old upgradePlus
			// survives even when that record is the base creature itself.
			CreatureData oldCreatureData = _baseCreatureData.Clone();
			CreatureData newCreatureData = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(msg.upgrade_creature.creature_id);
			newCreatureData.upgradePlus = msg.upgrade_creature.plus_level;
			newCreatureData.reinforceBonusPercent = msg.upgrade_creature.plus_bonus_rate;

			// Success is judged only by whether upgradePlus changed; a failed attempt returns the
			// same level, with the bonus rate passed along to the popup.
			bool reinforceSuccess = oldCreatureData.upgradePlus != newCreatureData.upgradePlus;
			//이팩트 팝업
			ReinforceDirectionPopup refinePopup = (ReinforceDirectionPopup)PopupBase.GetPopup(PopupUINo.ReinforceDirectionPopup);
			refinePopup.OpenDirection(oldCreatureData, tmpSelectCreatureData, newCreatureData, reinforceSuccess, msg.upgrade_creature.plus_bonus_rate);

			// Delayed by name like ResultMix; ResultReinforce must keep this exact name.
			this.Invoke("ResultReinforce", 0.5f);

		}

		/// <summary>
		/// Applies a stored reinforce reply. It sets gold, removes the consumed feeder and material
		/// from storage, redraws the stats, then works out again whether the new upgrade step needs
		/// a material and which layout to show. At the maximum tier for the rarity the view closes.
		/// </summary>
		private void ResultReinforce()
		{
			if (_resultMsg == null)
			{
				return;
			}

			GSingleton<StorageUser>.instance.gold = _resultMsg.server_gold;

			// baseCreature Sort&Invent 제거
			GSingleton<StorageUser>.instance.creatureSort.Remove(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_selectIconPortraitId));

			GSingleton<StorageUser>.instance.invenCreatures.Remove(_selectIconPortraitId);
			_inventory.selectedIds.Clear();

			// 귀찮으니... 그냥 현재 재료도 지워주자 그러고 밑에 아예 다시 그려주기!
			if (_my_creature_material_data != null)
			{
				// 이미 material 있는놈도 범용기에 있으니 테크트리에서 제외 시킨다.
				GSingleton<StorageUser>.instance.creatureSort.Remove(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_my_creature_material_data.creatureId));
				GSingleton<StorageUser>.instance.invenCreatures.Remove(_my_creature_material_data.creatureId);
			}

			_topUserInfo.RefreshData(ItemType.Gold);

			UpdateNeedGoldWithButtonState(0);

			// reset portrait

			_basePortrait.SetPortrait(_baseCreatureData);

			_rewardPortrait.ResetSlot();
			_rewardPortrait.gameObject.SetActive(false);

			if (_checkReinforceUpgradeMat) _successProbabilityLabel_B.text = "[b4ddff]0% [71f348](+0%)";
			else _successProbabilityLabel_A.text = "[b4ddff]0% [71f348](+0%)";

			_resultMsg = null;

			int level = _baseCreatureData.level;
			int maxLevel = TableCreature.GetMaxLevel(_baseCreatureData.tableIndex);

			_level.text = Util.Text.StringFormat(level.ToString(), "/", maxLevel.ToString());
			_cost.text = TableCreature.GetCost(_baseCreatureData.tableIndex).ToString();
			_hp.text = TableCreature.GetCreatureHP(_baseCreatureData).ToString();
			_attack.text = TableCreature.GetCreatureAttack(_baseCreatureData).ToString();
			_defence.text = TableCreature.GetCreatureDef(_baseCreatureData).ToString();

			_changeLevel.text = Util.Text.StringFormat(level.ToString(), "/", maxLevel.ToString());
			_changeCost.text = TableCreature.GetCost(_baseCreatureData.tableIndex).ToString();
			_changeHp.text = "[ffffff]-";
			_changeAttack.text = "[ffffff]-";
			_changeDefence.text = "[ffffff]-";

			if (0 < _baseCreatureData.upgradePlus)
			{
				_hp.text = Util.Text.StringFormat(_hp.text, "[bbae94](+", ((int)TableCreature.GetUpgradeHp(_baseCreatureData.tableIndex) * _baseCreatureData.upgradePlus).ToString(), ")");
				_attack.text = Util.Text.StringFormat(_attack.text, "[bbae94](+", ((int)TableCreature.GetUpgradeAtk(_baseCreatureData.tableIndex) * _baseCreatureData.upgradePlus).ToString(), ")");
				_defence.text = Util.Text.StringFormat(_defence.text, "[bbae94](+", ((int)TableCreature.GetUpgradeDef(_baseCreatureData.tableIndex) * _baseCreatureData.upgradePlus).ToString(), ")");
			}


			// Mix & Reinforce
			if (_viewType == ViewType.Reinforce)
			{
				// Same material search as in OpenViewByCreatureData, now based on the upgradePlus
				// returned by the server.
				int materialNo = TableFomulaReference.GetUpgradeMaterialNo(_baseCreatureData.upgradePlus);
				_my_creature_material_data = null;

				if (materialNo != -1)
				{
					_checkReinforceUpgradeMat = true;

					_A_Object.SetActive(false);
					_B_Object.SetActive(true);

					foreach (var crea in GSingleton<StorageUser>.instance.invenCreatures.Values)
					{
						if (crea.tableIndex == materialNo && !FormationDeck.IsInMyDecks(crea.creatureId))
						{
							_my_creature_material_data =  crea;
							break;
						}
					}

					if (_my_creature_material_data != null)
					{
						// _a
						_sacrificePortrait_B_0.ResetSlot();
						_sacrificePortrait_B_0.gameObject.SetActive(false);
						_sacrificeCreature_B_0_Data = null;

						//_b
						_sacrificePortrait_B_1.ResetSlot();
						_sacrificePortrait_B_1.SetPortrait(_my_creature_material_data);
						_sacrificePortrait_B_1.gameObject.SetActive(true);
						
						// _my_creature_material_data가 제거대상에 포함되어 선택되면 뺀다.
						var materialPortrait = _inventory.GetPortraitByCreatureId(_my_creature_material_data.creatureId);
						if (materialPortrait != null)
						{
							materialPortrait.SelectSlot();
						}
						else
						{
							_inventory.selectedIds.Add(_my_creature_material_data.creatureId);
						}
					}
					else
					{
						_sacrificePortrait_B_0.ResetSlot();
						_sacrificePortrait_B_0.gameObject.SetActive(false);
						_sacrificeCreature_B_0_Data = null;

						//_b
						_sacrificePortrait_B_1.ResetSlot();
						_sacrificePortrait_B_1.SetPortraitFromTableIndex(materialNo);
						_sacrificePortrait_B_1.gameObject.SetActive(true);
						_sacrificePortrait_B_1.EnablePortrait(false);

						_sacrificeCreature_B_1_Data = null;
					}
				}
				else 
				{
					_A_Object.SetActive(true);
					_B_Object.SetActive(false);

					_checkReinforceUpgradeMat = false;

					// A 인덱스 리셋
					_sacrificePortrait_A.ResetSlot();
					_sacrificePortrait_A.gameObject.SetActive(false);
					_sacrificeCreature_A_Data = null;
				}
			} // Mix & Reinforce


			if (_my_creature_material_data != null)
			{
				_inventory.SetHideMatId(_my_creature_material_data.creatureId);
			}
			_inventory.RefreshAllDeckWithCheckState();
			_inventory.EquipSort();


			int maxUpgradeTier = TableCreatureUpgrade.GetMaxUpgradeTier(TableCreature.GetRarity(_baseCreatureData.tableIndex));

			// Calls the base CloseView directly, which skips this class's override and its
			// ResetSimpleInfo call.
			if (_baseCreatureData.upgradePlus >= maxUpgradeTier)
			{
				base.CloseView();
			}
		}

		/// <summary>
		/// Returns the single confirm button shared by both modes.
		/// </summary>
		public UIButton GetReinforceButton()
		{
			return _confirmButton;
		}

		/// <summary>
		/// Mix is 1 and Reinforce is 2, so the field's default value 0 matches neither.
		/// </summary>
		public enum ViewType
		{
			Mix = 1,
			Reinforce,
		}

		/// <summary>
		/// Values are part ids for GetPart: 1 to 11 in order, RewardStone 20, RewardPortrait 30,
		/// SuccessProBability 31, CreatureValues 32, NoData 99.
		/// </summary>
		enum Parts
		{
			// Default
			BasePortrait = 1,
			SacrificePortrait,
			InventoryPos,
			NeedGold,
			DoneButton,
			TopInfoLabel,
			BottomInfoLabel,
			RewardLabel,
			InfoLabel,
			
			// Reinforce
			Rainforce_A,
			Rainforce_B,

			// Mix
			RewardStone = 20,
			RewardPortrait = 30,

			// Common
			SuccessProBability,
			CreatureValues,

			NoData = 99,
		}

		/// <summary>
		/// Members share values because A and B are separate child lists; the numbers match the
		/// child indexes read in OnInitialize.
		/// </summary>
		enum ServParts
		{
			// default
			SacrificePortrait_A = 0, // Common
			SuccessProBability_A = 1, // Common

			// Reinforce
			SacrificePortrait_B_0 = 0, // Common
			SacrificePortrait_B_1 = 1, // Common
			SuccessProBability_B = 3, // Common
			InfoLabel = 2,
		}

		/// <summary>
		/// Used as indexes into the child label list of the stat table: current values at 1 to 5,
		/// preview values at 11 to 15.
		/// </summary>
		enum CreatureValueParts {
			Level	= 1,
			Cost	= 2,
			Hp		= 3,
			Attack	= 4,
			Defence	= 5,
			ChangeLevel	= 11,
			ChangeCost	= 12,
			ChangeHp	= 13,
			ChangeAttack	= 14,
			ChangeDefence	= 15,
		}
	}
}

/*
 * Shows the evolution screen for one owned creature: its current stats, a level-1 preview of the
 * evolved form, up to five material slots and the gold price. SetEvolutionView is the entry point.
 * It stores the base creature, fills every panel, picks material creatures from the inventory, and
 * binds one handler to the evolution button based on gold, materials, deck cost and deck
 * duplication. Only the success handler leads, through a confirmation popup, to EnterEvolution,
 * which sends the ids kept in _lastConfirmFeedIds. ResponseEvolutionCreature then updates the
 * shared StorageUser state and clears the base creature, so OnInitialize must run first and a
 * later OpenView redraws nothing until a new creature is set.
 */
namespace Creatures
{
	using System.Collections.Generic;
	using System.Text;
	using NorreNor;
	using UnityEngine;


	public class EvolutionView : ContentsViewBase
	{
		/// <summary>
		/// Indices into the child list of the BaseCreatureInfoPos part, cast to int in
		/// OnInitialize; Background is not looked up there.
		/// </summary>
		protected enum InfoParts
		{
			Background         = 0,
			PortraitPos        = 1,
			AnimationPortraitPos,
			LevelValueLabel,
			CostValueLabel,
			HpValueLabel,
			AttackValueLabel,
			DefenceValueLabel,
		}


		/// <summary>
		/// Keys handed to GetPart to find the screen's sub-objects.
		/// </summary>
		public enum Parts
		{
			BaseCreatureInfoPos = 1,
			ResultCreatureSimpleInfo = 2,
			ResultCreatureName = 3,
			FeedCreaturePortraitPos = 4,
			EvolutionPriceLabel = 5,
			EvolutionButton = 6,
			// 先行進化対象の進化素材所属数表示
			FeedCountList = 7,
		}


		/// <summary>
		/// Widgets of the base creature panel, all resolved once in OnInitialize.
		/// </summary>
		protected IconPortrait _portrait;
		protected Transform _animationPortraitParent;
		/// <summary>
		/// Created lazily on the first SetLevelUpInfo call and reused after that.
		/// </summary>
		protected AnimationPortrait _animationCreature;
		protected UILabel _levelValueLabel;
		protected UILabel _costValueLabel;
		protected UILabel _hpValueLabel;
		protected UILabel _attackValueLabel;
		protected UILabel _defenseValueLabel;
		private CreatureContentsViewSimpleInfo _resultCreatureSimpleInfo;
		private UILabel _resultCreatureName;
		/// <summary>
		/// Five material slots; slot i shows the i-th entry of the base creature's evolution
		/// material list.
		/// </summary>
		private IconPortrait[] _feedPortrait = new IconPortrait[5];
		private UILabel _evolutionPriceLabel;
		private UIButton _evolutionButton;
		private CreatureData _baseCreatureData;
		// 進化素材の現在の所持数
		private int[] _currentFeedCount = new int[5];
		/// <summary>
		/// Count labels keyed from 1, so material i writes to key i+1; the whole dictionary is
		/// replaced in OnInitialize.
		/// </summary>
		private Dictionary<int, UILabel> _feedCountLabel = new Dictionary<int, UILabel>();
		private CreaturePopup _creaturePopup;
		/// <summary>
		/// Price after any guild reduction, computed in SetEvolutionView and passed to the
		/// confirmation popup.
		/// </summary>
		private int _evolutionCostGold;
		/// <summary>
		/// Creature ids of the materials to be consumed; cleared on every SetEvolutionView and
		/// filled only when the button gets the evolve handler.
		/// </summary>
		private List<int> _lastConfirmFeedIds = new List<int>();
		/// <summary>
		/// Seven background sprites of the result panel, renamed for the evolved form's grade.
		/// </summary>
		private List<UISprite> _resultCreatureInfoBgList = new List<UISprite>();


		/// <summary>
		/// Resolves every widget once and instantiates the five material portraits plus the base
		/// portrait; the other methods assume these fields are set.
		/// </summary>
		public override void OnInitialize()
		{
			this._resultCreatureSimpleInfo = this.GetPart<CreatureContentsViewSimpleInfo>(Parts.ResultCreatureSimpleInfo);
			var children = UI.GetUIChildList<GameObject>(_resultCreatureSimpleInfo.gameObject);
			// Takes the first seven sprites under the first child of the result panel, in the
			// order SetEvolutionView uses for indices 0 to 6.
			for ( int i=0 ; i<7 ; ++i ) {
				_resultCreatureInfoBgList.Add( UI.GetUIChildList<UISprite>( children[0] )[i] );
			}
			this._resultCreatureName = this.GetPart<UILabel>(Parts.ResultCreatureName);
			var feedPos = UI.GetUIChildList<GameObject>(this.GetPart<GameObject>(Parts.FeedCreaturePortraitPos));

			this._feedCountLabel = UI.GetUIChildList<UILabel>(this.GetPart<GameObject>(Parts.FeedCountList));

			for (var i = 0; i < this._feedPortrait.Length; i++)
			{
				// Slot children start at index 1 in feedPos, so portrait i goes under child i+1.
				Transform myTransform = feedPos[i + 1].transform;
				this._feedPortrait[i] = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", myTransform).GetComponent<IconPortrait>();
				// Slots stay hidden until SetEvolutionView finds a material for them.
				this._feedPortrait[i].gameObject.SetActive(false);
			}

			this._evolutionCostGold = 0;
			this._evolutionPriceLabel = this.GetPart<UILabel>(Parts.EvolutionPriceLabel);
			this._evolutionButton = this.GetPart<UIButton>(Parts.EvolutionButton);
			this._creaturePopup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();

			Transform infoPos = this.GetPart<Transform>(Parts.BaseCreatureInfoPos);
			Transform portraitPos = UI.GetUIChildList<Transform>(infoPos.gameObject)[(int)InfoParts.PortraitPos];
			this._portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", portraitPos).GetComponent<IconPortrait>();
			this._animationPortraitParent = UI.GetUIChildList<Transform>(infoPos.gameObject)[(int)InfoParts.AnimationPortraitPos];
			this._levelValueLabel = UI.GetUIChildList<UILabel>(infoPos.gameObject)[(int)InfoParts.LevelValueLabel];
			this._costValueLabel = UI.GetUIChildList<UILabel>(infoPos.gameObject)[(int)InfoParts.CostValueLabel];
			this._hpValueLabel = UI.GetUIChildList<UILabel>(infoPos.gameObject)[(int)InfoParts.HpValueLabel];
			this._attackValueLabel = UI.GetUIChildList<UILabel>(infoPos.gameObject)[(int)InfoParts.AttackValueLabel];
			this._defenseValueLabel = UI.GetUIChildList<UILabel>(infoPos.gameObject)[(int)InfoParts.DefenceValueLabel];
		}


		/// <summary>
		/// The result stays false when the creature is in no deck. Each deck holding it is checked.
		/// For example, a deck total of 40 that swaps cost 8 for 11 gives 43, which is then
		/// compared with maxDeckCost.
		/// </summary>
		public bool IsPostEvolutionCostOver(CreatureData creatureData)   // デッキコスト上限を超えて進化できないかどうか
		{
			bool isCostOver = false;
			int sumDeckCreaturePostCost = 0;
			foreach(FormationDeck deck in GSingleton<StorageUser>.instance.formationDeckList.Values)
			{
				if (deck.IsInDeck(creatureData.creatureId) == false)
				{
					continue;
				}
				// The sum restarts from each deck's own total, so one deck's result does not carry
				// into the next, and any single deck over the limit makes the answer true.
				sumDeckCreaturePostCost = deck.GetDeckTotalCost();
				int nextTebleIndex = TableCreature.GetEvolution(creatureData.tableIndex);
				sumDeckCreaturePostCost -= TableCreature.GetCost(creatureData.tableIndex);
				sumDeckCreaturePostCost += TableCreature.GetCost(nextTebleIndex);
				if (sumDeckCreaturePostCost > GSingleton<StorageUser>.instance.maxDeckCost)
				{
					isCostOver = true;
				}
			}
			return isCostOver;
		}


		/// <summary>
		/// Bound to the evolution button when at least one material entry ends without a chosen
		/// creature.
		/// </summary>
		private void LackFeedCreatures()
		{
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughMaterial", false);
		}


		/// <summary>
		/// Bound when the player's gold is below the price; confirming opens the gold shop.
		/// </summary>
		private void LackGoldPopup()
		{
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
			GlobalSystemPopup.SetConfirmationFunc(OpenGoldShopPopup);
		}


		/// <summary>
		/// Bound when evolving would push a deck holding the creature over the maximum deck cost.
		/// </summary>
		public void OpenEvolutionError()
		{
			var popup = PopupBase.GetPopup(PopupUINo.SystemSmallPopup) as SystemPopup;
			popup.OpenPopup(false);
			popup.SetPopup("Title_Caution", "Cont_CautionEvolution", false);
		}

		public void OpenDuplicationError()  // 進化後のクリーチャー同じ物がデッキにあったら警告
		{
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("Title_Caution", "Cont_DuplicationEvolution", false);
		}


		/// <summary>
		/// OpenView runs when the shop closes, so the price colour and the button handler are
		/// rebuilt from the new gold amount.
		/// </summary>
		private void OpenGoldShopPopup()
		{
			var shopPopup = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
			shopPopup.OpenPopup(ShopCategory.GoldShop, true);
			shopPopup.SetCloseAfterFunc(this.OpenView);
		}


		/// <summary>
		/// Fills the base creature panel from _baseCreatureData, which must already be set.
		/// </summary>
		private void SetLevelUpInfo()
		{
			this._portrait.SetPortrait(this._baseCreatureData);
			var hp = TableCreature.GetCreatureHP(this._baseCreatureData, true, true, true);
			var atk = TableCreature.GetCreatureAttack(this._baseCreatureData, true, true, true);
			var def = TableCreature.GetCreatureDef(this._baseCreatureData, true, true, true);
			var level = this._baseCreatureData.level;
			var maxLevel = TableCreature.GetMaxLevel(this._baseCreatureData.tableIndex);
			this._levelValueLabel.text = Util.Text.StringFormat(level.ToString(), "/", maxLevel.ToString());
			this._costValueLabel.text = TableCreature.GetCost(this._baseCreatureData.tableIndex).ToString();
			this._hpValueLabel.text = hp.ToString();
			this._attackValueLabel.text = atk.ToString();
			this._defenseValueLabel.text = this._defenseValueLabel.ToString();

			var transcendLevel = this._baseCreatureData.transLevel;
			var reinforceLevel = this._baseCreatureData.upgradePlus;
			StringBuilder hpBuilder = new StringBuilder();
			StringBuilder atkBuilder = new StringBuilder();
			StringBuilder defBuilder = new StringBuilder();

			// Transcendence is folded into the shown number. For example, HP 1000 with a per-level
			// transcend HP of 50 at transLevel 2 becomes 1100, prefixed with the A349A3 colour
			// tag.
			if (transcendLevel > 0)
			{
				hp += (int)(TableCreature.GetTrancendHp(this._baseCreatureData.tableIndex) * _baseCreatureData.transLevel);
				atk += (int)(TableCreature.GetTrancendAtk(this._baseCreatureData.tableIndex) * _baseCreatureData.transLevel);
				def += (int)(TableCreature.GetTrancendDef(this._baseCreatureData.tableIndex) * _baseCreatureData.transLevel);

				hpBuilder.Append("[A349A3]");
				atkBuilder.Append("[A349A3]");
				defBuilder.Append("[A349A3]");
			}

			hpBuilder.Append(hp.ToString());
			atkBuilder.Append(atk.ToString());
			defBuilder.Append(def.ToString());

			// Reinforcement is shown as a separate bracketed bonus and not added in; with upgrade
			// HP 20 and upgradePlus 3 the HP text ends in [bbae94](+60).
			if (reinforceLevel > 0)
			{
				int reinforceHp = (int)(TableCreature.GetUpgradeHp(this._baseCreatureData.tableIndex) * _baseCreatureData.upgradePlus);
				int reinforceAtk = (int)(TableCreature.GetUpgradeAtk(this._baseCreatureData.tableIndex) * _baseCreatureData.upgradePlus);
				int reinforceDef = (int)(TableCreature.GetUpgradeDef(this._baseCreatureData.tableIndex) * _baseCreatureData.upgradePlus);

				hpBuilder.Append("[bbae94](+").Append(reinforceHp.ToString()).Append(")");
				atkBuilder.Append("[bbae94](+").Append(reinforceAtk.ToString()).Append(")");
				defBuilder.Append("[bbae94](+").Append(reinforceDef.ToString()).Append(")");
			}

			this._hpValueLabel.text = hpBuilder.ToString();
			this._attackValueLabel.text = atkBuilder.ToString();
			this._defenseValueLabel.text = defBuilder.ToString();

			// Only the first call instantiates the animated portrait; later calls reuse it for the
			// new creature.
			if (null == this._animationCreature)
			{
				this._animationCreature = ResourceLoader.CreatePrefab("UI/", "AnimationPortrait.prefab", _animationPortraitParent).GetComponent<AnimationPortrait>();
			}

			_animationCreature.SetPortrait(_baseCreatureData);
			this._animationCreature.SetCreaturePrefabScale(new Vector3(0.8f, 0.8f, 0.8f));
		}


		/// <summary>
		/// Redraws from the stored creature; after a finished evolution that field is null and
		/// SetEvolutionView returns at once.
		/// </summary>
		public override void OpenView()
		{
			base.OpenView();
			this.SetEvolutionView(this._baseCreatureData);
		}


		public void SetEvolutionView( CreatureData baseCreatureData )
		{
			// Null input returns before any state changes, leaving the previous screen as it was.
			if (null == baseCreatureData) return;

			this._baseCreatureData = baseCreatureData;
			int evolutionTableIndex = TableCreature.GetEvolution( baseCreatureData.tableIndex );
			// Preview of the evolved form at level 1 with id -1, used for display and for the deck
			// duplication check.
			CreatureData evolutionCreatureData = new CreatureData(-1, evolutionTableIndex, 1, 1, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, 0);

			// Each background sprite name carries the evolved grade as two digits, so grade 3
			// gives img_contents_border_03.
			_resultCreatureInfoBgList[0].spriteName = string.Format("img_contents_border_{0:D2}",UI.ToInt(TableCreature.GetGradeType(evolutionCreatureData.tableIndex)));
			_resultCreatureInfoBgList[1].spriteName = string.Format("img_creaturepopup_bg_{0:D2}",UI.ToInt(TableCreature.GetGradeType(evolutionCreatureData.tableIndex)));
			_resultCreatureInfoBgList[2].spriteName = string.Format("img_creaturepopup_pattern_{0:D2}",UI.ToInt(TableCreature.GetGradeType(evolutionCreatureData.tableIndex)));
			_resultCreatureInfoBgList[3].spriteName = string.Format("img_creaturepopup_pattern_{0:D2}",UI.ToInt(TableCreature.GetGradeType(evolutionCreatureData.tableIndex)));
			_resultCreatureInfoBgList[4].spriteName = string.Format("img_creaturepopup_{0:D2}",UI.ToInt(TableCreature.GetGradeType(evolutionCreatureData.tableIndex)));
			_resultCreatureInfoBgList[5].spriteName = string.Format("img_creaturepopup_{0:D2}",UI.ToInt(TableCreature.GetGradeType(evolutionCreatureData.tableIndex)));
			_resultCreatureInfoBgList[6].spriteName = string.Format("img_creaturepopup_{0:D2}",UI.ToInt(TableCreature.GetGradeType(evolutionCreatureData.tableIndex)));

			this.SetLevelUpInfo();
			this._resultCreatureSimpleInfo.SetSimpleInfo(evolutionCreatureData);
			this._resultCreatureSimpleInfo.SetAnimationPortraitCreatureScale(new Vector3(1.3f, 1.3f, 1.3f));
			this._resultCreatureSimpleInfo.EnableSkillInfo();
			this._resultCreatureName.text = TableCreature.GetName(evolutionCreatureData.tableIndex);

			List<int> materialCreatureTableIndexList = TableCreature.GetEvoMaterialList(baseCreatureData.tableIndex);

			// Candidate materials, keyed by creature so one creature is added only once, with its
			// table index as the value so ContainsValue can later ask whether any candidate exists
			// for an entry.
			var duplicationTestData = new Dictionary<CreatureData, int>();
			var feedCreatureDataList = new List<CreatureData>();

			foreach(UILabel label in this._feedCountLabel.Values)
			{
				label.text = string.Empty;
			}

			// 先行の素材用ポートレイトの表示
			for (var i = 0; i < this._feedPortrait.Length; i++)
			{
				// Every slot is reset and hidden first, so slots past the material list do not
				// keep a previous creature.
				this._feedPortrait[i].ResetSlot();
				this._feedPortrait[i].gameObject.SetActive(false);
				this._feedPortrait[i].EnablePortrait(true);
				this._feedPortrait[i].EnableReinforceLevel(true);
				this._feedPortrait[i].SetSlotCallFunc(null);

				this._currentFeedCount[i] = 0;

				if (i < materialCreatureTableIndexList.Count)
				{
					foreach (CreatureData creatureData in GSingleton<StorageUser>.instance.invenCreatures.Values)
					{
						// A candidate must be a different creature of the required table index
						// that has reached its max level.
						if (creatureData.tableIndex == materialCreatureTableIndexList[i] &&
							creatureData.creatureId != this._baseCreatureData.creatureId &&
							creatureData.level >= TableCreature.GetMaxLevel(creatureData.tableIndex))
						{
							this._currentFeedCount[i]++;

							// Locked creatures still count toward the shown owned number but never
							// become candidates.
							if (creatureData.isLock)
							{
								continue;
							}

							if (false == duplicationTestData.ContainsKey(creatureData)) 
							{
								duplicationTestData.Add(creatureData, creatureData.tableIndex);
								feedCreatureDataList.Add(creatureData);
							}
						}
					}

					// Shows owned against one needed, for example 2/1.
					this._feedCountLabel[i+1].text = this._currentFeedCount[i].ToString() + "/1";
				}
			}

			// Ascending upgradePlus, so the least reinforced candidate of each kind is tried first
			// below.
			feedCreatureDataList.Sort(new FeedCreatureSort());


			// 素材ポートレイトを表示する
			bool duplicationCheck = true;

			// Materials actually chosen for consumption, at most one per entry; duplicationCheck
			// stays true only if every entry got one here.
			var ConfrimLastFeedData = new Dictionary<CreatureData, int>();

			for (var i = 0; i < materialCreatureTableIndexList.Count; i++)
			{
				// Negative entries are skipped and their slot stays hidden.
				if (materialCreatureTableIndexList[i] < 0)
				{
					continue;
				}

				// 素材となるクリーチャーが未所持
				if (false == duplicationTestData.ContainsValue(materialCreatureTableIndexList[i]))
				{
					// No candidate of this kind: the slot shows the missing kind at max level with
					// the portrait disabled, opens its info popup on tap, and the evolution cannot
					// go ahead.
					duplicationCheck = false;
					
					this._feedPortrait[i].SetPortraitFromTableIndex(materialCreatureTableIndexList[i], TableCreature.GetMaxLevel(materialCreatureTableIndexList[i]));
					this._feedPortrait[i].EnablePortrait(false);
					this._feedPortrait[i].EnableLevel(true);
					this._feedPortrait[i].gameObject.SetActive(true);
					var showCreatureData = new CreatureData(-1, materialCreatureTableIndexList[i], TableCreature.GetMaxLevel(materialCreatureTableIndexList[i]), 1, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, 0);
					EventDelegate onClickEventDelege = new EventDelegate(this, nameof(this.OpenCreaturePopup));
					onClickEventDelege.parameters[0].value = showCreatureData;
					this._feedPortrait[i].SetSlotCallFunc(onClickEventDelege);
				}
				else
				{
					// 素材となるクリーチャーを所持している
					foreach (var creatureData in feedCreatureDataList)
					{
						// Candidates are tried in sort order. One already in a deck is marked
						// Equipped and the next is tried, so the slot ends on the first creature
						// in no deck, or on the last deck member if all are in decks.
						if (creatureData.tableIndex == materialCreatureTableIndexList[i])
						{
							this._feedPortrait[i].SetPortrait(creatureData);
							this._feedPortrait[i].gameObject.SetActive(true);
							EventDelegate onClickEventDelege = new EventDelegate(this, nameof(this.OpenCreaturePopup));
							onClickEventDelege.parameters[0].value = creatureData;
							this._feedPortrait[i].SetSlotCallFunc(onClickEventDelege);

							// デッキ編成上、セットしても問題無いかをチェックする
							var putOnFlag = true;

							// 他のデッキに編成済みのクリーチャーを確認
							if ( FormationDeck.IsInMyDecks(creatureData, false) == false)
							{
								putOnFlag = false; // 編成可能
							}
							else
							{
								this._feedPortrait[i].ChangeState(PortraitState.Equipped);
							}

							// 編成できないならそのまま未編成時表示実行
							if (!putOnFlag)
							{
								// The chosen creature leaves the candidate pools so a later entry
								// with the same table index picks another one; the break ends the
								// foreach before the changed list is enumerated again.
								duplicationTestData.Remove(creatureData);
								feedCreatureDataList.Remove(creatureData);
								ConfrimLastFeedData.Add(creatureData, creatureData.tableIndex);
								break;
							}
						}
					}
				}
			}

			foreach (var materialCreatureTableIndex in materialCreatureTableIndexList)
			{
				// Any entry without a chosen creature clears the flag, which also covers entries
				// whose candidates were all in decks.
				if (false == ConfrimLastFeedData.ContainsValue(materialCreatureTableIndex))
				{
					duplicationCheck = false;
				}
			}

			this._evolutionCostGold = TableCreature.GetEvoGold(baseCreatureData.tableIndex);

			// 進化費用減少ギルド能力の適用
			if (GSingleton<StorageUser>.instance.guildId > 0)
			{
				foreach (var guildData in GSingleton<StorageUser>.instance.guildData.guildAbilityList)
				{
					if (TableGuildAbility.GetAbilityType(guildData.Key) == GuildAbilityType.ConvenienceAbility)
					{
						if (TableGuildAssistAbility.GetSkillSecondaryType(TableGuildAbility.GetGuildAbilityIndex(guildData.Key)) == SubAbilityType.EvolveCostReduceRatio)
						{
							var reduceRatio = Util.GameContents.GetGuildAssistAbilityRatio(TableGuildAbility.GetGuildAbilityIndex(guildData.Key), GSingleton<StorageUser>.instance.guildData.guildAbilityList[guildData.Key]);
							// For example, 10000 gold with a ratio of 15 removes floor(10000 *
							// 0.15) = 1500, leaving 8500; the break means only the first matching
							// ability applies.
							this._evolutionCostGold -= Mathf.FloorToInt(this._evolutionCostGold * (reduceRatio * 0.01f));
							break;
						}
					}
				}
			}

			this._evolutionPriceLabel.text = UI.AddThousandComma(this._evolutionCostGold);
			// Clearing first leaves exactly one handler per redraw, chosen in the order gold,
			// materials, deck cost, deck duplication.
			this._evolutionButton.onClick.Clear();

			_lastConfirmFeedIds.Clear();

			if (GSingleton<StorageUser>.instance.gold < this._evolutionCostGold)
			{
				// The price turns red when gold is short; this check wins even when materials are
				// missing too.
				this._evolutionPriceLabel.text = Util.Text.StringFormat("[FF0000]", UI.AddThousandComma(this._evolutionCostGold));
				EventDelegate.Add(this._evolutionButton.onClick, LackGoldPopup);
			}
			else if (duplicationCheck)
			{
				if (IsPostEvolutionCostOver(baseCreatureData) == true)
				{
					EventDelegate.Add(this._evolutionButton.onClick, OpenEvolutionError);
				}
				else if(FormationDeck.current.IsDuplicationCheckForEvolution(baseCreatureData, evolutionCreatureData) == true)
				{
					EventDelegate.Add(this._evolutionButton.onClick, OpenDuplicationError);
				}
				else
				{
					EventDelegate.Add(this._evolutionButton.onClick, OnClickEvolutionButton);
										
					foreach (var feedData in ConfrimLastFeedData)
					{
						// Only in this branch do the chosen ids become the ones sent to the
						// server.
						this._lastConfirmFeedIds.Add(feedData.Key.creatureId);
					}
				}
			}
			else
			{
				EventDelegate.Add(this._evolutionButton.onClick, LackFeedCreatures);
			}
		}


		/// <summary>
		/// Called through EventDelegate by name, with its single parameter set to the slot's
		/// creature.
		/// </summary>
		private void OpenCreaturePopup(CreatureData data)
		{
			var popup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();
			popup.OpenPopup(data, CreaturePopupStyle.LAYOUT_INFO);
		}


		/// <summary>
		/// Last client check before confirmation: the base must be exactly at its max level. The
		/// confirm popup then lists the gold cost and one portrait per chosen material.
		/// </summary>
		private void OnClickEvolutionButton()
		{
			// 完成レベル未達成ならダイアログを見せる
			if (TableCreature.GetMaxLevel(this._baseCreatureData.tableIndex) != this._baseCreatureData.level)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "kLowCreatureLevel", false);
				return;
			}

			var popup = PopupBase.GetPopup(PopupUINo.PortraitLargePopup) as PortraitPopup;
			popup.OpenPopup(true);
			popup.SetConfirmationFunc(EnterEvolution);
			popup.SetPopupLabel("Title_Evolution", "Cont_ItemMaterialWarning1", string.Empty, true);
		  
			popup.SetCostValue(this._evolutionCostGold, ItemType.Gold);
			var myCreaturePoolIndex = 0;  // 素材クリーチャーは必ずマイクリーチャー
			for(int i = 0; i < _lastConfirmFeedIds.Count; ++i)
			{
				// Portrait positions follow the order of _lastConfirmFeedIds, starting at 0.
				popup.SetPortraitFromMyCreature(this._lastConfirmFeedIds[i], myCreaturePoolIndex);
				myCreaturePoolIndex++;
			}
		}


		/// <summary>
		/// Runs on confirmation; stops if there is no evolved form or if the base or any chosen
		/// material is locked, otherwise sends the base id with the material ids.
		/// </summary>
		private void EnterEvolution()
		{
			int nextTableIndex = TableCreature.GetEvolution(this._baseCreatureData.tableIndex);

			if (nextTableIndex < 0)
			{
				Debug.Log("You can not evolution.");
				return;
			}

			if (this._baseCreatureData.isLock)
			{
				InstancePopup.OpenAndSetPopup("LockCreature_Plural", true, 1f);
				return;
			}

			for (int i = 0; i < _lastConfirmFeedIds.Count; ++i)
			{
				if (GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_lastConfirmFeedIds[i]).isLock)
				{
					InstancePopup.OpenAndSetPopup("LockCreature_Plural", true, 1f);
					return;
				}
			}

			var req = new creatures.Request();
			req.creature_id = this._baseCreatureData.creatureId;
			req.creature_list = this._lastConfirmFeedIds;
			SendGameServer(creatures.C2S_Command.EVOLUTION_CREATURE, req, ResponseEvolutionCreature, false);
		}


		/// <summary>
		/// Applies the result locally: builds the evolved creature, flags it as new, drops the
		/// consumed materials, resorts the creature list and takes gold from the response.
		/// </summary>
		private void ResponseEvolutionCreature(creatures.Response msg)
		{
			var prevTableIndex   = this._baseCreatureData.tableIndex;

			// チュートリアルのクリエイチャー進化物だったかどうか
			if (MonoSingleton<TutorialHandler>.instance.isRunTutorial && !GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureEvolve))
			{
				// Marks the evolution tutorial complete when a tutorial is running and this one is
				// not yet done.
				GSingleton<StorageScenario>.instance.CompleteTutorial(TutorialNo.CreatureEvolve);
			}

			int evolutionTableIndex = TableCreature.GetEvolution(this._baseCreatureData.tableIndex);

			var evolution = this._baseCreatureData.Evolution(evolutionTableIndex);
			evolution.skillLevel = 1;
			// The evolved creature keeps upgradePlus but starts at skill level 1 with no reinforce
			// bonus percent.
			evolution.upgradePlus = this._baseCreatureData.upgradePlus;
			evolution.reinforceBonusPercent = 0;
			
			GSingleton<StorageUser>.instance.newCreatureList.Add( evolution.creatureId );

			{
				// Table indices not yet opened in the creature book are also flagged as new there.
				if (false == GSingleton<StorageUser>.instance.creatureBookData.IsOpenedCreature(evolution.tableIndex))
				{
					GSingleton<StorageUser>.instance.newBookCreatureList.Add(evolution.tableIndex);
				}
			}

			foreach (var feedCreatureId in _lastConfirmFeedIds)
			{
				// Each material is looked up for the sort list before its id is removed from the
				// inventory.
				GSingleton<StorageUser>.instance.creatureSort.Remove(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(feedCreatureId));
				GSingleton<StorageUser>.instance.invenCreatures.Remove(feedCreatureId);
			}


			GSingleton<StorageUser>.instance.creatureSort.Sort(new SortCreatures(GSingleton<StorageUser>.instance.lastSortType, GSingleton<StorageUser>.instance.lastSortOrder));

			GSingleton<StorageUser>.instance.gold = msg.server_gold;
		  
			var evolutionPopup = PopupBase.GetPopup(PopupUINo.EvolutionDirectionPopup) as EvolutionDirectionPopup;
			evolutionPopup.OpenDirection(prevTableIndex, evolution);

		  
			// Clearing the base makes later OpenView calls skip the redraw until SetEvolutionView
			// gets a new creature.
			this._baseCreatureData = null;
			_topUserInfo.RefreshData(ItemType.Gold);
			_tabView.MenuIconRefresh();
		}


		public UIButton GetEvolutionButton()
		{
			return this._evolutionButton;
		}



		/// <summary>
		/// Orders candidates by upgradePlus ascending; equal values compare as 0, so their relative
		/// order after List.Sort is not fixed.
		/// </summary>
		private class FeedCreatureSort : IComparer<CreatureData>
		{
			public FeedCreatureSort()
			{
				;
			}

			public int Compare(CreatureData x, CreatureData y)
			{
				if (x.upgradePlus > y.upgradePlus)
				{
					return 1;
				}
				else if (x.upgradePlus < y.upgradePlus)
				{
					return -1;
				}

				return 0;
			}
		}
	}
}

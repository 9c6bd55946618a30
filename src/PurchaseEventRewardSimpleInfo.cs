/*
 * Shows one reward row of an event list (purchase, gem use, rank, attendance, event gacha or arena
 * wave) and lets the player claim it. OnInitialize caches the widgets. OnSetSimpleInfo fills up to
 * four reward slots and sets the receive button from the event type and a progress count. A click
 * sends the claim command that matches the event type, and ResponseReward applies the server
 * result and opens a reward popup. When that popup closes, DisableReceiveButton marks the row
 * claimed. If the response held a gacha ticket, it also plays the draw direction using backup data
 * and flags saved in ResponseReward, then resets those flags.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;

namespace Creatures
{
	//결제이벤트 시뮬 정보.
	public class PurchaseEventRewardSimpleInfo : SimpleInfoBase
	{
		/// <summary>
		/// Part ids for GetPart. The four reward icons, four value labels and four reward buttons
		/// each use consecutive values, so the loops in OnInitialize can walk a group with ++part.
		/// </summary>
		enum Parts
		{
			StandardGemCount	=1,
			RewardIcon_01		=2,
			RewardIcon_02		=3,
			RewardIcon_03		=4,
			RewardIcon_04		=5,
			RewardValue_01		=6,
			RewardValue_02		=7,
			RewardValue_03		=8,
			RewardValue_04		=9,
			Button_Receive		=10,
			RewardButton01		=11,
			RewardButton02		=12,
			RewardButton03		=13,
			RewardButton04		=14,
			ReceiveIcon			=15,
		}

		// ========= Rewards =========
		private UILabel _rewardStandardCount;
		/// <summary>
		/// Index i in each of these lists is the same reward slot, 0 to 3, in part order.
		/// </summary>
		private List<UISprite> _rewardIconList = new List<UISprite>();
		private List<UISprite> _rarityIconList = new List<UISprite>();
		private List<UISprite> _rarityMaxIconList = new List<UISprite>();
		private List<UILabel> _rewardItemValue = new List<UILabel>();
		private List<UIButton> _rewardButtonList = new List<UIButton>();

		/// <summary>
		/// Receive button, its caption label and the claimed marker. OnSetSimpleInfo, and later
		/// DisableReceiveButton, switch these between the claimable, not-yet-reached and claimed
		/// states.
		/// </summary>
		private UIButton _receiveButton;
		private UILabel _receiveLabel;
		private GameObject _receiveIcon;
		
		/// <summary>
		/// Set in ResponseReward only when a gacha ticket reward came with its creature or item
		/// data. DisableReceiveButton reads both flags when the reward popup closes and then clears
		/// them.
		/// </summary>
		private bool _isCreatureReceiveGacha = false;
		private bool _isItemReceiveGacha = false;

		/// <summary>
		/// Atlas taken from the reward icons at setup. Ticket and currency slots are set back to it
		/// before their sprite name is assigned, so a slot that last showed a portrait draws from
		/// this atlas again.
		/// </summary>
		private UIAtlas _baseAtlas;
		
		// ======= Backup =======
		CreatureData _gachaCreatureDirectionData = new CreatureData();
		/// <summary>
		/// The creature data above and this item data are filled from a gacha ticket reward in
		/// ResponseReward. They are handed to the draw direction popup in DisableReceiveButton.
		/// </summary>
		ItemData _gachaItemDirectionData = new ItemData();

		// ====== info data ======
		private PurchaseEventRewardSimpleData simpledata;	//정보.


		/// <summary>
		/// Caches every widget once. Each reward icon needs children named "rairity" and
		/// "rairityMax": if either is missing, FindChild yields null and GetComponent throws.
		/// </summary>
		protected override void OnInitialize ()
		{
			_rewardStandardCount = GetPart<UILabel>(Parts.StandardGemCount);

			UISprite rewardIcon;
			UISprite rarityIcon;
			UISprite rarityMaxIcon;
			for(Parts part = Parts.RewardIcon_01; part <=Parts.RewardIcon_04; ++part)
			{
				rewardIcon=GetPart< UISprite >(part);
				rarityIcon=rewardIcon.transform.FindChild("rairity").GetComponent<UISprite>();
				rarityMaxIcon=rewardIcon.transform.FindChild("rairityMax").GetComponent<UISprite>();

				_rewardIconList.Add(rewardIcon);
				_rarityIconList.Add(rarityIcon);
				_rarityMaxIconList.Add(rarityMaxIcon);
				// Reassigned on every pass, so it ends up holding the fourth icon's atlas.
				_baseAtlas = rewardIcon.atlas;
			}
			
			for(Parts part = Parts.RewardValue_01; part <=Parts.RewardValue_04; ++part)
			{
				_rewardItemValue.Add(GetPart< UILabel >(part));
			}
			for(Parts part = Parts.RewardButton01; part <=Parts.RewardButton04; ++part)
			{
				_rewardButtonList.Add(GetPart< UIButton >(part));
			}

			_receiveButton = GetPart<UIButton>(Parts.Button_Receive);
			// Every click of the receive button goes to RequestReward.
			EventDelegate.Add(_receiveButton.onClick, RequestReward);

			// The button's caption is its first child UILabel.
			_receiveLabel = UI.GetUIChildList<UILabel>(_receiveButton.gameObject)[0];
			_receiveIcon=GetPart< GameObject >(Parts.ReceiveIcon);
			_receiveIcon.SetActive(false);
		}

		/// <summary>
		/// The top label shows _rewardNo (the target count) for rank, attendance and gacha events,
		/// the description text for arena waves, and the gem threshold for all other events.
		/// </summary>
		protected override void OnSetSimpleInfo (DataStructBase data)
		{
			simpledata = (PurchaseEventRewardSimpleData)data;
			
			if( simpledata._eventType == PurchaseEventType.RankEvent || simpledata._eventType == PurchaseEventType.AttendanceEvent || simpledata._eventType == PurchaseEventType.EventGacha )		//랭크 달성헤택이벤트.
			{
				_rewardStandardCount.text=simpledata._rewardNo.ToString();
			}
			else if(simpledata._eventType == PurchaseEventType.ArenaWaveReward)
			{
				_rewardStandardCount.text=simpledata._description;
			}
			else													//일반 결제이벤트.
			{
				_rewardStandardCount.text = simpledata._standardGemCount.ToString();
			}

			// All four slots are always visited, and slots beyond the reward count are hidden.
			// With two rewards, slots 0 and 1 are filled and slots 2 and 3 are hidden. The button
			// state is worked out again for every filled slot and comes out the same each time.
			// With no rewards at all, the button is left as it was.
			for(int i = 0; i < 4; ++i)
			{
				// 필요한 개수만큼 보상아틀라스 세팅.
				_rewardIconList[i].gameObject.SetActive(true);
				// Both widgets are switched on first, so a slot hidden by earlier data appears
				// again when this data has more rewards.
				_rewardItemValue[i].gameObject.SetActive(true);
				
				if( i >= simpledata._eventRewardList.Count )
				{
					_rewardIconList[i].gameObject.SetActive(false);
					_rewardItemValue[i].gameObject.SetActive(false);
				}
				else
				{
					//보상 종류에 따라 이미지, 터치 이벤트, 갱신.
					SetPurchaseEventRewardIcon(simpledata, i);
					// The claimed marker is cleared here, and only the claimed branches below turn
					// it back on.
					_receiveIcon.SetActive(false);
					
					// achieveCount from the event popup is the progress compared with _rewardNo.
					// With _rewardNo 5 and achieveCount 7, the button is enabled if
					// _isEnableReceive is true, and shows the claimed state otherwise. With
					// achieveCount 3, the button is disabled but still reads "GetReward".
					int gem = ((PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup)).achieveCount;
					if( simpledata._eventType == PurchaseEventType.RankEvent		//랭크 달성헤택이벤트.
						||	simpledata._eventType == PurchaseEventType.AttendanceEvent	//연속출석 이벤트.
						||	simpledata._eventType == PurchaseEventType.EventGacha)	//이벤트가챠.
					{
						if( simpledata._rewardNo <= gem )
						{
							if( simpledata._isEnableReceive == true
							   && simpledata._rewardNo <= gem )
							{
								_receiveButton.isEnabled = true;
								_receiveLabel.text = Localization.Get("GetReward");
							}
							else		//수령 완료.
							{
								_receiveButton.isEnabled = false;
								_receiveLabel.text = Localization.Get("GetRewardComplete");
								_receiveIcon.SetActive (true);
							}
						}
						else		//진행 필요.
						{
							_receiveButton.isEnabled = false;
							_receiveLabel.text = Localization.Get("GetReward");
						}
					}
					else if(simpledata._eventType == PurchaseEventType.ArenaWaveReward)
					{
						// Arena waves compare the stored wave count with _rewardValue rather than
						// _rewardNo.
						gem = GSingleton<StorageUser>.instance.arenaWaveCount;
						if( simpledata._rewardValue <= gem )
						{
							if( simpledata._isEnableReceive == true
							   && simpledata._rewardValue <= gem )
							{
								_receiveButton.isEnabled = true;
								_receiveLabel.text = Localization.Get("GetReward");
							}
							else		//수령 완료.
							{
								_receiveButton.isEnabled = false;
								_receiveLabel.text = Localization.Get("GetRewardComplete");
								_receiveIcon.SetActive (true);
							}
						}
						else		//진행 필요.
						{
							_receiveButton.isEnabled = false;
							_receiveLabel.text = Localization.Get("GetReward");
						}
					}
					else
					{
						// For purchase and gem-use events, _isEnableReceive is checked first, so a
						// claimed row shows as claimed whatever the progress. With
						// _standardGemCount 1000, an achieveCount of 800 disables the button and
						// 1200 enables it.
						gem = ((PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup)).achieveCount;
						
						//수령 가능 여부.
						if( simpledata._isEnableReceive == true )
						{
							if( simpledata._standardGemCount <= gem )
							{
								_receiveButton.isEnabled = true;
							}else
							{
								_receiveButton.isEnabled = false;
							}
							_receiveLabel.text = Localization.Get("GetReward");
						}
						else		//수령 완료.
						{
							_receiveButton.isEnabled = false;
							_receiveLabel.text = Localization.Get("GetRewardComplete");
							_receiveIcon.SetActive (true);
						}
					}
				}
			}
		}


		/// <summary>
		/// Draws slot arrIdx by reward type. Creatures and items get a portrait with rarity frames,
		/// no value label and a tap that opens their info popup. Tickets get the shop product image
		/// and an amount. Every other type gets its type sprite and an amount.
		/// </summary>
		void SetPurchaseEventRewardIcon(PurchaseEventRewardSimpleData simpledata, int arrIdx)
		{
			PurchaseEventRewardSimpleData.EventReward eventReward = simpledata._eventRewardList[arrIdx];

			// Rarity frames are hidden first, so only the two portrait branches show them.
			_rarityIconList[arrIdx].gameObject.SetActive(false);
			_rarityMaxIconList[arrIdx].gameObject.SetActive(false);

			ItemType type = (ItemType)eventReward.item_type;
			
			// Handlers from earlier setups are removed so they do not pile up. Only creature and
			// item slots get a new handler, so the other slots do nothing when tapped.
			_rewardButtonList[arrIdx].onClick.Clear ();

			if (type == ItemType.Creature)
			{
				Util.ATLAS.SetCreaturePortraitImage (eventReward.item_value, _rewardIconList[arrIdx], _rarityIconList[arrIdx], _rarityMaxIconList[arrIdx]);
				_rarityIconList[arrIdx].gameObject.SetActive(true);
				_rarityMaxIconList[arrIdx].gameObject.SetActive(true);
				_rewardItemValue[arrIdx].gameObject.SetActive(false);
				
				// NGUI binds the method by name. parameters[0] becomes the int table id passed to
				// OpenCreaturePopup.
				EventDelegate openCreatureGacha = new EventDelegate(this, "OpenCreaturePopup");
				openCreatureGacha.parameters[0].value = eventReward.item_value;
				EventDelegate.Add(_rewardButtonList[arrIdx].onClick, openCreatureGacha);
			}
			else if (type == ItemType.CreatureItem)
			{
				Util.ATLAS.SetItemPortraitImage(eventReward.item_value, _rewardIconList[arrIdx], _rarityIconList[arrIdx], _rarityMaxIconList[arrIdx]);
				_rarityIconList[arrIdx].gameObject.SetActive(true);
				_rarityMaxIconList[arrIdx].gameObject.SetActive(true);
				_rewardItemValue[arrIdx].gameObject.SetActive(false);
				
				EventDelegate openItemGacha = new EventDelegate(this, "OpenItemPopup");
				openItemGacha.parameters[0].value = eventReward.item_value;
				EventDelegate.Add(_rewardButtonList[arrIdx].onClick, openItemGacha);
			}
			else if(type == ItemType.GachaTicket || type == ItemType.ItemGachaTicket)
			{
				// Tickets show "x1", except arena rewards, which show item_sub_value.
				int itemValue = 1;
				if(simpledata._eventType == PurchaseEventType.ArenaWaveReward)
				{
					itemValue = eventReward.item_sub_value;
				}
				_rewardItemValue[arrIdx].text = string.Format ("x{0}", itemValue);
				_rewardItemValue[arrIdx].gameObject.SetActive(true);
				
				_rewardIconList[arrIdx].atlas = _baseAtlas;
				_rewardIconList[arrIdx].spriteName = TableShop.GetProductImage(eventReward.item_value);
			}
			else
			{
				// For other types, an arena reward with item_sub_value 3 shows "x3", and a
				// non-arena reward with item_value 500 shows "x500".
				int itemValue = 0;
				if(simpledata._eventType == PurchaseEventType.ArenaWaveReward)
				{
					itemValue = eventReward.item_sub_value;
				}
				else
				{
					itemValue = eventReward.item_value;
				}
				_rewardItemValue[arrIdx].text = string.Format ("x{0}", itemValue);
				_rewardItemValue[arrIdx].gameObject.SetActive(true);
				
				_rewardIconList[arrIdx].atlas = _baseAtlas;
				_rewardIconList[arrIdx].spriteName = Util.GameContents.GetItemTypeSpriteName((ItemType)eventReward.item_type);
			}
		}
		
		/// <summary>
		/// Reads the data through infoData and sends the claim command for its event type. Purchase
		/// and gem-use events send _rewardNo as purchase_event_reward_no; rank, attendance and
		/// gacha send it as receive_event_reward_count; arena sends it as receive_reward_index.
		/// Every command answers to ResponseReward. Event types outside the switch send nothing.
		/// </summary>
		void RequestReward()
		{
			PurchaseEventRewardSimpleData simpledata = (PurchaseEventRewardSimpleData)this.infoData;

			creatures.Request request = new creatures.Request();
			request.serial = 1;

			switch( simpledata._eventType )
			{
				case PurchaseEventType.PurchaseGemEvent :		//누적 결제 이벤트.
					request.purchase_event_reward_no = simpledata._rewardNo;
					NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.RECEIVE_ACCUMULATE_PURCHASE_EVENT_REWARD, request, ResponseReward );
					break;

				case PurchaseEventType.UseGemEvent :			//젬 사용 이벤트.
					request.purchase_event_reward_no = simpledata._rewardNo;
					NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.RECEIVE_ACCUMULATE_USE_EVENT_REWARD, request, ResponseReward );
					break;

				case PurchaseEventType.RankEvent :				//랭크 달성 이벤트.
					request.receive_event_reward_count = simpledata._rewardNo;
					NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.RECEIVE_USER_RANK_ACHIEVE_EVENT_REWARD, request, ResponseReward );
					break;

				case PurchaseEventType.AttendanceEvent:			//출석 달성 이벤트.
					request.receive_event_reward_count = simpledata._rewardNo;
					NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.RECEIVE_ATTENDANCE_EVENT_REWARD, request, ResponseReward );
					break;

				case PurchaseEventType.EventGacha:				//이벤트 가챠.
					request.receive_event_reward_count = simpledata._rewardNo;
					NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.RECEIVE_EVENT_GACHA_REWARD, request, ResponseReward );
					break;
				case PurchaseEventType.ArenaWaveReward:			//챌린지 아레나 웨이브 이벤트.
					request.receive_reward_index = simpledata._rewardNo;
					NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.RECEIVE_CHALLENGE_WAVE_REWARD, request, ResponseReward );
					break;
			}
		}
		/// <summary>
		/// A non-zero error code opens a caution popup showing the code and returns before any
		/// state changes. On success, each reward i is stored and drawn in popup slot i. Local
		/// currency is then replaced with the server totals, and the new-mark list is requested
		/// again.
		/// </summary>
		void ResponseReward(creatures.Response msg)
		{
			if (msg.error_code != 0)
			{	//실패.
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", msg.error_code.ToString(), false);
				return;
			}

			PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitSmallPopup);
			popup.OpenPopup ();
			popup.SetPopupLabel ("Title_GetReward", "Cont_GetPurchaseReward", string.Empty, false);
			// DisableReceiveButton runs only after the player closes this reward popup, so the
			// draw direction follows it.
			popup.SetCloseAfterFunc( DisableReceiveButton );

			// Extra slots for returned gems take indexes after the regular ones. With 3 rewards
			// where the second returns 50 gems, the rewards fill slots 0 to 2 and the gem slot is
			// 3.
			int removeRelic = msg.rewards.Count;
			//서버의 재화 반영.
			for (int i = 0; i < msg.rewards.Count; ++i)
			{
				// Rewards of this type are skipped entirely, so their slot index stays empty.
				if( msg.rewards[i].type == (int)ItemType.InventoryExpantion )			// 만료 기간 지난 크리처 확장 재화(확장 재화 젬은 아래 getItemType에서 처리)
				{
					continue;
				}
				if( msg.rewards[i].type == (int)ItemType.Creature )						// 크리처.
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);			// 크리처.
					popup.SetPortraitFromTable(msg.rewards[i].creature.creature_data_id, i);
				}
				else if( msg.rewards[i].type == (int)ItemType.CreatureItem )			// 아이템.
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
					popup.SetPortraitFromTableItem(msg.rewards[i].item.item_data_id, i);
				}
				else if(msg.rewards[i].type == (int)ItemType.GachaTicket)				// 크리처 소환(가챠).
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
					popup.SetSlotFromSprite(TableShop.GetProductImage(msg.rewards[i].value), 1, i);

					// Without creature data, only an error is logged and the flag stays unset, so
					// no draw direction plays.
					if (msg.rewards[i].creature == null)
					{
						Debug.LogError("PushEventRewardSimpleInof.cs > Reward creature is null.");
					}
					else
					{
						_gachaCreatureDirectionData.InitializeCreature(
							msg.rewards[i].creature.creature_id, msg.rewards[i].creature.creature_data_id
							, msg.rewards[i].creature.level, msg.rewards[i].creature.skill_level
							, msg.rewards[i].creature.exp, msg.rewards[i].creature.plus_level
							, msg.rewards[i].creature.plus_bonus_rate, false, msg.rewards[i].creature.transcendence_level
							, msg.rewards[i].creature.transcendence_exp, msg.rewards[i].creature.skill_upgrade_level, 0
							, msg.rewards[i].creature.equip_item_id_weapon
							, msg.rewards[i].creature.equip_item_id_protection
							, msg.rewards[i].creature.equip_item_id_accessory
							, msg.rewards[i].creature.equip_item_id_rune);
						
						_isCreatureReceiveGacha = true;
					}
				}
				else if( msg.rewards[i].type == (int)ItemType.ItemGachaTicket )			// 아이템 소환(가챠).
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
					popup.SetSlotFromSprite(TableShop.GetProductImage(msg.rewards[i].value), 1, i);

					// The same rule holds for item tickets: without item data, no item direction
					// plays.
					if (msg.rewards[i].item == null)
					{
						Debug.LogError("PushEventRewardSimpleInof.cs > Reward item is null.");
					}
					else
					{
						_gachaItemDirectionData.InitializeItem(
							msg.rewards[i].item.item_id, msg.rewards[i].item.item_data_id
							, msg.rewards[i].item.level, msg.rewards[i].item.exp
							, msg.rewards[i].item.option_data_id, msg.rewards[i].item.item_lock);
						
						_isItemReceiveGacha = true;
					}
				}
				else		//젬, 골드 등.
				{
					// Only a notice is shown when gold would reach the cap, and the reward is
					// still processed. For example, with a cap of 1,000,000, gold at 999,000 and a
					// reward of 2,000, the notice appears.
					if ((int)ItemType.Gold == msg.rewards[i].type && TableInitData.GetUserGoldMaxLimit(1) <= GSingleton<StorageUser>.instance.gold + msg.rewards[i].value)
					{
						InstancePopup.OpenAndSetPopup("CannotTakeGold", true, 3.0f);
					}

					// Only slot expansions are applied here. Gold, gem and other currency reach
					// StorageUser through the server totals assigned after the loop.
					switch (msg.rewards[i].type)
					{
					case (int)ItemType.InventoryExpansion:
						GSingleton<StorageUser>.instance.AddCreatureSlot (msg.rewards[i].value);
						break;
					case (int)ItemType.WeaponInventoryExpansion:
						GSingleton<StorageUser>.instance.AddItemWeaponSlot (msg.rewards[i].value);
						break;
					case (int)ItemType.ProtectionInventoryExpansion:
						GSingleton<StorageUser>.instance.AddItemProtectionSlot (msg.rewards[i].value);
						break;
					case (int)ItemType.AccessoryInventoryExpansion:
						GSingleton<StorageUser>.instance.AddItemAccessorySlot (msg.rewards[i].value);
						break;
					case (int)ItemType.RuneInventoryExpansion:
						GSingleton<StorageUser>.instance.AddItemRuneSlot (msg.rewards[i].value);
						break;
					}

					if(msg.rewards[i].expansion_return_gem > 0)
					{
						popup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName(ItemType.Gem), msg.rewards[i].expansion_return_gem, removeRelic++);
					}

					popup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName((ItemType)msg.rewards[i].type), msg.rewards[i].value, i);
				}
			}

			// listReward 하드코딩.
			if (simpledata != null
				&& simpledata._eventType == PurchaseEventType.ArenaWaveReward)
			{
				// The claimed arena reward index is recorded locally as well.
				GSingleton<StorageUser>.instance.arenaRewardIndexList.Add(simpledata._rewardNo);
			}

			// These assignments overwrite the local values with the server's totals, and
			// RefreshData then redraws the top user bar from them.
			GSingleton<StorageUser>.instance.gold = msg.server_gold;
			GSingleton<StorageUser>.instance.gem = msg.server_gem;
			GSingleton<StorageUser>.instance.actionPoint = msg.server_ap;
			GSingleton<StorageUser>.instance.battlePoint = msg.server_bp;
			GSingleton<StorageUser>.instance.creaturePoint = msg.server_cp;
			GSingleton<StorageUser>.instance.sweep_ticket	= msg.server_sweep_ticket;
			GSingleton<StorageUser>.instance.token = msg.server_token;
			
			ContentsViewBase._topUserInfo.RefreshData();

			// CheckNewIcon
			creatures.Request request = new creatures.Request();
			request.serial = 1;
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_NEW_MARK_LIST, request, RefreshNewIcon, false);
		}
		/// <summary>
		/// Callback for the reward popup's close. It marks the data claimed, so setting the row
		/// again shows it as claimed. If a gacha flag is set, it opens the draw direction, sets
		/// that popup's close callback to reopen the host screen, and closes the host popup (the
		/// event popup or the arena reward popup). The creature flag is checked first, so if both
		/// flags were set, only the creature direction plays.
		/// </summary>
		void DisableReceiveButton()
		{
			simpledata._isEnableReceive = false;
			_receiveButton.isEnabled = false;
			_receiveLabel.text = Localization.Get("GetRewardComplete");
			_receiveIcon.SetActive (true);

			if (_isCreatureReceiveGacha == true)
			{
				if (simpledata._eventType == PurchaseEventType.ArenaWaveReward)
				{
					ChallengeArenaRewardPopup challengeArenaRewardPopup = (ChallengeArenaRewardPopup)PopupBase.GetPopup(PopupUINo.ChallengeArenaRewardPopup);
					ChallengeArenaView challengeArenaView = (ChallengeArenaView)ContentsViewBase.GetView(ViewNo.ChallengeArenaView);
					// The arena deck is switched off for the direction, and DeckOnAndWavePopup
					// turns it back on when the direction closes.
					challengeArenaView.DeckOff ();
					
					GambleDirectionPopup gambleDirectionPopop = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
					gambleDirectionPopop.OpenDirection(GambleType.NoRetry, _gachaCreatureDirectionData);
					gambleDirectionPopop.SetCloseAfterFunc(challengeArenaView.DeckOnAndWavePopup);
					
					challengeArenaRewardPopup.ClosePopup();
				}
				else
				{
					PurchaseEventPopup purchaseEventPopup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
					PurchaseEventListViewer purchaseEventListViewer = (PurchaseEventListViewer)ContentsViewBase.GetView (ViewNo.PurchaseEventListViewer);
					
					GambleDirectionPopup gambleDirectionPopop = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
					gambleDirectionPopop.OpenDirection(GambleType.NoRetry, _gachaCreatureDirectionData);
					gambleDirectionPopop.SetCloseAfterFunc(purchaseEventListViewer.OpenLastPurchaseEventPopup);
					
					purchaseEventPopup.ClosePopup();
				}
			}
			else if (_isItemReceiveGacha == true)
			{
				if (simpledata._eventType == PurchaseEventType.ArenaWaveReward)
				{
					ChallengeArenaRewardPopup challengeArenaRewardPopup = (ChallengeArenaRewardPopup)PopupBase.GetPopup(PopupUINo.ChallengeArenaRewardPopup);
					ChallengeArenaView challengeArenaView = (ChallengeArenaView)ContentsViewBase.GetView (ViewNo.ChallengeArenaView);
					challengeArenaView.DeckOff ();
					
					ItemGambleDirectionPopup itemGambleDirectionPopup = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
					itemGambleDirectionPopup.OpenDirection(GambleType.NoRetry, _gachaItemDirectionData);
					itemGambleDirectionPopup.SetCloseAfterFunc(challengeArenaView.DeckOnAndWavePopup);
					
					challengeArenaRewardPopup.ClosePopup();
				}
				else
				{
					PurchaseEventPopup purchaseEventPopup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
					PurchaseEventListViewer purchaseEventListViewer = (PurchaseEventListViewer)ContentsViewBase.GetView (ViewNo.PurchaseEventListViewer);

					ItemGambleDirectionPopup itemGambleDirectionPopup = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
					itemGambleDirectionPopup.OpenDirection(GambleType.NoRetry, _gachaItemDirectionData);
					itemGambleDirectionPopup.SetCloseAfterFunc(purchaseEventListViewer.OpenLastPurchaseEventPopup);
					
					purchaseEventPopup.ClosePopup();
				}
			}

			// Both flags are cleared every time, so a later claim without a ticket plays no
			// direction.
			_isCreatureReceiveGacha = false;
			_isItemReceiveGacha = false;
		}
		/// <summary>
		/// Shows the event popup's game object again and calls ReActiveEventPopup on it.
		/// </summary>
		void SetActivePurchaseEventPopup()
		{
			PurchaseEventPopup purchaseEventPopup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
			purchaseEventPopup.gameObject.SetActive(true);
			purchaseEventPopup.ReActiveEventPopup ();
		}
		/// <summary>
		/// Stores the two reward notice flags from the server. The main view's icons are redrawn
		/// only if the main view is the current view.
		/// </summary>
		void RefreshNewIcon(Response msg)
		{
			GSingleton<StorageUser>.instance.isGetRewardEvent = msg.new_mark_info.has_receive_reward;
			GSingleton<StorageUser>.instance.isGetRewardAttendanceEvent = msg.new_mark_info.has_receive_attendance_event_reward;

			if(ContentsViewBase.currentView.viewNo == ViewNo.MainUIView)
			{
				((MainUIView)ContentsViewBase.currentView).RefreshNewIcon();
			}
		}
		/// <summary>
		/// Opens the creature popup in book layout with a CreatureData built from the table id (id
		/// -1, level 1). The event popup is checked first, then the arena reward popup. Whichever
		/// is open is closed, and the creature popup's close callback reopens it. If neither is
		/// open, no callback is set.
		/// </summary>
		void OpenCreaturePopup(int craetureTableIndex)
		{
			CreaturePopup popup = ((CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup));
			popup.OpenPopup(new CreatureData( -1, craetureTableIndex, 1, 1, 0, 0, 0, false, 0, 0, 0, 0, 0,0,0,0)
			                , CreaturePopupStyle.LAYOUT_CREATUREBOOK);
			
			PurchaseEventPopup purchaseEventPopup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
			ChallengeArenaRewardPopup challengeArenaRewardPopup = (ChallengeArenaRewardPopup)PopupBase.GetPopup(PopupUINo.ChallengeArenaRewardPopup);

			if( purchaseEventPopup.isOpen == true)
			{
				PurchaseEventListViewer purchaseEventListViewer = (PurchaseEventListViewer)ContentsViewBase.GetView (ViewNo.PurchaseEventListViewer);
				popup.SetCloseAfterFunc(purchaseEventListViewer.OpenLastPurchaseEventPopup);
				purchaseEventPopup.ClosePopup();
			}
			else if(challengeArenaRewardPopup.isOpen == true)
			{
				ChallengeArenaView challengeArenaView = (ChallengeArenaView)ContentsViewBase.GetView(ViewNo.ChallengeArenaView);
				popup.SetCloseAfterFunc(challengeArenaView.DeckOnAndWavePopup);
				challengeArenaRewardPopup.ClosePopup();
			}
		}
		/// <summary>
		/// Works the same way as OpenCreaturePopup, with an ItemData built from the item table id.
		/// </summary>
		void OpenItemPopup(int itemTableIndex)
		{
			ItemPopup popup = ((ItemPopup)PopupBase.GetPopup(PopupUINo.ItemPopup));
			popup.OpenPopup(new ItemData(-1, itemTableIndex, 1, 1, 0), true);
			
			PurchaseEventPopup purchaseEventPopup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
			ChallengeArenaRewardPopup challengeArenaRewardPopup = (ChallengeArenaRewardPopup)PopupBase.GetPopup(PopupUINo.ChallengeArenaRewardPopup);

			if( purchaseEventPopup.isOpen == true)
			{
				PurchaseEventListViewer purchaseEventListViewer = (PurchaseEventListViewer)ContentsViewBase.GetView (ViewNo.PurchaseEventListViewer);
				popup.SetCloseAfterFunc(purchaseEventListViewer.OpenLastPurchaseEventPopup);
				purchaseEventPopup.ClosePopup();
			}
			else if(challengeArenaRewardPopup.isOpen == true)
			{
				ChallengeArenaView challengeArenaView = (ChallengeArenaView)ContentsViewBase.GetView(ViewNo.ChallengeArenaView);
				popup.SetCloseAfterFunc(challengeArenaView.DeckOnAndWavePopup);
				challengeArenaRewardPopup.ClosePopup();
			}
		}
	}
}

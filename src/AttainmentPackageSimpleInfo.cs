/*
 * Shows one reward row of an attainment package popup, either rank-up or adventure, and lets the
 * player claim it. OnInitialize caches the UI parts once, and OnSetSimpleInfo fills the value
 * label, two reward slots and the claim button from an AttainmentPackageSimpleData. Clicking the
 * claim button sends RECEIVE_ACHIEVE_PACKAGE. ResponseReward then records the claim in
 * StorageUser, applies and lists the rewards in a portrait popup, and copies currency totals from
 * the server. When that popup closes, DisableReceiveButton marks the row complete and, if a gacha
 * ticket came back, swaps the attainment popup for a gamble direction popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Creatures
{
	public class AttainmentPackageSimpleInfo : SimpleInfoBase 
	{
		/// <summary>
		/// Each kind of slot part is numbered in its own block of ten, and the loops in
		/// OnInitialize walk from the 01 to the 02 member. Each list therefore gets exactly two
		/// entries, and list index 0 or 1 is the slot number. A third slot would need new enum
		/// members, new loop bounds and a change to the fixed 2 in OnSetSimpleInfo.
		/// </summary>
		enum Parts
		{
			RankValue			= 0,
			AdventureValue		= 1,
			GetButton			= 2,
			CheckIcon			= 3,

			RewardIcon01		= 10,
			RewardIcon02		= 11,
			
			RewardValue01		= 20,
			RewardValue02		= 21,
			
			Rarity01			= 30,
			Rarity02			= 31,
			
			MaxRarity01			= 40,
			MaxRarity02			= 41,

			RewardButton01		= 50,
			RewardButton02		= 51,
		}

		/// <summary>
		/// Casts the base class's _current, so the cast fails if that field holds a different
		/// SimpleInfoBase subtype.
		/// </summary>
		public static AttainmentPackageSimpleInfo current { get {return (AttainmentPackageSimpleInfo)_current;}}
		
		UILabel _rankValue;
		UILabel _adventureValue;
		UIButton _getButton;
		UILabel _getButtonLabel;
		GameObject _checkIcon;
		
		/// <summary>
		/// Set inside the icon loop, so it ends up holding the second icon's atlas. Ticket and
		/// generic slots assign it back before setting a sprite name, so their names resolve
		/// against this atlas whatever the slot showed before.
		/// </summary>
		UIAtlas _baseAtlas;
		List<GameObject>	_rewardGroupList = new List<GameObject>();
		List<UISprite>		_rewardIconList = new List<UISprite>();
		List<UILabel>		_rewardItemValue = new List<UILabel>();
		List<UISprite>		_rarityIconList = new List<UISprite>();
		List<UISprite>		_rarityMaxIconList = new List<UISprite>();
		List<UIButton>		_rewardButtonList = new List<UIButton>();
		
		AttainmentPackageSimpleData _attainmentData;
		
		/// <summary>
		/// These are filled in ResponseReward and played in DisableReceiveButton once the reward
		/// popup closes. The two flags record which of them holds fresh data and are cleared when
		/// it is used.
		/// </summary>
		CreatureData _gachaCreatureDirectionData = new CreatureData();
		ItemData _gachaItemDirectionData = new ItemData();
		
		bool _isCreatureReceiveGacha;
		bool _isItemReceiveGacha;
		
		protected override void OnInitialize()
		{
			_rankValue				= GetPart<UILabel >(Parts.RankValue);
			_adventureValue 		= GetPart<UILabel >(Parts.AdventureValue);
			_getButton 				= GetPart<UIButton>(Parts.GetButton);
			// The handler is added only here, so calling OnSetSimpleInfo again never stacks extra
			// request handlers on the button.
			EventDelegate.Add(_getButton.onClick , this.RequestReward);
			
			// The first UILabel under the button is used as its caption, so the button needs at
			// least one label child or this index fails.
			_getButtonLabel 		= UI.GetUIChildList<UILabel>(_getButton.gameObject)[0];
			
			_checkIcon				= GetPart<GameObject>(Parts.CheckIcon);
			
			
			UISprite sprite = null;
			for(Parts i = Parts.RewardIcon01; i <= Parts.RewardIcon02; ++i)
			{
				sprite = GetPart<UISprite>(i);
				_baseAtlas = sprite.atlas;
				_rewardIconList.Add(sprite);
			}
			
			for(Parts i = Parts.RewardValue01; i <= Parts.RewardValue02; ++i)
			{
				_rewardItemValue.Add(GetPart<UILabel>(i));
			}
			
			for(Parts i = Parts.Rarity01; i <= Parts.Rarity02; ++i)
			{
				_rarityIconList.Add(GetPart<UISprite>(i));
			}
			
			for(Parts i = Parts.MaxRarity01; i <= Parts.MaxRarity02; ++i)
			{
				_rarityMaxIconList.Add(GetPart<UISprite>(i));
			}

			for(Parts i = Parts.RewardButton01; i <= Parts.RewardButton02; ++i)
			{
				_rewardButtonList.Add(GetPart<UIButton>(i));
			}
		}

		protected override void OnSetSimpleInfo(DataStructBase data) 
		{
			_attainmentData = (AttainmentPackageSimpleData)data;
			
			// Only the label that matches the popup type is shown and given text built from
			// _value. For any other type, neither label's visibility nor its text is changed.
			if(_attainmentData._popupType == AttainmentPackagePopup.AttainmentPopupType.RankUpType)
			{
				_rankValue.gameObject.SetActive(true);
				_adventureValue.gameObject.SetActive(false);
				_rankValue.text 	= Util.Text.StringFormat("Rank ",_attainmentData._value.ToString());
			}
			else if(_attainmentData._popupType == AttainmentPackagePopup.AttainmentPopupType.AdventureType)
			{
				_rankValue.gameObject.SetActive(false);
				_adventureValue.gameObject.SetActive(true);
				_adventureValue.text 	= Util.Text.StringFormat(" x", _attainmentData._value.ToString());
			}
			
			// There are always two slots. Each slot is shown first, then hidden if the data has
			// fewer reward types than its index. For example, with one reward type, slot 0 goes
			// through SetRewardIcons and slot 1's icon and count are hidden.
			for(int i = 0; i < 2; ++i)
			{
				_rewardIconList[i].gameObject.SetActive(true);
				_rewardItemValue[i].gameObject.SetActive(true);
				if(i >= _attainmentData._rewardTypeList.Count)
				{
					_rewardIconList[i].gameObject.SetActive(false);
					_rewardItemValue[i].gameObject.SetActive(false);
				}
				else
				{
					SetRewardIcons(_attainmentData, i);
				}
			}
			
			// The check icon and caption are reset before branching, so a previous call's state
			// does not carry over. The button is enabled only when _isPossibility is true and
			// _isComplte is false. Completed rows also get the check icon and the complete
			// caption.
			_checkIcon.SetActive(false);
			_getButtonLabel.text = Localization.Get("GetReward");
			if(_attainmentData._isPossibility == true)
			{
				if(_attainmentData._isComplte == true)
				{
					_getButton.isEnabled = false;
					_checkIcon.SetActive(true);
					_getButtonLabel.text = Localization.Get("GetRewardComplete");
				}
				else
				{
					_getButton.isEnabled = true;
				}
			}
			else
			{
				_getButton.isEnabled = false;
			}
		}

		/// <summary>
		/// A None type hides the whole slot. Otherwise the count reads x plus the value. Creatures
		/// and items instead get a portrait with rarity frames, no count, and a click that opens
		/// their detail popup. Tickets show x1 whatever the value, with a shop product image. Other
		/// types show a sprite for their item type. onClick is cleared first, so a slot that no
		/// longer holds a creature or item ends up with no click handler.
		/// </summary>
		void SetRewardIcons(AttainmentPackageSimpleData reward, int arrIdx)
		{
			
			if(reward._rewardTypeList[arrIdx] == ItemType.None)
			{
				_rewardIconList[arrIdx].gameObject.SetActive(false);
				_rewardItemValue[arrIdx].gameObject.SetActive(false);
				_rarityIconList[arrIdx].gameObject.SetActive(false);
				_rarityMaxIconList[arrIdx].gameObject.SetActive(false);
				return;
			}

			_rewardItemValue[arrIdx].text = Util.Text.StringFormat("x", reward._rewardValueList[arrIdx].ToString());
			_rewardItemValue[arrIdx].gameObject.SetActive(true);
			_rarityIconList[arrIdx].gameObject.SetActive(false);
			_rarityMaxIconList[arrIdx].gameObject.SetActive(false);
			
			_rewardButtonList[arrIdx].onClick.Clear();
			if(reward._rewardTypeList[arrIdx] == ItemType.Creature)
			{	
				Util.ATLAS.SetCreaturePortraitImage(reward._rewardIndexList[arrIdx], _rewardIconList[arrIdx], _rarityIconList[arrIdx], _rarityMaxIconList[arrIdx]);
				_rarityIconList[arrIdx].gameObject.SetActive(true);
				_rarityMaxIconList[arrIdx].gameObject.SetActive(true);
				_rewardItemValue[arrIdx].gameObject.SetActive(false);
				
				// NGUI finds the target method by its name string, so renaming OpenCreaturePopup
				// breaks this binding without a compile error. parameters[0] is that method's int
				// argument, the creature table index.
				EventDelegate param = new EventDelegate(this, "OpenCreaturePopup");
				param.parameters[0].value = reward._rewardIndexList[arrIdx];
				EventDelegate.Add(_rewardButtonList[arrIdx].onClick, param);
			}
			else if(reward._rewardTypeList[arrIdx] == ItemType.CreatureItem)
			{	
				Util.ATLAS.SetItemPortraitImage(reward._rewardIndexList[arrIdx], _rewardIconList[arrIdx], _rarityIconList[arrIdx], _rarityMaxIconList[arrIdx]);
				_rarityIconList[arrIdx].gameObject.SetActive(true);
				_rarityMaxIconList[arrIdx].gameObject.SetActive(true);
				_rewardItemValue[arrIdx].gameObject.SetActive(false);
				
				EventDelegate param = new EventDelegate(this, "OpenItemPopup");
				param.parameters[0].value = reward._rewardIndexList[arrIdx];
				EventDelegate.Add(_rewardButtonList[arrIdx].onClick, param);
			}	
			else if (reward._rewardTypeList[arrIdx] == ItemType.GachaTicket || reward._rewardTypeList[arrIdx] == ItemType.ItemGachaTicket)
			{
				_rewardItemValue[arrIdx].text = "x1";
				_rewardIconList[arrIdx].atlas = _baseAtlas;
				_rewardIconList[arrIdx].spriteName = TableShop.GetProductImage(reward._rewardIndexList[arrIdx]);
			}
			else
			{
				_rewardIconList[arrIdx].atlas = _baseAtlas;
				_rewardIconList[arrIdx].spriteName = Util.GameContents.GetItemTypeSpriteName(reward._rewardTypeList[arrIdx]);
			}
		}

		/// <summary>
		/// Opens the creature detail in book layout using a CreatureData built as (-1, table index,
		/// 1). Both popup types register the same callback, so the attainment popup reopens when
		/// the detail closes. For any other type no callback is set. The callback is registered
		/// before the attainment popup is closed.
		/// </summary>
		void OpenCreaturePopup(int craetureTableIndex)
		{	
			AttainmentPackagePopup attainment = (AttainmentPackagePopup)PopupBase.GetPopup(PopupUINo.AttainmentPackagePopup);
			MainUIView mainui = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
			CreaturePopup creaturePopup = (CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup);
			creaturePopup.OpenPopup(new CreatureData(-1, craetureTableIndex, 1), CreaturePopupStyle.LAYOUT_CREATUREBOOK);
			
			if(attainment._popupType == AttainmentPackagePopup.AttainmentPopupType.AdventureType)
			{
				creaturePopup.SetCloseAfterFunc(mainui.OpenAttainmentPackagePopup);
			}
			else if(attainment._popupType == AttainmentPackagePopup.AttainmentPopupType.RankUpType)
			{
				creaturePopup.SetCloseAfterFunc(mainui.OpenAttainmentPackagePopup);
			}
			attainment.ClosePopup();
		}
		
		/// <summary>
		/// Works like OpenCreaturePopup but for items: it opens the item detail with an ItemData
		/// built as (-1, table index, 1) and true as the second argument.
		/// </summary>
		void OpenItemPopup(int tableIndex)
		{
			AttainmentPackagePopup attainment = (AttainmentPackagePopup)PopupBase.GetPopup(PopupUINo.AttainmentPackagePopup);
			MainUIView mainui = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
			ItemPopup itemPopup = (ItemPopup)PopupBase.GetPopup(PopupUINo.ItemPopup);
			itemPopup.OpenPopup(new ItemData(-1, tableIndex, 1), true);
			
			if(attainment._popupType == AttainmentPackagePopup.AttainmentPopupType.AdventureType)
			{
				itemPopup.SetCloseAfterFunc(mainui.OpenAttainmentPackagePopup);
			}
			else if(attainment._popupType == AttainmentPackagePopup.AttainmentPopupType.RankUpType)
			{
				itemPopup.SetCloseAfterFunc(mainui.OpenAttainmentPackagePopup);
			}
			attainment.ClosePopup();
		}

		/// <summary>
		/// package_type is the popup type's int value, and achieve_package_index identifies this
		/// row's table entry. The server reply is handed to ResponseReward.
		/// </summary>
		void RequestReward()
		{
			creatures.Request msg = new creatures.Request();
			msg.serial = 1;
			msg.package_type = (int)_attainmentData._popupType;
			msg.achieve_package_index = _attainmentData._tableIndex;
			NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.RECEIVE_ACHIEVE_PACKAGE, msg, ResponseReward);
		}
		
		/// <summary>
		/// The claimed table index is appended to received_rewards of every entry in the list that
		/// matches the popup type, not just one of them. No check for duplicates is made.
		/// </summary>
		void ResponseReward(creatures.Response msg)
		{
			if(_attainmentData._popupType == AttainmentPackagePopup.AttainmentPopupType.RankUpType)
			{
				for(int i = 0; i < GSingleton<StorageUser>.instance.rankupPackageDataList.Count; i++)
				{
					GSingleton<StorageUser>.instance.rankupPackageDataList[i].received_rewards.Add(_attainmentData._tableIndex);
				}
			}else if(_attainmentData._popupType == AttainmentPackagePopup.AttainmentPopupType.AdventureType)
			{
				for(int i = 0; i < GSingleton<StorageUser>.instance.adventurePackageDataList.Count; i++)
				{
					GSingleton<StorageUser>.instance.adventurePackageDataList[i].received_rewards.Add(_attainmentData._tableIndex);
				}
			}
			
			// The popup is opened before its slots are filled. Closing it calls
			// DisableReceiveButton, which also plays any pending gacha direction.
			PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitSmallPopup);
			popup.OpenPopup();
			popup.SetPopupLabel("Title_GetReward", "Cont_GetPurchaseReward", string.Empty, false);
			popup.SetCloseAfterFunc(this.DisableReceiveButton);
			
			// Each reward's position in msg.rewards is used directly as its popup slot index. A
			// skipped entry therefore leaves that slot position unfilled.
			for(int i=0; i<msg.rewards.Count; i++)
			{
				// AchievePackageItem rewards get no slot and are not added here; the special box button
				// is refreshed at the end instead.
				if(msg.rewards[i].type == (int)ItemType.AchievePackageItem)
				{
					continue;
				}
				else if(msg.rewards[i].type == (int)ItemType.Creature)
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
					popup.SetPortraitFromTable(msg.rewards[i].creature.creature_data_id, i);
				}
				else if(msg.rewards[i].type == (int)ItemType.CreatureItem)
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
					popup.SetPortraitFromTableItem(msg.rewards[i].item.item_data_id, i);
				}
				else if (msg.rewards[i].type == (int)ItemType.GachaTicket)
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
					popup.SetSlotFromSprite(TableShop.GetProductImage(msg.rewards[i].value), 1, i);
					// The creature data is stored only when the reward carries a creature. If
					// several tickets arrive, the last one overwrites the earlier ones and only it
					// is played.
					if(msg.rewards[i].creature == null )
					{
						Debug.LogError("PushEventRewardSimpleInof.cs > Reward creature is null.");
					}
					else
					{
						_gachaCreatureDirectionData.InitializeCreature(msg.rewards[i].creature.creature_id, msg.rewards[i].creature.creature_data_id, msg.rewards[i].creature.level, msg.rewards[i].creature.skill_level, msg.rewards[i].creature.exp, msg.rewards[i].creature.plus_level, msg.rewards[i].creature.plus_bonus_rate, false, msg.rewards[i].creature.transcendence_level, msg.rewards[i].creature.transcendence_exp, msg.rewards[i].creature.skill_upgrade_level, 0, msg.rewards[i].creature.equip_item_id_weapon, msg.rewards[i].creature.equip_item_id_protection, msg.rewards[i].creature.equip_item_id_accessory, msg.rewards[i].creature.equip_item_id_rune);
						_isCreatureReceiveGacha = true;
					}
				}
				else if (msg.rewards[i].type == (int)ItemType.ItemGachaTicket)
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
					popup.SetSlotFromSprite(TableShop.GetProductImage(msg.rewards[i].value), 1, i);
					if(msg.rewards[i].item == null )
					{
						Debug.LogError("PushEventRewardSimpleInof.cs > Reward creature is null.");
					}
					else
					{	
						_gachaItemDirectionData.InitializeItem(msg.rewards[i].item.item_id, msg.rewards[i].item.item_data_id, msg.rewards[i].item.level, msg.rewards[i].item.exp, msg.rewards[i].item.option_data_id, msg.rewards[i].item.item_lock);
						_isItemReceiveGacha = true;
					}
				}
				else
				{	
					// The message opens when current gold plus the reward reaches or passes the
					// limit. For example, with a limit of 1000 and gold at 900, a reward of 100
					// gives 1000 <= 1000 and shows it. Gold is not passed to AddReward, and the
					// reward slot is still filled.
					if(msg.rewards[i].type == (int)ItemType.Gold)
					{
		 				if(TableInitData.GetUserGoldMaxLimit (1) <= GSingleton<StorageUser>.instance.gold + msg.rewards[i].value)
						{
							// 골드 최대 수량 넘어가는 경우엔 메시지 띄워줌.
							string key = "CannotTakeGold";
							InstancePopup.OpenAndSetPopup(key , true);
						}
					}
					
					// Only the five expansion types change slot counts here. Every type in this
					// branch still gets a sprite slot showing its value.
					if(msg.rewards[i].type == (int)ItemType.InventoryExpansion)
					{
						GSingleton<StorageUser>.instance.AddCreatureSlot(msg.rewards[i].value);
					}
					else if(msg.rewards[i].type == (int)ItemType.WeaponInventoryExpansion)
					{
						GSingleton<StorageUser>.instance.AddItemWeaponSlot(msg.rewards[i].value);
					}
					else if(msg.rewards[i].type == (int)ItemType.ProtectionInventoryExpansion)
					{
						GSingleton<StorageUser>.instance.AddItemProtectionSlot(msg.rewards[i].value);
					}
					else if(msg.rewards[i].type == (int)ItemType.AccessoryInventoryExpansion)
					{
						GSingleton<StorageUser>.instance.AddItemAccessorySlot(msg.rewards[i].value);
					}
					else if(msg.rewards[i].type == (int)ItemType.RuneInventoryExpansion)
					{
						GSingleton<StorageUser>.instance.AddItemRuneSlot(msg.rewards[i].value);
					}
					
					popup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName((ItemType)msg.rewards[i].type), msg.rewards[i].value, i);
				}
			}	
			
			// These totals from the server overwrite the local values after the loop, so any
			// currency changed during the loop ends up matching the server.
			GSingleton<StorageUser>.instance.gold 		= msg.server_gold;
			GSingleton<StorageUser>.instance.gem 		= msg.server_gem;
			GSingleton<StorageUser>.instance.creaturePoint	= msg.server_cp;
			GSingleton<StorageUser>.instance.actionPoint	= msg.server_ap;
			GSingleton<StorageUser>.instance.battlePoint	= msg.server_bp;
			GSingleton<StorageUser>.instance.sweep_ticket	= msg.server_sweep_ticket;

			ContentsViewBase._topUserInfo.RefreshData();
			
			MainUIView mainUI = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
			// The main view may not exist, so its special box and daily gem refreshes run only
			// when it is found.
			if(mainUI != null)
			{
				mainUI.RefreshSpecialBox();
				mainUI.RefreshDailyGemButton();
			}		
		}

		/// <summary>
		/// Sets both flags on the shared data, so showing this row again displays it as complete.
		/// If both a creature and an item ticket were received, only the creature direction plays
		/// here. _isItemReceiveGacha then stays true until a later call.
		/// </summary>
		void DisableReceiveButton()
		{
			_attainmentData._isPossibility = true;
			_attainmentData._isComplte = true;
			_getButton.isEnabled = false;
			_getButtonLabel.text = Localization.Get("GetRewardComplete");
			_checkIcon.SetActive(true);
			
			if(_isCreatureReceiveGacha)
			{	
				AttainmentPackagePopup attainment = (AttainmentPackagePopup)PopupBase.GetPopup(PopupUINo.AttainmentPackagePopup);
				MainUIView mainui = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
				GambleDirectionPopup gambleDirectionPopup = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
				gambleDirectionPopup.OpenDirection(GambleType.NoRetry, _gachaCreatureDirectionData);
				gambleDirectionPopup.SetCloseAfterFunc(mainui.ReOpenAttainmentPackagePopup);
				attainment.ClosePopup();
				_isCreatureReceiveGacha = false;
			}
			else if(_isItemReceiveGacha)
			{				
				AttainmentPackagePopup attainment = (AttainmentPackagePopup)PopupBase.GetPopup(PopupUINo.AttainmentPackagePopup);
				MainUIView mainui = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
				ItemGambleDirectionPopup itemgambleDirectionPopup = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
				itemgambleDirectionPopup.OpenDirection(GambleType.NoRetry, _gachaItemDirectionData);
				itemgambleDirectionPopup.SetCloseAfterFunc(mainui.ReOpenAttainmentPackagePopup);
				attainment.ClosePopup();
				_isItemReceiveGacha = false;
			}
		}
	}
}

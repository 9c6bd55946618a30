/*
 * Special mix shop popup with two tabs: fixed recipes taken from the mix recipe table, and limited
 * recipes that the server currently lists. Opening the popup sends a recipe request, and the reply
 * rebuilds the limited list and then shows the fixed tab. A row click stores the row index in
 * _orderIndex and checks for five material creatures and enough currency. It then shows a
 * confirmation whose OK calls BuyItem. The purchase reply removes the materials, adds the new
 * creature and plays a reveal that chains into CreaturePopup and back to this popup. The reply
 * reads the row through _type and _orderIndex, so both must still describe the clicked row when it
 * arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{

	// 하이브리드(특수 조합) 상자
	public class SpecialMixPopup : ListPopupBase
	{
		private enum Parts
		{
			Value_1 = 3,		// gold 보유량
			Value_2 = 4,		// gem 보유량

			TabList = 6,		// tab 리스트
		}

		private enum SpecialMixType
		{
			Fixed = 1,			// fixed
			Limited = 2,		// limited
		}

		/// <summary>
		/// Holds the tab being shown. BuyItem and ReponseBuyItem cast the stored row by this value,
		/// and its numbers double as the tab button keys.
		/// </summary>
		private SpecialMixType		_type = SpecialMixType.Fixed;

		private UILabel				_value_1;
		private UILabel				_value_2;

		private UIGrid				_tabGrid;
		/// <summary>
		/// Keys 1 and 2 select the fixed and limited buttons, matching the SpecialMixType values
		/// used by TabRefresh.
		/// </summary>
		public Dictionary<int, UIButton> _tabButtonList = new Dictionary<int, UIButton>();

		private List<SpecialMixFixedSimpleData> _fixedMixInfoList = new List<SpecialMixFixedSimpleData>();
		/// <summary>
		/// True when the last server reply listed any recipe at all, even if none matched a limited
		/// table row, in which case the limited tab opens empty.
		/// </summary>
		private bool				_isLimitedList = false;
		private List<SpecialMixLimitedSimpleData> _limitedMixInfoList = new List<SpecialMixLimitedSimpleData>();

		/// <summary>
		/// Set by a successful purchase reply and cleared once OpenGetCreaturePopup has shown the
		/// creature, so the creature popup appears once per purchase.
		/// </summary>
		private bool				_isCreatureReceiveGacha = false;
		private CreatureData 		_gachaCreatureDirectionData = new CreatureData();

		/// <summary>
		/// Row index of the pending purchase, or -1 when there is none.
		/// </summary>
		private int					_orderIndex = -1;


		public SpecialMixPopup() {}


		public override void OnInitialize ()
		{
			base.OnInitialize();

			_value_1		= GetPart<UILabel>(Parts.Value_1);
			_value_2		= GetPart<UILabel>(Parts.Value_2);

			_tabGrid		= GetPart<UIGrid>(Parts.TabList);
			// The button keys come from this child list; key 1 opens the fixed tab and key 2 opens
			// the limited tab.
			_tabButtonList	= UI.GetUIChildList<UIButton>(_tabGrid.gameObject);

			EventDelegate.Add(_tabButtonList[1].onClick, OpenFixed);
			EventDelegate.Add(_tabButtonList[2].onClick, OpenLimited);
		}


		public override void OpenPopup(bool isIndependent)
		{
			base.OpenPopup(isIndependent);

			// The fixed list is not built here; it appears only when the server reply reaches
			// SetLimitedListItem.
			SendLimitedSpecialMixList();
		}


		// 특수조합 리스트 셋팅
		public void SetLimitedListItem(creatures.Response msg)
		{
			_limitedMixInfoList.Clear();			// 초기화 먼저 해주고

			if(msg.mix_recipe_list.Count != 0)
			{
				Dictionary<int, TableMixRecipeData> sheet = TableMixRecipe.GetSheet();

				// Each server recipe id is matched by a linear scan of the table for a LimitedMix
				// row with that number. Ids with no such row are dropped, so the list can be
				// shorter than the reply.
				foreach( creatures.Response.MixRecipeInfo mixRecipeData in msg.mix_recipe_list )
				{
					foreach( TableMixRecipeData mixData in sheet.Values)
					{
						if( mixData.recipeType == MixRecipeType.LimitedMix &&
						   mixRecipeData.mix_recipe_id == mixData.no )
						{
							SpecialMixLimitedSimpleData simpleInfo = new SpecialMixLimitedSimpleData(mixData, mixRecipeData.start_time, mixRecipeData.end_time, mixRecipeData.remain_time);
							_limitedMixInfoList.Add(simpleInfo);
							break;
						}
					}
				}

				_isLimitedList = true;
			}
			else
			{
				_isLimitedList = false;
			}

			OpenFixed();		// 위에서 limited에 제대로 셋팅을 했든 못했든, 일단 fixed에 셋팅을 해줘야한다
		}


		// 보유 재화 셋팅
		private void SetText()
		{
			// Both labels show the current StorageUser balance with thousands separators, and the
			// first child sprite of each is set to its currency icon.
			_value_1.gameObject.SetActive(true);
			_value_1.text = UI.AddThousandComma(GSingleton<StorageUser>.instance.gold);
			UI.GetUIChildList<UISprite>(_value_1.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gold);

			_value_2.gameObject.SetActive(true);
			_value_2.text = UI.AddThousandComma(GSingleton<StorageUser>.instance.gem);
			UI.GetUIChildList<UISprite>(_value_2.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gem);
		}


		private void TabRefresh()
		{
			// The button of the shown tab is disabled and the other one enabled, so only a switch
			// to the other tab can be clicked.
			switch(_type)
			{
				case SpecialMixType.Fixed:
				{
					_tabButtonList[(int)SpecialMixType.Fixed].isEnabled = false;
					_tabButtonList[(int)SpecialMixType.Limited].isEnabled = true;
				}
				break;

				case SpecialMixType.Limited:
				{
					_tabButtonList[(int)SpecialMixType.Fixed].isEnabled = true;
					_tabButtonList[(int)SpecialMixType.Limited].isEnabled = false;
				}
				break;
			}
		}


		#region OpneFixedorLimited
		private void OpenFixed()
		{
			// 초기화 및 셋팅
			_type = SpecialMixType.Fixed;
			SetText();
			TabRefresh();

			// Old rows are cleared before the gap is set and the list rebuilt, so rows from the
			// other tab never remain.
			ClearAllDataList();
			SetSimpleInfoGap(244, 1);			// linedUp의 좌우, 상하 간격을 결정

			// The fixed list is rebuilt from the whole recipe table on every call, keeping only
			// FixedMix rows.
			_fixedMixInfoList.Clear();

			Dictionary<int, TableMixRecipeData>	sheet = TableMixRecipe.GetSheet();
			foreach(TableMixRecipeData mixData in sheet.Values)
			{
				if( mixData.recipeType == MixRecipeType.FixedMix )
				{
					SpecialMixFixedSimpleData simpleInfo = new SpecialMixFixedSimpleData(mixData);
					_fixedMixInfoList.Add(simpleInfo);
				}
			}

			SetDataListWithRefresh<SpecialMixFixedSimpleData>(ListPopupType.SpecialMixFixedSimpleInfo, _fixedMixInfoList);

			// Delegates are matched to rows by position in _simpleInfoList, which the call above
			// has just filled.
			for(int i = 0; i < _simpleInfoList.Count; ++i)
			{
				SpecialMixFixedSimpleInfo fixedSimpleInfo = (SpecialMixFixedSimpleInfo)_simpleInfoList[i];
				SpecialMixFixedSimpleData fixedData = (SpecialMixFixedSimpleData)fixedSimpleInfo.infoData;

				// The handler is bound by its method name. Its first parameter ends up holding the
				// row index i, which arrives in OnBuyItemFixed as order.
				EventDelegate ed = new EventDelegate(this, "OnBuyItemFixed");
				ed.parameters[0].value = fixedData;
				ed.parameters[0].value = i;
				fixedSimpleInfo.SetSimpleInfoFuncUnit(ed);
			}
		}


		// LimitedList 오픈
		private void OpenLimited()
		{
			// 리스트 갯수 체크
			if(_isLimitedList == false)
			{
				// With no server recipes, a notice is shown and the tab, the list and _type stay
				// as they were.
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Notice", "NoList_PurchaseEventDescription");
				return;
			}

			_type = SpecialMixType.Limited;
			SetText();
			TabRefresh();

			ClearAllDataList();
			// Limited rows use a gap of 270 instead of 244. The list is the one last built by
			// SetLimitedListItem and is not fetched again here.
			SetSimpleInfoGap(270, 1);

			SetDataListWithRefresh<SpecialMixLimitedSimpleData>(ListPopupType.SpecialMixLimitedSimpleInfo, _limitedMixInfoList);

			for(int i = 0; i < _simpleInfoList.Count; ++i)
			{
				SpecialMixLimitedSimpleInfo limitedSimpleInfo = (SpecialMixLimitedSimpleInfo)_simpleInfoList[i];
				SpecialMixLimitedSimpleData limitedData = (SpecialMixLimitedSimpleData)limitedSimpleInfo.infoData;

				// Bound by method name like the fixed rows, so a click on row i calls
				// OnBuyItemLimited with order = i.
				EventDelegate ed = new EventDelegate(this, "OnBuyItemLimited");
				ed.parameters[0].value = limitedData;
				ed.parameters[0].value = i;
				limitedSimpleInfo.SetSimpleInfoFuncUnit(ed);
			}
		}

		#endregion


		// 특수 조합팝업 재열기
		private void OpenGetCreaturePopup()
		{
			// Runs as the close callback of the reveal popup. When the creature popup closes in
			// turn, MainUIView reopens the special mix popup.
			if(_isCreatureReceiveGacha)
			{
				MainUIView mainUIView = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);

				CreaturePopup popup = (CreaturePopup)GetPopup(PopupUINo.CreaturePopup);
				popup.OpenPopup(_gachaCreatureDirectionData);
				popup.SetCloseAfterFunc(mainUIView.OpenSpecialMixPopup);

				_isCreatureReceiveGacha = false;
			}
		}


		#region SpecialMix

		// Limited
		private void SendLimitedSpecialMixList()
		{
			creatures.Request msg = new creatures.Request();
			msg.serial = 1;

			// The reply goes to ResponseSpecialMixList, which passes it straight to
			// SetLimitedListItem.
			NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_SPECIAL_MIX_RECIPE, msg, ResponseSpecialMixList);
		}


		private void ResponseSpecialMixList(creatures.Response msg)
		{
			SetLimitedListItem(msg);
		}


		// BuyItem
		public void OnBuyItemFixed(int order)
		{
			// Cleared first so that any early return leaves no pending row for BuyItem or the
			// reply.
			_orderIndex = -1;

			// At least five material creatures must be attached to the row; with four, the caution
			// popup is shown and nothing else happens.
			if( ((SpecialMixFixedSimpleInfo)_simpleInfoList[order]).mixInvenId.Count < 5 )
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughCreatureForSpecialCreature");
				return;
			}

			_orderIndex = order;

			SpecialMixFixedSimpleData data = (SpecialMixFixedSimpleData)_simpleInfoList[order].infoData;

			// A false result means the player cannot afford the row's shop price. The popup then
			// links gems to the charge shop and gold to the gold shop, and any other cost type
			// simply stops.
			if(Util.GameContents.LackGoodsCheck(data._shopIndex) == false)
			{
				switch(TableShop.GetBuyCostType(data._shopIndex))
				{
					case ItemType.Gem:
						{
							GlobalSystemPopup.OpenPopup();
							GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGem", true);
							GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(OpenChargeShop));
						}
						break;

					case ItemType.Gold:
						{
							GlobalSystemPopup.OpenPopup();
							GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
							GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(OpenGoldShop));
						}
						break;
				}

				return;
			}

			// The price is only displayed here; the purchase starts in BuyItem when the
			// confirmation's OK is pressed.
			int beforeCost = TableShop.GetBuyCostAmount(data._shopIndex);

			PortraitPopup popup = (PortraitPopup)GetPopup(PopupUINo.PortraitLargePopup);
			popup.OpenPopup(true);
			popup.SetConfirmationFunc(BuyItem);
			popup.SetPopupLabel("Title_SpecialCreature", "SpecialCreatureWarning1");

			switch(TableShop.GetBuyCostType(data._shopIndex))
			{
				case ItemType.Gem:
					popup.SetCostValue(beforeCost, ItemType.Gem);
					break;

				case ItemType.Gold:
					popup.SetCostValue(beforeCost, ItemType.Gold);
					break;
			}

			// Each material creature fills the next portrait slot, counting up from 0, in
			// mixInvenId order.
			int count = 0;
			for(int i = 0; i < ((SpecialMixFixedSimpleInfo)_simpleInfoList[order]).mixInvenId.Count; ++i)
			{
				popup.SetPortraitFromMyCreature(((SpecialMixFixedSimpleInfo)_simpleInfoList[order]).mixInvenId[i], count);
				++count;
			}
		}


		public void OnBuyItemLimited(int order)
		{
			_orderIndex = -1;

			// The same five-creature rule as the fixed rows applies to limited rows.
			if( ((SpecialMixLimitedSimpleInfo)_simpleInfoList[order]).mixInvenId.Count < 5 )
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughCreatureForSpecialCreature");
				return;
			}

			_orderIndex = order;

			SpecialMixLimitedSimpleData data = (SpecialMixLimitedSimpleData)_simpleInfoList[order].infoData;

			if(Util.GameContents.LackGoodsCheck(data._shopIndex) == false)
			{
				switch(TableShop.GetBuyCostType(data._shopIndex))
				{
					case ItemType.Gem:
						{
							GlobalSystemPopup.OpenPopup();
							GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGem", true);
							GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(OpenChargeShop));
						}
						break;

					case ItemType.Gold:
						{
							GlobalSystemPopup.OpenPopup();
							GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
							GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(OpenGoldShop));
						}
						break;
				}

				return;
			}

			int beforeCost = TableShop.GetBuyCostAmount(data._shopIndex);

			// Limited purchases are confirmed through the system popup with a localized sentence
			// holding the price and the result creature's name, instead of portraits.
			GlobalSystemPopup.OpenPopup();

			switch(TableShop.GetBuyCostType(data._shopIndex))
			{
				case ItemType.Gem:
					{
						string text = Util.Localize.GetLocalizeText("Cont_UseRubyAndAcquired", beforeCost, data._mixResultName);
						GlobalSystemPopup.SetPopup("Title_SpecialCreature", text, true);
					}
					break;

				case ItemType.Gold:
					{
						string text = Util.Localize.GetLocalizeText("Cont_UseGoldAndAcquired", beforeCost, data._mixResultName);
						GlobalSystemPopup.SetPopup("Title_SpecialCreature", text, true);
					}
					break;
			}

			GlobalSystemPopup.SetConfirmationFunc(BuyItem);
		}


		// PacketSend
		private void BuyItem()
		{
			// _orderIndex is set only after a click passes every check, so here it points at the
			// confirmed row.
			if(_type == SpecialMixType.Fixed)
			{
				SpecialMixFixedSimpleData fixedSimpleData = (SpecialMixFixedSimpleData)_simpleInfoList[_orderIndex].infoData;

				// If SpecialMixCreature returns false, the player is sent to the shop linked to
				// the row's price and no reply is awaited.
				if( GSingleton<PurchaseManager>.instance.SpecialMixCreature(fixedSimpleData._shopIndex,
				                                            ((SpecialMixFixedSimpleInfo)_simpleInfoList[_orderIndex]).mixInvenId,
				                                            fixedSimpleData._no,
				                                            ReponseBuyItem) == false )
				{
					OpenShop(fixedSimpleData._shopIndex);
				}
			}
			else		// Limited
			{
				SpecialMixLimitedSimpleData limitedSimpleData = (SpecialMixLimitedSimpleData)_simpleInfoList[_orderIndex].infoData;

				if( GSingleton<PurchaseManager>.instance.SpecialMixCreature(limitedSimpleData._shopIndex,
				                                            ((SpecialMixLimitedSimpleInfo)_simpleInfoList[_orderIndex]).mixInvenId,
				                                            limitedSimpleData._no,
				                                            ReponseBuyItem) == false )
				{
					OpenShop(limitedSimpleData._shopIndex);
				}
			}
		}


		// PacketReceive
		private void ReponseBuyItem(creatures.Response msg)
		{
			// A nonzero error code is shown as raw digits and leaves the inventory unchanged.
			if(msg.error_code != 0)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", msg.error_code.ToString());
				return;
			}

			// With no pending row the reply is ignored, because the materials to remove could not
			// be found.
			if(_orderIndex < 0)
			{
				return;
			}

			if(_type == SpecialMixType.Fixed)
			{
				// Material creatures are removed from local storage by inventory id, using the
				// row's list cast according to _type.
				foreach(int number in ((SpecialMixFixedSimpleInfo)_simpleInfoList[_orderIndex]).mixInvenId)
				{
					GSingleton<StorageUser>.instance.InvenCreatureAsRemove(number);
				}
			}
			else
			{
				foreach(int number in ((SpecialMixLimitedSimpleInfo)_simpleInfoList[_orderIndex]).mixInvenId)
				{
					GSingleton<StorageUser>.instance.InvenCreatureAsRemove(number);
				}
			}

			// Only the first reward entry is read. This copy feeds the reveal and the later
			// CreaturePopup, separately from the creature added to storage below.
			_gachaCreatureDirectionData.InitializeCreature
			(
				msg.rewards[0].creature.creature_id,
				msg.rewards[0].creature.creature_data_id,
				msg.rewards[0].creature.level,
				msg.rewards[0].creature.skill_level,
				msg.rewards[0].creature.exp,
				msg.rewards[0].creature.plus_level,
				msg.rewards[0].creature.plus_bonus_rate,
				false,
				msg.rewards[0].creature.transcendence_level,
				msg.rewards[0].creature.transcendence_exp,
				msg.rewards[0].creature.skill_upgrade_level,
				0,
				msg.rewards[0].creature.equip_item_id_weapon,
				msg.rewards[0].creature.equip_item_id_protection,
				msg.rewards[0].creature.equip_item_id_accessory,
				msg.rewards[0].creature.equip_item_id_rune
			);

			GSingleton<StorageUser>.instance.AddCreature(
				msg.rewards[0].creature.creature_id,
				msg.rewards[0].creature.creature_data_id,
				msg.rewards[0].creature.level,
				msg.rewards[0].creature.exp,
				msg.rewards[0].creature.skill_level,
				msg.rewards[0].creature.plus_level,
				msg.rewards[0].creature.plus_bonus_rate,
				false,
				msg.rewards[0].creature.transcendence_level,
				msg.rewards[0].creature.transcendence_exp
			);

			// Gold is replaced with the server's total, then the top bar and this popup's balance
			// labels are refreshed.
			GSingleton<StorageUser>.instance.gold = msg.server_gold;
			ContentsViewBase._topUserInfo.RefreshData(ItemType.Gold);
			SetText();

			_orderIndex = -1;

			// The flag set below lets OpenGetCreaturePopup act when this reveal closes.
			GambleDirectionPopup popup = (GambleDirectionPopup)GetPopup(PopupUINo.GambleDirectionPopup);
			popup.OpenDirection(GambleType.NoRetry, _gachaCreatureDirectionData, 0);
			popup.SetCloseAfterFunc(OpenGetCreaturePopup);
			_isCreatureReceiveGacha = true;
		}
		
		
		private void OpenShop(int shopNo)
		{
			ShopCategory category = TableShop.GetLinkedShop(shopNo);
			
			// The gold shop always opens. Other categories open only if they are not None and not
			// beyond NormalShop in the enum order; otherwise nothing happens.
			if(category != ShopCategory.GoldShop)
			{
				if( category == ShopCategory.None || category > ShopCategory.NormalShop )
				{
					return;
				}
			}
			
			ShopPopup popup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
			popup.OpenPopup(category);
			
			// This popup closes after the shop opens, on every path that reaches this point.
			ClosePopup();
		}
		
		
		// 상점열기
		private void OpenChargeShop()
		{
			// Opened from the gem shortage notice; this popup closes after the charge shop opens.
			ShopPopup popup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
			popup.OpenPopup(ShopCategory.Charge);

			ClosePopup();
		}
		
		
		private void OpenGoldShop()
		{
			// Opened from the gold shortage notice; this popup closes after the gold shop opens.
			ShopPopup popup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
			popup.OpenPopup(ShopCategory.GoldShop);
			
			ClosePopup();
		}

		#endregion
	}
}

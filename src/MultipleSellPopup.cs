/*
 * Confirmation popup for selling every creature or item selected in an Inventory in a single
 * server request. SetInventory and type must be set before OpenPopup, and the selection must stay
 * unchanged until the server responds. OpenPopup totals the sale price and picks the warning
 * texts. BtnDone checks the gold cap and may ask for confirmation before SendMuiltiSell.
 * ResponseSellCreature then removes the sold entries locally, takes the gold from the server and
 * refreshes the sell view.
 */
using UnityEngine;
using System.Collections.Generic;

using creatures;

namespace Creatures
{
	public class MultipleSellPopup : PopupBase
	{
		/// <summary>
		/// Part indices for GetPart. TotalGoldValue is 1, and the three message labels are 10, 11
		/// and 12.
		/// </summary>
		public enum Parts
		{
			Title		= 0,			// 타이틀.
			TotalGoldValue,				// Gold 값.
			Done		= 3,			// 확인.
			Message01	= 10,			// 메세지 1.
			Message02,					// 메세지 2.
			Message03,					// 메세지 3.
		}
		
		private InventoryType	_type;		// Creature or Item.
		
		private UILabel			_labelTitle;		// 제목.
		private UILabel			_labelDesc01;		// 설명.
		private UILabel			_labelDesc02;		// 설명.
		private UILabel			_labelDesc03;		// 설명.
		private UILabel			_labelGold;			// 골드수치.
		
		private UIButton		_btnDone;
		
		private Inventory _inventory;
		
		public InventoryType type { get { return _type; } set { _type = value; } }
		
		public override void OnInitialize()
		{
			this._labelTitle 	= GetPart<UILabel>(Parts.Title);
			this._labelDesc01 	= GetPart<UILabel>(Parts.Message01);
			this._labelDesc02 	= GetPart<UILabel>(Parts.Message02);
			this._labelDesc03 	= GetPart<UILabel>(Parts.Message03);
			this._labelGold 	= GetPart<UILabel>(Parts.TotalGoldValue);
			
			this._btnDone = GetPart<UIButton>(Parts.Done);
			EventDelegate.Add(this._btnDone.onClick, new EventDelegate.Callback(this.BtnDone));
		}
		
		public override void OpenPopup(bool isIndependent = true)
		{
			base.OpenPopup(isIndependent);
			
			// 판매 가격 책정.
			float total_price = 0f;
			// Set when any selected creature is rarity 3 or higher, at max level, or upgraded. For
			// items, the checks are rarity 3 or higher, or max level.
			bool check_msg01 = false;

			for (int cnt=0; cnt < this._inventory.selectedIds.Count; cnt++)
			{
				if(this.type == InventoryType.CreatureInv)
				{ 	// Creature Data.
					CreatureData cdata = GSingleton<StorageUser>.instance.invenCreatures[this._inventory.selectedIds[cnt]];
					float price = TableCreature.GetSellGoldWithLevel(cdata.tableIndex, cdata.level);
					
					total_price += price;

					if(TableCreature.GetRarity(cdata.tableIndex) >=  3)
					{ 	// 3 Rank 이상.
						check_msg01 = true;
					}
					else if(TableCreature.GetMaxLevel(cdata.tableIndex) <= cdata.level)
					{ 	// 만랩 크리쳐.
						check_msg01 = true;
					}
					else if(cdata.upgradePlus > 0)
					{
						check_msg01 = true;
					}
				}
				else
				{
					ItemData idata = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(this._inventory.selectedIds[cnt]);
					float price = TableCreatureItem.GetSellGoldWithLevel(idata.tableIndex, idata.level);
					
					total_price += price;

					if(TableCreatureItem.GetItemRarity(idata.tableIndex) >= 3)
					{ 	// 3 Rank 이상.
						check_msg01 = true;
					}
					else if(TableCreatureItem.GetItemMaxLevel(idata.tableIndex) <= idata.level)
					{ 	// 만랩 크리쳐.
						check_msg01 = true;
					}

				}
			}
			
			// Shows the float total as text. For example, three creatures worth 500 each show
			// 1500.
			_labelGold.text = "" + total_price;
			
			if(this.type == InventoryType.CreatureInv)
			{
				this._labelTitle.text = Localization.Get("Title_CreatureSell");
			}
			else
			{
				this._labelTitle.text = Localization.Get("Title_CreatureItemSell");
			}
			
			if(check_msg01)
			{
				if(this.type == InventoryType.CreatureInv)
				{
					this._labelDesc01.text = Localization.Get("Cont_CreatureSellWarning3");
				}
				else
				{
					this._labelDesc01.text = Localization.Get("Cont_CreatureItemSellWarning1");
				}
				
				this._labelDesc01.gameObject.SetActive(true);
			}
			else
			{
				this._labelDesc01.gameObject.SetActive(false);
			}
			
			if(this.type == InventoryType.CreatureInv)
			{
				// The count line uses the number of selected ids. For example, four selected fills
				// in 4.
				this._labelDesc02.text = Util.Localize.GetLocalizeText("Cont_CreatureSellWarning4", new object[]{ this._inventory.selectedIds.Count });
			}
			else
			{
				this._labelDesc02.text = Util.Localize.GetLocalizeText("Cont_CreatureItemSellWarning2", new object[]{ this._inventory.selectedIds.Count });
			}
		}
		
		/// <summary>
		/// 확인 버튼.
		/// </summary>
		public void BtnDone()
		{
			// 골드 예외처리.
			int total_price = 0;
			bool check_msg02 = false;
			
			for (int cnt=0; cnt < this._inventory.selectedIds.Count; cnt++)
			{
				if(this.type == InventoryType.CreatureInv)
				{ 	// Creature Data.
					CreatureData cdata = GSingleton<StorageUser>.instance.invenCreatures[this._inventory.selectedIds[cnt]];
					total_price += TableCreature.GetSellGoldWithLevel(cdata.tableIndex, cdata.level);
					
					if(cdata.IsItem())
					{
						check_msg02 = true;
					}
				}
				else
				{
					ItemData idata = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(this._inventory.selectedIds[cnt]);
					total_price += TableCreatureItem.GetSellGoldWithLevel(idata.tableIndex, idata.level);
				}
			}

			// The sale is refused when it would push gold past the cap. For example, with a cap of
			// 1,000,000, gold of 990,000 and a sale of 20,000, the total is 1,010,000 and the sale
			// is blocked. Landing exactly on the cap is allowed.
			if(TableInitData.GetUserGoldMaxLimit(1) < GSingleton<StorageUser>.instance.gold + total_price)
			{
				GlobalSystemPopup.OpenPopup();
				
				if(this.type == InventoryType.CreatureInv)
				{
					GlobalSystemPopup.SetPopup("Title_CannotSellProduct", "Cont_CannotSellCreature", false);
				}
				else
				{
					GlobalSystemPopup.SetPopup("Title_CannotSellProduct", "Cont_CannotSellItem", false);
				}

				return;
			}

			// Only creatures for which IsItem() is true trigger the caution. SendMuiltiSell then
			// runs only after the player confirms. Item sales skip this check.
			if(check_msg02)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CreatureSellWarning3", true);
				GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(this.SendMuiltiSell));
			}
			else
			{
				SendMuiltiSell();
			}
		}
		
		/// <summary>
		/// Inventory 정보 세팅.
		/// </summary>
		/// <param name="_Inventory">Inventory.</param>
		public void SetInventory(Inventory _Inventory)
		{
			this._inventory = _Inventory;
		}
		
		private void SendMuiltiSell()
		{
			creatures.Request req = new creatures.Request();

			// All selected ids go into one list, so the whole selection is sold in a single
			// request.
			System.Collections.Generic.List<int> idList = new System.Collections.Generic.List<int>();
			for (int cnt=0; cnt < this._inventory.selectedIds.Count; cnt++)
			{
				idList.Add(this._inventory.selectedIds[cnt]);
			}

			if(this.type == InventoryType.CreatureInv)
			{
				req.creature_list = idList;
				// Creatures and items use different commands but share one response handler, which
				// branches on type again.
				SendGameServer(creatures.C2S_Command.SELL_CREATURE, req, this.ResponseSellCreature, false);
			}
			else
			{
				req.item_list = idList;
				SendGameServer(creatures.C2S_Command.SELL_ITEM, req, this.ResponseSellCreature, false);
			}
		}
		
		private void ResponseSellCreature(creatures.Response msg)
		{
			// 재료의 내용.
			for (int cnt=0; cnt < this._inventory.selectedIds.Count; cnt++)
			{
				if(this.type == InventoryType.CreatureInv)
				{
					CreatureData cdata = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(this._inventory.selectedIds[cnt]);
					GSingleton<StorageUser>.instance.creatureSort.Remove(cdata);
					GSingleton<StorageUser>.instance.invenCreatures.Remove(cdata.creatureId);

					GSingleton<StorageUser>.instance.creatureSort.Sort(new SortCreatures(GSingleton<StorageUser>.instance.lastSortType, GSingleton<StorageUser>.instance.lastSortOrder));
				}
				else
				{
					ItemData idata = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(this._inventory.selectedIds[cnt]);

					GSingleton<StorageUser>.instance.SortItemDataAsRemove(idata);					
					GSingleton<StorageUser>.instance.InvenItemDataAsRemove(idata.itemId);
				}
			}
			
			// 골드 갱신.
			GSingleton<StorageUser>.instance.gold =  msg.server_gold;
			
			ContentsViewBase._topUserInfo.RefreshData();
			
			// 화면 리프레쉬.
			MuiltipleSellView _view = ContentsViewBase.GetView<MuiltipleSellView>(ViewNo.MultipleSell);
			// The sell view is reset with the same type, so it rebuilds the matching inventory
			// list.
			_view.type = this.type;
			_view.ResetView();
			
			base.ClosePopup();
		}
	}
}

/*
 * Shows a dungeon popup that sells gem products and runs their purchase. OpenPopup shows the
 * player's gem count and calls SetListItem, which picks a shop category from the service nation
 * and market platform, keeps only gem products, and gives each row a click handler. A click on a
 * sellable row runs OnBuyItem, which records the row index in _selectedShopItem and opens a
 * confirmation popup. Confirming runs RunBuyItem, and PurchaseManager later calls ReponseBuyItem,
 * which reads the same index. _selectedShopItem must therefore still point at the clicked row
 * until the response arrives. m_bGambleDirectionBuyCheck decides whether closing or cancelling
 * goes back to the dungeon continue popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Creatures
{
    public class DungeonShopPopup : ListPopupBase
	{
        #region [ SYSTEM ]

        enum Parts
        {
            TitleLabel = 1,
            GemValue,
        }

        #endregion

        #region [ MEMBER ]

        /// <summary>
        /// Row index into _simpleInfoList, not a table number. It stays -1 until the first
        /// OnBuyItem call.
        /// </summary>
        int _selectedShopItem = -1;
		UILabel _gemValue;
		/// <summary>
		/// Table numbers of the rows in the last SetListItem call, in list order. The list is
		/// rebuilt on each call.
		/// </summary>
		List<int> _currentItemNoList = new List<int>();
        public bool m_bGambleDirectionBuyCheck = false;        // 판돈을 걸려는 순간 플레이어가 상점을 누르면 계속 확인 팝업 안 띄우게하는 체크
        #endregion

        #region [ PROPERTY ]

        #endregion

        #region [ FUNCTION ]

        /// <summary>
        /// Sets the list gap and caches the gem label that OpenPopup and ReponseBuyItem rewrite.
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            SetSimpleInfoGap(160, 2);
			_gemValue = GetPart<UILabel>( Parts.GemValue );
        }

        /// <summary>
        /// The flag set here is read by ClosePopup, by the cancel handler in OnBuyItem and by
        /// ReponseBuyItem.
        /// </summary>
        public void GembleDirectionBuy(bool _check)
        {
            m_bGambleDirectionBuyCheck = _check;
        }

        public override void OpenPopup( bool isIndependent )
        {
            base.OpenPopup( isIndependent );
			_gemValue.text = GSingleton<StorageUser>.instance.gem.ToString();
            SetListItem ();
        }

		/// <summary>
		/// Rebuilds the rows from the shop table for the current region and store, then wires each
		/// row's click. Nations other than KOR, Global, TWN and PG leave listType at None, and that
		/// is passed to the table lookup unchanged.
		/// </summary>
		public void SetListItem()
		{
			ShopCategory listType = ShopCategory.None;
			if( CreaturesConfig.serviceNation == ServiceNations.KOR )
			{
				// Korean builds split by store: ONE, IOS, and any other platform falls back to the
				// Google category.
				if( CreaturesConfig.MarketPlatform == MarketPlatform.ONE )
				{
					listType = ShopCategory.ChargeOne;
				}
				else if( CreaturesConfig.MarketPlatform == MarketPlatform.IOS )
				{
					listType = ShopCategory.ChargeKorIOS;
				}
				else
				{
					listType = ShopCategory.ChargeKorGoogle;
				}
			}
			else if( CreaturesConfig.serviceNation == ServiceNations.Global )
			{
				listType = ShopCategory.ChargeGlobal;
			}
			else if( CreaturesConfig.serviceNation == ServiceNations.TWN )
			{
				listType = ShopCategory.ChargePG;
			}
			else if( CreaturesConfig.serviceNation == ServiceNations.PG )
			{
				listType = ShopCategory.ChargePG;
			}

			List<int> productNoList = Creatures.TableShopMain.GetProductNoList((int)listType);
			List<ShopItemDataSmall> shopItemList = new List<ShopItemDataSmall>();
			// Only products whose table item type is Gem are kept. Any other product in the
			// category is skipped.
			for( int ix = 0; ix < productNoList.Count; ++ix )
			{
				ShopItemDataSmall shopItemData = new ShopItemDataSmall( productNoList[ix] );
				TableShopData data = TableShop.GetData( shopItemData._tableNo );
				if( data.item != ItemType.Gem )
				{
					continue;
				}

				shopItemList.Add( shopItemData );
			}

			_currentItemNoList.Clear();
			for( int ix = 0; ix < shopItemList.Count; ++ix )
			{
				_currentItemNoList.Add( shopItemList[ix]._tableNo );
			}

            
			// The refresh creates one simple-info row per shopItemList entry, so _simpleInfoList
			// indices line up with shopItemList below.
			SetDataListWithRefresh<ShopItemDataSmall>( ListPopupType.ShopItemSimpleInfo, shopItemList );
			for( int ix = 0; ix < _simpleInfoList.Count; ++ix )
			{
                SimpleInfoBase info = _simpleInfoList[ix];
				ShopItemDataSmall shopItemData = (ShopItemDataSmall)info.infoData;
                info.name = shopItemData._tableNo.ToString();

                // A product counts as not for sale when its sale-type string contains "NotSale"
                // anywhere. Such rows open the coming-soon notice instead of the buy flow.
                bool notSale = Creatures.TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");
                if (notSale == true)
                {
                    info.SetSimpleInfoFuncUnit(OnNotSalePopup);
                }
                else
                {
                    // The second assignment overwrites the first, so the delegate passes the row
                    // index ix to OnBuyItem as its order argument.
                    EventDelegate OnClickFunc = new EventDelegate(this, "OnBuyItem");
                    OnClickFunc.parameters[0].value = shopItemData;
                    OnClickFunc.parameters[0].value = ix;
                    info.SetSimpleInfoFuncUnit(OnClickFunc);
                }
			}

            // Every row is cast to ShopItemSimpleInfoSmall, so a row of another type would throw
            // here. Each row receives its list position as its first-purchase number.
            for (int ix = 0; ix < _simpleInfoList.Count; ++ix)
            {
                ShopItemSimpleInfoSmall firstPurchaseEventSimpleInfo = (ShopItemSimpleInfoSmall)_simpleInfoList[ix];
                firstPurchaseEventSimpleInfo.SetFirstPurchaseNumber(ix);
            }
		}

        /// <summary>
        /// Unless the gamble flag is set, closing the shop hands the player back to the dungeon
        /// continue popup.
        /// </summary>
        public override void ClosePopup()
        {
            base.ClosePopup();
            if(m_bGambleDirectionBuyCheck==false)
                GameHandler.dungeonUI.OpenContinuePopup();
        }

        public void OnNotSalePopup()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Coming soon!", "Not for sale", true);
        }

		/// <summary>
		/// order is a row index. It is stored before the sold-out check, so RunBuyItem and
		/// ReponseBuyItem later read this row.
		/// </summary>
		public void OnBuyItem( int order )
		{
			_selectedShopItem = order;

			ShopItemDataSmall shopItemData = (ShopItemDataSmall)_simpleInfoList[order].infoData;
			if( shopItemData._isSoldOut )
			{
				return;
			}

			string title = Util.Text.StringFormat( TableShop.GetProductToolTip( shopItemData._tableNo ) );

			ItemType needCostType = Creatures.TableShop.GetBuyCostType( shopItemData._tableNo );
			
            // False means the player cannot cover the cost, and the body then ends in red
            // insufficient-goods text. For cost types other than Gem and Gold, it is the
            // kInsufficient text of the cost type.
            if (Util.GameContents.LackGoodsCheck(shopItemData._tableNo) == false)
			{
                string fixedTypeName = Creatures.TableShop.GetBuyCostType(shopItemData._tableNo).ToString();
				string needCostKey = "kInsufficient" + fixedTypeName;
				if( needCostType == ItemType.Gem )
				{
					needCostKey = Localization.Get( "Cont_NotEnoughGem" );
				}
				else if( needCostType == ItemType.Gold )
				{
					needCostKey = Localization.Get( "Cont_NotEnoughGold" );
				}

				// Prefixes a blank line and the NGUI red colour tag to the shortage message before
				// it is added to the tooltip text.
				string key2 = Util.Text.StringFormat( "\n\n", "[ff0000]" , needCostKey );
				title = Util.Text.StringFormat( title, key2 );
			}
			else
			{
				title = Util.Text.StringFormat( title, "\n\n", Localization.Get( "Cont_BuyShopProduct" ) );
			}

			// For cash products, the first-time bonus line is added when the row index appears in
			// the user's first_purchase_index list.
			if( needCostType == ItemType.Cash )
			{
				for( int ix=0; ix<StorageUser.instance.first_purchase_index.Count; ++ix )
				{
					if( StorageUser.instance.first_purchase_index[ix] == order )
					{
						title = Util.Text.StringFormat( title, "\n\n", Localization.Get( "Cont_BuyShopProductFirstTime" ) );
						break;
					}
				}
			}

			GlobalSystemPopup.OpenPopup();

			// A confirmation handler is set only when the player can pay, or when the product
			// links to another shop. In the linked case RunBuyItem can fall through to OpenShop.
			if( Util.GameContents.LackGoodsCheck( shopItemData._tableNo ) == false && TableShop.GetLinkedShop( shopItemData._tableNo ) == ShopCategory.None )
			{
                GlobalSystemPopup.SetPopup ( TableShop.GetProductName( shopItemData._tableNo ), title, false );
			}
			else
			{
                GlobalSystemPopup.SetPopup( TableShop.GetProductName( shopItemData._tableNo ), title, true );
				GlobalSystemPopup.SetConfirmationFunc( RunBuyItem );
			}

            // Cancelling reopens this dungeon shop unless the gamble flag is set.
            if(m_bGambleDirectionBuyCheck==false)
			    GlobalSystemPopup.SetCancelFunc( Creatures.GameHandler.dungeonUI.OpenDungeonShopPopup );
		}

		void OpenShop( int shopNo )
		{
			ShopCategory linkedShopNo = TableShop.GetLinkedShop( shopNo );
			// Only linked categories from None up to NormalShop open a ShopPopup. Higher values are
			// ignored.
			if( linkedShopNo == ShopCategory.None || linkedShopNo > ShopCategory.NormalShop)
			{
				return;
			}

			ShopPopup popup = (ShopPopup)ShopPopup.GetPopup( PopupUINo.ShopPopup );
			popup.OpenPopup( linkedShopNo );
		}

		/// <summary>
		/// ProductBuy returning false sends the player to the product's linked shop, if it has one
		/// in range.
		/// </summary>
		void RunBuyItem()
		{
			ShopItemDataSmall shopItemData = (ShopItemDataSmall)_simpleInfoList[_selectedShopItem].infoData;
			if( !PurchaseManager.instance.ProductBuy( shopItemData._tableNo, ReponseBuyItem, _selectedShopItem, 0) )
			{
				OpenShop( shopItemData._tableNo );
			}
		}

        /// <summary>
        /// Applies the server result to the row chosen in OnBuyItem. The same purchased-item popup
        /// is opened once per reward, and none opens when the reward list is empty.
        /// </summary>
        void ReponseBuyItem( creatures.Response msg )
        {
            ShopItemDataSmall shopItemData = (ShopItemDataSmall)_simpleInfoList[ _selectedShopItem ].infoData;
            TableShopData shopData = TableShop.GetData( shopItemData._tableNo );

            for( int ix = 0; ix < msg.rewards.Count; ++ix )
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup( "Title_PurchasedItem", "Cont_PurchasedItem", false );
            }

            // The server gem count replaces the local one before the label and the continue popup
            // read it.
            StorageUser.instance.gem = msg.server_gem;
            _simpleInfoList[ _selectedShopItem ].RefreshSimpleInfo();
            GSingleton<StorageUser>.instance.first_purchase_event = msg.is_first_purchase_event;
            _gemValue.text = GSingleton<StorageUser>.instance.gem.ToString();
            ClosePopup();
            // Without the gamble flag, the continue popup gets the new gem value and is reopened.
            // Otherwise only the top user-info bar is refreshed.
            if(m_bGambleDirectionBuyCheck==false)
            {
                GameHandler.dungeonUI.UpdateContinuePopupGemValue();
                GameHandler.dungeonUI.OpenContinuePopup();
            }
            else
            {
                ContentsViewBase._topUserInfo.RefreshData();//GemValue
            }
        }
        #endregion
    }
}

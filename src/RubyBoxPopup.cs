/*
 * Shows the ruby box offer, with a product image chosen by service nation, and hands purchases off
 * to the shop. OnInitialize wires the buy button and picks the image, OpenPopup clears the
 * limited-item new-icon flag, and ClosePopup refreshes the main view's special box and daily gem
 * button after closing. Buying closes this popup and opens the shop on its Charge category.
 * ResponseBuyRubyBoxItem applies a server purchase response and shows a purchased-item notice.
 */
using UnityEngine;

namespace Creatures
{
    public class RubyBoxPopup : PopupBase
    {
        public enum ChildParts
        {
            ProductImage = 1,
            TitleBar_Bg = 2
        }
        public enum Parts
        {
            BuyButton = 1,
            PopupBg = 2
        }

        public override void OnInitialize()
        {
            EventDelegate.Add(GetPart<UIButton>(Parts.BuyButton).onClick, BuyRubyBoxItem);

            var popupBg = GetPart<Transform>(Parts.PopupBg);
            // The background part may be absent; nothing is changed then.
            if (popupBg != null)
            {
                var popupBgImages = UI.GetUIChildList<UISprite>(popupBg.gameObject);

                // The child sprite at index 1 (ProductImage) gets rubybox_02 for Global,
                // rubybox_03 for TWN and PG, and rubybox_01 for every other nation.
                switch (CreaturesConfig.serviceNation)
                {
                    case ServiceNations.Global:
                        popupBgImages[(int)ChildParts.ProductImage].spriteName = "rubybox_02";
                        break;
                    case ServiceNations.TWN:
                    case ServiceNations.PG:
                        popupBgImages[(int)ChildParts.ProductImage].spriteName = "rubybox_03";
                        break;
                    default:
                        popupBgImages[(int)ChildParts.ProductImage].spriteName = "rubybox_01";
                        break;
                }
            }
        }

        public override void OpenPopup(bool isOvelapped)
        {
            base.OpenPopup(isOvelapped);

            // The limited-item new-icon flag is cleared on each open.
            if (GSingleton<StorageUser>.instance.isNewIconBuyDaysOfLimitedItem)
                GSingleton<StorageUser>.instance.isNewIconBuyDaysOfLimitedItem = false;
        }

        public override void ClosePopup()
        {
            base.ClosePopup();

            // The refresh runs after the base close on every close, including the one from the buy
            // button.
            var mainUIView = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
            mainUIView.RefreshSpecialBox();
            mainUIView.RefreshDailyGemButton();
        }

        private void BuyRubyBoxItem()
        {
            // Closes first so the shop opens in this popup's place.
            ClosePopup();

            var shopPopup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
            shopPopup.OpenPopup(ShopCategory.Charge);

        }

        private void ResponseBuyRubyBoxItem(creatures.Response msg)
        {
            GSingleton<StorageUser>.instance.gem = msg.server_gem;
            // Remaining monthly days are set to the retention length of monthly reward 1, not
            // added to the old count.
            GSingleton<StorageUser>.instance.remainMonthlyItemDays = TableRetentionItem.GetRetentionDay(TableInitData.GetMonthlyRewardNo(1));
            ContentsViewBase._topUserInfo.RefreshData();

            var mainUIView = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
            mainUIView.RefreshDailyGemButton();

            ClosePopup();

            // The item number depends on nation and market: KOR picks per ONE, GOOGLE or IOS store
            // and Global has its own; any other combination leaves -1, which is still passed to
            // TableShop.GetItemValue.
            int itemNo = -1;
            if (CreaturesConfig.serviceNation == ServiceNations.KOR)
            {
                if (CreaturesConfig.MarketPlatform == MarketPlatform.ONE)
                {
                    itemNo = TableInitCost.GetOneStoreMonthlyTicketItemNo(1);
                }
                else if (CreaturesConfig.MarketPlatform == MarketPlatform.GOOGLE)
                {
                    itemNo = TableInitCost.GetKorGoogleMonthlyTicketItemNo(1);
                }
                else if (CreaturesConfig.MarketPlatform == MarketPlatform.IOS)
                {
                    itemNo = TableInitCost.GetKorIOSMonthlyTicketItemNo(1);
                }
            }
            else if (CreaturesConfig.serviceNation == ServiceNations.Global)
            {
                itemNo = TableInitCost.GetGlobalMonthlyTicketItemNo(1);
            }

            PortraitPopup p = (PortraitPopup)GetPopup(PopupUINo.PortraitSmallPopup);
            p.OpenPopup(false);
            // The notice shows the item's value beside the gem sprite.
            p.SetPopupLabel("Title_PurchasedItem", "Cont_PurchasedItem", string.Empty, false);
            var itemTypeSprite = Util.GameContents.GetItemTypeSpriteName(ItemType.Gem);
            p.SetSlotFromSprite(itemTypeSprite, TableShop.GetItemValue(itemNo));
        }


    }
}

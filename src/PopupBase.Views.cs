namespace Creatures
{
    /// <summary>
    /// The members of PopupBase that lead from a popup to the views and the shop.
    /// </summary>
    public abstract partial class PopupBase
    {
        public static ContentsViewBase GetView(ViewNo no)
        {
            return ContentsViewBase.GetView(no);
        }

        protected void EnterGemShop()
        {
            ShopPopup popup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
            popup.OpenPopup(ShopCategory.Charge, true);
        }

        protected void EnterGoldShop()
        {
            ShopPopup popup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
            popup.OpenPopup(ShopCategory.GoldShop, true);
        }
    }
}

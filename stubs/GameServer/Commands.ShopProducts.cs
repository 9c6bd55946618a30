// Stand-in for the game's servers: BUY_SHOP_ITEM, which pays for a 521_Shop product and hands it to the handler of its kind ([ShopProduct] methods of every part).
using System;
using System.Collections.Generic;
using System.Reflection;

using creatures;
using Creatures;

namespace GameServer
{
    /// <summary>
    /// Marks a method of Commands as what a shop product of the kind (521_Shop "item" column) does
    /// once paid for. Signature: ErrorCode Name(Session, Request, Response, TableRow product); a
    /// refusal must come before any change.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ShopProductAttribute : Attribute
    {
        public readonly ItemType itemType;

        public ShopProductAttribute(ItemType itemType)
        {
            this.itemType = itemType;
        }
    }

    public partial class Commands
    {
        delegate ErrorCode ProductHandler(Session session, Request request, Response response, TableRow product);

        Dictionary<ItemType, ProductHandler> _productHandlers;

        /// <summary>
        /// Buys the product buy_item_info.shop_data_id (Buy). The reply carries the goods totals,
        /// the free-draw timers and the first-purchase event.
        /// </summary>
        [Command(C2S_Command.BUY_SHOP_ITEM)]
        void BuyShopItem(Session session, Request request, Response response)
        {
            int no = request.buy_item_info == null ? 0 : request.buy_item_info.shop_data_id;
            response.error_code = (int)Buy(session, request, response, no);
            session.account.SetGoods(response);
            session.account.SetFreeGachaTimes(response);
            response.is_first_purchase_event = session.account.isBeforeFirstPurchase;
        }

        /// <summary>
        /// The first creature and item draws: the products of the tutorial's draw lists
        /// (522_ShopMain TutorialGamble, TutorialItemGamble) that the shop's own lists (Gamble,
        /// ItemGamble) do not hold.
        /// </summary>
        static List<int> FirstDrawProducts()
        {
            TableFile shopMain = TableFile.Get("522_ShopMain");
            List<int> products = shopMain.Find((int)ShopCategory.TutorialGamble).Ints("productNoList");
            products.AddRange(shopMain.Find((int)ShopCategory.TutorialItemGamble).Ints("productNoList"));
            List<int> shopLists = shopMain.Find((int)ShopCategory.Gamble).Ints("productNoList");
            shopLists.AddRange(shopMain.Find((int)ShopCategory.ItemGamble).Ints("productNoList"));
            products.RemoveAll(shopLists.Contains);
            return products;
        }

        /// <summary>
        /// Pays for product no its buyCostAmount of its buyCostType (nothing for a free draw whose
        /// timer has run out, which starts it again), then its kind's handler acts on the rest of
        /// the request; a refusal, or a kind no part sells, gives the price back. A VIP shop
        /// product sells once until a VIP refresh, to a grade whose vipMarketEnable is set; a first
        /// draw (FirstDrawProducts) once an account.
        /// </summary>
        ErrorCode Buy(Session session, Request request, Response response, int no)
        {
            if (_productHandlers == null)
            {
                _productHandlers = new Dictionary<ItemType, ProductHandler>();
                foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
                    foreach (ShopProductAttribute attribute in method.GetCustomAttributes(typeof(ShopProductAttribute), false))
                        _productHandlers[attribute.itemType] = (ProductHandler)method.CreateDelegate(typeof(ProductHandler), this);
            }

            Account account = session.account;
            TableRow product = TableFile.Get("521_Shop").Find(no);
            if (product == null)
                return ErrorCode.kInvalidShopItemID;
            bool isVipProduct = VipShopProducts().Contains(no);
            if (isVipProduct && account.soldVipProducts.Contains(no))
                return ErrorCode.kCannotRePurchase;
            if (isVipProduct && TableFile.Get("105_VipBenefit").Find(account.VipGrade()).Int("vipMarketEnable") <= 0)
                return ErrorCode.kLowVipLevel;

            bool isFirstDraw = FirstDrawProducts().Contains(no);
            if (isFirstDraw && account.boughtFirstDraws.Contains(no))
                return ErrorCode.kCannotRePurchase;

            bool isFree = FreeDrawReady(account, no);
            var costType = (ItemType)product.Int("buyCostType");
            int cost = isFree ? 0 : product.Int("buyCostAmount");
            ErrorCode error = account.Pay(costType, cost);
            if (error != ErrorCode.kOk)
                return error;
            ProductHandler handler;
            error = _productHandlers.TryGetValue((ItemType)product.Int("item"), out handler) ? handler(session, request, response, product) : ErrorCode.kInvalidShopItemID;
            if (error != ErrorCode.kOk)
            {
                account.AddGoods(costType, cost);
                return error;
            }
            if (isFree)
                StartFreeDrawTimer(account, no);
            if (isFirstDraw)
                account.boughtFirstDraws.Add(no);
            if (isVipProduct)
            {
                account.soldVipProducts.Add(no);
                response.vip_purchase_result = true;
            }
            return ErrorCode.kOk;
        }
    }
}

// Stand-in for the game's servers: BUY_SHOP_ITEM, which pays for a 521_Shop product and hands it to the handler of its kind.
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
        /// Buys the product buy_item_info.shop_data_id: pays its buyCostAmount of its buyCostType,
        /// then its handler acts on the rest of the request (a refusal gives the price back). The
        /// reply carries the goods totals.
        /// </summary>
        [Command(C2S_Command.BUY_SHOP_ITEM)]
        void BuyShopItem(Session session, Request request, Response response)
        {
            if (_productHandlers == null)
            {
                _productHandlers = new Dictionary<ItemType, ProductHandler>();
                foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
                    foreach (ShopProductAttribute attribute in method.GetCustomAttributes(typeof(ShopProductAttribute), false))
                        _productHandlers[attribute.itemType] = (ProductHandler)method.CreateDelegate(typeof(ProductHandler), this);
            }

            Account account = session.account;
            TableRow product = request.buy_item_info == null ? null : TableFile.Get("521_Shop").Find(request.buy_item_info.shop_data_id);
            ProductHandler handler;
            if (product == null || !_productHandlers.TryGetValue((ItemType)product.Int("item"), out handler))
            {
                response.error_code = (int)ErrorCode.kInvalidShopItemID;
                return;
            }

            ItemType costType = (ItemType)product.Int("buyCostType");
            ErrorCode error = account.Pay(costType, product.Int("buyCostAmount"));
            if (error == ErrorCode.kOk)
            {
                error = handler(session, request, response, product);
                if (error != ErrorCode.kOk)
                    account.GiveReward((int)costType, 0, product.Int("buyCostAmount"));
            }
            response.error_code = (int)error;
            SetGoods(account, response);
        }
    }
}

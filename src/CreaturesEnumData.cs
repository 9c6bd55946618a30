/// <summary>
/// Shop categories under the name the deep links use; each one is the ShopCategory of the same name.
/// </summary>
public class CreaturesEnumData
{
    public static class ShopCategory
    {
        public const Creatures.ShopCategory Charge = Creatures.ShopCategory.Charge;
        public const Creatures.ShopCategory ApBp = Creatures.ShopCategory.ApBp;
        public const Creatures.ShopCategory Vip = Creatures.ShopCategory.Vip;
        public const Creatures.ShopCategory Guild = Creatures.ShopCategory.Guild;
        public const Creatures.ShopCategory Event = Creatures.ShopCategory.Event;
        public const Creatures.ShopCategory GoldShop = Creatures.ShopCategory.GoldShop;
    }
}

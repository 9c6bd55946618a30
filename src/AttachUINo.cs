namespace Creatures
{
    /// <summary>
    /// Shared parts that views and popups borrow (ContentsViewBase.AddAttachUI); the value is the
    /// part's number under the attach-UI parent.
    /// </summary>
    public enum AttachUINo
    {
        CreatureInventory = 1,
        CreatureDeck = 2,
        CreatureInventoryPopup = 3,
        CreatureDeckPopup = 4,
        ItemWeaponInventory = 5,
        ItemProtectionInventory = 6,
        ItemAccessoryInventory = 7,
        ItemRuneInventory = 8,
    }
}

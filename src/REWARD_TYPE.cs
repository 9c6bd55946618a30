/// <summary>
/// Reward types of the play-time rewards; the values are the ItemType numbers of the same rewards
/// (a creature, a creature item, gold, the two gacha tickets and the five inventory expansions).
/// </summary>
public enum REWARD_TYPE
{
    GOLD = 5,
    MYROOMEQUIP = 8,
    GACHA_CREATURE = 23,
    GACHA_ITEM = 49,
    INC_CREATURE_SLOT = 50,
    INC_ITEM_WEAPON_SLOT = 51,
    INC_ITEM_PROTECTION_SLOT = 52,
    INC_ITEM_ACCSSORY_SLOT = 53,
    INC_ITEM_RUNE_SLOT = 54,
    EQUIP_BOX = 56,
}

/// <summary>
/// The layouts of the creature popup (CreaturePopup.OpenPopup).
/// </summary>
public enum CreaturePopupStyle
{
    LAYOUT_DEFAULT = 0,
    LAYOUT_INFO = 1,
    LAYOUT_INFO_NOGETINFO = 2,
    LAYOUT_CREATUREBOOK = 3,
    LAYOUT_UPGRADE_CREATURE = 4,
}

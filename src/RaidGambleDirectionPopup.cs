using Creatures;
using UnityEngine;

/// <summary>
/// Reveals one draw: a creature (its portrait and name), or goods of a type and amount.
/// Done closes it, which runs the close-after function.
/// </summary>
public class RaidGambleDirectionPopup : PopupBase
{
    enum Parts
    {
        Portrait = 1,
        Name,
        Done,
    }

    private IconPortrait _portrait;
    private UILabel _name;

    public override void OnInitialize()
    {
        _portrait = GetPart<IconPortrait>(Parts.Portrait);
        _name = GetPart<UILabel>(Parts.Name);
        EventDelegate.Add(GetPart<UIButton>(Parts.Done).onClick, ClosePopup);
    }

    public void OpenDirection(CreatureData creature)
    {
        OpenPopup(false);

        _portrait.gameObject.SetActive(true);
        _portrait.SetPortrait(creature);
        _name.text = TableCreature.GetName(creature.tableIndex);
    }

    public void OpenDirection(ItemType type, int value)
    {
        OpenPopup(false);

        _portrait.gameObject.SetActive(false);
        _name.text = Util.Text.StringFormat(Localization.Get(type.ToString()), " x", value.ToString());
    }
}

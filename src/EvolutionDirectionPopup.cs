using Creatures;
using UnityEngine;

/// <summary>
/// Shows a creature's evolution: its portrait before (the old table index) and after, with the
/// new name. Done closes it.
/// </summary>
public class EvolutionDirectionPopup : PopupBase
{
    enum Parts
    {
        BeforePortrait = 1,
        AfterPortrait,
        Name,
        Done,
    }

    private IconPortrait _beforePortrait;
    private IconPortrait _afterPortrait;
    private UILabel _name;

    public override void OnInitialize()
    {
        _beforePortrait = GetPart<IconPortrait>(Parts.BeforePortrait);
        _afterPortrait = GetPart<IconPortrait>(Parts.AfterPortrait);
        _name = GetPart<UILabel>(Parts.Name);
        EventDelegate.Add(GetPart<UIButton>(Parts.Done).onClick, ClosePopup);
    }

    public void OpenDirection(int prevTableIndex, CreatureData evolved)
    {
        OpenPopup(false);

        _beforePortrait.SetPortraitFromTableIndex(prevTableIndex, evolved.level);
        _afterPortrait.SetPortrait(evolved);
        _name.text = TableCreature.GetName(evolved.tableIndex);
    }
}

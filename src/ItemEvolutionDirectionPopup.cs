using Creatures;
using UnityEngine;

/// <summary>
/// Shows an item's evolution: the name before (the old table index) and after. Done closes it.
/// </summary>
public class ItemEvolutionDirectionPopup : PopupBase
{
    enum Parts
    {
        BeforeName = 1,
        AfterName,
        Done,
    }

    private UILabel _beforeName;
    private UILabel _afterName;

    public override void OnInitialize()
    {
        _beforeName = GetPart<UILabel>(Parts.BeforeName);
        _afterName = GetPart<UILabel>(Parts.AfterName);
        EventDelegate.Add(GetPart<UIButton>(Parts.Done).onClick, ClosePopup);
    }

    public void OpenDirection(int prevTableIndex, ItemData evolved)
    {
        OpenPopup(false);

        _beforeName.text = TableCreatureItem.GetName(prevTableIndex);
        _afterName.text = TableCreatureItem.GetName(evolved.tableIndex);
    }
}

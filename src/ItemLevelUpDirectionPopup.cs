using Creatures;
using creatures;
using UnityEngine;

/// <summary>
/// Shows an item's level-up result: the kind of success (normal, great, super) and the
/// experience gained, multiplied as the kind gives it (1, 1.5, 2). Done closes it.
/// </summary>
public class ItemLevelUpDirectionPopup : PopupBase
{
    enum Parts
    {
        Result = 1,
        Name,
        GainExp,
        Done,
    }

    private UILocalize _result;
    private UILabel _name;
    private UILabel _gainExp;

    public override void OnInitialize()
    {
        _result = GetPart<UILocalize>(Parts.Result);
        _name = GetPart<UILabel>(Parts.Name);
        _gainExp = GetPart<UILabel>(Parts.GainExp);
        EventDelegate.Add(GetPart<UIButton>(Parts.Done).onClick, ClosePopup);
    }

    public void OpenDirection(ItemData target, Response.UpgradeType type, int gainExp)
    {
        OpenPopup(false);

        float gainRate = 1f;
        if (Response.UpgradeType.GREAT_UPGRADE == type)
        {
            gainRate = 1.5f;
        }
        else if (Response.UpgradeType.SUPER_UPGRADE == type)
        {
            gainRate = 2f;
        }

        _result.value = type.ToString();
        _name.text = TableCreatureItem.GetName(target.tableIndex);
        _gainExp.text = "+" + (int)(gainExp * gainRate);
    }
}

using Creatures;

/// <summary>
/// The in-battle menu: resume, dungeon help, and give up.
/// </summary>
public class DungeonMenuPopup : PopupBase
{
    enum Parts
    {
        ResumeButton = 1,
        HelpButton,
        GiveUpButton,
    }

    public EventDelegate.Callback giveUpFunc;
    public EventDelegate.Callback dungeonHelpFunc;

    public override void OnInitialize()
    {
        EventDelegate.Add(GetPart<UIButton>(Parts.ResumeButton).onClick, ClosePopup);
        EventDelegate.Add(GetPart<UIButton>(Parts.HelpButton).onClick, OnClickHelp);
        EventDelegate.Add(GetPart<UIButton>(Parts.GiveUpButton).onClick, OnClickGiveUp);
    }

    void OnClickHelp()
    {
        dungeonHelpFunc();
    }

    void OnClickGiveUp()
    {
        ClosePopup();
        giveUpFunc();
    }
}

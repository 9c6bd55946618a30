using Creatures;

/// <summary>
/// The in-battle menu: resume, dungeon help, and give up. Opening it pauses the battle
/// (DungeonUI.OpenMenuPopup); closing it, by resume or give up, lets the battle run again.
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

    public override void ClosePopup()
    {
        base.ClosePopup();
        if (GameHandler.dungeonUI.isPause)
        {
            GameHandler.dungeonUI.UnPauseGame();
        }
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

using Creatures;

/// <summary>
/// Result of a raid try: the damage dealt to the boss; its button goes back to the lobby.
/// </summary>
public class DungeonRaidResultPopup : PopupBase
{
    enum Parts
    {
        TotalDamage = 1,
        ExitButton,
    }

    public int totalDamage;

    public override void OnInitialize()
    {
        EventDelegate.Add(GetPart<UIButton>(Parts.ExitButton).onClick, NextContentsUIScene);
    }

    public override void OpenPopup(bool isIndependent)
    {
        base.OpenPopup(isIndependent);
        GetPart<UILabel>(Parts.TotalDamage).text = totalDamage.ToString();
    }

    public void NextContentsUIScene()
    {
        GSingleton<StorageDungeon>.instance.dungeonResultState = DungeonResultState.MainView;
        GameHandler.dungeonUI.GotoContentsScene();
    }
}

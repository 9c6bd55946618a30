using Creatures;

/// <summary>
/// Result of a duel: the outcome, the gold, the ladder score and the CP won; its button leaves
/// the arena server and goes back to the lobby.
/// </summary>
public class DungeonArenaResultPopup : PopupBase
{
    enum Parts
    {
        Result = 1,
        Gold,
        LadderScore,
        Cp,
        ExitButton,
    }

    public override void OnInitialize()
    {
        EventDelegate.Add(GetPart<UIButton>(Parts.ExitButton).onClick, OnClickExit);
    }

    public override void OpenPopup(bool isIndependent)
    {
        base.OpenPopup(isIndependent);
        GetPart<UILabel>(Parts.Result).text = GameHandler.data.resultState.ToString();
        GetPart<UILabel>(Parts.Gold).text = GameHandler.data.acquireGold.ToString();
        GetPart<UILabel>(Parts.LadderScore).text = GameHandler.data.ladderScore.ToString();
        GetPart<UILabel>(Parts.Cp).text = GameHandler.data.acquireCp.ToString();
    }

    void OnClickExit()
    {
        GSingleton<StorageDungeon>.instance.dungeonResultState = DungeonResultState.MainView;
        GameHandler.dungeonUI.LeavePvPDungeon();
    }
}

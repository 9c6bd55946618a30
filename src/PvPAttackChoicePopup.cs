using Creatures;

/// <summary>
/// The coin toss before a PvP duel (after ARENA_READY_OK): the side the coin showed, each
/// player's side, and so who attacks first. It closes by itself once shown, then runs
/// _closeCallback, which goes on to the duel.
/// </summary>
public class PvPAttackChoicePopup : PopupBase
{
    private enum Parts
    {
        SelectedSide = 1,
        PlayerSide,
        EnemySide,
        FirstAttack,
    }

    private const float ShowSeconds = 2f;

    public EventDelegate.Callback _closeCallback;

    private int _selectedSide;
    private int _playerSide;
    private int _enemySide;

    public override void OnInitialize()
    {
    }

    /// <summary>
    /// The player whose side is the coin's side attacks first.
    /// </summary>
    public void SetCardSide(int selectedSide, int playerSide, int enemySide)
    {
        _selectedSide = selectedSide;
        _playerSide = playerSide;
        _enemySide = enemySide;
    }

    public void OpenPopup()
    {
        OpenPopup(false);

        GetPart<UILabel>(Parts.SelectedSide).text = _selectedSide.ToString();
        GetPart<UILabel>(Parts.PlayerSide).text = _playerSide.ToString();
        GetPart<UILabel>(Parts.EnemySide).text = _enemySide.ToString();
        GetPart<UILabel>(Parts.FirstAttack).text = Localization.Get(_selectedSide == _playerSide ? "PvP_MyFirstAttack" : "PvP_EnemyFirstAttack");

        SetCloseAfterFunc(_closeCallback);
        Invoke("ClosePopup", ShowSeconds);
    }
}

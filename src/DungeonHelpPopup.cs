using Creatures;

/// <summary>
/// Help on how a battle is played; closes with its cancel button.
/// </summary>
public class DungeonHelpPopup : PopupBase
{
    public override void OnInitialize()
    {
    }
}

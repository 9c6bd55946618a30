/// <summary>
/// What the back key does at the moment (BackButtonController.backbuttonState).
/// </summary>
public enum BACKKEY_STATE
{
    ENABLE = 0,
    DISABLE = 1,
    WAIT = 2,
    DIALOG_OPEN = 3,
    TUTORIAL_OPEN = 4,
    TUTORIAL_ARROW_OPEN = 5,
}

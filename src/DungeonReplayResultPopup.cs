/*
 * The caller sets the confirm and cancel callbacks. Each button closes the popup and then runs its
 * callback, or only closes the popup if no callback is set.
 */
using Creatures;

/// <summary>
/// End of a replay: watch it again (confirm) or leave (cancel).
/// </summary>
public class DungeonReplayResultPopup : PopupBase
{
    enum Parts
    {
        ConfirmButton = 1,
        CancelButton,
    }

    /// <summary>
    /// Callbacks stay set across openings until they are replaced.
    /// </summary>
    EventDelegate.Callback _confirmationFunc;
    EventDelegate.Callback _cancelFunc;

    public override void OnInitialize()
    {
        EventDelegate.Add(GetPart<UIButton>(Parts.ConfirmButton).onClick, OnClickConfirm);
        EventDelegate.Add(GetPart<UIButton>(Parts.CancelButton).onClick, OnClickCancel);
    }

    public void SetConfirmationFunc(EventDelegate.Callback func)
    {
        _confirmationFunc = func;
    }

    public void SetCancelFunc(EventDelegate.Callback func)
    {
        _cancelFunc = func;
    }

    void OnClickConfirm()
    {
        ClosePopup();
        if (null != _confirmationFunc)
        {
            _confirmationFunc();
        }
    }

    void OnClickCancel()
    {
        ClosePopup();
        if (null != _cancelFunc)
        {
            _cancelFunc();
        }
    }
}

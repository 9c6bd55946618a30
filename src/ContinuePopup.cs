/*
 * Shows the continue offer and hands the player's choice back through stored callbacks.
 * OpenContinuePopup opens the popup, then fills in the continue count and the current gem total.
 * Both buttons close the popup first and then run the callback set for them. If a button's
 * callback was never set, that button only closes the popup.
 */
using Creatures;

/// <summary>
/// Offer to go on after a defeat: its cost in gems, the player's gems, and the continues left.
/// Confirm and cancel run the functions the battle HUD sets.
/// </summary>
public class ContinuePopup : PopupBase
{
    enum Parts
    {
        Description = 1,
        ContinueCount,
        GemValue,
        ConfirmButton,
        CancelButton,
    }

    EventDelegate.Callback _confirmationFunc;
    EventDelegate.Callback _cancelFunc;

    /// <summary>
    /// The handlers are bound once, but they read the callback fields at click time, so a later
    /// SetConfirmationFunc or SetCancelFunc takes effect without rebinding.
    /// </summary>
    public override void OnInitialize()
    {
        EventDelegate.Add(GetPart<UIButton>(Parts.ConfirmButton).onClick, OnClickConfirm);
        EventDelegate.Add(GetPart<UIButton>(Parts.CancelButton).onClick, OnClickCancel);
    }

    public void OpenContinuePopup(int continueCount)
    {
        OpenPopup(false);
        GetPart<UILabel>(Parts.ContinueCount).text = continueCount.ToString();
        UpdateGemValue();
    }

    public void SetCostValue(int amount, ItemType itemType)
    {
        if (null != _costValue)
        {
            _costValue.text = amount.ToString();
        }
    }

    public void SetIconDescTitleKey(string key)
    {
        GetPart<UILabel>(Parts.Description).text = Localization.Get(key);
    }

    /// <summary>
    /// The gem label reads the stored gem total when called, so it must be called again whenever
    /// gems change while the popup is open.
    /// </summary>
    public void UpdateGemValue()
    {
        GetPart<UILabel>(Parts.GemValue).text = GSingleton<StorageUser>.instance.gem.ToString();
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
        // The popup closes before the callback runs, so a callback that reopens it is not closed
        // right afterward.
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

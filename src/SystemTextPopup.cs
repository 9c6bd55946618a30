namespace Creatures
{
    /// <summary>
    /// The system popup for long texts (UI/Popup/GlobalSystemTextPopup) that
    /// GlobalSystemTextPopup shows. Its parts and buttons are those of SystemPopup; only its
    /// layout differs.
    /// </summary>
    public class SystemTextPopup : SystemPopup
    {
    }
}

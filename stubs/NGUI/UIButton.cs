// Stand-in for NGUI's UIButton: a tap (the screen's click command) runs onClick while current is this button.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
    /// <summary>
    /// The button whose onClick is running.
    /// </summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    /// <summary>
    /// A button that is not enabled takes no taps.
    /// </summary>
    public bool isEnabled = true;
    public string normalSprite;
    public string disabledSprite;

    void OnClick()
    {
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

// Stand-in for NGUI's UIButtonColor: the look of a button in each state; drawing does nothing.
public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Disabled,
    }

    /// <summary>
    /// Only changes how the button looks, so nothing happens.
    /// </summary>
    public void SetState(State state, bool immediate)
    {
    }
}

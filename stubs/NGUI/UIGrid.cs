// Stand-in for NGUI's UIGrid: lays its children out in cells; layout is drawing, so nothing moves.
public class UIGrid : UIWidgetContainer
{
    public bool hideInactive;

    public void Reposition()
    {
    }
}

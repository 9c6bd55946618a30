// Stand-in for NGUI's UIBasicSprite: fill amount and flip of a sprite or texture; drawing does nothing.
public class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Vertically,
    }

    public Flip flip;
    public float fillAmount = 1f;
}

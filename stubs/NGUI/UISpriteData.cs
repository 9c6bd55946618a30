// Stand-in for NGUI's UISpriteData: the pixel size of one sprite of an atlas; no pixels exist headless.
public class UISpriteData
{
    public int width;
    public int height;
}

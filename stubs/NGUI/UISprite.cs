// Stand-in for NGUI's UISprite: the atlas and the name of the sprite it shows; drawing does nothing.
public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    /// <summary>
    /// Sizing to the sprite's pixels is drawing, so nothing happens.
    /// </summary>
    public void MakePixelPerfect()
    {
    }

    /// <summary>
    /// Showing the sprite in grey is drawing, so nothing happens.
    /// </summary>
    public void ChangeAtlasGrayscale(string atlasPath, bool isGray)
    {
    }
}

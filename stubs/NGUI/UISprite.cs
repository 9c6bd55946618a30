// Stand-in for NGUI's UISprite: the atlas and the name of the sprite it shows; drawing does nothing.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    /// <summary>The atlas a designer would have set: a blank placeholder asset until the code sets another.</summary>
    public UIAtlas atlas = Resources.Load<UIAtlas>("UI/Atlas");
    public string spriteName;

    /// <summary>
    /// Sizing to the sprite's pixels is drawing, so nothing happens.
    /// </summary>
    public void MakePixelPerfect()
    {
    }
}

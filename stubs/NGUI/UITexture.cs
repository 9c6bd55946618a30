// Stand-in for NGUI's UITexture: the texture it shows; drawing does nothing.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

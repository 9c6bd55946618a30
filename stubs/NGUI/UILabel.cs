// Stand-in for NGUI's UILabel: the text a label shows, which the screen command prints; drawing does nothing.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text;
    public int fontSize;
    public Color effectColor;

    /// <summary>
    /// No glyphs are measured headless, so the printed text takes the label's own size.
    /// </summary>
    public Vector2 printedSize
    {
        get { return localSize; }
    }
}

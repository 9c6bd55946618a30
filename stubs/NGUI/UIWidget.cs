// Stand-in for NGUI's UIWidget: size, depth, colour and pivot of a drawn element; drawing does nothing.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        Center,
        BottomLeft,
        BottomRight,
    }

    public Color color = Color.white;
    public int width;
    public int height;
    public int depth;
    public Pivot pivot;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(width, height); }
    }
}

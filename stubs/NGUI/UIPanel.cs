// Stand-in for NGUI's UIPanel: depth, alpha and clip region of a group of widgets; drawing does nothing.
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    public int depth;
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;
    public OnClippingMoved onClipMove;

    [SerializeField]
    float _alpha = 1f;

    public override float alpha
    {
        get { return _alpha; }
        set { _alpha = value; }
    }

    /// <summary>
    /// The size of the clip region; a panel with none set sees the whole screen.
    /// </summary>
    public Vector2 GetViewSize()
    {
        if (baseClipRegion.z <= 0f || baseClipRegion.w <= 0f)
            return new Vector2(Screen.width, Screen.height);
        return new Vector2(baseClipRegion.z, baseClipRegion.w);
    }

    /// <summary>
    /// Nothing is laid out or dragged headless, so content never lies outside the clip region.
    /// </summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        return Vector3.zero;
    }
}

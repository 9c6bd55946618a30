// Stand-in for NGUI's UIScrollView: a dragged list; nothing is dragged or laid out headless.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public Vector3 currentMomentum;
    public bool BottomStop;

    /// <summary>
    /// No widget has a drawn extent, so the content bounds are empty.
    /// </summary>
    public Bounds bounds
    {
        get { return new Bounds(); }
    }

    public void InvalidateBounds()
    {
    }

    public void ResetPosition()
    {
    }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
    }
}

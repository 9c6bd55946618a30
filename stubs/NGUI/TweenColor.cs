// Stand-in for NGUI's TweenColor: turns the widget of its object to a colour.
using UnityEngine;

public class TweenColor : UITweener
{
    Color _to;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = Begin<TweenColor>(go, duration);
        tween._to = color;
        return tween;
    }

    protected override void SetEndValue()
    {
        GetComponent<UIWidget>().color = _to;
    }
}

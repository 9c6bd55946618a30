// Stand-in for NGUI's TweenAlpha: fades the widget or panel of its object, if it has one, to an alpha.
using UnityEngine;

public class TweenAlpha : UITweener
{
    float _to;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween._to = alpha;
        return tween;
    }

    protected override void SetEndValue()
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
            rect.alpha = _to;
    }
}

// Stand-in for NGUI's UITweener: a tween started by Begin runs over frames by Time and sets its end value when its duration is up.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        PingPong,
    }

    /// <summary>
    /// A PingPong tween goes back and forth without end, which is drawing, so it never sets a value.
    /// </summary>
    public Style style;

    float _duration;
    float _elapsed;
    bool _isPlaying;

    /// <summary>
    /// Finds or adds the tween on go and starts it; a tween nothing has begun does not run.
    /// </summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null)
            tween = go.AddComponent<T>();
        tween.style = Style.Once;
        tween._duration = duration;
        tween._elapsed = 0f;
        tween._isPlaying = true;
        tween.enabled = true;
        return tween;
    }

    protected void Update()
    {
        if (!_isPlaying || style != Style.Once)
            return;
        _elapsed += Time.deltaTime;
        if (_elapsed < _duration)
            return;
        _isPlaying = false;
        enabled = false;
        SetEndValue();
    }

    protected abstract void SetEndValue();
}

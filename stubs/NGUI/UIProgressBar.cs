// Stand-in for NGUI's UIProgressBar: a fill value from 0 to 1; drawing does nothing.
using System;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    [SerializeField]
    float _value;

    public float value
    {
        get { return _value; }
        set { _value = Math.Clamp(value, 0f, 1f); }
    }
}

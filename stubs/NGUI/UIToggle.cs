// Stand-in for NGUI's UIToggle: an on/off value; a tap flips it and every change runs onChange.
using System.Collections.Generic;

public class UIToggle : UIWidgetContainer
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    /// <summary>
    /// The value the toggle takes when it starts.
    /// </summary>
    public bool startsActive;

    bool _value;

    public bool value
    {
        get { return _value; }
        set
        {
            if (_value == value)
                return;
            _value = value;
            EventDelegate.Execute(onChange);
        }
    }

    /// <summary>
    /// Takes startsActive and runs onChange once, whether or not the value changed.
    /// </summary>
    void Start()
    {
        _value = startsActive;
        EventDelegate.Execute(onChange);
    }

    void OnClick()
    {
        value = !value;
    }
}

// Stand-in for NGUI's UIToggle: an on/off value; a tap flips it and every change runs onChange; a toggle of a group turns the others of its group off.
using System.Collections.Generic;

public class UIToggle : UIWidgetContainer
{
    /// <summary>
    /// The enabled toggles, among which a group is looked up.
    /// </summary>
    static readonly List<UIToggle> list = new List<UIToggle>();

    public List<EventDelegate> onChange = new List<EventDelegate>();
    /// <summary>
    /// The value the toggle takes when it starts.
    /// </summary>
    public bool startsActive;
    /// <summary>
    /// Toggles with the same group other than 0 are radio buttons: one goes on, the others go off,
    /// and none is turned off by itself (a tap on the one that is on does nothing).
    /// </summary>
    public int group;

    bool _value;

    public bool value
    {
        get { return _value; }
        set
        {
            if (group == 0 || value)
                Set(value);
        }
    }

    void Set(bool state)
    {
        if (_value == state)
            return;
        if (state && group != 0)
            foreach (UIToggle other in list.ToArray())
                if (other != this && other.group == group)
                    other.Set(false);
        _value = state;
        EventDelegate.Execute(onChange);
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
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

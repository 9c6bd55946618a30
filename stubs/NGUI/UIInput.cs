// Stand-in for NGUI's UIInput: a text field whose value the screen's type command sets and its label shows (the hint while it is empty); every change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    string _defaultText;
    /// <summary>
    /// The label that shows the value: the input's own or its child's when none is set.
    /// </summary>
    public UILabel label;

    [SerializeField]
    string _value = string.Empty;

    /// <summary>
    /// The hint shown while the value is empty.
    /// </summary>
    public string defaultText
    {
        get { return _defaultText; }
        set
        {
            _defaultText = value;
            UpdateLabel();
        }
    }

    public string value
    {
        get { return _value; }
        set
        {
            if (_value == value)
                return;
            _value = value;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    void UpdateLabel()
    {
        if (label == null)
            label = GetComponentInChildren<UILabel>();
        label.text = string.IsNullOrEmpty(_value) ? _defaultText : _value;
    }

    /// <summary>
    /// Nothing is saved for an input here, so there is no value to load.
    /// </summary>
    public void LoadValue()
    {
    }
}

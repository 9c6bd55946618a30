// Stand-in for NGUI's UILocalize: sets its object's UILabel text from Localization by key, and again each time it is enabled.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;

    /// <summary>
    /// Takes a new key and shows its text.
    /// </summary>
    public string value
    {
        set
        {
            key = value;
            OnLocalize();
        }
    }

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(key))
            OnLocalize();
    }

    public void OnLocalize()
    {
        GetComponent<UILabel>().text = Localization.Get(key);
    }

    /// <summary>
    /// Takes a new key and shows its text as a format filled with args.
    /// </summary>
    public void ValueAndParams(string key, params object[] args)
    {
        this.key = key;
        GetComponent<UILabel>().text = string.Format(Localization.Get(key), args);
    }
}

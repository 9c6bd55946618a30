// Stand-in for the UniWebView plug-in's web view component: headless, nothing is drawn; it records the URL it was asked to show and prints it.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    /// <summary>The URL shown last.</summary>
    public string url { get; private set; }

    public void Load(string url)
    {
        this.url = url;
        Player.Output.WriteLine("web view: " + url);
    }
}

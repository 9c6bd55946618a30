// Stand-in for NGUI's UITooltip: the one tooltip, shown with a text or hidden with null.
using UnityEngine;

public class UITooltip : MonoBehaviour
{
    public static bool isVisible;

    public static void ShowText(string text)
    {
        isVisible = !string.IsNullOrEmpty(text);
    }
}

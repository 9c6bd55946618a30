// Stand-in for NGUI's SpringPanel: moves a panel to a position; headless it arrives at once.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    /// <summary>
    /// Moves the panel's object to pos and its clip region the other way, so the content scrolls.
    /// </summary>
    public static void Begin(GameObject go, Vector3 pos, float strength)
    {
        UIPanel panel = go.GetComponent<UIPanel>();
        Vector3 moved = pos - go.transform.localPosition;
        go.transform.localPosition = pos;
        panel.clipOffset = new Vector2(panel.clipOffset.x - moved.x, panel.clipOffset.y - moved.y);
    }
}

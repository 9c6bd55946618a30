// Stand-in for NGUI's UIWidgetContainer: the base of buttons, toggles, bars and grids.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

// Stand-in for NGUI's UIRoot: marks the top object of the UI, under which popups put themselves.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

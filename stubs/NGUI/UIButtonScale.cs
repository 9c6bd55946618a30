// Stand-in for NGUI's UIButtonScale: scales a button while pressed; drawing does nothing.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}

// Stand-in for NGUI's UIPlaySound: plays a sound; audio does nothing.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
    public void Play()
    {
    }
}

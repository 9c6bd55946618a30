// Stand-in for NGUI's UISpriteAnimation: plays the sprites whose names start with namePrefix; drawing does nothing.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public string namePrefix;
}

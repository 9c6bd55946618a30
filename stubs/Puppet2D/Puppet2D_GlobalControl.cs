// Stand-in for Puppet2D's Puppet2D_GlobalControl, the rig control of a 2D puppet: it only holds the flip the game sets, as nothing is drawn.
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
    public bool flip;
}

// Stand-in for NGUI's NGUITools: helpers on game objects.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Makes a copy of prefab as the last child of parent, at the parent's origin and layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject child = Object.Instantiate(prefab) as GameObject;
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
        child.layer = parent.layer;
        return child;
    }
}

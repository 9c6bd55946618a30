/*
 * Holds a prefab reference and a replace flag; ExecuteInEditMode lets it run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabInstance : MonoBehaviour {

	public GameObject _prefab;
	public bool _replaceThisObject = false;
	
}

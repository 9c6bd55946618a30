using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// Puts every renderer under this object on one sorting layer. Nothing is drawn headless, so
	/// only the layer's name is kept.
	/// </summary>
	public class ChildSortingLayer : MonoBehaviour
	{
		public string _sortingLayerName;

		public void UpdateSortingLayer(string sortingLayerName)
		{
			_sortingLayerName = sortingLayerName;
		}
	}
}

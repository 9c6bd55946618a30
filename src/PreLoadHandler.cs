using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// Loads heavy effects before they are needed. Effects are not drawn headless, so there is
	/// nothing to load ahead.
	/// </summary>
	public class PreLoadHandler : MonoBehaviour
	{
		public void PreLoadBossAppearEffect()
		{
		}
	}
}

/*
 * Reward group panel whose OnInit caches its background child at index 0 and its no-data child at
 * index 999; each OpenUI shows the background and hides the no-data marker.
 */
using UnityEngine;
using Measures;

namespace Creatures
{
	public class RaidRankingRewardGrouUI : UIBaseObject
	{
		private GameObject _bgGObject;
        private GameObject _noDataGObject;

		public RaidRankingRewardGrouUI ()
		{
		}

		public override void OnInit()
		{
			this._bgGObject = UI.GetUIChildList<GameObject> (base.gameObject) [0];
            this._noDataGObject = UI.GetUIChildList<GameObject>(base.gameObject)[999];
		}

		public override void OpenUI(bool isFadeIn = true)
		{
			base.OpenUI (isFadeIn);

			this._bgGObject.SetActive (true);
            this._noDataGObject.SetActive(false);
		}
	}
}

/*
 * Weekly damage reward panel: OnInit takes child 0 as the background and child 999 as the no-data
 * marker, and every OpenUI shows the former and hides the latter.
 */
using UnityEngine;
using Measures;

namespace Creatures
{
	public class WeeklyDamageRewardGroupUI : UIBaseObject
	{
		private GameObject _bgGObject;
        private GameObject _noDataGObject;

		public WeeklyDamageRewardGroupUI ()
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

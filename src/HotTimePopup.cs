/*
 * Builds the hot-time event list popup by merging the dungeon and PvP hot-time events from
 * StorageDungeon into one list each time it opens.
 */
using System.Collections.Generic;
using UnityEngine;
using static Util;
using Measures;

namespace Creatures
{
	public class HotTimePopup : ListPopupBase
	{
		public HotTimePopup ()
		{
		}

		public override void OnInitialize ()
		{
			base.OnInitialize ();

			SetSimpleInfoGap (100, 1);
		}

		public override void OpenPopup (bool isIndependent = true)
		{
			base.OpenPopup (isIndependent);

			SetHotTimeEventList ();
		}

		void SetHotTimeEventList ()
		{
			List<HotTimeData> allHotTimeData = new List<HotTimeData> ();

			for (int i = 0; i < GSingleton<StorageDungeon>.instance.hotTimeEventList.Count; i++)
			{
				// A dungeon event is kept when its region index is 0 or its region type is Normal,
				// Hard, Hell or Ruins; any other region type is skipped.
				if (0 != GSingleton<StorageDungeon>.instance.hotTimeEventList [i].regionIndex &&
				    RegionType.Normal != TableRegion.GetType (GSingleton<StorageDungeon>.instance.hotTimeEventList [i].regionIndex) &&
				    RegionType.Hard != TableRegion.GetType (GSingleton<StorageDungeon>.instance.hotTimeEventList [i].regionIndex) &&
				    RegionType.Hell != TableRegion.GetType (GSingleton<StorageDungeon>.instance.hotTimeEventList [i].regionIndex) &&
				    RegionType.Ruins != TableRegion.GetType (GSingleton<StorageDungeon>.instance.hotTimeEventList [i].regionIndex))
				{
					continue;
				}

				HotTimeData item = new HotTimeData (GSingleton<StorageDungeon>.instance.hotTimeEventList [i]);
				allHotTimeData.Add (item);
			}

			// PvP events are appended after the dungeon events with no filtering, so they always
			// follow them in the list.
			for (int i = 0; i < GSingleton<StorageDungeon>.instance.pvpHotTimeEventList.Count; i++)
			{
				HotTimeData item = new HotTimeData (GSingleton<StorageDungeon>.instance.pvpHotTimeEventList [i]);
				allHotTimeData.Add (item);
			}

			SetDataListWithRefresh<HotTimeData> (ListPopupType.HotTimeEventSimpleInfo, allHotTimeData);
		}
	}
}

/*
 * Lists the dungeons of one world map region and opens the next step when one is picked.
 * SetDungeonView fills the list by following the linked-dungeon chain from the region's first
 * dungeon, remembers the region in StorageDungeon, and shows an event bonus tooltip when an event
 * is active. OpenView reopens the world map and reselects that remembered region, so it relies on
 * SetDungeonView having run earlier. Picking an entry runs OpenHireFriendView, which checks lock
 * and inventory state before opening the supporter selection view.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;
using NorreNor;

namespace Creatures
{
	public class DungeonListViewer : ListViewerBase
	{
		private List<DungeonSimpleData> _dungeonDataList = new List<DungeonSimpleData>();
		private RegionSimpleInfo _regionSimpleInfo;

		private WorldMap _worldMap;

		private int tutorialFlag;

		private GameObject _eventTooltip;
		private UISprite _eventTooltipBack;
		private UILabel _eventTooltipLabel;

		/// <summary>
		/// Values are the part indices handed to GetPart in OnInitialize.
		/// </summary>
		public enum ChildParts
		{
			EventTooltip = 1,
			RegionSimpleInfo = 4,
		}

		/// <summary>
		/// Background is key 0 and ContentLabel key 1 in the tooltip's child dictionary.
		/// </summary>
		private enum EventTooltipParts
		{
			Background,
			ContentLabel,
		}

		public override void OnInitialize()
		{
			base.OnInitialize();

			_regionSimpleInfo = GetPart<RegionSimpleInfo>(ChildParts.RegionSimpleInfo);
			_eventTooltip = GetPart<GameObject>(ChildParts.EventTooltip);

			Dictionary<int, GameObject> childList = UI.GetUIChildList<GameObject>(_eventTooltip);
			_eventTooltipBack = childList[(int)EventTooltipParts.Background].GetComponent<UISprite>();
			_eventTooltipLabel = childList[(int)EventTooltipParts.ContentLabel].GetComponent<UILabel>();
		}

		public override void OpenView()
		{
			base.OpenView();
			_worldMap.OpenWorldMap(false);
			ContentsViewBase._contentsFrame.DisableBackground();
			// Both the displayed region and the stored last region need info data before the map
			// selects a dungeon by the stored region's number.
			if (null != _regionSimpleInfo.infoData && null != GSingleton<StorageDungeon>.instance.lastRegionSimpleInfo.infoData)
			{
				_worldMap.SelectDungeon(GSingleton<StorageDungeon>.instance.lastRegionSimpleInfo.infoData.regionData.no);
			}
		}

		public override void CloseView()
		{
			_worldMap.CloseWorldMap();
			base.CloseView();
		}

		public void SetDungeonView(RegionSimpleInfo info)
		{
			_regionSimpleInfo.SetSimpleInfo(info.infoData);
			RegionSimpleData regionSimpleData = info.infoData;
			_dungeonDataList.Clear();
			// Stored so that a later OpenView can reselect this region on the map.
			GSingleton<StorageDungeon>.instance.lastRegionSimpleInfo = info;
			int dungeonNo = regionSimpleData.regionData.startDungeonNo;

			// Normal and Ruins regions use a gap of 100 and Advent uses 120; any other type keeps
			// whatever gap was set before.
			if(regionSimpleData.regionData.type == RegionType.Normal)
			{
				SetSimpleInfoGap(100);		
			}
			else if (regionSimpleData.regionData.type == RegionType.Advent)
			{
				SetSimpleInfoGap(120);		
			}
			else if (regionSimpleData.regionData.type == RegionType.Ruins)
			{
				SetSimpleInfoGap(100);
			}
			// Walks at most dungeonCount links. For example, a count of 3 with start 10, where 10
			// links to 11 and 11 links to a negative number, yields entries 10 and 11 and then
			// stops at the break.
			for (int i = 0; i < regionSimpleData.regionData.dungeonCount; ++i)
			{
				if (0 > dungeonNo)
				{
					break;
				}

				DungeonSimpleData dungeonSimpleData = null;
				if (regionSimpleData.regionData.type == RegionType.Normal)
				{
					// Normal dungeons come from the user's stored list, indexed by dungeon number,
					// so they keep their stored state; Ruins and other types get fresh entries.
					dungeonSimpleData = GSingleton<StorageUser>.instance.normalDungeonList[dungeonNo];
				}
				else if (regionSimpleData.regionData.type == RegionType.Ruins)
				{
					dungeonSimpleData = new DungeonSimpleData(dungeonNo);
					// A Ruins dungeon is locked when its table open rank exceeds the user's rank,
					// and that rank is kept on the entry.
					if (TableDungeon.GetDungeonOpenRank(dungeonNo) > GSingleton<StorageUser>.instance.rank)
					{
						dungeonSimpleData.state = DungeonState.Lock;
						dungeonSimpleData.dungeonOpenRank = TableDungeon.GetDungeonOpenRank(dungeonNo);
					}
				}
				else
				{
					dungeonSimpleData = new DungeonSimpleData(dungeonNo);
				}

				_dungeonDataList.Add(dungeonSimpleData);
				dungeonNo =TableDungeon.GetLinkedDungeonNo(dungeonNo);
			}

			SetDataListWithRefresh<DungeonSimpleData>(ResponsePacketType.DungeonSimpleInfo, _dungeonDataList);
			// Every entry's tap calls OpenHireFriendView.
			SetSimpleInfoFunc(new EventDelegate.Callback(OpenHireFriendView));

			// Hidden first so that a region without an active event does not keep the previous
			// region's tooltip.
			_eventTooltip.SetActive(false);

			// An event active for this region or for region number 0 brings up the tooltip, but
			// the bonuses are still summed for this region's number.
			if(GSingleton<StorageDungeon>.instance.IsActiveEventRegion(regionSimpleData.regionNo)
			   || GSingleton<StorageDungeon>.instance.IsActiveEventRegion(0))
			{
				SetEventTooltip(regionSimpleData.regionNo);
			}
		}

		public void OpenHireFriendView()
		{
			DungeonSimpleData dungeonSimpleData = (DungeonSimpleData)SimpleInfoBase.current.infoData;

			// Locked entries only raise a caution popup; open entries go on to the inventory
			// check.
			if(dungeonSimpleData.state == DungeonState.Lock)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "kDungeonOver", false);
			}
			else
			{
				// 인벤 체크
				if(GSingleton<StorageUser>.instance.IsInvenOver())
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_OverInven", "Cont_OverInven");
					// Confirming the full-inventory popup goes to EnterCreatureInven instead of
					// the supporter list.
					GlobalSystemPopup.SetConfirmationFunc(EnterCreatureInven);
					return;
				}

				SupporterSelectListViewer supporterSelectListViewer = (SupporterSelectListViewer)GetView(ViewNo.SupporterSelectListViewer);
				supporterSelectListViewer.OpenView();
			}
		}

		private void SetEventTooltip(int regionNo)
		{
			string value = string.Empty;

			// Each bonus type is summed for the region, and only the non-zero ones add a line, in
			// the order AP, Exp, Gold, Drop, Crystal.
			int APBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.ApBonus, regionNo);
			int ExpBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.ExpBonus, regionNo);
			int GoldBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.GoldBonus, regionNo);
			int DropRateBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.DropBonus, regionNo);
			int CrystalBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.CrystalBonus, regionNo);

			if (APBonus != 0)
			{
				// Each step passes the text so far, the localized bonus line and a newline to
				// StringFormat to build up the label text.
				value = Util.Text.StringFormat(value, Util.Localize.GetLocalizeText("APBonus", APBonus), "\n");
			}

			if (ExpBonus != 0)
			{
				value = Util.Text.StringFormat(value, Util.Localize.GetLocalizeText("ExpBonus", ExpBonus), "\n");
			}

			if (GoldBonus != 0)
			{
				value = Util.Text.StringFormat(value, Util.Localize.GetLocalizeText("GoldBonus", GoldBonus), "\n");
			}

			if (DropRateBonus != 0)
			{
				value = Util.Text.StringFormat(value, Util.Localize.GetLocalizeText("DropRateBonus", DropRateBonus), "\n");
			}

			if (CrystalBonus != 0)
			{
				value = Util.Text.StringFormat(value, Util.Localize.GetLocalizeText("CrystalBonus", CrystalBonus), "\n");
			}

			_eventTooltipLabel.text = value;
			// Background height is the printed text height plus two font sizes of padding; for
			// example, 60 + 2 × 20 = 100 for a font size of 20.
			_eventTooltipBack.height = (int)_eventTooltipLabel.printedSize.y + (_eventTooltipLabel.fontSize * 2);
			
			_eventTooltip.SetActive(true);
		}
	}
}

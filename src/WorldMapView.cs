/*
 * Drives the world map screen. It picks which world to show, replaces the world's map prefab under
 * a parent object, and shows or hides the header titles, shop buttons, arrows and star-reward
 * panel according to the world's type. Once a region is selected, EnableRegionInfo,
 * EnableRegionEvent and SetRegionArrow fill the region panels, and DisableRegionInfoAndEvent hides
 * them again. The next and previous arrows step between linked regions or between linked worlds,
 * depending on the map's isZoomIn flag. Claiming a star reward runs RefreshStarInfo to mark a
 * claimable slot, then GetStarReward to send the request, then ResponseGetStarReward to store the
 * rewards, advance the tier and redraw. OnInitialize must run first, because it caches every UI
 * part the other methods touch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Creatures
{		
	/// <summary>
	/// Reads and writes the current world and region numbers through the StorageDungeon singleton
	/// rather than through fields of its own.
	/// </summary>
	public class WorldMapView : ContentsViewBase
	{
		/// <summary>
		/// Caches each UI part and wires the button clicks. The enum values are used as keys into
		/// the child collections returned by UI.GetUIChildList, so each enum must match the
		/// numbering of that parent's children.
		/// </summary>
		public override void OnInitialize()
		{
			_worldMapParent = GetPart<GameObject>(Parts.WorldMapParent);
			_worldMapName = GetPart<UILabel>(Parts.WorldName);
			_worldTitleBg = GetPart<UISprite>(Parts.WorldTitleBg);
			_rewardStarParent = GetPart<GameObject>(Parts.RewardStarParent);
			_regionEventParent = GetPart<GameObject>(Parts.RegionEventParent);
			_regionInfoParent = GetPart<GameObject>(Parts.RegionInfoParent);
			
			_nextButton = GetPart<UIButton>(Parts.NextButton);
			EventDelegate.Add(_nextButton.onClick, NextWorldOrRegion);
			_prevButton = GetPart<UIButton>(Parts.PrevButton);
			EventDelegate.Add(_prevButton.onClick, PrevWorldMap);
			_modeChangeButton = GetPart<UIButton>(Parts.ModeSelectButton);
			EventDelegate.Add(_modeChangeButton.onClick, ModeChange);
			_storyShopButton = GetPart<UIButton>(Parts.StoryShopButton);
			EventDelegate.Add(_storyShopButton.onClick, StoryShopOpen);
			_adventShopButton = GetPart<UIButton>(Parts.AdventShopButton);
			EventDelegate.Add(_adventShopButton.onClick, AdventShopOpen);
			
			_ruinsRegionInfo = GetPart<GameObject>(Parts.RuinsRegionInfo);
			_ruinsRewardInfo = GetPart<GameObject>(Parts.RuinsRewardInfo);
			
			_adventRegionInfo = GetPart<GameObject>(Parts.AdventRegionInfo);
			
			// The five mode titles are children of the title background. SetWorldMap hides all
			// five and then shows exactly one, chosen by world type.
			_normalModeTitle = UI.GetUIChildList<UILabel>(_worldTitleBg.gameObject)[(int)WorldTitleBgParts.NormalMode];
			_hardModeTitle = UI.GetUIChildList<UILabel>(_worldTitleBg.gameObject)[(int)WorldTitleBgParts.HardModeTitle];
			_hellModeTitle = UI.GetUIChildList<UILabel>(_worldTitleBg.gameObject)[(int)WorldTitleBgParts.HellModeTitle];
			_regionModeTitle = UI.GetUIChildList<UILabel>(_worldTitleBg.gameObject)[(int)WorldTitleBgParts.RegionModeTitle];
			_adventModeTitle = UI.GetUIChildList<UILabel>(_worldTitleBg.gameObject)[(int)WorldTitleBgParts.AdventModeTitle];
			
			_starCount = UI.GetUIChildList<UILabel>(_rewardStarParent)[(int)RewardStarParts.StarCount];
			_starReward = UI.GetUIChildList<UILabel>(_rewardStarParent)[(int)RewardStarParts.StarReward];
			_starGauge = UI.GetUIChildList<UISprite>(_rewardStarParent)[(int)RewardStarParts.StarGauge];
			_rewardBackground = UI.GetUIChildList<UISprite>(_rewardStarParent)[(int)RewardStarParts.RewardBackground];
			_rewardButton = UI.GetUIChildList<UIButton>(_rewardStarParent)[(int)RewardStarParts.RewardButton];
			EventDelegate.Add(_rewardButton.onClick, GetStarReward);
			_rewardItemIcon = UI.GetUIChildList<UISprite>(_rewardStarParent)[(int)RewardStarParts.RewardItemIcon];
			_rewardItemCount = UI.GetUIChildList<UILabel>(_rewardStarParent)[(int)RewardStarParts.RewardItemCount];
			_questionButton = UI.GetUIChildList<UIButton>(_rewardStarParent)[(int)RewardStarParts.QuestionButton];
			EventDelegate.Add(_questionButton.onClick, OpenStarHelpPopup);
			_allGetReward = UI.GetUIChildList<GameObject>(_rewardStarParent)[(int)RewardStarParts.AllGetReward];
			_starCountGroup = UI.GetUIChildList<GameObject>(_rewardStarParent)[(int)RewardStarParts.StarCountGroup];
			_rewardEffect = UI.GetUIChildList<GameObject>(_rewardStarParent)[(int)RewardStarParts.RewardEffect];
			_StarImgGroup = UI.GetUIChildList<GameObject>(_rewardStarParent)[(int)RewardStarParts.StarImgGroup];
			
			// Collects the children under keys 0 to 3 of the event parent into _regionEventList.
			for (int i = 0; i < 4; i++)
			{
				GameObject _event = UI.GetUIChildList<GameObject>(_regionEventParent)[i];
				_regionEventList.Add(_event);
			}
			
			// These lookups go through the view's GetPart with RegionInfoParts values. The region
			// info children used in EnableRegionInfo are reached instead through UI.GetUIChildList
			// on _regionInfoParent.
			_regionName = GetPart<UILabel>(RegionInfoParts.RegionName);
			_regionIcon = GetPart<UISprite>(RegionInfoParts.RegionIcon);
			_regionBackground = GetPart<UISprite>(RegionInfoParts.RewardBackground);
			_regionRewardItemCount = GetPart<UILabel>(RegionInfoParts.RewardItemCount);
		}
		
		public override void OpenView()
		{
			// Opens through the base class first, then turns off the contents frame background for
			// this screen.
			base.OpenView();
			
			_contentsFrame.DisableBackground();
		}

		/// <summary>
		/// Full width of the star gauge sprite. RefreshStarInfo scales the gauge by the collected
		/// ratio and never sets it wider than this.
		/// </summary>
		private const int STAR_GAUGE_MAX = 190;
		
		/// <summary>
		/// Slots resolved through GetPart. The first eleven values run from 0 to 10, while the
		/// ruins and advent entries jump to 20 and 30, so the numbering is not contiguous.
		/// </summary>
		private enum Parts
		{
			WorldMapParent,
			WorldName,
			WorldTitleBg,
			RewardStarParent,
			RegionEventParent,
			RegionInfoParent,
			NextButton,
			PrevButton,
			ModeSelectButton,
			StoryShopButton,
			AdventShopButton,
			
			RuinsRegionInfo = 20,
			RuinsRewardInfo,
			AdventRegionInfo = 30,
		}
		
		private enum WorldTitleBgParts
		{
			NormalMode,
			HardModeTitle,
			HellModeTitle,
			RegionModeTitle,
			AdventModeTitle,
		}
		
		private enum RewardStarParts
		{
			StarCount,
			StarReward,
			StarGauge,
			RewardBackground,
			RewardButton,
			RewardItemIcon,
			RewardItemCount,
			QuestionButton,
			AllGetReward,
			StarCountGroup,
			RewardEffect,
			StarImgGroup,
		}
		
		/// <summary>
		/// StarStart and StarEnd are aliases of Star00 and Star04, so a loop from StarStart to
		/// StarEnd inclusive covers the five star icons at keys 0 to 4.
		/// </summary>
		private enum StarImgParts
		{
			StarStart,
			Star00 = StarStart,
			Star01,
			Star02,
			Star03,
			Star04,
			StarEnd = Star04,
		}
		
		private enum RegionEventParts
		{
			EventType,
			EventIcon,
			EventValue,
		}
		
		private enum RegionInfoParts
		{
			RegionName,
			RegionIcon,
			RewardBackground,
			RewardItemCount,
		}
		
		/// <summary>
		/// Child keys shared by the ruins and advent info panels. The ruins panel uses only Name;
		/// the advent panel uses all five.
		/// </summary>
		private enum RuinsAndAdventRegionInfoParts
		{
			Name,
			ToolTip,
			Time,
			Illust,
			Icon,
		}

		private GameObject				_worldMapParent;
		private UILabel					_worldMapName;
		private UISprite				_worldTitleBg;
		private GameObject				_rewardStarParent;
		private GameObject				_regionEventParent;
		private GameObject				_regionInfoParent;
		private UIButton				_nextButton;
		private UIButton				_prevButton;
		private UIButton				_modeChangeButton;
		private UIButton				_storyShopButton;
		private UIButton				_adventShopButton;
		
		private GameObject				_ruinsRegionInfo;
		private GameObject				_ruinsRewardInfo;
		
		private GameObject				_adventRegionInfo;
		
		private UILabel					_normalModeTitle;
		private UILabel					_hardModeTitle;
		private UILabel					_hellModeTitle;
		private UILabel					_regionModeTitle;
		private UILabel					_adventModeTitle;
		
		private UILabel					_starCount;
		private UILabel					_starReward;
		private UISprite				_starGauge;
		private UISprite				_rewardBackground;
		private UIButton				_rewardButton;
		private UISprite				_rewardItemIcon;
		private UILabel					_rewardItemCount;
		private UIButton				_questionButton;
		private GameObject				_allGetReward;
		private GameObject				_starCountGroup;
		private GameObject				_rewardEffect;
		private GameObject				_StarImgGroup;
		
		private List<GameObject>		_regionEventList = new List<GameObject>();
		
		private UILabel					_regionName;
		private UISprite				_regionIcon;
		private UISprite				_regionBackground;
		private UILabel					_regionRewardItemCount;
		
		/// <summary>
		/// WorldMaps component of the map prefab currently shown. Each SetWorldMap call replaces
		/// it.
		/// </summary>
		public WorldMaps				worldMap { get { return _worldMap; } }
		private WorldMaps				_worldMap;
		
		/// <summary>
		/// Slot in starRewardInfoList whose reward can be claimed now, or -1. _isGetStarReward is
		/// true only while such a slot is set. RefreshStarInfo writes both fields and GetStarReward
		/// checks both.
		/// </summary>
		private int						_starRewardIndex = -1;
		private bool					_isGetStarReward;
		/// <summary>
		/// Loads and shows a world. A normal, hard or hell world with no linked next world is
		/// swapped for that mode's start world and start region. The world number is stored in
		/// StorageDungeon and saved as the last played world. The old map prefab is destroyed, the
		/// new one is built, and the header and buttons are set by world type. When regionIndex is
		/// not -1, the map zooms into that region, passing creatureId and the support-view flag
		/// along.
		/// </summary>
		public void SetWorldMap(int worldIndex, int regionIndex = -1, int creatureId = -1, bool isOpneSupportView = false)
		{
			if (TableWorld.GetLinkedWorldNo(worldIndex) == -1) // 월드 처음으로
			{
				// Only normal, hard and hell worlds wrap around; tutorial, ruins and advent worlds
				// keep the given arguments. For example, passing the last hard world replaces both
				// the world and the region with the hard start values, so a region zoom follows
				// even when the caller passed no region.
				if (TableWorld.GetType(worldIndex) == WorldType.NormalWorld
				    || TableWorld.GetType(worldIndex) == WorldType.HardWorld
				    || TableWorld.GetType(worldIndex) == WorldType.HellWorld)
				{
					if (TableWorld.GetType(worldIndex) == WorldType.NormalWorld)
					{
						worldIndex = TableInitData.GetStartWorldNo (1);
						regionIndex = TableInitData.GetStartRegion (1);
					}
					else if (TableWorld.GetType(worldIndex) == WorldType.HardWorld)
					{
						worldIndex = TableInitData.GetStartHardModeWorldNo (1);
						regionIndex = TableInitData.GetStartHardModeRegionNo (1);
					}
					else
					{
						worldIndex = TableInitData.GetStartHellModeWorldNo (1);
						regionIndex = TableInitData.GetStartHellModeRegionNo (1);
					}
				}
			}

			// Stored before the map is built, because DisableRegionInfoAndEvent, the arrow methods
			// and the region methods read the current world from StorageDungeon.
			GSingleton<StorageDungeon>.instance.currentWorldNo = worldIndex;
			
			int beforeWorldIndex = GSingleton<UserSaveGameData>.instance.lastPlayWorldIndex;
			
			if (_worldMapParent.transform.childCount > 0)
			{
				// Children are detached from the parent before Destroy because Destroy only takes
				// effect at the end of the frame; reparenting makes the next GetChild(0) return a
				// different child and keeps the old map out of the parent while the new prefab is
				// added. The loop counts down from the starting childCount, so every child is
				// removed even though each detach shrinks the live count.
				for (int i = _worldMapParent.transform.childCount; i > 0; --i)
				{
					var go = _worldMapParent.transform.GetChild(0);
					go.parent = _worldMapParent.transform.parent;
					UnityEngine.Object.Destroy(go.gameObject);
				}
			}

			// The wait collider is opened and closed with the same world index around the prefab
			// load and save.
			WaitCollider.Open(worldIndex);
			// The prefab name is WorldMap_ followed by the index and .prefab, so world 3 loads
			// WorldMap_3.prefab from that world's folder.
			var nameStr = Util.Text.StringFormat("WorldMap_", worldIndex.ToString(), ".prefab");
			// The new prefab is created under _worldMapParent, and its WorldMaps component becomes
			// _worldMap before SetWorldMap is called on it.
			_worldMap = ResourceLoader.CreatePrefab(TableWorld.GetWorldPrefabFolderName(worldIndex) + "/", nameStr, _worldMapParent.transform).GetComponent<WorldMaps>();
			_worldMap.SetWorldMap();

			GSingleton<UserSaveGameData>.instance.lastPlayWorldIndex = worldIndex;
			GSingleton<UserSaveGameData>.instance.Save();
			WaitCollider.Close(worldIndex);

			_worldMapName.text = TableWorld.GetWorldName(worldIndex);
			
			// Every optional header element is hidden first, so each branch below only switches on
			// what its world type shows.
			_storyShopButton.gameObject.SetActive(false);
			_adventShopButton.gameObject.SetActive(false);
			_modeChangeButton.gameObject.SetActive(false);
			_rewardStarParent.SetActive(false);
			_nextButton.gameObject.SetActive(false);
			_prevButton.gameObject.SetActive(false);
			_regionInfoParent.SetActive(false);
			
			_normalModeTitle.gameObject.SetActive(false);
			_hardModeTitle.gameObject.SetActive(false);
			_hellModeTitle.gameObject.SetActive(false);
			_regionModeTitle.gameObject.SetActive(false);
			_adventModeTitle.gameObject.SetActive(false);
			
			// Tutorial worlds show the normal title and the region info panel, but hide that
			// panel's reward background and reward count children.
			if (TableWorld.GetType(worldIndex) == WorldType.Tutorial)
			{
				_worldTitleBg.spriteName = "WorldMap_title_nomal";
				_normalModeTitle.gameObject.SetActive(true);
				_regionInfoParent.SetActive(true);
				UI.GetUIChildList<GameObject>(_regionInfoParent)[(int)RegionInfoParts.RewardBackground].SetActive(false);
				UI.GetUIChildList<GameObject>(_regionInfoParent)[(int)RegionInfoParts.RewardItemCount].SetActive(false);
			}
			else if (TableWorld.GetType(worldIndex) == WorldType.RuinsWorld)
			{
				_worldTitleBg.spriteName = "WorldMap_title_nomal";
				_regionModeTitle.gameObject.SetActive(true);
			}
			else if (TableWorld.GetType(worldIndex) == WorldType.AdventWorld)
			{
				_worldTitleBg.spriteName = "WorldMap_title_nomal";
				_adventModeTitle.gameObject.SetActive(true);
				_adventShopButton.gameObject.SetActive(true);
			}
			else
			{
				// Normal, hard and hell worlds, and any type not matched above, get the star
				// panel, the mode button and the story shop button.
				_rewardStarParent.SetActive(true);
				_modeChangeButton.gameObject.SetActive(true);
				
				if (TableWorld.GetType(worldIndex) == WorldType.HellWorld)
				{
					_storyShopButton.gameObject.SetActive(true);
					_worldTitleBg.spriteName = "WorldMap_title_hell";
					_hellModeTitle.gameObject.SetActive(true);
				}
				else if (TableWorld.GetType(worldIndex) == WorldType.HardWorld)
				{
					_storyShopButton.gameObject.SetActive(true);
					_worldTitleBg.spriteName = "WorldMap_title_hard";
					_hardModeTitle.gameObject.SetActive(true);
				}
				else
				{
					_storyShopButton.gameObject.SetActive(true);
					// In a normal world, the mode button stays hidden until the normal dungeon is
					// cleared.
					if (!GSingleton<StorageUser>.instance.IsClearNormalDungeon())
					{
						_modeChangeButton.gameObject.SetActive(false);
					}
					_worldTitleBg.spriteName = "WorldMap_title_nomal";
					_normalModeTitle.gameObject.SetActive(true);
				}

				// Arrows and star info are set only in this branch; the other world types keep
				// both arrows hidden from the reset above.
				SetWorldArrow(worldIndex);
				RefreshStarInfo(worldIndex);
			}

			// Region panels are hidden after every world switch; in an advent world this also
			// turns the advent shop button back on.
			DisableRegionInfoAndEvent();

			if (regionIndex != -1)
			{
				_worldMap.SetRegionZoomIn(regionIndex, creatureId, isOpneSupportView);
			}
		}
		
		/// <summary>
		/// Shows the world-level arrows. The previous arrow is hidden only on the mode's start
		/// world from TableInitData. The next arrow looks two links ahead: with worlds 1 → 2 → 3 →
		/// -1, world 1 checks the link of world 2, gets 3 and shows next, while world 2 checks the
		/// link of world 3, gets -1 and hides it.
		/// </summary>
		public void SetWorldArrow(int worldIndex)
		{
			int linkWorldIndex = TableWorld.GetLinkedWorldNo(worldIndex);
			switch (TableWorld.GetType(worldIndex))
			{
			case WorldType.Tutorial:
			case WorldType.RuinsWorld:
			case WorldType.AdventWorld:
				_nextButton.gameObject.SetActive(false);
				_prevButton.gameObject.SetActive(false);
				break;
				
			case WorldType.NormalWorld:
				if (TableWorld.GetLinkedWorldNo(linkWorldIndex) == -1)
				{
					_nextButton.gameObject.SetActive(false);
				}
				else
				{
					_nextButton.gameObject.SetActive(true);
				}
				if (TableInitData.GetStartWorldNo (1) == worldIndex)
				{
					_prevButton.gameObject.SetActive(false);
				}
				else
				{
					_prevButton.gameObject.SetActive(true);
				}
				break;
				
			case WorldType.HardWorld:
				if (TableWorld.GetLinkedWorldNo(linkWorldIndex) == -1)
				{
					_nextButton.gameObject.SetActive(false);
				}
				else
				{
					_nextButton.gameObject.SetActive(true);
				}
				if (TableInitData.GetStartHardModeWorldNo (1) == worldIndex)
				{
					_prevButton.gameObject.SetActive(false);
				}
				else
				{
					_prevButton.gameObject.SetActive(true);
				}
				break;
				
			case WorldType.HellWorld:
				if (TableWorld.GetLinkedWorldNo(linkWorldIndex) == -1)
				{
					_nextButton.gameObject.SetActive(false);
				}
				else
				{
					_nextButton.gameObject.SetActive(true);
				}
				if (TableInitData.GetStartHellModeWorldNo (1) == worldIndex)
				{
					_prevButton.gameObject.SetActive(false);
				}
				else
				{
					_prevButton.gameObject.SetActive(true);
				}
				break;
			}
			
			// Each visible arrow is put back at x = ±210 and then ping-pongs 5 units outward over
			// 0.7 seconds, so every call starts the tween from the same spot.
			if (_prevButton.gameObject.activeSelf)
			{
				_prevButton.transform.localPosition = new Vector3(-210, 0, 0);
				TweenPosition tweenPos = TweenPosition.Begin(_prevButton.gameObject, 0.7f, new Vector3(-215, 0, 0));
				tweenPos.style = UITweener.Style.PingPong;
			}
			
			if (_nextButton.gameObject.activeSelf)
			{
				_nextButton.transform.localPosition = new Vector3(210, 0, 0);
				TweenPosition tweenPos = TweenPosition.Begin(_nextButton.gameObject, 0.7f, new Vector3(215, 0, 0));
				tweenPos.style = UITweener.Style.PingPong;
			}
		}
		
		/// <summary>
		/// Finds the 1-based position of regionIndex by walking the region link chain from the
		/// current world's start region, then hides next on the last position and prev on the start
		/// region. Example: chain 10 → 11 → 12 with count 3 and regionIndex 12 stops at position 3,
		/// which equals the count, so next is hidden and prev is shown.
		/// </summary>
		public void SetRegionArrow(int regionIndex)
		{
			int currentWorld = GSingleton<StorageDungeon>.instance.currentWorldNo;
			int regionCount = TableWorld.GetRegionCount(GSingleton<StorageDungeon>.instance.currentWorldNo);
			int startRegionNo = TableWorld.GetStartRegionNo(currentWorld);
			int nextRegionNo = startRegionNo;
			int regionIndexInWorld = 1;
			for (int i = 0; i < regionCount; i++)
			{
				// The walk stops at a -1 link or at the target. When there is no match the
				// position can end above regionCount, which leaves the next arrow on.
				if (nextRegionNo == -1)
				{
					break;
				}
				
				if (nextRegionNo == regionIndex)
				{
					break;
				}
				
				regionIndexInWorld++;
				nextRegionNo = TableRegion.GetLinkedRegionNo(nextRegionNo);
			}
			
			switch (TableWorld.GetType(currentWorld))
			{
			case WorldType.Tutorial:
			case WorldType.RuinsWorld:
			case WorldType.AdventWorld:
				_nextButton.gameObject.SetActive(false);
				_prevButton.gameObject.SetActive(false);
				break;
				
			case WorldType.NormalWorld:
			case WorldType.HardWorld:
			case WorldType.HellWorld:
				if (regionIndexInWorld == regionCount)
				{
					_nextButton.gameObject.SetActive(false);
				}
				else
				{
					_nextButton.gameObject.SetActive(true);
				}
				if (startRegionNo == regionIndex)
				{
					_prevButton.gameObject.SetActive(false);
				}
				else
				{
					_prevButton.gameObject.SetActive(true);
				}
				break;
			}
			
			if (_prevButton.gameObject.activeSelf)
			{
				_prevButton.transform.localPosition = new Vector3(-210, 0, 0);
				TweenPosition tweenPos = TweenPosition.Begin(_prevButton.gameObject, 0.7f, new Vector3(-215, 0, 0));
				tweenPos.style = UITweener.Style.PingPong;
			}
			
			if (_nextButton.gameObject.activeSelf)
			{
				_nextButton.transform.localPosition = new Vector3(210, 0, 0);
				TweenPosition tweenPos = TweenPosition.Begin(_nextButton.gameObject, 0.7f, new Vector3(215, 0, 0));
				tweenPos.style = UITweener.Style.PingPong;
			}
		}

		/// <summary>
		/// Fills the star panel for a world. The collected count and the claimable tier come from
		/// the starRewardInfoList slot selected by the quest function of the world's first star
		/// reward row. The total is three stars for each dungeon across the world's regions. The
		/// gauge, the four threshold labels, the star icons and the reward preview follow from
		/// these values, and the claim state for GetStarReward is set.
		/// </summary>
		public void RefreshStarInfo(int worldIndex)
		{
			int starTotalCount = 0;
			int starGetCount = 0;
			int needTableIndex = TableWorld.GetGainStarRewardNo(worldIndex);
			// Subtracting one turns the quest function value into a list index, so function value
			// 1 reads slot 0.
			int funcType = (int)TableStarReward.GetQuestFunction(needTableIndex) - 1;
			int needTierNo = GSingleton<StorageUser>.instance.starRewardInfoList[funcType].tier;
			// With tier -1, the linked reward rows are followed from the world's first row to the
			// last one, so the preview uses the final row.
			if (needTierNo == -1)
			{
                while (TableStarReward.GetLinkedRewardNo(needTableIndex) != -1)
                {
                    needTableIndex = TableStarReward.GetLinkedRewardNo(needTableIndex);
                    needTierNo = needTableIndex;
                }
			}
			else
			{
                // Otherwise the stored tier is itself the reward row number used for the preview.
                needTableIndex = needTierNo;
			}

            starGetCount = GSingleton<StorageUser>.instance.starRewardInfoList[funcType].value;
            int startRegionNo = TableWorld.GetStartRegionNo(worldIndex);
			// Regions are read as startRegionNo + i for each i below the region count. Two regions
			// with 5 and 6 dungeons give 33 stars in total.
			for (int i = 0; i < TableWorld.GetRegionCount(worldIndex); i++)
			{
				starTotalCount += TableRegion.GetDungeonCount(startRegionNo + i) * 3;
			}
			_starCount.text = Util.Text.StringFormat(starGetCount.ToString(), "/", starTotalCount.ToString());
			_starGauge.enabled = true;
			// Percentage of stars collected. At 100 or more the gauge is clamped to
			// STAR_GAUGE_MAX; otherwise it is scaled down. For example, 10 of 40 stars gives 25,
			// so the width is (int)(190 × 0.25) = 47.
			float gaugeRatio = starGetCount / (float)starTotalCount * 100f;

		 	if (gaugeRatio >= 100f)
			{
				_starGauge.width = STAR_GAUGE_MAX;
			}
			else
			{
				_starGauge.width = (int)((STAR_GAUGE_MAX) * (gaugeRatio / 100));
			}

			// With no stars collected, the gauge sprite is hidden entirely rather than drawn at a
			// small width.
			if (starGetCount <= 0)
				_starGauge.enabled = false;

			// The four count labels show the function values of four consecutive reward rows,
			// starting at the world's first row.
			for (int i = 0; i < 4; i++)
				UI.GetUIChildList<UILabel>(_starCountGroup)[i].text = TableStarReward.GetFunctionValue(TableWorld.GetGainStarRewardNo(worldIndex) + i).ToString();

			// The star icon sprite is chosen by mode; other world types keep the sprites already
			// set.
			switch (TableWorld.GetType (worldIndex)) 
			{
			case WorldType.NormalWorld:
				for (int i = (int)StarImgParts.StarStart; i <= (int)StarImgParts.StarEnd; i++)
					UI.GetUIChildList<UISprite> (_StarImgGroup) [i].spriteName = "icon_worldstar_nomal_small";
				break;

			case WorldType.HardWorld:
				for (int i = (int)StarImgParts.StarStart; i <= (int)StarImgParts.StarEnd; i++)
					UI.GetUIChildList<UISprite> (_StarImgGroup) [i].spriteName = "icon_worldstar_hard_small";
				break;

			case WorldType.HellWorld:
				for (int i = (int)StarImgParts.StarStart; i <= (int)StarImgParts.StarEnd; i++)
					UI.GetUIChildList<UISprite> (_StarImgGroup) [i].spriteName = "icon_worldstar_hell_small";
				break;
			}

			// The reward text, the item icon and the amount all come from the previewed row
			// needTableIndex.
			_starReward.text = Util.Localize.GetLocalizeText("AcquiredStarReward", TableStarReward.GetFunctionValue(needTableIndex));

			_rewardItemIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(TableStarReward.GetRewardType(needTableIndex));
			_rewardItemCount.text = Util.Text.StringFormat("x", TableStarReward.GetRewardAmount(needTableIndex).ToString());
			
			_starReward.gameObject.SetActive(true);
			_rewardItemIcon.gameObject.SetActive(true);
			_rewardItemCount.gameObject.SetActive(true);
			_allGetReward.SetActive(false);
			
			// 현재 스타 획득량이 보상으로 표기되는 갯수보다 많다면
			if ((starGetCount >= TableStarReward.GetFunctionValue(needTierNo))
			    && GSingleton<StorageUser>.instance.starRewardInfoList[funcType].tier != -1)
			{
				// Claimable state. The highlighted background and the effect show, and the slot
				// index is kept so the reward button can send the claim.
				_rewardBackground.spriteName = "WorldMap_bg_06";
				_rewardEffect.SetActive(true);

				_starRewardIndex = funcType;
				_isGetStarReward = true;
			}
			else
			{
				_rewardBackground.spriteName = "WorldMap_bg_01";
				_rewardEffect.SetActive(false);

				_starRewardIndex = -1;
				_isGetStarReward = false;

				// 모든 보상을 받았다면 레이블 변경
				if (GSingleton<StorageUser>.instance.starRewardInfoList[funcType].tier == -1)
				{
					_starReward.gameObject.SetActive(false);
					_rewardItemIcon.gameObject.SetActive(false);
					_rewardItemCount.gameObject.SetActive(false);
					_allGetReward.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Fills the info panel for the selected region by region type, then updates the region
		/// arrows. Normal, hard and hell regions show the name, an icon from the matching world's
		/// atlas and the gem clear reward. Ruins regions list every distinct drop across their
		/// dungeons. Advent regions show the event dates, a description and the creature that drops
		/// first in the last dungeon's first area.
		/// </summary>
		public void EnableRegionInfo(int regionIndex, string regionSpriteName = "")
		{
			switch (TableRegion.GetType(regionIndex))
			{
			case RegionType.Normal:
			case RegionType.Hard:
			case RegionType.Hell:
				
				UI.GetUIChildList<UILabel>(_regionInfoParent)[(int)RegionInfoParts.RegionName].text = TableRegion.GetRegionName(regionIndex);

				// titleNo picks the world whose folder and atlas supply the icon. Normal uses the
				// current world, hell uses the current world's toggle link, and hard applies the
				// toggle link twice.
				int titleNo;
				if (TableRegion.GetType(regionIndex) == RegionType.Normal)
				{
					titleNo = GSingleton<StorageDungeon>.instance.currentWorldNo;
				}
				else if (TableRegion.GetType(regionIndex) == RegionType.Hard)
				{
					titleNo = TableWorld.GetLinkedToggleWorld(TableWorld.GetLinkedToggleWorld(GSingleton<StorageDungeon>.instance.currentWorldNo));
				}
				else
				{
					titleNo = TableWorld.GetLinkedToggleWorld(GSingleton<StorageDungeon>.instance.currentWorldNo);
				}

				// The atlas is WorldMapAtlas_ followed by titleNo and _01, taken from that world's
				// folder; for world 2 this is WorldMapAtlas_2_01.
				Util.ATLAS.ChangeAtlasWithSprite(UI.GetUIChildList<UISprite>(_regionInfoParent)[(int)RegionInfoParts.RegionIcon], TableWorld.GetWorldPrefabFolderName(titleNo) + "/", "WorldMapAtlas_" + titleNo + "_01", regionSpriteName);
				// When IsNotRewardGetClearRegion is true the reward background uses
				// WorldMap_bg_02, otherwise WorldMap_bg_01.
				if (GSingleton<StorageUser>.instance.IsNotRewardGetClearRegion(regionIndex))
				{
					UI.GetUIChildList<UISprite>(_regionInfoParent)[(int)RegionInfoParts.RewardBackground].spriteName = "WorldMap_bg_02";
				}
				else
				{
					UI.GetUIChildList<UISprite>(_regionInfoParent)[(int)RegionInfoParts.RewardBackground].spriteName = "WorldMap_bg_01";
				}
				UI.GetUIChildList<UILabel>(_regionInfoParent)[(int)RegionInfoParts.RewardItemCount].text = Util.Text.StringFormat("x", TableRegion.GetClearRewardGem(regionIndex).ToString());
				_regionInfoParent.SetActive(true);
				break;
				
			case RegionType.Ruins:
				UI.GetUIChildList<UILabel>(_ruinsRegionInfo)[(int)RuinsAndAdventRegionInfoParts.Name].text = TableRegion.GetRegionName(regionIndex);
				_ruinsRegionInfo.SetActive(true);
				
				// The first child of the ruins reward panel holds a UIGrid of portraits. Its old
				// children are detached and destroyed, in the same way as the map prefab in
				// SetWorldMap, before new portraits are built.
				GameObject rootObj = UI.GetUIChildList<GameObject>(_ruinsRewardInfo)[0];
				
				int childCount = rootObj.transform.childCount;
				for (int i = 0; i < childCount; i++)
				{
					var prefabObj = rootObj.transform.GetChild(0);
					prefabObj.parent = rootObj.transform.parent;
					UnityEngine.Object.Destroy(prefabObj.gameObject);
				}
				
				// creatures and types are parallel lists. A drop id keeps the type from its first
				// appearance, and later repeats from other dungeons are skipped.
				List<int> creatures = new List<int>();
				List<int> types = new List<int>();
				
				// Dungeons are visited along their link chain, starting at the region's start
				// dungeon, for GetDungeonCount steps.
				int nextDungeonNo = TableRegion.GetStartDungeonNo(regionIndex);
				for (int j = 0; j < TableRegion.GetDungeonCount(regionIndex); j++)
				{
					List<int> normalTable = TableDungeonInfoReference.GetDungeonDropList(nextDungeonNo);
					List<int> normalTypeTable = TableDungeonInfoReference.GetDungeonDropTypeList(nextDungeonNo);
					for (int i = 0; i < normalTable.Count; i++)
					{
						if (creatures.Contains(normalTable[i]))
						{
							continue;
						}
						creatures.Add(normalTable[i]);
						types.Add(normalTypeTable[i]);
					}
					nextDungeonNo = TableDungeon.GetLinkedDungeonNo(nextDungeonNo);
				}
				
				// Creatures and types are sorted together, so types[i] still matches creatures[i].
				int[] creatureArr = creatures.ToArray();
				int[] typeArr = types.ToArray();
				// Example: creatures [30, 10] with types [1, 0] become [10, 30] and [0, 1].
				Array.Sort(creatureArr, typeArr);
				creatures = new List<int>(creatureArr);
				types = new List<int>(typeArr);
				
				for (int i = 0; i < creatures.Count; ++i)
				{
					// Type 0 entries become creature portraits and any other type becomes an item
					// portrait; both are scaled to 0.55.
					if(types[i] == 0)
					{
						IconPortrait portrait = ResourceLoader.CreatePrefab("UI", "Portrait", rootObj.transform).GetComponent<IconPortrait>();
						portrait.SetPortraitFromTableIndex(creatures[i], -1);
						portrait.SetScale(0.55f, 0.55f);
					}
					else
					{
						ItemPortrait portrait = ResourceLoader.CreatePrefab("UI", "ItemPortrait", rootObj.transform).GetComponent<ItemPortrait>();
						portrait.SetPortraitFromTableIndex(creatures[i], -1);
						portrait.SetScale(0.55f, 0.55f);
					}
				}
				
				// Reposition lays out the newly created portraits in the grid.
				rootObj.GetComponent<UIGrid>().Reposition();
				
				_ruinsRewardInfo.SetActive(true);
				break;
				
			case RegionType.Advent:
				List<RegionSimpleData> adventList = null;
				
				adventList = GSingleton<StorageUser>.instance.adventRegionList;
				
				int nextDungeon = TableRegion.GetStartDungeonNo(regionIndex);
				int lastDungeonNo = nextDungeon;
				// Follows the dungeon link chain to its last dungeon. That dungeon's first area by
				// order, and that area's first creature drop, pick the creature shown.
				while (TableDungeon.GetLinkedDungeonNo(lastDungeonNo) != -1)
				{
					lastDungeonNo = TableDungeon.GetLinkedDungeonNo(lastDungeonNo);
				}
				
				int lastAreaIndex = TableDungeon.GetLastAreaNoByOrder(lastDungeonNo, 0);
				int creatureIndex = TableArea.GetCreatureDropNoByOrder(lastAreaIndex, 0);
				
				UI.GetUIChildList<UILabel>(_adventRegionInfo)[(int)RuinsAndAdventRegionInfoParts.Name].text = TableRegion.GetRegionName(regionIndex);
				_adventRegionInfo.SetActive(true);
				// The advent shop button stays hidden while the advent panel is open;
				// DisableRegionInfoAndEvent shows it again.
				_adventShopButton.gameObject.SetActive(false);
				
				for (int i = 0; i < adventList.Count; i++)
				{
					if (adventList[i].regionNo == regionIndex)
					{
						// startTime and endTime are seconds since the Unix epoch, converted to
						// local time and shown as year.month.day ~ year.month.day without zero
						// padding. If no advent entry matches the region, the time label keeps its
						// previous text.
						DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
						DateTime localStart = dt.AddSeconds(adventList[i].startTime).ToLocalTime();
						DateTime localEnd = dt.AddSeconds(adventList[i].endTime).ToLocalTime();
						UI.GetUIChildList<UILabel>(_adventRegionInfo)[(int)RuinsAndAdventRegionInfoParts.Time].text = Util.Text.StringFormat(localStart.Year.ToString(), ".", localStart.Month.ToString(), ".", localStart.Day.ToString(), " ~ ", localEnd.Year.ToString(), ".", localEnd.Month.ToString(), ".", localEnd.Day.ToString());
						break;
					}
				}
				
				UI.GetUIChildList<UILabel>(_adventRegionInfo)[(int)RuinsAndAdventRegionInfoParts.ToolTip].text = TableDungeon.GetDungeonDescription(nextDungeon);
				
				Util.ATLAS.ChangeAtlasWithSprite(UI.GetUIChildList<UISprite>(_adventRegionInfo)[(int)RuinsAndAdventRegionInfoParts.Illust], TableCreature.GetIllustAtlasName(creatureIndex), TableCreature.GetIllustName(creatureIndex));
				
				// The icon slot is emptied before a single portrait is created, so repeated calls
				// do not stack icons.
				Transform iconRoot = UI.GetUIChildList<Transform>(_adventRegionInfo)[(int)RuinsAndAdventRegionInfoParts.Icon];
				UI.RemoveAllChildObject(iconRoot);
				
				IconPortrait icon = ResourceLoader.CreatePrefab("UI", "Portrait", iconRoot).GetComponent<IconPortrait>();
				icon.SetPortraitFromTableIndex(creatureIndex, -1);
				
				// A CreatureData built from the creature's table index, with id -1 and level 1,
				// becomes the first parameter of the portrait's click delegate.
				CreatureData dummy = new CreatureData(-1, creatureIndex, 1, 1, 0/*exp*/, 0/*skill level*/, 0, false, 0, 0, 0, 0, 0, 0, 0, 0);
				
				// The delegate finds OpenCreaturePopup by its method name, so that method must
				// keep its name and its single CreatureData parameter.
				EventDelegate ev = new EventDelegate(this, "OpenCreaturePopup");
				ev.parameters[0].value = dummy;
				
				icon.SetSlotCallFunc(ev);
				break;
			}
			
			// Arrows are refreshed for every region type; in tutorial, ruins and advent worlds
			// both arrows are hidden.
			SetRegionArrow(regionIndex);
		}
		
		/// <summary>
		/// Hides every region panel and the event badges. In an advent world it also restores the
		/// shop button that EnableRegionInfo hid.
		/// </summary>
		public void DisableRegionInfoAndEvent()
		{
			_regionInfoParent.SetActive(false);
			_regionEventParent.SetActive(false);
			_ruinsRegionInfo.SetActive(false);
			_ruinsRewardInfo.SetActive(false);
			_adventRegionInfo.SetActive(false);
			if (TableWorld.GetType(GSingleton<StorageDungeon>.instance.currentWorldNo) == WorldType.AdventWorld)
			{
				_adventShopButton.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Shows one badge for each nonzero bonus, in the fixed order gold, exp, AP, drop, crystal,
		/// filling slots from key 0 so there are no gaps. For example, with only exp 20 and drop
		/// 10, slot 0 shows EXP 20% and slot 1 shows DROP 10%.
		/// </summary>
		public void EnableRegionEvent(int regionIndex)
		{
			int goldBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.GoldBonus, regionIndex);
			int expBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.ExpBonus, regionIndex);
			int apBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.ApBonus, regionIndex);
			int dropBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.DropBonus, regionIndex);
			int crystalBonus = GSingleton<StorageDungeon>.instance.GetTotalBonusByType(EventBonusType.CrystalBonus, regionIndex);
			int eventCount = 0;
			
			Dictionary<int, GameObject> eventList = UI.GetUIChildList<GameObject>(_regionEventParent);
			// Badges are hidden before filling, so bonuses that ended since the last call
			// disappear.
			for (int i = 0; i < 5; i++ )
			{
				eventList[i].SetActive(false);
			}
			
			if (goldBonus != 0 && eventCount < eventList.Count)
			{
				UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventType].text = "GOLD";
				UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventValue].text = Util.Text.StringFormat(goldBonus.ToString(), "%");
				UI.GetUIChildList<UISprite>(eventList[eventCount])[(int)RegionEventParts.EventIcon].spriteName = "event_up";
				
				eventList[eventCount].SetActive(true);
				eventCount++;
			}
			
			if (expBonus != 0 && eventCount < eventList.Count)
			{
				UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventType].text = "EXP";
				UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventValue].text = Util.Text.StringFormat(expBonus.ToString(), "%");
				UI.GetUIChildList<UISprite>(eventList[eventCount])[(int)RegionEventParts.EventIcon].spriteName = "event_up";
				
				eventList[eventCount].SetActive(true);
				eventCount++;
			}
			
			if (apBonus != 0 && eventCount < eventList.Count)
			{
				UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventType].text = "AP";
				UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventValue].text = Util.Text.StringFormat(apBonus.ToString(), "%");
				// AP is the only bonus drawn with the down icon.
				UI.GetUIChildList<UISprite>(eventList[eventCount])[(int)RegionEventParts.EventIcon].spriteName = "event_down";
				
				eventList[eventCount].SetActive(true);
				eventCount++;
			}
			
			if (dropBonus != 0 && eventCount < eventList.Count)
			{
				UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventType].text = "DROP";
				UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventValue].text = Util.Text.StringFormat(dropBonus.ToString(), "%");
				UI.GetUIChildList<UISprite>(eventList[eventCount])[(int)RegionEventParts.EventIcon].spriteName = "event_up";
				
				eventList[eventCount].SetActive(true);
				eventCount++;
			}
			
			if (crystalBonus != 0 && eventCount < eventList.Count)
			{
				// The crystal bonus is shown only in hell regions; anywhere else it takes no slot.
				RegionType regionType = TableRegion.GetType(regionIndex);
				if (regionType == RegionType.Hell)
				{
					UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventType].text = "CRYSTAL";
					UI.GetUIChildList<UILabel>(eventList[eventCount])[(int)RegionEventParts.EventValue].text = Util.Text.StringFormat(crystalBonus.ToString(), "%");
					UI.GetUIChildList<UISprite>(eventList[eventCount])[(int)RegionEventParts.EventIcon].spriteName = "event_up";
					
					eventList[eventCount].SetActive(true);
					eventCount++;
				}
			}
			
			_regionEventParent.SetActive(true);
		}
		
		/// <summary>
		/// Does nothing unless RefreshStarInfo marked a claimable slot. Otherwise it sends
		/// RECEIVE_STAR_REWARD with that slot's func_no and handles the answer in
		/// ResponseGetStarReward.
		/// </summary>
		private void GetStarReward()
		{
			if (_isGetStarReward == false || _starRewardIndex == -1)
			{
				return;
			}
			
			creatures.Request msg = new creatures.Request();
			msg.star_func = GSingleton<StorageUser>.instance.starRewardInfoList[_starRewardIndex].func_no;
			
			SendGameServer(creatures.C2S_Command.RECEIVE_STAR_REWARD, msg, ResponseGetStarReward, false);
		}
		
		/// <summary>
		/// Stores each reward. Creature entries go through AddCreature with the server's id, data
		/// id, level, exp and skill level; every other type goes through AddReward. Then the top
		/// bar refreshes, the slot's tier advances and the panel is redrawn.
		/// </summary>
		private void ResponseGetStarReward(creatures.Response msg)
		{
			ItemType itemType = ItemType.None;
			for (int i=0 ; i < msg.rewards.Count ; i++)
			{
				itemType = (ItemType)msg.rewards[i].type;
				if (itemType == ItemType.Creature)
				{
					creatures.Creature creature = msg.rewards[i].creature;
					GSingleton<StorageUser>.instance.AddCreature(creature.creature_id
						                                             , creature.creature_data_id
						                                             , creature.level
						                                             , creature.exp
						                                             , creature.skill_level
						                                             , 0, 0, false, 0, 0);
				}
				else
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
				}
			}
			_topUserInfo.RefreshData();
			
			// 지금 보상 받은 것을 최대치로 하여 다음 보상 메뉴로 이동함
			GSingleton<StorageUser>.instance.starRewardInfoList[_starRewardIndex].tier = TableStarReward.GetLinkedRewardNo(GSingleton<StorageUser>.instance.starRewardInfoList[_starRewardIndex].tier);
			
			// Runs after the tier moves, so the panel shows the next tier or, once the link
			// returns -1, the state in which every reward is collected.
			RefreshStarInfo(GSingleton<StorageDungeon>.instance.currentWorldNo);
			
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("Title_GetReward", "Cont_GetReward");
		}
		
		/// <summary>
		/// When zoomed in, it moves to the linked next region only if the current normal, hard or
		/// hell region is cleared, and shows the restricted popup otherwise; other region types
		/// skip the check. When not zoomed in, it loads the linked next world.
		/// </summary>
		private void NextWorldOrRegion()
		{
            if (worldMap.isZoomIn)
			{
				var currentRegionType = TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo);

				if ((currentRegionType == RegionType.Normal && !GSingleton<StorageUser>.instance.IsClearNormalRegion(GSingleton<StorageDungeon>.instance.currentRegionNo))
				    || (currentRegionType == RegionType.Hard && !GSingleton<StorageUser>.instance.IsClearHardRegion(GSingleton<StorageDungeon>.instance.currentRegionNo))
				    || (currentRegionType == RegionType.Hell && !GSingleton<StorageUser>.instance.IsClearHellRegion(GSingleton<StorageDungeon>.instance.currentRegionNo)))
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_RestrictedRegion", "Cont_RestrictedRegion");
   					return;
				}
				
				worldMap.MoveRegion(GSingleton<StorageDungeon>.instance.currentRegionNo, 
				                    TableRegion.GetLinkedRegionNo(GSingleton<StorageDungeon>.instance.currentRegionNo));
				// Both arrows stay hidden while the map moves between regions.
				_nextButton.gameObject.SetActive(false);
				_prevButton.gameObject.SetActive(false);
			}
			else
			{
				SetWorldMap(TableWorld.GetLinkedWorldNo(GSingleton<StorageDungeon>.instance.currentWorldNo));
			}
		}
		
		/// <summary>
		/// Finds the predecessor by scanning forward from the start. When zoomed in, it walks the
		/// world's region chain for the region that links to the current one; if none does, nothing
		/// moves. Otherwise it walks the mode's world chain for the world that links to the current
		/// one.
		/// </summary>
		private void PrevWorldMap()
		{
			if (worldMap.isZoomIn)
			{
				int nextRegionNo = TableWorld.GetStartRegionNo(GSingleton<StorageDungeon>.instance.currentWorldNo);
				for (int i = 0; i < TableWorld.GetRegionCount(GSingleton<StorageDungeon>.instance.currentWorldNo); i++)
				{
					if (TableRegion.GetLinkedRegionNo(nextRegionNo) == GSingleton<StorageDungeon>.instance.currentRegionNo)
					{
						worldMap.MoveRegion(GSingleton<StorageDungeon>.instance.currentRegionNo, nextRegionNo);
						_nextButton.gameObject.SetActive(false);
						_prevButton.gameObject.SetActive(false);
						break;
					}
					nextRegionNo = TableRegion.GetLinkedRegionNo(nextRegionNo);
				}
			}
			else
			{
				// In tutorial, ruins and advent worlds the walk starts at the current world
				// itself.
				int linkWorldIndex = GSingleton<StorageDungeon>.instance.currentWorldNo;
				WorldType worldType = TableWorld.GetType(GSingleton<StorageDungeon>.instance.currentWorldNo);
				if (worldType == WorldType.NormalWorld)
				{
					linkWorldIndex = TableInitData.GetStartWorldNo (1);
				}
				else if (worldType == WorldType.HardWorld)
				{
					linkWorldIndex = TableInitData.GetStartHardModeWorldNo (1);
				}
				else if (worldType == WorldType.HellWorld)
				{
					linkWorldIndex = TableInitData.GetStartHellModeWorldNo (1);
				}
				
				// If no world in the chain links to the current one, the walk ends at -1 and that
				// value is passed to SetWorldMap.
				while (linkWorldIndex != -1)
				{
					if (TableWorld.GetLinkedWorldNo(linkWorldIndex) == GSingleton<StorageDungeon>.instance.currentWorldNo)
					{
						break;
					}
					linkWorldIndex = TableWorld.GetLinkedWorldNo(linkWorldIndex);
				}
				SetWorldMap(linkWorldIndex);
			}
		}
		
		/// <summary>
		/// Ignored while isWorldMapButtonLock is set; otherwise it opens the mode select popup.
		/// </summary>
		private void ModeChange()
		{
			if (GSingleton<StorageUser>.instance.isWorldMapButtonLock)
			{
				return;
			}
			
			((StoryModeSelectPopup)PopupBase.GetPopup(PopupUINo.StoryModeSelectPopup)).OpenPopup();
		}
		
		/// <summary>
		/// Opens the star help popup. When zoomed in, both the back key and the popup's close hook
		/// route to CloseStarHelpPopup, which closes the top popup and restores the map's back-key
		/// handling.
		/// </summary>
		private void OpenStarHelpPopup()
		{
			if (_worldMap.isZoomIn)
			{
				ContentsViewBase._backController.isNotBackKey = true;
				if (null != _backController)
				{
					_backController.SetBackDelegate(CloseStarHelpPopup);
				}
			}
			var popup = (StarRewardPopup)(PopupBase.GetPopup(PopupUINo.StarRewardPopup));
			popup.OpenPopup();
			if (_worldMap.isZoomIn)
			{
				popup.SetCloseAfterFunc(CloseStarHelpPopup);
			}
		}
		
		private void CloseStarHelpPopup()
		{
			if (null != PopupBase.current)
			{
				PopupBase.current.ClosePopup();
			}
			_worldMap.BackkeySetting();
		}
		
		/// <summary>
		/// Ignored while the button lock is set. Otherwise it picks the shop category from the
		/// current world type; any type other than normal, hard or hell opens nothing.
		/// </summary>
		public void StoryShopOpen()
		{
			if (GSingleton<StorageUser>.instance.isWorldMapButtonLock)
			{
				return;
			}
			
			ShopPopup popup = (ShopPopup)(PopupBase.GetPopup(PopupUINo.ShopPopup));
			switch (TableWorld.GetType (GSingleton<StorageDungeon>.instance.currentWorldNo)) 
			{
			case WorldType.NormalWorld:
				popup.OpenPopup(ShopCategory.NormalShop, true);
				break;

			case WorldType.HardWorld:
				popup.OpenPopup(ShopCategory.HardMode, true);
				break;

			case WorldType.HellWorld:
				popup.OpenPopup(ShopCategory.DCShop, true);
				break;
			}
		}
		
		public void AdventShopOpen()
		{
			if (GSingleton<StorageUser>.instance.isWorldMapButtonLock)
			{
				return;
			}
			
			ShopPopup popup = (ShopPopup)(PopupBase.GetPopup(PopupUINo.ShopPopup));
			popup.OpenPopup(ShopCategory.ADShop, true);
		}
		
		/// <summary>
		/// Creature popup opened by OpenAdventCreaturePopup, kept so CloseAdventCreaturePopup can
		/// tell whether it is the top popup.
		/// </summary>
		private CreaturePopup		_creaturePopup;
		
		/// <summary>
		/// Opens the creature book layout for a table index. The back key is bound to
		/// CloseAdventCreaturePopup, and the popup's close hook restores the map's back-key
		/// handling.
		/// </summary>
		public void OpenAdventCreaturePopup(int tableIndex)
		{
			ContentsViewBase._backController.isNotBackKey = true;
			if (null != _backController)
			{
				_backController.SetBackDelegate(CloseAdventCreaturePopup);
			}
			
			_creaturePopup = (CreaturePopup)(PopupBase.GetPopup(PopupUINo.CreaturePopup));
			_creaturePopup.SetCloseAfterFunc(CloseButtonAdventCreaturePopup);
			_creaturePopup.OpenPopup(new CreatureData(-1, tableIndex, 1, 1, 0/*exp*/, 0/*skill level*/, 0, false, 0, 0, 0, 0, 0, 0, 0, 0), CreaturePopupStyle.LAYOUT_CREATUREBOOK);
		}
		
		/// <summary>
		/// Target of the portrait delegate built in EnableRegionInfo; it receives the CreatureData
		/// bound there.
		/// </summary>
		private void OpenCreaturePopup(CreatureData data)
		{
			var popup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();
			popup.OpenPopup(data, CreaturePopupStyle.LAYOUT_CREATUREBOOK);
		}
		
		private void CloseButtonAdventCreaturePopup()
		{
			_worldMap.BackkeySetting();
		}
		
		/// <summary>
		/// Back key handler. If the creature popup is on top, it closes that popup and restores the
		/// map's back-key handling. Otherwise it closes the top popup and binds itself again, so
		/// each back press removes one popup until the creature popup is reached.
		/// </summary>
		private void CloseAdventCreaturePopup()
		{
			if (PopupBase.current == _creaturePopup)
			{
				_creaturePopup.ClosePopup();
				_worldMap.BackkeySetting();
			}
			else
			{
				if (null != PopupBase.current)
				{
					PopupBase.current.ClosePopup();
				}
				
				_backController.SetBackDelegate(CloseAdventCreaturePopup);
			}
		}
	}
}

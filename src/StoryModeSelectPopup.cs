/*
 * Story mode entry popup with a button for each of the normal, hard and hell worlds. Opening it
 * decides each locked mode's look from two inputs: whether the content is switched on, and whether
 * the previous difficulty is cleared. Hard depends on normal and hell depends on hard. The click
 * handlers repeat the same checks before closing the popup and opening the world map. The world
 * map opens at the world found by GetPlayWorldIndex, which is where the player last played in that
 * mode.
 */
using UnityEngine;

namespace Creatures
{
	// 스토리 모드 선택 팝업. 맨앞에 스테이지 선택을 띄워주는 팝업입니다
	public class StoryModeSelectPopup : PopupBase
	{
		private enum Parts
		{
			/// <summary>
			/// Numbers are grouped by mode, 0 for normal, 10s for hard and 20s for hell, and each
			/// Parts value is passed to GetPart.
			/// </summary>
			NormalButton 			= 0,       // 일반 버튼
			NormalClearCount 		= 1,       // 진행한 스테이지 갯수

            HardButton              = 10,      // 하드 버튼
            HardClearCount          = 11,
            HardLockIcon            = 12,
            HardComingSoon          = 13,      // 코밍 순

            HellButton              = 20,      // 지옥 버튼
            HellClearCount          = 21,
            HellLockIcon            = 22,
            HellComingSoon          = 23,      // 코밍 순
        }

		private UIButton			_normalButton;
		private UILabel				_normalClearCount;

        private UIButton            _hardButton;
        private UILabel             _hardClearCount;
        private GameObject          _hardLock;
        private GameObject          _hardComingSoon;

        private UIButton            _hellButton;
        private UILabel             _hellClearCount;
        private GameObject          _hellLock;
        private GameObject          _hellComingSoon;



        public StoryModeSelectPopup() {}
		

		public override void OnInitialize ()
		{
			_normalButton 					= GetPart<UIButton>(Parts.NormalButton);
			EventDelegate.Add(_normalButton.onClick, OpenNormalWorld);
			_normalClearCount               = GetPart<UILabel>(Parts.NormalClearCount);
            // Clear counts start hidden for all three modes, and nothing in this popup shows them
            // again.
            _normalClearCount.gameObject.SetActive(false);

            _hardButton = GetPart<UIButton>(Parts.HardButton);
            EventDelegate.Add(_hardButton.onClick, OpenHardWorld);
            _hardClearCount = GetPart<UILabel>(Parts.HardClearCount);
            _hardClearCount.gameObject.SetActive(false);
            _hardLock = GetPart<GameObject>(Parts.HardLockIcon);
            _hardComingSoon = GetPart<GameObject>(Parts.HardComingSoon);

            _hellButton = GetPart<UIButton>(Parts.HellButton);
            EventDelegate.Add(_hellButton.onClick, OpenHellWorld);
            _hellClearCount = GetPart<UILabel>(Parts.HellClearCount);
            _hellClearCount.gameObject.SetActive(false);
            _hellLock = GetPart<GameObject>(Parts.HellLockIcon);
            _hellComingSoon = GetPart<GameObject>(Parts.HellComingSoon);
        }


        public override void OpenPopup(bool isIndependent = false)
		{
			base.OpenPopup(isIndependent);
            
            // Hell is playable only when the hell content is on and the hard dungeon is cleared.
            // In that case the button gets the two-argument atlas call and the lock hides; the
            // calls with true mark every other state.
            if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Hell_mode == true)                          // 맥스 지역까지 클리어를 해서 현재 지옥모드가 오픈했다면
            {
                _hellComingSoon.SetActive(false);

                if (GSingleton<StorageUser>.instance.IsClearHardDungeon() == true)
                {
                    Util.ATLAS.ChangeAtlasGrayscale(_hellButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/");
                    _hellLock.SetActive(false);
                }
                else                                                                        // normal 모드까지만 클리어 했고 지옥모드의 해금은 아직
                {
                    Util.ATLAS.ChangeAtlasGrayscale(_hellButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
                    _hellLock.SetActive(true);
                }
            }
            else                                                                            // 지옥이 초반 오픈 여부
            {
                // With the content off, the coming-soon mark is shown and the lock hidden, so the
                // two markers are never visible together.
                Util.ATLAS.ChangeAtlasGrayscale(_hellButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
                _hellComingSoon.SetActive(true);
                _hellLock.SetActive(false);
            }

            // Hard follows the same three states as hell, but its clear check is the normal
            // dungeon.
            if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Hard_mode == true)
            {
                _hardComingSoon.SetActive(false);

                if (GSingleton<StorageUser>.instance.IsClearNormalDungeon() == true)
                {
                    Util.ATLAS.ChangeAtlasGrayscale(_hardButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/");
                    _hardLock.SetActive(false);
                }
                else
                {
                    Util.ATLAS.ChangeAtlasGrayscale(_hardButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
                    _hardLock.SetActive(true);
                }
            }
            else
            {
                Util.ATLAS.ChangeAtlasGrayscale(_hardButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
                _hardComingSoon.SetActive(true);
                _hardLock.SetActive(false);
            }
        }


        // 월드 오픈
        public void OpenNormalWorld()
		{
			// Normal mode has no gate; the popup closes before the world map opens.
			ClosePopup();

			WorldMapView view = (WorldMapView)ContentsViewBase.GetView(ViewNo.WorldMapView);
			view.OpenView();
            view.SetWorldMap(GetPlayWorldIndex(WorldType.NormalWorld), -1, -1, false);
		}


        public void OpenHardWorld()
        {
            // These checks match the visuals set in OpenPopup: content off shows ComingSoon, and
            // content on but normal not cleared shows NotClearHardMode. Both cases keep the popup
            // open.
            if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Hard_mode == true) // 컨텐츠 오픈 여부 체크
            {
                if (GSingleton<StorageUser>.instance.IsClearNormalDungeon() == false)   // 컨텐츠는 열렸으나 클리어 한 상태가 아닐 때
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("!", "NotClearHardMode");
                    return;
                }
            }
            else
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("!", "ComingSoon");
                return;
            }

            ClosePopup();

            WorldMapView view = (WorldMapView)ContentsViewBase.GetView(ViewNo.WorldMapView);
            view.OpenView();
            view.SetWorldMap(GetPlayWorldIndex(WorldType.HardWorld), -1, -1, false);
        }


        public void OpenHellWorld()
        {
            // Same gate as hard, one level up: the hell content must be on and the hard dungeon
            // cleared.
            if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Hell_mode == true) // 컨텐츠 오픈 여부 체크
            {
                if (GSingleton<StorageUser>.instance.IsClearHardDungeon() == false)   // 컨텐츠는 열렸으나 클리어 한 상태가 아닐 때
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("!", "NotClearHellMode");
                    return;
                }
            }
            else
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("!", "ComingSoon");
                return;
            }

            ClosePopup();

            WorldMapView view = (WorldMapView)ContentsViewBase.GetView(ViewNo.WorldMapView);
            view.OpenView();
            view.SetWorldMap(GetPlayWorldIndex(WorldType.HellWorld), -1, -1, false);
        }


        /// <summary>
        /// Returns the world that contains the last played region of the given mode, or the mode's
        /// starting world when no region is known. It returns -1 if the world chain runs out
        /// without a match.
        /// </summary>
        private int GetPlayWorldIndex(WorldType worldType)
        {
            int regionIndex = 0;                                                            // 체크해 볼 지역 Index
            int worldIndex  = 0;                                                            // 체크해 볼 월드 Index
            int playedRegionIndex = 0;                                                      // 실제 플레이했던 지역 Index

            if (worldType == WorldType.NormalWorld)                                         // 요청한 WorldType에 따라 지역 Index 추출
            {
                // The region from StorageUser is used first, and -1 there falls back to the saved
                // game value.
                playedRegionIndex = GSingleton<StorageUser>.instance.lastNormalRegionNo;

                if (playedRegionIndex == -1)
                {
                    playedRegionIndex = GSingleton<UserSaveGameData>.instance.lastPlayNormalRegionIndex;         // 서버에서 보내준게 없으면 SaveData 값으로 대응

                    // Only normal mode maps the tutorial region to its start region, so a player
                    // who stopped in the tutorial lands on the regular start.
                    if (TableInitData.GetStartTutorialRegionNo(1) == playedRegionIndex)
                        playedRegionIndex = TableInitData.GetStartRegion(1);                // 튜토리얼 Index이면 시작 Index로 바꿔준다
                }

                // The starting world of the mode is both the fallback result and the first world
                // searched below.
                worldIndex = TableInitData.GetStartWorldNo(1);
            }
            else if (worldType == WorldType.HardWorld)
            {
                playedRegionIndex = GSingleton<StorageUser>.instance.lastHardRegionNo;
                
                if (playedRegionIndex == -1)
                {
                    playedRegionIndex = GSingleton<UserSaveGameData>.instance.lastPlayHardRegionIndex;
                }

                worldIndex = TableInitData.GetStartHardModeWorldNo(1);
            }
            else
            {
                playedRegionIndex = GSingleton<StorageUser>.instance.lastHellRegionNo;
                
                if (playedRegionIndex == -1)
                {
                    playedRegionIndex = GSingleton<UserSaveGameData>.instance.lastPlayHellRegionIndex;
                }

                worldIndex = TableInitData.GetStartHellModeWorldNo(1);
            }


            // With no known region from either source, the search is skipped.
            if(playedRegionIndex == -1)
            {
                return worldIndex;                                                          // 시작하는 월드 Index 리턴
            }


            bool matched = false;                                                           // 매칭되는 Index가 있는지

            // Walks the worlds through their links until -1. Example: world 1 holds regions 101 to
            // 103 and links to world 2, which holds 104 and 105; with a played region of 105,
            // world 1 finds no match, and world 2 matches on its second region and is returned.
            for ( ; worldIndex != -1; worldIndex = TableWorld.GetLinkedWorldNo(worldIndex))
            {
                regionIndex = TableWorld.GetStartRegionNo(worldIndex);                      // 지역의 시작 No

                // A world without a start region ends the search, and that world's own index is
                // returned.
                if (regionIndex == -1)
                {
                    break;
                }

                // Checks exactly GetRegionCount regions, following region links from the start
                // region.
                for (int i = 0; i < TableWorld.GetRegionCount(worldIndex); ++i)             // 월드가 가지고있는 지역 Index 만큼 체크
                {
                    if (regionIndex == playedRegionIndex)
                    {
                        matched = true;
                        break;
                    }

                    regionIndex = TableRegion.GetLinkedRegionNo(regionIndex);
                }

                if (matched == true)                                                        // 매칭되는 No가 있으면 조건 종료
                {
                    break;
                }
            }
            
            // If no world matched, the loop only ends once worldIndex is -1, so -1 is what gets
            // passed to SetWorldMap.
            return worldIndex;                                                              // 위에서 찾은 World Index 넘겨준다
        }
    }
}

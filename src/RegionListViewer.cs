/*
 * Lists dungeon regions of one type next to the world map and handles taps on them. SetRegionView
 * picks the Normal, Advent or Ruins list from StorageUser together with a row gap.
 * RefreshRegionView binds that list and, for Normal, scrolls to the last visited region or the
 * first new one. Advent and ruins lists can also be rebuilt from server replies, which then
 * refresh the view; an empty reply shows a popup and backs out. Tapping a row selects the region
 * on the world map unless it is locked.
 */
using System.Collections.Generic;
using creatures;
using UnityEngine;

namespace Creatures
{
    public class RegionListViewer : ListViewerBase
    {
        /// <summary>
        /// Starts as Normal and is changed only by SetRegionView. RefreshRegionView reads it to
        /// decide whether to reposition the scroll.
        /// </summary>
        private RegionType _curEventDungeonType = RegionType.Normal;

        /// <summary>
        /// Points at one of StorageUser's region lists rather than a copy of it. RefreshRegionView
        /// reads it, so SetRegionView must set it first.
        /// </summary>
        private List<RegionSimpleData> _currentRegionList = null;
        private WorldMap _worldMap;
        private RegionSimpleInfo _regionSimpleInfo;
        private UIScrollView _uiScrollView;
        
        /// <summary>
        /// The scroll view is taken from the simple-view parent, where RefreshRegionView moves the
        /// clip offset and position.
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            _worldMap = _layoutRoot.worldMap;
            _uiScrollView = _simpleViewParent.GetComponent<UIScrollView>();
        }

        /// <summary>
        /// The world map opens after the base view; the tutorial check comes last so it sees the
        /// open map.
        /// </summary>
        public override void OpenView()
        {
            base.OpenView();
            _worldMap.OpenWorldMap(true);
            _contentsFrame.DisableBackground();
            MonoSingleton<TutorialHandler>.instance.CheckRunTutorial(TutorialUINo.RegionListViewer);
        }
        
        /// <summary>
        /// The world map closes before the base view closes, which reverses the order used in
        /// OpenView.
        /// </summary>
        public override void CloseView()
        {
            _worldMap.CloseWorldMap();
            base.CloseView();
        }
        
        /// <summary>
        /// Row handler registered by RefreshRegionView; it reads the RegionSimpleInfo of the button
        /// that fired.
        /// </summary>
        public void OpenDungeonView()
        {
            var simpleInfo = UIButton.current.GetComponent<RegionSimpleInfo>();

            // While the tutorial holds a region, that region is used in place of the tapped one.
            if(null != MonoSingleton<TutorialHandler>.instance.tutorialRegion)
            {
                simpleInfo = MonoSingleton<TutorialHandler>.instance.tutorialRegion;
            }

            // A locked region shows the restricted-region popup and returns without calling
            // SelectDungeon.
            if(simpleInfo.infoData.state == RegionState.Lock)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_RestrictedRegion", "Cont_RestrictedRegion", false);
                return;
            }

            _worldMap.SelectDungeon(simpleInfo.infoData.regionData.no);
        }

        /// <summary>
        /// The chosen type is saved to StorageDungeon first, and RefreshRegionView later uses it
        /// for the world map icons.
        /// </summary>
        public void SetRegionView(RegionType type)
        {
            _curEventDungeonType = type;
            
            // 던전에 진입시 마지막으로 접속했던 상태값 저장
            StorageDungeon.instance.lastRegion = _curEventDungeonType;
            
            // The old rows are cleared for every type. A type other than the three branches below
            // leaves the list empty and does not refresh.
            ClearAllDataList();
            
            if(_curEventDungeonType == RegionType.Normal)
            {
                SetSimpleInfoGap(90, 1);
                _currentRegionList = StorageUser.instance.normalRegionList;
                RefreshRegionView();                        
            }
            else if(_curEventDungeonType == RegionType.Advent)
            {
                SetSimpleInfoGap(100, 1);
                _currentRegionList = StorageUser.instance.adventRegionList;
                RefreshRegionView();
            }
            else if(_curEventDungeonType == RegionType.Ruins)
            {
                SetSimpleInfoGap(90, 1);
                // The ruins list is generated again before it is bound; Advent uses whatever list
                // is currently in StorageUser.
                StorageUser.instance.GenerateRegionByType(RegionType.Ruins);
                _currentRegionList = StorageUser.instance.ruinsRegionList;
                RefreshRegionView();                
            }
        }

        /// <summary>
        /// GenerateNormalRegion runs before binding, whatever the current type. The scroll position
        /// is set only for Normal, and the world map icons are always updated at the end.
        /// </summary>
        public void RefreshRegionView()
        {
            StorageUser.instance.GenerateNormalRegion();

            SetDataListWithRefresh(ResponsePacketType.RegionSimpleInfo, _currentRegionList);
            SetSimpleInfoFunc(OpenDungeonView);

            if (_curEventDungeonType == RegionType.Normal)
            {
                // iCount is the number of rows kept above the target, fBgHeight the base offset
                // and fSpace the height of one row.
                int iCount = 4;             //보여줄 Region의 수. ex) 4개.
                float fBgHeight = 246.0f;   //보여줄 카드리스트 크기(세로길이).
                float fSpace = 96.3f;       //리스트의 높이값

                // Momentum is cleared first so that leftover scrolling does not move the list
                // after it has been placed.
                _uiScrollView.currentMomentum.Set(0,0,0);
                _uiScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -fBgHeight);
                _uiScrollView.transform.localPosition = new Vector3(-82, fBgHeight, 0);

                int _currentScrollIndex = 0;
                // PlayerPrefs returns -1 when no region number has been saved yet.
                int _getLastRegionNoToStorageUserNormalRegionList = PlayerPrefs.GetInt("CreaturesLastRegionNo", -1);

                bool bIsRegionStateLock = false;

                // If the saved region is in the list but locked, it is treated the same as having
                // no saved region.
                if (_getLastRegionNoToStorageUserNormalRegionList != -1)
                {
                    for (int i = 0; i < _currentRegionList.Count; i++)
                    {
                        if (_getLastRegionNoToStorageUserNormalRegionList == _currentRegionList[i].regionData.no)
                        {
                            if (_currentRegionList[i].state == RegionState.Lock)
                            {
                                bIsRegionStateLock = true;
                                break;
                            }
                        }
                    }
                }

                // The fallback target is the first region in New state. If no region is New, the
                // target stays as it was and the list stays at the top.
                if (_getLastRegionNoToStorageUserNormalRegionList == -1 || bIsRegionStateLock)
                {
                    for (int i = 0; i < _currentRegionList.Count; i++)
                    {
                        if (_currentRegionList[i].state == RegionState.New)
                        {
                            _getLastRegionNoToStorageUserNormalRegionList = _currentRegionList[i].regionData.no;
                            break;
                        }
                    }
                }


                // _currentScrollIndex is the target's one-based position. It stays 0 when the
                // target is not in the list.
                for (int i = 0; i < _currentRegionList.Count; i++)
                {
                    if (_getLastRegionNoToStorageUserNormalRegionList == _currentRegionList[i].regionData.no)
                    {
                        _currentScrollIndex = i + 1;
                        break;
                    }
                }

                // Worked example with 20 regions and the target at position 10: fValue is 963 −
                // 385.2 = 577.8 and the cap is (20 − 8) × 96.3 = 1155.6, so it stays 577.8. Any
                // fValue at or below 288.9 (three rows) snaps to 0, as position 3 does.
                float fValue = _currentScrollIndex * fSpace - fSpace * iCount;
                float fMaxValue = (_currentRegionList.Count - 8) * fSpace;
            
                if (fValue > fMaxValue)
                {
                    fValue = fMaxValue;
                }
                else if (fValue <= fSpace * (iCount -1))
                {
                    fValue = 0.0f;
                }

                // The clip offset and the transform move by opposite amounts. This is how an NGUI
                // scroll view scrolls its content while the clip area stays in place. For 577.8,
                // the position becomes 823.8.
                _uiScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, fValue * -1);
                _uiScrollView.transform.localPosition = new Vector3(-82, Mathf.Abs(fValue + fBgHeight), 0);
            }
            
            // The map icons follow the type saved in StorageDungeon, not _curEventDungeonType.
            _worldMap.WorldMapIconByRegionType(StorageDungeon.instance.lastRegion);
        }
        
        /// <summary>
        /// The reply goes to ResponseGetAdventDungeonList.
        /// </summary>
        public void RequestAdventList()
        {
            Request request = new Request();
            request.event_dungeon_type = 3;
            SendGameServer(C2S_Command.GET_EVENT_DUNGEON_LIST, request, ResponseGetAdventDungeonList, false);
        }
        
        /// <summary>
        /// No server request is sent here; the ruins list is generated locally and the view is not
        /// refreshed.
        /// </summary>
        public void RequestEventList()
        {
            StorageUser.instance.GenerateRegionByType(RegionType.Ruins);
        }
        
        /// <summary>
        /// An empty list shows a caution popup whose confirm button runs NotRegionSoMainView.
        /// StorageUser's advent list is then left unchanged.
        /// </summary>
        public void ResponseGetAdventDungeonList(Response msg)
        {
            if (msg.event_dungeon_list.Count <= 0)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NoRegion", false);
                GlobalSystemPopup.SetConfirmationFunc(NotRegionSoMainView);
                return;
            }
            
            // The stored list is cleared and refilled in server order, with each entry carrying
            // its end, start and remaining times. RefreshRegionView then binds the refilled list.
            StorageUser.instance.adventRegionList.Clear();
            for (int i = 0; i < msg.event_dungeon_list.Count; i++)
                {
                RegionSimpleData regionInfo = new RegionSimpleData(msg.event_dungeon_list[i].region_data_id,
                                                                        msg.event_dungeon_list[i].end_time,
                                                                        msg.event_dungeon_list[i].start_time,
                                                                        msg.event_dungeon_list[i].remain_time);
                StorageUser.instance.adventRegionList.Add(regionInfo);
            }
            
            RefreshRegionView();
        }
        
        //서버로 부터 던전 정보 얻은 후 델리겟 호출로 인해 실행됨
        public void ResponseGetEventDungeonList(Response msg)
        {
            // An empty reply shows the same popup as the advent reply and leaves the ruins list
            // unchanged. Otherwise the list is cleared and refilled with only each entry's region
            // id and end time.
            if (msg.event_dungeon_list.Count <= 0)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NoRegion", false);
                GlobalSystemPopup.SetConfirmationFunc(NotRegionSoMainView);
                return;
            }
            
            StorageUser.instance.ruinsRegionList.Clear();
            for (int i = 0; i < msg.event_dungeon_list.Count; i++)
            {
                RegionSimpleData regionInfo = new RegionSimpleData(msg.event_dungeon_list[i].region_data_id, msg.event_dungeon_list[i].end_time);
                StorageUser.instance.ruinsRegionList.Add(regionInfo);
            }
            
            RefreshRegionView();
        }
        
        /// <summary>
        /// Closes the current popup first, then runs the back button action to leave this view.
        /// </summary>
        private void NotRegionSoMainView()
        {
            PopupBase.current.ClosePopup();
            ContentsViewBase._backController.OnBackButton();
        }
    }   
}

using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The map of one world (the prefab WorldMap_N that WorldMapView loads). Its parts are the
/// world's regions in their linked order, each a button whose parts are the region's dungeon
/// buttons in their linked order. A region click zooms in on the region and shows its dungeons; a
/// dungeon click picks the dungeon and goes on to the supporter choice; back zooms out again.
/// </summary>
public class WorldMaps : MonoBehaviour
{
    private bool _isZoomIn;
    private int _worldNo;
    private List<int> _regionNoList = new List<int>();
    private Dictionary<int, GameObject> _regionParts = new Dictionary<int, GameObject>();

    public bool isZoomIn
    {
        get { return _isZoomIn; }
    }

    private WorldMapView worldMapView
    {
        get { return (WorldMapView)ContentsViewBase.GetView(ViewNo.WorldMapView); }
    }

    /// <summary>
    /// Wires the map of the current world, zoomed out.
    /// </summary>
    public void SetWorldMap()
    {
        _worldNo = GSingleton<StorageDungeon>.instance.currentWorldNo;
        _regionParts = UI.GetUIChildList<GameObject>(gameObject);
        _regionNoList.Clear();

        int regionNo = TableWorld.GetStartRegionNo(_worldNo);
        for (int i = 0; i < TableWorld.GetRegionCount(_worldNo) && -1 != regionNo; ++i)
        {
            int no = regionNo;
            _regionNoList.Add(no);
            EventDelegate.Add(_regionParts[i].GetComponent<UIButton>().onClick, () => SetRegionZoomIn(no, -1, false));

            List<int> dungeonNoList = GetDungeonNoList(no);
            Dictionary<int, UIButton> dungeonButtons = UI.GetUIChildList<UIButton>(_regionParts[i]);
            for (int j = 0; j < dungeonNoList.Count; ++j)
            {
                int dungeonNo = dungeonNoList[j];
                EventDelegate.Add(dungeonButtons[j].onClick, () => SelectDungeon(no, dungeonNo));
            }

            regionNo = TableRegion.GetLinkedRegionNo(regionNo);
        }

        ShowDungeons(-1);
        _isZoomIn = false;
        BackkeySetting();
    }

    public UIButton GetRegionButton(int regionNo)
    {
        int index = _regionNoList.IndexOf(regionNo);
        return -1 == index ? null : _regionParts[index].GetComponent<UIButton>();
    }

    public UIButton GetDungeonButton(int regionNo, int dungeonNo)
    {
        int index = _regionNoList.IndexOf(regionNo);
        int dungeonIndex = GetDungeonNoList(regionNo).IndexOf(dungeonNo);

        if (-1 == index || -1 == dungeonIndex)
        {
            return null;
        }

        return UI.GetUIChildList<UIButton>(_regionParts[index])[dungeonIndex];
    }

    /// <summary>
    /// Zooms in on the region and shows its info, events and dungeons. isOpenSupportView goes on
    /// at once to the supporter choice for the current dungeon (retry or next after a battle).
    /// creatureId named a creature for the original's zoom effect; nothing is drawn here.
    /// </summary>
    public void SetRegionZoomIn(int regionNo, int creatureId, bool isOpenSupportView)
    {
        _isZoomIn = true;
        GSingleton<StorageDungeon>.instance.currentRegionNo = regionNo;

        ShowDungeons(regionNo);
        worldMapView.EnableRegionInfo(regionNo);
        worldMapView.EnableRegionEvent(regionNo);
        GSingleton<StorageUser>.instance.isWorldMapButtonLock = false;
        BackkeySetting();

        if (isOpenSupportView)
        {
            OpenSupporterView();
        }
    }

    /// <summary>
    /// Moves the zoom from one region to the next or the previous one.
    /// </summary>
    public void MoveRegion(int fromRegionNo, int toRegionNo)
    {
        SetRegionZoomIn(toRegionNo, -1, false);
    }

    /// <summary>
    /// While zoomed in, the back key zooms out; zoomed out it does its usual work.
    /// </summary>
    public void BackkeySetting()
    {
        BackButtonController backController = ContentsViewBase._backController;
        if (null == backController)
        {
            return;
        }

        backController.isNotBackKey = _isZoomIn;
        backController.SetBackDelegate(_isZoomIn ? ZoomOut : null);
    }

    /// <summary>
    /// The zoom's back handling holds while the map is shown: back from a view opened over it (the
    /// supporter choice) goes to the previous view, and coming back restores it.
    /// </summary>
    private void OnEnable()
    {
        BackkeySetting();
    }

    private void OnDisable()
    {
        if (_isZoomIn && null != ContentsViewBase._backController)
        {
            ContentsViewBase._backController.isNotBackKey = false;
            ContentsViewBase._backController.SetBackDelegate(null);
        }
    }

    private void ZoomOut()
    {
        _isZoomIn = false;
        ShowDungeons(-1);
        worldMapView.DisableRegionInfoAndEvent();
        worldMapView.SetWorldArrow(_worldNo);
        BackkeySetting();
    }

    /// <summary>
    /// A locked dungeon only shows a caution, as in the dungeon list.
    /// </summary>
    private void SelectDungeon(int regionNo, int dungeonNo)
    {
        if (DungeonState.Lock == GSingleton<StorageUser>.instance.GetRegionDungeonState(regionNo, dungeonNo))
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_Caution", "kDungeonOver", false);
            return;
        }
        GSingleton<StorageDungeon>.instance.currentRegionNo = regionNo;
        GSingleton<StorageDungeon>.instance.currentDungeonNo = dungeonNo;
        OpenSupporterView();
    }

    /// <summary>
    /// A full creature inventory leads to the inventory instead, as in the dungeon list.
    /// </summary>
    private void OpenSupporterView()
    {
        if (GSingleton<StorageUser>.instance.IsInvenOver())
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_OverInven", "Cont_OverInven");
            GlobalSystemPopup.SetConfirmationFunc(ContentsViewBase.GetView(ViewNo.Creature).OpenView);
            return;
        }

        ContentsViewBase.GetView(ViewNo.SupporterSelectListViewer).OpenView();
    }

    /// <summary>
    /// Shows the dungeon buttons of regionNo only; -1 hides them all.
    /// </summary>
    private void ShowDungeons(int regionNo)
    {
        for (int i = 0; i < _regionNoList.Count; ++i)
        {
            foreach (UIButton dungeonButton in UI.GetUIChildList<UIButton>(_regionParts[i]).Values)
            {
                dungeonButton.gameObject.SetActive(_regionNoList[i] == regionNo);
            }
        }
    }

    private static List<int> GetDungeonNoList(int regionNo)
    {
        List<int> dungeonNoList = new List<int>();
        int dungeonNo = TableRegion.GetStartDungeonNo(regionNo);

        for (int i = 0; i < TableRegion.GetDungeonCount(regionNo) && -1 != dungeonNo; ++i)
        {
            dungeonNoList.Add(dungeonNo);
            dungeonNo = TableDungeon.GetLinkedDungeonNo(dungeonNo);
        }

        return dungeonNoList;
    }
}

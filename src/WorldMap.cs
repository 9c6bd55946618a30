using UnityEngine;
using Creatures;

/// <summary>
/// The world map behind the region and dungeon lists (LayoutRoot.worldMap): shown while one of
/// them is open, it marks the selected region and shows the icons of the listed region type.
/// Its parts are one icon group per RegionType, numbered by the type, and the selection mark.
/// </summary>
public class WorldMap : MonoBehaviour
{
    private const int SelectMarkPart = 99;

    private int _selectedRegionNo = -1;

    /// <summary>
    /// isRegionList: opened by the region list (true) or the dungeon list (false). The region
    /// list shows no selection.
    /// </summary>
    public void OpenWorldMap(bool isRegionList)
    {
        gameObject.SetActive(true);
        SetSelectMark(false == isRegionList);
    }

    public void CloseWorldMap()
    {
        gameObject.SetActive(false);
    }

    public void SelectDungeon(int regionNo)
    {
        _selectedRegionNo = regionNo;
        SetSelectMark(true);
    }

    /// <summary>
    /// Shows only the region icons of type.
    /// </summary>
    public void WorldMapIconByRegionType(RegionType type)
    {
        foreach (var part in UI.GetUIChildList<GameObject>(gameObject))
        {
            if (SelectMarkPart != part.Key)
            {
                part.Value.SetActive((int)type == part.Key);
            }
        }
    }

    private void SetSelectMark(bool isShow)
    {
        var parts = UI.GetUIChildList<GameObject>(gameObject);

        if (parts.ContainsKey(SelectMarkPart))
        {
            parts[SelectMarkPart].SetActive(isShow && -1 != _selectedRegionNo);
        }
    }
}

using Creatures;

/// <summary>
/// Region row of the region list (and the header of the dungeon list): the region's name and its
/// state, New, Cleared or Lock. Its data is a RegionSimpleData.
/// </summary>
public class RegionSimpleInfo : SimpleInfoBase
{
    private enum Parts
    {
        Background = 0,
        RegionName,
        NewMark,
        ClearMark,
        LockMark,
    }

    private UILabel _regionName;
    private UnityEngine.GameObject _newMark;
    private UnityEngine.GameObject _clearMark;
    private UnityEngine.GameObject _lockMark;

    public new RegionSimpleData infoData
    {
        get { return (RegionSimpleData)base.infoData; }
    }

    protected override void OnInitialize()
    {
        _regionName = GetPart<UILabel>(Parts.RegionName);
        _newMark = GetPart<UnityEngine.GameObject>(Parts.NewMark);
        _clearMark = GetPart<UnityEngine.GameObject>(Parts.ClearMark);
        _lockMark = GetPart<UnityEngine.GameObject>(Parts.LockMark);
    }

    protected override void OnSetSimpleInfo(DataStructBase data)
    {
        RegionSimpleData region = (RegionSimpleData)data;

        _regionName.text = TableRegion.GetRegionName(region.regionNo);
        _newMark.SetActive(RegionState.New == region.state);
        _clearMark.SetActive(RegionState.Cleared == region.state);
        _lockMark.SetActive(RegionState.Lock == region.state);
    }
}

using Creatures;

/// <summary>
/// One row of the "where to get it" popup (GetInfoPopup): a drop region by its name, or another
/// way of gaining the creature or item by its text. Its data is a GetInfoData.
/// </summary>
public class GetInfoSimpleInfo : SimpleInfoBase
{
    private enum Parts
    {
        Name = 1,
    }

    private UILabel _name;

    protected override void OnInitialize()
    {
        _name = GetPart<UILabel>(Parts.Name);
    }

    protected override void OnSetSimpleInfo(DataStructBase data)
    {
        GetInfoData info = (GetInfoData)data;

        if (info._gainType == GainType.None)
        {
            _name.text = TableRegion.GetRegionName(info._regionNo);
        }
        else
        {
            _name.text = Localization.Get(info._gainType.ToString());
        }
    }
}

using Creatures;

/// <summary>
/// One row of the "where to get it" popup: either a drop region (its world and region) or another
/// way of gaining the creature or item (a GainType with its table value).
/// </summary>
public class GetInfoData : DataStructBase
{
    public GainType _gainType = GainType.None;
    public int _index = -1;
    public int _worldNo = -1;
    public int _regionNo = -1;
    public int _value = -1;
    public bool _isCreature;
    public bool _isOpenByDirection;

    public GetInfoData(int index, int worldNo, int regionNo)
    {
        _index = index;
        _worldNo = worldNo;
        _regionNo = regionNo;
    }

    public GetInfoData(GainType gainType, int value, bool isCreature, bool isOpenByDirection)
    {
        _gainType = gainType;
        _value = value;
        _isCreature = isCreature;
        _isOpenByDirection = isOpenByDirection;
    }
}

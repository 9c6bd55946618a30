using System.Collections.Generic;
using Creatures;

/// <summary>
/// One milestone row of an attainment package: its table index and target value, whether it is
/// reached (_isPossibility) and already claimed (_isComplte), and its reward slots.
/// </summary>
public class AttainmentPackageSimpleData : DataStructBase
{
    public AttainmentPackagePopup.AttainmentPopupType _popupType;
    public int _tableIndex;
    public int _value;
    public bool _isComplte;
    public bool _isPossibility;
    public List<ItemType> _rewardTypeList;
    public List<int> _rewardValueList;
    public List<int> _rewardIndexList;

    public AttainmentPackageSimpleData(AttainmentPackagePopup.AttainmentPopupType popupType, int tableIndex, int value,
        bool isRewardReceived, bool isReached, List<ItemType> rewardTypeList, List<int> rewardValueList, List<int> rewardIndexList)
    {
        _popupType = popupType;
        _tableIndex = tableIndex;
        _value = value;
        _isComplte = isRewardReceived;
        _isPossibility = isReached;
        _rewardTypeList = rewardTypeList;
        _rewardValueList = rewardValueList;
        _rewardIndexList = rewardIndexList;
    }
}

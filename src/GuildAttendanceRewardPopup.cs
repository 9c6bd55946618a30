/*
 * Lists the guild attendance rewards from the attendance table, one row per table entry, with the
 * guild level in the title. Each open rebuilds the list and shows it with the arena reward row
 * type, marked as a guild attendance row.
 */
namespace Creatures
{
using UnityEngine;
using System.Collections.Generic;

public class GuildAttendanceRewardPopup : ListPopupBase
{
    private UILabel _titleLabel;
    private List<ArenaRewardData> _rewardList = new List<ArenaRewardData>();

    override public void OnInitialize()
    {
        base.OnInitialize();
        SetSimpleInfoGap(73, 1);

        _titleLabel = GetPart<UILabel>(0);
    }

    public override void OpenPopup(bool isIndependent)
    {
        base.OpenPopup(isIndependent);
         
        _titleLabel.text = Util.Localize.GetLocalizeText("Title_GuildAttendanceDetail", GSingleton<StorageUser>.instance.guildData.guildLevel);

        SetPopup();
    }    

    public override void Refresh()
    {
        base.Refresh();
    }

    private void SetPopup()
    {
        // Cleared first so that reopening does not append a second copy of the rows.
        _rewardList.Clear();

        // Table rows are read with keys 1 to count, using i + 1 for loop index i.
        for (int i = 0; i < TableGuildAttendance.GetTableCount(); ++i)
        {
            ArenaRewardData rewardData = new ArenaRewardData();
            // The rank field carries the attendance count required for this reward.
            rewardData.rank = TableGuildAttendance.GetAttendanceCount(i + 1);
            rewardData.rewardType = TableGuildAttendance.GetRewardTypeList(i + 1);
            rewardData.rewardAmount = TableGuildAttendance.GetRewardAmountList(i + 1);
            rewardData.rewardNoList = TableGuildAttendance.GetRewardIncreaseList(i + 1);
            rewardData.simpleInfoType = ArenaRewardData.SimpleInfoRewardType.GuildAttendeanceReward;

            _rewardList.Add(rewardData);
        }      
        SetDataListWithRefresh(ListPopupType.ChallengeArenaRewardSimpleInfo, _rewardList);
    }
}

}

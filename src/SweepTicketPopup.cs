using Creatures;
using UnityEngine;

/// <summary>
/// The result of a sweep (SWEEP_DUNGEON): it takes the player's goods from the server's reply
/// into storage, adds the rewards and the rank exp (a rank gained goes to the lobby's rank-up
/// direction, as after a won battle), and shows the gold gained and the rewards' count. Done
/// closes it.
/// </summary>
public class SweepTicketPopup : PopupBase
{
    enum Parts
    {
        GainGold = 1,
        RewardCount,
        Done,
    }

    private UILabel _gainGold;
    private UILabel _rewardCount;

    public override void OnInitialize()
    {
        _gainGold = GetPart<UILabel>(Parts.GainGold);
        _rewardCount = GetPart<UILabel>(Parts.RewardCount);
        EventDelegate.Add(GetPart<UIButton>(Parts.Done).onClick, ClosePopup);
    }

    public void OpenPopup()
    {
        OpenPopup(true);
    }

    public void SetResponseData(creatures.Response msg)
    {
        StorageUser user = GSingleton<StorageUser>.instance;
        user.gold = msg.server_gold;
        user.actionPoint = msg.server_ap;
        user.sweep_ticket = msg.server_sweep_ticket;
        user.exp += msg.dungeon_gain_user_exp;
        for (int nextExp = TableUserRank.GetNextExp(user.rank); 0 < nextExp && nextExp <= user.exp; nextExp = TableUserRank.GetNextExp(user.rank))
        {
            user.exp -= nextExp;
            GSingleton<DirectionFlags>.instance.ChageRankDirectionInfo(++user.rank);
        }
        user.maxDeckCost = TableUserRank.GetMaxCost(user.rank);

        foreach (creatures.Response.Reward reward in msg.rewards)
        {
            user.AddReward(reward);
        }

        _gainGold.text = null == msg.sweep_dungeon_result ? "0" : msg.sweep_dungeon_result.gain_gold.AddThousandComma();
        _rewardCount.text = msg.rewards.Count.ToString();

        ContentsViewBase._topUserInfo.RefreshData();
    }
}

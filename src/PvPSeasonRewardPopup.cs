using System.Collections.Generic;
using Creatures;

/// <summary>
/// Opened from the PvP home: the season-end rewards of each league, one row a league, from the
/// league table.
/// </summary>
public class PvPSeasonRewardPopup : ListPopupBase
{
    public override void OpenPopup(bool isIndependent)
    {
        base.OpenPopup(isIndependent);

        List<PvPSeasonRewardData> dataList = new List<PvPSeasonRewardData>();
        foreach (int leagueNo in TableLeague.GetSheet().Keys)
        {
            dataList.Add(new PvPSeasonRewardData(leagueNo));
        }

        SetDataListWithRefresh(ListPopupType.PvPSeasonRewardSimpleInfo, dataList);
    }
}

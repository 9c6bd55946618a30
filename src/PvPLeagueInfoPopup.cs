using System.Collections.Generic;
using Creatures;

/// <summary>
/// Opened from the PvP home: the leagues, one row each: icons, the ladder points to go up and the
/// win bonus, from the league table.
/// </summary>
public class PvPLeagueInfoPopup : ListPopupBase
{
    public override void OpenPopup(bool isIndependent)
    {
        base.OpenPopup(isIndependent);

        List<PvPLeagueInfoData> dataList = new List<PvPLeagueInfoData>();
        foreach (int leagueNo in TableLeague.GetSheet().Keys)
        {
            dataList.Add(new PvPLeagueInfoData(leagueNo));
        }

        SetDataListWithRefresh(ListPopupType.PvPLeagueInfoSimpleInfo, dataList);
    }
}

/*
 * Shows one past round of a guild raid: the boss's name and level, an HP gauge and the members'
 * records, paged with previous and next buttons. SetPopup stores the raid's origin data and
 * requests a record by history index. The response fills the boss header through SetRaidInfo and
 * fills the member list. Each page click changes _currentHistoryNumber and requests again.
 * OpenPopup resets the page to 0 and shows a no-data notice when the guild raid view has no
 * current raid.
 */
namespace Creatures
{
using UnityEngine;
using System.Collections.Generic;

public class GuildRaidHistoryPopup : ListPopupBase
{
    /// <summary>
    /// Values are indices passed to GetPart; they start at 2, and NoData is set to 8 explicitly.
    /// </summary>
    enum Parts
    {
        RaidCreatureName = 2,
        RaidHpGage,
        RaidHp,
        PrevButton,
        NextButton,
        NoData = 8,
    }

    private RaidData _originRaidData;
    private RaidData _currentRaidData;
    /// <summary>
    /// History index of the shown page, set to 0 by OpenPopup; previous raises it and next lowers
    /// it, within 0 to historySize - 1.
    /// </summary>
    private int _currentHistoryNumber;
    private bool _isTimer;

    private UILabel _raidCreatureName;
    private UISprite _raidHpGage;
    private UILabel _raidHp;
    
    private UIButton _prevButton;
    private UIButton _nextButton;

    private GameObject _noData;

    // Use this for initialization
    override public void OnInitialize()
    {
        base.OnInitialize();
        SetSimpleInfoGap(82, 1);

        _raidCreatureName = GetPart<UILabel>(Parts.RaidCreatureName);
        _raidHpGage = GetPart<UISprite>(Parts.RaidHpGage);
        _raidHp = GetPart<UILabel>(Parts.RaidHp);        

        _prevButton = GetPart<UIButton>(Parts.PrevButton);
        EventDelegate.Add(_prevButton.onClick, OpenPrevPage);
        
        _nextButton = GetPart<UIButton>(Parts.NextButton);
        EventDelegate.Add(_nextButton.onClick, OpenNextPage);

        _noData = GetPart<GameObject>(Parts.NoData);
    }

    public override void OpenPopup(bool isIndependent = true)
    {
        base.OpenPopup(isIndependent);
        _currentHistoryNumber = 0;
        RaidView raidView = (RaidView)ContentsViewBase.GetView(ViewNo.GuildRaidView);
        
        // With no raid view or no current raid, the boss header is hidden and the notice is shown;
        // the record request from SetPopup still runs separately.
        if(raidView == null || raidView.curRaidData == null)
        {
            _raidCreatureName.gameObject.SetActive(false);
            _raidHpGage.gameObject.SetActive(false);
            _raidHp.gameObject.SetActive(false);
            _noData.SetActive(true);
            return;
        }

        _noData.SetActive(false);
    }

    public void SetPopup(long raidId, RaidData originRaidData, int historyIndex)
    {
        _originRaidData = originRaidData;        
        // historyIndex goes only into the request; button states come from _currentHistoryNumber.
        RequestRecordList(raidId, historyIndex);
    }    

    void RequestRecordList(long raidId, int historyIndex)
    {
        creatures.Request request = new creatures.Request();
        request.raid_id = raidId;
        request.raid_history_index = historyIndex;

        SendGameServer(creatures.C2S_Command.GET_RAID_RECORD, request, ResponseGetRaidRecord, false);
    }

    void ResponseGetRaidRecord(creatures.Response msg)
    {
        List<GuildRaidHistoryData> getMemberList = new List<GuildRaidHistoryData>();
        RaidData raidData = new RaidData(msg.raid_record);        
        SetRaidInfo(raidData);

        foreach (var info in msg.raid_record.members)
        {
            GuildRaidHistoryData historyData = new GuildRaidHistoryData(info);                        
            getMemberList.Add(historyData);
        }

        SetDataListWithRefresh(ListPopupType.GuildRaidHistorySimpleInfo, getMemberList);
        // Member rows call RequestUserInfo when selected.
        SetSimpleInfoFunc(RequestUserInfo);
    }

    void SetRaidInfo(RaidData data)
    {
         _currentRaidData = data;
        // The history size is taken from the origin data on every page.
        _currentRaidData.historySize = _originRaidData.historySize;

        string monsterName = TableCreature.GetName(data.creatureTableID);
        _raidCreatureName.text = string.Format("[f5d526]LV.{0} [ffffff]{1}", data.creatureLevel, monsterName);

        int maxBossHp = TableCreature.GetCreatureHP(data.creatureTableID, data.creatureLevel, 0, 0);
        _raidHp.text = Util.Text.StringFormat(data.bossCurrentHP.ToString(), " / ", maxBossHp.ToString());
        // The float cast yields a fraction, so 2500 of 10000 HP gives a fill of 0.25.
        _raidHpGage.fillAmount = data.bossCurrentHP / (float)maxBossHp;
        string atlasName = TableCreature.GetIllustAtlasName(data.creatureTableID);
        string portraitName = TableCreature.GetIllustName(data.creatureTableID);        

        // Page 0 takes its end time from the origin raid data.
        if (_currentHistoryNumber == 0)
        {
            _currentRaidData.endTime = _originRaidData.endTime;
        }

        // With historySize 3, page 0 enables previous only, page 1 enables both, and page 2
        // enables next only.
        if (_currentHistoryNumber < _currentRaidData.historySize - 1)
        {
            _prevButton.isEnabled = true;
        }
        else
        {
            _prevButton.isEnabled = false;
        }

        if (_currentHistoryNumber > 0)
        {
            _nextButton.isEnabled = true;
        }
        else
        {
            _nextButton.isEnabled = false;
        }
    }

    void OpenNextPage()
    {
        // Requests only while a lower index exists, using the current raid's id.
        if (_currentHistoryNumber - 1 >= 0)
        {
            _currentHistoryNumber--;
            RequestRecordList(_currentRaidData.id, _currentHistoryNumber);
        }
    }

    void OpenPrevPage()
    {
        if (_currentHistoryNumber + 1 <= _currentRaidData.historySize - 1)
        {
            _currentHistoryNumber++;
            RequestRecordList(_currentRaidData.id, _currentHistoryNumber);
        }
    }
}

}

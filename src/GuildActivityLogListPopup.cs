/*
 * Shows one of four guild log lists (activity, raid, exp, gold), chosen with tab buttons. SetPopup
 * draws the tab's list straight from the cached lists in StorageUser. A tab click records the tab
 * in _logType, copies that cache into _logList and asks the server for logs using the newest
 * cached chat id. The response prepends the new entries to the matching cache and redraws through
 * SetPopup with the same _logType. An empty list shows a no-data notice with a tab-specific
 * message.
 */
namespace Creatures
{
using UnityEngine;
using System.Collections.Generic;

public class GuildActivityLogListPopup : ListPopupBase
{
    /// <summary>
    /// Indices passed to GetPart, starting at 0 for the activity tab.
    /// </summary>
    enum Parts
    {
        ActivityLogButton = 0,
        RaidLogButton,
        ExpLogButton,
        GoldLogButton,

        NoData
    }

    private UIButton _activityButton;
    private UIButton _raidButton;
    private UIButton _expButton;
    private UIButton _goldButton;

    private GameObject _activitySelect;
    private GameObject _raidSelect;
    private GameObject _expSelect;
    private GameObject _goldSelect;

    private GameObject _noData;
    private UILabel _noDataCont;

    /// <summary>
    /// Tab whose log is being requested; GetGuildLogList reads it to build the request, and the
    /// response reads it to choose which cache receives the entries.
    /// </summary>
    private LogRemainType _logType = LogRemainType.GuildLog;
    /// <summary>
    /// Working copy of the current tab's cache, used only to read its first chat id for the
    /// request; it is cleared after each response.
    /// </summary>
    private List<GuildActivityLogData> _logList = new List<GuildActivityLogData>();

    override public void OnInitialize()
    {
        base.OnInitialize();
        SetSimpleInfoGap(43, 1);

        _activityButton = GetPart<UIButton>(Parts.ActivityLogButton);
        EventDelegate.Add(_activityButton.onClick, GetActivityLog);
        // Each tab button's first child object is its selected marker, which SetPopup switches on
        // for the active tab.
        _activitySelect = UI.GetUIChildList<GameObject>(_activityButton.gameObject)[0];

        _raidButton = GetPart<UIButton>(Parts.RaidLogButton);
        EventDelegate.Add(_raidButton.onClick, GetRaidLog);
        _raidSelect = UI.GetUIChildList<GameObject>(_raidButton.gameObject)[0];

        _expButton = GetPart<UIButton>(Parts.ExpLogButton);
        EventDelegate.Add(_expButton.onClick, GetExpLog);
        _expSelect = UI.GetUIChildList<GameObject>(_expButton.gameObject)[0];

        _goldButton = GetPart<UIButton>(Parts.GoldLogButton);
        EventDelegate.Add(_goldButton.onClick, GetGoldLog);
        _goldSelect = UI.GetUIChildList<GameObject>(_goldButton.gameObject)[0];

        _noData = GetPart<GameObject>(Parts.NoData);
        // The third label under the no-data object carries the tab-specific message.
        _noDataCont = UI.GetUIChildList<UILabel>(_noData)[2];
    }

    public override void OpenPopup(bool isIndependent)
    {
        base.OpenPopup(isIndependent);
    }

    /// <summary>
    /// Opens the popup as not independent and redraws it for the given tab; an unknown type leaves
    /// all markers off and the list unchanged.
    /// </summary>
    public void SetPopup(LogRemainType type)
    {
        OpenPopup(false);
        // Hides the notice and every marker first, so only the chosen tab's state remains after
        // the switch.
        _noData.gameObject.SetActive(false);
        HideAllSelect();

        switch (type)
        {
            case LogRemainType.GuildLog:
                _activitySelect.SetActive(true);
                // The list view is bound to the cached list itself, and the notice is decided
                // afterwards from that same list's count.
                SetDataListWithRefresh(ListPopupType.GuildActivityLogSimpleInfo, GSingleton<StorageUser>.instance.guildActivityLogList);  
                if (GSingleton<StorageUser>.instance.guildActivityLogList.Count <= 0)
                {
                    _noData.gameObject.SetActive(true);
                    _noDataCont.text = Localization.Get("NoList_CantLoadGuildActivityLog");
                }
                break;

            case LogRemainType.GuildRaidLog:
                _raidSelect.SetActive(true);
                SetDataListWithRefresh(ListPopupType.GuildActivityLogSimpleInfo, GSingleton<StorageUser>.instance.guildRaidLogList);
                if (GSingleton<StorageUser>.instance.guildRaidLogList.Count <= 0)
                {
                    _noData.gameObject.SetActive(true);
                    _noDataCont.text = Localization.Get("NoList_CantLoadGuildRaidLog");
                }
                break;

            case LogRemainType.GuildExpLog:
                _expSelect.SetActive(true);
                SetDataListWithRefresh(ListPopupType.GuildActivityLogSimpleInfo, GSingleton<StorageUser>.instance.guildExpLogList);
                if (GSingleton<StorageUser>.instance.guildExpLogList.Count <= 0)
                {
                    _noData.gameObject.SetActive(true);
                    _noDataCont.text = Localization.Get("NoList_CantLoadGuildExpLog");
                }
                break;

            case LogRemainType.GuildGoldLog:
                _goldSelect.SetActive(true);
                SetDataListWithRefresh(ListPopupType.GuildActivityLogSimpleInfo, GSingleton<StorageUser>.instance.guildGoldLogList);
                if (GSingleton<StorageUser>.instance.guildGoldLogList.Count <= 0)
                {
                    _noData.gameObject.SetActive(true);
                    _noDataCont.text = Localization.Get("NoList_CantLoadGuildGoldLog");
                }
                break;
        }
    }

    private void HideAllSelect()
    {
        _activitySelect.SetActive(false);
        _raidSelect.SetActive(false);
        _expSelect.SetActive(false);
        _goldSelect.SetActive(false);
    }

    /// <summary>
    /// The four tab handlers differ only in the tab type and the cache they copy before requesting.
    /// </summary>
    private void GetActivityLog()
    {
        _logType = LogRemainType.GuildLog;
        _logList.Clear();
        _logList.AddRange(GSingleton<StorageUser>.instance.guildActivityLogList);
        GetGuildLogList();
    }

    private void GetRaidLog()
    {
        _logType = LogRemainType.GuildRaidLog;
        _logList.Clear();
        _logList.AddRange(GSingleton<StorageUser>.instance.guildRaidLogList);
        GetGuildLogList();
    }

    private void GetExpLog()
    {
        _logType = LogRemainType.GuildExpLog;
        _logList.Clear();
        _logList.AddRange(GSingleton<StorageUser>.instance.guildExpLogList);
        GetGuildLogList();
    }

    private void GetGoldLog()
    {
        _logType = LogRemainType.GuildGoldLog;
        _logList.Clear();
        _logList.AddRange(GSingleton<StorageUser>.instance.guildGoldLogList);
        GetGuildLogList();
    }

    private void GetGuildLogList()
    {
        creatures.Request request = new creatures.Request();
        request.log_remain_type = (int)_logType;
        // The first cached entry is the newest, because responses are inserted at the front; 0 is
        // sent when the cache is empty.
        if (_logList.Count <= 0)                      
            request.chat_id = 0;
        else
            request.chat_id = _logList[0]._chatId;

        SendGameServer(creatures.C2S_Command.GET_ACTIVITY_LOG, request, ResponseGuildLogList);
    }

    private void ResponseGuildLogList(creatures.Response msg)
    {
        // Walks the response from last to first and inserts each at index 0, so the response order
        // is kept at the front: [x, y, z] inserts z, then y, then x, leaving x, y, z before the
        // older entries.
        for (int i = msg.guild_log_list.Count - 1; i >= 0; --i)
        {            
            ChatData chatData = new ChatData(msg.guild_log_list[i], true);
            GuildActivityLogData logData = new GuildActivityLogData(chatData.chatId, chatData.parsingMessage, chatData.writeTime);            
            // The wait box blocks the tabs until the response arrives, so _logType is still the
            // requested tab here.
            switch (_logType)
            {
                case LogRemainType.GuildLog:
                    GSingleton<StorageUser>.instance.guildActivityLogList.Insert(0, logData);
                    break;
                case LogRemainType.GuildRaidLog:
                    GSingleton<StorageUser>.instance.guildRaidLogList.Insert(0, logData);
                    break;
                case LogRemainType.GuildExpLog:
                    GSingleton<StorageUser>.instance.guildExpLogList.Insert(0, logData);
                    break;
                case LogRemainType.GuildGoldLog:
                    GSingleton<StorageUser>.instance.guildGoldLogList.Insert(0, logData);
                    break;
            }            
        }        

        // Stops leftover scroll momentum before the list is rebuilt.
        scrollView.currentMomentum = Vector3.zero;
        _logList.Clear();

        // Redraws the same tab from the updated cache, showing the new entries or the no-data
        // notice.
        SetPopup(_logType);
    }
}

}

/*
 * Shows one stored record of a guild raid at a time: the boss's level, name and HP gauge in the
 * header, with the members as list rows. A caller passes the raid id, the origin RaidData and a
 * history index to RequestRecordList. ResponseGetRaidRecord turns the server record into RaidData,
 * SetRaidInfo fills the header and paging buttons, and each member becomes a GuildRaidHistoryData
 * row. _currentHistoryNumber is the shared page position: the previous button raises it and the
 * next button lowers it, and each press sends a new request within 0 to historySize - 1 of the
 * origin data.
 */
using UnityEngine;
using creatures;
using System.Collections.Generic;
using Network;
using static Util;

namespace Creatures
{
    /// <summary>
    /// 레이드 기록 뷰어
    /// </summary>
    public class GuildRaidHistoryListViewer : ListViewerBase
    {
        /// <summary>
        /// Part indices passed to GetPart to find the header widgets and buttons.
        /// </summary>
        private enum ChildParts
        {
            CreatureName = 3,
            GaugeValue = 6,
            GaugeProgress = 7,
            RaidButton = 8,
            PrevPage = 11,
            NextPage = 12,
        }

        private enum BuyButtonParts
        {
            Cost = 1,
        }

        private enum GambleButtonParts
        {
            Cost = 1,
        }

        private RaidData _originRaidData;
        private RaidData _currentRaidData;

        private UILabel _creatureName;
        private UILabel _hpGaugeValue;
        private UISprite _hpGaugeProgress;
        
        private UIButton _turnRaidButton;

        private UIButton _prevButton;
        private UIButton _nextButton;

        private int _currentHistoryNumber;

        Dictionary<string, GameObject> _bgList = new Dictionary<string, GameObject>();

        public GuildRaidHistoryListViewer()
        {
        }

        public override void OpenView()
        {
            base.OpenView();
            // Each open starts at history index 0, the page whose end time SetRaidInfo takes from
            // the origin data.
            _currentHistoryNumber = 0;

            _contentsFrame.OpenTabFrame(1, "Tab_Guild", "Tab_Raid", "Tab_MEMBER", "Tab_Request");
            _contentsFrame.SetTabdelegate(
                ContentsViewBase.GetView(ViewNo.GuildMain).OpenView,
                ContentsViewBase.GetView(ViewNo.GuildRaidView).OpenView,
                ContentsViewBase.GetView(ViewNo.GuildMemberListViewer).OpenView,
                ContentsViewBase.GetView(ViewNo.GuildRequestUpgradeView).OpenView);
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            SetSimpleInfoGap(93, 1);

            _creatureName = this.GetPart<UILabel>(ChildParts.CreatureName);
            _hpGaugeValue = this.GetPart<UILabel>(ChildParts.GaugeValue);
            _hpGaugeProgress = this.GetPart<UISprite>(ChildParts.GaugeProgress);

            _turnRaidButton = this.GetPart<UIButton>(ChildParts.RaidButton);
            // The raid button reopens the guild raid view instead of paging.
            EventDelegate.Add(_turnRaidButton.onClick, ContentsViewBase.GetView(ViewNo.GuildRaidView).OpenView);

            _prevButton = this.GetPart<UIButton>(ChildParts.PrevPage);
            EventDelegate.Add(_prevButton.onClick, OpenPrevPage);

            _nextButton = this.GetPart<UIButton>(ChildParts.NextPage);
            EventDelegate.Add(_nextButton.onClick, OpenNextPage);
        }

        void SetRaidInfo(RaidData data)
        {
            _currentRaidData = data;

            // The record's own historySize is overwritten with the origin's, so paging bounds
            // always follow the origin data; _originRaidData must be set before the first response
            // arrives.
            _currentRaidData.historySize = _originRaidData.historySize;

            string name = TableCreature.GetName(data.creatureTableID);
            _creatureName.text = string.Format("[f5d526]LV.{0} [ffffff]{1}", data.creatureLevel, name);

            int maxHp = TableCreature.GetCreatureHP(data.creatureTableID, data.creatureLevel, 0, 0);
            _hpGaugeValue.text = Util.Text.StringFormat(data.bossCurrentHP.ToString(), " / ", maxHp.ToString());
            // The float cast avoids integer division, which would give 0 for any boss that is only
            // partly damaged. Example: 2500 HP left of 10000 shows "2500 / 10000" and a fill of
            // 0.25.
            _hpGaugeProgress.fillAmount = data.bossCurrentHP / (float)maxHp;

            string atlas = TableCreature.GetIllustAtlasName(data.creatureTableID);
            string spriteNo = TableCreature.GetIllustName(data.creatureTableID);
            
            // Only index 0 takes the origin's end time.
            if(_currentHistoryNumber == 0)
            {
                _currentRaidData.endTime = _originRaidData.endTime;
            }

            // Example with historySize 3: at index 0 previous is enabled and next is disabled; at
            // index 1 both are enabled; at index 2 previous is disabled and next is enabled.
            if (_currentHistoryNumber < _currentRaidData.historySize -1)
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

        /// <summary>
        /// 레이드 정보 Req
        /// </summary>
        public void RequestRecordList(long raidId, RaidData originRaidData, int historyIndex)
        {
            _originRaidData = originRaidData;
            RequestRecordList(raidId, historyIndex);
        }

        public void RequestRecordList(long raidId, int historyIndex)
        {
            Request req = new Request();

            req.raid_id = raidId;
            req.raid_history_index = historyIndex;

            SendGameServer(C2S_Command.GET_RAID_RECORD, req, ResponseGetRaidRecord);
        }

        public override void Refresh()
        {
            base.Refresh();
        }

        // 다음 페이지
        private void OpenNextPage()
        {
            // Next moves toward index 0 and stops there; the index changes before the request, so
            // it already names the page being loaded.
            if(_currentHistoryNumber - 1 >= 0 )
            {
                _currentHistoryNumber--;
                RequestRecordList(_currentRaidData.id, _currentHistoryNumber);
            }
        }

        // 이전 페이지
        private void OpenPrevPage()
        {
            // Previous moves toward historySize - 1 and stops at that last index.
            if (_currentHistoryNumber + 1 <= _currentRaidData.historySize -1)
            {
                _currentHistoryNumber++;
                RequestRecordList(_currentRaidData.id, _currentHistoryNumber);
            }
        }

        /// <summary>
        /// 레이드 정보 Ack
        /// </summary>
        void ResponseGetRaidRecord(Response msg)
        {
            List<GuildRaidHistoryData> list = new List<GuildRaidHistoryData>();

            RaidData raidData = new RaidData(msg.raid_record);
            // The header is set before the rows, so _currentRaidData, whose id the paging buttons
            // use, already matches this record.
            SetRaidInfo(raidData);

            foreach (var member in msg.raid_record.members)
            {
                GuildRaidHistoryData data = new GuildRaidHistoryData(member);
                list.Add(data);
            }

            SetDataListWithRefresh<GuildRaidHistoryData>(ResponsePacketType.GuildRaidHistorySimpleInfo, list);
		}
    }
}

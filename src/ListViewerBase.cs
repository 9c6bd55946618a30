namespace Creatures
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A view with a list: one row (a SimpleInfoBase made from the prefab UI/SimpleInfo/<type>)
    /// per data item, laid out under part 999, the list's scroll view. Part 99, when the view has
    /// it, is shown while the list is empty.
    /// </summary>
    public class ListViewerBase : ContentsViewBase
    {
        /// <summary>
        /// The row prefabs.
        /// </summary>
        public enum ResponsePacketType
        {
            AchievementsSimpleInfo,
            BattleRecordSimpleInfo,
            ChallengeTowerSimpleInfo,
            DungeonSimpleInfo,
            EventQuestSimpleInfo,
            FriendSimpleInfo,
            GuildMemberSimpleInfo,
            GuildQuestSimpleInfo,
            GuildRaidHistorySimpleInfo,
            GuildSimpleInfo,
            LadderSimpleInfo,
            MailSimpleInfo,
            PurchaseEventSimpleInfo,
            QuestSimpleInfo,
            RankingSimpleInfo,
            RegionSimpleInfo,
            RequestSimpleInfo,
            SupporterSimpleInfo,
        }

        private const int NoDataPart = 99;
        private const int SimpleInfoParentPart = 999;

        /// <summary>
        /// When true, OpenView empties the list until new data comes.
        /// </summary>
        public bool isListClear = true;

        /// <summary>
        /// Rows slid in one by one in the original; nothing is drawn headless, so rows appear at
        /// once either way.
        /// </summary>
        public bool isListAnimation = true;

        protected GameObject _simpleViewParent = null;
        protected GameObject _noData = null;
        protected List<SimpleInfoBase> _simpleInfoList = new List<SimpleInfoBase>();
        protected List<DataStructBase> _dataList = new List<DataStructBase>();

        private ResponsePacketType _simpleInfoType;
        private EventDelegate.Callback _simpleInfoFunc = null;
        private int _simpleInfoGap = 0;
        private int _simpleInfoColumnCount = 1;
        private bool _isMakeComplete = false;

        public override void OnInitialize()
        {
            _simpleViewParent = GetPart<GameObject>(SimpleInfoParentPart);
            _noData = GetPart<GameObject>(NoDataPart);
        }

        public override void OpenView()
        {
            base.OpenView();

            if (isListClear)
            {
                ClearAllDataList();
            }
        }

        /// <summary>
        /// Rows stand gap apart, columnCount to a line.
        /// </summary>
        public void SetSimpleInfoGap(int gap, int columnCount = 1)
        {
            _simpleInfoGap = gap;
            _simpleInfoColumnCount = columnCount;
        }

        /// <summary>
        /// A row's click runs func, after the row has made itself current. It holds for the rows
        /// shown and those made later.
        /// </summary>
        public void SetSimpleInfoFunc(EventDelegate.Callback func)
        {
            _simpleInfoFunc = func;

            foreach (SimpleInfoBase simpleInfo in _simpleInfoList)
            {
                simpleInfo.SetSimpleInfoFuncUnit(func);
            }
        }

        public void SetDataListWithRefresh<T>(ResponsePacketType type, List<T> dataList) where T : DataStructBase
        {
            _simpleInfoType = type;
            _dataList = new List<DataStructBase>(dataList);
            Refresh();
        }

        /// <summary>
        /// Makes the rows again from the data list.
        /// </summary>
        public virtual void Refresh()
        {
            RemoveSimpleInfo();

            UI.MakeSimpleInfoList(_simpleViewParent, _simpleInfoType.ToString(), _dataList, _simpleInfoGap, _simpleInfoColumnCount, _simpleInfoFunc, _simpleInfoList);

            if (null != _noData)
            {
                _noData.SetActive(0 == _dataList.Count);
            }

            _isMakeComplete = true;
        }

        public void ClearAllDataList()
        {
            _dataList.Clear();
            RemoveSimpleInfo();
        }

        public bool IsMakeCompleteSimpleInfo()
        {
            return _isMakeComplete;
        }

        /// <summary>
        /// Asks the server for the profile of the row clicked last and shows it in the visit view.
        /// </summary>
        protected void RequestUserInfo()
        {
            creatures.Request msg = new creatures.Request();
            msg.user_id = SimpleInfoBase.current.userId;

            SendGameServer(creatures.C2S_Command.GET_USER_INFO, msg, ResponseGetUserInfo);
        }

        private void ResponseGetUserInfo(creatures.Response msg)
        {
            UserData user = new UserData(msg.user_info);
            user._userId = SimpleInfoBase.current.userId;
            FormationDeck creatures = new FormationDeck(msg.user_info.creature_list);

            VisitUIView view = GetView<VisitUIView>(ViewNo.VisitUIView);
            view.OpenView();
            view.SetVisitView(user, creatures, msg.user_info.guild_mark, false, false, false);
        }

        private void RemoveSimpleInfo()
        {
            _isMakeComplete = false;

            foreach (SimpleInfoBase simpleInfo in _simpleInfoList)
            {
                simpleInfo.gameObject.SetActive(false);
                Destroy(simpleInfo.gameObject);
            }

            _simpleInfoList.Clear();
        }
    }
}

namespace Creatures
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A popup with a list: one row (a SimpleInfoBase made from the prefab UI/SimpleInfo/<type>)
    /// per data item, laid out under part 999, the list's scroll view.
    /// </summary>
    public partial class ListPopupBase : PopupBase
    {
        /// <summary>
        /// The row prefabs.
        /// </summary>
        public enum ListPopupType
        {
            AttainmentPackageSimpleInfo,
            ChallengeArenaRankingSimpleInfo,
            ChallengeArenaRewardSimpleInfo,
            GetInfoSimpleInfo,
            GuildActivityLogSimpleInfo,
            GuildRaidHistorySimpleInfo,
            GuildRaidRankingContributionSimpleInfo,
            GuildRaidRankingSimpleInfo,
            GuildRaidRewardRankingSimpleInfo,
            GuildRaidRewardWeeklySimpleInfo,
            GuildRankingSimpleInfo,
            HotTimeEventSimpleInfo,
            PurchaseEventRewardSimpleInfo,
            PvPLeagueInfoSimpleInfo,
            PvPSeasonRewardSimpleInfo,
            RegionSimpleInfo,
            ShopGembleSimpleInfo,
            ShopItemSimpleInfo,
            SpecialMixFixedSimpleInfo,
            SpecialMixLimitedSimpleInfo,
        }

        private const int SimpleInfoParentPart = 999;

        protected GameObject _simpleViewParent = null;
        protected UIScrollView scrollView = null;
        protected List<SimpleInfoBase> _simpleInfoList = new List<SimpleInfoBase>();

        private List<DataStructBase> _dataList = new List<DataStructBase>();
        private ListPopupType _simpleInfoType;
        private EventDelegate.Callback _simpleInfoFunc = null;
        private int _simpleInfoGap = 0;
        private int _simpleInfoColumnCount = 1;
        private bool _isMakeComplete = false;

        public override void OnInitialize()
        {
            _simpleViewParent = GetPart<GameObject>(SimpleInfoParentPart);
            scrollView = _simpleViewParent.GetComponent<UIScrollView>();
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

        public void SetDataListWithRefresh<T>(ListPopupType type, List<T> dataList) where T : DataStructBase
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

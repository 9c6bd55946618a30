namespace Creatures
{
    /// <summary>
    /// "My league" tab of the PvP frame: the ranked players of the player's league by ladder score
    /// (GET_RANKING_LIST), one LadderSimpleInfo row each, the player's own row marked.
    /// </summary>
    public class LeagueMyListViewer : ListViewerBase
    {
        /// <summary>
        /// This view's tab of the PvP frame; the Top 100 tab (2) asks for the top list.
        /// </summary>
        protected virtual int tabIndex { get { return 1; } }

        public override void OnInitialize()
        {
            base.OnInitialize();
            SetSimpleInfoGap(93, 1);
        }

        public override void OpenView()
        {
            base.OpenView();
            _contentsFrame.OpenTabFrame(tabIndex, "Tab_PVP", "Tab_MyLeague", "Tab_TOP", "Tab_Record");
            EventDelegate.Callback[] tabs = { GetView(ViewNo.PVP).OpenView, GetView(ViewNo.LeagueMyListViewer).OpenView, GetView(ViewNo.LeagueTopListViewer).OpenView, GetView(ViewNo.BattleRecordListViewer).OpenView };
            tabs[tabIndex] = null;
            _contentsFrame.SetTabdelegate(tabs);

            creatures.Request request = new creatures.Request();
            request.serial = 1;
            request.top_ranking = 2 == tabIndex;
            SendGameServer(creatures.C2S_Command.GET_RANKING_LIST, request, ResponseGetRankingList, false);
        }

        void ResponseGetRankingList(creatures.Response msg)
        {
            SetDataListWithRefresh(ResponsePacketType.LadderSimpleInfo, msg.ranking_list.ConvertAll(info => new LadderUserData(info)));
        }
    }
}

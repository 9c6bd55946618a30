/*
 * Shows the top PvP ranking list with a header card for the current player. OpenView selects the
 * second tab of the shared frame, fills the header with a placeholder and requests the list with
 * the top-ranking flag set. ResponseGetRankList builds RankingData rows from the reply's user
 * entries and redraws the header. In the header, only the rank comes from the reply; guild, league
 * and ladder points are read from StorageUser. Unlike the sibling views, this one has no creature
 * portrait.
 */
using System.Collections.Generic;
using UnityEngine;
using creatures;
using static Util;

namespace Creatures
{
    public class RankingPvpTopListView : ListViewerBase
    {
        /// <summary>
        /// These are GetPart keys. GuildInfo and LeagueTop are fixed at 10 and 20, so they do not
        /// follow RankLabel.
        /// </summary>
        enum Parts
        {
            RankingLabel,
            MedalIconSprite,
            UserNameLabel,
            RankLabel,
            GuildInfo = 10,
            LeagueTop = 20
        }
        
        private UILabel _rankingLabel;
        private UISprite _medalIcon;
        private UILabel _userName;
        private UILabel _rankLabel;
        private GameObject _guildInfoParent;
        private UILabel _guildName;
        private UISprite _guildIcon;
        private GameObject _leagueTopParent;
        private UILabel _ladderScore;
        private UISprite _leagueIcon;
        private UISprite _leagueTierIcon;
        
        /// <summary>
        /// Children are taken by position within each type's list. For the guild, label 0 is the
        /// name and sprite 1 is the emblem. For the league, label 0 is the ladder score, and
        /// sprites 1 and 2 are the league icon and its tier icon.
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            SetSimpleInfoGap(95, 1);

            _rankingLabel = GetPart<UILabel>(Parts.RankingLabel);
            _medalIcon = GetPart<UISprite>(Parts.MedalIconSprite);
            _userName = GetPart<UILabel>(Parts.UserNameLabel);
            _rankLabel = GetPart<UILabel>(Parts.RankLabel);
            // 길드
            _guildInfoParent = GetPart<GameObject>(Parts.GuildInfo);
            _guildName = _guildInfoParent.GetUIChildList<UILabel>()[0];
            _guildIcon = _guildInfoParent.GetUIChildList<UISprite>()[1];
            // 점수
            _leagueTopParent = GetPart<GameObject>(Parts.LeagueTop);
            _ladderScore = _leagueTopParent.GetUIChildList<UILabel>()[0];
            _leagueIcon = _leagueTopParent.GetUIChildList<UISprite>()[1];
            _leagueTierIcon = _leagueTopParent.GetUIChildList<UISprite>()[2];
        }

        public override void OpenView()
        {
            base.OpenView();
            // Tab 1 is selected, and the second delegate is null, so this view's own tab has no
            // callback.
            ContentsViewBase._contentsFrame.OpenTabFrame(1, "Tab_UserRank", "Tab_TOP", "Tab_BloodyRank", "Tab_RankingBooksPoints");
            ContentsViewBase._contentsFrame.SetTabdelegate(
                    new EventDelegate.Callback(GetView(ViewNo.RankingUserRankListView).OpenView),
                    null,
                    new EventDelegate.Callback(GetView(ViewNo.RankingArenaListView).OpenView),
                    new EventDelegate.Callback(GetView(ViewNo.RankingBookPointListView).OpenView)
            );

            // 0 shows "-" with no medal until the reply arrives.
            SetMyRankingInfo(0);
            RequestRankingList();
            
        }
        
        private void RequestRankingList()
        {
            Request request = new Request();
            request.serial = 1;
            // The top_ranking flag is sent with GET_RANKING_LIST; the other ranking views set only
            // serial.
            request.top_ranking = true;
            SendGameServer(C2S_Command.GET_RANKING_LIST, request, ResponseGetRankList, false);
        }
        
        //랭킹 리스트
        public void ResponseGetRankList(Response msg)
        {
            // Each UserInfo entry becomes a RankingData in server order, and RequestUserInfo is
            // set as the row handler.
            List<Response.UserInfo> rankingList = msg.ranking_list;
            List<RankingData> rankingDataList = new List<RankingData>();
            
            for (int i = 0; i < rankingList.Count; i++)
            {
                rankingDataList.Add(new RankingData(rankingList[i]));
            }
            
            SetDataListWithRefresh(ResponsePacketType.RankingSimpleInfo, rankingDataList);
            SetSimpleInfoFunc(RequestUserInfo);
            SetMyRankingInfo(msg.my_ranking);
        }

        /// <summary>
        /// 0 means unranked and shows "-". 1 to 3 show the medal sprite named from the rank. Higher
        /// ranks hide the medal and print the number, so 7 shows "7".
        /// </summary>
        private void SetMyRankingInfo(int myRanking)
        {
            _userName.text = StorageUser.instance.nickName;
            _rankLabel.text = Text.StringFormat("Rank. ", StorageUser.instance.rank.ToString());
            
            if (myRanking == 0)
            {
                _medalIcon.gameObject.SetActive(false);
                _rankingLabel.text = "-";
            }
            else if(myRanking <= 3)
            {
                _medalIcon.gameObject.SetActive(true);
                _medalIcon.spriteName = Text.StringFormat("img_SimpleInfo_Rank_0", myRanking.ToString());
            }
            else
            {
                _medalIcon.gameObject.SetActive(false);
                _rankingLabel.text = myRanking.ToString();
            }
            
			// A null guildData shows emblem 00 and the localized "kNotHaveGuild". Otherwise the
			// emblem is padded to two digits, so 3 gives "icon_guildicon_03".
			_guildInfoParent.SetActive(true);
			if (StorageUser.instance.guildData == null)
			{
				_guildIcon.spriteName = "icon_guildicon_00";
				_guildName.text = Localization.Get("kNotHaveGuild");
			}
			else
			{
				string spriteName = string.Format("icon_guildicon_{0:D2}", StorageUser.instance.guildData.emblem);
				_guildIcon.spriteName = spriteName;
				_guildName.text = StorageUser.instance.guildData.name;
			}
			
			// Both league sprites are looked up in TableLeague from the same leagueTableNo, and
			// ladderPoint is printed without clamping.
			_leagueIcon.spriteName = TableLeague.GetIconName(StorageUser.instance.leagueTableNo);
            _leagueTierIcon.spriteName = TableLeague.GetIconTierName(StorageUser.instance.leagueTableNo);
			_ladderScore.text = StorageUser.instance.ladderPoint.ToString();
        }
    }
}

/*
 * Shows the top-100 user rank list with a header card for the current player. OpenView selects the
 * first tab of the shared frame, shows a placeholder header and requests the list.
 * ResponseGetRankList builds RankingData rows from the reply and redraws the header using the
 * reply's top-100 ranking field. The header also shows the leader creature of the current
 * formation deck and the player's guild from StorageUser. Fields bound in OnInitialize are used by
 * every later method.
 */
using System.Collections.Generic;
using UnityEngine;
using creatures;
using static Util;

namespace Creatures
{
    public class RankingUserRankListView : ListViewerBase
    {
        /// <summary>
        /// These are GetPart keys, with Portrait and GuildInfo fixed at 10 and 20.
        /// </summary>
        enum Parts
        {
            RankingLabel,
            MedalIconSprite,
            UserNameLabel,
            RankLabel,
            Portrait = 10,
            GuildInfo = 20
        }
        
        private UILabel _rankingLabel;
        private UISprite _medalIcon;
        private UILabel _userName;
        private UILabel _rankLabel;
        private GameObject _portraitParent;
		private UISprite _creatureIcon;
        private UISprite _maxRarity;
        private UISprite _rarity;
        private GameObject _guildInfoParent;
        private UILabel _guildName;
        private UISprite _guildIcon;
        
        /// <summary>
        /// Portrait children by position: 0 is the creature icon, 1 the max-rarity star and 2 the
        /// rarity star. For the guild, label 0 is the name and sprite 1 is the emblem.
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            SetSimpleInfoGap(95, 1);

            _rankingLabel = GetPart<UILabel>(Parts.RankingLabel);
            _medalIcon = GetPart<UISprite>(Parts.MedalIconSprite);
            _userName = GetPart<UILabel>(Parts.UserNameLabel);
            _rankLabel = GetPart<UILabel>(Parts.RankLabel);
			_portraitParent = GetPart<GameObject>(Parts.Portrait);
            _creatureIcon = _portraitParent.GetUIChildList<UISprite>()[0];
            _maxRarity = _portraitParent.GetUIChildList<UISprite>()[1];
            _rarity = _portraitParent.GetUIChildList<UISprite>()[2];
            _guildInfoParent = GetPart<GameObject>(Parts.GuildInfo);
            _guildName = _guildInfoParent.GetUIChildList<UILabel>()[0];
            _guildIcon = _guildInfoParent.GetUIChildList<UISprite>()[1];
            
        }

        public override void OpenView()
        {
            base.OpenView();
            // Tab 0 is selected, and the first delegate is null to match, so only the other three
            // tabs switch views.
            ContentsViewBase._contentsFrame.OpenTabFrame(0, "Tab_UserRank", "Tab_TOP", "Tab_BloodyRank", "Tab_RankingBooksPoints");
            ContentsViewBase._contentsFrame.SetTabdelegate(
                    null,
                    new EventDelegate.Callback(GetView(ViewNo.RankingPvpTopListView).OpenView),
                    new EventDelegate.Callback(GetView(ViewNo.RankingArenaListView).OpenView),
                    new EventDelegate.Callback(GetView(ViewNo.RankingBookPointListView).OpenView)
            );

            // 0 shows "-" with no medal until the server reply redraws the header.
            SetMyRankingInfo(0);
            RequestRankingList();
            
        }
        /// <summary>
        /// Stops this component's coroutines before opening the requested view. The tab delegates
        /// call OpenView directly instead of going through here.
        /// </summary>
        public void OpenTabView(ViewNo _value)
        {
            StopAllCoroutines();
            GetView(_value).OpenView();
        }

        private void RequestRankingList()
        {
            Request request = new Request();
            request.serial = 1;
            // This view uses GET_TOP100_USER_RANKING, and the reply's rows come from
            // user_rank_list.
            SendGameServer(C2S_Command.GET_TOP100_USER_RANKING, request, ResponseGetRankList, false);
        }
        
        //랭킹 리스트
        public void ResponseGetRankList(Response msg)
        {
            // Each UserRankInfo becomes a RankingData in server order, and RequestUserInfo is set
            // as the row handler.
            List<Response.UserRankInfo> userRankInfoList = msg.user_rank_list;
            List<RankingData> rankingDataList = new List<RankingData>();
            
            for (int i = 0; i < userRankInfoList.Count; i++)
            {
                rankingDataList.Add(new RankingData(userRankInfoList[i]));
            }
            
            SetDataListWithRefresh(ResponsePacketType.RankingSimpleInfo, rankingDataList);
            SetSimpleInfoFunc(RequestUserInfo);
            // This view reads top100_my_ranking, whereas the other ranking views read my_ranking.
            SetMyRankingInfo(msg.top100_my_ranking);
        }

        /// <summary>
        /// 0 hides the medal and shows "-". 1 to 3 show the medal sprite named from the rank. Above
        /// 3 the number is printed, so 57 shows "57".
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
			
			_portraitParent.SetActive(true);
            // The creature's table index picks the portrait atlas and sprite, the rarity star and
            // the max-rarity star. D2 pads the max rarity, so 6 gives "_06".
            int tableIndex = FormationDeck.current.GetCreatureData(Formation.Leader).tableIndex;
            ATLAS.ChangeAtlasWithSprite(_creatureIcon, TableCreature.GetPotraitAtlasName(tableIndex), TableCreature.GetPortraitName(tableIndex));
            ATLAS.ChangeAtlasWithSprite(_rarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(tableIndex), TableCreature.GetRarity(tableIndex)));
            ATLAS.ChangeAtlasWithSprite(_maxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(tableIndex)));

            // With no guild, emblem 00 and the localized "kNotHaveGuild" are shown. Otherwise the
            // emblem is padded to two digits, so 12 gives "icon_guildicon_12".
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
        }
    }
}

/*
 * Shows the creature book point ranking with a header card for the current player. OpenView
 * selects the fourth tab of the shared frame, shows a placeholder header and asks the server for
 * the list. ResponseGetRankList turns the reply into RankingData rows and redraws the header with
 * the player's ranking and book points from the same reply. The portrait comes from the leader of
 * the current formation deck, and the guild block comes from StorageUser. All widget fields are
 * bound in OnInitialize, which must run before the other methods.
 */
using System.Collections.Generic;
using UnityEngine;
using creatures;
using static Util;

namespace Creatures
{
    public class RankingBookPointListView : ListViewerBase
    {
        /// <summary>
        /// These are GetPart keys. BookPoint continues the implicit numbering, while Portrait and
        /// GuildInfo are fixed at 10 and 20.
        /// </summary>
        enum Parts
        {
            RankingLabel,
            MedalIconSprite,
            UserNameLabel,
            RankLabel,
            BookPoint,
            Portrait = 10,
            GuildInfo = 20
        }
        
        private UILabel _rankingLabel;
        private UISprite _medalIcon;
        private UILabel _userName;
        private UILabel _rankLabel;
        private UILabel _bookPointLabel;
        private GameObject _portraitParent;
	    private UISprite _creatureIcon;
        private UISprite _maxRarity;
        private UISprite _rarity;
        private GameObject _guildInfoParent;
        private UILabel _guildName;
        private UISprite _guildIcon;
        
        /// <summary>
        /// Portrait children are taken by position: 0 is the creature icon, 1 the max-rarity star
        /// and 2 the rarity star. In the guild group, the name is label 0 and the emblem is sprite
        /// 1, each indexed within its own type's list.
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            SetSimpleInfoGap(95, 1);

            _rankingLabel = GetPart<UILabel>(Parts.RankingLabel);
            _medalIcon = GetPart<UISprite>(Parts.MedalIconSprite);
            _userName = GetPart<UILabel>(Parts.UserNameLabel);
            _rankLabel = GetPart<UILabel>(Parts.RankLabel);
            _bookPointLabel = GetPart<UILabel>(Parts.BookPoint);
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
            // Tab 3 is selected, and the fourth delegate is null to match. Pressing this view's
            // own tab does nothing, and the other tabs open the user rank, top and arena views.
            ContentsViewBase._contentsFrame.OpenTabFrame(3, "Tab_UserRank", "Tab_TOP", "Tab_BloodyRank", "Tab_RankingBooksPoints");
            ContentsViewBase._contentsFrame.SetTabdelegate(
                    new EventDelegate.Callback(GetView(ViewNo.RankingUserRankListView).OpenView),
                    new EventDelegate.Callback(GetView(ViewNo.RankingPvpTopListView).OpenView),
                    new EventDelegate.Callback(GetView(ViewNo.RankingArenaListView).OpenView),
                    null
            );
            // With 0 and 0, the header shows "-" for the rank and "0" for book points until the
            // reply replaces them.
            SetMyRankingInfo(0, 0);
            RequestRankingList();
            
        }
        /// <summary>
        /// Stops every coroutine on this component, then opens the requested view. The tab
        /// delegates set in OpenView do not go through here; they call OpenView on the other views
        /// directly.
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
            SendGameServer(C2S_Command.GET_CREATURE_BOOK_POINT_RANKING, request, ResponseGetRankList, false);
        }
        
        //랭킹 리스트
        public void ResponseGetRankList(Response msg)
        {
            // Each book point entry becomes a RankingData in server order. The list is refreshed,
            // and RequestUserInfo becomes the row handler.
            List<Response.CreatureBookPointRankInfo> creatureBookPointRankList = msg.creature_book_point_rank_list;
            List<RankingData> rankingDataList = new List<RankingData>();
            
            for (int i = 0; i < creatureBookPointRankList.Count; i++)
            {
                rankingDataList.Add(new RankingData(creatureBookPointRankList[i]));
            }
            
            SetDataListWithRefresh(ResponsePacketType.RankingSimpleInfo, rankingDataList);
            SetSimpleInfoFunc(RequestUserInfo);
            // Both the player's rank and their book point total come from this same reply.
            SetMyRankingInfo(msg.my_ranking, msg.creature_book_point);
        }

        /// <summary>
        /// bookPoint defaults to 0 and is printed as is. For the rank, 0 hides the medal and shows
        /// "-". 1 to 3 show the medal sprite built from the rank number. Higher ranks print the
        /// number, so 42 shows "42".
        /// </summary>
        private void SetMyRankingInfo(int myRanking, int bookPoint = 0)
        {
            _userName.text = StorageUser.instance.nickName;
            _rankLabel.text = Text.StringFormat("Rank. ", StorageUser.instance.rank.ToString());
            _bookPointLabel.text = bookPoint.ToString();
            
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
            // The portrait always uses the leader of the current formation deck, whatever the
            // server sent.
            int tableIndex = FormationDeck.current.GetCreatureData(Formation.Leader).tableIndex;
            ATLAS.ChangeAtlasWithSprite(_creatureIcon, TableCreature.GetPotraitAtlasName(tableIndex), TableCreature.GetPortraitName(tableIndex));
            ATLAS.ChangeAtlasWithSprite(_rarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(tableIndex), TableCreature.GetRarity(tableIndex)));
            ATLAS.ChangeAtlasWithSprite(_maxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(tableIndex)));
			
			
			// With no guild, emblem 00 and the localized "kNotHaveGuild" text are shown. Otherwise
			// the emblem number is padded to two digits, so 7 gives "icon_guildicon_07", and the
			// guild name is shown.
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

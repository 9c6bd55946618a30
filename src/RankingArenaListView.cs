/*
 * Shows the challenge arena ranking list along with a header card for the current player. OpenView
 * sets up the shared four-tab frame, fills the header with an unranked placeholder and sends the
 * list request. ResponseGetRankList turns the reply into RankingData rows, passes the reply to
 * StorageUser, and then redraws the header from StorageUser and the leader of the current
 * formation deck. The widget fields are bound once in OnInitialize, and every later method uses
 * them, so that method must run before the others.
 */
using System.Collections.Generic;
using UnityEngine;
using creatures;
using static Util;

namespace Creatures
{
    public class RankingArenaListView : ListViewerBase
    {
        /// <summary>
        /// These values are the keys passed to GetPart. Portrait and Arena are pinned at 10 and 20,
        /// so they do not follow on from RankLabel's number.
        /// </summary>
        enum Parts
        {
            RankingLabel,
            MedalIconSprite,
            UserNameLabel,
            RankLabel,
            Portrait = 10,
            Arena = 20,
        }
        
        private UILabel _rankingLabel;
        private UISprite _medalIcon;
        private UILabel _userName;
        private UILabel _rankLabel;
        private GameObject _portraitParent;
	    private UISprite _creatureIcon;
        private UISprite _maxRarity;
        private UISprite _rarity;
        private GameObject _arenaParent;
        private UILabel _arenaScore;
        private UILabel _arenaWave;
        private UILabel _arenaKill;
        
        /// <summary>
        /// Child widgets are picked by position in the lists GetUIChildList returns. Under the
        /// portrait, index 0 is the creature icon, 1 the max-rarity star and 2 the rarity star.
        /// Under the arena group, labels 0, 2 and 3 are bound, and index 1 is not used here.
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
            _arenaParent = GetPart<GameObject>(Parts.Arena);
            _arenaScore = _arenaParent.GetUIChildList<UILabel>()[0];
            _arenaWave = _arenaParent.GetUIChildList<UILabel>()[2];
            _arenaKill = _arenaParent.GetUIChildList<UILabel>()[3];
        }

        public override void OpenView()
        {
            base.OpenView();
            // The selected tab (2, the third) lines up with the null slot in SetTabdelegate.
            // Pressing this view's own tab therefore has no callback, while the other three tabs
            // open their sibling ranking views.
            ContentsViewBase._contentsFrame.OpenTabFrame(2, "Tab_UserRank", "Tab_TOP", "Tab_BloodyRank", "Tab_RankingBooksPoints");
            ContentsViewBase._contentsFrame.SetTabdelegate(
                    new EventDelegate.Callback(GetView(ViewNo.RankingUserRankListView).OpenView),
                    new EventDelegate.Callback(GetView(ViewNo.RankingPvpTopListView).OpenView),
                    null,
                    new EventDelegate.Callback(GetView(ViewNo.RankingBookPointListView).OpenView)
            );
            // Passing 0 shows "-" with no medal until the server reply arrives and
            // ResponseGetRankList redraws the header.
            SetMyRankingInfo(0);
            RequestRankingList();
            
        }
        
        private void RequestRankingList()
        {
            Request request = new Request();
            request.serial = 1;
            SendGameServer(C2S_Command.GET_RANKING_CHALLENGE_ARENA, request, ResponseGetRankList, false);
        }
        
        //랭킹 리스트
        public void ResponseGetRankList(Response msg)
        {
            // Each arena entry is wrapped in a RankingData in server order. The whole list then
            // goes to SetDataListWithRefresh, and RequestUserInfo is registered as the row
            // handler.
            List<Response.ChallengeArenaRankInfo> challengeArenaRankList = msg.challenge_rank_list;
            List<RankingData> rankingDataList = new List<RankingData>();
            
            for (int i = 0; i < challengeArenaRankList.Count; i++)
            {
                rankingDataList.Add(new RankingData(challengeArenaRankList[i]));
            }
            
            SetDataListWithRefresh(ResponsePacketType.RankingSimpleInfo, rankingDataList);
            SetSimpleInfoFunc(RequestUserInfo);
            // The player's own best run comes with the list, as with the arena's info.
            GSingleton<StorageUser>.instance.SetChallengeArenaData(msg);
            SetMyRankingInfo(msg.my_ranking);
        }

        /// <summary>
        /// There are three cases. 0 means unranked: the medal is hidden and "-" is shown. 1 to 3
        /// show the medal sprite, whose name is built from the rank. Anything higher hides the
        /// medal and prints the number, so 12 shows "12". After that, the portrait is built from
        /// the leader of the current formation deck.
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
            int tableIndex = FormationDeck.current.GetCreatureData(Formation.Leader).tableIndex;
            ATLAS.ChangeAtlasWithSprite(_creatureIcon, TableCreature.GetPotraitAtlasName(tableIndex), TableCreature.GetPortraitName(tableIndex));
            ATLAS.ChangeAtlasWithSprite(_rarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(tableIndex), TableCreature.GetRarity(tableIndex)));
            // D2 pads the max rarity to two digits, so 5 gives
            // "img_contents_portrait_maxraritystar_05".
            ATLAS.ChangeAtlasWithSprite(_maxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(tableIndex)));

            // 아레나 기록
            if (StorageUser.instance.arenaKillCount <= 0)
                _arenaKill.text = "0";
            else
                _arenaKill.text = StorageUser.instance.arenaKillCount.ToString();
            // The kill count above and the score below print "0" for any stored value at or below
            // zero, so -1 shows "0". The wave count is printed exactly as stored.
            _arenaWave.text = StorageUser.instance.arenaWaveCount.ToString();
            if (StorageUser.instance.arenaMaxScore <= 0)
                _arenaScore.text = "0";
            else
                _arenaScore.text = StorageUser.instance.arenaMaxScore.ToString();
        }
    }
}

/*
 * Drives the main PvP screen. OnInitialize binds each widget by its Parts number and wires the
 * search, league-info and season-reward buttons. OpenView then fills the screen from the
 * StorageUser singleton, asks the game server for daily quest progress and shows any active
 * hot-time event. During an active season a coroutine polls every 2.5 seconds and switches the
 * season labels when the countdown ends. A daily reward click sends a claim; its response grants
 * rewards, overwrites currencies and may queue a gacha direction that plays when the reward popup
 * is confirmed.
 */
using UnityEngine;
using System.Collections;
using System;
using creatures;
using System.Collections.Generic;

namespace Creatures{
	public class PvPMainView : ContentsViewBase {
		
		/// <summary>
		/// Part numbers passed to GetPart. The values skip 17, 20 and 25 to 30. DailyReward01 to
		/// DailyReward04 must stay consecutive, because OnInitialize reaches them by adding 0 to 3
		/// to DailyReward01.
		/// </summary>
		private enum Parts {
			LeagueIcon = 1,
			TierIcon = 2,				
			LeagueNameImage = 3,		
			LadderPoint = 4,			
			WinAndLose = 5,				
			TodayWin = 6,				
			WinRate = 7,				
			LeagueRewardGold = 8,		
			LeagueRewardCp = 9,			
			SesonNumber = 10,			
			SeasonTipLabel = 11,			
			MapSprite = 12,				
			MapElemental = 13,			
			MapName = 14,				
			SearchBattleBtn = 15,		
			BattlePointCost = 16,		
			HotTimeEvent = 18,
			SeasonPeriodLabel = 19,
			
			DailyReward01 = 21,			
			DailyReward02 = 22,
			DailyReward03 = 23,
			DailyReward04 = 24,			
			
			UserPortrait = 31,
			NickName = 32,
			Rank = 33,
			RankExp = 34,
			LeagueRanking = 35,
			MapIllust = 36,
			LeagueInfoPopupBtn = 37,
			SeasonRewardPopupBtn = 38,
		}
		
		private enum RewardParts {
			Label,				
			Effect,				
		}
		
		private UISprite _leagueIcon;
		private UISprite _tierIcon;
		private UISprite _leagueNameImage;
		private UILabel _ladderLabel;
		private UILabel _winAndLoseLabel;
		private UILabel _todayWinLabel;
		private UILabel _winRateLabel;
		private UILabel _leagueRewardGold;
		private UILabel _leagueRewardCp;
		private UILabel _seasonNumber;
		private UILabel _seasonTipLabel;
		private UILabel _seasonPeriodLabel;
		private UISprite _mapSprite;
		private UISprite _mapElemental;
		private UILabel _mapName;
		private UIButton _searchButton;
		private UILabel _battleCost;

		/// <summary>
		/// Container for the hot-time event box. Its first two child labels become the time and
		/// content labels, so the child order in the scene decides which label is which.
		/// </summary>
		private GameObject _eventParent;
		private UILabel _eventTime;
		private UILabel _eventContent;
		
		private UISprite _userPortrait;
		private UILabel _userNickName;
		private UILabel _userRank;
		private UISlider _userRankExpSlider;
		private UISprite _mapBgIllust;
		private UILabel _leagueRanking;
		private UIButton _leagueInfoPopupBtn;
		private UIButton _seasonRewardPopupBtn;
		
		/// <summary>
		/// Must run before OpenView, since every method below reads these fields. It also adds one
		/// DailyRewardButton component per reward slot, so the list is cleared first to keep
		/// exactly four entries.
		/// </summary>
		public override void OnInitialize(){
			_leagueIcon = GetPart<UISprite>(Parts.LeagueIcon);
			_tierIcon = GetPart<UISprite>(Parts.TierIcon);
			_leagueNameImage = GetPart<UISprite>(Parts.LeagueNameImage);
			// Starts the league name image at the unranked text, so a user with leagueTableNo 0
			// still sees a valid image; SetUserData replaces it only when league data exists.
			Util.ATLAS.ChangeImageTextPvPAtlas(_leagueNameImage, "Laubched_ImageText_PVP", "img_text_league_unrank");// 언랭크로 초기화
			_ladderLabel = GetPart<UILabel>(Parts.LadderPoint);
			_winAndLoseLabel = GetPart<UILabel>(Parts.WinAndLose);
			_todayWinLabel = GetPart<UILabel>(Parts.TodayWin);
			_winRateLabel = GetPart<UILabel>(Parts.WinRate);
			_leagueRewardGold = GetPart<UILabel>(Parts.LeagueRewardGold);
			_leagueRewardCp = GetPart<UILabel>(Parts.LeagueRewardCp);
			_seasonNumber = GetPart<UILabel>(Parts.SesonNumber);
			_seasonTipLabel = GetPart<UILabel>(Parts.SeasonTipLabel);
			_seasonPeriodLabel = GetPart<UILabel>(Parts.SeasonPeriodLabel);
			_mapSprite = GetPart<UISprite>(Parts.MapSprite);
			_mapElemental = GetPart<UISprite>(Parts.MapElemental);
			_mapName = GetPart<UILabel>(Parts.MapName);
			_searchButton = GetPart<UIButton> (Parts.SearchBattleBtn);
			// Clicks run SearchBattle's chain of checks before any matchmaking request.
			EventDelegate.Add(_searchButton.onClick, SearchBattle);
			_battleCost = GetPart<UILabel>(Parts.BattlePointCost);

			_eventParent = GetPart<GameObject>(Parts.HotTimeEvent);
			// Index 0 of the child label list becomes the time label and index 1 the content
			// label.
			_eventTime = UI.GetUIChildList<UILabel>(_eventParent)[0];
			_eventContent = UI.GetUIChildList<UILabel>(_eventParent)[1];
			
			_userPortrait = GetPart<UISprite>(Parts.UserPortrait);
			_userNickName = GetPart<UILabel>(Parts.NickName);
			_userRank = GetPart<UILabel>(Parts.Rank);
			_userRankExpSlider = GetPart<UISlider>(Parts.RankExp);
			_mapBgIllust = GetPart<UISprite>(Parts.MapIllust);
			_leagueRanking = GetPart<UILabel>(Parts.LeagueRanking);
			
			// Hidden until SetUserData finds a positive arena ranking.
			_leagueRanking.enabled = false;
			_leagueRanking.text = string.Empty;
			
			_dailyRewardBtnList.Clear();
			// Parts.DailyReward01 + i gives parts 21 to 24; for example, i = 2 casts to
			// DailyReward03 (23).
			for(int i=0;i<4;i++){
				GameObject tempObject = GetPart<GameObject>((Parts)((int)Parts.DailyReward01 + i));
				DailyRewardButton _reward = tempObject.AddComponent<DailyRewardButton>();
				_reward.OpenUI(true);
				_dailyRewardBtnList.Add(_reward);
			}
			
			_leagueInfoPopupBtn = GetPart<UIButton>(Parts.LeagueInfoPopupBtn);
			EventDelegate.Add(_leagueInfoPopupBtn.onClick,OpenPvPLeagueInfoPopup);
			
			_seasonRewardPopupBtn = GetPart<UIButton>(Parts.SeasonRewardPopupBtn);
			EventDelegate.Add(_seasonRewardPopupBtn.onClick,OpenPvPSeasonRewardPopup);
		}
		
		/// <summary>
		/// Order matters here. SetUserData writes the base battle cost first, and HotTimeEventCheck
		/// runs after it so that a battle-point bonus can overwrite the cost label.
		/// SendDailyRewardCheck fills the buttons from the table now, while server progress arrives
		/// later in ResponseGetDailyReward.
		/// </summary>
		public override void OpenView(){
			base.OpenView();
			SetUserData();
			SendDailyRewardCheck();
			HotTimeEventCheck();						// hottime 체크
			// Tab 0 is this view itself, so its callback is null. Tabs 1 to 3 open the league
			// list, top list and battle record views, matched to the tab names by array position.
			_contentsFrame.OpenTabFrame(0, new string[] {"Tab_PVP", 
														 "Tab_MyLeague", 
														 "Tab_TOP",
														 "Tab_Record"});
			_contentsFrame.SetTabdelegate(new EventDelegate.Callback[] { 
														 null, 
														 GetView(ViewNo.LeagueMyListViewer).OpenView, 
														 GetView(ViewNo.LeagueTopListViewer).OpenView, 
														 GetView(ViewNo.BattleRecordListViewer).OpenView});

			GSingleton<DirectionFlags>.instance.RunReservePvPAchievement();
		}

		public void OpenTabView(ViewNo _value)
		{
			GetView(_value).OpenView();
		}

		/// <summary>
		/// Clearing _isUpdate makes a running UpdateSeasonRemainTime loop exit at its next check,
		/// at most 2.5 seconds later.
		/// </summary>
		public override void CloseView(){
			base.CloseView();
			_isUpdate = false;
		}

		/// <summary>
		/// Used only for an active season. The start is seasonStartTime seconds after the Unix
		/// epoch, converted to local time. The end is the start plus the term from TableInitData; a
		/// term of 1,209,600 seconds adds 14 days.
		/// </summary>
		void ShowOnSeasonPeriod()
		{
			_seasonNumber.text = Localization.Get("OnSeason");
			
			// python 유닉스와 동일한 방식으로 처리.
			var python_timestamp0 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			// The epoch is built with an unspecified DateTimeKind, so ToLocalTime treats it as UTC
			// and shifts it into the device time zone.
			DateTime seasonStartDate = python_timestamp0.AddSeconds(GSingleton<StorageUser>.instance.seasonStartTime).ToLocalTime();
			DateTime seasonEndDate = seasonStartDate.AddSeconds(TableInitData.GetPvpSeasonTermSec(1));
			
			// No part is padded, so a one-digit month or day prints as a single digit.
			_seasonPeriodLabel.text = string.Format("{0}.{1}.{2}~{3}.{4}.{5}"
			                                        , seasonStartDate.Year, seasonStartDate.Month, seasonStartDate.Day
			                                        , seasonEndDate.Year, seasonEndDate.Month, seasonEndDate.Day);
				
		}
		
		/// <summary>
		/// Fills the stat, league, season, map, exp and portrait widgets from StorageUser and the
		/// tables. It reads cached data only and sends no request.
		/// </summary>
		private void SetUserData(){
			float win = GSingleton<StorageUser>.instance.win;
			float lose = GSingleton<StorageUser>.instance.lose;
			float temp = 0f;
			// Win rate in percent. Zero wins give 0, which also avoids dividing by zero when both
			// counts are 0. For 7 wins and 3 losses, 7 / 10 * 100 = 70. The int cast truncates, so
			// 2 wins out of 3 shows 66%.
			if(win > 0f){
				temp = win/(win + lose)*100;
			}
			
			_winAndLoseLabel.text = Util.Text.StringFormat("[9ad5ff]", win.ToString(), "[ffffff]/[ffa6a6]", lose.ToString());
			_ladderLabel.text = GSingleton<StorageUser>.instance.ladderPoint.ToString();
			_winRateLabel.text = (((int)temp)).ToString() + "%";

			// Without league data, the unranked image, the hidden ranking and the scene's reward
			// labels stay as they are.
			if(GSingleton<StorageUser>.instance.leagueTableNo > 0){		// 유저 데이터에 리그정보가 있을때만 변경
				_leagueNameImage.spriteName = TableLeague.GetImgLeagueText(GSingleton<StorageUser>.instance.leagueTableNo);
				_leagueIcon.spriteName = TableLeague.GetIconName(GSingleton<StorageUser>.instance.leagueTableNo);
				_tierIcon.spriteName = TableLeague.GetIconTierName(GSingleton<StorageUser>.instance.leagueTableNo);
				_leagueRewardGold.text = TableLeague.GetBonusRewardGold(GSingleton<StorageUser>.instance.leagueTableNo).ToString();
				_leagueRewardCp.text = TableLeague.GetBonusRewardCp(GSingleton<StorageUser>.instance.leagueTableNo).ToString();
				
				// A ranking of zero or below counts as no ranking and hides the label.
				if(GSingleton<StorageUser>.instance.arenaMyRanking <= 0){
					_leagueRanking.enabled = false;
					_leagueRanking.text = string.Empty;
				}else{
					_leagueRanking.enabled = true;
					_leagueRanking.text = GSingleton<StorageUser>.instance.arenaMyRanking.ToString();
				}
			}
			
			// Picks one of three season states: a free season, a finished season when
			// seasonRemainTime is 0, or an active season with dates and a countdown. isFreeSeason
			// is checked first, so it wins even when the remaining time is 0.
			if(GSingleton<StorageUser>.instance.isFreeSeason){
				_seasonNumber.text = Localization.Get("Preseason");
				_seasonPeriodLabel.text = Localization.Get("PreSeasonNotify");
			}else if(GSingleton<StorageUser>.instance.seasonRemainTime == 0){
				_seasonNumber.text = Localization.Get("SeasonOff");
				_seasonPeriodLabel.text = Localization.Get("PreSeasonNotify");
			}else{
				ShowOnSeasonPeriod();
				_isUpdate = true;
				// The coroutine keeps polling while _isUpdate stays true; CloseView or the
				// coroutine itself clears the flag.
				StartCoroutine(UpdateSeasonRemainTime());
			}
				
			// Shows the undiscounted battle-point cost as x followed by the number;
			// HotTimeEventCheck may later replace it.
			_battleCost.text = Util.Text.StringFormat("x", TableInitCost.GetBattleCostBp(1).ToString());

			// The stored pvpMapNo maps to a battle field number, which keys the illustration,
			// element and name lookups. The same illustration fills both the map sprite and the
			// background.
			int battleFieldNo = TableBattleFieldList.GetBattleFieldNo(GSingleton<StorageUser>.instance.pvpMapNo);
			_mapSprite.spriteName = TableDungeon.GetFieldIllustImg(battleFieldNo);
			// The sprite name is the prefix plus the lowercased element enum name, so matching
			// sprites must follow that naming.
			_mapElemental.spriteName = Util.Text.StringFormat("icon_elemental_", TableDungeon.GetElemental(battleFieldNo).ToString().ToLower());
			_mapName.text = TableDungeon.GetDungeonName(battleFieldNo);
            _mapBgIllust.spriteName = TableDungeon.GetFieldIllustImg(battleFieldNo);

            long exp = GSingleton<StorageUser>.instance.exp;
            int nextExp = TableUserRank.GetNextExp(GSingleton<StorageUser>.instance.rank);
            // A next-exp of 0 empties the bar instead of dividing by zero. Otherwise the fill is
            // exp / nextExp in float division, so 450 / 1000 gives 0.45.
            if (nextExp == 0)
            {
                _userRankExpSlider.value = 0.0f;
            }
            else
            {
                _userRankExpSlider.value = exp / (float)nextExp;
            }
			
			// The portrait shows the current deck's leader creature; its table index selects both
			// the atlas and the sprite.
			int leaderTableNo = FormationDeck.current.GetCreatureData(Formation.Leader).tableIndex;
			Util.ATLAS.ChangeAtlasWithSprite (_userPortrait, TableCreature.GetIngamePotraitAtlasName (leaderTableNo), TableCreature.GetInGamePortraitName (leaderTableNo));
			_userNickName.text = GSingleton<StorageUser>.instance.nickName;
			_userRank.text = Util.Text.StringFormat(GSingleton<StorageUser>.instance.rank.ToString()," RANK");
		}
		
		/// <summary>
		/// Shared by SetUserData, UpdateSeasonRemainTime and CloseView. It stays true only while
		/// the season countdown should keep polling.
		/// </summary>
		private bool _isUpdate = false;
		/// <summary>
		/// Elapsed time is measured from leaguePastTicks, and remaining time is seasonRemainTime
		/// minus the elapsed seconds. For example, 3,600 remaining and 3,601 elapsed gives -1, so
		/// the active-season dates are shown and polling stops. seasonRemainTime itself is never
		/// changed here.
		/// </summary>
		private IEnumerator UpdateSeasonRemainTime(){
			while(_isUpdate){
				// A remaining time of exactly 0 switches to the season-off labels and ends
				// polling, the same test SetUserData uses.
				if(GSingleton<StorageUser>.instance.seasonRemainTime == 0){
					_seasonNumber.text = Localization.Get("SeasonOff");
					_seasonPeriodLabel.text = Localization.Get("PreSeasonNotify");
					_isUpdate = false;
					yield break;
				}
				
				TimeSpan updateTime;
				if(GSingleton<StorageUser>.instance.leaguePastTicks == 0){
					// The baseline is stored on StorageUser rather than on this view, so reopening
					// the view keeps measuring from the same moment while the value stays nonzero.
					GSingleton<StorageUser>.instance.leaguePastTicks = DateTime.Now.Ticks;
					updateTime = new TimeSpan(0);
				}else{
					// DateTime ticks are 100-nanosecond units, so 25,000,000 ticks become a
					// TimeSpan of 2.5 seconds.
					long currentTicks = DateTime.Now.Ticks - GSingleton<StorageUser>.instance.leaguePastTicks;
					updateTime = new TimeSpan(currentTicks);
				}
				
				double diffTime = GSingleton<StorageUser>.instance.seasonRemainTime - updateTime.TotalSeconds;
				// When the countdown reaches zero or below, the labels show the active-season
				// dates through ShowOnSeasonPeriod.
				if(0 >= diffTime){
					// 시즌뜸 -> 시간은 서버에서 처리함
					ShowOnSeasonPeriod();
					_isUpdate = false;
					yield break;
				}
				yield return new WaitForSeconds(2.5f);
			}
			StopCoroutine(UpdateSeasonRemainTime());
		}
		
		/// <summary>
		/// Checks run in a fixed order, and the first failure shows one caution popup and returns:
		/// deck cost over the limit, duplicate creatures across decks, season ended outside a free
		/// season, too few battle points, then a full inventory. Only when every check passes does
		/// the search popup open and request a match.
		/// </summary>
		private void SearchBattle(){
			if(FormationDeck.current.IsCostOverCheckAllDeck()){
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CostOverAllDeck", false);
				return;
			}
			
			if(FormationDeck.current.IsDuplicationCheckAllDeck()){
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_DuplicationCreatureAllDeck", false);
				return;
			}
			
			if(!GSingleton<StorageUser>.instance.isFreeSeason && GSingleton<StorageUser>.instance.seasonRemainTime == 0){
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "kSeasonEnd", false);
				return;
			}
			
			// This is the table cost before any hot-time discount; the discount in
			// HotTimeEventCheck changes only the label.
			int curPoint = TableInitCost.GetBattleCostBp(1);
			if(GSingleton<StorageUser>.instance.battlePoint < curPoint){
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "kInsufficientBp", true);
				// Confirming this popup opens the AP/BP shop category.
				GlobalSystemPopup.SetConfirmationFunc(EnterApBpShop);
				return;
			}
			
			// A full inventory blocks the search only after the FirstPvP tutorial is completed.
			if(GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvP) && GSingleton<StorageUser>.instance.IsInvenOver()){
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_OverInven", "Cont_OverInven", true);
				GlobalSystemPopup.SetConfirmationFunc(EnterCreatureInven);
				return;
			}
			
			// The search popup both sends the match request and shows the searching text.
			var searchPopup = PopupBase.GetPopup(PopupUINo.SearchPopup).GetComponent<SearchPopup>();
			searchPopup.OpenPopupWithRequestMatch();
			searchPopup.SetSearchPopup("Title_SearchingOpponent", "Cont_SearchingOpponent_01");
		}
		
		/// <summary>
		/// Opens the battle record view and points the back button at OpenView, which rebuilds this
		/// screen on return.
		/// </summary>
		public void OpenBattleRecord(){		// 리그 전투기록
			var _battleRecordView = (BattleRecordListViewer)ContentsViewBase.GetView(ViewNo.BattleRecordListViewer);
			_battleRecordView.OpenView();

			_backController.SetBackButtonEvent(new EventDelegate(OpenView));
		}
		
		private void EnterApBpShop()
		{
			ShopPopup shopPopup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
			shopPopup.OpenPopup(ShopCategory.ApBp, true);
		}
		
		/// <summary>
		/// Component added at runtime to each daily reward slot. OnInit binds children by index
		/// (label 0, sprite 1, label 2, object 3), so the slot's child order defines each widget.
		/// The slot's own UIButton starts disabled until ResponseGetDailyReward enables it.
		/// </summary>
		class DailyRewardButton : UIBaseObject{
			public UILabel		  		_winCount;
			public UISprite		  		_rewardIcon;
			public UILabel		  		_rewardValue;
			public GameObject	 		_checkMark;
			public UIButton    			_rewardButton;
			public override void OnInit(){
				_openStyle = OPEN_STYLE.NONE;
				_winCount = UI.GetUIChildList<UILabel>(gameObject)[0];						// 회득 조건
				_rewardIcon = UI.GetUIChildList<UISprite>(gameObject)[1];					// 보상 아이콘
				_rewardValue = UI.GetUIChildList<UILabel>(gameObject)[2];					// 보상 수량
				_checkMark = UI.GetUIChildList<GameObject>(gameObject)[3];					// 회득 여부
				_rewardButton = gameObject.GetComponent<UIButton>();
				_rewardButton.isEnabled = false;
			}

			/// <summary>
			/// Always writes the condition text. The icon and amount are written only for plain
			/// item types; for the four gacha or creature types they keep whatever the scene set.
			/// The amount text is x followed by the value from UI.AddThousandComma.
			/// </summary>
			public void SetData(TableLeagueDailyRewardData data){

				_winCount.text = data.name.ToString();

				switch(data.rewardType){
					case ItemType.Creature:
					case ItemType.GachaTicket:
					case ItemType.ItemGachaTicket:
					case ItemType.CreatureItem:
						break;
					default:
						_rewardIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(data.rewardType);
						_rewardValue.text = string.Format("x{0}", UI.AddThousandComma(data.rewardAmount));
						break;
				}
			}
		}	
		
		/// <summary>
		/// Filled once in OnInitialize with four buttons. Its indexes line up with the table
		/// enumeration order and with the server's tier indexes.
		/// </summary>
		private	List<DailyRewardButton>					_dailyRewardBtnList=new List<DailyRewardButton>();
		
		/// <summary>
		/// Fills buttons in the sheet's enumeration order and stops when the buttons run out. Extra
		/// rows are ignored, and a shorter sheet leaves later buttons unfilled. It then requests
		/// today's PvP quest progress, which ResponseGetDailyReward handles.
		/// </summary>
		private void SendDailyRewardCheck(){
			Dictionary<int,TableLeagueDailyRewardData> _rewardTableData = TableLeagueDailyReward.GetSheet();
			
			var rewardTableEnumerator = _rewardTableData.GetEnumerator();
			int _count = 0;
			while(rewardTableEnumerator.MoveNext()){
				if(_count == _dailyRewardBtnList.Count){
					break;
				}

				TableLeagueDailyRewardData _data = rewardTableEnumerator.Current.Value;
				_dailyRewardBtnList[_count].SetData(_data);
					
				_count++;
			}	
			
			Request request = new Request();
			request.serial = 1;
			SendGameServer (C2S_Command.GET_PVP_QUEST_PROGRESS, request, ResponseGetDailyReward);
		}
		/// <summary>
		/// For each tier from the server, old click handlers are cleared so that repeated openings
		/// don't stack them. A quest count below the tier's required value disables the button. A
		/// reached tier that was already received is disabled and checked. A reached tier that was
		/// not yet received is enabled and bound to GetDailyReward. For example, quest_count 3
		/// against requirements 1, 3 and 5 enables the first two (if unclaimed) and disables the
		/// third.
		/// </summary>
		void ResponseGetDailyReward(Response msg){
			for(int j = 0 ; j < msg.pvp_quest.tier.Count ; ++j){		// 서버 보상 데이터 조사
				
				_dailyRewardBtnList[j]._rewardButton.onClick.Clear();		// 버튼의 이벤트 초기화
				
				if(msg.pvp_quest.quest_count >= TableLeagueDailyReward.GetFunctionValue(msg.pvp_quest.tier[j])){
					if(msg.pvp_quest.receive_reward[j]){									
						_dailyRewardBtnList[j]._rewardButton.isEnabled = false;					// 회득 가능여부 확인
						_dailyRewardBtnList[j]._checkMark.SetActive(true);						// 받은 표시
					}else{
						_dailyRewardBtnList[j]._rewardButton.isEnabled = true;					// 회득 가능여부 확인
						_dailyRewardBtnList[j]._checkMark.SetActive(false);						// 받은 표시
						// The delegate is found by method name, so GetDailyReward must keep its
						// name and its two int parameters: parameters[0] is the tier and
						// parameters[1] is the button index.
						EventDelegate tempDelegate = new EventDelegate(this, "GetDailyReward");	// 새로운 이벤트 추가
						tempDelegate.parameters[0].value = msg.pvp_quest.tier[j];
						tempDelegate.parameters[1].value = j;
						EventDelegate.Add(_dailyRewardBtnList[j]._rewardButton.onClick, tempDelegate);
					}
				}else{
					_dailyRewardBtnList[j]._rewardButton.isEnabled = false;					// 회득 가능여부 확인
				}
			}
			// Today's win count is the server's quest count.
			_todayWinLabel.text = msg.pvp_quest.quest_count.ToString();						// 승리수 표시
		}
		
		/// <summary>
		/// Remembers which button sent the claim so that ResponseDailyReward can mark it. It is -1
		/// until the first claim.
		/// </summary>
		int				_selectReward=-1; // 버튼번호 확인용
		/// <summary>
		/// Sends the claim for one tier; the response is applied to the button stored in
		/// _selectReward.
		/// </summary>
		void GetDailyReward(int tableNo, int selectReward){								// 보상받기
			_selectReward = selectReward;
			Request request = new Request();
			request.quest_func = tableNo;
			SendGameServer (C2S_Command.RECEIVE_PVP_QUEST_REWARD, request, ResponseDailyReward);
		}
		
		/// <summary>
		/// Filled when a gacha ticket reward arrives, and replayed by DisableReceiveButton after
		/// the reward popup is confirmed.
		/// </summary>
		CreatureData		_gachaCreatureDirectionData = new CreatureData();
		ItemData			_gachaItemDirectionData = new ItemData();
		/// <summary>
		/// Puts each reward into popup slot i. User_Exp entries are skipped and leave their slot
		/// index unused. Default types are only displayed, not passed to AddReward; their totals
		/// arrive through the server fields after the loop. Gacha tickets also copy the rolled
		/// creature or item into direction data and set a flag.
		/// </summary>
		void ResponseDailyReward(Response msg){											// 보상 지급
			var portraitPopup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitSmallPopup);
			portraitPopup.OpenPopup(true);
			portraitPopup.SetPopupLabel("Title_GetReward","Cont_GetPurchaseReward",string.Empty,false);
			portraitPopup.SetConfirmationFunc(DisableReceiveButton);
			
			ItemType rewardType = ItemType.None;
			for(int i=0;i<msg.rewards.Count;i++){
				rewardType = (ItemType)msg.rewards[i].type;
				
				if(rewardType == ItemType.User_Exp){
					continue;
				}
				
				switch(rewardType)
				{
					case ItemType.Creature :
						GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
						portraitPopup.SetPortraitFromTable(msg.rewards[i].creature.creature_data_id, i);
					break;
					case ItemType.CreatureItem :
						GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
						portraitPopup.SetPortraitFromTableItem(msg.rewards[i].item.item_data_id, i);
					break;
					case ItemType.GachaTicket:
						GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
						portraitPopup.SetSlotFromSprite(TableShop.GetProductImage(msg.rewards[i].value), 1, i);
						
						// A ticket without creature data keeps its slot image but sets no
						// direction flag.
						if(msg.rewards[i].creature == null) {
							Debug.LogError("PushEventRewardSimpleInof.cs > Reward creature is null.");
							break;
						}
						_gachaCreatureDirectionData.InitializeCreature(msg.rewards[i].creature.creature_id,
						                                 msg.rewards[i].creature.creature_data_id,
						                                 msg.rewards[i].creature.level,
						                                 msg.rewards[i].creature.skill_level,
						                                 msg.rewards[i].creature.exp,
						                                 msg.rewards[i].creature.plus_level,
						                                 msg.rewards[i].creature.plus_bonus_rate,
						                                 false,
						                                 msg.rewards[i].creature.transcendence_level,
						                                 msg.rewards[i].creature.transcendence_exp,
						                                 msg.rewards[i].creature.skill_upgrade_level,
						                                 0,
						                                 msg.rewards[i].creature.equip_item_id_weapon,
						                                 msg.rewards[i].creature.equip_item_id_protection,
						                                 msg.rewards[i].creature.equip_item_id_accessory,
						                                 msg.rewards[i].creature.equip_item_id_rune);
						
						_isCreatureReceiveGacha = true;

					break;
					case ItemType.ItemGachaTicket:
						GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
						portraitPopup.SetSlotFromSprite(TableShop.GetProductImage(msg.rewards[i].value), 1, i);
						
						if(msg.rewards[i].item == null) {
							Debug.LogError("PushEventRewardSimpleInof.cs > Reward creature is null.");
							break;
						}
						_gachaItemDirectionData.InitializeItem(msg.rewards[i].item.item_id,
						                                    msg.rewards[i].item.item_data_id,
						                                    msg.rewards[i].item.level,
						                                    msg.rewards[i].item.exp,
						                                    msg.rewards[i].item.option_data_id,
						                                       msg.rewards[i].item.item_lock);
						_isItemReceiveGacha = true;
					break;
					default :
						portraitPopup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName(rewardType), msg.rewards[i].value, i);
					break;
				}
			}
			
			// Server totals replace the local values instead of adding deltas, so these currencies
			// match the server after the claim.
			GSingleton<StorageUser>.instance.gem				= msg.server_gem;			
			GSingleton<StorageUser>.instance.actionPoint 		= msg.server_ap;			
			GSingleton<StorageUser>.instance.sweep_ticket 		= msg.server_sweep_ticket;	
			GSingleton<StorageUser>.instance.gold				= msg.server_gold;			
			GSingleton<StorageUser>.instance.creaturePoint		= msg.server_cp;
			ContentsViewBase._topUserInfo.RefreshData();
			
			// Marks the button recorded in GetDailyReward as claimed.
			_dailyRewardBtnList[_selectReward]._rewardButton.isEnabled = false;				// 회득 가능여부 확인
			_dailyRewardBtnList[_selectReward]._checkMark.SetActive(true);					// 받은 표시
		}
		
		/// <summary>
		/// Set by ResponseDailyReward and cleared once the matching direction plays.
		/// </summary>
		bool			_isCreatureReceiveGacha = false;
		bool			_isItemReceiveGacha = false;
		/// <summary>
		/// Confirmation callback of the reward popup. It hides the purchase event popup and plays
		/// the creature direction if flagged, otherwise the item direction. When both flags are
		/// set, the item flag stays true for a later confirmation.
		/// </summary>
		void DisableReceiveButton()
		{
			if(_isCreatureReceiveGacha)
			{
				PurchaseEventPopup popup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
				popup.gameObject.SetActive(false);
				
				GambleDirectionPopup newPopup = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
				newPopup.OpenDirection(GambleType.NoRetry, _gachaCreatureDirectionData, 0);
				_isCreatureReceiveGacha = false;
			}
			else if(_isItemReceiveGacha)
			{
				PurchaseEventPopup popup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
				popup.gameObject.SetActive(false);

				ItemGambleDirectionPopup newPopup = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
				newPopup.OpenDirection(GambleType.NoRetry, _gachaItemDirectionData, -1);
				_isItemReceiveGacha = false;
			}
		}

		/// <summary>
		/// Hides the event box and clears isPvpEvent. Then, for each active hot-time entry, it
		/// writes the hour range and the first nonzero bonus in the order ladder, gold, CP, BP. A
		/// later active entry overwrites an earlier one, so the last active entry is what shows.
		/// </summary>
		private void HotTimeEventCheck() {
			
			_eventParent.SetActive(false);
			GSingleton<StorageDungeon>.instance.isPvpEvent = false;
			
			for(int i=0;i<GSingleton<StorageDungeon>.instance.pvpHotTimeEventList.Count;i++){
				if(GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].isActive){
					// startTime and endTime print as stored with :00 appended, so values 18 and 20
					// show as 18:00 ~ 20:00.
					_eventTime.text = Util.Text.StringFormat(
						GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].startTime.ToString()
						, ":00 ~ "
						, GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].endTime.ToString()
						, ":00"
					);
						

					if(GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].ladderBonus != 0){
						_eventContent.text = Util.Localize.GetLocalizeText("Pvp_LadderBonus",GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].ladderBonus);
					} else if (GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].goldBonus != 0) {
						_eventContent.text = Util.Localize.GetLocalizeText("Pvp_GoldBonus",GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].goldBonus);
					} else if (GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].cpBonus != 0) {
						_eventContent.text = Util.Localize.GetLocalizeText("Pvp_CpBonus",GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].cpBonus);
					} else if (GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].bpBonus != 0) {
						_eventContent.text = Util.Localize.GetLocalizeText("Pvp_BpBonus",GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].bpBonus);
						// The discount is bpBonus / 100 in integer division, clamped at 0. With a
						// cost of 5, a bpBonus of 200 gives 3, a bpBonus of 250 also gives 3, and
						// a bpBonus of 800 gives -3, shown as 0.
						int bpBonus = TableInitCost.GetBattleCostBp(1) - GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].bpBonus/100 < 0 ? 0 : TableInitCost.GetBattleCostBp(1) - GSingleton<StorageDungeon>.instance.pvpHotTimeEventList[i].bpBonus/100;
						_battleCost.text = Util.Text.StringFormat("x", bpBonus.ToString());
					}
					
					GSingleton<StorageDungeon>.instance.isPvpEvent = true;
					_eventParent.SetActive(true);
				}
			}
		}
		
		/// <summary>
		/// Shows only the first event of a non-empty list. Its Unix start and end seconds become
		/// local hours padded to two digits, so hour 9 shows as 09:00. The bonus choice and BP
		/// discount follow HotTimeEventCheck's rules, and an empty list leaves the event box
		/// unchanged.
		/// </summary>
		void ResponseGetEvent(Response msg){
			if(msg.pvp_event_list.Count != 0){
				var python_timestamp0 = new DateTime(1970, 1, 1, 0, 0, 0, 0); 
				_eventTime.text = Util.Text.StringFormat(
					python_timestamp0.AddSeconds(msg.pvp_event_list[0].start_time).ToLocalTime().Hour.ToString("00")
					, ":00 ~ "
					, python_timestamp0.AddSeconds(msg.pvp_event_list[0].end_time).ToLocalTime().Hour.ToString("00")
					, ":00"
				);

				if(msg.pvp_event_list[0].ladder_bonus != 0){
					_eventContent.text = Util.Localize.GetLocalizeText("Pvp_LadderBonus",msg.pvp_event_list[0].ladder_bonus);
				}else if (msg.pvp_event_list[0].gold_bonus != 0) {
					_eventContent.text = Util.Localize.GetLocalizeText("Pvp_GoldBonus",msg.pvp_event_list[0].gold_bonus);
				}else if (msg.pvp_event_list[0].creature_point_bonus != 0) {
					_eventContent.text = Util.Localize.GetLocalizeText("Pvp_CpBonus",msg.pvp_event_list[0].creature_point_bonus);
				}else if (msg.pvp_event_list[0].battle_point_bonus != 0) {
					_eventContent.text = Util.Localize.GetLocalizeText("Pvp_BpBonus",msg.pvp_event_list[0].battle_point_bonus);
					int bpBonus = TableInitCost.GetBattleCostBp(1) - msg.pvp_event_list[0].battle_point_bonus/100 < 0 ? 0 : TableInitCost.GetBattleCostBp(1) - msg.pvp_event_list[0].battle_point_bonus/100;
					_battleCost.text = Util.Text.StringFormat("x", bpBonus.ToString());
				}
				
				GSingleton<StorageDungeon>.instance.isPvpEvent = true;
				_eventParent.SetActive(true);
			}
		}
		
		/// <summary>
		/// Opens the league information popup by its popup number.
		/// </summary>
		private void OpenPvPLeagueInfoPopup(){
			var searchPopup = (PvPLeagueInfoPopup)PopupBase.GetPopup(PopupUINo.PvPLeagueInfoPoup);
			searchPopup.OpenPopup(false);
		}
		
		/// <summary>
		/// Opens the season reward popup by its popup number.
		/// </summary>
		private void OpenPvPSeasonRewardPopup(){
			var searchPopup = (PvPSeasonRewardPopup)PopupBase.GetPopup(PopupUINo.PvPSeasonRewardPopup);
			searchPopup.OpenPopup(false);
		}
	}
}

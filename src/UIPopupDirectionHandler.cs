/*
 * Queues pending UI presentations (reward popups, rank and league animations, achievement, quest
 * and tutorial notices, web-view notices and package offers) and plays them one at a time in a
 * fixed priority order. DirectionFlags is the shared state: one-shot bool flags, int markers where
 * -1 means nothing pending, and FIFO lists read from index 0. Its Add methods enqueue an item and
 * call UIPopupDirectionHandler.CheckWithDirection. That entry point may first show a post-dungeon
 * dialogue, then notice and package web views, then RunDirection plays the first pending item it
 * finds. Most popups set CheckWithDirection as their close callback, so closing one moves on to
 * the next item until the chain falls through to TutorialHandler.CheckRunTutorial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using creatures;
using CreaturesMessageData;
using static creatures.Response;

namespace Creatures
{
    /// <summary>
    /// Read and cleared by UIPopupDirectionHandler. Bool flags are cleared by the direction method
    /// that shows them. The lists are queues consumed from the head through the GetCurrent/Remove
    /// pairs. Int markers use -1 for nothing pending.
    /// </summary>
    public class DirectionFlags : GSingleton<DirectionFlags>
    {
        /// <summary>
        /// Each popup flag below is set outside this class. RunDirection tests them in its else-if
        /// order, so a set flag higher in that order hides the ones after it until it is cleared.
        /// </summary>
        bool _isStartPresentPopup;
        public bool isStartPresentPopup{get{return _isStartPresentPopup;}set{_isStartPresentPopup=value;}}
        bool _isComebackPopup;
        public bool isComebackPopup{get{return _isComebackPopup;}set{_isComebackPopup=value;}}
        bool _isDailyRewardPopup;
        public bool isDailyRewardPopup{get{return _isDailyRewardPopup;}set{_isDailyRewardPopup=value;}}
        bool _isNewUserWelcomePopup;
        public bool isNewUserWelcomePopup{get{return _isNewUserWelcomePopup;}set{_isNewUserWelcomePopup=value;}}
        bool _isSNSLoginPopup;
        public bool isSNSLoginPopup{get{return _isSNSLoginPopup;}set{_isSNSLoginPopup=value;}}
        bool _isOpenAdvertisePopup;
        public bool isOpenAdvertisePopup{get{return _isOpenAdvertisePopup;}set{_isOpenAdvertisePopup=value;}}
        bool _isOpenPackagePopup;
        public bool isOpenPackagePopup{get{return _isOpenPackagePopup;}set{_isOpenPackagePopup=value;}}

        /// <summary>
        /// Pending rank-up target. RunDirection plays it only when it is above 0, and
        /// RankUpDirection resets it to -1 through ChageRankDirectionInfo(-1).
        /// </summary>
        int _chanagedRank = -1;
        public int chanagedRank{get{return _chanagedRank;}}

        /// <summary>
        /// Previous and current league are compared in RunDirection. Greater current plays an up
        /// animation, smaller plays a down one, and equal (including both at the default -1) plays
        /// nothing. Example: previous 3, current 5 plays up, then ResetLeagueDirectionFlag makes
        /// previous 5 so it does not replay.
        /// </summary>
        int _previousLeague = -1;
        public int previousLeague{get{return _previousLeague;}}

        int _currentLeague = -1;
        public int currentLeague{get{return _currentLeague;}}

        /// <summary>
        /// Each queue allows duplicates: adding the same number twice queues two entries. The
        /// matching is-property stays true while any entry remains.
        /// </summary>
        List<int> _activateAchievementNoList = new List<int>();
        public bool isActivateAchievement{get{ return _activateAchievementNoList.Count>0?true:false;}}

        List<int> _activateQuestNoList = new List<int>();
        public bool isActivateQuest{get{ return _activateQuestNoList.Count>0?true:false;}}

        List<int> _eventQuestNoList = new List<int>();
        public bool isEventQuest{get{ return _eventQuestNoList.Count>0?true:false;}}

        List<int> _guildQuestNoList = new List<int>();
        public bool isGuildQuest{get{ return _guildQuestNoList.Count>0?true:false; } }

        List<int> _activateTutorialNoList = new List<int>();
        public bool isActivateTutorial { get { return _activateTutorialNoList.Count > 0 ? true : false; } }

        List<int> _activateMaxLevelList = new List<int>();
        public bool isActivateMaxLevel{get{ return _activateMaxLevelList.Count>0?true:false;}}

        /// <summary>
        /// Rank whose unlock tutorial still needs checking, or -1. ChageRankDirectionInfo sets it
        /// for any rank other than -1, and ChangeRankTutorialInfo(-1) clears it.
        /// </summary>
        int _tutorialRankFlag = -1;
        public int tutorialRankFlag { get { return _tutorialRankFlag; } }

        /// <summary>
        /// Set by TutorialDirection for tutorial number 16. RunDirection consumes it only after the
        /// RevengeBigboss tutorial is completed.
        /// </summary>
        bool _isRevengeBigBossClear = false;
        public bool isRevengeBigBossClear { get { return _isRevengeBigBossClear; } set { _isRevengeBigBossClear = value; } }

        bool _isRecommendEventPopup;
        public bool isRecommendEventPopup { get { return _isRecommendEventPopup; } set { _isRecommendEventPopup = value; } }

        bool _isInducePopup;
        public bool isInducePopup {
            get {
                return _isInducePopup;
            } 
            set {
                _isInducePopup = value;
            }
        }

        /// <summary>
        /// Always enqueues the achievement, but triggers the chain only in the Contents scene. It
        /// returns early, leaving the entry queued, while the PVP view has its search popup open or
        /// PvpSelectDeckView is current; RunReservePvPAchievement can play it later. Outside
        /// Contents the entry waits for the next CheckWithDirection.
        /// </summary>
        public void AddAchievement(int achievementTableNo)
        {
            _activateAchievementNoList.Add(achievementTableNo);

            // Assigned 1 rather than incremented, so it holds 1 however many achievements are
            // queued.
            GSingleton<StorageUser>.instance.achievementCount = 1;

            if (SceneChanger.curScene == SceneList.Contents)
            {
                if (ContentsViewBase.currentView != null)
                {
                    if (ContentsViewBase.currentView.viewNo == ViewNo.PVP)
                    {
                        if (PopupBase.GetPopup(PopupUINo.SearchPopup).isOpen)
                        {
                            return;
                        }
                    }

                    if (ContentsViewBase.currentView.viewNo == ViewNo.PvpSelectDeckView)
                    {
                        return;
                    }
                }

                MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
            }
        }

        /// <summary>
        /// Plays the head achievement directly and bypasses RunDirection's priority order.
        /// AchievementDirection still applies its own popup-state checks.
        /// </summary>
        public void RunReservePvPAchievement()
        {
            if(isActivateAchievement)
            {
                MonoSingleton<UIPopupDirectionHandler>.instance.AchievementDirection();
            }
        }

        /// <summary>
        /// Unlike AddAchievement, the quest adders trigger the chain regardless of scene or current
        /// view.
        /// </summary>
        public void AddQuest(int questTableNo)
        {
            _activateQuestNoList.Add(questTableNo);

            GSingleton<StorageUser>.instance.questRewardCount = 1;

            MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
        }

        public void AddEventQuest(int eventQuestTableNo)
        {
            _eventQuestNoList.Add(eventQuestTableNo);

            GSingleton<StorageUser>.instance.eventQuestRewardCount = 1;

            MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
        }

        public void AddGuildQuest(int guildQuestTableNo)
        {
            _guildQuestNoList.Add( guildQuestTableNo );

            GSingleton<StorageUser>.instance.guildQuestRewardCount = 1;

            MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
        }

        /// <summary>
        /// Tutorials have no StorageUser counter. The entry only waits for TutorialDirection, which
        /// also requires no open popup.
        /// </summary>
        public void AddTutorial(int tutorialNo)
        {
            _activateTutorialNoList.Add(tutorialNo);

            MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
        }

        /// <summary>
        /// Queues a creature only if IsOpenedCreature is false, then records it with
        /// SetChangeBookData. CheckWithDirection runs even when nothing was queued.
        /// </summary>
        public void AddMaxLevel(int creatureNo)
        {
            if(!GSingleton<StorageUser>.instance.creatureMaxLevelData.IsOpenedCreature(creatureNo))
            {
                _activateMaxLevelList.Add(creatureNo);
                GSingleton<StorageUser>.instance.creatureMaxLevelData.SetChangeBookData(creatureNo);
            }
            
            MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
        }

        /// <summary>
        /// Precondition: the list is non-empty, or RemoveAt(0) throws ArgumentOutOfRangeException.
        /// The handler calls each Remove only after the matching GetCurrent returned a value above
        /// 0, which requires an entry.
        /// </summary>
        public void RemoveAchievement()
        {
            _activateAchievementNoList.RemoveAt(0);
        }

        public void RemoveQuest()
        {
            _activateQuestNoList.RemoveAt(0);
        }

        public void RemoveEventQuest()
        {
            _eventQuestNoList.RemoveAt(0);
        }

        public void RemoveGuildQuest()
        {
            _guildQuestNoList.RemoveAt(0);
        }

        public void RemoveTutorial()
        {
            _activateTutorialNoList.RemoveAt(0);
        }

        public void RemoveMaxLevelCreature()
        {
            _activateMaxLevelList.RemoveAt(0);
        }

        /// <summary>
        /// Each GetCurrent peeks at the head without removing it and returns -1 when the queue is
        /// empty. The handler methods act only on values above 0.
        /// </summary>
        public int GetCurrentActivationAchievement()
        {
            return _activateAchievementNoList.Count != 0 ? _activateAchievementNoList[0] : -1;
        }

        public int GetCurrentActivationQuest()
        {
            return _activateQuestNoList.Count != 0 ? _activateQuestNoList[0] : -1;
        }

        public int GetCurrentEventQuest()
        {
            return _eventQuestNoList.Count != 0 ? _eventQuestNoList[0] : -1;
        }

        public int GetCurrentGuildQuest()
        {
            return _guildQuestNoList.Count != 0 ? _guildQuestNoList[0] : -1;
        }

        public int GetCurrentActivationTutorial()
        {
            return _activateTutorialNoList.Count != 0 ? _activateTutorialNoList[0] : -1;
        }

        public int GetCurrentActivationMaxLevelCreature()
        {
            return _activateMaxLevelList.Count != 0 ? _activateMaxLevelList[0] : -1;
        }

        /// <summary>
        /// Sets the pending rank-up and, for any rank but -1, also the tutorial rank. Example:
        /// ChageRankDirectionInfo(7) sets both to 7. After RankUpDirection calls it with -1,
        /// chanagedRank is -1 but tutorialRankFlag stays 7, so a later RunDirection reaches the
        /// tutorial-rank branch.
        /// </summary>
        public void ChageRankDirectionInfo(int rank)
        {
            _chanagedRank = rank;
            if (rank != -1)
            {
                _tutorialRankFlag = rank;
            }
        }

        public void ChangeRankTutorialInfo(int rank)
        {
            _tutorialRankFlag = rank;
        }

        /// <summary>
        /// Any pair with different values makes RunDirection play a league animation on its next
        /// pass.
        /// </summary>
        public void ChangeLeagueDirectionInfo(int prevLeagueTableNo, int currentLeagueTableNo)
        {
            _previousLeague = prevLeagueTableNo;
            _currentLeague = currentLeagueTableNo;
        }

        /// <summary>
        /// Makes previous equal current, so neither league comparison in RunDirection is true
        /// afterwards.
        /// </summary>
        public void ResetLeagueDirectionFlag()
        {
            _previousLeague = _currentLeague;
        }
    }

    /// <summary>
    /// Runs its animations as coroutines on its own GameObject, and delays one step with
    /// MonoBehaviour.Invoke.
    /// </summary>
    public class UIPopupDirectionHandler : MonoSingleton<UIPopupDirectionHandler>
	{
        /// <summary>
        /// Cached in Awake, so the direction methods depend on Awake having run first.
        /// </summary>
        private DirectionFlags _flagInstance;
        private Transform _transform;
        /// <summary>
        /// Set once the post-dungeon dialogue opens, so later PostDungeonDialogue checks return
        /// false.
        /// </summary>
        private bool _isShowDialog;

        public void Awake()
        {
            _flagInstance = DirectionFlags.instance;
            _transform = transform;
        }

        /// <summary>
        /// Entry point, called by the Add methods, popup close callbacks and several direction
        /// methods. If the post-dungeon dialogue opens, RunDirection is handed to the dialog as its
        /// callback and the advertise path is skipped for this call.
        /// </summary>
        public void CheckWithDirection()
        {   
            if (!PostDungeonDialogue(RunDirection))
            {
                RunDirectionAfterAdvertise();
            }
        }

        /// <summary>
        /// Plays at most one pending item per call, chosen by the first true condition in a fixed
        /// else-if chain. The chain continues through close callbacks or the next
        /// CheckWithDirection.
        /// </summary>
        void RunDirection()
        {
            // Until the RevengeBigboss tutorial is completed, the SNS login flag is cleared so
            // that popup cannot appear. After completion, a pending boss-clear flag pre-empts
            // everything else and returns.
            if (!StorageScenario.instance.IsCompletedTutorial(TutorialNo.RevengeBigboss))
            {
                _flagInstance.isSNSLoginPopup = false;
            }
            else if (_flagInstance.isRevengeBigBossClear)
            {
                _flagInstance.isRevengeBigBossClear = false;
                MonoSingleton<TutorialHandler>.instance.RunTutorial(TutorialNo.RevengeBigboss, "TutorialContentsBigbossClear", true);
                return;
            }

            // Example: with both isDailyRewardPopup and a chanagedRank of 5 set, only the daily
            // popup opens. Its close callback calls CheckWithDirection, which then reaches the
            // rank-up.
            if (_flagInstance.isStartPresentPopup)
            {
                StartPresentPopupDirection();
            }
            else if(_flagInstance.isComebackPopup)
            {
                ComebackPopupDirection();
            }
            else if(_flagInstance.isDailyRewardPopup)
            {
                DailyPopupDirection();
            }
            else if(_flagInstance.isNewUserWelcomePopup)
            {
                NewUserWelcomeDirection();
            }
            else if(_flagInstance.isSNSLoginPopup)
            {
                SNSLoginLeadPopupDirection();
            }
            else if(_flagInstance.chanagedRank > 0)
            {
                RankUpDirection();
            }
            else if(_flagInstance.isActivateMaxLevel)
            {
                MaxLevelDirection();
            }
            else if(_flagInstance.currentLeague > _flagInstance.previousLeague)
            {
                LeagueUpDirection(true);
            }
            else if(_flagInstance.currentLeague < _flagInstance.previousLeague)
            {
                LeagueUpDirection(false);
            }
            else if(_flagInstance.isActivateAchievement)
            {
                AchievementDirection();
            }
            else if (_flagInstance.isActivateQuest)
            {
                QuestDailyDirection();
            }
            else if (_flagInstance.isEventQuest)
            {
                EventQuestDirection();
            }
            else if( _flagInstance.isGuildQuest)
            {
                GuildQuestDirection();
            }
            else if(_flagInstance.isActivateTutorial)
            {
                TutorialDirection();
            }
            else if (_flagInstance.isRecommendEventPopup)
            {
                RecommendEventPopupDirection();
            }
            else if(_flagInstance.isInducePopup)
            {
                InducePopupDirection();
            }
            else if(_flagInstance.tutorialRankFlag != -1)
            {
                int rank = 0;
                TutorialNo tutorialNo = TutorialNo.None;

                // A gap of more than one rank since prevRank makes the loop scan every rank in
                // between and keep the last one that maps to a tutorial. Example: prevRank 4 and
                // flag 7 check ranks 5, 6 and 7. If 5 maps to FirstPvP and 6 to FirstRaid, rank 6
                // and FirstRaid win. A single-step gain skips straight to the direct lookup.
                if (StorageUser.instance.prevRank + 1 != _flagInstance.tutorialRankFlag)
                {
                    // This switch maps only six tutorial kinds. Arena and tower openings are
                    // mapped only in the direct lookup below.
                    for (int i = StorageUser.instance.prevRank + 1; i <= _flagInstance.tutorialRankFlag; i++)
                    {
                        switch (TableUserRank.GetStartTutorial(i))
                        {
                            case GameTutorial.TutorialFirstGuild: rank = i; tutorialNo = TutorialNo.FirstGuild; break;
                            case GameTutorial.TutorialFirstRuins: rank = i; tutorialNo = TutorialNo.RuinsOpen; break;
                            case GameTutorial.TutorialFirstPvP: rank = i; tutorialNo = TutorialNo.FirstPvP; break;
                            case GameTutorial.TutorialFirstAdvent: rank = i; tutorialNo = TutorialNo.AdventOpen; break;
                            case GameTutorial.TutorialFirstRaid: rank = i; tutorialNo = TutorialNo.FirstRaid; break;
                            case GameTutorial.TutorialItemGachaBegin: rank = i; tutorialNo = TutorialNo.ItemGachaBegin; break;
                        }
                    }
                    // Updated before the completion check, so the same ranks are not rescanned on
                    // later calls.
                    StorageUser.instance.prevRank = _flagInstance.tutorialRankFlag;

                    // If the scan found nothing or its tutorial is already done, execution falls
                    // through to the direct lookup on tutorialRankFlag.
                    if(tutorialNo != TutorialNo.None && StorageScenario.instance.IsCompletedTutorial(tutorialNo) == false)
                    {
                        ContentsViewBase._tabView.MenuIconRefresh();

                        // Script name is the enum name of that rank's tutorial. For RuinsOpen and
                        // AdventOpen it is passed through StringFormat with "01" whenever the
                        // current view is not MainUIView.
                        string tuto = TableUserRank.GetStartTutorial(rank).ToString();

                        // FirstGuild runs no tutorial here, but still reaches the flag reset and
                        // return below.
                        if (tutorialNo != TutorialNo.FirstGuild)
                        {
                            if (tutorialNo == TutorialNo.RuinsOpen || tutorialNo == TutorialNo.AdventOpen)
                            {
                                if (ContentsViewBase.currentView.viewNo != ViewNo.MainUIView)
                                {
                                    tuto = Util.Text.StringFormat(tuto, "01");
                                }

                            }

                            MonoSingleton<TutorialHandler>.instance.RunTutorial(tutorialNo, tuto);
                        }

                        // Clearing the flag stops this branch from firing again, and the return
                        // skips the direct lookup.
                        _flagInstance.ChangeRankTutorialInfo(-1);
                        return;
                    }
                }

                // Direct lookup on the flagged rank itself. A rank whose tutorial is None falls to
                // the else at the end and defers to TutorialHandler.
                var unlockContents = TableUserRank.GetStartTutorial(_flagInstance.tutorialRankFlag);
                string temp = unlockContents.ToString();
                switch (unlockContents)
                {
                    case GameTutorial.TutorialFirstGuild: tutorialNo = TutorialNo.FirstGuild; break;
                    case GameTutorial.TutorialFirstRuins: tutorialNo = TutorialNo.RuinsOpen; break;
                    case GameTutorial.TutorialFirstPvP: tutorialNo = TutorialNo.FirstPvP; break;
                    case GameTutorial.TutorialFirstAdvent: tutorialNo = TutorialNo.AdventOpen; break;
                    case GameTutorial.TutorialFirstRaid: tutorialNo = TutorialNo.FirstRaid; break;
                    case GameTutorial.TutorialFirstChArena: tutorialNo = TutorialNo.ArenaOpen; break;
                    case GameTutorial.TutorialFirstChTower: tutorialNo = TutorialNo.TowerOpen; break;
                    case GameTutorial.TutorialItemGachaBegin: tutorialNo = TutorialNo.ItemGachaBegin; break;
                }

                if (unlockContents != GameTutorial.None && StorageScenario.instance.IsCompletedTutorial(tutorialNo) == false)
                {
                    // This path returns without clearing tutorialRankFlag. Later passes come back
                    // here until IsCompletedTutorial reports the tutorial done, then take the else
                    // that calls CheckRunTutorial.
                    if (unlockContents != GameTutorial.TutorialFirstGuild)
                    {
                        if (tutorialNo == TutorialNo.RuinsOpen || tutorialNo == TutorialNo.AdventOpen || tutorialNo == TutorialNo.ArenaOpen || tutorialNo == TutorialNo.TowerOpen)
                        {
                            temp = TableUserRank.GetStartTutorial(_flagInstance.tutorialRankFlag).ToString();

                            if (ContentsViewBase.currentView.viewNo != ViewNo.MainUIView)
                            {
                                temp = Util.Text.StringFormat(temp, "01");
                            }
                        }

                        // ItemGachaBegin runs only while ItemTutorial is incomplete. Otherwise the
                        // choice is left to TutorialHandler's main-view check.
                        if (tutorialNo == TutorialNo.ItemGachaBegin)
                        {
                            if (StorageScenario.instance.IsCompletedTutorial(TutorialNo.ItemTutorial) == false)
                            {
                                MonoSingleton<TutorialHandler>.instance.RunTutorial(tutorialNo, temp);
                            }
                            else
                            {
                                TutorialHandler.instance.CheckRunTutorial(TutorialUINo.MainUIView);
                            }
                        }
                        else
                        {
                            MonoSingleton<TutorialHandler>.instance.RunTutorial(tutorialNo, temp);
                        }
                        return;
                    }
                    else
                    {
                        // Guild unlock clears the flag and lets TutorialHandler decide what to
                        // run.
                        _flagInstance.ChangeRankTutorialInfo(-1);
                        TutorialHandler.instance.CheckRunTutorial(TutorialUINo.MainUIView);
                    }
                }
                else
                {
                    TutorialHandler.instance.CheckRunTutorial(TutorialUINo.MainUIView);
                }
            }
            else
            {
                // Final fallback when nothing is pending.
                TutorialHandler.instance.CheckRunTutorial(TutorialUINo.MainUIView);
            }
        }

        /// <summary>
        /// In the Contents scene after RevengeBigboss completion, the first call shows notice web
        /// views once, guarded by isOpenAdvertisePopup, and then package popups. Later calls go
        /// straight to package popups. Any other scene or an incomplete tutorial runs RunDirection
        /// directly.
        /// </summary>
        void RunDirectionAfterAdvertise()
        {
            if (SceneChanger.curScene == SceneList.Contents && StorageScenario.instance.IsCompletedTutorial(TutorialNo.RevengeBigboss) == true)
            {
                if (!_flagInstance.isOpenAdvertisePopup)
                {
                    _flagInstance.isOpenAdvertisePopup = true;
                    // With the event popup option off, notices are skipped and isOpenPackagePopup
                    // is set before RunDirection. Later calls still reach package popups through
                    // the else branch, but without the whenever-login entries.
                    if (StorageGameOption.instance.isOnOffEventPopup)
                    {
                        if (CreaturesConfig._noticeUrlList.Count > 0)
                        {
                            // Keeps each URL whose same-index active flag is true. This requires
                            // _noticeActiveList to be at least as long as _noticeUrlList.
                            List<string> webList = new List<string>();
                            for (int i = 0; i < CreaturesConfig._noticeUrlList.Count; i++)
                            {
                                if (CreaturesConfig._noticeActiveList[i])
                                {
                                    webList.Add(CreaturesConfig._noticeUrlList[i]);
                                }
                            }
                            // RunDirectionAfterPackage is passed as the continuation, even if
                            // every notice was inactive and webList is empty.
                            MonoSingleton<WebViewPopupList>.instance.OpenOneDayWebViewList("Title_WebviewAdvertise", webList, RunDirectionAfterPackage);
                        }
                        else
                        {
                            RunDirectionAfterPackage();
                        }
                    }
                    else
                    {
                        _flagInstance.isOpenPackagePopup = true;
                        RunDirection();
                    }
                }
                else
                {
                    RunDirectionAfterPackage();
                }
            }
            else
            {
                RunDirection();
            }
        }

        /// <summary>
        /// The 0.1 second delay is scheduled by method name string, so renaming
        /// RunDirectionAfterPackagePopup would break this call without a compile error.
        /// </summary>
        void RunDirectionAfterPackage()
        {
            Invoke("RunDirectionAfterPackagePopup", 0.1f);
        }

        /// <summary>
        /// Collects package URLs and ids into shared lists. Whenever-login main entries are added
        /// only until isOpenPackagePopup is set. Fail entries are added only after a failed battle
        /// whose result was not MoveShop, and include whenever-login ones only while
        /// isFailFirstOpen is true. The web views then run RunDirection when done, or RunDirection
        /// runs at once if the list is empty.
        /// </summary>
        void RunDirectionAfterPackagePopup()
        {
            List<string> webList = new List<string>();
            List<int> packageIdList = new List<int>();
            CheckPackagePopupList(ServiceModule.instance.packagePopupMainOpenList, webList, !_flagInstance.isOpenPackagePopup, packageIdList);
            if (StorageDungeon.instance.isBattleFail && StorageDungeon.instance.dungeonResultState != DungeonResultState.MoveShop)
            {
                CheckPackagePopupList(ServiceModule.instance.packagePopupFailOpenList, webList, StorageUser.instance.isFailFirstOpen, packageIdList);
                // Cleared so the fail offers are considered once per failed battle.
                StorageDungeon.instance.isBattleFail = false;
                if (StorageUser.instance.isFailFirstOpen)
                {
                    StorageUser.instance.isFailFirstOpen = false;
                }
            }

            if (webList.Count >0)
            { 
                MonoSingleton<WebViewPopupList>.instance.OpenNormalWebViewList("Title_PackageProduct", webList,RunDirection, packageIdList);
            }
            else
            {
                RunDirection();
            }
            // Set after the list check, so the first call in a session still passes true for the
            // main list's whenever-login entries.
            if(!_flagInstance.isOpenPackagePopup)
            {
                _flagInstance.isOpenPackagePopup = true;
            }
        }

        /// <summary>
        /// Appends to urlList and packagePopupIdList in place. Entries with firstPeriod 0 show only
        /// when isWheneverLogin is true. Other entries are time-gated: a PlayerPrefs key built from
        /// type prefix, userId and popupId stores the last shown time in seconds.
        /// </summary>
        void CheckPackagePopupList(List<ServiceModule.PackagePopup> packagePopup, List<string> urlList,bool isWheneverLogin,List<int> packagePopupIdList )
        {
            for (int i = 0; i < packagePopup.Count; i++)
            {
                // Without isWheneverLogin, firstPeriod 0 entries are skipped entirely, because the
                // time-gated path below requires a non-zero period.
                if (isWheneverLogin == true)
                {
                    if (packagePopup[i].firstPeriod == 0)
                    {
                        urlList.Add(packagePopup[i].url);
                        packagePopupIdList.Add(packagePopup[i].popupId);
                        continue;
                    }
                }

                if (packagePopup[i].firstPeriod != 0)
                {
                    string popupType = string.Empty;
                    // Only popupType 1 and 3 get a prefix. Any other type uses an empty prefix, so
                    // its key starts with the userId.
                    if (packagePopup[i].popupType == 1)
                    {
                        popupType = "MainPackagePopup_";
                    }
                    else if (packagePopup[i].popupType == 3)
                    {
                        popupType = "FailPackagePopup_";
                    }

                    string popupCheckTimeKey = Util.Text.StringFormat(popupType, StorageUser.instance.userId.ToString(), "_", packagePopup[i].popupId.ToString());
                    // Returns -1 when no time has been stored under this key, meaning the popup
                    // has never been shown.
                    int popupClosedTime = PlayerPrefs.GetInt(popupCheckTimeKey, -1);
                    if (popupClosedTime == -1)
                    {
                        string key = Util.Text.StringFormat(popupType, StorageUser.instance.userId.ToString(), "_", packagePopup[i].popupId.ToString());
                        // The first sighting records the current time and shows the popup
                        // immediately.
                        PlayerPrefs.SetInt(key, Util.TimeChange.GetDateTimeNowSecond());

                        urlList.Add(packagePopup[i].url);
                        packagePopupIdList.Add(packagePopup[i].popupId);
                    }
                    else
                    {
                        int currentTime = Util.TimeChange.GetDateTimeNowSecond();
                        // Shows again only when strictly more than firstPeriod seconds have
                        // passed. Example: period 3600, stored 1000, now 5000 gives 4000 > 3600,
                        // so it shows and stores 5000. At now 4000, 3000 is not enough, so it is
                        // skipped.
                        if (packagePopup[i].firstPeriod < currentTime - popupClosedTime)
                        {
                            string key = Util.Text.StringFormat(popupType, StorageUser.instance.userId.ToString(), "_", packagePopup[i].popupId.ToString());
                            PlayerPrefs.SetInt(key, Util.TimeChange.GetDateTimeNowSecond());

                            urlList.Add(packagePopup[i].url);
                            packagePopupIdList.Add(packagePopup[i].popupId);
                        }
                    }
                    // Writes PlayerPrefs to disk after each time-gated entry, so the recorded
                    // times survive a crash or quit.
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// Returns true only when a dialogue actually opened. That requires no dialog shown before,
        /// a Dungeon-to-Contents transition, a dungeon number above 0, isOpenPostDungeonDialog set,
        /// and a table entry other than "none". The callbacks go to DialogPopup.LoadDialog.
        /// </summary>
        private bool PostDungeonDialogue(params EventDelegate.Callback[] completeFuncs)
        {
            if (_isShowDialog)
            { 
                return false;
            }

            if (SceneChanger.preScene != SceneList.Dungeon ||
                SceneChanger.nextScene != SceneList.Contents)
            {
                return false;
            }

            if (StorageDungeon.instance.currentDungeonNo <= 0)
            {
                return false;
            }

            if (StorageDungeon.instance.isOpenPostDungeonDialog)
            {
                string file = TableDungeon.GetPostDungeonDialogue(StorageDungeon.instance.currentDungeonNo);

                // The table value "none" marks a dungeon with no post-dungeon dialogue.
                if (file.Equals("none"))
                {
                    return false;
                }

                MonoSingleton<DialogPopup>.instance.LoadDialog(file, completeFuncs);
                MonoSingleton<DialogPopup>.instance.OpenDialogBox(false);
                _isShowDialog = true;

                return true;
            }

            return false;
        }

        /// <summary>
        /// With reward data, opens the portrait popup showing the days left. Example: targetDay 7
        /// and startItemDays 3 pass 4 to the localized text. A reward value of 8 uses a table
        /// portrait, and other values use an item-type sprite slot. Without data, a plain system
        /// popup is shown. Both close into CheckWithDirection, and the flag is cleared on both
        /// paths.
        /// </summary>
        void StartPresentPopupDirection()
        {
            if (StorageUser.instance.startItemReward != null)
            {
                int targetDay = TableRetentionItem.GetRetentionDay(TableInitData.GetStartUserRewardNo(1));
                string daySub = Util.Localize.GetLocalizeText("Cont_StartRewardBox02", targetDay - StorageUser.instance.startItemDays);
                PortraitPopup portraitPopup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitSmallPopup);
                portraitPopup.OpenPopup();
                portraitPopup.SetPopupLabel("Title_StartRewardBox", "Cont_StartRewardBox01", daySub);
                portraitPopup.SetCloseAfterFunc(MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection);
                if (StorageUser.instance.startItemReward.value == 8)
                {
                    portraitPopup.SetPortraitFromTable(StorageUser.instance.startItemReward.value);
                }
                else
                {
                    string typeName = Util.GameContents.GetItemTypeSpriteName((ItemType)StorageUser.instance.startItemReward.type);
                    portraitPopup.SetSlotFromSprite(typeName, StorageUser.instance.startItemReward.value);
                }
                portraitPopup.RefreshPortrait(1);
            }
            else
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_StartRewardBox", "Cont_StartRewardBox01");
                GlobalSystemPopup.SetCloseAfterFunc(MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection);
            }

            _flagInstance.isStartPresentPopup = false;
        }

        /// <summary>
        /// Same pattern as the start present popup, using comeback reward data, comeback days and
        /// retention text keys.
        /// </summary>
        void ComebackPopupDirection()
        {
            if (StorageUser.instance.comebackItemRward != null)
            {
                int targetDay = TableRetentionItem.GetRetentionDay(TableInitData.GetComeBackRewardNo(1));
                string daySub = Util.Localize.GetLocalizeText("Cont_RetentionBox02", targetDay - StorageUser.instance.comebackItemDays);
                PortraitPopup portraitPopup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitSmallPopup);
                portraitPopup.OpenPopup();
                portraitPopup.SetPopupLabel("Title_RetentionBox", "Cont_RetentionBox01", daySub);
                portraitPopup.SetCloseAfterFunc(MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection);
                if (StorageUser.instance.comebackItemRward.value == 8)
                {
                    portraitPopup.SetPortraitFromTable(StorageUser.instance.comebackItemRward.value);
                }
                else
                {
                    string typeName = Util.GameContents.GetItemTypeSpriteName((ItemType)StorageUser.instance.comebackItemRward.type);
                    portraitPopup.SetSlotFromSprite(typeName, StorageUser.instance.comebackItemRward.value);
                }
                portraitPopup.RefreshPortrait(1);
            }
            else
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_RetentionBox", "Cont_RetentionBox01");
                GlobalSystemPopup.SetCloseAfterFunc(MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection);
            }

            _flagInstance.isComebackPopup = false;
        }

        /// <summary>
        /// If the popup cannot be found, it returns without clearing the flag. The next
        /// RunDirection stops here again, which holds back lower-priority items.
        /// </summary>
        void DailyPopupDirection()
        {
            DailyRewardPopup dailyPopup = (DailyRewardPopup)PopupBase.GetPopup(PopupUINo.DailyRewardPopup);
            if (dailyPopup == null)
            {
                return;
            }
            dailyPopup.OpenPopup();
            dailyPopup.SetCloseAfterFunc(MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection);
            _flagInstance.isDailyRewardPopup = false;
        }

        void NewUserWelcomeDirection()
        {
            NewUserDailyRewardPopup newUserDailyRewardPopup = (NewUserDailyRewardPopup)PopupBase.GetPopup(PopupUINo.NewUserDailyRewardpopup);
            if (newUserDailyRewardPopup == null)
            {
                return;
            }
            newUserDailyRewardPopup.OpenPopup();
            // On the first login of the day, closing goes through TutorialReStart so a tutorial
            // may run before the chain resumes.
            if (StorageUser.instance.isTodayFirstLogin)
            {
                newUserDailyRewardPopup.SetCloseAfterFunc(TutorialReStart);
            }
            else
            {
                newUserDailyRewardPopup.SetCloseAfterFunc(MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection);
            }
            
        }

        /// <summary>
        /// Gives TutorialHandler the first chance, and resumes the chain only when CheckRunTutorial
        /// returns false.
        /// </summary>
        public void TutorialReStart()
        {
            if (!MonoSingleton<TutorialHandler>.instance.CheckRunTutorial(TutorialUINo.MainUIView))
            {
                MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
            }

        }

        /// <summary>
        /// A non-guest account clears the flag and moves straight to the next item. On iOS, a plain
        /// popup is shown with no close callback. Otherwise the prompt shows only on weekdays
        /// listed in the table, where .NET DayOfWeek runs 0 for Sunday to 6 for Saturday, so a list
        /// of 0 and 3 shows it on Sunday and Wednesday.
        /// </summary>
        void SNSLoginLeadPopupDirection()
        {
            if (AccountInfo.instance.snsType != creatures.Request.SnsType.GUEST)
            {
                _flagInstance.isSNSLoginPopup = false;
                CheckWithDirection();
                return;
            }

            if (CreaturesConfig.MarketPlatform == MarketPlatform.IOS)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_GuestLoginPlay", "Cont_GuestLoginPlay");

                _flagInstance.isSNSLoginPopup = false;

                return;
            }

            bool isDone = false;
            List<int> activateWeekList = TableInitData.GetConnectSNSPopupActivateList(1);
            for (int i = 0; i < activateWeekList.Count; i++)
            {
                if ((int)System.DateTime.Now.DayOfWeek == activateWeekList[i])
                {
                    isDone = true;
                }
            }

            if (!isDone)
            { 
                _flagInstance.isSNSLoginPopup = false;
                return;
            }

            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_GuestLoginPlay", "Cont_GuestLoginPlay",true);
            // Confirming starts account linking with SnsType.FACEBOOK.
            GlobalSystemPopup.SetConfirmationFunc(SNSLoginLeadPopupOpen);
            _flagInstance.isSNSLoginPopup = false;
        }

        void SNSLoginLeadPopupOpen()
        {
            AccountManager.AccountConnect(creatures.Request.SnsType.FACEBOOK);
        }

        /// <summary>
        /// Refreshes menu icons when the new rank unlocks content, and queues the recommend-event
        /// popup when the current rank equals the table's recommend rank. It then plays the
        /// animation and clears only chanagedRank, leaving tutorialRankFlag for the tutorial
        /// branch.
        /// </summary>
        public void RankUpDirection()
        {
            if (TableUserRank.GetUnlockContents(_flagInstance.chanagedRank) != GameContents.None)
            {
                ContentsViewBase._tabView.MenuIconRefresh();
            }

            if (TableInitData.GetOpenRecommandUserRank(1) == StorageUser.instance.rank)
            {
                _flagInstance.isRecommendEventPopup = true;
            }

            base.StartCoroutine(UIDirectionHandler.RankUpDirection(_transform, _flagInstance.chanagedRank));
            _flagInstance.ChageRankDirectionInfo(-1);
        }

        public void LeagueUpDirection(bool isUp)
        {
            // With a popup open or outside Contents, nothing changes, so a later pass retries the
            // same league change.
            if (SceneChanger.curScene == SceneList.Contents && !PopupBase.isOpenPopup)
            {
                base.StartCoroutine(UIDirectionHandler.LeagueUpDirection(_transform, _flagInstance.previousLeague, _flagInstance.currentLeague, isUp));
                _flagInstance.ResetLeagueDirectionFlag();
            }
        }

        public void AchievementDirection()
        {
            // Plays only with no popup open and _isNotCheckAchievementDirection true. The entry is
            // removed right after its coroutine starts.
            if (!PopupBase.isOpenPopup && PopupBase._isNotCheckAchievementDirection)
            {
                int achievementNo = _flagInstance.GetCurrentActivationAchievement();
                if (achievementNo > 0)
                {
                    base.StartCoroutine(UIDirectionHandler.AchievementDirection(_transform, achievementNo));
                    _flagInstance.RemoveAchievement();
                }
                
            } 
        }

        /// <summary>
        /// After opening the notice, it calls CheckWithDirection at once, so the next pending item
        /// is processed without waiting for this popup to close.
        /// </summary>
        public void QuestDailyDirection()
        {
            int questNo = _flagInstance.GetCurrentActivationQuest();
            if (questNo > 0)
            {
                InstancePopup.OpenAndSetPopup(TableDailyQuest.GetDescription(questNo));
                _flagInstance.RemoveQuest();
                CheckWithDirection();
            }
        }

        public void EventQuestDirection()
        {
            int eventQuestNo = _flagInstance.GetCurrentEventQuest();
            if (eventQuestNo > 0)
            {
                InstancePopup.OpenAndSetPopup(TableEventQuest.GetDescription(eventQuestNo));
                _flagInstance.RemoveEventQuest();
                CheckWithDirection();
            }
        }

        public void GuildQuestDirection( )
        {
            int guildQuestNo = _flagInstance.GetCurrentGuildQuest();
            if (guildQuestNo > 0)
            {
                InstancePopup.OpenAndSetPopup(TableGuildQuest.GetDescription(guildQuestNo));
                _flagInstance.RemoveGuildQuest();
                CheckWithDirection();
            }
        }

        void CheckDirection()
        {
            CheckWithDirection();
        }

        /// <summary>
        /// Waits while any popup is open. Tutorial number 16 also sets isRevengeBigBossClear, which
        /// RunDirection later turns into the boss-clear tutorial.
        /// </summary>
        public void TutorialDirection()
        {
            if (!PopupBase.isOpenPopup)
            {
                int tutorialNo = _flagInstance.GetCurrentActivationTutorial();
                if (tutorialNo > 0)
                {
                    if (tutorialNo == 16)
                    {
                        _flagInstance.isRevengeBigBossClear = true;
                    }
                    base.StartCoroutine(UIDirectionHandler.TutoriaRewardDirection(_transform, tutorialNo));
                    _flagInstance.RemoveTutorial();
                }
            }
        }

        /// <summary>
        /// Unlike the achievement and tutorial directions, it has no open-popup check. After
        /// starting the animation it dequeues the creature and increments mailCount.
        /// </summary>
        public void MaxLevelDirection()
        {
            int creatureNo = _flagInstance.GetCurrentActivationMaxLevelCreature();
            if (creatureNo > 0)
            {
                base.StartCoroutine(UIDirectionHandler.MaxLevelRewardDirection(_transform, creatureNo));
                _flagInstance.RemoveMaxLevelCreature();
                StorageUser.instance.mailCount++;
            }
        }

        /// <summary>
        /// Waits while any popup or web view is open. The flag is cleared before opening, so the
        /// popup appears once per setting.
        /// </summary>
        void InducePopupDirection()
        {
            if (!PopupBase.isOpenPopup && !MonoSingleton<WebViewPopupList>.instance.isOpenWebView)
            {
                _flagInstance.isInducePopup = false;
                InducePopupCheck.instance.OpenPopup();
            }
        }

        /// <summary>
        /// Flag is set by RankUpDirection. It is cleared only when the popup actually opens, so
        /// while another popup is open it stays pending.
        /// </summary>
        void RecommendEventPopupDirection()
        {
            if (!PopupBase.isOpenPopup)
            {
                _flagInstance.isRecommendEventPopup = false;
                RecommendEventPopup popup = (RecommendEventPopup)PopupBase.GetPopup(PopupUINo.RecommendEventPopup);
                popup.OpenPopup(false);
            }
        }

    }
}

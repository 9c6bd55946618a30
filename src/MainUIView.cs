/*
 * Drives the main lobby screen: it binds NGUI buttons, labels and sprites found by part id or
 * child key, hooks each button to a handler that opens a view or popup or sends a game-server
 * request, and keeps the screen in step with the StorageUser, StorageDungeon and StorageGameOption
 * singletons. OnInitialize must run before anything else, because every refresh and handler reads
 * the widget fields it fills. OpenView then refreshes the user header and every new badge, starts
 * the scrolling notice, and, when StorageDungeon still holds a last view number, sends the player
 * back to the screen a battle was started from. Server round trips go out through Send or
 * SendGameServer with a callback that opens the matching popup once the reply arrives. Some badge
 * state is kept in PlayerPrefs under keys built from the user id.
 */
using GameDefine;
using UnityEngine;
using creatures;
using System;
using Global;
using AccountManagement;
using Global.EventOrObstacle;
using System.Collections;
using System.Collections.Generic;
namespace Creatures
{
    /// <summary>
    /// Main lobby view on ContentsViewBase. Its widget fields are filled once in OnInitialize and
    /// then shared by every Open handler and Refresh method, so calling any of those before
    /// initialization would reach fields that are still null.
    /// </summary>
    public class MainUIView : ContentsViewBase
    {
        //Top UI
        private UISprite _leaderPortrait;
        /// <summary>
        /// Shows the rank number followed by " RANK", written in RefreshUserInfo.
        /// </summary>
        private UILabel _rankLabel;
        private UILabel _nickNameLabel;
        /// <summary>
        /// The exp bar: a UISprite whose width RefreshUserInfo scales against _expProgressMaxSize.
        /// It can also be hidden when exp is zero or below.
        /// </summary>
        private UISprite _userExpLabel;
        /// <summary>
        /// Taken from the same UserExp part as the bar sprite. A tap shows current exp over
        /// next-rank exp in a tooltip.
        /// </summary>
        private UIButton _userExpButton;
        private UIButton _vipLevelButton;
        /// <summary>
        /// First UILabel child of the VIP button. It shows "VIP " followed by the VIP level.
        /// </summary>
        private UILabel _vipLevelLabel;

        /// <summary>
        /// League icon. Its sprite name comes from TableLeague for the user's league table number.
        /// </summary>
        private UISprite _pvpIcon;
        private UIButton _questionButton;
        /// <summary>
        /// The guild flag button and _guildIcon are both read from the GuildFlagIcon part, and
        /// RefreshUserInfo always gives them the same sprite name.
        /// </summary>
        private UIButton _btnGuildFlag;
        private UISprite _guildIcon;
        /// <summary>
        /// Visible only while a monthly item is running (see RefreshDailyGemButton). Tapping it
        /// shows the days-left tooltip.
        /// </summary>
        private UIButton _btnDailyGemInfo;

        //Event Sidebar
        private UIButton _btnSpecialMixExpose;
        /// <summary>
        /// Each _newIcon field is the badge child stored under NewIcon.NewIcon on its button.
        /// Initialization switches it off, and the Refresh methods switch it back on when their
        /// conditions hold.
        /// </summary>
        private GameObject _newIconSpecialMixExpose;

        private UIButton _btnEventExpose;
        private GameObject _newIconEventExpose;

        private UIButton _btnSpecialExpose;
        private GameObject _newIconSpecialExpose;
        /// <summary>
        /// Root of the special box panel, shown by OpenSpecialBox. Its child under key 1 holds the
        /// buttons and carries the UIGrid.
        /// </summary>
        private GameObject _specialBoxParent;
        /// <summary>
        /// Grid that lays out the special box buttons. It is re-enabled at the end of
        /// RefreshSpecialBox, after buttons have been shown or hidden.
        /// </summary>
        private UIGrid _gridSpecialBox;
        private UIButton _btnDailyReward;
        private GameObject _newIconDailyReward;
        private UIButton _btnNewUser7dayReward;
        private GameObject _newIconNewUser7dayReward;
        private UIButton _btnPlayTimeReward;
        private GameObject _newIconPlayTime;
        private UIButton _btnRoulette;
        private GameObject _newIconRoulette;
        private UIButton _btnDailyGem;
        private GameObject _newIconDailyGem;
        private UIButton _btnFirstPurchaseEvent;
        private GameObject _newIconFirstPurchaseEvent;
        private UIButton _btnAdventurePackage;
        private GameObject _newIconAdventurePackage;
        private UIButton _btnRankUpPackage;
        private GameObject _newIconRankUpPackage;
        private UIButton _btnLuckySlotMachine;
        private GameObject _newIconLuckySlot;
        /// <summary>
        /// Both charging buttons in the special box, and their twins in the left group, are hidden
        /// at init and get no click handler in this class.
        /// </summary>
        private UIButton _btn30wonCharging;
        private GameObject _newIcon30wonCharging;
        private UIButton _btnRandomCharging;
        private GameObject _newIconRandomCharging;

        //Game Sidebar
        private UIButton _btnMenuBox;
        private GameObject _newIconMenu;
        /// <summary>
        /// Menu box root, shown by OpenMenuBox. Its child under key 1 holds the menu buttons.
        /// </summary>
        private GameObject _menuBoxParent;

        private UIButton _btnNotice;
        private GameObject _newIconNotice;
        private UIButton _btnAchievement;
        private GameObject _newIconAchieve;
        private UIButton _btnMail;
        private GameObject _newIconMail;
        private UIButton _btnCreatureBook;
        private GameObject _newIconCreatureBook;
        private UIButton _btnFriends;
        private GameObject _newIconFriend;
        private UIButton _snsButton;
        private GameObject _newIconSNS;

        private UIButton _btnRecommendPopup;
        private GameObject _newIconRecommend;
        private UIButton _btnRankingPopup;
        private GameObject _newIconRanking;
        private UIButton _btnVipPopup;
        private GameObject _newVipIcon;
        private UIButton _btnSpecialMix;
        private GameObject _newIconSpecialMix;
        private UIButton _optionButton;

        /// <summary>
        /// Each value is the key used in UI.GetUIChildList of the special cell parent, counting
        /// from 0 (BtnDailyReward) to 10 (BtnOptionCharging). Reordering or inserting members
        /// changes which child each field binds to.
        /// </summary>
        private enum SpecailBoxParts
        {
            BtnDailyReward,
            BtnNewUser7DayReward,
            BtnPlayTimeReward,
            BtnRoulette,
            BtnDailyGemReward,
            BtnFirstPurchaseEvent,
            BtnAdventurePackage,
            BtnRankupPackage,
            BtnLuckySlotMachine,
            Btn30wonCharging,
            BtnOptionCharging,
        }

        /// <summary>
        /// Keys into the menu cell parent's child list, from BtnNotice at 0 to BtnOption at 10.
        /// Declaration order decides which child each menu field gets.
        /// </summary>
        private enum MenuBoxParts
        {
            BtnNotice,
            BtnAchievement,
            BtnMail,
            BtnCreatureBook,
            BtnFriends,
            BtnSNS,
            BtnRecommend,
            BtnRanking,
            BtnVIP,
            BtnSpecialMix,
            BtnOption,
        }

        /// <summary>
        /// Part ids passed to GetPart, set explicitly in blocks: 1 to 9 for the header, 11 to 16
        /// for the sidebar buttons and the two boxes, 21 for the left group, and 31 to 34 for the
        /// mode buttons.
        /// </summary>
        private enum Parts
        {
            Portrait = 1,               //<UISprite>
            GuildFlagIcon,              //<UIButton>
            PVPIcon,                    //<UISprite>
            NickName,                   //<UILabel>
            Rank,                       //<UILabel>
            UserExp,                    //<UISprite>
            VipButton,                  //<UIButton>
            QuestionButton,             //<UIButton>
            BtnDailyGemInfo,            //<UIButton>
            BtnMenu = 11,               //<UIButton>
            BtnEvent,                   //<UIButton>
            BtnSpecial,                 //<UIButton>
            BtnSpecialMix,              //<UIButton>
            MenuBox,                    //<GameObject>
            SpecialBox,                 //<GameObject>

            LeftBtns = 21,              //<GameObject>

            StoryDungeonButton = 31,
            ChallengeModeButton,
            EventDungeonModeButton,
            RaidOpenButton,
        };

        /// <summary>
        /// Keys into the left group's child list. Unlike the two box enums these start at 1, so
        /// BtnHotTime is 1 and BtnOptionCharge is 6.
        /// </summary>
        private enum LeftBtnParts
        {
            BtnHotTime = 1,
            BtnDailyGem,
            BtnAdventure,
            BtnRankUp,
            Btn30WonCharge,
            BtnOptionCharge,
        }

        /// <summary>
        /// The single key, 99, under which each button's badge child is looked up.
        /// </summary>
        private enum NewIcon
        {
            NewIcon = 99,
        }

        /// <summary>
        /// Grid of the left button group. RefreshLeftButton re-enables it after changing which
        /// buttons are visible.
        /// </summary>
        private UIGrid _leftGroupGrid;
        private UIButton _btnHotTimeExpose;
        private GameObject _newIconHotTimeExpose;
        private UIButton _btnDailyGemExpose;
        private GameObject _newIconDailyGemExpose;
        private UIButton _btnAdventurePackageExpose;
        private GameObject _newiconAdventurePackageExpose;
        private UIButton _btnRankUpPackageExpose;
        private GameObject _newIconRankUpPackageExpose;
        private UIButton _btn30wonChargingExpose;
        private GameObject _newIcon30wonChargingExpose;
        private UIButton _btnRandomChargingExpose;
        private GameObject _newIconRandomChargingExpose;
        private UIButton _storyDungeonButton;
        private GameObject _newStoryDungeonIcon;
        private UIButton _ChallengeModeButton;
        private GameObject _newChallengeModeIcon;
        private UIButton _EventDungeonModeButton;
        private GameObject _newEventModeIcon;
        private UIButton _btnRaidOpen;

        /// <summary>
        /// Child under key 123 of the story button. It is hidden at init, shown by ShowStoryArrow,
        /// and hidden again on the next story button tap.
        /// </summary>
        private GameObject _storyDungeonArrow;
        private GameObject _12plusIcon;
        private UIButton _smsPurchaseButton;

        private UIButton _attendaceEventButton;
        /// <summary>
        /// Receives the downloaded attendance banner. GetAttendanceEvent and the coroutine treat a
        /// non-null mainTexture as "banner loaded".
        /// </summary>
        public UITexture _attendanceEventBanner;
        private GameObject _newAttendaceEventIcon;

        /// <summary>
        /// Full width of the exp bar, read from the sprite in OnInitialize before any refresh
        /// narrows it. RefreshUserInfo scales every width from this value.
        /// </summary>
        private int _expProgressMaxSize;
        /// <summary>
        /// Last rank-up package entry seen by RefreshAttainmentPackageIcon. It is overwritten on
        /// each refresh that finds rank-up data.
        /// </summary>
        private Response.AchievePackage _packageData;
        /// <summary>
        /// Chooses which package list the attainment popup shows. OpenAdventurePackagePopup and
        /// OpenRankUpPackagePopup set it before opening, and ResponseAttainmentPackageData reads it
        /// to pick the list and the to-buy flag to clear. Starts as RankUpType.
        /// </summary>
        private AttainmentPackagePopup.AttainmentPopupType _attainmentPopupType = AttainmentPackagePopup.AttainmentPopupType.RankUpType;
        private int moveNoticeTestCode;

        /// <summary>
        /// Binds the menu button and the eleven menu box entries, gives each entry its handler and
        /// hides its badge; the Option entry has no badge lookup. Some entries bind OpenView of a
        /// view instance that GetView returns at this moment, not a lookup made at click time.
        /// </summary>
        private void InitMenuBox()
        {
            _btnMenuBox = GetPart<UIButton>(Parts.BtnMenu);
            EventDelegate.Add(_btnMenuBox.onClick, new EventDelegate.Callback(OpenMenuBox));
            _newIconMenu = UI.GetUIChildList<GameObject>(_btnMenuBox.gameObject)[(int)NewIcon.NewIcon];

            _menuBoxParent = GetPart<GameObject>(Parts.MenuBox);
            // MenuBoxParts values index this child's list, not the box root's.
            GameObject menuCellParent = UI.GetUIChildList<GameObject>(_menuBoxParent)[1];
            _btnNotice = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnNotice];
            EventDelegate.Add(_btnNotice.onClick, new EventDelegate.Callback(OpenGameEvent));
            // When the event popup option is off, the notice entry is disabled rather than hidden.
            _btnNotice.isEnabled = GSingleton<StorageGameOption>.instance.isOnOffEventPopup;
            _newIconNotice = UI.GetUIChildList<GameObject>(_btnNotice.gameObject)[(int)NewIcon.NewIcon];
            _newIconNotice.SetActive(false);

            _btnAchievement = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnAchievement];
            EventDelegate.Add(_btnAchievement.onClick, new EventDelegate.Callback(ContentsViewBase.GetView<QuestListViewer>(ViewNo.QuestView).OpenView));
            _newIconAchieve = UI.GetUIChildList<GameObject>(_btnAchievement.gameObject)[(int)NewIcon.NewIcon];
            _newIconAchieve.SetActive(false);

            _btnMail = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnMail];
            EventDelegate.Add(_btnMail.onClick, new EventDelegate.Callback(ContentsViewBase.GetView<MailListViewer>(ViewNo.Mail).OpenView));
            _newIconMail = UI.GetUIChildList<GameObject>(_btnMail.gameObject)[(int)NewIcon.NewIcon];
            _newIconMail.SetActive(false);

            _btnCreatureBook = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnCreatureBook];
            EventDelegate.Add(_btnCreatureBook.onClick, new EventDelegate.Callback(ContentsViewBase.GetView<CreatureBookView>(ViewNo.CreatureBook).OpenView));
            _newIconCreatureBook = UI.GetUIChildList<GameObject>(_btnCreatureBook.gameObject)[(int)NewIcon.NewIcon];
            _newIconCreatureBook.SetActive(false);

            _btnFriends = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnFriends];
            EventDelegate.Add(_btnFriends.onClick, new EventDelegate.Callback(ContentsViewBase.GetView<FriendsListViewer>(ViewNo.FriendsListView).OpenView));
            _newIconFriend = UI.GetUIChildList<GameObject>(_btnFriends.gameObject)[(int)NewIcon.NewIcon];
            _newIconFriend.SetActive(false);

            _snsButton = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnSNS];
            EventDelegate.Add(_snsButton.onClick, new EventDelegate.Callback(OpenSnsView));
            _newIconSNS = UI.GetUIChildList<GameObject>(_snsButton.gameObject)[(int)NewIcon.NewIcon];
            _newIconSNS.SetActive(false);
            // Hidden entirely when SNS invites are off. OpenSnsView and RefreshSnsIcon check the
            // same option.
            _snsButton.gameObject.SetActive(GSingleton<StorageGameOption>.instance.isOnOffSNSInvite);

            _btnRecommendPopup = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnRecommend];
            EventDelegate.Add(_btnRecommendPopup.onClick, new EventDelegate.Callback(OpenRecommendPopupButton));
            _newIconRecommend = UI.GetUIChildList<GameObject>(_btnRecommendPopup.gameObject)[(int)NewIcon.NewIcon];
            _newIconRecommend.SetActive(false);

            _btnRankingPopup = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnRanking];
            EventDelegate.Add(_btnRankingPopup.onClick, new EventDelegate.Callback(OpenRankingPopup));
            _newIconRanking = UI.GetUIChildList<GameObject>(_btnRankingPopup.gameObject)[(int)NewIcon.NewIcon];
            _newIconRanking.SetActive(false);

            _btnVipPopup = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnVIP];
            EventDelegate.Add(_btnVipPopup.onClick, new EventDelegate.Callback(OpenVipButton));
            _newVipIcon = UI.GetUIChildList<GameObject>(_btnVipPopup.gameObject)[(int)NewIcon.NewIcon];
            _newVipIcon.SetActive(false);

            _btnSpecialMix = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnSpecialMix];
            EventDelegate.Add(_btnSpecialMix.onClick, new EventDelegate.Callback(OpenSpecialMixPopup));
            _newIconSpecialMix = UI.GetUIChildList<GameObject>(_btnSpecialMix.gameObject)[(int)NewIcon.NewIcon];
            _newIconSpecialMix.SetActive(false);

            _optionButton = UI.GetUIChildList<UIButton>(menuCellParent)[(int)MenuBoxParts.BtnOption];
            EventDelegate.Add(_optionButton.onClick, new EventDelegate.Callback(ContentsViewBase.GetView<OptionSettingView>(ViewNo.OptionSettingView).OpenView));
        }

        /// <summary>
        /// Shows the menu box by activating its root. Does nothing while the field is still null,
        /// that is, before InitMenuBox has run.
        /// </summary>
        private void OpenMenuBox()
        {
            if (_menuBoxParent != null)
            {
                _menuBoxParent.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the special box by activating its root. It is public, so code outside this view
        /// can open the box too; nothing happens while the root is unset.
        /// </summary>
        public void OpenSpecialBox()
        {
            if (_specialBoxParent != null)
            {
                _specialBoxParent.SetActive(true);
            }
        }
        /// <summary>
        /// Binds the special box: the sidebar button that opens it, the panel root, its grid, and
        /// eleven entry buttons with their badges. Nine entries get click handlers; the two
        /// charging entries are hidden and get none.
        /// </summary>
        private void InitSpecialBox()
        {
            _btnSpecialExpose = GetPart<UIButton>(Parts.BtnSpecial);
            EventDelegate.Add(_btnSpecialExpose.onClick, new EventDelegate.Callback(OpenSpecialBox));
            _newIconSpecialExpose = UI.GetUIChildList<GameObject>(_btnSpecialExpose.gameObject)[(int)NewIcon.NewIcon];

            _specialBoxParent = GetPart<GameObject>(Parts.SpecialBox);
            // The cell parent both supplies the buttons, keyed by SpecailBoxParts, and carries the
            // grid that arranges them.
            GameObject specialCellParent = UI.GetUIChildList<GameObject>(_specialBoxParent)[1];
            _gridSpecialBox = specialCellParent.GetComponent<UIGrid>();

            _btnDailyReward = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnDailyReward];
            EventDelegate.Add(_btnDailyReward.onClick, new EventDelegate.Callback(OpenDayReward));
            _newIconDailyReward = UI.GetUIChildList<GameObject>(_btnDailyReward.gameObject)[(int)NewIcon.NewIcon];
            _newIconDailyReward.SetActive(false);

            _btnNewUser7dayReward = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnNewUser7DayReward];
            EventDelegate.Add(_btnNewUser7dayReward.onClick, new EventDelegate.Callback(OpenNewUser7dayReward));
            _newIconNewUser7dayReward = UI.GetUIChildList<GameObject>(_btnNewUser7dayReward.gameObject)[(int)NewIcon.NewIcon];
            _newIconNewUser7dayReward.SetActive(false);

            _btnPlayTimeReward = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnPlayTimeReward];
            // The play-time entry first asks the server for the current play time. The popup opens
            // later, in ResponseGetPlayTime.
            EventDelegate.Add(_btnPlayTimeReward.onClick, new EventDelegate.Callback(RequestGetPlayTime));
            _newIconPlayTime = UI.GetUIChildList<GameObject>(_btnPlayTimeReward.gameObject)[(int)NewIcon.NewIcon];
            _newIconPlayTime.SetActive(false);

            _btnRoulette = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnRoulette];
            EventDelegate.Add(_btnRoulette.onClick, new EventDelegate.Callback(OpenRoulettePopup));
            _newIconRoulette = UI.GetUIChildList<GameObject>(_btnRoulette.gameObject)[(int)NewIcon.NewIcon];
            _newIconRoulette.SetActive(false);

            _btnDailyGem = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnDailyGemReward];
            // Uses the same handler as the left group's daily gem button, so both open the ruby
            // box popup.
            EventDelegate.Add(_btnDailyGem.onClick, new EventDelegate.Callback(OpenRubyBoxPopup));
            _newIconDailyGem = UI.GetUIChildList<GameObject>(_btnDailyGem.gameObject)[(int)NewIcon.NewIcon];
            _newIconDailyGem.SetActive(false);

            _btnFirstPurchaseEvent = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnFirstPurchaseEvent];
            EventDelegate.Add(_btnFirstPurchaseEvent.onClick, new EventDelegate.Callback(FirstPurchaseEventPopup));
            _newIconFirstPurchaseEvent = UI.GetUIChildList<GameObject>(_btnFirstPurchaseEvent.gameObject)[(int)NewIcon.NewIcon];
            _newIconFirstPurchaseEvent.SetActive(false);

            _btnAdventurePackage = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnAdventurePackage];
            EventDelegate.Add(_btnAdventurePackage.onClick, new EventDelegate.Callback(OpenAdventurePackagePopup));
            _newIconAdventurePackage = UI.GetUIChildList<GameObject>(_btnAdventurePackage.gameObject)[(int)NewIcon.NewIcon];
            _newIconAdventurePackage.SetActive(false);

            _btnRankUpPackage = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnRankupPackage];
            EventDelegate.Add(_btnRankUpPackage.onClick, new EventDelegate.Callback(OpenRankUpPackagePopup));
            _newIconRankUpPackage = UI.GetUIChildList<GameObject>(_btnRankUpPackage.gameObject)[(int)NewIcon.NewIcon];
            _newIconRankUpPackage.SetActive(false);

            _btnLuckySlotMachine = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnLuckySlotMachine];
            EventDelegate.Add(_btnLuckySlotMachine.onClick, new EventDelegate.Callback(OpenLuckyRubyPopup));
            _newIconLuckySlot = UI.GetUIChildList<GameObject>(_btnLuckySlotMachine.gameObject)[(int)NewIcon.NewIcon];
            _newIconLuckySlot.SetActive(false);

            _btn30wonCharging = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.Btn30wonCharging];
            // Hidden at bind time and never given a click handler here. The badge is still looked
            // up so refresh code has a valid reference.
            _btn30wonCharging.gameObject.SetActive(false);
            _newIcon30wonCharging = UI.GetUIChildList<GameObject>(_btn30wonCharging.gameObject)[(int)NewIcon.NewIcon];
            _newIcon30wonCharging.SetActive(false);

            _btnRandomCharging = UI.GetUIChildList<UIButton>(specialCellParent)[(int)SpecailBoxParts.BtnOptionCharging];
            _btnRandomCharging.gameObject.SetActive(false);
            _newIconRandomCharging = UI.GetUIChildList<GameObject>(_btnRandomCharging.gameObject)[(int)NewIcon.NewIcon];
            _newIconRandomCharging.SetActive(false);
        }

        /// <summary>
        /// Binds the left button group and its grid: hot time, daily gem, adventure and rank-up
        /// buttons get handlers, and the two charging buttons are hidden. Every badge starts off.
        /// </summary>
        private void InitLeftButton()
        {
            GameObject leftButtonParent = GetPart<GameObject>(Parts.LeftBtns);
            _leftGroupGrid = leftButtonParent.GetComponent<UIGrid>();

            // The hot time button is shown only while StorageDungeon has hot-time events; see
            // RefreshLeftButton.
            _btnHotTimeExpose = UI.GetUIChildList<UIButton>(leftButtonParent)[(int)LeftBtnParts.BtnHotTime];
            EventDelegate.Add(_btnHotTimeExpose.onClick, new EventDelegate.Callback(OpenHotTimePopup));
            _newIconHotTimeExpose = UI.GetUIChildList<GameObject>(_btnHotTimeExpose.gameObject)[(int)NewIcon.NewIcon];
            _newIconHotTimeExpose.SetActive(false);

            _btnDailyGemExpose = UI.GetUIChildList<UIButton>(leftButtonParent)[(int)LeftBtnParts.BtnDailyGem];
            // Shares OpenRubyBoxPopup with the special box daily gem entry. Which of the two can
            // be seen depends on remainMonthlyItemDays.
            EventDelegate.Add(_btnDailyGemExpose.onClick, new EventDelegate.Callback(OpenRubyBoxPopup));
            _newIconDailyGemExpose = UI.GetUIChildList<GameObject>(_btnDailyGemExpose.gameObject)[(int)NewIcon.NewIcon];
            _newIconDailyGemExpose.SetActive(false);

            _btnAdventurePackageExpose = UI.GetUIChildList<UIButton>(leftButtonParent)[(int)LeftBtnParts.BtnAdventure];
            EventDelegate.Add(_btnAdventurePackageExpose.onClick, new EventDelegate.Callback(OpenAdventurePackagePopup));
            _newiconAdventurePackageExpose = UI.GetUIChildList<GameObject>(_btnAdventurePackageExpose.gameObject)[(int)NewIcon.NewIcon];
            _newiconAdventurePackageExpose.SetActive(false);

            _btnRankUpPackageExpose = UI.GetUIChildList<UIButton>(leftButtonParent)[(int)LeftBtnParts.BtnRankUp];
            EventDelegate.Add(_btnRankUpPackageExpose.onClick, new EventDelegate.Callback(OpenRankUpPackagePopup));
            _newIconRankUpPackageExpose = UI.GetUIChildList<GameObject>(_btnRankUpPackageExpose.gameObject)[(int)NewIcon.NewIcon];
            _newIconRankUpPackageExpose.SetActive(false);

            _btn30wonChargingExpose = UI.GetUIChildList<UIButton>(leftButtonParent)[(int)LeftBtnParts.Btn30WonCharge];
            _btn30wonChargingExpose.gameObject.SetActive(false);
            _newIcon30wonChargingExpose = UI.GetUIChildList<GameObject>(_btn30wonChargingExpose.gameObject)[(int)NewIcon.NewIcon];
            _newIcon30wonChargingExpose.SetActive(false);

            _btnRandomChargingExpose = UI.GetUIChildList<UIButton>(leftButtonParent)[(int)LeftBtnParts.BtnOptionCharge];
            _btnRandomChargingExpose.gameObject.SetActive(false);
            _newIconRandomChargingExpose = UI.GetUIChildList<GameObject>(_btnRandomChargingExpose.gameObject)[(int)NewIcon.NewIcon];
            _newIconRandomChargingExpose.SetActive(false);
        }

        /// <summary>
        /// Caches the header widgets and the mode buttons by part id and wires their handlers, then
        /// runs InitSpecialBox, InitMenuBox and InitLeftButton. Every refresh and Open handler
        /// afterwards depends on the fields set here.
        /// </summary>
        public override void OnInitialize()
        {
            // Top Panel For User Info
            _leaderPortrait = GetPart<UISprite>(Parts.Portrait);
            _rankLabel = GetPart<UILabel>(Parts.Rank);
            _nickNameLabel = GetPart<UILabel>(Parts.NickName);
            _userExpLabel = GetPart<UISprite>(Parts.UserExp);
            // Read before any refresh changes the width, so it captures the full bar width.
            _expProgressMaxSize = _userExpLabel.width;
            // Same part id as the exp sprite: the tap target and the bar live on one object.
            _userExpButton = GetPart<UIButton>(Parts.UserExp);
            EventDelegate.Add(_userExpButton.onClick, new EventDelegate.Callback(OpenExpTooltip));
            _vipLevelButton = GetPart<UIButton>(Parts.VipButton);
            EventDelegate.Add(_vipLevelButton.onClick, new EventDelegate.Callback(OpenVipButton));
            _vipLevelLabel = UI.GetUIChildList<UILabel>(_vipLevelButton.gameObject)[0];

            _pvpIcon = GetPart<UISprite>(Parts.PVPIcon);

            _btnGuildFlag = GetPart<UIButton>(Parts.GuildFlagIcon);
            EventDelegate.Add(_btnGuildFlag.onClick, new EventDelegate.Callback(OpenGuildView));
            // Uses the same part id as the flag button. RefreshUserInfo keeps the button's normal
            // sprite and this sprite on one name.
            _guildIcon = GetPart<UISprite>(Parts.GuildFlagIcon);

            _questionButton = GetPart<UIButton>(Parts.QuestionButton);
            EventDelegate.Add(_questionButton.onClick, OpenDungeonHelp);

            _btnDailyGemInfo = GetPart<UIButton>(Parts.BtnDailyGemInfo);
            EventDelegate.Add(_btnDailyGemInfo.onClick, OpenRetentionTooltip);

            _btnRaidOpen = GetPart<UIButton>(Parts.RaidOpenButton);
            EventDelegate.Add(_btnRaidOpen.onClick, OpenRaidView);

            // The raid button starts hidden while raids are closed. RefreshRaidOpenButton shows or
            // hides it again from the same flag.
            if (!GSingleton<StorageUser>.instance.isRaidOpen)
            {
                _btnRaidOpen.gameObject.SetActive(false);
            }
            _storyDungeonButton = GetPart<UIButton>(Parts.StoryDungeonButton);
            EventDelegate.Add(_storyDungeonButton.onClick, OpenStoryDungeon);
            _newStoryDungeonIcon = UI.GetUIChildList<GameObject>(_storyDungeonButton.gameObject)[(int)NewIcon.NewIcon];
            _newStoryDungeonIcon.SetActive(false);
            // Arrow is looked up under its own key on the story button and starts hidden.
            _storyDungeonArrow = UI.GetUIChildList<GameObject>(_storyDungeonButton.gameObject)[123];
            _storyDungeonArrow.SetActive(false);

            _ChallengeModeButton = GetPart<UIButton>(Parts.ChallengeModeButton);
            EventDelegate.Add(_ChallengeModeButton.onClick, OpenChallengeMode);
            _newChallengeModeIcon = UI.GetUIChildList<GameObject>(_ChallengeModeButton.gameObject)[(int)NewIcon.NewIcon];
            _newChallengeModeIcon.SetActive(false);

            _EventDungeonModeButton = GetPart<UIButton>(Parts.EventDungeonModeButton);
            EventDelegate.Add(_EventDungeonModeButton.onClick, OpenEventDungeonMode);
            _newEventModeIcon = UI.GetUIChildList<GameObject>(_EventDungeonModeButton.gameObject)[(int)NewIcon.NewIcon];
            _newEventModeIcon.SetActive(false);
            
            //SpecialMix
            _btnSpecialMixExpose = GetPart<UIButton>(Parts.BtnSpecialMix);
            EventDelegate.Add(_btnSpecialMixExpose.onClick, new EventDelegate.Callback(OpenSpecialMixPopup));
            _newIconSpecialMixExpose = UI.GetUIChildList<GameObject>(_btnSpecialMixExpose.gameObject)[(int)NewIcon.NewIcon];
            _newIconSpecialMixExpose.SetActive(false);

            //SpecialBox
            _btnSpecialExpose = GetPart<UIButton>(Parts.BtnSpecial);
            EventDelegate.Add(_btnSpecialExpose.onClick, new EventDelegate.Callback(OpenSpecialBox));
            _newIconSpecialExpose = UI.GetUIChildList<GameObject>(_btnSpecialExpose.gameObject)[(int)NewIcon.NewIcon];
            _newIconSpecialExpose.SetActive(false);
            _specialBoxParent = GetPart<GameObject>(Parts.SpecialBox);

            // Opens the purchase event list. Its badge is driven by the event flags in
            // RefreshRightButton.
            _btnEventExpose = GetPart<UIButton>(Parts.BtnEvent);
            EventDelegate.Add(_btnEventExpose.onClick, new EventDelegate.Callback(OpenEventView));
            _newIconEventExpose = UI.GetUIChildList<GameObject>(_btnEventExpose.gameObject)[(int)NewIcon.NewIcon];
            _newIconEventExpose.SetActive(false);

            // Box and left-group binding comes after the header. The refresh methods called from
            // OpenView need all three to have run.
            InitSpecialBox();
            InitMenuBox();
            InitLeftButton();
        }

        /// <summary>
        /// Shows "exp/next" for the current rank. For example, exp 150 at a rank whose next exp is
        /// 600 gives "150/600".
        /// </summary>
        private void OpenExpTooltip()
        {
            long measureExp = GSingleton<StorageUser>.instance.exp;
            int rankupExp = TableUserRank.GetNextExp(GSingleton<StorageUser>.instance.rank);
            string targetText = string.Format("{0}/{1}", measureExp, rankupExp);
            GlobalTooltip.OpenTooltip(targetText, ToolTipAlign.Right);
        }

        /// <summary>
        /// Chooses the tooltip text from remainMonthlyItemDays. A value of -1 or below means no
        /// monthly item and shows the localized default buff text. Any other value shows the
        /// monthly reward's name followed by a localized days-left count in parentheses.
        /// </summary>
        private void OpenRetentionTooltip()
        {
            string targetText = string.Empty;

            if (GSingleton<StorageUser>.instance.remainMonthlyItemDays <= -1)
            {
                targetText = Localization.Get("DefaultBuffText");
            }
            else if (GSingleton<StorageUser>.instance.remainMonthlyItemDays > -1)
            {
                // The count shown is remainMonthlyItemDays + 1, so a stored 0 displays as 1 day
                // left and a stored 4 as 5.
                targetText = Util.Text.StringFormat(TableRetentionItem.GetName(TableInitData.GetMonthlyRewardNo(1)), " (", Util.Localize.GetLocalizeText("DaysLeft", GSingleton<StorageUser>.instance.remainMonthlyItemDays + 1), ")");

            }
            GlobalTooltip.OpenTooltip(targetText, ToolTipAlign.Right);
        }

        /// <summary>
        /// The raid view opens only after GET_RAIDS answers; see ResponseGetRaid.
        /// </summary>
        private void OpenRaidView()
        {
            GetRaidViewData();
        }

        private void OpenEventView()
        {
            var popup = (PurchaseEventListViewer)ContentsViewBase.GetView(ViewNo.PurchaseEventListViewer);
            popup.OpenView();
        }

        /// <summary>
        /// Polls once per frame for as long as the banner texture is null. Once the texture
        /// arrives, it opens the purchase event popup with that banner as an attendance event.
        /// </summary>
        private IEnumerator OpenAttendanceEventPopup()
        {
            while (null == _attendanceEventBanner.mainTexture)
            {
                yield return null;
            }

            var popup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
            popup.OpenPurchaseEventPopup(_attendanceEventBanner, PurchaseEventType.AttendanceEvent);
        }

        /// <summary>
        /// Reuses the banner if a texture is already loaded; otherwise asks the server for banner
        /// URLs. The coroutine is started by its name string, so renaming OpenAttendanceEventPopup
        /// breaks this lookup.
        /// </summary>
        private void GetAttendanceEvent()
        {
            if (null != _attendanceEventBanner.mainTexture)
            {
                StartCoroutine("OpenAttendanceEventPopup");
            }
            else
            {
                Request req = new Request();
                req.serial = 1;
                NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_PURCHASE_EVENT_BANNER, req, ResponseAttendanceEvent);
            }
        }

        /// <summary>
        /// A null or empty attendance URL ends here with no popup. Otherwise the download into the
        /// banner starts, and the coroutine waits for the texture to land before opening.
        /// </summary>
        private void ResponseAttendanceEvent(Response msg)
        {
            if (string.IsNullOrEmpty(msg.purchase_event_banner.attendance_event) == false)
            {
                MonoSingleton<UrlDownloader>.instance.LoadTextureByUrl(PurchaseEventType.AttendanceEvent.ToString(), msg.purchase_event_banner.attendance_event, _attendanceEventBanner);
                StartCoroutine("OpenAttendanceEventPopup");
            }
        }

        /// <summary>
        /// Does nothing while SNS invites are off. Otherwise it opens the invite list, sets the
        /// per-user select flag to 1, and calls RefreshSnsIcon, which then hides the badge for the
        /// rest of the same day.
        /// </summary>
        public void OpenSnsView()
        {
            if (!GSingleton<StorageGameOption>.instance.isOnOffSNSInvite)
            {
                return;
            }

            var popup = (InviteSNSFriendsListPopup)PopupBase.GetPopup(PopupUINo.InviteSNSFriendsListPopup);
            popup.OpenPopup(false);
            // The key is "Creatures_SNS_NewIcon_Select_" joined with the user id. RefreshSnsIcon
            // reads this flag and resets it to 0 on a new day.
            PlayerPrefs.SetInt(Util.Text.StringFormat("Creatures_SNS_NewIcon_Select_", GSingleton<StorageUser>.instance.userId.ToString()), 1);
            RefreshSnsIcon();
        }

        /// <summary>
        /// Sends the stored lucky ruby chat id to the server. StartLuckyRubyPopup handles the
        /// reply.
        /// </summary>
        private void OpenLuckyRubyPopup()
        {
            var request = new creatures.Request();
            request.chat_id = GSingleton<StorageUser>.instance.luckyRubyChatID;
            SendGameServer(creatures.C2S_Command.GET_LUCKY_RUBY_INFO, request, StartLuckyRubyPopup, false);
        }

        /// <summary>
        /// A start time of -1 in the reply means no popup. Otherwise the popup opens and is filled
        /// from the same response.
        /// </summary>
        private void StartLuckyRubyPopup(Response msg)
        {
            if (msg.lucky_ruby_start_time == -1)
            {
                return;
            }

            var popup = (LuckyRubyFestivalPopup)PopupBase.GetPopup(PopupUINo.LuckyRubyFestivalPopup);
            popup.OpenPopup(false);
            popup.RefrashInfo(msg);
        }

        private void OpenRubyBoxPopup()
        {
            var popup = (RubyBoxPopup)PopupBase.GetPopup(PopupUINo.RubyBoxPopup);
            popup.OpenPopup(false);
        }

        public void OpenSpecialMixPopup()
        {
            var popup = (SpecialMixPopup)PopupBase.GetPopup(PopupUINo.SpecialMixPopup);
            popup.OpenPopup(false);
        }

        private void OpenSMSPurchase()
        {
            var popup = (SMSPurchasePopup)PopupBase.GetPopup(PopupUINo.SMSPurchasePopup);
            popup.OpenPopup(false);
        }

        /// <summary>
        /// Opened from the left group's hot time button.
        /// </summary>
        private void OpenHotTimePopup()
        {
            var popup = (HotTimePopup)PopupBase.GetPopup(PopupUINo.HotTimePopup);
            popup.OpenPopup(false);
        }

        private void OpenDungeonHelp()
        {
            var popup = (DungeonHelpPopup)PopupBase.GetPopup(PopupUINo.DungeonHelpPopup);
            popup.OpenPopup(false);
        }

        /// <summary>
        /// Builds one text block per hot-time event: "start:00 ~ end:00", a blank line, then each
        /// non-zero bonus in AP, exp, gold, drop order, with a blank line between events. A newline
        /// goes before a bonus only when an earlier bonus of the same event was written. An empty
        /// event list gives an empty tooltip.
        /// </summary>
        private void OpenHotTimeTooltip()
        {
            string targetText = string.Empty;

            List<EventRegion> hotTimeEventList = GSingleton<StorageDungeon>.instance.hotTimeEventList;
            for (int i = 0; i < hotTimeEventList.Count; i++)
            {
                // Example: an event from 18 to 20 with only exp 2 and gold 3 becomes "18:00 ~
                // 20:00", two newlines, the exp text, one newline, then the gold text.
                targetText = Util.Text.StringFormat(targetText, hotTimeEventList[i].startTime.ToString(), ":00 ~ ", hotTimeEventList[i].endTime.ToString(), ":00\n\n");

                if (hotTimeEventList[i].apBonus != 0)
                {
                    targetText = Util.Text.StringFormat(targetText, Util.Localize.GetLocalizeText("APBonus", hotTimeEventList[i].apBonus));
                }

                if (hotTimeEventList[i].expBonus != 0)
                {
                    if (hotTimeEventList[i].apBonus != 0)
                    {
                        targetText = Util.Text.StringFormat(targetText, "\n");
                    }
                    targetText = Util.Text.StringFormat(targetText, Util.Localize.GetLocalizeText("ExpBonus", hotTimeEventList[i].expBonus));
                }

                if (hotTimeEventList[i].goldBonus != 0)
                {
                    if (hotTimeEventList[i].apBonus != 0 || hotTimeEventList[i].expBonus != 0)
                    {
                        targetText = Util.Text.StringFormat(targetText, "\n");
                    }

                    targetText = Util.Text.StringFormat(targetText, Util.Localize.GetLocalizeText("GoldBonus", hotTimeEventList[i].goldBonus));
                }

                if (hotTimeEventList[i].dropBonus != 0)
                {
                    if (hotTimeEventList[i].apBonus != 0 || hotTimeEventList[i].expBonus != 0 || hotTimeEventList[i].goldBonus != 0)
                    {
                        targetText = Util.Text.StringFormat(targetText, "\n");
                    }

                    targetText = Util.Text.StringFormat(targetText, Util.Localize.GetLocalizeText("DropRateBonus", hotTimeEventList[i].dropBonus));
                }

                // No separator is added after the last event.
                if (i != hotTimeEventList.Count - 1)
                {
                    targetText = Util.Text.StringFormat(targetText, "\n\n");
                }
            }

            GlobalTooltip.OpenTooltip(targetText, ToolTipAlign.Right);
        }

        /// <summary>
        /// Hides the guide arrow if it is showing, then branches on tutorial progress.
        /// </summary>
        private void OpenStoryDungeon()
        {
            if (_storyDungeonArrow.activeSelf == true)
            {
                _storyDungeonArrow.SetActive(false);
            }

            // Until the RevengeBigboss tutorial is complete, the player goes straight to the
            // tutorial start world and region instead of the story mode picker.
            if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.RevengeBigboss))
            {
                var popup = (StoryModeSelectPopup)PopupBase.GetPopup(PopupUINo.StoryModeSelectPopup);
                popup.OpenPopup(false);
            }
            else
            {
                int targetWorldNo = TableInitData.GetStartTutorialWorldNo(1);
                int targetRegionNo = TableInitData.GetStartTutorialRegionNo(1);

                var worldView = (WorldMapView)ContentsViewBase.GetView(ViewNo.WorldMapView);
                worldView.OpenView();
                worldView.SetWorldMap(targetWorldNo, targetRegionNo);
            }
        }

        public void OpenChallengeMode()
        {
            var popup = (ChallengeModeView)ContentsViewBase.GetView(ViewNo.ChallengeModeView);
            popup.OpenView();
        }

        public void OpenEventDungeonMode()
        {
            var popup = (EventDungeonModeView)ContentsViewBase.GetView(ViewNo.EventDungeonModeView);
            popup.OpenView();
        }

        private void OpenAdventDungeonListView()
        {
        }

        private void OpenRuinsDungeonListView()
        {
        }

        public void FirstPurchaseEventPopup()
        {
            var popup = (FirstPurchaseEventPopup)PopupBase.GetPopup(PopupUINo.FirstPurchaseEventPopup);
            popup.OpenPopup(true);
        }

        /// <summary>
        /// Picks the last entry of the list that matches _attainmentPopupType and hands it to the
        /// popup. With an empty list, the popup gets null data. Callers set the type first.
        /// </summary>
        public void OpenAttainmentPackagePopup()
        {
            Response.AchievePackage data = null;

            if (_attainmentPopupType == AttainmentPackagePopup.AttainmentPopupType.RankUpType)
            {
                if (GSingleton<StorageUser>.instance.rankupPackageDataList.Count > 0)
                {
                    data = GSingleton<StorageUser>.instance.rankupPackageDataList[GSingleton<StorageUser>.instance.rankupPackageDataList.Count - 1];
                }
            }
            else if (_attainmentPopupType == AttainmentPackagePopup.AttainmentPopupType.AdventureType)
            {
                if (GSingleton<StorageUser>.instance.adventurePackageDataList.Count > 0)
                {
                    data = GSingleton<StorageUser>.instance.adventurePackageDataList[GSingleton<StorageUser>.instance.adventurePackageDataList.Count - 1];
                }
            }

            var popup = (AttainmentPackagePopup)PopupBase.GetPopup(PopupUINo.AttainmentPackagePopup);
            popup.OpenPopup(false);
            popup.SetPopup(_attainmentPopupType, data);
        }

        /// <summary>
        /// Fetches package state from the server before reopening. ResponseAttainmentPackageData
        /// rebuilds both lists and opens the popup.
        /// </summary>
        public void ReOpenAttainmentPackagePopup()
        {
            Request req = new Request();
            req.serial = 1;
            SendGameServer(C2S_Command.GET_ACHIEVE_PACKAGE, req, ResponseAttainmentPackageData, false);
        }

        /// <summary>
        /// Clears both cached lists and refills them from the response: package_type 1 goes to
        /// rank-up, 2 to adventure, and any other type is dropped. It then opens the popup the same
        /// way OpenAttainmentPackagePopup does.
        /// </summary>
        private void ResponseAttainmentPackageData(Response msg)
        {
            GSingleton<StorageUser>.instance.rankupPackageDataList.Clear();
            GSingleton<StorageUser>.instance.adventurePackageDataList.Clear();
            for (int i = 0; i < msg.buy_package_info.Count; i++)
            {
                if (msg.buy_package_info[i].package_type == 1)
                {
                    GSingleton<StorageUser>.instance.rankupPackageDataList.Add(msg.buy_package_info[i]);
                }
                else if (msg.buy_package_info[i].package_type == 2)
                {
                    GSingleton<StorageUser>.instance.adventurePackageDataList.Add(msg.buy_package_info[i]);
                }
            }

            Response.AchievePackage data = null;

            if (_attainmentPopupType == AttainmentPackagePopup.AttainmentPopupType.RankUpType)
            {
                if (GSingleton<StorageUser>.instance.rankupPackageDataList.Count > 0)
                {
                    data = GSingleton<StorageUser>.instance.rankupPackageDataList[GSingleton<StorageUser>.instance.rankupPackageDataList.Count - 1];
                }
                // Clears the to-buy flag that RefreshAttainmentPackageIcon falls back to when the
                // rank-up list is empty.
                GSingleton<StorageUser>.instance.isHaveToBuyRankupPackage = false;
            }
            else if (_attainmentPopupType == AttainmentPackagePopup.AttainmentPopupType.AdventureType)
            {
                if (GSingleton<StorageUser>.instance.adventurePackageDataList.Count > 0)
                {
                    data = GSingleton<StorageUser>.instance.adventurePackageDataList[GSingleton<StorageUser>.instance.adventurePackageDataList.Count - 1];
                }
                // Adventure counterpart of the flag cleared above.
                GSingleton<StorageUser>.instance.isHaveToBuyAdventurPackage = false;
            }

            var popup = (AttainmentPackagePopup)PopupBase.GetPopup(PopupUINo.AttainmentPackagePopup);
            popup.OpenPopup(false);
            popup.SetPopup(_attainmentPopupType, data);
        }

        /// <summary>
        /// Stores today's day of month under "&lt;userId&gt;_AdventurePackageNewIcon" and saves. It
        /// then sets the popup type to adventure and opens the popup.
        /// </summary>
        private void OpenAdventurePackagePopup()
        {
            PlayerPrefs.SetInt(Util.Text.StringFormat(GSingleton<StorageUser>.instance.userId.ToString(), "_AdventurePackageNewIcon"), System.DateTime.Now.Day);
            PlayerPrefs.Save();

            // Must be set before the call below, because OpenAttainmentPackagePopup reads this
            // field to pick its list.
            _attainmentPopupType = AttainmentPackagePopup.AttainmentPopupType.AdventureType;
            OpenAttainmentPackagePopup();
        }

        private void OpenRankUpPackagePopup()
        {
            // Rank-up counterpart: the key ends in "_RankUpPackageNewIcon".
            PlayerPrefs.SetInt(Util.Text.StringFormat(GSingleton<StorageUser>.instance.userId.ToString(), "_RankUpPackageNewIcon"), System.DateTime.Now.Day);
            PlayerPrefs.Save();

            _attainmentPopupType = AttainmentPackagePopup.AttainmentPopupType.RankUpType;
            OpenAttainmentPackagePopup();
        }

        /// <summary>
        /// Starts Facebook account linking through AccountManager.
        /// </summary>
        public void OpenAccountPopup()
        {
            AccountManager.AccountConnect(Request.SnsType.FACEBOOK);
        }

        /// <summary>
        /// Shows the guild-lock popup only when rank is below unlockGuildRank and guildId is 0 or
        /// less. A player already in a guild gets in whatever their rank.
        /// </summary>
        public void OpenGuildView()
        {
            if (GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockGuildRank)
            {
                if (0 >= GSingleton<StorageUser>.instance.guildId)
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_LockGuild", "Cont_LockGuild", false);
                    return;
                }                
            }
            ContentsViewBase.GetView(ViewNo.GuildMain).OpenView();
        }

        public void OpenDayReward()
        {
            var popup = (DailyRewardPopup)PopupBase.GetPopup(PopupUINo.DailyRewardPopup);
            popup.OpenPopup(true);
        }

        public void OpenNewUser7dayReward()
        {
            var popup = (NewUserDailyRewardPopup)PopupBase.GetPopup(PopupUINo.NewUserDailyRewardpopup);
            popup.OpenPopup(true);
        }

        /// <summary>
        /// Asks for special roulette info. The popup opens in OpenBonusRoulettePopup once the reply
        /// arrives.
        /// </summary>
        public void OpenRoulettePopup()
        {
            Request req = new Request();
            req.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_SPECIAL_ROULETTE_INFO, req, OpenBonusRoulettePopup);
        }

        /// <summary>
        /// The popup is opened first, then filled from the GET_SPECIAL_ROULETTE_INFO response.
        /// </summary>
        private void OpenBonusRoulettePopup(Response msg)
        {
            var popup = (BonusRoulettePopup)PopupBase.GetPopup(PopupUINo.BonusRoulettePopup);
            popup.OpenPopup(true);
            popup.SetPopup(msg);
        }

        /// <summary>
        /// With no notice URLs in CreaturesConfig, a no-event system popup appears. Otherwise every
        /// URL is shown in the web view list.
        /// </summary>
        public void OpenGameEvent()
        {
            if (0 >= CreaturesConfig._noticeUrlList.Count)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("!", "Cont_NoEvent", false);
                return;
            }

            MonoSingleton<WebViewPopupList>.instance.OpenNormalWebViewList("Title_WebviewAdvertise", CreaturesConfig._noticeUrlList, null, null);
        }

        private void OpenPlayTimeRewardPopup()
        {
            var popup = (PlayTimeRewardPopup)PopupBase.GetPopup(PopupUINo.PlayTimeRewardPopup);
            popup.OpenPopup(false);
        }

        /// <summary>
        /// Asks the server for the current play time before the reward popup opens.
        /// </summary>
        private void RequestGetPlayTime()
        {
            Request req = new Request();
            req.serial = 1;
            SendGameServer(C2S_Command.GET_PLAY_TIME_INFO, req, ResponseGetPlayTime, false);
        }
        private void ResponseGetPlayTime(Response msg)
        {
            // The server value becomes the base play time.
            GSingleton<StorageUser>.instance.playTime = msg.play_time;

            // Restarting the stopwatch makes it count from this server value, so RefreshSpecialBox
            // can add the two to get the current play time.
            GSingleton<StorageUser>.instance.getNowPlayTime.Reset();
            GSingleton<StorageUser>.instance.getNowPlayTime.Start();

            OpenPlayTimeRewardPopup();
        }

        /// <summary>
        /// Shows the hot time button only while there is at least one hot-time event, updates the
        /// daily gem pair, and re-enables the grid so it lays its children out again.
        /// </summary>
        public void RefreshLeftButton()
        {
            if (GSingleton<StorageDungeon>.instance.hotTimeEventList.Count > 0)
            {
                _btnHotTimeExpose.gameObject.SetActive(true);
            }
            else
            {
                _btnHotTimeExpose.gameObject.SetActive(false);
            }

            RefreshDailyGemButton();
            _leftGroupGrid.enabled = true;
        }

        /// <summary>
        /// Refreshes the special box, then the event badge, then the menu box. The event badge is
        /// only touched when one of the two new-event flags is set; if both are clear it keeps its
        /// previous state.
        /// </summary>
        private void RefreshRightButton()
        {
            RefreshSpecialBox();
            if (GSingleton<StorageUser>.instance.isNewAttainmentEvent || GSingleton<StorageUser>.instance.isNewAttendanceEvent)
            {
                // With a new event present, the badge also needs a reward flag: isGetRewardEvent
                // or isGetRewardAttendanceEvent.
                if (GSingleton<StorageUser>.instance.isGetRewardEvent || GSingleton<StorageUser>.instance.isGetRewardAttendanceEvent)
                {
                    _newIconEventExpose.SetActive(true);
                }
                else
                {
                    _newIconEventExpose.SetActive(false);
                }
            }

            RefreshMenuBox();
        }

        /// <summary>
        /// Sets the visibility of the special box entries and each entry's badge from StorageUser,
        /// then shows the special box button's own badge if any badge inside is on. Badges for
        /// daily reward and the new-user reward are not changed here.
        /// </summary>
        public void RefreshSpecialBox()
        {
            bool isNewIcon = false;

            // A welcome_reward_days value of -1 hides the new-user reward button.
            if (GSingleton<StorageUser>.instance.welcome_reward_days == -1)
            {
                _btnNewUser7dayReward.gameObject.SetActive(false);
            }
            else
            {
                _btnNewUser7dayReward.gameObject.SetActive(true);
            }

            _newIconPlayTime.SetActive(false);
            // Current play time is the last server value plus stopwatch seconds, minus 5. For
            // example, 600 from the server and 30 seconds elapsed gives 625.
            int elapsedTime = (GSingleton<StorageUser>.instance.playTime + (int)GSingleton<StorageUser>.instance.getNowPlayTime.Elapsed.TotalSeconds) - 5;
            Dictionary<int, TablePlayTimeRewardData> playTimeSheet = TablePlayTimeReward.GetSheet();

            // Stops at the first unclaimed reward whose needed play time has been reached; reward
            // numbers already in playTimeGetRewards are skipped. With 625 and an unclaimed row
            // needing 600, the badge turns on. Dictionary order decides which row is checked
            // first, but any qualifying row gives the same result.
            foreach (var data in playTimeSheet.Values)
            {
                if (GSingleton<StorageUser>.instance.playTimeGetRewards.Contains(data.no))
                {
                    continue;
                }
                if (elapsedTime >= data.needPlayTime)
                {
                    _newIconPlayTime.SetActive(true);
                    isNewIcon = true;
                    break;
                }
            }

            _newIconRoulette.SetActive(GSingleton<StorageUser>.instance.isFreeDailyRoulette);
            if (GSingleton<StorageUser>.instance.isFreeDailyRoulette)
            {
                isNewIcon = true;
            }

            // The daily gem entry is shown only without a running monthly item, the same rule
            // RefreshDailyGemButton applies to the left group.
            if (GSingleton<StorageUser>.instance.remainMonthlyItemDays <= -1)
            {
                _btnDailyGem.gameObject.SetActive(true);
            }
            else
            {
                _btnDailyGem.gameObject.SetActive(false);
            }

            if (GSingleton<StorageUser>.instance.isNewIconBuyDaysOfLimitedItem)
            {
                _newIconDailyGem.SetActive(true);
                isNewIcon = true;
            }
            else
            {
                _newIconDailyGem.SetActive(false);
            }

            // These three helpers set their own buttons and badges. Their return values only feed
            // the special box button's badge.
            if (RefreshAttainmentPackageIcon())
            {
                isNewIcon = true;
            }

            if (RefreshFirstPurchaseEventNewIcon())
            {
                isNewIcon = true;
            }

            if (RefreshLuckyRubyEventButton())
            {
                isNewIcon = true;
            }
            // Re-enabled after the visibility changes so the grid lays its children out again.
            _gridSpecialBox.enabled = true;
            _newIconSpecialExpose.SetActive(isNewIcon);
        }

        /// <summary>
        /// Sets menu box badges from StorageUser counts and flags, and turns on the menu button's
        /// badge if any of them is on. The notice, recommend, ranking and special mix badges are
        /// not touched here.
        /// </summary>
        private void RefreshMenuBox()
        {
            bool isNewIcon = false;

            // The achievement badge lights for any achievement, quest or event quest reward. Guild
            // quest rewards count only when guildId is above 0.
            if (GSingleton<StorageUser>.instance.achievementCount > 0 || GSingleton<StorageUser>.instance.questRewardCount > 0 || GSingleton<StorageUser>.instance.eventQuestRewardCount > 0)
            {
                _newIconAchieve.gameObject.SetActive(true);
                isNewIcon = true;
            }
            else if (GSingleton<StorageUser>.instance.guildQuestRewardCount > 0)
            {
                if (0 >= GSingleton<StorageUser>.instance.guildId)
                {
                    _newIconAchieve.gameObject.SetActive(false);
                }
                else
                {
                    _newIconAchieve.gameObject.SetActive(true);
                    isNewIcon = true;
                }                
            }
            else
            {
                _newIconAchieve.gameObject.SetActive(false);
            }

            if (GSingleton<StorageUser>.instance.newBookCreatureList.Count > 0)
            {
                _newIconCreatureBook.SetActive(true);
                isNewIcon = true;
            }
            else
            {
                _newIconCreatureBook.SetActive(false);
            }

            if (GSingleton<StorageUser>.instance.mailCount > 0)
            {
                _newIconMail.gameObject.SetActive(true);
                isNewIcon = true;
            }
            else
            {
                _newIconMail.gameObject.SetActive(false);
            }
            _newIconFriend.SetActive(GSingleton<StorageUser>.instance.isNewFriendResponse);
            if (GSingleton<StorageUser>.instance.isNewFriendResponse)
            {
                 isNewIcon = true;
            }

            // RefreshSnsIcon returns false when SNS invites are off and then leaves the badge as
            // it was.
            if (RefreshSnsIcon())
            {
                isNewIcon = true;
            }

            _newVipIcon.SetActive(GSingleton<StorageUser>.instance.isGetRewardVip);
            if (GSingleton<StorageUser>.instance.isGetRewardVip)
            {
                isNewIcon = true;
            }
            // The menu button's badge is on exactly when at least one badge checked above is on.
            _newIconMenu.SetActive(isNewIcon);
        }

        /// <summary>
        /// The lucky slot button is shown only while the event flag is set. Its badge, and a true
        /// return, additionally need IsGetLuckyRubyCount.
        /// </summary>
        public bool RefreshLuckyRubyEventButton()
        {
            if (GSingleton<StorageUser>.instance.IsGetLuckyRubyEvent)
            {
                _btnLuckySlotMachine.gameObject.SetActive(true);
                if (GSingleton<StorageUser>.instance.IsGetLuckyRubyCount)
                {
                    _newIconLuckySlot.SetActive(true);
                    return true;
                }
                else
                {
                    _newIconLuckySlot.SetActive(false);
                }
            }
            else
            {
                _btnLuckySlotMachine.gameObject.SetActive(false);
            }
            return false;
        }

        /// <summary>
        /// Runs every badge refresh: the left group, the right side (special box, event, menu), and
        /// the three mode buttons.
        /// </summary>
        public void RefreshNewIcon()
        {
            RefreshLeftButton();
            RefreshRightButton();
            RefreshStoryDungeonIcon();
            RefreshChallengeModeIcon();
            RefreshAdventDungeonIcon();
        }

        /// <summary>
        /// Swaps the left group's daily gem button and the header's info button. At -1 or below,
        /// the purchase button shows; otherwise the info button with the days-left tooltip shows.
        /// Its badge follows isNewIconBuyDaysOfLimitedItem.
        /// </summary>
        public void RefreshDailyGemButton()
        {
            if (GSingleton<StorageUser>.instance.remainMonthlyItemDays <= -1)
            {
                _btnDailyGemExpose.gameObject.SetActive(true);
                _btnDailyGemInfo.gameObject.SetActive(false);
            }
            else
            {
                _btnDailyGemExpose.gameObject.SetActive(false);
                _btnDailyGemInfo.gameObject.SetActive(true);
            }

            if (GSingleton<StorageUser>.instance.isNewIconBuyDaysOfLimitedItem)
            {
                _newIconDailyGemExpose.SetActive(true);
            }
            else
            {
                _newIconDailyGemExpose.SetActive(false);
            }
        }

        /// <summary>
        /// Visibility follows StorageUser.isRaidOpen.
        /// </summary>
        public void RefreshRaidOpenButton(bool isOpened)
        {
            _btnRaidOpen.gameObject.SetActive(GSingleton<StorageUser>.instance.isRaidOpen);
        }

        /// <summary>
        /// The story badge follows isNewStoryRegionOpen.
        /// </summary>
        private void RefreshStoryDungeonIcon()
        {
            if (GSingleton<StorageUser>.instance.isNewStoryRegionOpen)
            {
                _newStoryDungeonIcon.SetActive(true);
            }
            else
            {
                _newStoryDungeonIcon.SetActive(false);
            }
        }
        /// <summary>
        /// The badge shows when either the tower or the arena qualifies. Each needs its content
        /// switched on and a rank at least the table's unlock rank. The tower also needs its notice
        /// flag; the arena needs its notice or reward flag.
        /// </summary>
        private void RefreshChallengeModeIcon() //( 도전 모드 팝업에 NEW표시를 달아줍시다. )
        {
            if ((GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Challenge_tower && TableInitData.GetOpenChallengeTowerRank(1) <= GSingleton<StorageUser>.instance.rank && GSingleton<StorageUser>.instance.isChallengeTowerNotice) ||
                (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Challenge_arena && TableInitData.GetOpenChallengeArenaRank(1) <= GSingleton<StorageUser>.instance.rank &&
                (GSingleton<StorageUser>.instance.isChallengeArenaNotice || GSingleton<StorageUser>.instance.isChallengeArenaReward)))
            {
                _newChallengeModeIcon.SetActive(true);
            }
            else
            {
                _newChallengeModeIcon.SetActive(false);
            }
        }
        /// <summary>
        /// The badge needs the advent content on, a rank at least GetOpenAdventRank, and the
        /// new-advent flag.
        /// </summary>
        private void RefreshAdventDungeonIcon() //( 이벤트 던전에 NEW표시를 달아줍시다. )
        {
            if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Advent && TableInitData.GetOpenAdventRank(1) <= GSingleton<StorageUser>.instance.rank && GSingleton<StorageUser>.instance.isNewAdventDungeonOpen)
            {
                _newEventModeIcon.SetActive(true);
            }
            else
            {
                _newEventModeIcon.SetActive(false);
            }
        }

        /// <summary>
        /// Sets the rank-up and adventure badges, in both the special box and the left group, and
        /// returns true if either is on. With no purchased data for a type, the to-buy flag
        /// decides. Otherwise the badge shows when a tier has been reached by achieve_value but is
        /// not yet in received_rewards.
        /// </summary>
        public bool RefreshAttainmentPackageIcon()
        {
            bool isNewIcon = false;
            // With no purchased rank-up data, only the to-buy flag decides the badge.
            if (GSingleton<StorageUser>.instance.rankupPackageDataList.Count == 0)
            {
                if (GSingleton<StorageUser>.instance.isHaveToBuyRankupPackage)
                {
                    _newIconRankUpPackage.SetActive(true);
                    _newIconRankUpPackageExpose.SetActive(true);
                    isNewIcon = true;
                }
                else
                {
                    _newIconRankUpPackage.SetActive(false);
                    _newIconRankUpPackageExpose.SetActive(false);
                }
            }
            else
            {
                // The list of UserRankStandard table rows is built once and kept in StorageUser.
                // It is rebuilt only while empty.
                if (GSingleton<StorageUser>.instance.rankUpTableIndexList.Count == 0)
                {
                    Dictionary<int, TableAchievePackageData> packageSheet = TableAchievePackage.GetSheet();
                    Dictionary<int, TableAchievePackageData>.Enumerator iter = packageSheet.GetEnumerator();

                    while (iter.MoveNext())
                    {
                        if (iter.Current.Value.packageType == POD.PackageStandardType.UserRankStandard)
                        {
                            GSingleton<StorageUser>.instance.rankUpTableIndexList.Add(iter.Current.Value.no);
                        }
                    }
                }

                // Leaves _packageData set to the last entry of the list.
                for (int i = 0; i < GSingleton<StorageUser>.instance.rankupPackageDataList.Count; i++)
                {
                    _packageData = GSingleton<StorageUser>.instance.rankupPackageDataList[i];
                }

                _newIconRankUpPackage.SetActive(false);
                _newIconRankUpPackageExpose.SetActive(false);
                // Example: rows 1, 2 and 3 with standard values 10, 20 and 30, achieve_value 25,
                // and received_rewards holding 1. Row 2 qualifies, so both rank-up badges turn on
                // and the loop stops.
                for (int i = 0; i < GSingleton<StorageUser>.instance.rankUpTableIndexList.Count; i++)
                {
                    if (TableAchievePackage.GetPackageStandardValue(GSingleton<StorageUser>.instance.rankUpTableIndexList[i]) <= _packageData.achieve_value)
                    {
                        if (!_packageData.received_rewards.Contains(GSingleton<StorageUser>.instance.rankUpTableIndexList[i]))
                        {
                            _newIconRankUpPackage.SetActive(true);
                            _newIconRankUpPackageExpose.SetActive(true);
                            isNewIcon = true;
                            break;
                        }
                    }
                }
            }

            // The adventure side follows the same rules, using AcquiredStarStandard rows and the
            // adventure list.
            if (GSingleton<StorageUser>.instance.adventurePackageDataList.Count == 0)
            {
                if (GSingleton<StorageUser>.instance.isHaveToBuyAdventurPackage)
                {
                    _newIconAdventurePackage.SetActive(true);
                    _newiconAdventurePackageExpose.SetActive(true);
                    isNewIcon = true;
                }
                else
                {
                    _newIconAdventurePackage.SetActive(false);
                    _newiconAdventurePackageExpose.SetActive(false);
                }
            }
            else
            {
                if (GSingleton<StorageUser>.instance.adventureTableIndexList.Count == 0)
                {
                    Dictionary<int, TableAchievePackageData> packageSheet = TableAchievePackage.GetSheet();
                    Dictionary<int, TableAchievePackageData>.Enumerator iter = packageSheet.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        if (iter.Current.Value.packageType == POD.PackageStandardType.AcquiredStarStandard)
                        {
                            GSingleton<StorageUser>.instance.adventureTableIndexList.Add(iter.Current.Value.no);
                        }
                    }
                }

                // Uses a local variable holding the last adventure entry rather than _packageData.
                Response.AchievePackage data = null;
                for (int i = 0; i < GSingleton<StorageUser>.instance.adventurePackageDataList.Count; i++)
                {
                    data = GSingleton<StorageUser>.instance.adventurePackageDataList[i];
                }

                _newIconAdventurePackage.SetActive(false);
                _newiconAdventurePackageExpose.SetActive(false);
                for (int i = 0; i < GSingleton<StorageUser>.instance.adventureTableIndexList.Count; i++)
                {
                    if (TableAchievePackage.GetPackageStandardValue(GSingleton<StorageUser>.instance.adventureTableIndexList[i]) <= data.achieve_value)
                    {
                        if (!data.received_rewards.Contains(GSingleton<StorageUser>.instance.adventureTableIndexList[i]))
                        {
                            _newIconAdventurePackage.SetActive(true);
                            _newiconAdventurePackageExpose.SetActive(true);
                            isNewIcon = true;
                            break;
                        }
                    }
                }
            }
            return isNewIcon;
        }

        /// <summary>
        /// Button visibility follows first_purchase_event, and the badge with the return value
        /// follows isFirstPurchaseEvent. The two flags are read independently.
        /// </summary>
        private bool RefreshFirstPurchaseEventNewIcon()
        {
            _btnFirstPurchaseEvent.gameObject.SetActive(GSingleton<StorageUser>.instance.first_purchase_event);
            if (GSingleton<StorageUser>.instance.isFirstPurchaseEvent)
            {
                _newIconFirstPurchaseEvent.SetActive(true);
                return true;
            }
            else
            {
                _newIconFirstPurchaseEvent.SetActive(false);
            }
            return false;
        }

        /// <summary>
        /// Returns false with no change when SNS invites are off. Otherwise it keeps two per-user
        /// PlayerPrefs values: the day the badge was last reset and a select flag set by
        /// OpenSnsView. The badge shows on each new day and after that until the invite list is
        /// opened.
        /// </summary>
        private bool RefreshSnsIcon()
        {
            if (!GSingleton<StorageGameOption>.instance.isOnOffSNSInvite)
            {
                return false;
            }

            // Only the day of month is stored and compared, so the badge resets whenever that
            // number changes, for example from the 4th to the 5th.
            if (System.DateTime.Now.Day != PlayerPrefs.GetInt(Util.Text.StringFormat("Creatures_SNS_NewIcon_", GSingleton<StorageUser>.instance.userId.ToString()), 0))
            {
                PlayerPrefs.SetInt(Util.Text.StringFormat("Creatures_SNS_NewIcon_", GSingleton<StorageUser>.instance.userId.ToString()), System.DateTime.Now.Day);

                // On a new day, the select flag is cleared so the badge stays on until the next
                // OpenSnsView.
                if (PlayerPrefs.GetInt(Util.Text.StringFormat("Creatures_SNS_NewIcon_Select_", GSingleton<StorageUser>.instance.userId.ToString()), 0) != 0)
                {
                    PlayerPrefs.SetInt(Util.Text.StringFormat("Creatures_SNS_NewIcon_Select_", GSingleton<StorageUser>.instance.userId.ToString()), 0);
                    PlayerPrefs.Save();
                }

                _newIconSNS.SetActive(true);
                return true;
            }
            else
            {
                // Same day: the badge stays on only while the invite list has not been opened.
                if (PlayerPrefs.GetInt(Util.Text.StringFormat("Creatures_SNS_NewIcon_Select_", GSingleton<StorageUser>.instance.userId.ToString()), 0) == 0)
                {
                    _newIconSNS.SetActive(true);
                    return true;
                }
                else
                {
                    _newIconSNS.SetActive(false);
                }
            }
            return false;
        }

        public void OpenVipButton()
        {
            var popup = (VipBenefitPopup)PopupBase.GetPopup(PopupUINo.BenefitPopup);
            popup.OpenPopup(false);
        }

        /// <summary>
        /// Below the table's recommend unlock rank, a caution popup appears instead of the
        /// recommend event popup.
        /// </summary>
        private void OpenRecommendPopupButton()
        {
            if (GSingleton<StorageUser>.instance.rank < TableInitData.GetOpenRecommandUserRank(1))
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_RecommendEvent", "Cont_RecommendEventCaution", false);
                return;
            }

            var popup = (RecommendEventPopup)PopupBase.GetPopup(PopupUINo.RecommendEventPopup);
            popup.OpenPopup(false);
        }

        private void OpenRankingPopup()
        {
            var popup = (RankingUserRankListView)ContentsViewBase.GetView(ViewNo.RankingUserRankListView);
            popup.OpenView();
        }

        /// <summary>
        /// Writes nickname, rank and VIP text, sizes the exp bar, and updates the formation view,
        /// league icon, guild flag and leader portrait. It needs _expProgressMaxSize from
        /// OnInitialize.
        /// </summary>
        public void RefreshUserInfo()
        {
            _nickNameLabel.text = GSingleton<StorageUser>.instance.nickName;
            _rankLabel.text = Util.Text.StringFormat(GSingleton<StorageUser>.instance.rank.ToString(), " RANK");
            _vipLevelLabel.text = Util.Text.StringFormat("VIP ", GSingleton<StorageUser>.instance.vipLevel.ToString());
            _userExpLabel.gameObject.SetActive(true);

            // No exp and no positive next exp draws a full bar.
            if (GSingleton<StorageUser>.instance.exp <= 0 && TableUserRank.GetNextExp(GSingleton<StorageUser>.instance.rank) <= 0)
            {
                _userExpLabel.width = _expProgressMaxSize;
            }
            else
            {
                // Example: full width 200, exp 150, next 600 gives rate 25 and width 50. Exp at or
                // above next gives a full bar, and so does a next exp of 0 with positive exp,
                // since the float division is infinite.
                float rate = (GSingleton<StorageUser>.instance.exp / (float)TableUserRank.GetNextExp(GSingleton<StorageUser>.instance.rank)) * 100.0f;
                if (rate >= 100.0f)
                {
                    _userExpLabel.width = _expProgressMaxSize;
                }
                else
                {
                    _userExpLabel.width = (int)(_expProgressMaxSize * (rate / 100.0f));
                }

                // After sizing, the bar is hidden when exp is 0 or below.
                if (GSingleton<StorageUser>.instance.exp <= 0)
                {
                    _userExpLabel.gameObject.SetActive(false);
                }
            }

            _creatureFormationView.SetCreatureFormationView(FormationDeck.current);

            _pvpIcon.spriteName = TableLeague.GetIconName(GSingleton<StorageUser>.instance.leagueTableNo);

            if (GSingleton<StorageUser>.instance.guildData == null)
            {
                _btnGuildFlag.normalSprite = "icon_guildicon_00";
                _guildIcon.spriteName = "icon_guildicon_00";
            }
            else
            {
                // The emblem is zero-padded to two digits, so emblem 7 gives icon_guildicon_07.
                // Without guild data the _00 sprite is used.
                string flagName = string.Format("icon_guildicon_{0:D2}", GSingleton<StorageUser>.instance.guildData.emblem);
                _btnGuildFlag.normalSprite = flagName;
                _guildIcon.spriteName = flagName;
            }

            // The portrait atlas and sprite come from the creature table entry of the current
            // deck's leader.
            int leaderTableIndex = FormationDeck.current.GetCreatureData(Formation.Leader).tableIndex;
            Util.ATLAS.ChangeAtlasWithSprite(_leaderPortrait, TableCreature.GetIngamePotraitAtlasName(leaderTableIndex), TableCreature.GetInGamePortraitName(leaderTableIndex));
        }

        /// <summary>
        /// Opens the lobby and refreshes everything, starts the notice ticker, and then either
        /// reopens auto-loop battle or runs the induce and direction checks. If a last view is
        /// still recorded, it hands control to ReturnToLastView. In AUDIT builds it also checks the
        /// play time limiter at the end.
        /// </summary>
        public override void OpenView()
        {
            base.OpenView();

            if (_creatureFormationView != null)
            {
                _creatureFormationView.SetActiveFormationDeck(true);
            }
            // Refreshes run before the frame is closed and any popup opens, so popups opened below
            // see current data.
            RefreshUserInfo();
            RefreshLeftButton();
            RefreshNewIcon();
            _contentsFrame.CloseFrame();

            MonoSingleton<LabelMovement>.instance.StartMoveNotice();
            // AUDIT builds add test text to the ticker; all others add game tips.
            if (CreaturesConfig.serviceNation == ServiceNations.AUDIT)
            {
                MonoSingleton<LabelMovement>.instance.StartAddTestText();
            }
            else
            {
                MonoSingleton<LabelMovement>.instance.StartAddGameTip();
            }

            // While repetition battle is on, the auto-loop popup takes over and the induce checks
            // are skipped.
            if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
            {
                var popup = (AutoLoopSystemPopup)PopupBase.GetPopup(PopupUINo.AutoLoopSystemPopup);
                popup.OpenPopup(false);
                popup.SetBackKey(true);
            }
            else
            {
                GSingleton<InducePopupCheck>.instance.InduceCheck();
                MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
            }

            // A stored last view means the player came back from a battle; ReturnToLastView
            // reopens the screen for it and then clears the stored state.
            if (GSingleton<StorageDungeon>.instance.lastViewNo != ViewNo.None)
            {
                ReturnToLastView();
            }

            // AUDIT builds only: logs whether the play time limiter is missing or over time.
            if (CreaturesConfig.serviceNation == ServiceNations.AUDIT)
            {
                // 디버그 로그
                if (PlayLimitedTimer.instance == null)
                {
                    ServiceModule.NativeLogError(" Err> PlayLimitedTimer is null (MainUIView.cs)");
                }
                else if (PlayLimitedTimer.instance.CheckOverTime())
                {
                    ServiceModule.NativeLog(" Log> PlayLimitedTimer.CheckOverTime (MainUIView.cs)");
                    return;
                }
            }

        }

        /// <summary>
        /// Hides the formation deck before the base view closes.
        /// </summary>
        public override void CloseView()
        {
            _creatureFormationView.SetActiveFormationDeck(false);
            base.CloseView();
        }

        /// <summary>
        /// Reopens the screen a battle or PvP session was launched from, based on
        /// StorageDungeon.lastViewNo and dungeonResultState. It then clears both and closes the
        /// wait collider. Every break inside the switch only leaves the switch, so that clean-up
        /// always runs.
        /// </summary>
        private void ReturnToLastView()
        {
            switch (GSingleton<StorageDungeon>.instance.lastViewNo)
            {
                case ViewNo.SupporterSelectListViewer:
                    {
                        DungeonResultState state = GSingleton<StorageDungeon>.instance.dungeonResultState;
                        // None and MainView keep the player on the lobby.
                        if (state == DungeonResultState.None || state == DungeonResultState.MainView)
                        {
                            break;
                        }
                        else if (state == DungeonResultState.MoveInventory)
                        {
                            var creatureView = ContentsViewBase.GetView<CreatureContentsView>(ViewNo.Creature);
                            creatureView.OpenView();
                        }
                        else if (state == DungeonResultState.MoveShop)
                        {
                            var shopView = (ShopItemView)ContentsViewBase.GetView(ViewNo.ShopItemView);
                            shopView.OpenView();
                        }
                        else
                        {
                            // The world number must be above 0 and present in TableWorld.
                            // Otherwise nothing opens and the player stays on the lobby.
                            if (GSingleton<StorageDungeon>.instance.currentWorldNo <= 0)
                            {
                                break;
                            }
                            bool isChallengeMode = true;
                            Dictionary<int, TableWorldData> sheet = TableWorld.GetSheet();
                            foreach (var data in sheet.Values)
                            {
                                if (data.no == GSingleton<StorageDungeon>.instance.currentWorldNo)
                                {
                                    isChallengeMode = false;
                                    break;
                                }
                            }
                            if (isChallengeMode)
                            {
                                break;
                            }

                            if (GSingleton<StorageDungeon>.instance.currentRegionNo <= 0)
                            {
                                break;
                            }
                            // The region gets the same check against TableRegion.
                            bool isChallengeRegion = true;
                            int startRegionNo = TableInitData.GetStartRegion(1);
                            Dictionary<int, TableRegionData> regionSheet = TableRegion.GetSheet();
                            foreach (var data in regionSheet.Values)
                            {
                                if (data.no == GSingleton<StorageDungeon>.instance.currentRegionNo)
                                {
                                    isChallengeRegion = false;
                                    break;
                                }
                            }
                            if (isChallengeRegion)
                            {
                                break;
                            }

                            // Only Again and Next also need the dungeon to exist in TableDungeon.
                            if (state == DungeonResultState.AgainDungeon || state == DungeonResultState.NextDungeon)
                            {
                                if (GSingleton<StorageDungeon>.instance.currentDungeonNo <= 0)
                                {
                                    break;
                                }

                                bool isChallengeDungeon = true;
                                Dictionary<int, TableDungeonData> dungeonSheet = TableDungeon.GetSheet();
                                foreach (var data in dungeonSheet.Values)
                                {
                                    if (data.no == GSingleton<StorageDungeon>.instance.currentDungeonNo)
                                    {
                                        isChallengeDungeon = false;
                                        break;
                                    }
                                }
                                if (isChallengeDungeon)
                                {
                                    break;
                                }
                            }

                            var worldView = (WorldMapView)ContentsViewBase.GetView(ViewNo.WorldMapView);
                            worldView.OpenView();
                            // Abandon reopens the current world and region with button lock on and
                            // false as the last argument; Again passes true.
                            if (state == DungeonResultState.AbandonDungeon)
                            {
                                GSingleton<StorageUser>.instance.isWorldMapButtonLock = true;
                                worldView.SetWorldMap(GSingleton<StorageDungeon>.instance.currentWorldNo, GSingleton<StorageDungeon>.instance.currentRegionNo, -1, false);
                            }
                            else if (state == DungeonResultState.AgainDungeon)
                            {
                                GSingleton<StorageUser>.instance.isWorldMapButtonLock = true;
                                worldView.SetWorldMap(GSingleton<StorageDungeon>.instance.currentWorldNo, GSingleton<StorageDungeon>.instance.currentRegionNo, -1, true);
                            }
                            else if (state == DungeonResultState.NextDungeon)
                            {
                                // The next dungeon is the one linked from the current dungeon. If
                                // there is no link, or the linked dungeon has no link of its own,
                                // the end of normal mode jumps to the hard mode start and the end
                                // of hard mode jumps to the hell mode start. Any other case stays
                                // on the current dungeon.
                                int nextDungeonNo = TableDungeon.GetLinkedDungeonNo(GSingleton<StorageDungeon>.instance.currentDungeonNo);
                                if (nextDungeonNo == -1 || TableDungeon.GetLinkedDungeonNo(nextDungeonNo) == -1)
                                {
                                    if (TableInitData.GetEndDungeonNo(1) == GSingleton<StorageDungeon>.instance.currentDungeonNo)
                                    {
                                        nextDungeonNo = TableInitData.GetStartHardModeDungeonNo(1);
                                    }
                                    else if (TableInitData.GetEndHardDungeonNo(1) == GSingleton<StorageDungeon>.instance.currentDungeonNo)
                                    {
                                        nextDungeonNo = TableInitData.GetStartHellModeDungeonNo(1);
                                    }
                                    else
                                    {
                                        nextDungeonNo = GSingleton<StorageDungeon>.instance.currentDungeonNo;
                                    }
                                }

                                bool isFind = false;
                                int nextRegionNo = TableInitData.GetStartRegion(1);
                                int nextDungeonNo2 = -1;
                                int nextWorldNo = TableInitData.GetStartWorldNo(1);
                                // If the next dungeon equals the current one, the map simply
                                // reopens at the current world and region.
                                if (nextDungeonNo == GSingleton<StorageDungeon>.instance.currentDungeonNo)
                                {
                                    nextWorldNo = GSingleton<StorageDungeon>.instance.currentWorldNo;
                                    nextRegionNo = GSingleton<StorageDungeon>.instance.currentRegionNo;
                                    worldView.SetWorldMap(GSingleton<StorageDungeon>.instance.currentWorldNo, GSingleton<StorageDungeon>.instance.currentRegionNo, -1, true);
                                }
                                else
                                {
                                    // Searches regions from the start region along region links,
                                    // walking each region's dungeon chain for up to
                                    // GetDungeonCount steps, until one holds nextDungeonNo. The
                                    // chain ends at -1.
                                    for (; nextRegionNo != -1; nextRegionNo = TableRegion.GetLinkedRegionNo(nextRegionNo))
                                    {
                                        nextDungeonNo2 = TableRegion.GetStartDungeonNo(nextRegionNo);
                                        for (int i = 0; i < TableRegion.GetDungeonCount(nextRegionNo); i++)
                                        {
                                            if (nextDungeonNo2 == nextDungeonNo)
                                            {
                                                isFind = true;
                                            }
                                            if (nextDungeonNo2 == -1)
                                            {
                                                break;
                                            }
                                            nextDungeonNo2 = TableDungeon.GetLinkedDungeonNo(nextDungeonNo2);
                                        }

                                        if (isFind)
                                        {
                                            break;
                                        }
                                    }

                                    // If the normal chain had no match, the same search runs over
                                    // the hard mode region chain.
                                    if (nextRegionNo == -1)
                                    {
                                        nextRegionNo = TableInitData.GetStartHardModeRegionNo(1);
                                        for (; nextRegionNo != -1; nextRegionNo = TableRegion.GetLinkedRegionNo(nextRegionNo))
                                        {
                                            nextDungeonNo2 = TableRegion.GetStartDungeonNo(nextRegionNo);
                                            for (int i = 0; i < TableRegion.GetDungeonCount(nextRegionNo); i++)
                                            {
                                                if (nextDungeonNo2 == nextDungeonNo)
                                                {
                                                    isFind = true;
                                                }
                                                if (nextDungeonNo2 == -1)
                                                {
                                                    break;
                                                }
                                                nextDungeonNo2 = TableDungeon.GetLinkedDungeonNo(nextDungeonNo2);
                                            }

                                            if (isFind)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    // Then over the hell mode chain. If no chain holds the
                                    // dungeon, nextRegionNo is left at -1 and the world search
                                    // below is skipped.
                                    if (nextRegionNo == -1)
                                    {
                                        nextRegionNo = TableInitData.GetStartHellModeRegionNo(1);
                                        for (; nextRegionNo != -1; nextRegionNo = TableRegion.GetLinkedRegionNo(nextRegionNo))
                                        {
                                            nextDungeonNo2 = TableRegion.GetStartDungeonNo(nextRegionNo);
                                            for (int i = 0; i < TableRegion.GetDungeonCount(nextRegionNo); i++)
                                            {
                                                if (nextDungeonNo2 == nextDungeonNo)
                                                {
                                                    isFind = true;
                                                }
                                                if (nextDungeonNo2 == -1)
                                                {
                                                    break;
                                                }
                                                nextDungeonNo2 = TableDungeon.GetLinkedDungeonNo(nextDungeonNo2);
                                            }

                                            if (isFind)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    // Finds the world whose region chain holds nextRegionNo,
                                    // trying the normal, hard and hell world chains in turn, and
                                    // shows it when found.
                                    if (isFind)
                                    {
                                        isFind = false;
                                        int nextRegionNo2 = -1;
                                        for (; nextWorldNo != -1; nextWorldNo = TableWorld.GetLinkedWorldNo(nextWorldNo))
                                        {
                                            nextRegionNo2 = TableWorld.GetStartRegionNo(nextWorldNo);
                                            for (int i = 0; i < TableWorld.GetRegionCount(nextWorldNo); i++)
                                            {
                                                if (nextRegionNo2 == nextRegionNo)
                                                {
                                                    isFind = true;
                                                }
                                                if (nextRegionNo2 == -1)
                                                {
                                                    break;
                                                }
                                                nextRegionNo2 = TableRegion.GetLinkedRegionNo(nextRegionNo2);
                                            }

                                            if (isFind)
                                            {
                                                break;
                                            }
                                        }

                                        if (nextWorldNo == -1)
                                        {
                                            nextWorldNo = TableInitData.GetStartHardModeWorldNo(1);
                                            for (; nextWorldNo != -1; nextWorldNo = TableWorld.GetLinkedWorldNo(nextWorldNo))
                                            {
                                                nextRegionNo2 = TableWorld.GetStartRegionNo(nextWorldNo);
                                                for (int i = 0; i < TableWorld.GetRegionCount(nextWorldNo); i++)
                                                {
                                                    if (nextRegionNo2 == nextRegionNo)
                                                    {
                                                        isFind = true;
                                                    }
                                                    if (nextRegionNo2 == -1)
                                                    {
                                                        break;
                                                    }
                                                    nextRegionNo2 = TableRegion.GetLinkedRegionNo(nextRegionNo2);
                                                }

                                                if (isFind)
                                                {
                                                    break;
                                                }
                                            }
                                        }

                                        if (nextWorldNo == -1)
                                        {
                                            nextWorldNo = TableInitData.GetStartHellModeWorldNo(1);
                                            for (; nextWorldNo != -1; nextWorldNo = TableWorld.GetLinkedWorldNo(nextWorldNo))
                                            {
                                                nextRegionNo2 = TableWorld.GetStartRegionNo(nextWorldNo);
                                                for (int i = 0; i < TableWorld.GetRegionCount(nextWorldNo); i++)
                                                {
                                                    if (nextRegionNo2 == nextRegionNo)
                                                    {
                                                        isFind = true;
                                                    }
                                                    if (nextRegionNo2 == -1)
                                                    {
                                                        break;
                                                    }
                                                    nextRegionNo2 = TableRegion.GetLinkedRegionNo(nextRegionNo2);
                                                }

                                                if (isFind)
                                                {
                                                    break;
                                                }
                                            }
                                        }

                                        if (isFind)
                                        {
                                            worldView.SetWorldMap(nextWorldNo, nextRegionNo);
                                        }
                                    }
                                }
                                // The results are stored as the current position and the map is
                                // shown again at them. When no region was found, the start world
                                // number and -1 are what get stored.
                                GSingleton<StorageDungeon>.instance.currentWorldNo = nextWorldNo;
                                GSingleton<StorageDungeon>.instance.currentRegionNo = nextRegionNo;
                                GSingleton<StorageDungeon>.instance.currentDungeonNo = nextDungeonNo;
                                GSingleton<StorageUser>.instance.isWorldMapButtonLock = true;
                                worldView.SetWorldMap(GSingleton<StorageDungeon>.instance.currentWorldNo, GSingleton<StorageDungeon>.instance.currentRegionNo, -1, true);
                            }
                            else
                            {
                                // Any other state leaves the world map open without moving it.
                                break;
                            }
                        }
                    }
                    break;
                case ViewNo.ChallengeTowerView: // 도전의 탑
                case ViewNo.ChallengeArenaView: // 챌린지 모드
                    {
                        // MainView stays on the lobby. Inventory and shop states open those views.
                        // Any other state, including None, opens challenge mode.
                        DungeonResultState state = GSingleton<StorageDungeon>.instance.dungeonResultState;
                        if (state == DungeonResultState.MainView)
                        {
                            break;
                        }
                        else if (state == DungeonResultState.MoveInventory)
                        {
                            var creatureView = ContentsViewBase.GetView<CreatureContentsView>(ViewNo.Creature);
                            creatureView.OpenView();
                        }
                        else if (state == DungeonResultState.MoveShop)
                        {
                            var shopView = (ShopItemView)ContentsViewBase.GetView(ViewNo.ShopItemView);
                            shopView.OpenView();
                        }
                        else
                        {
                            OpenChallengeMode();
                            if (GSingleton<StorageDungeon>.instance.lastRegion == RegionType.ChallengeTower)
                            {
                                var challengeTower = (ChallengeTowerListView)ContentsViewBase.GetView(ViewNo.ChallengeTowerListView);

                                if (GSingleton<StorageDungeon>.instance.dungeonResultState == DungeonResultState.AgainDungeon)
                                {
                                    challengeTower.AgainTower();
                                }
                                else if (GSingleton<StorageDungeon>.instance.dungeonResultState == DungeonResultState.NextDungeon)
                                {
                                    // Next advances to the linked tower floor only when that floor
                                    // links onward too. Otherwise it stops with the challenge mode
                                    // view open.
                                    int nextLinkedDungeonNo = TableDungeon.GetLinkedDungeonNo(GSingleton<StorageDungeon>.instance.currentDungeonNo);
                                    if (TableDungeon.GetLinkedDungeonNo(nextLinkedDungeonNo) == -1)
                                    {
                                        break;
                                    }
                                    GSingleton<StorageDungeon>.instance.currentDungeonNo = nextLinkedDungeonNo;

                                    challengeTower.AgainTower();
                                }
                            }
                            else if (GSingleton<StorageDungeon>.instance.lastRegion == RegionType.ChallengeArena && GSingleton<StorageDungeon>.instance.dungeonResultState == DungeonResultState.AgainDungeon)
                            {
                                var view = (ChallengeArenaView)ContentsViewBase.GetView(ViewNo.ChallengeArenaView);
                                view.AgainChallengeArena();
                            }
                        }
                    }
                    break;
                // Inventory and shop states open those views; every other state returns to the PvP
                // main view.
                case ViewNo.PVP:
                    {
                        DungeonResultState state = GSingleton<StorageDungeon>.instance.dungeonResultState;
                        if (state == DungeonResultState.MoveInventory)
                        {
                            var creatureView = ContentsViewBase.GetView<CreatureContentsView>(ViewNo.Creature);
                            creatureView.OpenView();
                        }
                        else if (state == DungeonResultState.MoveShop)
                        {
                            var shopView = (ShopItemView)ContentsViewBase.GetView(ViewNo.ShopItemView);
                            shopView.OpenView();
                        }
                        else
                        {
                            var pvpView = ContentsViewBase.GetView<PvPMainView>(ViewNo.PVP);
                            pvpView.OpenView();
                        }
                    }
                    break;
                // Opens PvP main first, so the battle record viewer sits on top of it.
                case ViewNo.BattleRecordListViewer:
                    {
                        var pvpMain = ContentsViewBase.GetView<PvPMainView>(ViewNo.PVP);
                        pvpMain.OpenView();
                        var viewer = ContentsViewBase.GetView<BattleRecordListViewer>(ViewNo.BattleRecordListViewer);
                        viewer.OpenView();
                    }
                    break;
                // Opens guild main, then requests raid data; the raid view opens in
                // ResponseGetRaid.
                case ViewNo.GuildRaidView:
                    {
                        var guildMain = ContentsViewBase.GetView<GuildMainView>(ViewNo.GuildMain);
                        guildMain.OpenView();
                        GetRaidViewData();
                    }
                    break;
            }

            // Clearing these stops the next OpenView from routing again.
            GSingleton<StorageDungeon>.instance.lastViewNo = ViewNo.None;
            GSingleton<StorageDungeon>.instance.dungeonResultState = DungeonResultState.None;
            WaitCollider.Close();
        }

        /// <summary>
        /// Requests raid data. ResponseGetRaid opens the raid view once it arrives.
        /// </summary>
        private void GetRaidViewData()
        {
            Request req = new Request();
            req.serial = 1;
            SendGameServer(C2S_Command.GET_RAIDS, req, ResponseGetRaid, false);
        }

        /// <summary>
        /// Passes the response to the raid view before opening it, so the view has data when it
        /// shows.
        /// </summary>
        private void ResponseGetRaid(Response msg)
        {
            ContentsViewBase.GetView<RaidView>(ViewNo.GuildRaidView).ResponseGetRaid(msg);
            ContentsViewBase.GetView<RaidView>(ViewNo.GuildRaidView).OpenView();
        }

        /// <summary>
        /// Return the cached story, event dungeon and challenge mode buttons to callers outside
        /// this view.
        /// </summary>
        public UIButton GetEnterStoryDungeonButton()
        {
            return _storyDungeonButton;
        }
        public UIButton GetEnterRightButton()
        {
            return _EventDungeonModeButton;
        }
        public UIButton GetEnterLeftButton()
        {
            return _ChallengeModeButton;
        }
        /// <summary>
        /// Shows the guide arrow on the story button; OpenStoryDungeon hides it on the next tap.
        /// </summary>
        public void ShowStoryArrow()
        {
            _storyDungeonArrow.SetActive(true);
        }
    }
}

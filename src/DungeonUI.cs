/*
 * Drives the in-battle HUD for a dungeon. OnInitialize binds numbered parts by their Parts ids,
 * choosing which widgets to bind from the dungeon processor type (replay, tutorial or other) and
 * the region type (challenge arena, challenge tower, battlefield, raid or the rest). It also
 * records each widget's shown Y so ShowUiTween can later slide the widget between that Y and a
 * hide Y. Gameplay code then calls in to show or hide the top bar and portraits, update counters
 * and timers, switch auto play and its Time.timeScale, show PvP chat macro bubbles and open skill
 * tooltips from portrait clicks. At the end of a fight OpenResult routes by result state and
 * region to a result, continue, last-attack or purchase-help popup, and the abandon and raid paths
 * send server requests whose replies end in GotoContentsScene or a result popup. The Escape key,
 * which Unity also raises for the Android back button, runs OnBackButton, a priority chain that
 * acts on the topmost open layer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Creatures
{
    /// <summary>
    /// Every widget field below is filled from GetPart&lt;T&gt; with a Parts id or from a named
    /// child, and many are bound only for some dungeon or region types, so several public methods
    /// null-check the fields a given mode may leave unset.
    /// </summary>
    public class DungeonUI : ContentsViewBase
    {
        /// <summary>
        /// Keys into the dictionary UI.GetUIChildList returns for the tile info object in the
        /// challenge tower and default regions: 1 is the current-area label, 2 the total-area label
        /// and 3 the icon that RunAcquireDirection punches.
        /// </summary>
        public enum TileInfoParts
        {
            areaCurrent = 1,
            areaTotal = 2,
            areaIcon = 3,
        }

        /// <summary>
        /// Keys for the bag info children; bagIcon takes the implicit value 2, so the label must be
        /// child key 1 and the icon child key 2.
        /// </summary>
        public enum BagInfoParts
        {
            bagLabel = 1,
            bagIcon,
        }

        /// <summary>
        /// Keys for the gold info children in the default region branch; the challenge arena branch
        /// reads keys 1 and 2 as literals, which match these values.
        /// </summary>
        public enum GoldInfoParts
        {
            goldLabel = 1,
            goldIcon,
        }

        /// <summary>
        /// Stored by SetContinueDungeonFunc and called from ContinuePlay, either directly in test
        /// mode or right after the continue purchase request is sent.
        /// </summary>
        public delegate void ContinueDungeonFunc();
        /// <summary>
        /// Stored by SetRewindReplayFunc and called from ReWindReplay, which the replay result
        /// popup's confirmation action triggers.
        /// </summary>
        public delegate void RewindReplayFunc();
        /// <summary>
        /// Integer ids that GetPart looks up for each widget; changing a value rebinds the field to
        /// whatever part carries the new id. Popups sit at 110 and above, and the chat view at 200.
        /// </summary>
        public enum Parts
        {
            TileInfo = 1,
            BagInfo = 2,
            GoldInfo = 3,
            MenuButton = 4,

            BossPortrait = 5,

            UserLeader = 6,
            UserFirst = 7,
            UserSecond = 8,
            UserThird = 9,

            EnemyLeader = 10,
            EnemyFirst = 11,
            EnemySecond = 12,
            EnemyThird = 13,

            FriendMark = 14,

            SkillToolTip = 20,
            AutoButton = 21,

            BattleTimer = 22,
            SpeedButton = 23,
            PauseToggle = 24,
            LeaveButton = 25,

            //ChallengeTower
            ChallengeTower_GoldInfo = 26,
            ChallengeTower_TileInfo = 27,
            ChallengeTower_Timer = 28,

            //ChallengeArena
            ChallengeArena_GoldInfo = 29,
            ChallengeArena_WaveInfo = 30,
            ChallengeArena_KillInfo = 31,
            ChallengeArena_Score = 32,
            ChallengeArena_Timer = 33,

            //PvP
            PvPMacroButton = 34,
            PvPMacroBoxPlayerLabel = 35,
            PvPMacroBoxEnemyLabel = 36,
            PvPMacroBoxPlayerSprite = 37,
            PvPMacroBoxEnemySprite = 38,

            //TEST
            TestResultButton = 99,

            //Popup
            DungeonMenuPopup = 110,
            Popup_Result_Advent = 111,
            Popup_Result_Normal = 112,
            Popup_Result_Hardmode = 113,
            Popup_Result_Hellmode = 114,
            Popup_Result_PvP = 115,
            Popup_Result_Raid = 116,
            Popup_Result_Replay = 117,
            Popup_Result_ChallengeArena = 118,
            Popup_Result_ChallengeTower = 119,
            Popup_LastAttack = 130,
            Popup_Continue = 131,
            Popup_DungeonHelp = 132,
            Popup_Shop = 133,
            Popup_PvPMacro = 134,
            Popup_PurchaseHelp = 135,
            Popup_PvPFocusOut = 136,
            Popup_HackWarning = 137,
            Popup_AutoLoopSystem = 138,
            UserBuffList = 139,
            ChatButton = 140,

            RaidTunrInfo = 141,

            ChatView = 200,
        }

        /// <summary>
        /// Keys into the timer object's child dictionary; both challenge branches read min, sec,
        /// miliSec and the two separators, but only the challenge arena branch reads Title.
        /// </summary>
        public enum TimerParts
        {
            Title = 1,
            min = 2,
            sec = 3,
            miliSec = 4,
            semicolon_01 = 5,
            semicolon_02 = 6,
        }

        /// <summary>
        /// Show and hide Y values for the sliding HUD. NonSerialized keeps Unity from saving or
        /// loading them, so these initializers are the starting values. OnInitialize replaces many
        /// show values with the Y read from each part's transform before the part is first hidden,
        /// and ShowUiTween moves a part between its pair.
        /// </summary>
        [System.NonSerialized]
        public float _topUiShowPosY = 379.0f;
        /// <summary>
        /// Shared off-screen Y for the top widgets, enemy portraits and boss portrait; nothing in
        /// this class reassigns it, so every hide tween that uses it ends at a local Y of 600.
        /// </summary>
        [System.NonSerialized]
        public float _topUiHidePosY = 600.0f;
        [System.NonSerialized]
        public float _goldBtnShowPosY = 379.0f;
        [System.NonSerialized]
        public float _menuBtnShowPosY = 375.0f;
        /// <summary>
        /// Read by both ShowAutoButton overloads and ShowTopUI; OnInitialize replaces it with the
        /// auto button's Y outside replays.
        /// </summary>
        [System.NonSerialized]
        public float _autoBtnShowPosY = 410.0f;
        /// <summary>
        /// Also the show Y for the replay pause toggle and leave button, which have no field of
        /// their own; in replays OnInitialize replaces it with the speed button's local Y.
        /// </summary>
        [System.NonSerialized]
        public float _speedBtnShowPosY = 410.0f;
        [System.NonSerialized]
        public float _friendMarkShowPosY = 376.0f;
        [System.NonSerialized]
        public float _battleTimerShowPosY = 362.0f;

        [System.NonSerialized]
        public float _enemyPortraitShowPosY = 303.0f;
        [System.NonSerialized]
        public float _bossPortraitShowPosY = -135.0f;
        [System.NonSerialized]
        public float _userPortraitShowPosY = -380.0f;
        /// <summary>
        /// Off-screen Y below the screen for user portraits. ShowTopUI also slides the PvP macro
        /// button to it, and MoveUpPortrait drops the non-selected portraits to it when a skill
        /// tooltip opens.
        /// </summary>
        [System.NonSerialized]
        public float _userPortraitHidePosY = -800.0f;

        /// <summary>
        /// These show values have no initializer and stay 0 until the matching region branch in
        /// OnInitialize sets them; ShowTopUI uses each one only when its widget field is non-null,
        /// which that same branch arranges.
        /// </summary>
        [System.NonSerialized]
        public float _challengeTimerShowPosY;
        [System.NonSerialized]
        public float _pvpMacroButtonShowPosY;
        [System.NonSerialized]
        public float _waveCountShowPosY;
        [System.NonSerialized]
        public float _killInfoShowPosY;
        [System.NonSerialized]
        public float _scoreShowPosY;

        [System.NonSerialized]
        public float _raidTurnCountShowPosY;

        /// <summary>
        /// Callbacks handed in by the dungeon flow; each caller in this class checks for null
        /// before invoking them.
        /// </summary>
        ContinueDungeonFunc _continueDungeon;
        RewindReplayFunc _rewindReplayFunc;
        /// <summary>
        /// Public and assigned outside this class; ApplyAutoSpeed invokes it only while combatState
        /// is SelectTile.
        /// </summary>
        public EventDelegate.Callback _directRunPlayerAI;

        UIButton _menuButton;
        UILabel _areaCurrentLabel;
        UILabel _areaCountLabel;
        UISprite _areaIcon;

        UILabel _bagInfo;
        UISprite _bagIcon;

        UILabel _goldInfo;
        UISprite _goldIcon;

        UIButton _btnAuto;

        GameObject _autoBtnBgObject;
        /// <summary>
        /// Auto step used in place of the stored option while in a tutorial dungeon;
        /// OnClick_AutoButton cycles it, ApplyAutoSpeed reads it, and nothing saves it.
        /// </summary>
        AutoButtonStep _autoButtonStepForTutorial = AutoButtonStep.OFF;
        UISprite _checkMarkSprite;
        UILabel _autoSpeedLabel;

        UIToggle _pauseToggle;
        UIButton _leaveButton;
        UIButton _speedButton;
        UILabel _speedLabel;

        UISprite _directionIcon;

        UILabel _battleTimer;

        GameObject _challengeTimerObject;
        UILabel _challengeTimerTitle;
        UILabel _challengeTimerMinLabel;
        UILabel _challengeTimerSecLabel;
        UILabel _challengeTimerMiliSecLabel;
        UILabel _challengeTimerSemicolon01;
        UILabel _challengeTimerSemicolon02;

        GameObject _waveInfoObject;
        UILabel _challengeArenaWaveCountLabel;

        GameObject _killInfoObject;
        UILabel _challengeArenaKillCountLabel;

        GameObject _challengeArenaScoreRoot;
        UILabel _challengeArenaScoreLabel;

        GameObject _tileInfoObject;

        UIButton _pvpMacroButton;
        UILabel _pvpMacroBoxPlayerlabel;
        UILabel _pvpMacroBoxEnemyLabel;
        UISprite _pvpMacroBoxPlayerSprite;
        UISprite _pvpMacroBoxEnemySprite;

        UISpriteAnimation _pvpMacroPlayerSpriteAni;
        UISpriteAnimation _pvpMacroEnemySpriteAni;

        UISprite _pvpPlayerBubbleSprite;
        UISprite _pvpEnemyBubbleSprite;

        UISprite _selectedPlayerBubbleSprite;
        UISprite _selectedEnemyBubbleSprite;

        GameObject _selectedPlayerMacroGObject;
        GameObject _selectedEnemyMacroGObject;

        /// <summary>
        /// _areaCount holds the total set by ResetTopLayoutInfomation; _bagCount and _goldCount are
        /// the values currently shown, raised by RunAcquireDirection and reset to 0 by
        /// ResetTopLayoutInfomation.
        /// </summary>
        int _areaCount = 0;
        int _bagCount = 0;
        int _goldCount = 0;
        /// <summary>
        /// An NGUI color tag plus a slash, prefixed to the total area count so the label reads as
        /// the second half of a current/total pair; with a total of 5 the label text is this prefix
        /// followed by 5.
        /// </summary>
        readonly string _areaCountLabelColorString = "[eed4b2]/";
        /// <summary>
        /// True while the top HUD is shown; OnBackButton ignores the back key when this is false
        /// and none of its listed popups is open.
        /// </summary>
        bool _isShowTopUI = false;
        /// <summary>
        /// Follows each ShowTopUI call made while no DialogPopup is open, so it keeps the last show
        /// state requested outside a dialog; it is public for other classes to read or set.
        /// </summary>
        bool _isShowTopUIOpenDialog = false;
        /// <summary>
        /// One scratch builder shared by every label string in this class; each use clears it first
        /// with Remove(0, Length), and no result is kept across calls.
        /// </summary>
        System.Text.StringBuilder _sbTemp = new StringBuilder();

        /// <summary>
        /// Formation of the portrait that MoveUpPortrait last slid into the skill slot; the Open
        /// branch of MoveUpPortrait uses it to cancel that portrait's skill and return it.
        /// </summary>
        Formation _formation = Formation.None;
        /// <summary>
        /// Damage from the last raid request, computed as stored boss HP minus the boss's current
        /// HP; it is -1 until the first raid send.
        /// </summary>
        float _raidDamage = -1.0f;
        /// <summary>
        /// False until the pause toggle's first onChange call, which OnPauseToggle consumes without
        /// pausing.
        /// </summary>
        bool _isInitPauseToggle = false;

        /// <summary>
        /// Portrait lists in formation order. OnInitialize always adds four entries to the user
        /// list, but fills the enemy list with four only in replays and the battlefield region, so
        /// elsewhere it stays empty.
        /// </summary>
        List<InGamePortrait> _userPortraits = new List<InGamePortrait>();
        List<InGamePortrait> _enemyPortraits = new List<InGamePortrait>();
        /// <summary>
        /// The 03_SkillCount child of each user portrait, in portrait order;
        /// EnablePlayerSkillReadyIcon indexes it with the portrait index, so the two line up only
        /// while every portrait has that child.
        /// </summary>
        List<GameObject> _skillReadyIconTfm = new List<GameObject>();
        /// <summary>
        /// Portrait whose tooltip OnClickUserPortrait last opened; OnCancelClickUserPortrait and
        /// MoveUpPortrait act on it.
        /// </summary>
        InGamePortrait _currentPortrait;
        InGamePortraitBigBoss _bossPortrait = null;
        GameObject _friendMarkObject;

        CreatureSkillTooltip _skillToolTip;
        DungeonMenuPopup _dungeonMenuPopup;
        LastAttackPopup _lastAttackPopup;
        ContinuePopup _continuePopup;

        DungeonResultPopup _popupResultNormal;
        DungeonResultPopup _popupResultAdvent;
        DungeonResultPopup _popupResultHardmode;
        DungeonResultPopup _popupResultHellmode;
        DungeonRaidResultPopup _popupResultRaid;
        DungeonArenaResultPopup _popupResultPvP;

        DungeonReplayResultPopup _dungeonReplayResultPopup;
        ChallengeTowerResultPopup _challengeTowerResultPopup;
        ChallengeArenaResultPopup _challengeArenaResultPopup;

        DungeonHelpPopup _dungeonHelpPopup;
        ShopPopup _shopPopup;
        PvPMacroPopup _pvpMacroPopup;
        PurchaseHelpPopup _purchaseHelpPopup;
        SystemPopup _pvpFocusOutPopup;
        SystemPopup _hackWarningPopup;

        AutoLoopSystemPopup _autoLoopSystemPopup;
        public AutoButtonStep autoButtonStepForTutorial { get { return _autoButtonStepForTutorial; } }
        public AutoLoopSystemPopup autoLoopSystemPopup { get { return _autoLoopSystemPopup; } }

        ChattingView _dungeonChatView;
        public ChattingView dungeonChatView { get { return _dungeonChatView; } }
        /// <summary>
        /// Returns false when the chat view part was not found, so callers need no null check of
        /// their own.
        /// </summary>
        public bool isOpenDungeonChatView { get { if (_dungeonChatView == null) { return false; } return _dungeonChatView.isOpen; } }

        ChatButtonUI _chatbuttonUI;
        public ChatButtonUI chatbuttonUI { get { return _chatbuttonUI; } }

        /// <summary>
        /// Declares no members; OnInitialize attaches it to the chat button object at runtime, and
        /// the OpenUI and CloseUI calls below come from UIBaseObject.
        /// </summary>
        public class ChatButtonUI : UIBaseObject
        {

        }

        /// <summary>
        /// Bound only in the raid region and only when the part exists; ShowTopUI and
        /// SetRaidTrunCount skip it otherwise.
        /// </summary>
        GameObject _raidTurnInfoGObject = null;
        UILabel _labelRaidTurnCount;

        /// <summary>
        /// Taken from this object's AudioSource in OnInitialize and used only to play the back-key
        /// click sound.
        /// </summary>
        AudioSource _audioSource;
        public AudioClip _backButtonClick;

        /// <summary>
        /// Set by PauseGame and cleared by UnPauseGame; OnPauseToggle reads it to decide which of
        /// the two to call.
        /// </summary>
        bool _isPause;

        /// <summary>
        /// _maxSpeed is the top auto speed: the VIP rate outside replays, the base game speed on
        /// the battlefield, and 1 in replays, where it is never reassigned. _autoSpeed is the speed
        /// that UnPauseGame restores and that the replay speed button cycles.
        /// </summary>
        float _maxSpeed = 1.0f;
        float _autoSpeed = 1.0f;
        public float maxSpeed { get { return _maxSpeed; } }
        public float autoSpeed { get { return _autoSpeed; } set { _autoSpeed = value; } }
        /// <summary>
        /// Time scale for each auto step. It is filled at the end of OnInitialize and indexed in
        /// ApplyAutoSpeed by the step's integer value, so a step must stay within 0 to 2.
        /// </summary>
        float[] _speedStep = new float[3];
        bool _isEnableClick = true;

        Stopwatch _stopWatch = new Stopwatch();

        int _userBuffSpriteIndex = 0;
        List<UISprite> _userBuffSpriteList = new List<UISprite>();
        GameObject _userBuffListGObject = null;
        UIGrid _userBuffListGrid = null;

        public List<InGamePortrait> userPortraits { get { return _userPortraits; } }
        public List<InGamePortrait> enemyPortraits { get { return _enemyPortraits; } }
        public InGamePortraitBigBoss bossPortrait { get { return _bossPortrait; } }
        public GameObject friendMarkObject { get { return _friendMarkObject; } set { _friendMarkObject = value; } }
        public bool isShowTopUIOpenDialog { get { return _isShowTopUIOpenDialog; } set { _isShowTopUIOpenDialog = value; } }

        public DungeonMenuPopup inGameMenuPopup { get { return _dungeonMenuPopup; } }
        public DungeonResultPopup adventDungeonResultPopup { get { return _popupResultAdvent; } }

        public void SetContinueDungeonFunc(ContinueDungeonFunc func)
        {
            _continueDungeon = func;
        }

        public void SetRewindReplayFunc(RewindReplayFunc func)
        {
            _rewindReplayFunc = func;
        }

        public bool isPause { get { return _isPause; } }

        /// <summary>
        /// Chat type of the player's last macro; OnUpatePvPMacroBoxPlayer also fades the macro
        /// sprite when this value is 10 through 21.
        /// </summary>
        PvpMacroChatType _chatType;

        /// <summary>
        /// Set true by SendRaidResult, ResponseGiveUp and SendAbandonDungeonByPurchaseHelpPopup
        /// through GameHandler.dungeonUI; nothing in this class clears it, so the public setter is
        /// the only reset.
        /// </summary>
        bool _isSendGiveUp = false;
        public bool isSendGiveUp { get { return _isSendGiveUp; } set { _isSendGiveUp = value; } }

        /// <summary>
        /// Becomes true the first time ShowTopUI shows a bound menu button and is never cleared
        /// here; OpenMenuPopup, ForciblyOpenMenuPopup and CloseMenuPopup do nothing until then.
        /// </summary>
        bool _isShowMenuButton = false;

        #region BaseMethod
        /// <summary>
        /// Unity raises KeyCode.Escape for the Android back button, so this poll handles that
        /// button on a device and the Escape key in the editors; other platforms never reach
        /// OnBackButton from here.
        /// </summary>
        void Update()
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // The click sound plays before OnBackButton runs, even when that call ends up
                    // doing nothing.
                    Util.SOUND.PlaySound(_audioSource, _backButtonClick, true);
                    OnBackButton();
                }
            }
        }

        /// <summary>
        /// Handles one back press by acting on the first matching case in a fixed order and
        /// returning, so earlier checks take priority: a boss intro is skipped before chat closes,
        /// and a replay is handled before generic system popups. Moving a check changes which layer
        /// a press affects.
        /// </summary>
        void OnBackButton()
        {
            // During the boss appearance sequence the press only sets the skip flag that
            // BossRepresentation reads.
            if (BossRepresentation._isAppearStart)
            {
                BossRepresentation._isSkip = true;
                return;
            }

            if (_dungeonChatView != null && _dungeonChatView.isOpen)
            {
                _dungeonChatView.CloseChat();
                return;
            }

            // In repetition battle the back key only shows a timed notice, so the press never
            // reaches the menu or result popups handled below.
            if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
            {
                InstancePopup.OpenAndSetPopup("AutoLoopBackKey", true, 3.0f);
                return;
            }

            // While the shared DialogPopup is open the press is ignored entirely.
            if (MonoSingleton<DialogPopup>.instance.isOpen == true)
            {
                return;
            }

            if (GameHandler.tutorial.isRunTutorial == true)
            {
                InstancePopup.OpenAndSetPopup("Cont_DoNotUseKey", true, 3.0f);
                return;
            }

            // Replays close the last opened popup first; with none open, the press asks to leave
            // through ExitReplay's confirmation popup.
            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon)
            {
                if (PopupBase.isOpenPopup)
                {
                    PopupBase.CloseLastPopup();
                }
                else
                {
                    ExitReplay();
                }
                return;
            }

            if (GlobalSystemPopup.popup != null && GlobalSystemPopup.popup.isOpen == true)
            {
                GlobalSystemPopup.ClosePopup();
                return;
            }

            // The menu popup toggles. An open menu goes to CloseMenuPopup, and a closed menu opens
            // only when no other PopupBase popup is open. With another popup open, control falls
            // through to the result-popup checks.
            if (_dungeonMenuPopup != null)
            {
                if (_dungeonMenuPopup.isOpen == true)
                {
                    CloseMenuPopup();
                    return;
                }
                else if (PopupBase.isOpenPopup == false)
                {
                    OpenMenuPopup();
                    return;
                }
            }

            // Story-type result popups go straight to the main scene on back, through their own
            // GoToMain.
            if (_popupResultAdvent != null && _popupResultAdvent.isOpen == true)
            {
                _popupResultAdvent.GoToMain();
                return;
            }

            else if (_popupResultNormal != null && _popupResultNormal.isOpen == true)
            {
                _popupResultNormal.GoToMain();
                return;
            }

            else if (_popupResultHardmode != null && _popupResultHardmode.isOpen == true)
            {
                _popupResultHardmode.GoToMain();
                return;
            }

            else if (_popupResultHellmode != null && _popupResultHellmode.isOpen == true)
            {
                _popupResultHellmode.GoToMain();
                return;
            }

            else if (_lastAttackPopup != null && _lastAttackPopup.isOpen == true)
            {
                // Dismissing the last-attack offer sends the raid result, the same outcome as that
                // popup's cancel action.
                _lastAttackPopup.ClosePopup();
                SendRaidResult();
                return;
            }

            else if (_popupResultRaid != null && _popupResultRaid.isOpen == true)
            {
                _popupResultRaid.ClosePopup();
                _popupResultRaid.NextContentsUIScene();
                return;
            }

            else if (_challengeTowerResultPopup != null && _challengeTowerResultPopup.isOpen == true)
            {
                _challengeTowerResultPopup.MainDungeon();
                return;
            }

            else if (_challengeArenaResultPopup != null && _challengeArenaResultPopup.isOpen == true)
            {
                _challengeArenaResultPopup.MainDungeon();
                return;
            }

            else if (_dungeonHelpPopup != null && _dungeonHelpPopup.isOpen == true)
            {
                _dungeonHelpPopup.ClosePopup();
                return;
            }

            else if (_shopPopup != null && _shopPopup.isOpen == true)
            {
                _shopPopup.ClosePopup();
                return;
            }

            else if (_continuePopup != null && _continuePopup.isOpen == true)
            {
                // Backing out of the continue offer declines it: the result state becomes
                // AgainDungeon and the purchase help popup opens, and closing that popup sends the
                // abandon request.
                _continuePopup.ClosePopup();
                GSingleton<StorageDungeon>.instance.dungeonResultState = DungeonResultState.AgainDungeon;
                OpenPurchaseHelpPopupByContinuePopup();
                return;
            }

            else if (_purchaseHelpPopup != null && _purchaseHelpPopup.isOpen == true)
            {
                _purchaseHelpPopup.ClosePopup();
                return;
            }
            else if (_isShowTopUI == false)
            {
                // With the top HUD hidden and none of the popups above open, the press does
                // nothing, which also skips the generic close below.
                return;
            }
            else if (PopupBase.current != null && PopupBase.current.isOpen)
            {
                // Last resort: close whatever PopupBase reports as the current popup.
                PopupBase.current.ClosePopup();
                return;
            }
        }

        /// <summary>
        /// Drops widget and portrait references before chaining to the base OnDestroy; each
        /// portrait entry is nulled and then both lists are cleared.
        /// </summary>
        void OnDestroy()
        {
            _areaCurrentLabel = null;
            _areaCountLabel = null;
            _areaIcon = null;

            _bagInfo = null;
            _bagIcon = null;

            _goldInfo = null;
            _goldIcon = null;

            _bossPortrait = null;

            for (int index = 0; index < _userPortraits.Count; index++)
            {
                _userPortraits[index] = null;
            }
            for (int index = 0; index < _enemyPortraits.Count; index++)
            {
                _enemyPortraits[index] = null;
            }
            _userPortraits.Clear();
            _enemyPortraits.Clear();

            _friendMarkObject = null;

            _skillToolTip = null;

            base.OnDestroy();
        }
        /// <summary>
        /// Binds the widgets for the current dungeon and then hides the HUD. The dungeon processor
        /// type picks replay, tutorial or normal handling, and the region type picks which
        /// counters, timers and PvP parts exist. Each show Y is read from a part before the final
        /// ShowTopUI and ShowPortraits calls move it off screen, so the prefab layout defines where
        /// parts return.
        /// </summary>
        public override void OnInitialize()
        {
            // The menu popup is fetched by id and then again from the child named 110_Popup_Menu;
            // the field keeps the second lookup, and both delegates below attach to that instance.
            _dungeonMenuPopup = GetPart<DungeonMenuPopup>(Parts.DungeonMenuPopup);

            //파트 추가 작업전 개발 편의를 위해
            _dungeonMenuPopup = transform.FindChild("110_Popup_Menu").GetComponent<DungeonMenuPopup>();

            // Give-up from the menu runs SendAbandonDungeon, and the help entry opens the dungeon
            // help popup.
            _dungeonMenuPopup.giveUpFunc = SendAbandonDungeon;
            _dungeonMenuPopup.dungeonHelpFunc = OpenDungeonHelpPopup;
            _popupResultNormal = GetPart<DungeonResultPopup>(Parts.Popup_Result_Normal);
            _popupResultAdvent = GetPart<DungeonResultPopup>(Parts.Popup_Result_Advent);
            _popupResultHardmode = GetPart<DungeonResultPopup>(Parts.Popup_Result_Hardmode);
            _popupResultHellmode = GetPart<DungeonResultPopup>(Parts.Popup_Result_Hellmode);
            _popupResultPvP = GetPart<DungeonArenaResultPopup>(Parts.Popup_Result_PvP);
            _popupResultRaid = GetPart<DungeonRaidResultPopup>(Parts.Popup_Result_Raid);
            _dungeonReplayResultPopup = GetPart<DungeonReplayResultPopup>(Parts.Popup_Result_Replay);
            _challengeTowerResultPopup = GetPart<ChallengeTowerResultPopup>(Parts.Popup_Result_ChallengeTower);
            _challengeArenaResultPopup = GetPart<ChallengeArenaResultPopup>(Parts.Popup_Result_ChallengeArena);
            _dungeonHelpPopup = GetPart<DungeonHelpPopup>(Parts.Popup_DungeonHelp);
            _shopPopup = GetPart<ShopPopup>(Parts.Popup_Shop);
            _pvpMacroPopup = GetPart<PvPMacroPopup>(Parts.Popup_PvPMacro);
            _purchaseHelpPopup = GetPart<PurchaseHelpPopup>(Parts.Popup_PurchaseHelp);
            _pvpFocusOutPopup = GetPart<SystemPopup>(Parts.Popup_PvPFocusOut);
            _hackWarningPopup = GetPart<SystemPopup>(Parts.Popup_HackWarning);
            _autoLoopSystemPopup = GetPart<AutoLoopSystemPopup>(Parts.Popup_AutoLoopSystem);
            // The continue popup is centered and deactivated here, so it stays hidden until
            // OpenContinuePopup shows it.
            _continuePopup = GetPart<ContinuePopup>(Parts.Popup_Continue);
            _continuePopup.transform.localPosition = Vector3.zero;
            _continuePopup.gameObject.SetActive(false);

            // The skill tooltip is left active; OnClickUserPortrait and MoveUpPortrait use it
            // directly.
            _skillToolTip = GetPart<CreatureSkillTooltip>(Parts.SkillToolTip);
            _skillToolTip.gameObject.SetActive(true);

            _dungeonChatView = GetPart<ChattingView>(Parts.ChatView);

            // Replays get the speed, pause and leave controls and the enemy portraits, but no
            // menu, auto button or boss portrait, so those fields stay null for the whole replay.
            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon)
            {
                _speedButton = GetPart<UIButton>(Parts.SpeedButton);
                // The speed button's Y also serves the pause toggle and the leave button in
                // ShowTopUI.
                _speedBtnShowPosY = _speedButton.transform.localPosition.y;
                EventDelegate.Add(_speedButton.onClick, ChangeReplaySpeed);
                _speedLabel = _speedButton.transform.FindChild("Label").GetComponent<UILabel>();
                _speedLabel.gameObject.SetActive(true);

                // The label starts at the base game speed cast to int, wrapped in NGUI color tags;
                // with a base speed of 1 it reads x1.
                _sbTemp.Remove(0, _sbTemp.Length);
                _sbTemp.AppendFormat("[eed4b2]x[ffffff]{0}", (int)GameHandler.data.baseGameSpeed);
                _speedLabel.text = _sbTemp.ToString();

                // startsActive makes the toggle begin in its checked state; OnPauseToggle ignores
                // the first onChange call it receives, so that call does not pause the replay.
                _pauseToggle = GetPart<UIToggle>(Parts.PauseToggle);
                if (null != _pauseToggle)
                {
                    _pauseToggle.startsActive = true;
                }
                EventDelegate.Add(_pauseToggle.onChange, OnPauseToggle);

                _leaveButton = GetPart<UIButton>(Parts.LeaveButton);
                EventDelegate.Add(_leaveButton.onClick, ExitReplay);

                // Replays show both teams, so the four enemy portraits are bound in formation
                // order and share the leader's Y as their show Y.
                _enemyPortraits.Add(GetPart<InGamePortrait>(Parts.EnemyLeader));
                _enemyPortraits.Add(GetPart<InGamePortrait>(Parts.EnemyFirst));
                _enemyPortraits.Add(GetPart<InGamePortrait>(Parts.EnemySecond));
                _enemyPortraits.Add(GetPart<InGamePortrait>(Parts.EnemyThird));
                _enemyPortraitShowPosY = GetPart<InGamePortrait>(Parts.EnemyLeader).transform.position.y;
            }
            else
            {
                // Tutorial dungeons get a menu button, except the CombatBigboss tutorial, which
                // leaves _menuButton null; _isShowMenuButton then stays false and the menu popup
                // never opens.
                if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon)
                {
                    TutorialNo tutorialNo = TableDungeon.GetGameTutorialNo(GameHandler.data._currentDungeonNo);

                    if (tutorialNo != TutorialNo.CombatBigboss)
                    {
                        _menuButton = GetPart<UIButton>(Parts.MenuButton);
                        _menuBtnShowPosY = _menuButton.transform.position.y;
                    }
                }
                else
                {
                    _menuButton = GetPart<UIButton>(Parts.MenuButton);
                    _menuBtnShowPosY = _menuButton.transform.position.y;
                }

                if (_menuButton != null)
                    EventDelegate.Add(_menuButton.onClick, OpenMenuPopup);

                // The auto button has a Background child, which holds the speed label and is shown
                // only while AI mode is on, and a Checkmark child, which ApplyAutoSpeed shows only
                // while auto is off.
                _btnAuto = GetPart<UIButton>(Parts.AutoButton);
                EventDelegate.Add(_btnAuto.onClick, OnClick_AutoButton);
                _autoBtnBgObject = _btnAuto.transform.FindChild("Background").gameObject;
                _checkMarkSprite = _btnAuto.transform.FindChild("Checkmark").GetComponent<UISprite>();

                _autoBtnBgObject.SetActive(false);
                _autoSpeedLabel = _autoBtnBgObject.transform.FindChild("value").GetComponent<UILabel>();
                _autoBtnShowPosY = _btnAuto.transform.position.y;

                _bossPortrait = GetPart<InGamePortraitBigBoss>(Parts.BossPortrait);
                _bossPortraitShowPosY = _bossPortrait.transform.position.y;

                // The top auto speed comes from the VIP benefit table for the user's VIP level;
                // the battlefield branch below overrides it with the base game speed.
                _maxSpeed = TableVipBenefit.GetVipAutoSpeedRate(StorageUser.instance.vipLevel);

                // Challenge arena: a timer with a title, wave, kill and score counters and a gold
                // counter, each with its show Y recorded.
                if (GameHandler.data.regionType == RegionType.ChallengeArena)
                {
                    _challengeTimerObject = GetPart<GameObject>(Parts.ChallengeArena_Timer);
                    _challengeTimerShowPosY = _challengeTimerObject.transform.position.y;
                    // The timer's child labels are picked from the child dictionary by TimerParts
                    // keys; a missing key makes the dictionary indexer throw here.
                    Dictionary<int, GameObject> timerDic = UI.GetUIChildList<GameObject>(_challengeTimerObject);

                    _challengeTimerTitle = timerDic[(int)TimerParts.Title].GetComponent<UILabel>();
                    _challengeTimerMinLabel = timerDic[(int)TimerParts.min].GetComponent<UILabel>();
                    _challengeTimerSecLabel = timerDic[(int)TimerParts.sec].GetComponent<UILabel>();
                    _challengeTimerMiliSecLabel = timerDic[(int)TimerParts.miliSec].GetComponent<UILabel>();
                    _challengeTimerSemicolon01 = timerDic[(int)TimerParts.semicolon_01].GetComponent<UILabel>();
                    _challengeTimerSemicolon02 = timerDic[(int)TimerParts.semicolon_02].GetComponent<UILabel>();

                    _waveInfoObject = GetPart<GameObject>(Parts.ChallengeArena_WaveInfo);
                    _waveCountShowPosY = _waveInfoObject.transform.position.y;
                    Dictionary<int, GameObject> waveInfoDic = UI.GetUIChildList<GameObject>(_waveInfoObject);
                    _challengeArenaWaveCountLabel = waveInfoDic[1].GetComponent<UILabel>();
                    // The wave label starts at the wave count from game data, while kill, score
                    // and gold start at 0.
                    _challengeArenaWaveCountLabel.text = GameHandler.data.waveCount.ToString();

                    _killInfoObject = GetPart<GameObject>(Parts.ChallengeArena_KillInfo);
                    _killInfoShowPosY = _killInfoObject.transform.position.y;
                    Dictionary<int, GameObject> killInfoDic = UI.GetUIChildList<GameObject>(_killInfoObject);
                    _challengeArenaKillCountLabel = killInfoDic[1].GetComponent<UILabel>();
                    _challengeArenaKillCountLabel.text = "0";

                    _challengeArenaScoreRoot = GetPart<GameObject>(Parts.ChallengeArena_Score);
                    // The score root's child label stored under key 0 shows the score.
                    _challengeArenaScoreLabel = UI.GetUIChildList<UILabel>(_challengeArenaScoreRoot)[0];
                    _challengeArenaScoreLabel.text = "0";
                    _scoreShowPosY = _challengeArenaScoreRoot.transform.position.y;

                    GameObject goldInfoObj = GetPart<GameObject>(Parts.ChallengeArena_GoldInfo);
                    goldInfoObj.SetActive(true);
                    Dictionary<int, GameObject> goldInfoDic = UI.GetUIChildList<GameObject>(goldInfoObj);
                    _goldInfo = goldInfoDic[1].GetComponent<UILabel>();
                    _goldInfo.text = "0";
                    _goldIcon = goldInfoDic[2].GetComponent<UISprite>();
                    _goldBtnShowPosY = goldInfoObj.transform.position.y;
                }
                else if (GameHandler.data.regionType == RegionType.ChallengeTower)
                {
                    // Challenge tower: the timer labels without a title, plus the tile counter,
                    // whose Y becomes the top UI show Y. SetChallengeModeTimer and ShowTopUI both
                    // skip this timer in the tower region.
                    _challengeTimerObject = GetPart<GameObject>(Parts.ChallengeTower_Timer);
                    _challengeTimerShowPosY = _challengeTimerObject.transform.position.y;
                    Dictionary<int, GameObject> timerDic = UI.GetUIChildList<GameObject>(_challengeTimerObject);

                    _challengeTimerMinLabel = timerDic[(int)TimerParts.min].GetComponent<UILabel>();
                    _challengeTimerSecLabel = timerDic[(int)TimerParts.sec].GetComponent<UILabel>();
                    _challengeTimerMiliSecLabel = timerDic[(int)TimerParts.miliSec].GetComponent<UILabel>();
                    _challengeTimerSemicolon01 = timerDic[(int)TimerParts.semicolon_01].GetComponent<UILabel>();
                    _challengeTimerSemicolon02 = timerDic[(int)TimerParts.semicolon_02].GetComponent<UILabel>();

                    _tileInfoObject = GetPart<GameObject>(Parts.ChallengeTower_TileInfo);
                    _tileInfoObject.SetActive(true);
                    Dictionary<int, GameObject> tileDic = UI.GetUIChildList<GameObject>(_tileInfoObject);
                    _topUiShowPosY = _tileInfoObject.transform.position.y;

                    _areaCurrentLabel = tileDic[(int)TileInfoParts.areaCurrent].GetComponent<UILabel>();
                    _areaCountLabel = tileDic[(int)TileInfoParts.areaTotal].GetComponent<UILabel>();
                    _areaIcon = tileDic[(int)TileInfoParts.areaIcon].GetComponent<UISprite>();
                }
                else if (GameHandler.data.regionType == RegionType.BattleField)
                {
                    // On the battlefield all three speed entries end up equal, so every auto step
                    // runs at the base game speed.
                    _maxSpeed = GameHandler.data.baseGameSpeed;

                    // Battlefield: the countdown label, the enemy portraits and the PvP chat macro
                    // widgets.
                    _battleTimer = GetPart<UILabel>(Parts.BattleTimer);
                    _battleTimer.gameObject.SetActive(true);
                    _battleTimerShowPosY = _battleTimer.transform.position.y;

                    _enemyPortraits.Add(GetPart<InGamePortrait>(Parts.EnemyLeader));
                    _enemyPortraits.Add(GetPart<InGamePortrait>(Parts.EnemyFirst));
                    _enemyPortraits.Add(GetPart<InGamePortrait>(Parts.EnemySecond));
                    _enemyPortraits.Add(GetPart<InGamePortrait>(Parts.EnemyThird));
                    _enemyPortraitShowPosY = GetPart<InGamePortrait>(Parts.EnemyLeader).transform.position.y;

                    _pvpMacroButton = GetPart<UIButton>(Parts.PvPMacroButton);
                    EventDelegate.Add(_pvpMacroButton.onClick, OpenPvPMacroPopup);
                    _pvpMacroButtonShowPosY = _pvpMacroButton.transform.position.y;
                    _pvpMacroButton.gameObject.SetActive(true);

                    _pvpMacroBoxPlayerlabel = GetPart<UILabel>(Parts.PvPMacroBoxPlayerLabel);
                    _pvpMacroBoxEnemyLabel = GetPart<UILabel>(Parts.PvPMacroBoxEnemyLabel);

                    // Each macro label has a _PVPMacroBox child sprite that serves as the speech
                    // bubble the macro tweens fade.
                    _pvpPlayerBubbleSprite = _pvpMacroBoxPlayerlabel.transform.FindChild("_PVPMacroBox").GetComponent<UISprite>();
                    _pvpEnemyBubbleSprite = _pvpMacroBoxEnemyLabel.transform.FindChild("_PVPMacroBox").GetComponent<UISprite>();

                    // Both macro sprites draw from the Launched_SpriteAniAtlas atlas loaded from
                    // the effect NGUI path, and each carries a UISpriteAnimation used for animated
                    // macros.
                    GameObject macroGORoot = (GameObject)ResourceLoader.LoadResource(Util.Path.GetEffectNGUIPath(), Util.Path.GetEffectNGUIPrefabName("Launched_SpriteAniAtlas"));
                    UIAtlas macroAtlas = macroGORoot.GetComponent<UIAtlas>();

                    _pvpMacroBoxPlayerSprite = GetPart<UISprite>(Parts.PvPMacroBoxPlayerSprite);
                    _pvpMacroBoxPlayerSprite.atlas = macroAtlas;
                    _pvpMacroBoxEnemySprite = GetPart<UISprite>(Parts.PvPMacroBoxEnemySprite);
                    _pvpMacroBoxEnemySprite.atlas = macroAtlas;

                    _pvpMacroPlayerSpriteAni = _pvpMacroBoxPlayerSprite.GetComponent<UISpriteAnimation>();
                    _pvpMacroEnemySpriteAni = _pvpMacroBoxEnemySprite.GetComponent<UISpriteAnimation>();
                }
                else if (GameHandler.data.regionType == RegionType.Raid)
                {
                    // Raid: only the turn counter, and only when the part exists; its label is the
                    // child under key 1 and is filled at once from the player turn count.
                    _raidTurnInfoGObject = GetPart<GameObject>(Parts.RaidTunrInfo);
                    if (_raidTurnInfoGObject != null)
                    {
                        _labelRaidTurnCount = UI.GetUIChildList<UILabel>(_raidTurnInfoGObject)[1];
                        _raidTurnCountShowPosY = _labelRaidTurnCount.transform.position.y;
                        SetRaidTrunCount();
                    }
                }
                else
                {
                    // Every other region: area tile, bag and gold counters. The tile counter's Y
                    // becomes the top UI show Y, which the tile and bag widgets share.
                    _tileInfoObject = GetPart<GameObject>(Parts.TileInfo);
                    _tileInfoObject.SetActive(true);
                    Dictionary<int, GameObject> tileDic = UI.GetUIChildList<GameObject>(_tileInfoObject);
                    _topUiShowPosY = _tileInfoObject.transform.position.y;

                    _areaCurrentLabel = tileDic[(int)TileInfoParts.areaCurrent].GetComponent<UILabel>();
                    _areaCountLabel = tileDic[(int)TileInfoParts.areaTotal].GetComponent<UILabel>();
                    _areaIcon = tileDic[(int)TileInfoParts.areaIcon].GetComponent<UISprite>();

                    GameObject bagInfoObj = GetPart<GameObject>(Parts.BagInfo);
                    bagInfoObj.SetActive(true);
                    Dictionary<int, GameObject> bagInfoDic = UI.GetUIChildList<GameObject>(bagInfoObj);
                    _bagInfo = bagInfoDic[(int)BagInfoParts.bagLabel].GetComponent<UILabel>();
                    _bagIcon = bagInfoDic[(int)BagInfoParts.bagIcon].GetComponent<UISprite>();

                    GameObject goldInfoObj = GetPart<GameObject>(Parts.GoldInfo);
                    goldInfoObj.SetActive(true);
                    Dictionary<int, GameObject> goldInfoDic = UI.GetUIChildList<GameObject>(goldInfoObj);
                    _goldInfo = goldInfoDic[(int)GoldInfoParts.goldLabel].GetComponent<UILabel>();
                    _goldInfo.text = "0";
                    _goldIcon = goldInfoDic[(int)GoldInfoParts.goldIcon].GetComponent<UISprite>();
                    _goldBtnShowPosY = goldInfoObj.transform.position.y;
                }
            }

            //----------
            _speedStep[0] = GameHandler.data.baseGameSpeed; //x1
            // Auto steps index this table: entries 0 and 1 hold the base game speed and entry 2
            // the top speed. With a base speed of 1 and a top speed of 2, steps 0, 1 and 2 run at
            // 1, 1 and 2.
            _speedStep[1] = GameHandler.data.baseGameSpeed; //x1
            _speedStep[2] = _maxSpeed;                      //xn
            // Auto play starts at base speed and the auto label at x1; ApplyAutoSpeed rewrites
            // both later.
            _autoSpeed = GameHandler.data.baseGameSpeed;

            if (_autoSpeedLabel != null)
            {
                _sbTemp.Remove(0, _sbTemp.Length);
                _sbTemp.Append("x1");
                _autoSpeedLabel.text = _sbTemp.ToString();
            }
            //---------

            _userPortraits.Add(GetPart<InGamePortrait>(Parts.UserLeader));
            // With UserLeader added just above, the list holds leader, first, second and third in
            // that order, which SetUserCreaturePortrait relies on when it indexes by
            // (int)Formation.
            _userPortraits.Add(GetPart<InGamePortrait>(Parts.UserFirst));
            _userPortraits.Add(GetPart<InGamePortrait>(Parts.UserSecond));
            _userPortraits.Add(GetPart<InGamePortrait>(Parts.UserThird));
            _userPortraitShowPosY = GetPart<InGamePortrait>(Parts.UserLeader).transform.position.y;

            // When a friend creature joins, the friend mark shows its portrait: a Portrait prefab
            // is created under child key 3 at 65 percent scale with its level hidden, and child
            // key 4 is switched off.
            if (GSingleton<StorageDungeon>.instance.friendCreature != null)
            {
                _friendMarkObject = GetPart<GameObject>(Parts.FriendMark);
                _friendMarkObject.SetActive(true);
                _friendMarkShowPosY = _friendMarkObject.transform.position.y;
                Dictionary<int, GameObject> friendDic = UI.GetUIChildList<GameObject>(_friendMarkObject);
                GameObject portraitParent = friendDic[3];
                IconPortrait clonedPortraitScript = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", portraitParent.transform).GetComponent<IconPortrait>();
                clonedPortraitScript.SetPortrait(GSingleton<StorageDungeon>.instance.friendCreature);
                clonedPortraitScript.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
                clonedPortraitScript.EnableLevel(false);

                friendDic[4].SetActive(false);
            }


            // Collects each user portrait's 03_SkillCount child; a portrait without that child
            // adds nothing, so later entries shift down one index.
            Transform _tmpLeaderPortraitTransform = null;
            Transform _tmpSkillReadyTransform = null;
            for (int index = 0; index < _userPortraits.Count; index++)
            {
                _tmpLeaderPortraitTransform = _userPortraits[index].transform;
                if (_tmpLeaderPortraitTransform != null)
                {
                    _tmpSkillReadyTransform = _tmpLeaderPortraitTransform.FindChild("03_SkillCount");
                    if (_tmpSkillReadyTransform != null)
                    {
                        _skillReadyIconTfm.Add(_tmpSkillReadyTransform.gameObject);
                    }
                }
            }

            //DUNGEON 씬 진입과 동시에 UI 제거
            ShowTopUI(false, 0.0f);
            // Both calls pass a time of 0, so every bound widget snaps straight to its hide Y;
            // StartGameShowUICoroutine later tweens the widgets back in.
            ShowPortraits(false, 0);

            _audioSource = GetComponent<AudioSource>();

            //감사(심의)용 문구
            if (CreaturesConfig.serviceNation == ServiceNations.AUDIT)
            {
                //전장군단 감사
                Transform uiRootTrans = GameObject.Find("UI Root").transform;
                // In the AUDIT service nation the tip bar under UI Root is switched on and its
                // 01_Label shows the localized RestrictWarningMesseges text; a missing tip bar is
                // skipped.
                Transform tipTextBarTransform = uiRootTrans.FindChild("_TipTextBar");
                if (tipTextBarTransform != null)
                {
                    tipTextBarTransform.gameObject.SetActive(true);
                    UILabel warningTextLabel = tipTextBarTransform.FindChild("01_Label").GetComponent<UILabel>();
                    if (warningTextLabel != null)
                    {
                        warningTextLabel.text = Localization.Get("RestrictWarningMesseges");
                    }
                }
            }

            // The buff list is used only when it has exactly four sprite children, stored in key
            // order 1 to 4; with any other count _userBuffSpriteList stays empty and
            // SetUserBuffIcon returns early.
            _userBuffListGObject = GetPart<GameObject>(Parts.UserBuffList);
            if (_userBuffListGObject != null)
            {
                _userBuffListGrid = _userBuffListGObject.GetComponent<UIGrid>();
                Dictionary<int, UISprite> _userBuffSpriteDic = UI.GetUIChildList<UISprite>(_userBuffListGObject);
                if (_userBuffSpriteDic.Count == 4)
                {
                    for (int index = 1; index < 5; index++)
                    {
                        _userBuffSpriteList.Add(_userBuffSpriteDic[index]);
                    }
                }
            }

            GameObject chatButtonObj = GetPart<GameObject>(Parts.ChatButton);


            // Tutorial and arena dungeons hide the chat button. Elsewhere it is shown and a
            // ChatButtonUI is attached, which StartGameShowUICoroutine and EnableChatButton later
            // open.
            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon
                || GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon)
            {
                if (_chatbuttonUI != null)
                {
                    _chatbuttonUI.CloseUI();
                }

                chatButtonObj.SetActive(false);
            }
            else
            {
                chatButtonObj.SetActive(true);
                _chatbuttonUI = chatButtonObj.AddComponent<ChatButtonUI>();
            }
        }
        #endregion

        /// <summary>
        /// Called once the fight is ready to show its HUD. Tutorial dungeons keep the top bar
        /// hidden, and while a tutorial runs the portraits, boss portrait and chat button stay
        /// hidden as well.
        /// </summary>
        public void StartGameShowUICoroutine(float tweenTime)
        {
            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.TutorialDungeon)
            {
                ShowTopUI(true, tweenTime);
            }

            if (GameHandler.tutorial.isRunTutorial == false)
            {
                ShowPortraits(true, tweenTime);
                ShowBossPortrait(true, tweenTime);

                if (_chatbuttonUI != null)
                {
                    _chatbuttonUI.OpenUI(true);
                }
            }
        }

        /// <summary>
        /// Slides in only the auto button and leaves the rest of the top bar as it is; in tutorial
        /// dungeons this overload does nothing.
        /// </summary>
        public void ShowAutoButton(float time)
        {
            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.TutorialDungeon)
            {
                if (null != _btnAuto)
                    ShowUiTween(_btnAuto.gameObject, _autoBtnShowPosY, _topUiHidePosY, true, time);
            }
        }

        /// <summary>
        /// Shows or hides every bound top widget with the same time; unbound widgets are skipped,
        /// so one call works in every mode. With a time of 0 the move is instant; otherwise each
        /// widget tweens between its own show Y and its hide Y.
        /// </summary>
        public void ShowTopUI(bool isShow, float time)
        {
            // _isShowTopUIOpenDialog only follows calls made while no DialogPopup is open, so a
            // hide issued under a dialog leaves the remembered state as it was.
            if (!MonoSingleton<DialogPopup>.instance.isOpen)
            {
                _isShowTopUIOpenDialog = isShow;
            }

            _isShowTopUI = isShow;

            if (_tileInfoObject != null)
                ShowUiTween(_tileInfoObject, _topUiShowPosY, _topUiHidePosY, isShow, time);

            if (_bagInfo != null)
                ShowUiTween(_bagInfo.transform.parent.gameObject, _topUiShowPosY, _topUiHidePosY, isShow, time);

            if (_goldInfo != null)
                ShowUiTween(_goldInfo.transform.parent.gameObject, _goldBtnShowPosY, _topUiHidePosY, isShow, time);

            if (_waveInfoObject != null)
            {
                ShowUiTween(_waveInfoObject, _waveCountShowPosY, _topUiHidePosY, isShow, time);
            }

            if (_raidTurnInfoGObject != null)
            {
                ShowUiTween(_raidTurnInfoGObject, _raidTurnCountShowPosY, _topUiHidePosY, isShow, time);
            }

            // The tower timer stays in place; only the arena timer slides.
            if (_challengeTimerObject != null && GameHandler.data.regionType != RegionType.ChallengeTower)
            {
                ShowUiTween(_challengeTimerObject, _challengeTimerShowPosY, _topUiHidePosY, isShow, time);
            }

            if (_killInfoObject != null)
            {
                ShowUiTween(_killInfoObject, _killInfoShowPosY, _topUiHidePosY, isShow, time);
            }

            if (_challengeArenaScoreRoot != null)
            {
                ShowUiTween(_challengeArenaScoreRoot, _scoreShowPosY, _topUiHidePosY, isShow, time);
            }

            if (_pauseToggle != null)
            {
                ShowUiTween(_pauseToggle.transform.gameObject, _speedBtnShowPosY, _topUiHidePosY, isShow, time);
            }

            if (_leaveButton != null)
            {
                ShowUiTween(_leaveButton.transform.gameObject, _speedBtnShowPosY, _topUiHidePosY, isShow, time);
            }

            // ShowFriendMark does nothing when no friend creature was set up.
            ShowFriendMark(isShow, time);

            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.TutorialDungeon)
            {
                if (null != _btnAuto)
                    ShowUiTween(_btnAuto.gameObject, _autoBtnShowPosY, _topUiHidePosY, isShow, time);
            }

            // Showing a bound menu button is what first allows the menu popup to open.
            if (_menuButton != null)
            {
                ShowUiTween(_menuButton.gameObject, _menuBtnShowPosY, _topUiHidePosY, isShow, time);
                if (isShow == true)
                {
                    if (_isShowMenuButton == false)
                    {
                        _isShowMenuButton = true;
                    }
                }
            }

            if (null != _speedButton)
                ShowUiTween(_speedButton.gameObject, _speedBtnShowPosY, _topUiHidePosY, isShow, time);

            // The battle timer moves only for arena dungeon processors.
            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon)
            {
                if (null != _battleTimer)
                    ShowUiTween(_battleTimer.gameObject, _battleTimerShowPosY, _topUiHidePosY, isShow, time);
            }

            // The PvP macro button slides down to the user portrait hide Y rather than up, and
            // hiding it also closes an open macro popup.
            if (_pvpMacroButton != null && _pvpMacroPopup != null)
            {
                ShowUiTween(_pvpMacroButton.gameObject, _pvpMacroButtonShowPosY, _userPortraitHidePosY, isShow, time);
                if (isShow == false)
                {
                    if (_pvpMacroPopup.isOpen == true)
                        _pvpMacroPopup.ClosePopup();
                }
            }
        }

        /// <summary>
        /// Unlike ShowAutoButton(float), this overload can hide the button, and it does not skip
        /// tutorial dungeons.
        /// </summary>
        public void ShowAutoButton(bool isShow, float time)
        {
            if (_btnAuto != null)
                ShowUiTween(_btnAuto.gameObject, _autoBtnShowPosY, _topUiHidePosY, isShow, time);
        }

        /// <summary>
        /// The object is activated or deactivated first, but ShowUiTween then activates it again,
        /// so on hide the mark stays active and is moved to the top hide Y.
        /// </summary>
        public void ShowFriendMark(bool isShow, float time)
        {
            if (null != _friendMarkObject)
            {
                _friendMarkObject.SetActive(isShow);
                ShowUiTween(_friendMarkObject, _friendMarkShowPosY, _topUiHidePosY, isShow, time);
            }
        }

        /// <summary>
        /// On show, only portraits with a creature skill slide in, so empty formation slots stay
        /// off screen; on hide, every portrait slides out. User portraits move down to their hide Y
        /// and enemy portraits up to the top hide Y.
        /// </summary>
        public void ShowPortraits(bool isShow, float time)
        {
            for (int index = 0; index < _userPortraits.Count; index++)
            {
                if (isShow)
                {
                    if (_userPortraits[index].creatureSkill != null)
                    {
                        ShowUiTween(_userPortraits[index].gameObject, _userPortraitShowPosY, _userPortraitHidePosY, isShow, time);
                    }
                }
                else
                {
                    ShowUiTween(_userPortraits[index].gameObject, _userPortraitShowPosY, _userPortraitHidePosY, isShow, time);
                }
            }
            for (int index = 0; index < _enemyPortraits.Count; index++)
            {
                if (isShow)
                {
                    if (_enemyPortraits[index].creatureSkill != null)
                    {
                        ShowUiTween(_enemyPortraits[index].gameObject, _enemyPortraitShowPosY, _topUiHidePosY, isShow, time);
                    }
                }
                else
                {
                    ShowUiTween(_enemyPortraits[index].gameObject, _enemyPortraitShowPosY, _topUiHidePosY, isShow, time);
                }
            }
        }

        /// <summary>
        /// Only big boss and raid boss areas move the boss portrait; in other areas it stays
        /// wherever it already is.
        /// </summary>
        public void ShowBossPortrait(bool isShow, float time)
        {
            if (_bossPortrait != null)
            {
                if (GameHandler.data.GetAreaType() == AreaType.BigBoss
                    || GameHandler.data.GetAreaType() == AreaType.RaidBoss)
                {
                    ShowUiTween(_bossPortrait.gameObject, _bossPortraitShowPosY, _topUiHidePosY, isShow, time);
                }
            }
        }

        /// <summary>
        /// Activates the object, keeps its local x and z, and sets local y to the show or hide
        /// value. A time of 0 or less snaps it there; otherwise iTween moves it in local space,
        /// easing in on show and out on hide. Example: showing the gold counter with a time of 0.5
        /// moves it from its hide Y of 600 to its recorded show Y over half a second.
        /// </summary>
        void ShowUiTween(GameObject uiGameObject, float showPosY, float hidePosY, bool isShow, float time)
        {
            Vector3 targetPosition = Vector3.zero;

            uiGameObject.SetActive(true);
            targetPosition = uiGameObject.transform.localPosition;
            if (isShow)
            {
                targetPosition.y = showPosY;
                if (time <= 0.0f)
                {
                    uiGameObject.transform.localPosition = targetPosition;
                }
                else
                {
                    iTween.MoveTo(uiGameObject, iTween.Hash("position", targetPosition, "easeType", "easeInQuad", "time", time, "islocal", true));
                }
            }
            else
            {
                targetPosition.y = hidePosY;
                if (time <= 0.0f)
                {
                    uiGameObject.transform.localPosition = targetPosition;
                }
                else
                {
                    iTween.MoveTo(uiGameObject, iTween.Hash("position", targetPosition, "easeType", "easeOutQuad", "time", time, "islocal", true));
                }
            }
        }

        /// <summary>
        /// Same checks and tween as ShowBossPortrait; the isShow argument alone decides the
        /// direction.
        /// </summary>
        public void HideBigBossPortrait(bool isShow, float time)
        {
            if (_bossPortrait != null)
            {
                if (GameHandler.data.GetAreaType() == AreaType.BigBoss
                    || GameHandler.data.GetAreaType() == AreaType.RaidBoss)
                {
                    ShowUiTween(_bossPortrait.gameObject, _bossPortraitShowPosY, _topUiHidePosY, isShow, time);
                }
            }
        }

        /// <summary>
        /// Advances the auto-play option one step and applies it. Clicks are ignored during
        /// repetition battle, before the button is bound and while a skill is in use. The
        /// battlefield flips an on/off option, while raid and every other region step a stored
        /// AutoButtonStep that wraps to OFF when it reaches Max.
        /// </summary>
        public void OnClick_AutoButton()
        {
            if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
            {
                return;
            }

            if (_btnAuto == null)
            {
                return;
            }

            if (GameHandler.data.combatState == CombatState.UseSkill)
            {
                return;
            }

            // An open skill tooltip is closed out and the portraits restored before the mode
            // changes.
            if (_skillToolTip != null)
            {
                OnCancelClickUserPortrait();
            }

            switch (GameHandler.data.regionType)
            {
                case RegionType.BattleField:
                    if (StorageGameOption.instance.isEnableAutoPvP == true)
                    {
                        StorageGameOption.instance.isEnableAutoPvP = false;
                    }
                    else
                    {
                        StorageGameOption.instance.isEnableAutoPvP = true;
                    }
                    break;
                case RegionType.Raid:
                    StorageGameOption.instance.autoStateRaid++;
                    if ((int)StorageGameOption.instance.autoStateRaid >= (int)AutoButtonStep.Max)
                    {
                        StorageGameOption.instance.autoStateRaid = AutoButtonStep.OFF;
                    }
                    break;
                default:
                    // The story counter checks STEP01 first, so the wrap check runs only for other
                    // values; reaching STEP01 in the CombatAuto tutorial also closes the tutorial
                    // help text.
                    StorageGameOption.instance.autoStateStory++;
                    if (StorageGameOption.instance.autoStateStory == AutoButtonStep.STEP01)
                    {
                        if (TableDungeon.GetGameTutorialNo(GameHandler.data._currentDungeonNo) == TutorialNo.CombatAuto)
                        {
                            GameHandler.tutorial.CloseTutorialHelpText();
                        }
                    }
                    else if ((int)StorageGameOption.instance.autoStateStory >= (int)AutoButtonStep.Max)
                    {
                        StorageGameOption.instance.autoStateStory = AutoButtonStep.OFF;
                    }
                    break;
            }

            // Tutorial dungeons also step their own counter, which ApplyAutoSpeed uses in place of
            // the stored option.
            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon)
            {
                _autoButtonStepForTutorial++;
                if (_autoButtonStepForTutorial >= AutoButtonStep.Max)
                {
                    _autoButtonStepForTutorial = AutoButtonStep.OFF;
                }

                if (TableDungeon.GetGameTutorialNo(GameHandler.data._currentDungeonNo) == TutorialNo.CombatAuto)
                {
                    GameHandler.tutorial.CloseTutorialHelpText();
                }
            }

            ApplyAutoSpeed();
        }

        /// <summary>
        /// Turns the current auto option into player AI mode, the auto button's look and the time
        /// scale. The step comes from the region's stored option, is forced to STEP02 in repetition
        /// battle in every region but battlefield and raid, and is replaced by the tutorial counter
        /// in tutorial dungeons.
        /// </summary>
        public void ApplyAutoSpeed()
        {
            AutoButtonStep autoStep = AutoButtonStep.OFF;
            switch (GameHandler.data.regionType)
            {
                case RegionType.BattleField:
                    if (StorageGameOption.instance.isEnableAutoPvP == true)
                    {
                        autoStep = AutoButtonStep.STEP01;
                    }
                    else
                    {
                        autoStep = AutoButtonStep.OFF;
                    }
                    break;
                case RegionType.Raid:
                    autoStep = StorageGameOption.instance.autoStateRaid;
                    break;
                default:
                    autoStep = StorageGameOption.instance.autoStateStory;

                    if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
                    {
                        autoStep = AutoButtonStep.STEP02;
                    }
                    break;
            }
            _sbTemp.Remove(0, _sbTemp.Length);

            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon)
            {
                autoStep = _autoButtonStepForTutorial;
            }

            // OFF turns AI mode off and shows the checkmark. STEP01 and STEP02 turn it on, hide
            // the checkmark and write the speed label: STEP01 shows x1, except on the battlefield,
            // where it shows the VIP display for level 1, and STEP02 shows the display for the
            // user's VIP level.
            switch (autoStep)
            {
                case AutoButtonStep.OFF:
                    GameHandler.data.isPlayerAIMode = false;
                    if (_checkMarkSprite != null)
                    {
                        _checkMarkSprite.gameObject.SetActive(true);
                    }
                    break;
                case AutoButtonStep.STEP01:
                    GameHandler.data.isPlayerAIMode = true;
                    if (_checkMarkSprite != null)
                    {
                        _checkMarkSprite.gameObject.SetActive(false);
                    }
                    if (_autoSpeedLabel != null)
                    {
                        if (GameHandler.data.regionType == RegionType.BattleField)
                        {
                            _sbTemp.Append("x");
                            _sbTemp.Append(TableVipBenefit.GetVipSpeedDisplay(1));
                            _autoSpeedLabel.text = _sbTemp.ToString();
                        }
                        else
                        {
                            _sbTemp.Append("x1");
                            _autoSpeedLabel.text = _sbTemp.ToString();
                        }
                    }
                    break;
                case AutoButtonStep.STEP02:
                    GameHandler.data.isPlayerAIMode = true;
                    if (_checkMarkSprite != null)
                    {
                        _checkMarkSprite.gameObject.SetActive(false);
                    }
                    if (_autoSpeedLabel != null)
                    {
                        _sbTemp.Append("x");
                        _sbTemp.Append(TableVipBenefit.GetVipSpeedDisplay(GSingleton<StorageUser>.instance.vipLevel));
                        _autoSpeedLabel.text = _sbTemp.ToString();
                    }
                    break;
            }

            // The background holding the speed label is shown exactly when AI mode is on.
            if (_autoBtnBgObject != null)
            {
                _autoBtnBgObject.SetActive(GameHandler.data.isPlayerAIMode);
            }

            // Sets both the live time scale and the resume speed that UnPauseGame uses, taken from
            // the step's table entry.
            Time.timeScale = _autoSpeed = _speedStep[(int)autoStep];

            // When auto is applied while the game waits for a tile selection, the AI callback runs
            // right away.
            if (GameHandler.data.combatState == CombatState.SelectTile && _directRunPlayerAI != null)
            {
                _directRunPlayerAI.Invoke();
            }
        }

        /// <summary>
        /// Handler for the replay pause toggle. It flips pause based on _isPause rather than on the
        /// toggle's value, and the first call after setup is only recorded.
        /// </summary>
        void OnPauseToggle()
        {
            if (_pauseToggle == null)
                return;

            if (_isInitPauseToggle == false)
            {
                _isInitPauseToggle = true;
                return;
            }

            if (_isPause == false)
            {
                PauseGame();
            }
            else
            {
                UnPauseGame();
            }
        }

        /// <summary>
        /// Stops scaled time, freezes the damage numbers and pauses iTween on the direction object
        /// and both cameras; UnPauseGame undoes each of these steps.
        /// </summary>
        public void PauseGame()
        {
            Time.timeScale = 0.0f;
            _isPause = true;
            GameHandler.damage.PauseAllDamageFont();

            iTween.Pause(GameHandler.direction.gameObject);
            iTween.Pause(GameHandler.direction.mainCameraGObject);
            iTween.Pause(GameHandler.direction.uiCameraGObject);
        }

        /// <summary>
        /// Restores _autoSpeed rather than 1, so the game resumes at the auto or replay speed
        /// chosen before or during the pause.
        /// </summary>
        public void UnPauseGame()
        {
            Time.timeScale = _autoSpeed;
            _isPause = false;
            GameHandler.damage.ResumeAllDamageFont();
            iTween.Resume(GameHandler.direction.gameObject);
            iTween.Resume(GameHandler.direction.mainCameraGObject);
            iTween.Resume(GameHandler.direction.uiCameraGObject);
        }

        /// <summary>
        /// Shows whole seconds on the battlefield countdown; negative values display as 0.
        /// </summary>
        public void SetTimer(int time)
        {
            if (null != _battleTimer)
            {
                if (time < 0)
                {
                    time = 0;
                }
                _battleTimer.text = (time).ToString();
            }
        }

        /// <summary>
        /// Recolors all six timer labels, assigning only where the color differs. All six must be
        /// bound, which only the challenge arena branch of OnInitialize does; the tower branch
        /// leaves the title null.
        /// </summary>
        public void SetChallengeModeTimerColor(Color newColor)
        {
            if (_challengeTimerTitle.color != newColor)
            {
                _challengeTimerTitle.color = newColor;
            }
            if (_challengeTimerMinLabel.color != newColor)
            {
                _challengeTimerMinLabel.color = newColor;
            }
            if (_challengeTimerSecLabel.color != newColor)
            {
                _challengeTimerSecLabel.color = newColor;
            }
            if (_challengeTimerMiliSecLabel.color != newColor)
            {
                _challengeTimerMiliSecLabel.color = newColor;
            }
            if (_challengeTimerSemicolon01.color != newColor)
            {
                _challengeTimerSemicolon01.color = newColor;
            }
            if (_challengeTimerSemicolon02.color != newColor)
            {
                _challengeTimerSemicolon02.color = newColor;
            }
        }

        /// <summary>
        /// Splits a time in seconds into minutes, seconds and hundredths for the arena timer.
        /// Example: 75.5 gives min 1, sec 15 and 75.5 % 75 = 0.5, so 50, shown as 01, 15 and 50.
        /// </summary>
        public void SetChallengeModeTimer(float time)
        {
            if (GameHandler.data.regionType == RegionType.ChallengeTower)
            {
                return;
            }

            if (_challengeTimerObject == null)
            {
                return;
            }

            // A time of zero or less shows 00 in all three fields.
            if (time <= 0)
            {
                _sbTemp.Remove(0, _sbTemp.Length);
                _sbTemp.AppendFormat("{0:D2}", 0);
                _challengeTimerMinLabel.text = _sbTemp.ToString();
                _challengeTimerSecLabel.text = _sbTemp.ToString();
                _challengeTimerMiliSecLabel.text = _sbTemp.ToString();
            }
            else
            {
                int min = (int)(time / 60.0f);
                int sec = (int)(time % 60.0f);
                int miliSec = 0;
                // Below one second (int)time is 0, and a float modulo by 0 gives NaN, so the
                // hundredths come straight from time times 100: 0.25 shows as 25.
                if (time < 1.0f)
                {
                    miliSec = (int)(time * 100.0f);
                }
                else
                {
                    miliSec = (int)((time % (int)(time)) * 100.0f);
                }

                _sbTemp.Remove(0, _sbTemp.Length);
                _sbTemp.AppendFormat("{0:D2}", min);
                _challengeTimerMinLabel.text = _sbTemp.ToString();

                _sbTemp.Remove(0, _sbTemp.Length);
                _sbTemp.AppendFormat("{0:D2}", sec);
                _challengeTimerSecLabel.text = _sbTemp.ToString();

                _sbTemp.Remove(0, _sbTemp.Length);
                _sbTemp.AppendFormat("{0:D2}", miliSec);
                _challengeTimerMiliSecLabel.text = _sbTemp.ToString();

                // At 30 seconds or less the arena timer turns red; nothing in this class turns it
                // back.
                if (time <= 30.0f)
                {
                    if (GameHandler.data.regionType == RegionType.ChallengeArena)
                    {
                        SetChallengeModeTimerColor(new Color(1.0f, 0.0f, 0.0f));
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation; confirming fades out and returns to the contents scene.
        /// </summary>
        public void ExitReplay()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_EndReplay", "Cont_EndReplayExplain", true);
            GlobalSystemPopup.SetConfirmationFunc(GotoContentsScene);
        }

        /// <summary>
        /// Confirm action of the replay result popup: closes the popup and hands control to the
        /// rewind callback when one was set.
        /// </summary>
        void ReWindReplay()
        {
            _dungeonReplayResultPopup.ClosePopup();

            if (_rewindReplayFunc != null)
            {
                _rewindReplayFunc();
            }
        }

        /// <summary>
        /// Cycles the replay speed 1, 2, 4 and back to 1; any other value, such as a base speed
        /// that is none of these, is left unchanged. A paused time scale of 0 is kept, and the new
        /// speed takes effect when UnPauseGame restores _autoSpeed.
        /// </summary>
        void ChangeReplaySpeed()
        {
            if (_autoSpeed == 1.0f)
            {
                _autoSpeed = 2.0f;
            }
            else if (_autoSpeed == 2.0f)
            {
                _autoSpeed = 4.0f;
            }
            else if (_autoSpeed == 4.0f)
            {
                _autoSpeed = 1.0f;
            }

            if (Time.timeScale != 0.0f)
            {
                Time.timeScale = _autoSpeed;
            }

            _sbTemp.Remove(0, _sbTemp.Length);
            _sbTemp.AppendFormat("[eed4b2]x[ffffff]{0}", (int)_autoSpeed);
            _speedLabel.text = _sbTemp.ToString();
        }

        /// <summary>
        /// Returns the replay speed to the base game speed, applying it to Time.timeScale even when
        /// that is 0, and rewrites the speed label.
        /// </summary>
        public void ResetReplaySpeed()
        {
            _autoSpeed = GameHandler.data.baseGameSpeed;
            Time.timeScale = _autoSpeed;

            _sbTemp.Remove(0, _sbTemp.Length);
            _sbTemp.AppendFormat("[eed4b2]x[ffffff]{0}", (int)_autoSpeed);
            _speedLabel.text = _sbTemp.ToString();
        }

        public void SetPauseButtonDelegate(EventDelegate.Callback func)
        {
            if (null != _menuButton && GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon)
            {
                EventDelegate.Add(_menuButton.onClick, func);
            }
        }

        /// <summary>
        /// Reports the raid attempt to the game server. Damage is the boss HP stored for the raid
        /// minus the current HP of the first enemy creature, or the whole stored HP when the enemy
        /// team is empty. Example: a stored 50000 with the boss now at 12000 sends 38000. Each
        /// player creature's base stats go into read_data. The same damage and read_data code also
        /// appears in both abandon methods, so keep the three in step.
        /// </summary>
        public void SendRaidResult()
        {
            GameHandler.dungeonUI._isSendGiveUp = true;
            // Index 0 is read only when the red team is not empty. The zero-count branch below
            // handles an empty team.
            CreatureActivatior bossCreature = GameHandler.data.redTeamCreatures.Count > 0 ? GameHandler.data.redTeamCreatures[0] : null;

            _raidDamage = 0;

            float curHP = StorageDungeon.instance.raidBossHp;

            if (GameHandler.data.redTeamCreatures.Count == 0)
            {
                _raidDamage = curHP;
            }
            else
            {
                _raidDamage = curHP - bossCreature.GetCreatureHp();
            }

            creatures.Request request = new creatures.Request();
            request.raid_id = StorageDungeon.instance.currentRaidId;
            // The float damage is truncated to int for the request.
            request.damage = (int)_raidDamage;

            if (request.read_data == null)
                request.read_data = new List<creatures.Request.ReadData>();

            CreatureData data = null;

            for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; ++i)
            {
                data = GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().creaturedata;

                creatures.Request.ReadData readData = new creatures.Request.ReadData();
                readData.creature_id = data.creatureId;
                readData.attack = Util.GameContents.GetCreatureBaseAttack(data);
                readData.defence = Util.GameContents.GetCreatureBaseDefense(data);
                readData.hp = Util.GameContents.GetCreatureBaseHp(data);
                readData.critical = Util.GameContents.GetCreatureCriticalChance(data);
                readData.level = data.level;
                readData.plus_level = data.upgradePlus;
                readData.transcendence_level = data.transLevel;

                request.read_data.Add(readData);
            }

            // ResponseEndTryingRaid handles the reply and closes the wait collider with id 10002.
            SendGameServer(creatures.C2S_Command.END_TRYING_RAID, request, ResponseEndTryingRaid, false);
        }

        /// <summary>
        /// Handles the end-of-raid reply. A read-data error opens the hack warning popup. A missing
        /// or already ended raid shows an error popup titled ! with the error code's name, then
        /// leaves for the contents scene. Any other code, success included, ends combat and opens
        /// the raid result with the server's damage total.
        /// </summary>
        void ResponseEndTryingRaid(creatures.Response msg)
        {
            WaitCollider.Close(10002);

            creatures.ErrorCode error = (creatures.ErrorCode)msg.error_code;
            switch (error)
            {
                case creatures.ErrorCode.kReadData:
                    OpenHackWarningPopup();
                    break;

                case creatures.ErrorCode.kNotExistRaid:
                case creatures.ErrorCode.kEndRaid:
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("!", error.ToString(), false);
                    GlobalSystemPopup.SetCloseAfterFunc(GotoContentsScene);
                    break;

                default:
                    GameHandler.data.combatState = CombatState.Result;

                    _popupResultRaid.totalDamage = msg.raid_damage;
                    _popupResultRaid.OpenPopup(false);
                    break;
            }
        }

        /// <summary>
        /// Reply to the battlefield give-up: marks the give-up as sent and releases the wait
        /// collider that the sender opened.
        /// </summary>
        void ResponseGiveUp(creatures.Response msg)
        {
            GameHandler.dungeonUI._isSendGiveUp = true;
            WaitCollider.Close(10002);
        }

        /// <summary>
        /// Abandon request sent when the purchase help popup closes after a declined continue or
        /// certain defeats. It picks the server command by region, as SendAbandonDungeon does, but
        /// also marks the give-up as sent and runs during tutorials. It leaves the friend creature,
        /// menu popup, result state and buff list as they are, and deletes the save data in every
        /// case.
        /// </summary>
        void SendAbandonDungeonByPurchaseHelpPopup()
        {
            GameHandler.dungeonUI._isSendGiveUp = true;
            WaitCollider.Open(10002);
            creatures.Request request = new creatures.Request();
            request.serial = (int)MiscCommand.ABANDON_DUNGEON;

            // Battlefield gives up on the arena server, and raid reports damage as SendRaidResult
            // does. Challenge arena, challenge tower and every other region send their own abandon
            // command, which ResponseAbandonDungeon answers.
            if (GameHandler.data.regionType == RegionType.BattleField)
            {
                SendArenaServer(creatures.C2S_Command.GIVE_UP, request, ResponseGiveUp);
            }
            else if (GameHandler.data.regionType == RegionType.Raid)
            {
                CreatureActivatior bossCreature = GameHandler.data.redTeamCreatures.Count > 0 ? GameHandler.data.redTeamCreatures[0] : null;
                _raidDamage = 0;
                float curHP = StorageDungeon.instance.raidBossHp;

                if (GameHandler.data.redTeamCreatures.Count == 0)
                {
                    _raidDamage = curHP;
                }
                else
                {
                    _raidDamage = curHP - bossCreature.GetCreatureHp();
                }
                request.raid_id = StorageDungeon.instance.currentRaidId;
                request.damage = (int)_raidDamage;

                if (request.read_data == null)
                    request.read_data = new List<creatures.Request.ReadData>();

                CreatureData data = null;

                for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; ++i)
                {
                    data = GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().creaturedata;

                    creatures.Request.ReadData readData = new creatures.Request.ReadData();
                    readData.creature_id = data.creatureId;
                    readData.attack = Util.GameContents.GetCreatureBaseAttack(data);
                    readData.defence = Util.GameContents.GetCreatureBaseDefense(data);
                    readData.hp = Util.GameContents.GetCreatureBaseHp(data);
                    readData.critical = Util.GameContents.GetCreatureCriticalChance(data);
                    readData.level = data.level;
                    readData.plus_level = data.upgradePlus;
                    readData.transcendence_level = data.transLevel;
                    request.read_data.Add(readData);
                }

                SendGameServer(creatures.C2S_Command.END_TRYING_RAID, request, ResponseEndTryingRaid, false);
            }
            else if (GameHandler.data.regionType == RegionType.ChallengeArena)
            {
                SendGameServer(creatures.C2S_Command.ABANDON_CHALLENGE_ARENA, request, ResponseAbandonDungeon);
            }
            else if (GameHandler.data.regionType == RegionType.ChallengeTower)
            {
                SendGameServer(creatures.C2S_Command.ABANDON_CHALLENGE_TOWER, request, ResponseAbandonDungeon);
            }
            else
            {
                SendGameServer(creatures.C2S_Command.ABANDON_DUNGEON, request, ResponseAbandonDungeon);
            }
            // Save data is deleted as soon as the request is sent, without waiting for the reply.
            GameHandler.data.DeleteSaveData();
        }

        /// <summary>
        /// Give-up from the menu. It does nothing while a tutorial runs. Otherwise it clears the
        /// friend creature, opens the wait collider 10002 that the reply closes, sends the region's
        /// abandon command, closes the menu, deletes the save data and marks the result as
        /// AbandonDungeon.
        /// </summary>
        void SendAbandonDungeon()
        {
            // 풀팩 튜토리얼(대장무기 튜토리얼)에서 사용시 메모리가 증가하는 문제가 있어 추가
            if (GameHandler.tutorial.isRunTutorial)
            {
                return;
            }

            GSingleton<StorageDungeon>.instance.friendCreature = null;
            WaitCollider.Open(10002);
            creatures.Request request = new creatures.Request();
            request.serial = (int)MiscCommand.ABANDON_DUNGEON;

            if (GameHandler.data.regionType == RegionType.BattleField)
            {
                SendArenaServer(creatures.C2S_Command.GIVE_UP, request, ResponseGiveUp);
            }
            else if (GameHandler.data.regionType == RegionType.Raid)
            {
                CreatureActivatior bossCreature = GameHandler.data.redTeamCreatures.Count > 0 ? GameHandler.data.redTeamCreatures[0] : null;
                _raidDamage = 0;
                float curHP = StorageDungeon.instance.raidBossHp;

                if (GameHandler.data.redTeamCreatures.Count == 0)
                {
                    _raidDamage = curHP;
                }
                else
                {
                    _raidDamage = curHP - bossCreature.GetCreatureHp();
                }
                request.raid_id = StorageDungeon.instance.currentRaidId;
                request.damage = (int)_raidDamage;

                if (request.read_data == null)
                    request.read_data = new List<creatures.Request.ReadData>();

                CreatureData data = null;

                for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; ++i)
                {
                    data = GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().creaturedata;

                    creatures.Request.ReadData readData = new creatures.Request.ReadData();
                    readData.creature_id = data.creatureId;
                    readData.attack = Util.GameContents.GetCreatureBaseAttack(data);
                    readData.defence = Util.GameContents.GetCreatureBaseDefense(data);
                    readData.hp = Util.GameContents.GetCreatureBaseHp(data);
                    readData.critical = Util.GameContents.GetCreatureCriticalChance(data);
                    readData.level = data.level;
                    readData.plus_level = data.upgradePlus;
                    readData.transcendence_level = data.transLevel;
                    request.read_data.Add(readData);
                }

                SendGameServer(creatures.C2S_Command.END_TRYING_RAID, request, ResponseEndTryingRaid, false);
            }
            else if (GameHandler.data.regionType == RegionType.ChallengeArena)
            {
                SendGameServer(creatures.C2S_Command.ABANDON_CHALLENGE_ARENA, request, ResponseAbandonDungeon);
            }
            else if (GameHandler.data.regionType == RegionType.ChallengeTower)
            {
                SendGameServer(creatures.C2S_Command.ABANDON_CHALLENGE_TOWER, request, ResponseAbandonDungeon);
            }
            else
            {
                SendGameServer(creatures.C2S_Command.ABANDON_DUNGEON, request, ResponseAbandonDungeon);
            }

            // The menu closes right after the request goes out, before any reply;
            // ResponseAbandonDungeon later leaves the scene.
            _dungeonMenuPopup.ClosePopup();
            GameHandler.data.DeleteSaveData();
            StorageDungeon.instance.dungeonResultState = DungeonResultState.AbandonDungeon;

            // The buff list survives only in repetition battle; OpenResult applies the same rule.
            if (StorageDungeon.instance.userBuffList.Count > 0 && GSingleton<StorageUser>.instance.IsRepetitionBattle == false)
            {
                StorageDungeon.instance.userBuffList.Clear();
            }
        }

        /// <summary>
        /// Reply to each abandon command sent with this callback: releases the wait collider and
        /// leaves for the contents scene whatever the error code.
        /// </summary>
        void ResponseAbandonDungeon(creatures.Response msg)
        {
            WaitCollider.Close(10002);

            GotoContentsScene();
        }

        /// <summary>
        /// Matches the last purchased product against the continue and raid last-attack gem
        /// products. A continue only updates the gem count, since ContinuePlay has already resumed
        /// play. A last attack closes its popup, runs the last-attack effect coroutine and updates
        /// the gem count. Other products are ignored.
        /// </summary>
        void ResponseBuyShopItem(creatures.Response msg)
        {
            if (PurchaseManager.lastPurchaseItemNo == TableInitCost.GetContinuePlayGem(1))
            {
                GSingleton<StorageUser>.instance.gem = msg.server_gem;
            }
            else if (PurchaseManager.lastPurchaseItemNo == TableInitCost.GetRaidLastAttackGem(1))
            {
                _lastAttackPopup.ClosePopup();
                StartCoroutine(GameHandler.skillEffect.RaidLastAttackCoroutine());
                GSingleton<StorageUser>.instance.gem = msg.server_gem;
            }
        }

        /// <summary>
        /// End-of-battle entry point. It hides the HUD at once, resets the time scale to base,
        /// clears per-run state and saves options outside tutorials, then routes by result state
        /// and region. Give-up is checked first in every region; then battlefield, raid, arena and
        /// tower go by region, and the remaining regions by victory or defeat.
        /// </summary>
        public void OpenResult()
        {
            ShowTopUI(false, 0.0f);
            ShowPortraits(false, 0.0f);
            Time.timeScale = GameHandler.data.baseGameSpeed;
            GameHandler.tutorial.CloseTutorialHelpText();

            if (StorageDungeon.instance.userBuffList.Count > 0 && GSingleton<StorageUser>.instance.IsRepetitionBattle == false)
            {
                StorageDungeon.instance.userBuffList.Clear();
            }

            GameHandler.direction.EnableDungeonTextRoot(false);
            StorageDungeon.instance.friendCreature = null;

            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.TutorialDungeon)
            {
                GSingleton<StorageGameOption>.instance.Save();
            }

            if (GameHandler.data.resultState == ResultState.Giveup)
            {
                OpenContinuePopup();
            }
            else if (GameHandler.data.regionType == RegionType.BattleField)
            {
                OpenPvPResultPopup();
            }
            else if (GameHandler.data.regionType == RegionType.Raid)
            {
                // A raid win sends the result at once; a raid loss may first offer a paid last
                // attack.
                if (GameHandler.data.resultState == ResultState.Victory)
                {
                    SendRaidResult();
                }
                else if (GameHandler.data.resultState == ResultState.Defeat)
                {
                    OpenRaidResult();
                }
            }
            else if (GameHandler.data.regionType == RegionType.ChallengeArena)
            {
                // The arena always goes through its result popup's clear request, win or lose.
                RequestClearChallengeArena();
            }
            else if (GameHandler.data.regionType == RegionType.ChallengeTower)
            {
                if (GameHandler.data.resultState == ResultState.Victory)
                {
                    RequestClearChallengeTower();
                }
                else if (GameHandler.data.resultState == ResultState.Defeat)
                {
                    // A lost tower run goes straight to the purchase help popup, whose close
                    // abandons the run.
                    OpenPurchaseHelpPopupByContinuePopup();
                }
            }
            else if (GameHandler.data.resultState == ResultState.Victory)
            {
                if (GameHandler.data.regionType == RegionType.Advent)
                {
                    _popupResultAdvent.OpenPopup(true);
                }
                else if (GameHandler.data.regionType == RegionType.Hard)
                {
                    _popupResultHardmode.OpenPopup(true);
                }
                else if (GameHandler.data.regionType == RegionType.Hell)
                {
                    _popupResultHellmode.OpenPopup(true);
                }
                else
                {
                    _popupResultNormal.OpenPopup(true);
                }
            }
            else if (GameHandler.data.resultState == ResultState.Defeat)
            {
                // A story defeat closes the auto-loop popup; with no VIP continues left, it skips
                // the continue offer and goes to purchase help.
                if (_autoLoopSystemPopup != null)
                {
                    _autoLoopSystemPopup.ClosePopup();
                }

                if (GameHandler.data.vipContinueCount == 0)
                {
                    OpenPurchaseHelpPopupByContinuePopup();
                    return;
                }

                OpenContinuePopup();
            }
        }

        /// <summary>
        /// Replays reuse this path: their result popup's confirm rewinds the replay and its cancel
        /// returns to the contents scene.
        /// </summary>
        public void OpenPvPResultPopup()
        {
            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon)
            {
                _dungeonReplayResultPopup.OpenPopup(false);
                _dungeonReplayResultPopup.SetConfirmationFunc(ReWindReplay);
                _dungeonReplayResultPopup.SetCancelFunc(GotoContentsScene);
            }
            else
            {
                _popupResultPvP.OpenPopup(false);
            }
        }

        /// <summary>
        /// Rolls for the paid last-attack offer after a raid loss. The chance is the raid's table
        /// rate plus the VIP bonus, compared with a draw from GetRandom(1, 10001), so it is on a
        /// scale of ten thousand: a rate of 500 plus a bonus of 100 offers the attack when the draw
        /// is 600 or less. Without the offer the result is sent at once.
        /// </summary>
        public void OpenRaidResult()
        {
            bool openLastAttackPopup = false;

            int chance = TableRaidList.GetGemAttackActiveRate(GSingleton<StorageDungeon>.instance.currentRaidTableNo);

            chance += TableVipBenefit.GetVipGemAttackChance(GSingleton<StorageUser>.instance.vipLevel);

            int randomNumber = Util.RANDOM.GetRandom(1, 10001);
            if (randomNumber <= chance)
            {
                openLastAttackPopup = true;
            }

            if (openLastAttackPopup == true)
            {
                // The popup is fetched on first use and kept for later calls.
                if (null == _lastAttackPopup)
                {
                    _lastAttackPopup = GetPart<LastAttackPopup>(Parts.Popup_LastAttack);
                }

                // The shown price is the shop's cost amount for the base last-attack product.
                // Confirm buys when the user already has that many gems and otherwise goes to the
                // shop; cancel sends the result.
                int baseCost = TableInitCost.GetRaidLastAttackGem(1);
                int amount = TableShop.GetBuyCostAmount(baseCost);
                _lastAttackPopup.OpenLastAttackPopup();
                _lastAttackPopup.SetCostValue(amount, ItemType.Gem);
                _lastAttackPopup.SetLeftGemCount(GSingleton<StorageUser>.instance.gem);
                if (GSingleton<StorageUser>.instance.gem >= amount)
                {
                    _lastAttackPopup.SetConfirmationFunc(RequestLastAttack);
                }
                else
                {
                    _lastAttackPopup.SetConfirmationFunc(OpenNoGemsWarningPopup);
                }
                _lastAttackPopup.SetCancelFunc(SendRaidResult);
            }
            else
            {
                SendRaidResult();
            }
        }

        /// <summary>
        /// Opens the charge shop and reopens the last-attack popup when the shop closes; without a
        /// shop popup, a not-enough-gems notice does the same. The second OpenPopup call here is
        /// what sets the close action.
        /// </summary>
        void OpenNoGemsWarningPopup()
        {
            GameHandler.dungeonUI.OpenDungeonShopPopup();

            if (null != _shopPopup)
            {
                _shopPopup.OpenPopup(ShopCategory.Charge, true);
                _shopPopup.SetCloseAfterFunc(OpenNoGemLastAttackPopup);
            }
            else
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGemInDungeon", false);
                GlobalSystemPopup.SetCloseAfterFunc(OpenNoGemLastAttackPopup);
            }
        }

        void OpenDungeonHelpPopup()
        {
            if (null != _dungeonHelpPopup)
            {
                _dungeonHelpPopup.OpenPopup(false);
            }
        }

        public void OpenDungeonShopPopup()
        {
            if (null != _shopPopup)
            {
                _shopPopup.OpenPopup(ShopCategory.Charge, true);
            }
        }

        /// <summary>
        /// Also hides the skill-ready markers of living user portraits whose skill stack is full.
        /// </summary>
        void OpenPvPMacroPopup()
        {
            if (null != _pvpMacroPopup)
            {
                _pvpMacroPopup.OpenPopup(false);
            }
            EnablePlayerSkillReadyIcon(false);
        }

        public void ClosePvPMacroPopup()
        {
            if (_pvpMacroPopup != null)
            {
                _pvpMacroPopup.ClosePopup();
            }
        }

        /// <summary>
        /// Shows or hides the ready marker of each living user portrait whose skill stack is full.
        /// The marker is found by the portrait's index, and the loop stops at the first index that
        /// has no marker.
        /// </summary>
        public void EnablePlayerSkillReadyIcon(bool isEnable)
        {
            for (int index = 0; index < _userPortraits.Count; index++)
            {
                if (_userPortraits[index].creatureSkill != null)
                {
                    if (_userPortraits[index].creatureSkill.GetCreatureActivation().GetCreatureHp() == 0)
                    {
                        continue;
                    }

                    //캐릭터의 기술이 사용 가능 할 경우 readyTfm을 표시한다
                    if (_userPortraits[index].creatureSkill.skillStackCount == _userPortraits[index].creatureSkill.skillMaxStackCount)
                    {
                        if (index > _skillReadyIconTfm.Count - 1)
                        {
                            break;
                        }
                        if (_skillReadyIconTfm[index] == null)
                        {
                            break;
                        }
                        _skillReadyIconTfm[index].SetActive(isEnable);
                    }
                }
            }
        }

        public bool IsOpenPvPMacroPopup()
        {
            if (_pvpMacroPopup != null)
            {
                return _pvpMacroPopup.isOpen;
            }
            return false;
        }

        /// <summary>
        /// Shows the player's chat macro according to its type in the table: text in the label, an
        /// image by sprite name, or an animation by starting sprite and name prefix. The bubble is
        /// made opaque, the macro button hidden, and a named iTween ValueTo waits 2 s and then
        /// fades from 1 to 0 over 0.5 s, calling the handlers below by name, so those strings must
        /// match the method names.
        /// </summary>
        public void ShowPvPChatMacroBoxPlayer(PvpMacroChatType macroChatType)
        {
            _chatType = macroChatType;
            PvpMacroType pvpMacroType = TablePvpChatMacro.GetPvpMacroType((int)macroChatType);
            switch (pvpMacroType)
            {
                case PvpMacroType.Text:
                    _pvpMacroBoxPlayerlabel.text = TablePvpChatMacro.GetChatMacroDescription((int)macroChatType);
                    _pvpMacroBoxPlayerlabel.gameObject.SetActive(true);
                    _selectedPlayerBubbleSprite = _pvpPlayerBubbleSprite;
                    _selectedPlayerMacroGObject = _pvpMacroBoxPlayerlabel.gameObject;

                    Color playerTextColor = _selectedPlayerBubbleSprite.color;
                    playerTextColor.a = 1.0f;
                    _selectedPlayerBubbleSprite.color = playerTextColor;
                    break;
                case PvpMacroType.Images:
                    _pvpMacroBoxPlayerSprite.spriteName = TablePvpChatMacro.GetChatMacroDescription((int)macroChatType);
                    _pvpMacroBoxPlayerSprite.gameObject.SetActive(true);
                    _selectedPlayerBubbleSprite = _pvpPlayerBubbleSprite;
                    _selectedPlayerMacroGObject = _pvpMacroBoxPlayerSprite.gameObject;

                    playerTextColor = _selectedPlayerBubbleSprite.color;
                    playerTextColor.a = 1.0f;
                    _selectedPlayerBubbleSprite.color = playerTextColor;
                    break;
                case PvpMacroType.Animation:
                    _pvpMacroBoxPlayerSprite.spriteName = TablePvpChatMacro.GetChatMacroInfo((int)macroChatType);
                    _pvpMacroBoxPlayerSprite.gameObject.SetActive(true);
                    _selectedPlayerBubbleSprite = _pvpPlayerBubbleSprite;
                    _pvpMacroPlayerSpriteAni.namePrefix = TablePvpChatMacro.GetChatMacroDescription((int)macroChatType);
                    _selectedPlayerMacroGObject = _pvpMacroBoxPlayerSprite.gameObject;

                    playerTextColor = _selectedPlayerBubbleSprite.color;
                    playerTextColor.a = 1.0f;
                    _selectedPlayerBubbleSprite.color = playerTextColor;

                    playerTextColor = _pvpMacroBoxPlayerSprite.color;
                    playerTextColor.a = 1.0f;
                    _pvpMacroBoxPlayerSprite.color = playerTextColor;
                    break;
            }
            // The button stays hidden for about 3 s in all: a 2 s delay, a 0.5 s fade, then 0.5 s
            // more before EnablePvPMacroButton runs.
            _pvpMacroButton.gameObject.SetActive(false);

            iTween.ValueTo(this.gameObject,
                iTween.Hash(
                    "name", "ShowPvPChatMacroBoxTweenPlayer",
                    "delay", 2.0f,
                    "from", 1.0f,
                    "to", 0.0f,
                    "time", 0.5f,
                    "onupdate", "OnUpatePvPMacroBoxPlayer",
                    "OnComplete", "OnCompletePvPMacroBoxPlayer",
                    "OnCompleteTarget", this.gameObject
                )
            );
        }

        /// <summary>
        /// Per-frame fade step: sets the bubble's alpha to the tween value and, for chat types 10
        /// through 21, the macro sprite's alpha as well; a cleared bubble makes it log and stop.
        /// </summary>
        void OnUpatePvPMacroBoxPlayer(float alpha)
        {
            if (_selectedPlayerBubbleSprite == null)
            {
                UnityEngine.Debug.Log("OnUpatePvPMacroBoxPlayer() : _selectedPlayerBubbleSprite is null");
                return;
            }
            Color tweenColor = _selectedPlayerBubbleSprite.color;
            tweenColor.a = alpha;
            _selectedPlayerBubbleSprite.color = tweenColor;

            if ((int)_chatType >= 10 && (int)_chatType < 22)
            {
                tweenColor = _pvpMacroBoxPlayerSprite.color;
                tweenColor.a = alpha;
                _pvpMacroBoxPlayerSprite.color = tweenColor;
            }
        }

        /// <summary>
        /// Hides the shown macro object, clears the selection and shows the macro button again half
        /// a second later through Invoke, which also calls by name.
        /// </summary>
        void OnCompletePvPMacroBoxPlayer()
        {
            if (_selectedPlayerMacroGObject != null)
            {
                _selectedPlayerMacroGObject.SetActive(false);
            }

            _selectedPlayerBubbleSprite = null;
            _selectedPlayerMacroGObject = null;

            Invoke("EnablePvPMacroButton", 0.5f);
        }

        void EnablePvPMacroButton()
        {
            _pvpMacroButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Enemy counterpart: no chat type is stored and the macro button is untouched. For image
        /// macros the sprite itself is the faded object, while text and animation macros fade the
        /// enemy bubble.
        /// </summary>
        public void ShowPvPChatMacroBoxEnemy(PvpMacroChatType macroChatType)
        {
            PvpMacroType pvpMacroType = TablePvpChatMacro.GetPvpMacroType((int)macroChatType);
            switch (pvpMacroType)
            {
                case PvpMacroType.Text:
                    _pvpMacroBoxEnemyLabel.text = TablePvpChatMacro.GetChatMacroDescription((int)macroChatType);
                    _pvpMacroBoxEnemyLabel.gameObject.SetActive(true);

                    _selectedEnemyBubbleSprite = _pvpEnemyBubbleSprite;
                    _selectedEnemyMacroGObject = _pvpMacroBoxEnemyLabel.gameObject;
                    break;
                case PvpMacroType.Images:
                    _pvpMacroBoxEnemySprite.spriteName = TablePvpChatMacro.GetChatMacroDescription((int)macroChatType);
                    _pvpMacroBoxEnemySprite.gameObject.SetActive(true);

                    _selectedEnemyBubbleSprite = _pvpMacroBoxEnemySprite;
                    _selectedEnemyMacroGObject = _selectedEnemyBubbleSprite.gameObject;
                    break;
                case PvpMacroType.Animation:
                    _pvpMacroBoxEnemySprite.spriteName = TablePvpChatMacro.GetChatMacroInfo((int)macroChatType);
                    _pvpMacroBoxEnemySprite.gameObject.SetActive(true);

                    _selectedEnemyBubbleSprite = _pvpEnemyBubbleSprite;
                    _pvpMacroEnemySpriteAni.namePrefix = TablePvpChatMacro.GetChatMacroDescription((int)macroChatType);
                    _selectedEnemyMacroGObject = _pvpMacroBoxEnemySprite.gameObject;
                    break;
            }

            Color playerTextColor = _selectedEnemyBubbleSprite.color;
            playerTextColor.a = 1.0f;
            _selectedEnemyBubbleSprite.color = playerTextColor;

            iTween.ValueTo(this.gameObject,
                iTween.Hash(
                    "name", "ShowPvPChatMacroBoxTweenEnemy",
                    "delay", 2.0f,
                    "from", 1.0f,
                    "to", 0.0f,
                    "time", 0.5f,
                    "onupdate", "OnUpatePvPMacroBoxEnemy",
                    "OnComplete", "OnCompletePvPMacroBoxEnemy",
                    "OnCompleteTarget", this.gameObject
                )
            );
        }

        /// <summary>
        /// Only the selected enemy object's alpha follows the tween; there is no chat-type check as
        /// on the player side.
        /// </summary>
        void OnUpatePvPMacroBoxEnemy(float alpha)
        {
            if (_selectedEnemyBubbleSprite == null)
            {
                return;
            }
            Color tweenColor = _selectedEnemyBubbleSprite.color;
            tweenColor.a = alpha;
            _selectedEnemyBubbleSprite.color = tweenColor;
        }

        /// <summary>
        /// The enemy side has no button to restore, so completion only hides the shown object.
        /// </summary>
        void OnCompletePvPMacroBoxEnemy()
        {
            if (_selectedEnemyMacroGObject != null)
            {
                _selectedEnemyMacroGObject.SetActive(false);
            }
            _selectedEnemyMacroGObject = null;
            _selectedEnemyMacroGObject = null;
        }

        /// <summary>
        /// Whenever the purchase help popup closes, its close action sends the abandon request.
        /// </summary>
        void OpenPurchaseHelpPopupByContinuePopup()
        {
            _purchaseHelpPopup.OpenPopup(false);
            _purchaseHelpPopup.SetCloseAfterFunc(SendAbandonDungeonByPurchaseHelpPopup);
        }

        /// <summary>
        /// Once the FirstPvPEnd tutorial is complete, leaving a PvP result goes through purchase
        /// help and then disconnects from the arena server; before that, it returns to the contents
        /// scene at once.
        /// </summary>
        public void OpenPurcaseHelpPopupByPvPResultPopup()
        {
            if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvPEnd) == true)
            {
                _purchaseHelpPopup.OpenPopup(false);
                _purchaseHelpPopup.SetCloseAfterFunc(LeavePvPDungeon);
            }
            else
            {
                GotoContentsScene();
            }
        }

        /// <summary>
        /// Drops the arena server connection, then fades to the contents scene.
        /// </summary>
        public void LeavePvPDungeon()
        {
            NetSingleton<ArenaNetHandler_Clone>.instance.DisconnectServer();
            GotoContentsScene();
        }

        /// <summary>
        /// Reopened after the shop closes on the no-gem path. Confirm stays bound to
        /// OpenNoGemsWarningPopup whatever the gem count is now, so this popup does not offer the
        /// purchase itself.
        /// </summary>
        void OpenNoGemLastAttackPopup()
        {
            int baseCost = TableInitCost.GetRaidLastAttackGem(1);
            int amount = TableShop.GetBuyCostAmount(baseCost);
            _lastAttackPopup.OpenLastAttackPopup();
            _lastAttackPopup.SetCostValue(amount, ItemType.Gem);
            _lastAttackPopup.SetLeftGemCount(GSingleton<StorageUser>.instance.gem);
            _lastAttackPopup.SetConfirmationFunc(OpenNoGemsWarningPopup);
            _lastAttackPopup.SetCancelFunc(SendRaidResult);
        }

        /// <summary>
        /// Buys the last-attack gem product; on the reply, ResponseBuyShopItem closes the popup and
        /// runs the effect.
        /// </summary>
        public void RequestLastAttack()
        {
            GSingleton<PurchaseManager>.instance.ProductBuy(TableInitCost.GetRaidLastAttackGem(1), ResponseBuyShopItem);
        }

        /// <summary>
        /// Offers a paid continue after a defeat or give-up; in the CombatBigboss tutorial the
        /// tutorial restarts instead. Otherwise the user buff icons are dimmed and further buff
        /// buying is turned off. The popup shows the remaining VIP continues and the shop price of
        /// the continue product, with confirm going to ContinuePlay and cancel to purchase help.
        /// </summary>
        public void OpenContinuePopup()
        {
            if (TableDungeon.GetGameTutorialNo(GameHandler.data._currentDungeonNo) == TutorialNo.CombatBigboss)
            {
                DungeonProcessorTutorial dungeonProcessorTutorial = (DungeonProcessorTutorial)GameHandler.data.dungeonProcessor;
                dungeonProcessorTutorial.ReStartTutorial();
                return;
            }

            DisableUserBuffIcon(GameHandler.data.userBuffSkillIdList);
            GameHandler.data.isEnableBuyingUserBuff = false;

            int baseCost = TableInitCost.GetContinuePlayGem(1);
            int amount = TableShop.GetBuyCostAmount(baseCost);

            baseCost = TableInitCost.GetContinuePlayGem(1);
            ItemType shopType = TableShop.GetBuyCostType(baseCost);
            int shopAmount = TableShop.GetBuyCostAmount(baseCost);

            _continuePopup.OpenContinuePopup(GameHandler.data.vipContinueCount);
            _continuePopup.SetCostValue(amount, ItemType.Gem);
            _continuePopup.SetCancelFunc(OpenPurchaseHelpPopupByContinuePopup);
            _continuePopup.SetConfirmationFunc(ContinuePlay);
            _continuePopup.SetIconDescTitleKey("Cont_ContinueGame_02");
        }

        public void UpdateContinuePopupGemValue()
        {
            if (null != _continuePopup)
            {
                _continuePopup.UpdateGemValue();
            }
        }

        /// <summary>
        /// Opens the in-battle menu except during repetition battle, before the menu button was
        /// first shown, or after the result. Turn-based regions pause while it is open; battlefield
        /// and challenge arena keep running.
        /// </summary>
        public void OpenMenuPopup()
        {
            if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
            {
                return;
            }

            if (_isShowMenuButton == false)
            {
                return;
            }

            if (GameHandler.data.combatState == CombatState.Result)
            {
                return;
            }

            if (GameHandler.data.regionType != RegionType.BattleField && GameHandler.data.regionType != RegionType.ChallengeArena)
            {
                PauseGame();
            }
            _dungeonMenuPopup.OpenPopup(false);
        }

        /// <summary>
        /// 
        /// 퀘스트 UI 열 때 던전 씬에서는 마지막에 실행 했던 놈이어야만 하는 상황때문에 PopupOpen playsound 막히는 상황 방지, 안정적인 Popup open
        /// 
        /// </summary>
        public void ForciblyOpenMenuPopup()
        {
            // Same as OpenMenuPopup without the repetition-battle check, and it does nothing in
            // the editor.
            if (Application.isEditor)
            {
                return;
            }

            if (_isShowMenuButton == false)
            {
                return;
            }

            if (GameHandler.data.combatState == CombatState.Result)
            {
                return;
            }

            if (GameHandler.data.regionType != RegionType.BattleField && GameHandler.data.regionType != RegionType.ChallengeArena)
            {
                PauseGame();
            }
            _dungeonMenuPopup.OpenPopup(false);
        }

        /// <summary>
        /// Mirror of OpenMenuPopup: closes the menu and unpauses in the same regions that
        /// OpenMenuPopup paused.
        /// </summary>
        void CloseMenuPopup()
        {
            if (_isShowMenuButton == false)
            {
                return;
            }

            if (GameHandler.data.combatState == CombatState.Result)
            {
                return;
            }

            if (GameHandler.data.regionType != RegionType.BattleField && GameHandler.data.regionType != RegionType.ChallengeArena)
            {
                UnPauseGame();
            }

            _dungeonMenuPopup.ClosePopup();
        }

        /// <summary>
        /// Opens only during repetition battle in the normal, hard or hell regions.
        /// </summary>
        public void OpenAutoLoopSystemPopup()
        {
            if (GSingleton<StorageUser>.instance.IsRepetitionBattle == false)
            {
                return;
            }

            if (GameHandler.data.regionType == RegionType.Normal || GameHandler.data.regionType == RegionType.Hard || GameHandler.data.regionType == RegionType.Hell)
            {
                if (null != _autoLoopSystemPopup)
                {
                    _autoLoopSystemPopup.OpenPopup(true);
                }
            }
        }

        /// <summary>
        /// Confirm action for the continue offer. Test mode continues at once. Otherwise it checks
        /// VIP continues and then gems, and either failure shows a notice that reopens the continue
        /// popup on close. When both checks pass, the purchase request is sent and the dungeon
        /// continues without waiting for the reply, which only updates the gem count.
        /// </summary>
        void ContinuePlay()
        {
            Util.LOG.DebugUI("ContinuePlay()");
            if (GameHandler.rule.isTestMode)
            {
                if (_continueDungeon != null)
                {
                    _continueDungeon();
                }
            }
            else
            {
                if (GameHandler.data.vipContinueCount <= 0)
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_ContinueFailByGem", "Cont_ContinueFailByVip", false);
                    GlobalSystemPopup.SetCloseAfterFunc(OpenContinuePopup);
                    return;
                }
                else
                {
                    if (TableShop.GetBuyCostAmount(TableInitCost.GetContinuePlayGem(1)) > GSingleton<StorageUser>.instance.gem)
                    {
                        GlobalSystemPopup.OpenPopup();
                        GlobalSystemPopup.SetPopup("Title_ContinueFailByGem", "Cont_ContinueFailByGem", false);
                        GlobalSystemPopup.SetCloseAfterFunc(OpenContinuePopup);
                        return;
                    }
                    else
                    {
                        GSingleton<PurchaseManager>.instance.ProductBuy(TableInitCost.GetContinuePlayGem(1), ResponseBuyShopItem);
                        if (_continueDungeon != null)
                        {
                            _continueDungeon();
                        }
                    }
                }
            }
        }

        public void GotoContentsScene()
        {
            // Speed above 1, or a paused timeScale of 0, is set back to 1 before leaving.
            // WaitForSeconds is scaled by timeScale, so a paused game would never reach the scene
            // change in the coroutine.
            if (Time.timeScale > 1.0f || Time.timeScale <= 0.0f)
            {
                Time.timeScale = 1.0f;
            }
            // Puts Input.multiTouchEnabled back to the value game data keeps in
            // isOriginMultiTouchEnabled before the scene changes.
            Input.multiTouchEnabled = GameHandler.data.isOriginMultiTouchEnabled;

            StartCoroutine(GotoContentsSceneCoroutine());
        }

        /// <summary>
        /// Fades to black over 0.1 s, waits 0.2 s of scaled time, then destroys every contents view
        /// and loads the contents scene.
        /// </summary>
        System.Collections.IEnumerator GotoContentsSceneCoroutine()
        {
            Color colFrom = new Color(0, 0, 0, 0);
            Color colTo = new Color(0, 0, 0, 1);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.1f);
            Directors._isFadeOut = true;

            yield return new WaitForSeconds(0.2f);

            ContentsViewBase.DestroyAllView();
            SceneChanger.ChangeScene(SceneList.Contents);
        }

        /// <summary>
        /// Restores the multi-touch setting and runs the same fade as GotoContentsSceneCoroutine
        /// before loading the title scene.
        /// </summary>
        public void GoToTitleScene()
        {
            Input.multiTouchEnabled = GameHandler.data.isOriginMultiTouchEnabled;

            StartCoroutine(GoToTitleSceneCoroutine());
        }

        System.Collections.IEnumerator GoToTitleSceneCoroutine()
        {
            Color colFrom = new Color(0, 0, 0, 0);
            Color colTo = new Color(0, 0, 0, 1);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.1f);
            Directors._isFadeOut = true;

            yield return new WaitForSeconds(0.2f);
            SceneChanger.ChangeScene(SceneList.Title);
        }

        /// <summary>
        /// Deactivates every bound enemy portrait; the list is empty outside replays and the
        /// battlefield, and then nothing changes.
        /// </summary>
        public void OpenEnemyPortrait()
        {
            foreach (var enemyPortrait in _enemyPortraits)
            {
                enemyPortrait.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Updates one top counter after an acquisition and punches the matching icon. Area shows
        /// the area order as a 1-based number: order 2 of 5 reads 3 beside the slash-5 label. Bag
        /// adds one, and gold only ever rises to the acquired total. All updates every counter,
        /// adds the dropped item count to the bag, and returns without animation.
        /// </summary>
        public void RunAcquireDirection(ResDirectionType type)
        {
            _sbTemp.Remove(0, _sbTemp.Length);

            switch (type)
            {
                case ResDirectionType.Area:
                    _directionIcon = _areaIcon;
                    _areaCurrentLabel.text = (GameHandler.data.currentAreaOrder + 1).ToString();
                    _sbTemp.Append(_areaCountLabelColorString);
                    _sbTemp.Append(_areaCount);
                    _areaCountLabel.text = _areaCountLabelColorString + _areaCount.ToString();
                    break;
                case ResDirectionType.Bag:
                    _directionIcon = _bagIcon;
                    _bagCount++;
                    _bagInfo.text = _bagCount.ToString();
                    break;
                case ResDirectionType.Gold:
                    _directionIcon = _goldIcon;
                    // Gold updates only when the total has grown, so a lower value arriving later
                    // never lowers the label here.
                    if (_goldCount < GameHandler.data.acquireGold)
                    {
                        _goldCount = GameHandler.data.acquireGold;
                        if (_goldInfo != null)
                            _goldInfo.text = _goldCount.ToString();
                    }
                    break;
                case ResDirectionType.All:
                    _areaCurrentLabel.text = (GameHandler.data.currentAreaOrder + 1).ToString();
                    _areaCountLabel.text = _areaCountLabelColorString + _areaCount.ToString();

                    _bagCount = _bagCount + GameHandler.data.acquireDropDataList.Count;
                    _bagInfo.text = _bagCount.ToString();
                    if (_goldCount < GameHandler.data.acquireGold)
                    {
                        _goldCount = GameHandler.data.acquireGold;
                        if (_goldInfo != null)
                            _goldInfo.text = _goldCount.ToString();
                    }
                    return;
            }

            // The chosen icon is kept in _directionIcon for EndIconAni.
            if (_directionIcon != null)
                iTween.PunchScale(_directionIcon.gameObject, Vector3.one * 1.2f, 1.2f);
        }

        /// <summary>
        /// Tweens the last punched icon back to white over 0.6 s; RunAcquireDirection must have
        /// picked an icon first.
        /// </summary>
        public void EndIconAni()
        {
            TweenColor.Begin(_directionIcon.gameObject, 0.6f, Color.white);
        }

        public void SetBagCountLabel(int count)
        {
            _bagCount = count;
            _bagInfo.text = _bagCount.ToString();
        }

        /// <summary>
        /// SetGold and AcquireGold set the label only and leave _goldCount as it was, so
        /// RunAcquireDirection still compares new gold against its own last value.
        /// </summary>
        public void SetGold(int value)
        {
            if (null != _goldInfo)
                _goldInfo.text = value.ToString();
        }

        public void AcquireGold(int acquireGold)
        {
            if (null != _goldInfo)
                _goldInfo.text = acquireGold.ToString();
        }

        /// <summary>
        /// Starts a new run's counters: area 1 of areaCount, bag 0 and gold 0; labels that are not
        /// bound in this region are skipped.
        /// </summary>
        public void ResetTopLayoutInfomation(int areaCount)
        {
            _areaCount = areaCount;
            if (_areaCurrentLabel != null)
            {
                _areaCurrentLabel.text = "1";
            }
            if (_areaCountLabel != null)
                _areaCountLabel.text = _areaCountLabelColorString + _areaCount;
            _bagCount = 0;
            if (_bagInfo != null)
                _bagInfo.text = _bagCount.ToString();
            _goldCount = 0;
            if (_goldInfo != null)
                _goldInfo.text = _goldCount.ToString();
        }

        /// <summary>
        /// Writes the player's turn count into the raid turn label when that label is bound.
        /// </summary>
        public void SetRaidTrunCount()
        {
            if (_labelRaidTurnCount != null)
            {
                _labelRaidTurnCount.text = string.Format("{0:D2}", GameHandler.data.playerTurnCount.ToString());
            }
        }

        /// <summary>
        /// These arena setters expect the arena labels that OnInitialize binds only in the
        /// challenge arena region.
        /// </summary>
        public void SetChallengeArenaWaveCout(int waveCount)
        {
            _challengeArenaWaveCountLabel.text = waveCount.ToString();
        }

        public void SetChallengeArenaKillCount(int killCount)
        {
            _challengeArenaKillCountLabel.text = killCount.ToString();
        }

        public void SetChallengeArenaScore(int score)
        {
            _challengeArenaScoreLabel.text = score.ToString();
        }

        /// <summary>
        /// Only big boss and raid boss areas activate and fill the boss portrait; the field must be
        /// bound, which replays do not do.
        /// </summary>
        public void OpenBossPortrait(CreatureGameData creaturegamedata)
        {
            if (GameHandler.data.GetAreaType() == AreaType.BigBoss
                || GameHandler.data.GetAreaType() == AreaType.RaidBoss)
            {
                _bossPortrait.gameObject.SetActive(true);
                _bossPortrait.SetPortrait(creaturegamedata);
            }
        }

        /// <summary>
        /// Goes through GameHandler.dungeonUI rather than this instance's field, and does nothing
        /// when there is no boss portrait.
        /// </summary>
        public void UpdateBigBossHPGauge(int hp)
        {
            if (GameHandler.dungeonUI.bossPortrait != null)
            {
                GameHandler.dungeonUI.bossPortrait.UpdateBossPortraitGauge(hp);
            }
        }

        /// <summary>
        /// Hooks a portrait's button to the shared click handler.
        /// </summary>
        public void SetClickUserPortratFunc(InGamePortrait portrait)
        {
            EventDelegate.Add(portrait.GetComponent<UIButton>().onClick, OnClickUserPortrait);
        }

        /// <summary>
        /// Rebuilds the user portraits from the player team. Each portrait's formation is set from
        /// its list index, so the list must cover every Formation from Leader up to Max. All
        /// portraits are then hidden, click handlers are added to those that match a team creature,
        /// and those portraits are activated in a second pass.
        /// </summary>
        public void SetUserCreaturePortrait()
        {
            //모든 formation에 해당하는 portrait을 비활성화하고 formation의 값을 설정해준다
            for(Formation teamFormation = Formation.Leader; teamFormation < Formation.Max; ++teamFormation)
            {
                _userPortraits[(int)teamFormation].formation = teamFormation;
                _userPortraits[(int)teamFormation].gameObject.SetActive(false);
            }
            List<Formation> activationForamtionList = new List<Formation>();
            List<CreatureActivatior> userCreatureActivatorList = GameHandler.data.GetPlayerTeamList();
            foreach (CreatureActivatior act in userCreatureActivatorList)
            {
                Formation actFormaion = act.GetCreatureGameData().formation;
                for (int index = 0; index < _userPortraits.Count; ++index)
                {
                    if (actFormaion == _userPortraits[index].formation)
                    {
                        // EventDelegate.Add skips a handler already in the list, so a later call
                        // adds none.
                        EventDelegate.Add(_userPortraits[index].GetComponent<UIButton>().onClick, OnClickUserPortrait);
                        activationForamtionList.Add(actFormaion);
                    }
                }
            }
            foreach (var activateFormation in activationForamtionList)
            {
                for (int index = 0; index < _userPortraits.Count; ++index)
                {
                    if (activateFormation == _userPortraits[index].formation)
                    {
                        _userPortraits[index].gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Enemy version of SetUserCreaturePortrait; it needs the four enemy portraits, which only
        /// replays and the battlefield bind. Enemy clicks go to the same OnClickUserPortrait
        /// handler.
        /// </summary>
        public void SetEnemyCreaturePortrait()
        {
            for (Formation teamFormation = Formation.Leader; teamFormation < Formation.Max; ++teamFormation)
            {
                _enemyPortraits[(int)teamFormation].formation = teamFormation;
                _enemyPortraits[(int)teamFormation].gameObject.SetActive(false);
            }

            List<Formation> activationFormationList = new List<Formation>();
            List<CreatureActivatior> enemyCreatureActivatorList = GameHandler.data.GetEnemyTeamList();
            foreach (CreatureActivatior act in enemyCreatureActivatorList)
            {
                Formation actFormaion = act.GetCreatureGameData().formation;
                for (int index = 0; index < _enemyPortraits.Count; ++index)
                {
                    if (actFormaion == _enemyPortraits[index].formation)
                    {
                        EventDelegate.Add(_enemyPortraits[index].GetComponent<UIButton>().onClick, OnClickUserPortrait);
                        activationFormationList.Add(actFormaion);
                    }
                }
            }
            foreach (var activeFormation in activationFormationList)
            {
                for (int index = 0; index < _enemyPortraits.Count; ++index)
                {
                    if (activeFormation == _enemyPortraits[index].formation)
                    {
                        _enemyPortraits[index].gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Click handler, where UIButton.current identifies the clicked portrait. Dead portraits
        /// and those that cannot cast are ignored. Otherwise the portraits rearrange through
        /// MoveUpPortrait and the tooltip opens with UseSkill as its use action and MoveUpPortrait
        /// as its other action; the tooltip's enable state is on only when the skill can be used
        /// right now.
        /// </summary>
        void OnClickUserPortrait()
        {
            _currentPortrait = UIButton.current.GetComponent<InGamePortrait>();
            if (_currentPortrait.isDead == true)
            {
                return;
            }
            if (_currentPortrait.IsEnableCastSkill() == false)
            {
                return;
            }

            MoveUpPortrait();
            EventDelegate.Callback callbackFunc = new EventDelegate.Callback(_currentPortrait.UseSkill);
            int skillId = _currentPortrait.creatureSkill.skillId;
            int skillLevel = _currentPortrait.creatureSkill.GetCreatureGameData().skillLevel;
            int skillUpgradeLevel = _currentPortrait.creatureSkill.GetCreatureGameData().skillUpgradeLevel;
            if (null != _currentPortrait.creatureSkill)
            {
                if (_currentPortrait.creatureSkill.IsEnableUseSkill() == true)
                {
                    OpenBackCollider();
                }
                else
                {
                    CloseBackCollider();
                }

                _skillToolTip.OpenSkillTooltip(skillId, skillLevel, skillUpgradeLevel, callbackFunc, new EventDelegate.Callback(MoveUpPortrait), _currentPortrait);
            }
        }

        /// <summary>
        /// Repeats the click path for the current portrait, but only when a tooltip is open; with
        /// the tooltip in its Open state, MoveUpPortrait cancels the skill and returns the
        /// portraits to their row before the tooltip call.
        /// </summary>
        public void OnCancelClickUserPortrait()
        {
            if (_skillToolTip.IsOpen() == false)
            {
                return;
            }
            if (_currentPortrait == null)
            {
                return;
            }
            if (_currentPortrait.isDead == true)
            {
                return;
            }
            if (_currentPortrait.IsEnableCastSkill() == false)
            {
                return;
            }

            MoveUpPortrait();
            EventDelegate.Callback callbackFunc = new EventDelegate.Callback(_currentPortrait.UseSkill);
            int skillId = _currentPortrait.creatureSkill.skillId;
            int skillLevel = _currentPortrait.creatureSkill.GetCreatureGameData().skillLevel;
            int skillUpgradeLevel = _currentPortrait.creatureSkill.GetCreatureGameData().skillUpgradeLevel;
            if (null != _currentPortrait.creatureSkill)
            {
                if (_currentPortrait.creatureSkill.IsEnableUseSkill() == true)
                {
                    OpenBackCollider();
                }
                else
                {
                    CloseBackCollider();
                }

                _skillToolTip.OpenSkillTooltip(skillId, skillLevel, skillUpgradeLevel, callbackFunc, new EventDelegate.Callback(MoveUpPortrait), _currentPortrait);
            }
        }

        /// <summary>
        /// Moves the portraits for the tooltip's state. Closed: the selected portrait shows its
        /// skill range and slides to x -186, and the others drop to the hide Y. Open: the selected
        /// portrait's skill is cancelled and it returns to x -186 plus 124 per index, so index 2
        /// goes to 62, and the others with a skill rise back to the show Y. Each move takes 0.2 s.
        /// </summary>
        void MoveUpPortrait()
        {
            if (null == _currentPortrait)
            {
                return;
            }
            for (int index = 0; index < _userPortraits.Count; index++)
            {
                //툴팁이 닫힘
                if (_skillToolTip.skillTooltipState == SkillTooltipState.Close)
                {
                    //user portrait을 이동시킨다
                    _formation = _currentPortrait.formation;
                    _userPortraits[(int)_formation].ShowPortraitSkillRange();

                    Vector3 portraitPos = _userPortraits[index].transform.localPosition;
                    if ((int)_formation == index)
                    {
                        portraitPos.x = -186f;
                        iTween.MoveTo(_userPortraits[index].gameObject, iTween.Hash("position", portraitPos, "time", 0.2f, "islocal", true));
                    }
                    else
                    {
                        portraitPos.y = _userPortraitHidePosY;
                        iTween.MoveTo(_userPortraits[index].gameObject, iTween.Hash("position", portraitPos, "time", 0.2f, "islocal", true));
                    }
                }
                else if (_skillToolTip.skillTooltipState == SkillTooltipState.Open)
                {
                    _userPortraits[(int)_formation].CancelSkill();
                    if ((int)_formation == index)
                    {
                        Vector3 portraitPos = _userPortraits[index].transform.localPosition;
                        portraitPos.x = -186f;
                        portraitPos.x += index * 124f;
                        iTween.MoveTo(_userPortraits[index].gameObject, iTween.Hash("position", portraitPos, "time", 0.2f, "islocal", true));
                    }
                    else
                    {
                        if (_userPortraits[index].creatureSkill != null)
                        {
                            Vector3 portraitPos = _userPortraits[index].transform.localPosition;
                            portraitPos.y = _userPortraitShowPosY;
                            iTween.MoveTo(_userPortraits[index].gameObject, iTween.Hash("position", portraitPos, "time", 0.2f, "islocal", true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switch the tooltip's enable state off and on; OnClickUserPortrait picks between them by
        /// whether the skill can be used now.
        /// </summary>
        void CloseBackCollider()
        {
            _skillToolTip.SetEnableState(false);
        }

        void OpenBackCollider()
        {
            _skillToolTip.SetEnableState(true);
        }

        /// <summary>
        /// Forwards the skill counter step to every user portrait and to each bound enemy portrait.
        /// </summary>
        public void UseSkillCount()
        {
            for (int index = 0; index < _userPortraits.Count; index++)
            {
                _userPortraits[index].UseSkillCount();
            }
            if (_enemyPortraits.Count != 0)
            {
                for (int index = 0; index < _enemyPortraits.Count; index++)
                {
                    _enemyPortraits[index].UseSkillCount();
                }
            }
        }

        /// <summary>
        /// A victory requests the tower clear, and a defeat asks the result popup to retry;
        /// OpenResult calls this only on victory.
        /// </summary>
        void RequestClearChallengeTower()
        {
            if (GameHandler.data.resultState == ResultState.Victory)
            {
                _challengeTowerResultPopup.RequestClear();
            }
            else if (GameHandler.data.resultState == ResultState.Defeat)
            {
                _challengeTowerResultPopup.RetryDungeon();
            }
        }

        /// <summary>
        /// Win, loss, time-over and arena-clear all send the clear request; any other state does
        /// nothing.
        /// </summary>
        void RequestClearChallengeArena()
        {
            if (GameHandler.data.resultState == ResultState.Victory ||
                GameHandler.data.resultState == ResultState.Defeat ||
                GameHandler.data.resultState == ResultState.ChallengeArenaTimeOver ||
                GameHandler.data.resultState == ResultState.ChallengeArenaClear)
            {
                _challengeArenaResultPopup.RequestClear();
            }
        }

        /// <summary>
        /// Opens the focus-out system popup with empty title and body strings. On the PG market
        /// platform confirm logs out through YcAccount; on every other platform it restarts the
        /// game through the game net handler.
        /// </summary>
        public void OpenPvPFocusOutPopup()
        {
            _pvpFocusOutPopup.OpenPopup(false);
            _pvpFocusOutPopup.SetPopup(string.Empty, string.Empty, false);

            if (CreaturesConfig.MarketPlatform == MarketPlatform.PG)
            {
                _pvpFocusOutPopup.SetConfirmationFunc(YcAccount.YcLogout);
            }
            else
            {
                _pvpFocusOutPopup.SetConfirmationFunc(NetSingleton<GameNetHandler_Clone>.instance.ReStartGame);
            }
        }

        /// <summary>
        /// Opens the hack warning with empty strings; confirm returns to the contents scene.
        /// </summary>
        public void OpenHackWarningPopup()
        {
            _hackWarningPopup.OpenPopup(false);
            _hackWarningPopup.SetPopup(string.Empty, string.Empty, false);

            _hackWarningPopup.SetConfirmationFunc(GotoContentsScene);
        }

        /// <summary>
        /// Shows one buff icon per id: all slots are hidden first, then filled in order with the
        /// duration icon name from the skill table. It returns early when there is no buff list
        /// object, no ids or no slots, leaving the previous icons as they were.
        /// </summary>
        public void SetUserBuffIcon(List<int> buffSkillIdList)
        {
            if (_userBuffListGObject == null)
            { 
                return; 
            }

            if (buffSkillIdList.Count == 0)
                return;

            if (_userBuffSpriteList.Count == 0)
                return;

            int _userBuffSpriteIndex = 0;
            for (int index = 0; index < _userBuffSpriteList.Count; index++)
            {
                _userBuffSpriteList[index].gameObject.SetActive(false);
            }
            for (int index = 0; index < buffSkillIdList.Count; index++)
            {
                if (_userBuffSpriteIndex > buffSkillIdList.Count - 1)
                {
                    break;
                }
                _userBuffSpriteList[_userBuffSpriteIndex].enabled = true;
                _userBuffSpriteList[_userBuffSpriteIndex].gameObject.SetActive(true);
                _userBuffSpriteList[_userBuffSpriteIndex].spriteName = TableCreatureSkill.GetDurationIconName(buffSkillIdList[index]);
                _userBuffSpriteIndex++;
            }

            _userBuffListGObject.SetActive(true);
        }

        /// <summary>
        /// Grays the slot at each position that has a buff id, with 0.3 on every color channel and
        /// full alpha; with two buffs, slots 0 and 1 dim.
        /// </summary>
        public void DisableUserBuffIcon(List<int> buffSkillIdList)
        {
            int _userBuffSpriteIndex = 0;
            for (int index = 0; index < buffSkillIdList.Count; index++)
            {
                if (_userBuffSpriteIndex > buffSkillIdList.Count - 1)
                {
                    break;
                }
                _userBuffSpriteList[_userBuffSpriteIndex].color = new Color(0.3f, 0.3f, 0.3f);
                _userBuffSpriteIndex++;
            }
        }

        /// <summary>
        /// Opens or closes the chat button UI by dungeon type alone: tutorial and arena dungeons
        /// close it, and all others open it.
        /// </summary>
        public void EnableChatButton(bool isEnable)
        {
            if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon
                || GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon)
            {
                if (_chatbuttonUI != null)
                {
                    _chatbuttonUI.CloseUI();
                }
            }
            else
            {
                if (_chatbuttonUI != null)
                {
                    _chatbuttonUI.OpenUI(true);
                }
            }
        }
    }
}

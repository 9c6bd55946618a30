/*
 * Shows one chat row built from NGUI widgets. Awake looks up every child widget once, wires the
 * button handlers and hides every layout. InitChatSimpleInfo then chooses which layouts to show
 * for a ChatData, fills them in, and computes the row height (read through chatHeight) and the
 * BoxCollider size. The owner places the row with SetPosition. Each button handler either closes
 * the ChattingView and opens a popup or view, or sends a server request whose response callback
 * updates this row or changes the scene. Every handler reads the _chatData and _chatView stored by
 * the last non-null InitChatSimpleInfo call, so a handler must not fire before that call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
    /// <summary>
    /// Needs a BoxCollider on the same GameObject. Awake reads it, and InitChatSimpleInfo resizes
    /// it each time a message is shown.
    /// </summary>
    public class ChattingSimpleInfo : MonoBehaviour
    {
        /// <summary>
        /// Keys into the child dictionaries of both the normal and the my-message layout. Labels
        /// use 0–2, sprites 10–21 and the button 30, and each key is looked up in the dictionary
        /// for its own component type.
        /// </summary>
        private enum CommonParts : int
        {
            Message = 0,
            NickName = 1,
            InputTime = 2,
            CreatureIcon = 10,
            Rarity = 11,
            MaxRarity = 12,
            GuildSataues = 20,
            PvpIcon = 21,
            VisitButton = 30,
        }
        /// <summary>
        /// Keys 0 to 6 into the support layouts; Awake uses the same keys for the normal and the
        /// my-support layout.
        /// </summary>
        private enum SupportParts : int
        {
            CreatureName = 0,
            CreatureIcon,
            Rarity,
            MaxRarity,
            SupportCount,
            SupportGauge,
            SupportButton,
        }     
        /// <summary>
        /// Keys 0 to 4, used for both the replay and the my-replay layout.
        /// </summary>
        private enum ReplayParts : int
        {
            NickName = 0,
            PvpIcon,
            PvpResult,
            AddLadder,
            ReplayButton,
        }
        /// <summary>
        /// Keys 0 to 3 of the guild-join layout. FixedMessage is looked up in the GameObject
        /// dictionary, not in a widget dictionary.
        /// </summary>
        private enum GuildJoinParts : int
        {
            OkButton = 0,
            CancelButton,
            Message,
            FixedMessage,
        }
        /// <summary>
        /// Message is read from both system layouts, while InfoButton is read only from the info
        /// layout.
        /// </summary>
        private enum SystemParts : int
        {
            Message = 0,
            InfoButton,
        }
        /// <summary>
        /// Keys of this row's layout children: the my-message variants are 0–2, the other chat
        /// layouts 10–13, and the two system layouts 20–21.
        /// </summary>
        private enum Parts : int
        {
            CommonMe = 0,
            SupportMe,
            ReplayMe,
            Common = 10,
            Support,
            Replay,
            GuildJoin,
            System = 20,
            SystemInfo,
        }
		///////////////////////////////////////////////////////////////
        /// 참조할 메세지 파츠들
        private GameObject _partsNormal;
        private GameObject _partsNormalMe;
        private GameObject _partsSupport;
        private GameObject _partsSupportMe;
        private GameObject _partsReplay;
        private GameObject _partsReplayMe;
        private GameObject _partsGuildJoin;
        private GameObject _partsSystem;
        private GameObject _partsSystemInfo;
		/////////////////////////////////////////////////////////////
        /// 일반적인 채팅 메세지에 대한 참조 변수
        // Normal Message
        private UILabel _chatMessage;       // 채팅 내용
        private UILabel _nickName;          // 닉네임
        private UILabel _inputTime;         // 입력 시간
        private UISprite _creatureIcon;     // 크리쳐 아이콘
        private UISprite _rarity;           // 레어도
        private UISprite _maxRarity;        // 최대 레어도
        private UISprite _guildStatues;     // 직위
        private UISprite _pvpIcon;          // 포인트
        private UIButton _userInfoButton;   // 프로필 버튼
		//////////////////////////////////////////////////////////////
        /// 나의 채팅 메세지에 대한 참조 변수
        // Me
        private UILabel _meChatMessage;     // 채팅 내용
        private UILabel _meNickName;        // 닉네임
        private UILabel _meInputTime;       // 입력 시간
        private UISprite _meCreatureIcon;   // 크리쳐 아이콘
        private UISprite _meRarity;         // 레어도
        private UISprite _meMaxRarity;      // 최대 레어도
        private UISprite _meGuildStatues;   // 직위
        private UISprite _mePvpIcon;        // 포인트
		//////////////////////////////////////////////////////////////
        /// 서포팅 채팅 메세지에 대한 참조 변수
        // Support
        private UILabel _supportCreatureName;   // 서포팅 크리쳐 이름
        private UISprite _supportCreatureIcon;	// 서포팅 크리쳐 아이콘
        private UISprite _supportRarity;        // 서포팅 크리쳐 레어도
        private UISprite _supportMaxRarity;     // 서포팅 크리쳐 최대 레어도
        private UILabel _supportCount;          // 서포팅 받은 횟수
        private UISprite _supportGauge;         // 서포팅 받은 횟수에 대한 프로그래스 바
        private UIButton _supportButton;        // 서포팅 버튼
		//////////////////////////////////////////////////////////////
        /// 나의 서포팅 채팅 메세지에 대한 참조 변수
        // Me Support
        private UILabel _meSupportCreatureName;   // 서포팅 크리쳐 이름
        private UISprite _meSupportCreatureIcon;	    // 서포팅 크리쳐 아이콘
        private UISprite _meSupportRarity;        // 서포팅 크리쳐 레어도
        private UISprite _meSupportMaxRarity;     // 서포팅 크리쳐 최대 레어도
        private UILabel _meSupportCount;          // 서포팅 받은 횟수
        private UISprite _meSupportGauge;         // 서포팅 받은 횟수에 대한 프로그래스 바
		//////////////////////////////////////////////////////////////
        /// 리플레이 메세지에 대한 참조 변수
        // Replay
        private UILabel _replayNickName;        // 닉네임
        private UISprite _replayPvpIcon;        // pvp 아이콘
        private UILabel _replayResult;          // 결과
        private UILabel _replayAddLadder;       // 래더점
        private UIButton _replayButton;         // 리플레이 버튼
		//////////////////////////////////////////////////////////////
        /// 내 리플레이 메세지에 대한 참조 변수
        // Me Replay
        private UILabel _meReplayNickName;        // 닉네임
        private UISprite _meReplayPvpIcon;        // pvp 아이콘
        private UILabel _meReplayResult;          // 결과
        private UILabel _meReplayAddLadder;       // 래더점
        private UIButton _meReplayButton;         // 리플레이 버튼
		//////////////////////////////////////////////////////////////
        /// 길드 합류 신청 메세지에 대한 참조 변수
        // GuildJoin
        private UIButton _guildOkButton;          // 승낙 버튼
        private UIButton _guildCancelButton;      // 거절 버튼
        private UILabel _guildMessage;            // 인증 내용
        private GameObject _guildFixedMessage;     // 고정 문구
		//////////////////////////////////////////////////////////////
        /// 기타 알림 메세지에 대한 참조 변수
        // System
        private UILabel _systemMessage;           // 일반 메세지
        // System Info
        private UILabel _systemInfoMessage;       // 시스템 정보 메세지
        private UIButton _systemInfoButton;       // 정보 버튼
		//////////////////////////////////////////////////////////////
        private float _chatHeight = 50;
        /// <summary>
        /// Base height of a normal chat row before extra message lines are added.
        /// </summary>
        private readonly float _defaultChatHeight = 75;
        /// <summary>
        /// Base height when a support, replay or guild-join part is shown under the message.
        /// </summary>
        private readonly float _infoChatHeight = 150;
        /// <summary>
        /// Fixed height for every log row, whichever system layout it uses.
        /// </summary>
        private readonly float _systemHeight = 50;
        /// <summary>
        /// Added once to every row at the end of InitChatSimpleInfo. The my-message height formula
        /// adds it one more time.
        /// </summary>
        private readonly float _padding = 4;
        /// <summary>
        /// Resized by InitChatSimpleInfo so that its height follows the computed row height.
        /// </summary>
        BoxCollider _boxCollider;
        /// <summary>
        /// Only stored and exposed through chatIndex; nothing here reads it.
        /// </summary>
        private int _chatIndex;
        /// <summary>
        /// Only y is ever changed, so SetPosition always leaves the row at x = 0 and z = 0.
        /// </summary>
        private Vector3 _chatPosition = Vector3.zero;
        /// <summary>
        /// Number of visible characters per line that ChangeLine allows before it inserts a
        /// newline.
        /// </summary>
        private int _limitLength = 20;
        /// <summary>
        /// Set by InitChatSimpleInfo. Every button handler and response callback reads it.
        /// </summary>
        ChatData _chatData;
        /// <summary>
        /// Owning view. Handlers close it before opening a popup or view and register its OpenChat
        /// to run when that closes.
        /// </summary>
        ChattingView _chatView;
        /// <summary>
        /// Full width of the my-support gauge sprite, captured in Awake before any gauge is
        /// resized. Both support gauges scale against this value.
        /// </summary>
        int _ageSize;
        public int chatIndex
        {
            get
            {
                return _chatIndex;
            }
            set
            {
                _chatIndex = value;
            }
        }
        /// <summary>
        /// Read-only here; only InitChatSimpleInfo assigns the backing field.
        /// </summary>
        public ChatData chatData
        {
            get
            {
                return _chatData;
            }
        }
        /// <summary>
        /// The owner may set a height, but the next InitChatSimpleInfo call recomputes it from the
        /// message.
        /// </summary>
        public float chatHeight
        {
            get
            {
                return _chatHeight;
            }
            set
            {
                _chatHeight = value;
            }
        }

        private void Awake()
        {
            // Keys are the Parts values. A key missing from the child hierarchy makes the
            // dictionary indexer throw KeyNotFoundException, so every layout child must be
            // present.
            Dictionary<int, GameObject> partsList = UI.GetUIChildList<GameObject>(gameObject);

            _partsNormal = partsList[(int)ChattingSimpleInfo.Parts.Common];
            _partsNormalMe = partsList[(int)ChattingSimpleInfo.Parts.CommonMe];
            _partsSupport = partsList[(int)ChattingSimpleInfo.Parts.Support];
            _partsSupportMe = partsList[(int)ChattingSimpleInfo.Parts.SupportMe];
            _partsReplay = partsList[(int)ChattingSimpleInfo.Parts.Replay];
            _partsReplayMe = partsList[(int)ChattingSimpleInfo.Parts.ReplayMe];
            _partsGuildJoin = partsList[(int)ChattingSimpleInfo.Parts.GuildJoin];
            _partsSystem = partsList[(int)ChattingSimpleInfo.Parts.System];
            _partsSystemInfo = partsList[(int)ChattingSimpleInfo.Parts.SystemInfo];

            // Each line calls UI.GetUIChildList again on the same layout and keeps only the entry
            // at the given CommonParts key.
            _chatMessage = UI.GetUIChildList<UILabel>(_partsNormal)[(int)ChattingSimpleInfo.CommonParts.Message];
            _nickName = UI.GetUIChildList<UILabel>(_partsNormal)[(int)ChattingSimpleInfo.CommonParts.NickName];
            _inputTime = UI.GetUIChildList<UILabel>(_partsNormal)[(int)ChattingSimpleInfo.CommonParts.InputTime];
            _creatureIcon = UI.GetUIChildList<UISprite>(_partsNormal)[(int)ChattingSimpleInfo.CommonParts.CreatureIcon];
            _rarity = UI.GetUIChildList<UISprite>(_partsNormal)[(int)ChattingSimpleInfo.CommonParts.Rarity];
            _maxRarity = UI.GetUIChildList<UISprite>(_partsNormal)[(int)ChattingSimpleInfo.CommonParts.MaxRarity];
            _guildStatues = UI.GetUIChildList<UISprite>(_partsNormal)[(int)ChattingSimpleInfo.CommonParts.GuildSataues];
            _pvpIcon = UI.GetUIChildList<UISprite>(_partsNormal)[(int)ChattingSimpleInfo.CommonParts.PvpIcon];
            _userInfoButton = UI.GetUIChildList<UIButton>(_partsNormal)[(int)ChattingSimpleInfo.CommonParts.VisitButton];

            // The my-message layout reuses the CommonParts keys but has no profile button looked
            // up, so my own rows offer no profile visit.
            _meChatMessage = UI.GetUIChildList<UILabel>(_partsNormalMe)[(int)ChattingSimpleInfo.CommonParts.Message];
            _meNickName = UI.GetUIChildList<UILabel>(_partsNormalMe)[(int)ChattingSimpleInfo.CommonParts.NickName];
            _meInputTime = UI.GetUIChildList<UILabel>(_partsNormalMe)[(int)ChattingSimpleInfo.CommonParts.InputTime];
            _meCreatureIcon = UI.GetUIChildList<UISprite>(_partsNormalMe)[(int)ChattingSimpleInfo.CommonParts.CreatureIcon];
            _meRarity = UI.GetUIChildList<UISprite>(_partsNormalMe)[(int)ChattingSimpleInfo.CommonParts.Rarity];
            _meMaxRarity = UI.GetUIChildList<UISprite>(_partsNormalMe)[(int)ChattingSimpleInfo.CommonParts.MaxRarity];
            _meGuildStatues = UI.GetUIChildList<UISprite>(_partsNormalMe)[(int)ChattingSimpleInfo.CommonParts.GuildSataues];
            _mePvpIcon = UI.GetUIChildList<UISprite>(_partsNormalMe)[(int)ChattingSimpleInfo.CommonParts.PvpIcon];

            _supportCreatureName = UI.GetUIChildList<UILabel>(_partsSupport)[(int)ChattingSimpleInfo.SupportParts.CreatureName];
            _supportCreatureIcon = UI.GetUIChildList<UISprite>(_partsSupport)[(int)ChattingSimpleInfo.SupportParts.CreatureIcon];
            _supportRarity = UI.GetUIChildList<UISprite>(_partsSupport)[(int)ChattingSimpleInfo.SupportParts.Rarity];
            _supportMaxRarity = UI.GetUIChildList<UISprite>(_partsSupport)[(int)ChattingSimpleInfo.SupportParts.MaxRarity];
            _supportCount = UI.GetUIChildList<UILabel>(_partsSupport)[(int)ChattingSimpleInfo.SupportParts.SupportCount];
            _supportGauge = UI.GetUIChildList<UISprite>(_partsSupport)[(int)ChattingSimpleInfo.SupportParts.SupportGauge];
            _supportButton = UI.GetUIChildList<UIButton>(_partsSupport)[(int)ChattingSimpleInfo.SupportParts.SupportButton];

            // My-support uses the same SupportParts keys, except that no support button is taken,
            // because my own request offers no button.
            _meSupportCreatureName = UI.GetUIChildList<UILabel>(_partsSupportMe)[(int)ChattingSimpleInfo.SupportParts.CreatureName];
            _meSupportCreatureIcon = UI.GetUIChildList<UISprite>(_partsSupportMe)[(int)ChattingSimpleInfo.SupportParts.CreatureIcon];
            _meSupportRarity = UI.GetUIChildList<UISprite>(_partsSupportMe)[(int)ChattingSimpleInfo.SupportParts.Rarity];
            _meSupportMaxRarity = UI.GetUIChildList<UISprite>(_partsSupportMe)[(int)ChattingSimpleInfo.SupportParts.MaxRarity];
            _meSupportCount = UI.GetUIChildList<UILabel>(_partsSupportMe)[(int)ChattingSimpleInfo.SupportParts.SupportCount];
            _meSupportGauge = UI.GetUIChildList<UISprite>(_partsSupportMe)[(int)ChattingSimpleInfo.SupportParts.SupportGauge];

            _replayNickName = UI.GetUIChildList<UILabel>(_partsReplay)[(int)ChattingSimpleInfo.ReplayParts.NickName];
            _replayPvpIcon = UI.GetUIChildList<UISprite>(_partsReplay)[(int)ChattingSimpleInfo.ReplayParts.PvpIcon];
            _replayResult = UI.GetUIChildList<UILabel>(_partsReplay)[(int)ChattingSimpleInfo.ReplayParts.PvpResult];
            _replayAddLadder = UI.GetUIChildList<UILabel>(_partsReplay)[(int)ChattingSimpleInfo.ReplayParts.AddLadder];
            _replayButton = UI.GetUIChildList<UIButton>(_partsReplay)[(int)ChattingSimpleInfo.ReplayParts.ReplayButton];

            _meReplayNickName = UI.GetUIChildList<UILabel>(_partsReplayMe)[(int)ChattingSimpleInfo.ReplayParts.NickName];
            _meReplayPvpIcon = UI.GetUIChildList<UISprite>(_partsReplayMe)[(int)ChattingSimpleInfo.ReplayParts.PvpIcon];
            _meReplayResult = UI.GetUIChildList<UILabel>(_partsReplayMe)[(int)ChattingSimpleInfo.ReplayParts.PvpResult];
            _meReplayAddLadder = UI.GetUIChildList<UILabel>(_partsReplayMe)[(int)ChattingSimpleInfo.ReplayParts.AddLadder];
            _meReplayButton = UI.GetUIChildList<UIButton>(_partsReplayMe)[(int)ChattingSimpleInfo.ReplayParts.ReplayButton];

            _guildOkButton = UI.GetUIChildList<UIButton>(_partsGuildJoin)[(int)ChattingSimpleInfo.GuildJoinParts.OkButton];
            _guildCancelButton = UI.GetUIChildList<UIButton>(_partsGuildJoin)[(int)ChattingSimpleInfo.GuildJoinParts.CancelButton];
            _guildMessage = UI.GetUIChildList<UILabel>(_partsGuildJoin)[(int)ChattingSimpleInfo.GuildJoinParts.Message];
            // Fetched as a GameObject, so the guild-join layout's GameObject dictionary must
            // contain key 3.
            _guildFixedMessage = UI.GetUIChildList<GameObject>(_partsGuildJoin)[(int)ChattingSimpleInfo.GuildJoinParts.FixedMessage];

            _systemMessage = UI.GetUIChildList<UILabel>(_partsSystem)[(int)ChattingSimpleInfo.SystemParts.Message];
            _systemInfoMessage = UI.GetUIChildList<UILabel>(_partsSystemInfo)[(int)ChattingSimpleInfo.SystemParts.Message];
            _systemInfoButton = UI.GetUIChildList<UIButton>(_partsSystemInfo)[(int)ChattingSimpleInfo.SystemParts.InfoButton];

            // Read before InitChatSimpleInfo shrinks any gauge, so it holds the full width that a
            // 100% rate maps to.
            _ageSize = _meSupportGauge.width;

            _boxCollider = GetComponent<BoxCollider>();
            // In the Dungeon scene these four buttons are disabled and get no click handler.
            // InitChatSimpleInfo later sets isEnabled to true for the support and replay buttons
            // only outside the Dungeon, where the handlers exist.
            if(SceneChanger.curScene == SceneList.Dungeon)
            {              
                _userInfoButton.isEnabled = false;								
				_supportButton.isEnabled = false;			
				_replayButton.isEnabled = false;   
                _meReplayButton.isEnabled = false;				
            }
            else
            {
                EventDelegate.Add(_userInfoButton.onClick, OpenUserInfo);
                EventDelegate.Add(_supportButton.onClick, OpenSupportingView);
                EventDelegate.Add(_replayButton.onClick, PlayReplay);
                EventDelegate.Add(_meReplayButton.onClick, PlayReplay);
            }

            // The guild buttons get handlers in every scene; InitChatSimpleInfo enables them only
            // for Master or Officer viewers.
            EventDelegate.Add(_guildOkButton.onClick, RequestJoinAccept);
            EventDelegate.Add(_guildCancelButton.onClick, RequestJoinDenied);

            // Hides every layout so the row shows nothing until InitChatSimpleInfo runs.
            AllDisable();
        }

        /// <summary>
        /// Hides all nine layout roots. InitChatSimpleInfo calls it first, so a reused row drops
        /// the layouts of its previous message before the new ones are turned on.
        /// </summary>
        void AllDisable()
        {
            _partsNormal.SetActive(false);
            _partsNormalMe.SetActive(false);
            _partsSupport.SetActive(false);
            _partsSupportMe.SetActive(false);
            _partsGuildJoin.SetActive(false);
            _partsReplay.SetActive(false);
            _partsReplayMe.SetActive(false);
            _partsSystem.SetActive(false);
            _partsSystemInfo.SetActive(false);
        }

        /// <summary>
        /// Can run many times on the same row. Each non-null call resets visibility and recomputes
        /// the text, the button states, _chatHeight and the collider from the given data.
        /// </summary>
        public void InitChatSimpleInfo(ChattingView chatView, ChatData data)
        {                           
            AllDisable();
            // Null data leaves every layout hidden and keeps the previous _chatData, _chatView,
            // height and collider unchanged.
            if (data == null)
                return;
            _chatView = chatView;
            _chatData = data;

            bool isMyMessage = false;
            // A row counts as mine when the writer id equals the logged-in user id; the my-message
            // layouts are then used instead of the normal ones.
            if (_chatData.writerId == GSingleton<StorageUser>.instance.userId)
                isMyMessage = true;
            
            ChatMessageType type;
            // A Normal message is a Log when typeChatId is zero or negative and a Chat otherwise.
            // Every other parsing type gets its message type from TableMessageParser.
            if(_chatData.parsingType == MessageParsingType.Normal)
            {
                if(0 >= _chatData.typeChatId)
                    type = ChatMessageType.Log;
                else
                    type = ChatMessageType.Chat;
            }
            else            
                type = TableMessageParser.GetChatMessageType((int)_chatData.parsingType);
            
            // Log rows show a system layout and no chat layout, and always end with the fixed
            // system height.
            if (type == ChatMessageType.Log)
            {
                // These three creature announcements use the info layout, whose button opens a
                // creature popup.
                if(_chatData.parsingType == MessageParsingType.GetGoodCreature || _chatData.parsingType == MessageParsingType.HighUpgradeSuccess || _chatData.parsingType == MessageParsingType.TrancendSuccess)
                {
                    _partsSystemInfo.SetActive(true);
                    // Cleared first because a reused row may still carry the item-popup handler
                    // added by an earlier message on the same button.
                    _systemInfoButton.onClick.Clear();
                    if (SceneChanger.curScene == SceneList.Dungeon)
                    {
                        _systemInfoButton.isEnabled = false;
                    }
                    else
                    {
                        _systemInfoButton.isEnabled = true;
                        EventDelegate.Add(_systemInfoButton.onClick, OpenCreaturePopup);
                    }

                    // Fields are tab-separated. For GetGoodCreature the name word is index 0, the
                    // creature id index 1 and a format argument index 2. For the other two types
                    // index 0 is a format argument, the name word index 1, the id index 2 and
                    // another argument index 3. A short array throws IndexOutOfRangeException, and
                    // a non-numeric id makes int.Parse throw FormatException.
                    string[] wordParsing = _chatData.originData.parsing_string.Split('\t');
                    int creatureId = -1;
                    if (_chatData.parsingType == MessageParsingType.GetGoodCreature)
                        creatureId = int.Parse(wordParsing[1]);
                    else if (_chatData.parsingType == MessageParsingType.HighUpgradeSuccess)
                        creatureId = int.Parse(wordParsing[2]);
                    else if (_chatData.parsingType == MessageParsingType.TrancendSuccess)
                        creatureId = int.Parse(wordParsing[2]);

                    // Grades other than these four leave gradeColor as string.Empty, and that is
                    // what goes to StringFormat with the name word.
                    CreatureGrade grade = TableCreature.GetGradeType(creatureId);
                    string gradeColor = string.Empty;
                    if (grade == CreatureGrade.GradeNormal)
                        gradeColor = "[ffffff]";
                    else if (grade == CreatureGrade.GradeHero)
                        gradeColor = "[22d4ff]";
                    else if (grade == CreatureGrade.GradeUnique)
                        gradeColor = "[ee37e2]";
                    else if (grade == CreatureGrade.GradeLegend)
                        gradeColor = "[ea6f10]";

                    string name = string.Empty;
                    if (_chatData.parsingType == MessageParsingType.GetGoodCreature)
                        name = Util.Text.StringFormat(gradeColor, wordParsing[0]);
                    else if (_chatData.parsingType == MessageParsingType.HighUpgradeSuccess)
                        name = Util.Text.StringFormat(gradeColor, wordParsing[1]);
                    else if (_chatData.parsingType == MessageParsingType.TrancendSuccess)
                        name = Util.Text.StringFormat(gradeColor, wordParsing[1]);

                    // The creature's table name is combined with a fixed tag as the second
                    // argument, so this part of the text does not use the grade color.
                    string creatureName = Util.Text.StringFormat(TableCreature.GetName(creatureId), "[ffffff]");

                    // GetGoodCreature fills the table format with name, creatureName and field 2.
                    // The other two types fill it with field 0, name, creatureName and field 3, in
                    // that order.
                    if (_chatData.parsingType == MessageParsingType.GetGoodCreature)
                        _systemInfoMessage.text = string.Format(TableMessageParser.GetContents((int)_chatData.parsingType), name, creatureName, wordParsing[2]);
                    else if (_chatData.parsingType == MessageParsingType.HighUpgradeSuccess)
                        _systemInfoMessage.text = string.Format(TableMessageParser.GetContents((int)_chatData.parsingType), wordParsing[0], name, creatureName, wordParsing[3]);
                    else if (_chatData.parsingType == MessageParsingType.TrancendSuccess)
                        _systemInfoMessage.text = string.Format(TableMessageParser.GetContents((int)_chatData.parsingType), wordParsing[0], name, creatureName, wordParsing[3]);
                }
                else if (_chatData.parsingType == MessageParsingType.GetGoodItem || _chatData.parsingType == MessageParsingType.ItemEvoSuccess)
                {
                    // Item announcements use the same info layout, with the button bound to the
                    // item popup instead.
                    _partsSystemInfo.SetActive(true);
                    _systemInfoButton.onClick.Clear();
                    if (SceneChanger.curScene == SceneList.Dungeon)
                    {
                        _systemInfoButton.isEnabled = false;
                    }
                    else
                    {
                        _systemInfoButton.isEnabled = true;
                        EventDelegate.Add(_systemInfoButton.onClick, OpenItemPopup);
                    }

                    // For GetGoodItem, index 0 is a format argument, the name word index 1 and the
                    // item id index 2. For ItemEvoSuccess, index 0 is a format argument, the id
                    // index 1 and the name word index 2.
                    string[] wordParsing = _chatData.originData.parsing_string.Split('\t');
                    int itemId = -1;
                    if (_chatData.parsingType == MessageParsingType.GetGoodItem)
                        itemId = int.Parse(wordParsing[2]);
                    else if (_chatData.parsingType == MessageParsingType.ItemEvoSuccess)
                        itemId = int.Parse(wordParsing[1]);

                    CreatureItemGrade grade = TableCreatureItem.GetItemGradeType(itemId);
                    string gradeColor = string.Empty;
                    if (grade == CreatureItemGrade.GradeNormal)
                        gradeColor = "[ffffff]";
                    else if (grade == CreatureItemGrade.GradeHero)
                        gradeColor = "[22d4ff]";
                    else if (grade == CreatureItemGrade.GradeUnique)
                        gradeColor = "[ee37e2]";
                    else if (grade == CreatureItemGrade.GradeLegend)
                        gradeColor = "[ea6f10]";

                    string name = string.Empty;
                    if (_chatData.parsingType == MessageParsingType.GetGoodItem)
                        name = Util.Text.StringFormat(gradeColor, wordParsing[1]);
                    else if (_chatData.parsingType == MessageParsingType.ItemEvoSuccess)
                        name = Util.Text.StringFormat(gradeColor, wordParsing[2]);

                    // Unlike the creature case, the item's table name is also wrapped with the
                    // grade color as well as the fixed tag.
                    string itemName = Util.Text.StringFormat(gradeColor, Util.Text.StringFormat(TableCreatureItem.GetName(itemId), "[ffffff]"));

                    // GetGoodItem passes field 0, name and itemName. ItemEvoSuccess passes field
                    // 0, itemName and name, so the item name and the word swap places between the
                    // two formats.
                    if (_chatData.parsingType == MessageParsingType.GetGoodItem)
                        _systemInfoMessage.text = string.Format(TableMessageParser.GetContents((int)_chatData.parsingType), wordParsing[0], name, itemName);
                    else if (_chatData.parsingType == MessageParsingType.ItemEvoSuccess)
                        _systemInfoMessage.text = string.Format(TableMessageParser.GetContents((int)_chatData.parsingType), wordParsing[0], itemName, name);
                }
                else
                {
                    // Any other log uses the plain system layout. It shows the raw contents when
                    // typeChatId is zero or negative and the parsed message otherwise.
                    _partsSystem.SetActive(true);
                    if(0 >= _chatData.typeChatId)
                        _systemMessage.text = _chatData.contents;
                    else
                        _systemMessage.text = _chatData.parsingMessage;
                }
                // Example: every log row ends at 50 plus the final padding of 4, which is 54.
                _chatHeight = _systemHeight;                    
            }
            else
            {
                // The age of the message drives the "ago" label below.
                System.TimeSpan time = _chatData.GetAddedTime();
                if (isMyMessage)
                {
                    _partsNormalMe.SetActive(true);
                    _meNickName.text = _chatData.writerName;

                    // Non-empty contents win, and parsingMessage is used only when contents is
                    // null or empty. Either one goes through ChangeLine for color tokens and line
                    // wrapping, which sets the label height read further down.
                    if (string.IsNullOrEmpty(_chatData.contents))
                        _meChatMessage.text = ChangeLine(_chatData.parsingMessage);
                    else
                        _meChatMessage.text = ChangeLine(_chatData.contents);
                    
                    // A positive league shows the league icon and hides the guild rank; zero or a
                    // negative value does the reverse.
                    if(0 < _chatData.league) {
                        _meGuildStatues.gameObject.SetActive(false);
                        _mePvpIcon.gameObject.SetActive(true);
                        _mePvpIcon.spriteName = TableLeague.GetIconName(_chatData.league);
                    }
                    else {
                        _mePvpIcon.gameObject.SetActive(false);
                        _meGuildStatues.gameObject.SetActive(true);
                        // The lowercased string form of guildMemberLevel is appended, so a level
                        // whose string is Master gives icon_guild_member_class_master.
                        _meGuildStatues.spriteName = "icon_guild_member_class_" + _chatData.guildMemberLevel.ToString().ToLower();
                    }
                    // Days is checked first because TimeSpan.Hours is only the 0–23 part. For
                    // example, 1 day 3 hours shows DaysAgo with 1, and 0 days 0 hours 45 minutes
                    // shows MinsAgo with 45.
                    if (0 < time.Days)
                        _meInputTime.text = Util.Localize.GetLocalizeText("DaysAgo", time.Days);
                    else if (0 < time.Hours)
                        _meInputTime.text = Util.Localize.GetLocalizeText("HoursAgo", time.Hours);
                    else
                        _meInputTime.text = Util.Localize.GetLocalizeText("MinsAgo", time.Minutes);

                    // Portrait, rarity stars and max-rarity stars all come from the writer's
                    // leader creature.
                    Util.ATLAS.ChangeAtlasWithSprite(_meCreatureIcon, TableCreature.GetPotraitAtlasName(_chatData.leaderCreatureId), TableCreature.GetPortraitName(_chatData.leaderCreatureId));
                    Util.ATLAS.ChangeAtlasWithSprite(_meRarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(_chatData.leaderCreatureId), TableCreature.GetRarity(_chatData.leaderCreatureId)));
                    // The {0:D2} format pads to two digits, so a max rarity of 5 gives the suffix
                    // 05.
                    Util.ATLAS.ChangeAtlasWithSprite(_meMaxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(_chatData.leaderCreatureId)));

                    // Labels 32 or more high add their height minus 16. For example, a 48-high
                    // label gives 4 + 75 + 32 = 111, and 115 after the final padding. A shorter
                    // label gives 4 + 75 = 79, then 83.
                    if (32 <= _meChatMessage.height)
                        _chatHeight = _padding + (_defaultChatHeight + (_meChatMessage.height - 16));
                    else
                        _chatHeight = _padding + _defaultChatHeight;
                }
                else
                {
                    _partsNormal.SetActive(true);
                    _nickName.text = _chatData.writerName;

                    if (string.IsNullOrEmpty(_chatData.contents))
                        _chatMessage.text = ChangeLine(_chatData.parsingMessage);
                    else
                        _chatMessage.text = ChangeLine(_chatData.contents);

                    if(0 < _chatData.league) {
                        _guildStatues.gameObject.SetActive(false);
                        _pvpIcon.gameObject.SetActive(true);
                        _pvpIcon.spriteName = TableLeague.GetIconName(_chatData.league);
                    }
                    else {
                        _pvpIcon.gameObject.SetActive(false);
                        _guildStatues.gameObject.SetActive(true);
                        _guildStatues.spriteName = "icon_guild_member_class_" + _chatData.guildMemberLevel.ToString().ToLower();
                    }
                    if (0 < time.Days)
                        _inputTime.text = Util.Localize.GetLocalizeText("DaysAgo", time.Days);
                    else if (0 < time.Hours)
                        _inputTime.text = Util.Localize.GetLocalizeText("HoursAgo", time.Hours);
                    else
                        _inputTime.text = Util.Localize.GetLocalizeText("MinsAgo", time.Minutes);

                    Util.ATLAS.ChangeAtlasWithSprite(_creatureIcon, TableCreature.GetPotraitAtlasName(_chatData.leaderCreatureId), TableCreature.GetPortraitName(_chatData.leaderCreatureId));
                    Util.ATLAS.ChangeAtlasWithSprite(_rarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(_chatData.leaderCreatureId), TableCreature.GetRarity(_chatData.leaderCreatureId)));
                    Util.ATLAS.ChangeAtlasWithSprite(_maxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(_chatData.leaderCreatureId)));

                    // Same rule without the inner padding: a 48-high label gives 75 + 32 = 107,
                    // then 111; a shorter label gives 75, then 79.
                    if (32 <= _chatMessage.height)
                        _chatHeight = _defaultChatHeight + (_chatMessage.height - 16);
                    else
                        _chatHeight = _defaultChatHeight;
                }

                // The chat layout activated above stays visible and these parts are shown beside
                // it. Each case replaces the _chatHeight computed above; any other parsing type
                // keeps it.
                switch (_chatData.parsingType)
                {
                    case MessageParsingType.SupportRequest:
                        if (isMyMessage)
                        {
                            _partsSupportMe.SetActive(true);
                            // The creature's level in one tag color, then its table name after a
                            // second tag.
                            _meSupportCreatureName.text = Util.Text.StringFormat("[ffd776]Lv.", _chatData.upgradingCreatureLevel.ToString(), " [ffffff]", TableCreature.GetName(_chatData.upgradingCreatureTableNo));

                            Util.ATLAS.ChangeAtlasWithSprite(_meSupportCreatureIcon, TableCreature.GetPotraitAtlasName(_chatData.upgradingCreatureTableNo), TableCreature.GetPortraitName(_chatData.upgradingCreatureTableNo));
                            Util.ATLAS.ChangeAtlasWithSprite(_meSupportRarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(_chatData.upgradingCreatureTableNo), TableCreature.GetRarity(_chatData.upgradingCreatureTableNo)));
                            Util.ATLAS.ChangeAtlasWithSprite(_meSupportMaxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(_chatData.upgradingCreatureTableNo)));
                            // Shows received over maximum, for example 2/5.
                            _meSupportCount.text = string.Format("{0}/{1}", _chatData.receivedCount, TableInitData.GetGuildEnforceRequestMaxCount(1));

                            _meSupportGauge.gameObject.SetActive(true);
                            // Rate in percent. For example, with _ageSize 200, a maximum of 5 and
                            // 2 received, the rate is 40, so the width is (int)(200 × 0.4) = 80.
                            // At or above 100 the width is capped at _ageSize.
                            float guageRate = (_chatData.receivedCount / (float)TableInitData.GetGuildEnforceRequestMaxCount(1)) * 100.0f;
                            if (guageRate >= 100.0f)
                                _meSupportGauge.width = _ageSize;
                            else
                                _meSupportGauge.width = (int)(_ageSize * (guageRate / 100.0f));

                            // With nothing received the gauge is hidden instead of drawn at width
                            // 0.
                            if (0 >= _chatData.receivedCount)
                                _meSupportGauge.gameObject.SetActive(false);

                            // Labels 32 or more high add height minus 16, and shorter labels add
                            // their whole height. For example, 150 + 20 = 170, then 174 after the
                            // final padding.
                            if (32 <= _meChatMessage.height)
                                _chatHeight = _infoChatHeight + (_meChatMessage.height - 16);
                            else
                                _chatHeight = _infoChatHeight + _meChatMessage.height;
                        }
                        else
                        {
                            _partsSupport.SetActive(true);
                            _supportCreatureName.text = Util.Text.StringFormat("[ffd776]Lv.", _chatData.upgradingCreatureLevel.ToString(), " [ffffff]", TableCreature.GetName(_chatData.upgradingCreatureTableNo));

                            Util.ATLAS.ChangeAtlasWithSprite(_supportCreatureIcon, TableCreature.GetPotraitAtlasName(_chatData.upgradingCreatureTableNo), TableCreature.GetPortraitName(_chatData.upgradingCreatureTableNo));
                            Util.ATLAS.ChangeAtlasWithSprite(_supportRarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(_chatData.upgradingCreatureTableNo), TableCreature.GetRarity(_chatData.upgradingCreatureTableNo)));
                            Util.ATLAS.ChangeAtlasWithSprite(_supportMaxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(_chatData.upgradingCreatureTableNo)));
                            _supportCount.text = string.Format("{0}/{1}", _chatData.receivedCount, TableInitData.GetGuildEnforceRequestMaxCount(1));

                            _supportGauge.gameObject.SetActive(true);
                            float guageRate = (_chatData.receivedCount / (float)TableInitData.GetGuildEnforceRequestMaxCount(1)) * 100.0f;
                            if (guageRate >= 100.0f)
                                _supportGauge.width = _ageSize;
                            else
                                _supportGauge.width = (int)(_ageSize * (guageRate / 100.0f));

                            if (0 >= _chatData.receivedCount)
                                _supportGauge.gameObject.SetActive(false);

                            // The button is disabled in the Dungeon or once the count reaches the
                            // maximum, and enabled otherwise. Both states are set explicitly
                            // because the row may be reused.
                            if(SceneChanger.curScene == SceneList.Dungeon || TableInitData.GetGuildEnforceRequestMaxCount(1) <= _chatData.receivedCount)
                            {
                                _supportButton.isEnabled = false;  
                            }
                            else
                            {
                                _supportButton.isEnabled = true;
                            }                            

                            if (32 <= _chatMessage.height)
                                _chatHeight = _infoChatHeight + (_chatMessage.height - 16);
                            else
                                _chatHeight = _infoChatHeight + _chatMessage.height;
                        }
                        break;

                    case MessageParsingType.ReplayShare:
                        if (isMyMessage)
                        {
                            _partsReplayMe.SetActive(true);
                            // The replay row shows the opponent's nickname and the ladder score
                            // gained, with its pvp icon hidden.
                            _meReplayNickName.text = _chatData.enemyNickName;
                            _meReplayAddLadder.text = _chatData.gainLadderScore.ToString();
                            _meReplayPvpIcon.gameObject.SetActive(false);

                            // In the Dungeon the button keeps the disabled state Awake gave it,
                            // and it has no click handler there.
                            if (SceneChanger.curScene != SceneList.Dungeon)
                                _meReplayButton.isEnabled = true;

                            if (32 <= _meChatMessage.height)
                                _chatHeight = _infoChatHeight + (_meChatMessage.height - 16);
                            else
                                _chatHeight = _infoChatHeight + _meChatMessage.height;
                        }
                        else
                        {
                            _partsReplay.SetActive(true);
                            _replayNickName.text = _chatData.enemyNickName;
                            _replayAddLadder.text = _chatData.gainLadderScore.ToString();
                            _replayPvpIcon.gameObject.SetActive(false);

                            if (SceneChanger.curScene != SceneList.Dungeon)
                                _replayButton.isEnabled = true;

                            if (32 <= _chatMessage.height)
                                _chatHeight = _infoChatHeight + (_chatMessage.height - 16);
                            else
                                _chatHeight = _infoChatHeight + _chatMessage.height;
                        }
                        break;

                    case MessageParsingType.JoinRequest:
                        // Buttons and fixed text are shown, but the buttons stay disabled unless
                        // the switch below enables them.
                        _partsGuildJoin.SetActive(true);
                        _guildOkButton.gameObject.SetActive(true);
                        _guildCancelButton.gameObject.SetActive(true);
                        _guildOkButton.isEnabled = false;
                        _guildCancelButton.isEnabled = false;
                        _guildFixedMessage.gameObject.SetActive(true);
                        _guildMessage.gameObject.SetActive(false);

                        // Only a viewer whose own guild rank is Master or Officer can press accept
                        // or reject.
                        var memberType = GSingleton<StorageUser>.instance.guildData.memberType;
                        switch (memberType)
                        {
                            case GuildMemberLevel.Master:
                            case GuildMemberLevel.Officer:
                                _guildOkButton.isEnabled = true;
                                _guildCancelButton.isEnabled = true;
                                break;
                        }
                        
                        // Uses the same height rule as the support case, applied to whichever
                        // message label is in use.
                        if (isMyMessage)
                        {
                            if (32 <= _meChatMessage.height)
                                _chatHeight = _infoChatHeight + (_meChatMessage.height - 16);
                            else
                                _chatHeight = _infoChatHeight + _meChatMessage.height;
                        }
                        else
                        {
                            if (32 <= _chatMessage.height)
                                _chatHeight = _infoChatHeight + (_chatMessage.height - 16);
                            else
                                _chatHeight = _infoChatHeight + _chatMessage.height;
                        }
                        break;

                    case MessageParsingType.AcceptRequest:
                    case MessageParsingType.RejectRequest:
                        // A finished request shows the server's parsed message in place of the
                        // buttons and fixed text.
                        _partsGuildJoin.SetActive(true);
                        _guildOkButton.gameObject.SetActive(false);
                        _guildCancelButton.gameObject.SetActive(false);
                        _guildFixedMessage.gameObject.SetActive(false);
                        _guildMessage.gameObject.SetActive(true);

                        _guildMessage.text = _chatData.parsingMessage;

                        if (isMyMessage)
                        {
                            if (32 <= _meChatMessage.height)
                                _chatHeight = _infoChatHeight + (_meChatMessage.height - 16);
                            else
                                _chatHeight = _infoChatHeight + _meChatMessage.height;
                        }
                        else
                        {
                            if (32 <= _chatMessage.height)
                                _chatHeight = _infoChatHeight + (_chatMessage.height - 16);
                            else
                                _chatHeight = _infoChatHeight + _chatMessage.height;
                        }
                        break;
                }
            }
            
            // Final padding, added to every row, log rows included.
            _chatHeight += _padding;
            
            // The collider is 480 wide and exactly the row height. Its center sits at minus half
            // the height, so it spans downward from the row's origin; a height of 115 puts the
            // center at y = -57.5.
            _boxCollider.size = new Vector3(480, _chatHeight, 1);
            _boxCollider.center = new Vector3(0, -(_chatHeight * 0.5f), 0);
        }

        /// <summary>
        /// Opens the creature info popup for the creature in a log announcement, and reopens the
        /// chat when the popup closes.
        /// </summary>
        void OpenCreaturePopup()
        {
            var popup = PopupBase.GetPopup(PopupUINo.CreaturePopup) as CreaturePopup;

            string name = _chatData.GetOriginWord(WordParsingType.CreatureName);
            // The creature word must be numeric. It is used as the table id, and a non-numeric
            // word makes Convert.ToInt32 throw FormatException.
            int tableId = System.Convert.ToInt32(name);
            // Only the table id comes from the message; every other constructor argument is a
            // fixed constant.
            CreatureData creature = new CreatureData(-1, tableId, 1, 1, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, 0);

            popup.OpenPopup(creature, CreaturePopupStyle.LAYOUT_INFO);
            // The chat is closed only after the popup is open and its close callback is set; that
            // callback reopens it.
            popup.SetCloseAfterFunc(_chatView.OpenChat);

            _chatView.CloseChat();
        }

        /// <summary>
        /// Same flow as OpenCreaturePopup, but for the item word and the item popup.
        /// </summary>
        void OpenItemPopup()
        {
            var popup = PopupBase.GetPopup(PopupUINo.ItemPopup) as ItemPopup;

            string name = _chatData.GetOriginWord(WordParsingType.ItemName);
            int tableId = System.Convert.ToInt32(name);
            ItemData item = new ItemData(-1, tableId, 1, 0, 0, false);

            popup.OpenPopup(item, false, ItemPopupStyle.INFO, ITEMPOPUP_SIMPLEINFO_TYPE.INFO);
            popup.SetCloseAfterFunc(_chatView.OpenChat);

            _chatView.CloseChat();
        }
        /// <summary>
        /// Asks the server for the writer's profile; ResponseGetUserInfo handles the reply.
        /// </summary>
        void OpenUserInfo()
        {
            creatures.Request msg = new creatures.Request();
            msg.user_id = _chatData.writerId;

            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_USER_INFO, msg, ResponseGetUserInfo, true, NorreNor.EncryptionMode.kNone);
        }

        void ResponseGetUserInfo(creatures.Response msg)
        {
            // The chat closes only when the reply arrives, so the row stays visible while the
            // request is pending.
            _chatView.CloseChat();

            UserData user = new UserData(msg.user_info);
            // Replaces the id built from the response with the message writer's id.
            user._userId = _chatData.writerId;
            FormationDeck creatures = new FormationDeck(msg.user_info.creature_list);

            var dialog = ContentsViewBase.GetView(ViewNo.VisitUIView) as VisitUIView;
            dialog.OpenView();
            dialog.SetCloseAfterFunc(_chatView.OpenChat);

            // Management flags are computed only in guild chat and only when the visited user has
            // a guild name; otherwise all three flags are false.
            if (_chatView.chatType == ChattingView.ChatType.GuildChat && string.IsNullOrEmpty(user._guildName) == false)
            {
                bool isChattingGuildMemberManageable = false;

                if(isChattingGuildMemberManageable == false)
                {
                    // True when the viewer is an Officer or Master in their own guild.
                    switch (GSingleton<StorageUser>.instance.guildData.memberType)
                    {
                        case GuildMemberLevel.Officer:
                        case GuildMemberLevel.Master:
                            isChattingGuildMemberManageable = true;
                            break;
                        default:
                            break;
                    }
                }
                
                bool isChattingMemberGuildMemberManageable = false;
                // True when the visited user is an Officer or Master.
                switch (user._memberLevel)
                {
                    case GuildMemberLevel.Officer:
                    case GuildMemberLevel.Master:
                        isChattingMemberGuildMemberManageable = true;
                        break;
                    default:
                        break;
                }
                dialog.SetVisitView(user, creatures, msg.user_info.guild_mark, true, isChattingGuildMemberManageable, isChattingMemberGuildMemberManageable);
                
            }
            else
            {
                dialog.SetVisitView(user, creatures, msg.user_info.guild_mark, false, false, false);
            }
        }

        /// <summary>
        /// Opens the support popup for this request message and reopens the chat when the popup
        /// closes.
        /// </summary>
        void OpenSupportingView()
        {
            _chatView.CloseChat();

            RequestData request = new RequestData(_chatData);

			var popup = PopupBase.GetPopup(PopupUINo.LevelUpSupportPopup) as LevelUpSupportPopup;
			popup.OpenPopup(false);
			popup.SetPopup(request);

            popup.SetCloseAfterFunc(_chatView.OpenChat);
        }

        /// <summary>
        /// Closes the chat before asking for the replay data; nothing here reopens it, because the
        /// response switches scenes.
        /// </summary>
        void PlayReplay()
        {
            _chatView.CloseChat();

            creatures.Request msg = new creatures.Request();
            msg.duel_id = _chatData.duelId;

            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.DOWNLOAD_REPLAY, msg, ResponseDownloadReplay, true, NorreNor.EncryptionMode.kNone);
        }

        void ResponseDownloadReplay(creatures.Response msg)
        {
            // The replay and the replay processor type are set before the Dungeon scene change is
            // requested.
            GSingleton<ReplayHandler>.instance.LoadReplay(msg.replay_data);
            GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.ReplayDungeon;
            SceneChanger.ChangeScene(SceneList.Dungeon);
        }

        /// <summary>
        /// Accepting sends ACCEPT_GUILD_MEMBER for this message's chat id with reject left unset.
        /// </summary>
        void RequestJoinAccept()
        {
            creatures.Request msg = new creatures.Request();
            msg.chat_id = _chatData.chatId;            

            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.ACCEPT_GUILD_MEMBER, msg, ResponseJoinAccept, true, NorreNor.EncryptionMode.kNone);
        }

        /// <summary>
        /// Replaces the buttons with a localized accept text naming the logged-in user. Only this
        /// row changes; contents is not updated, unlike the reject path.
        /// </summary>
        void ResponseJoinAccept(creatures.Response msg)
        {
            _guildOkButton.gameObject.SetActive(false);
            _guildCancelButton.gameObject.SetActive(false);
            _guildFixedMessage.gameObject.SetActive(false);
            _guildMessage.gameObject.SetActive(true);
            _guildMessage.text = Util.Localize.GetLocalizeText("Chat_AcceptJoin", GSingleton<StorageUser>.instance.nickName);
        }

        /// <summary>
        /// Rejecting sends the same command as accepting, with reject set to true.
        /// </summary>
        void RequestJoinDenied()
        {
            creatures.Request msg = new creatures.Request();
            msg.chat_id = _chatData.chatId;
            msg.reject = true;

            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.ACCEPT_GUILD_MEMBER, msg, ResponseJoinDenied, true, NorreNor.EncryptionMode.kNone);
        }

        void ResponseJoinDenied(creatures.Response msg)
        {
            _guildOkButton.gameObject.SetActive(false);
            _guildCancelButton.gameObject.SetActive(false);
            _guildFixedMessage.gameObject.SetActive(false);
            _guildMessage.gameObject.SetActive(true);

            _guildMessage.text = Util.Localize.GetLocalizeText("Chat_RejectJoin", GSingleton<StorageUser>.instance.nickName);

            // ChatData is a reference type, since it is compared with null, so this writes the
            // reject text into the object the owner passed in; the guild chat refresh then picks
            // it up.
            _chatData.contents = Util.Localize.GetLocalizeText("Chat_RejectJoin", GSingleton<StorageUser>.instance.nickName);
            _chatView.RefreshChat(ChattingView.ChatType.GuildChat);
        }

        /// <summary>
        /// Moves the row vertically within its parent; x and z are always written as 0.
        /// </summary>
        public void SetPosition(float positionY)
        {
            _chatPosition.y = positionY;
            transform.localPosition = _chatPosition;
        }

        /// <summary>
        /// Inserts a newline every _limitLength visible characters. Text inside NGUI [..] tags is
        /// not counted. A '[' starts a tag only if a ']' appears somewhere
        /// after it. For example, 45 plain characters get newlines after the 20th and the 40th.
        /// </summary>
        private string ChangeLine(string inputText)
        {
            int Length = 0;
            int Forlength = inputText.Length;
            bool isFont = false;

            // Color tokens are turned into bracket tags before counting, so they are skipped as
            // tags and not counted as visible text.
            inputText = ChangeColor(inputText);

            string word = string.Empty;

            for (int i = 0; i < Forlength; i++)
            {
                if (isFont)
                {
                    if (inputText[i].ToString().Equals("]"))
                    {
                        isFont = false;
                    }
                }
                else
                {
                    // A '[' itself is never counted. It switches to tag mode only when a ']'
                    // appears later in the remaining text.
                    if (inputText[i].ToString().Equals("["))
                    {
                        word = inputText.Substring(i);

                        if (word.Contains("]"))
                        {
                            isFont = true;
                        }
                    }
                    else
                    {
                        // When the count reaches _limitLength at a visible character, a newline is
                        // inserted in front of it. The newline now sits at index i and is counted
                        // as the first character of the new line, so the displaced character is
                        // counted on the next pass.
                        if (_limitLength == Length)
                        {
                            inputText = inputText.Insert(i, "\n");
                            Length = 0;
                        }
                        Length++;
                    }
                }
            }
            return inputText;
        }

        /// <summary>
        /// Replaces each token &lt;c0&gt; through &lt;c9&gt; with a bracketed six-hex-digit NGUI
        /// color tag. No replacement contains '&lt;', so the order of the ten calls does not change
        /// the result.
        /// </summary>
        private string ChangeColor(string inputText)
        {
            inputText = inputText.Replace("<c0>", "[000000]");
            inputText = inputText.Replace("<c1>", "[ffffff]");
            inputText = inputText.Replace("<c2>", "[ff0000]");
            inputText = inputText.Replace("<c3>", "[00ff00]");
            inputText = inputText.Replace("<c4>", "[0000ff]");
            inputText = inputText.Replace("<c5>", "[f15f5f]");
            inputText = inputText.Replace("<c6>", "[abf200]");
            inputText = inputText.Replace("<c7>", "[00d8ff]");
            inputText = inputText.Replace("<c8>", "[ff5e00]");
            inputText = inputText.Replace("<c9>", "[8041d9]");

            return inputText;
        }
    }

}

namespace creatures
{
    /// <summary>
    /// ItemSlot
    /// </summary>
    public enum ItemSlot
    {
        /// <summary>
        /// Members have no explicit values, so WEAPON is 0 and each following slot is one higher;
        /// inserting or reordering a slot renumbers every later one and breaks any stored or
        /// serialized slot index.
        /// </summary>
        WEAPON,
        PROTECTION,
        ACCESSORY,
        /// <summary>
        /// RUNE is the last slot at 3, so a loop over slots can run from 0 up to and including
        /// RUNE.
        /// </summary>
        RUNE
    }

    /// <summary>
    ///  스토어 코드
    /// </summary>
    public enum StoreCode
    {
        /// <summary> 에스케이 </summary>
        SK = 1,

        /// <summary> 케이티 </summary>
        KT = 2,

        /// <summary> 엘지유플 </summary>
        LG = 3,

        /// <summary> 앱스토어 </summary>
        IOS = 5,
        
        /// <summary> 구글 </summary>
        GOOGLE = 6,

        /// <summary> 네이버 </summary>
        NAVER = 10,

        /// <summary> 베트남피처폰 </summary>
        OBLEREX = 20,
    };
    
    /// <summary>
    /// Values are fixed numbers matched against command codes sent by the server, so changing one
    /// silently stops that notification from being recognized. Groups are spaced by tens (matching
    /// and duel 8000s, guild 8030s, quests 8050s, chat 8060s, purchases 8100s), and a new command
    /// belongs in the gap of its group.
    /// </summary>
    public enum S2C_Command
    {
	    NOTIFY_DUPLICATED_LOGIN= 8000, // 중복 로그인에 대한 처리
	    NOTIFY_SUCCEED_MATCHING=8001,
	    NOTIFY_CANCEL_MATCHING=8002,
	    NOTIFY_DUEL_SNAPSHOT=8010,
	    NOTIFY_OPPONENT_INFO=8011,
	    NOTIFY_CHANGE_DECK=8012,
	    /// <summary>
	    /// 8013 is skipped; reusing it for a new command risks colliding with whatever the server
	    /// assigns there.
	    /// </summary>
	    NOTIFY_START_LOADING_ARENA=8014,
	    NOTIFY_START_DUEL=8015,
	    NOTIFY_DUEL_COMMAND=8016,
	    NOTIFY_DISCONNECTED_OPPONENT=8017,
	    NOTIFY_RECONNECTED_OPPONENT=8018,
	    NOTIFY_GAME_OVER=8019,
	    NOTIFY_NEW_SEASON=8020,
	    NOTIFY_LOADING_TIMEOVER=8021,
	    NOTIFY_MACRO_CHAT=8022,				        // 매크로 처리 패킷
	    NOTIFY_RECONNECTED_COMPLETE=8023,
        /// <summary>
        /// Guild notifications start at 8030, leaving 8024 to 8029 unused after the reconnect
        /// codes.
        /// </summary>
        NOTIFY_JOINED_GUILD = 8030, // 길드 주인에게 유저가 들어왔음을 알림.
        /// <summary>
        /// The triple slash here is an ordinary trailing comment, not an XML doc comment, because
        /// it follows a member on the same line.
        /// </summary>
        NOTIFY_CHANGED_MEMBER_LEVEL = 8031, /// 길드의 특정멤버의 레벨이 변경되었음을 클라이언트에게 알림.
        NOTIFY_SUPPORT_CREATURE = 8032, /// 길드원이 나에게 크리쳐 지원함을 알림
        NOTIFY_CHANGED_RAID_LEVEL = 8033, /// 길드의 레이드 레벨이 변경되었음을 알림
        NOTIFY_DUPLICATED_FACEBOOK_LOGIN = 8040, // 중복 페이스북 로그인에 대한 처리
        NOTIFY_FRIENDLY_MATCH = 8041,	// 친선전 매치 정보		
	      /// <summary>
	      /// Indentation differs from nearby members, but the value alone decides the code; 8050 to
	      /// 8053 form the quest and achievement block.
	      /// </summary>
	      NOTIFY_ACHIEVEMENT=8050, // 업적
	      NOTIFY_QUEST=8051, // 퀘스트
	      NOTIFY_EVENT_QUEST = 8052,
	      NOTIFY_GUILD_QUEST = 8053,
	      NOTIFY_CHAT = 8060,					// 채팅 메시지
	      NOTIFY_MODIFIED_CHAT = 8061,
	      NOTIFY_CHANNEL_CHAT = 8062,
        NOTIFY_CHANGED_GUILD_INFO = 8070,	// 길드 정보가 변경됨 알림
        NOTIFY_NOTICE = 8080, // 공지사항 알림
        NOTIFY_KICKOUT = 8090, // 강제 접속 종료
        /// <summary>
        /// The three purchase-completed codes differ only by payment channel, so a handler that
        /// grants items on purchase must cover 8100, 8101 and 8102 alike.
        /// </summary>
        NOTIFY_MYCARD_PURCHASED = 8100, // 마이카드 결제 완료 Notify.
        NOTIFY_ZALO_PURCHASED = 8101, // 잘로 결제 완료 Notify.
        NOTIFY_PURCHASED = 8102, // 마켓 결제 완료 Notify.
        /// <summary>
        /// Cancellation has its own code 8103 rather than a flag on 8102, so a purchase handler
        /// must check for it separately.
        /// </summary>
        NOTIFY_CANCEL_PURCHASED = 8103, // 마켓 결제 취소 Notify.
    }
    /// <summary>
    /// ErrorCode에 대한 정의.
    /// </summary>
    public enum ErrorCode
    {
    	/// <summary>
    	/// kOk is 0 and every failure is positive, so a result can be tested for success by
    	/// comparing with kOk or zero.
    	/// </summary>
    	kOk = 0,
    	/// <summary>
    	/// Codes 100 to 102 cover connection and argument failures reported before any game logic
    	/// runs.
    	/// </summary>
    	kHostTagIsNull = 100,	// 연결 시도 중 호스트 정보가 잘못 됨	
    	kNoResponse = 101,	// 서버로부터 응답이 없음
    	kInvalidIndex = 102,	// 인수가 잘못됨 대목:인덱스 이상
    	kDuplicatedEmail = 110,	// 아이디 생성시 중복 계정 존재
    	kIncorrectLogin = 111,	// 비밀번호가 일치하지 않음
    	kBannedUser = 112,	// 게임접속 금지 대상임
    	kDuplicatedLogin = 113,	// 중복계정 접속 감지
    	kServerFull = 114,	// 서버 풀
    	kFieldMissing = 115,	// 필수 입력 사항 미작성
    	kWrongAuthInfo = 116,	// 로그인 식별 정보 이상
    	kNotAbleInCurrentState = 117,	// 현재 상태에서 처리될 수 없는 요청 발생 
    	kNotConnectedServer = 118,	// 연결되어있지 않음
    	kInvalidUserId = 119,	// 존재하지 않는 유저 아이디
    	kInvalidCreatureID = 120,	// 잘못된 creatureID를 가지고 있음
    	kInvalidDeckIndex = 121,	// 잘못된 DeckIndex를 입력
    	kInsufficientGem = 122,	// 자원 부족 : 젬 (상점 구매 후 시도해주세요)
    	kInsufficientGold = 123,	// 자원 부족 : 골드
    	kCreatureCannotSold = 124,	// 판매할 수 없는 상태의 크리쳐(레벨업 진행중, 레벨업 재료, 보호되고 있는 크리쳐)
    	kCreatureCannotEvolve = 125,	// 진화 불가능한 크리쳐 입니다. 		
    	kWrongFeed = 126,	// 진화에 사용할 수 없는 재료.
    	kCostOver = 127,	// 진화에 사용한 코스트 합이 초과되었습니다.
    	kLeaderHasNot = 128,	// 리더는 진화에 사용할 수 없습니다.
    	kFormationError = 129,
    	/// <summary>
    	/// Members without a comment still carry fixed server values; renaming one is harmless, but
    	/// changing its number breaks matching with server responses.
    	/// </summary>
    	kOverMeterial = 130,
    	kNotAvailableCreature = 131,	// 보유하고 있지 않은 크리쳐입니다. 		
    	kCannotUpgrade = 132,	// 승급 할 수 없는 크리쳐입니다.
    	kLowCreatureLevel = 133,	// 레벨이 낮아 승급 할 수 없습니다. CreatureLevel 확인
    	kLowUpgradeTier = 134,	// 가지고 있는 승급재료가 부족합니다. creatureList에서 기부하여 승급 재료를 얻을 수 있습니다.
    	kLowSkillLevel = 135,	// 스킬 레벨이 낮아 승급 할 수 없습니다. 		
    	kCannotSkillLevelUp = 136,	// 기술레벨 업 할 수 없슙니다.
    	kLowTranscendenceLevel = 137,	// 한계 돌파 레벨이 낮아 승급 할 수 없습니다.
    	kLockedCreatureOrItem = 138,	// 관리 대상 크리쳐나 아이템입니다.
    	/// <summary>
    	/// 139 is skipped between the lock code and the guild codes; numbers are not contiguous, so
    	/// never iterate over this enum by range.
    	/// </summary>
    	kLowRank = 140,	//강화 전 단계가 아닌 캐릭터 입니다.
    	kDuplicatdGuildName = 141,	// 중복되는 길드 이름 입니다.	
    	kAlreadyGuildMember = 142,	// This member is already guild members.
    	kNotBelongGuild = 143,	// Not belong to guild.
    	kNotExistGuild = 144,	// Not exist guild.
    	kGuildMemberFull = 145,	// Guild member is full
    	kApplicantFull = 146,	// Guild applicant is full
    	kConditionsBelow = 147,	// The the member is recruited requirements or less.
    	kMasterCannotLeave = 148,	// You can not leave the guild, because president
    	kPermissionDenied = 149,	// You do not have permission
    	kNotMember = 150,	// Not guild member
    	kCannotDeleteGuild = 151,
    	/// <summary>
    	/// The guild block jumps from 151 to 156, leaving 152 to 155 unassigned.
    	/// </summary>
    	kNotExistRaid = 156,	// Does not exist raid information of the guild.
    	kEndRaid = 157,	// Already done the guild raid.
    	kRaidMemberFull = 158,	// In progress raid users are overloaded member capacity.
    	kNotReceiveReward = 159,	// There is a reward that has not been received guild raid
    	kProgressRaid = 160,	// Achieve raid in progress the process.
    	kCannotDonate = 161,	// You cannot donate.
    	kSummonningRaid = 162,	// Raid start to summon the beast in a state (attack level)
    	kCannotRequestUpgrade = 163,	// Creatures can not request the promotion.
    	kCannotSupportUpgrade = 164,	// Not request the promotion you can not support creature key.
    	kWrongChatID = 165,	// 으로 관리되는 대화방이 존재하지 않습니다
    	kNeedFacebookLogin = 166,	// 페이스북 로그인이 필요합니다.		
    	kInvalidFacebookID = 167,	// 잘못된 Facebook ID를 입력	
    	kNeedSnsLogin = 168,	// This operation requires SNS login.		
    	kInvalidSnsID = 169,	// SNS Session worse than SNS Connect
    	kCannotChangeAccount = 170,	// Account does not support the ability to change
    	kExistSnsAccount = 171,	// SNS The account is already registered.,
    	kCannotRentCreature = 172,	// Rental can not masters, Guild Leaders
    	kNotConnectedFriend = 173,	// Not connected to a friend.
    	kAlreadyDuelFriend = 174,
    	kRefusedMatch = 175,	// Refusal of friendly match that your request.
    	kCanceledMatch = 176,	// This cancels the friendly match that your request.
    	kNotExistUser = 180,	// does not exist the current user for the friendly match
    	kInvalidDuelID = 181,	// 존재하지 않는 DuelID.
    	kCanceledDuel = 182,
    	kNotYourTurn = 183,
    	kCannotMove = 184,	// 움직일 수 없음.
    	kCannotCastSkill = 185,	// 스킬 실행 실패.
    	kInvalidCreatureIndex = 186,	// Invalid index creature.
    	/// <summary>
    	/// Dungeon and general content codes restart at 201 after the duel codes end at 186.
    	/// </summary>
    	kInvalidDungeonID = 201,
    	kDungeonOver = 202,	// 던전 클리어 후 클리어 가능한 상태가 아님.
    	kInsufficientActionPoint = 203,	// 자원부족 : 행동력
    	kInsufficientBattlePoint = 204,	// 자원부족 : 전투력
    	kInsufficientCreaturePoint = 205,	// 자원부족 : 크리쳐 RP
    	kInsufficientInventory = 206,	// 자원부족 : 보유공간
    	kInsufficientRaidPoint = 207,	// 자원부족 : 레이드 RP
    	kEndEventDungeon = 208,	// 이벤트가 종료됨.
    	kCannotContinuePlay = 209,	// 던전을 이어 할 수 없는 상태임	
    	kNotExistMail = 210,
    	kCannotReceiveMail = 211,
    	kInvalidAchieveFunc = 212,
    	kNotAchieve = 213,
    	kCannotAchievement = 214,
    	kInvalidShopItemID = 215,
    	kCannotBought = 216,
    	kFullDuel = 217,
    	kSeasonEnd = 218,
    	kInsufficientGP = 219,
    	kCooldown = 220,
    	kChallengeTowerEnterCountOver = 221,
    	kNotExistChallengeTowerReward = 222,
    	kChallengeArenaEnterCountOver = 223,
    	kInitializedChallengeArena = 224,
    	kCalculatingChallengeArenaReward = 225,
    	kCannotClearDungeon = 226,	// N 던전입장 불가
    	kInvalidGuestSerial = 230,	// 잘못된 게스트 시리얼
    	kExpiredGuestSerial = 231,	// 사용기간이 만료된 게스트 시리얼
    	kEmptyGuestSerial = 232,	// 입력된 게스트 시리얼이 없음
    	kAlreadyAttended = 240,	// 이미 출석을 완료함.
    	kInvalidCouponCode = 250,	// 쿠폰 정보가 잘못됨.	
    	kExpiredCouponCode = 251,	// 기간이 지난 쿠폰임.
    	kUsedCouponCode = 252,	// 사용된 쿠폰임.
    	kDuplicatedUsed = 253,	// 중복 사용 불가 쿠폰 코드 중복사용 시도.
    	kEmptyCouponCode = 254,	// 빈 쿠폰 코드 사용시도.
    	kInvalidStoreCode = 255,	// 스토어 코드가 존재하지 않음.
    	kNotExistRegionReward = 256,	// 존재하지 않는 지역 보상
    	/// <summary>
    	/// Purchase verification failure (257) and the channel-specific cancellations (271, 490,
    	/// 491) are separate codes, so purchase error handling has to list each of them.
    	/// </summary>
    	kPurchaseVerifyFailed = 257,	// 결제처리 실패
    	kInvalidReceipt = 258,	// 잘못된 영수증
    	kInvalidQuestFunc = 259,	// 서버에 없는 퀘스트 타입
    	kInCompleteQuest = 260,	// 완료 되지 않은 퀘스트
    	kCannotLoginFacebook = 261,	// 계정에 이미 페이스북 로그인 정보가 있거나 잘못된 정보.
    	kCannotLoginFacebookInGuest = 262,	// 게스트 유저는 페이스북 로그인 불가능
    	kMyCardAuthFailed = 270,	// MyCard 인증에 실패.
    	kMyCardPurchaseFailed = 271,	// MyCard 결제 실패.
    	kAlreadyRejected = 280,	// 미션의 재시도 기회가 끝난 상태	
    	kInvalidScore = 290,	// 퀴즈의 정답 갯수 이상	
    	kAlreadyDailyRoulette = 300,	// 이미 일일 룰렛을 돌렸음.
    	kNotExistRoulette = 301,	// 존재하지 않는 룰렛
    	kInsufficientSweepTicket = 310,	// 자원부족 : 소탕권 개수
    	/// <summary>
    	/// The limit of 10 in these sweep comments is a server rule; the client shows the code and
    	/// does not enforce the number itself.
    	/// </summary>
    	kOnlyVipMultiSweep = 311,	// VIP기능, 일일 10회 초과 소탕권 사용불가
    	kOverSweepCount = 312,	// 최대 소탕권 10개 초과
    	kInvalidSweepDungeon = 313,	// 소탕할 수 없는 던전
    	kSweepCountOverEnterCount = 314,	// 소탕권 요구횟수가 던전 보유한 횟수 초과
    	kLowVipLevel = 320,	// VIP레벨이 완료 되지 않음.(요청한 기능은 요청한 VIP레벨 이상의 유저만 실행 가능 합니다.)
    	kAlreadyPurchaseRetentionGem = 330,	// 소유 혹은 지급 기한이 남아있는 보유젬
    	kCannotRePurchase = 331,	// 중복 구매가 불가능함.
    	/// <summary>
    	/// Codes from 400 upward cover server selection and version checks; 411 and 412 ask for
    	/// different kinds of update and should not be merged.
    	/// </summary>
    	kNotExistServer = 400,	// 잘못된 서버 정보
    	kInvalidVersion = 410,	// 검수가 완료되지 않은 버전
    	kNeedUpdate = 411,	// UpdateAPK 필요함
    	kChangeVersion = 412,	// UpdateVersion 필요함
    	kCannotMixCreature = 413,	// 합성 불가능한 크리쳐
    	kDuplicatedNickname = 414,	// 중복된 닉네임
    	kGetUserRankFailed = 430,	// 랭킹 정보 획득 실패
    	kGetGuildRankFailed = 431,	// 랭킹 정보 획득 실패
    	kGetCreatureBookPointRankFailed = 432,	// 랭킹 정보 획득 실패
    	kCalculatingReward = 433,	// 보상/결산 정산 중	
    	kAlreadyFriendUser = 440,	// 이미 친구 신청했거나 친구인 유저
    	kFriendFull = 441,	// 더 이상 친구신청을 할 수 없음.
    	kRequestFriendFull = 442,	// 더 이상 친구신청을 할 수 없음.
    	/// <summary>
    	/// The 18-hour wait belongs to the server's friend deletion rule; the client only receives
    	/// this code when the wait has not passed.
    	/// </summary>
    	kInsufficientFriendDeleteCount = 443,	// 18시간 룰에 의하여 아직 친구를 삭제할 수 없음.
    	kNoFriend = 444,	// 친구가 아니므로 처리할 수 없음.
    	kAlreadyMyRequestFriendList = 445,	// 이미 나에게 친구 신청을 보낸 유저
    	kEmptySearchNickname = 446,	// 입력된 검색 닉네임 없음.
    	kOpponentFriendFull = 447,	// 상대방 친구 수가 가득차있음.
    	kOpponentResponseFriendFull = 448,	// 상대방의 친구 신청 요청횟수 오버.		
    	kAlreadyRequestFriend = 449,	// 이미 친구 신청함, 한번 더 신청 불가능.
    	kNoExistResponseFriendList = 450,	// 삭제할 친구 리스트 없음.
    	kCannotPresentFriend = 451,	// 선물할 수 없는 크리쳐
    	kFriendNotConnected = 452,	// 연결되어있지 않은 친구.
    	kInvalidStarFunc = 470,	// 서버에 없는 별자리 업적 타입
    	kInsufficientToken = 480,	// 자원부족 : 아레나 토큰
    	kInsufficientCrystal = 481,	// 자원부족 : 결정
    	kInsufficientAdventPoint = 482,	// 자원부족 : 강림 포인트		
    	/// <summary>
    	/// Both comments here read as cancellation, yet the names say failure; the value is what
    	/// identifies the code.
    	/// </summary>
    	kZaloPurchaseFailed = 490,	// Zalo 결제 취소
    	kPurchaseFailed = 491,	// 마켓 결제 취소
    	kInvalidNickname = 500,	// 금칙 닉네임
    	kAlreadyRecommended = 501,	// 이미 추천인 정보를 입력 함
    	kInvalidPurchaseEventRewardNo = 510,	// 잘못된 보상 번호
    	kNoExistAccumulatePurchaseEvent = 511,	// 이벤트 아이템 코드 없음
    	kNoExistAccumulateUseEvent = 512,	// 이벤트 아이템 코드 없음
    	kInsufficientPurchaseEventCount = 513,	// 이벤트 포인트 부족
    	kInvalidContent = 514,	// 나에게 없는 컨텐츠 유형
    	kNoExistUserRankAchieveEvent = 515,	// 없는 유저레벨 이벤트
    	kNoExistAttendanceEvent = 516,	// 없는 출석체크 이벤트
    	kInsufficientEventCount = 517,	// 미달성한 이벤트
    	kInvalidEventRewardInfo = 518,	// 이벤트 보상 사용한 정보 이상
    	kAlreadyReceiveReward = 519,	// 이미 받은 이벤트 보상
    	kNoExistSpecialRoulette = 520,	// 스페셜 룰렛이 존재하지 않음.
    	kInsufficientRoulettePoint = 521,	// 룰렛RP가 부족함.
    	kNoExistFreeRoulette = 522,	// 하루에 한번 무료 룰렛이 존재하지 않음.
    	kInvalidGradeNo = 530,	//잘못된 등급
    	kNoExistReward = 531,	//보상이 존재 하지 않음
    	kCannotDonateGold = 540,	// Nothing To Donate
    	kMaxAbilityLevel = 541,	// Max Ability Level
    	kCannotChangeAbility = 542,	// Cannot Change Creature Ability
    	kCannotJoinGuild = 543,	// JoinGuild Fail
    	kNoExistAchieveEvent = 544,	// 업적 이벤트가 없음.
    	kCannotChangeRaidLevel = 545,	// The raid level cannot be changed.
    	kInsufficientCount = 546,	// The count is insufficient.
    	kLowRaidLevel = 547,	// It is a low raid level.
    	kCannotTranscendCreature = 548,	// It is an impossible creature.
    	kInsufficientItemInventory = 560,	// 자원부족 : 아이템 보관갯수
    	kInvalidItemID = 561,	// 존재하지 않는 아이템코드
    	kCannotEquipItem = 562,	// 장착할 수 없는 아이템 또는 장착할수 없는 상태
    	kCannotLockItem = 563,	// 잠금 설정이 불가능한 아이템
    	kCannotSellItem = 564,	// 판매할 수 없는 아이템
    	kCannotUpgradeItem = 565,	// 강화할 수 없는 아이템
    	kCannotEvolveItem = 566,	// 진화할 수 없는 아이템	
    	kCannotCreateItem = 567,	// 생성 할 수 없는 아이템	
    	kInvalidItemSlotID = 568,	// 잘못된 아이템 슬롯
    	kInvalidInventoryExpansionType = 580,	// 잘못된 아이템 인벤토리 확장 타입
    	kCannotExpansionInventory = 581,	// 아이템 인벤토리 확장 불가능 또는 실패
    	kMaxInventoryExpansion = 582,	// 인벤토리 최대 확장 슬롯 도달
    	/// <summary>
    	/// 600 is the highest code; it reports a failure to read engine content data rather than a
    	/// server-side rule.
    	/// </summary>
    	kReadData = 600,	// 엔진 컨텐츠 데이터 읽기 실패
    	Hacked = 999,	// a cheat detected on the request (RaidView, SupporterSelectListViewer); no server number is known
    }
}

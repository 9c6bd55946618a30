/// <summary>
/// 유저가 서버로 보내는 패킷 헤더.
/// </summary>
namespace creatures
{
    /// <summary>
    /// Command codes are explicit and grouped in numbered ranges by feature, so codes must not be
    /// reused or renumbered. Blocks are not in numeric order; the cheat block at 9900 appears
    /// before the 6000 arena and 7000 chat codes.
    /// </summary>
    public enum C2S_Command
    {
        /// <summary>
        /// 5002 is skipped between LOGIN and VERIFY_GUEST_SERIAL.
        /// </summary>
        CREATE_USER = 5000,                         // 계정 생성
        LOGIN = 5001,                               // 계정 로그인
        VERIFY_GUEST_SERIAL = 5003,                 // 게스트 시리얼 확인
        CHANGE_GUEST = 5004,                        // 게스트 변경
        SERVER_LOGIN = 5010,                        // 서버 입장
        INIT_USER = 5011,                           // 계정 초기화
        GET_MY_INFO = 5012,                         // 내 정보 받아오기
        GET_USER_INFO = 5013,                       // 계정 기본 정보(친구,길드용)
        CLEAR_TUTORIAL = 5014,                      // 튜토리얼
        /************************************************************************/
        /* 정령 (5020 ~ 5039) - 정령 관련 CS 5020번 대                            */
        /************************************************************************/
        CHANGE_MAIN_DECK = 5020,                    // 메인 덱 변경
        /// <summary>
        /// 5022 is unused in the creature range.
        /// </summary>
        GET_CREATURE_LIST = 5021,                   // 보유 크리쳐 목록 받아오기
        UPGRADE_CREATURE = 5023,                    // 정령 강화
        EVOLUTION_CREATURE = 5024,                  // 정령 진화
        SELL_CREATURE = 5025,                       // 한 마리 판매
        CHANGE_FORMATION = 5026,                    // 그룹 순서 & 한마리 순서 변경
        UPGRADE_PLUS_CREATURE = 5027,               // 잉여정령 강화
        SKILL_LEVEL_UP = 5028,                      // 스킬 강화
        SKILL_UPGRADE = 5029,                       // 스킬 능력치 강화
        SET_CREATURE_LOCK = 5030,                   // 정령 잠금 / 잠금 해제
        TRANSCEND_CREATURE = 5031,                  // 초월하기
        EQUIP_ITEM = 5032,                          // 아이템 착용
        UNEQUIP_ITEM = 5033,                        // 아이템 착용 해제
        GET_SPECIAL_MIX_RECIPE = 5034,              // 특수 조합 조건 받아오기
        /************************************************************************/
        /* 상점 (5040 ~ 5059) - 상점 관련 CS 5040번 대                               */
        /************************************************************************/
        GET_ITEM_LIST = 5040,                       // 소유 아이템 업데이트
        SET_ITEM_LOCK = 5041,                       // 아이템 잠금 / 잠금 해제
        UPGRADE_ITEM = 5042,                        // 아이템 강화
        EVOLUTION_ITEM = 5043,                      // 아이템 진화
        SELL_ITEM = 5044,                           // 아이템 판매
        /// <summary>
        /// 5060 lies outside the 5040 to 5059 range named in the heading above.
        /// </summary>
        INVENTORY_EXPANSION = 5060,                 // 인벤토리 확장 하기
        /************************************************************************/
        /* 길드 (5100 ~ 5139) - 길드 관련 CS 5100번 대                               */
        /************************************************************************/
        GET_GUILD_LIST = 5100,                      // 길드 리스트
        CREATE_GUILD = 5101,                        // 길드 생성
        APPLY_TO_JOINING_GUILD = 5102,              // 길드 가입 신청
        ACCEPT_GUILD_MEMBER = 5103,                 // 길드 가입 신청에 대한 수락/거절
        LEAVE_GUILD = 5104,                         // 길드 탈퇴
        DELETE_GUILD = 5105,                        // 길드 삭제
        GET_MY_GUILD_INFO = 5106,                   // 자유 길드 생성 조건 충족 팝업 진입 시.
        GET_GUILD_MEMBERS = 5107,                   // 길드 멤버 리스트.
        ATTEND_GUILD = 5108,                        // 길드 출석체크.
        CHANGE_GUILD_NOTICE = 5110,                 // 길드 공지사항.
        CHANGE_MEMBER_LEVEL = 5111,                 // 길드 멤버 레벨 조정.
        CHANGE_GUILD_SETTING = 5113,                // 길드 공개 여부 설정.
        GET_RAIDS = 5120,                           // Raid 리스트
        /// <summary>
        /// 5121 is named in this entry's comment as the refresh code but is not a member, and 5126
        /// is also unused.
        /// </summary>
        GET_RAID_RECORD = 5122,                     // 레이드 정보, 갱신(5121)
        TRY_RAID = 5123,                            // 레이드 도전하기
        END_TRYING_RAID = 5124,                     // 레이드 전투 종료
        DONATE_CREATURE = 5125,                     // 정령 기부
        GACHA_RAID_POINT = 5127,                    // 레이드 포인트 뽑기
        EXCHANGE_RAID_POINT = 5128,                 // 레이드 포인트 교환
        CHAT = 5130,                                // 챗팅
        REQUEST_CREATURE_UPGRADE = 5132,            // 정령 강화를 요청
        SUPPORT_CREATURE_UPGRADE = 5133,            // 정령 강화를 서포트
        UPGRADE_RECEIVED_SUPPORT_CREATURE = 5134,   // 서포트 받은 정령 강화하기
        GET_RECEIVED_SUPPORT_CREATURES = 5135,      // 서포트 받은 정령 읽어오기
        CANCEL_REQUESTED_CREATURE_UPGRADE = 5136,   // 강화 요청 취소
        /************************************************************************/
        /* PVP & 친선대결 (5140 ~ 5199) - PVP & 친선대결 관련 CS 5140번 대                */
        /************************************************************************/
        REQUEST_MATCH = 5141,                       // 대결 요청
        CANCEL_MATCHING = 5142,                     // 매칭 취소
        GET_DUEL_RECORD = 5143,                     // 대결 기록 요청
        SHARE_REPLAY = 5144,                        // PVP 리플레이 공유
        DOWNLOAD_REPLAY = 5145,                     // PVP 리플레이 다운로드
        GET_RANKING_LIST = 5146,                    // PVP 랭킹 정보
        ACCEPT_MATCH = 5147,                        // 친선대결 수락/거절
        GET_PVP_EVENT_LIST = 5148,                  // PVP 이벤트 리스트.
        /************************************************************************/
        /* 모험모드 + 도전의탑 (5160 ~ 5199) - 모험모드, 도전의탑 관련 CS 5160번 대      */
        /************************************************************************/
        ENTER_DUNGEON = 5160,                       // 던전 진입
        CLEAR_DUNGEON = 5162,                       // 스테이지 전투 종료
        ABANDON_DUNGEON = 5163,                     // 스테이지 전투 도망
        GET_EVENT_DUNGEON_LIST = 5164,              // 이벤트 던전 리스트
        RECEIVE_REGION_REWARD = 5165,              // 마지막 구간에서 별을 모두 획득하여 보상받기
        SWEEP_DUNGEON = 5167,                       // 소탕.
        GET_CHALLENGE_ARENA_INFO = 5170,            // 결투장 정보 받기
        GET_RANKING_CHALLENGE_ARENA = 5171,         // 결투장 웨이브 랭킹
        ENTER_CHALLENGE_ARENA = 5172,               // 결투장 입장
        CLEAR_CHALLENGE_ARENA = 5173,               // 결투장 전투 종료
        ABANDON_CHALLENGE_ARENA = 5174,             // 결투장 도망
        CHANGE_CHALLENGE_ARENA_DECK = 5175,         // 결투장 덱 변경
        RECEIVE_CHALLENGE_WAVE_REWARD = 5176,       // 결투장 정산(보상)
        GET_CHALLENGE_TOWER_FRIEND_INFO = 5180,     // 도전의 탑에서 친구 준비
        ENTER_CHALLENGE_TOWER = 5181,               // 도전의 탑 입장
        CLEAR_CHALLENGE_TOWER = 5182,               // 도전의 탑 클리어
        ABANDON_CHALLENGE_TOWER = 5183,             // 도전의 탑 도망
        SWEEP_CHALLENGE_TOWER = 5184,               // 도전의 탑 소탕
        GET_CHALLENGE_TOWER_INFO = 5185,            // 도전의 탑 정보 받기
        /************************************************************************/
        /* 페이스북 로그인                                                          */
        /************************************************************************/
        FACEBOOK_LOGIN = 5190,                      // 페이스북 로그인
        FACEBOOK_LOGOUT = 5191,                     // 페이스북 로그아웃

        /************************************************************************/
        /* 친구 (5200 ~ 5219) - 친구 관련 CS 5200번 대                         */
        /************************************************************************/
        GET_FRIENDS = 5200, // 친구 리스트 요청
        RENT_FRIEND = 5201, // 친구 정령 빌리기
        DELETE_FRIEND = 5202, // 친구 삭제!
        SEARCH_FRIEND = 5203, // 친구 찾기! 
        PRESENT_FRIEND = 5204, // 선물 보내기
        ALL_PRESENT_FRIEND = 5205, // 모두에게 선물보내기
        GET_RECOMMEND_FRIENDS = 5206, // 추천 친구 받아오기
        REQUEST_FRIEND = 5207, // 친구 요청 보내기
        GET_REQUEST_FRIEND_LIST = 5208, // 보낸 친구요청 리스트
        DELETE_REQUEST_FRIEND = 5209, // 친구 요청 리스트에서 삭제
        ALL_DELETE_REQUEST_LIST = 5210, // 모두 삭제
        RESPONSE_FRIEND_ACCEPT = 5211, // 친구 요청 수락
        RESPONSE_FRIEND_REJECT = 5212, // 친구 요청 비수락
        GET_RESPONSE_FRIEND_LIST = 5213, // 받은 요청 리스트
        ALL_DELETE_RESPONSE_LIST = 5214, // 받은 요청 리스트에서 전체 삭제
        /************************************************************************/
        /* 편의기능 (5220 ~) - 편의기능 관련 CS 5220번 대                            */
        /************************************************************************/
        GET_CREATURE_BOOK = 5220,                   // 정령 도감
        GET_CREATURE_BOOK_POINT_RANKING = 5221,     // 도감 포인트 랭킹.
        /************************************************************************/
        /* 메일                                                        */
        /************************************************************************/
        CHECK_NEW_MAIL = 5231,                      // 팝업을 호출하러 갈 때, 체크
        GET_MAIL = 5232,                            // 팝업에서 메일 리스트 요청.
        RECEIVE_ITEM_OF_MAIL = 5233,                // 메일에 붙은 아이템 받기.
        /************************************************************************/
        /* 업적, 퀘스트                                                         */
        /************************************************************************/
        GET_ACHIEVEMENT_PROGRESS = 5235,            // 업적 요청
        RECEIVE_ACHIEVEMENT_REWARD = 5236,          // 업적 보상
        GET_QUEST_PROGRESS = 5237,                  // 일일 퀘스트 요청
        RECEIVE_QUEST_REWARD = 5238,                // 일일 퀘스트 보상
        GET_EVENT_QUEST_PROGRESS = 5239,            // 이벤트 퀘스트 요청
        RECEIVE_EVENT_QUEST_REWARD = 5240,          // 이벤트 퀘스트 보상
        GET_PVP_QUEST_PROGRESS = 5241,              // PVP 퀘스트 요청
        RECEIVE_PVP_QUEST_REWARD = 5242,            // PVP 퀘스트 보상
        GET_RECEIVED_VIP_CREATURE = 5243,           // VIP 정령 받았는지 요청
        RECEIVE_VIP_CREATURE = 5244,                // 받았다고 전송
        /************************************************************************/
        /* 상점 (5250 ~ 5259)                                                   */
        /************************************************************************/
        GET_SHOP_ITEMS = 5250,                      // 상점 아이템리스트
        BUY_SHOP_ITEM = 5251,                       // 상점 구입
        GET_VIP_SHOP_ITEMS = 5252,                  // VIP 상점 아이템리스트.
        GET_GACHA_LIST = 5253,                      // 클라 동기화용 뽑기 조건데이터.
        GET_HARD_MODE_SHOP = 5254,                  // 하드 모드 상점.
        GET_ADVENT_SHOP = 5255,                     // 강림술사의 흔적 상점.
        GET_GUILD_SHOP = 5256,                      // 길드 상점.
        GET_MAIN_SHOP_BANNER = 5257,                // 상점 배너
        /************************************************************************/
        /* SNS 연동                                                             */
        /************************************************************************/
        GET_GUEST_SERIAL = 5260,                    // 게스트 시리얼 요청
        SNS_LOGIN = 5261,                           // SNS에 연동
        SNS_LOGOUT = 5262,                          // 로그아웃
        COUPON_CHECK = 5270,                        // 쿠폰 확인
        /************************************************************************/
        /* 이벤트                                                               */
        /************************************************************************/
        GET_EVENT_REGIONS = 5280,                       // 이벤트 구간 리스트      
        GET_NEW_MARK_LIST = 5290,                       // 뉴마크 데이터 전송.
        GET_MYCARD_AUTHCODE = 5300,                     // 마이카드 인증 코드 요청
        DAILY_ROULETTE = 5310,                          // 일일룰렛
        GET_TOP100_USER_RANKING = 5320,                 // 정령왕 랭킹 TOP100
        RECEIVE_STAR_REWARD = 5330,                     // 별이벤트 보상
        GET_ZALO_PURCHASE_INFO = 5340,                  // 자로 구매 정보
        GET_PURCHASE_INFO = 5341,                       // 구매 정보
        RECOMMEND_USER = 5350,                          // 추천하기.
        GET_PURCHASE_EVENT_BANNER = 5359,               // 구매 이벤트 배너
        GET_ACCUMULATE_PURCHASE_EVENT_REWARD_INFO = 5360, // 누적 구매 이벤트 보상 조회
        RECEIVE_ACCUMULATE_PURCHASE_EVENT_REWARD = 5361,  // 누적 구매 이벤트 보상 신청
        GET_ACCUMULATE_USE_EVENT_REWARD_INFO = 5362,    // 누적 전부사용 이벤트 보상 조회
        RECEIVE_ACCUMULATE_USE_EVENT_REWARD = 5363,     // 누적 전부사용 이벤트 보상 신청
        GET_CONTENTS_CONTROL = 5370,                    // 컨텐츠 컨트롤 정보 조회
        GET_INVITE_SNS_USER = 5380,                     // SNS 유저 초대 조회.
        INVITE_SNS_USER = 5381,                         // SNS 유저 초대.
        GET_USER_RANK_ACHIEVE_EVENT_REWARD_INFO = 5390, // 상위유저 등수달성 이벤트 보상 조회
        RECEIVE_USER_RANK_ACHIEVE_EVENT_REWARD = 5391,  // 상위유저 등수달성 이벤트 보상 신청
        GET_ATTENDANCE_EVENT_REWARD_INFO = 5392,        // 출석 이벤트 보상 조회
        RECEIVE_ATTENDANCE_EVENT_REWARD = 5393,         // 출석 이벤트 보상 신청
        GET_EVENT_GACHA_REWARD_INFO = 5394,             // 이벤트 뽑기 보상 조회
        RECEIVE_EVENT_GACHA_REWARD = 5395,              // 이벤트 뽑기 보상 신청
        GET_SPECIAL_ROULETTE_INFO = 5400,               // 특수 룰렛 정보 요청
        BUY_SPECIAL_ROULETTE_ITEM = 5401,               // 특수 룰렛 구매 신청
        /************************************************************************/
        /* 이벤트 길드 신호 (5500 ~ 5510)                                        */
        /************************************************************************/
        DONATE_GOLD = 5500,                             // 금이 사냥해온 금을 기부.
        LEVEL_UP_ABILITY = 5501,                        // 길드 특성 레벨 업.
        GET_GUILD_RANKING = 5502,                       // 길드 랭킹 요청.
        GET_ACTIVITY_LOG = 5503,                        // 액티비트 로그 요청.
        CHANGE_GUILD_ABILITY = 5504,                    // 길드 특성 변경.
        GET_GUILD_QUEST_PROGRESS = 5510,                // 캠페인 퀘스트 요청.
        RECEIVE_GUILD_QUEST_REWARD = 5511,              // 캠페인 퀘스트 보상.
        /************************************************************************/
        /* 이벤트 레이드 신호 (5512 ~ 5519)                                      */
        /************************************************************************/
        GET_USER_RAID_RANKING = 5512,                   // 유저 레이드 랭킹 요청.
        GET_PREV_USER_RAID_RANKING = 5513,              // 이전 레이드 유저 랭킹 요청.
        GET_GUILD_RAID_RANKING = 5514,                  // 길드 레이드 랭킹 요청.
        GET_PREV_GUILD_RAID_RANKING = 5515,             // 이전 레이드 길드 랭킹 요청.
        /************************************************************************/
        /* 업적 묶음 이벤트 (5520 ~ 5529)                                        */
        /************************************************************************/
        GET_ACHIEVE_PACKAGE = 5520,                     // 업적 패키지 개수 조회
        RECEIVE_ACHIEVE_PACKAGE = 5521,                 // 업적 패키지 받기
        /************************************************************************/
        /* 행운의 루비 이벤트 (5530 ~ 5539)                                      */
        /************************************************************************/
        GET_LUCKY_RUBY_INFO = 5530,                     // 행운의 루비 정보 조회
        /************************************************************************/
        /* 접속시간 보상 이벤트 (5540 ~ 5549)                                 */
        /************************************************************************/
        GET_PLAY_TIME_INFO = 5540,                      // 플레이 시간 이벤트 정보 조회
        RECEIVE_PLAY_TIME_REWARD = 5541,                // 플레이 시간 이벤트 보상 신청
        /************************************************************************/
        /* 치트 (9900 ~ 9999)                                                    */
        /************************************************************************/
        CHEAT = 9900,                                   // 치트 코드
        /************************************************************************/
        /* 결투장 서버                                                            */
        /************************************************************************/
        ARENA_LOGIN = 6000,                         // 결투장 서버 로그인
        CHANGE_DECK = 6001,                         // 파티 변경
        READY = 6002,                               // 준비 완료
        GIVE_UP = 6003,                             // 항복
        LOADING_COMPLETE = 6004,                    // 로딩 완료
        SNAPSHOT = 6005,                            // 동기화용 스냅 샷
        DUEL_COMMAND = 6006,                        // 커맨드 입력
        SYNC_CHECK = 6007,                          // 동기화 확인 패킷
        TIMEOUT_OPPONENT = 6008,                    // 상대 대기 시간 초과
        SEND_MACRO_CHAT = 6009,                     // 매크로 대사 전송
        READ_DATA = 6010,                           // 데이터 읽기 요청
        /************************************************************************/
        /* 채팅서버                                                              */
        /************************************************************************/
        CHATTING_LOGIN = 7000,                      // 채팅서버 로그인
    }
}

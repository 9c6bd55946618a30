namespace Creatures
{
    /// <summary>
    /// Values are grouped in blocks of ten by screen category, with explicit numbers, so members
    /// can be added inside a block without shifting others. Each block's first value ends in 1,
    /// except the 0 and 1 initial views.
    /// </summary>
    public enum ViewNo
    {
        None = -1,          // 없음
        /************************************************************************/
        /* 0,1은 화면 구성 초기값으로 지정함                                        */
        /************************************************************************/
        CreatureFormationView = 0,  // 정령 덱 뷰
        MainUIView = 1,             // 메인 뷰
        /************************************************************************/
        /* 월드 (10 ~ 19)                                                        */
        /************************************************************************/
        WorldMapView = 11,          // 전투 전 월드맵
        SupporterSelectListViewer = 12,  // 보스 출격(지원) fp5.1-선택
        /// <summary>
        /// EventDungeonModeView is 21, outside the 10 to 19 world block noted above it.
        /// </summary>
        EventDungeonModeView = 21,  // 이벤트 던전 모드 선택
        /************************************************************************/
        /* 정령 (30 ~ 39) - 정령 관련 UI 30번 대                                     */
        /************************************************************************/
        Creature = 31,              // 정령<스킬> 1-스킬 
        VisitUIView = 32,           // 정령 방문 뷰
        Upgrade = 33,               // 강화
        Evolution = 34,             // 진화
        Mix = 35,                   // 메인재료
        Reinforce = 36,             // 부재료
        MultipleSell = 37,          // 대량판매
        Transcendence = 38,         // 초월
        /************************************************************************/
        /* 상점 (40 ~ 49) - 상점 관련 UI 40번 대                                     */
        /************************************************************************/
        ShopItemView = 41,          // 상점 매입 뷰
        /************************************************************************/
        /* PVP (50 ~ 59) - PVP 관련 UI 50번 대                                     */
        /************************************************************************/
        PVP = 51,                   // 정령 SUIT(투기장) view
        /// <summary>
        /// 52 is unused in this block, so LeagueMyListViewer starts at 53.
        /// </summary>
        LeagueMyListViewer = 53,    // 랭킹 + MY 리스트
        LeagueTopListViewer = 54,   // TOP100 리스트
        PvpSelectDeckView = 55,     // 매치 덱 선택
        BattleRecordListViewer = 56,// 결투 기록 보기
        /************************************************************************/
        /* 길드 (60 ~ 69) - 길드 관련 UI 60번 대                                     */
        /************************************************************************/
        GuildMain = 61,             // 길드 첫 화면
        GuildListViewer = 62,       // 길드 리스트
        GuildAbilityView = 63,      // 길드 특성 구입
        GuildRaidView = 64,         // 레이드...
        GuildMemberListViewer = 65, // 멤버 리스트
        GuildRequestUpgradeView = 66,// 강화요청
        /************************************************************************/
        /* 친구 (70 ~ 79) - 친구 관련 UI 70번 대                                     */
        /************************************************************************/
        FriendsListView = 71, // 친구 리스트
        FriendsFindListView = 72, // 친구 찾기
        FriendsResponseListView = 73, // 받은 친구 요청 리스트
        FriendsRequestListView = 74, // 친구 요청 리스트
        FriendsRemoveListView = 75, // 친구 내보내기 리스트
        /************************************************************************/
        /* 시스템 (80 ~ 89)                                                      */
        /************************************************************************/
        OptionSettingView = 81,     // 설정 뷰
        /************************************************************************/
        /* 편의기능 (90 ~ 99)                                                    */
        /************************************************************************/
        Mail = 91,                  // 메일
        CreatureBook = 92,          // 정령도감
        /************************************************************************/
        /* 컨텐츠 (100 ~ 109)                                                    */
        /************************************************************************/
        QuestView = 101,            // 일일 퀘스트
        AchievementsView = 102,     // 업적
        EventQuestView = 103,       // 이벤트 퀘스트
        GuildQuestView = 104,       // 길드 일일퀘스트
        /************************************************************************/
        /* 모드 (110 ~ 119)                                                      */
        /************************************************************************/
        ChallengeModeView = 111,    // 모드 선택 창
        ChallengeTowerListView=112, // 도전의 탑 리스트
        ChallengeTowerView = 113, // 도전의 탑
        ChallengeArenaView = 114,   // 결투장 (도전모드UI에서 나옴.)
        /************************************************************************/
        /* 랭킹 (120 ~ 129)                                                      */
        /************************************************************************/
        RankingUserRankListView = 121, // 유저 랭킹
        RankingPvpTopListView = 122,     // 랭킹 PVP TOP 100
        RankingArenaListView = 123,      // 랭킹 결투장
        RankingBookPointListView = 124,  // 정령도감 포인트 랭킹
        /************************************************************************/
        /* 이벤트 (130 ~ )                                                      */
        /************************************************************************/
        PurchaseEventListViewer = 131,  // 구매 이벤트
        /************************************************************************/
        /* 아이템 (140 ~ )                                                      */
        /************************************************************************/
        WeaponInventory = 141,      // 무기 인벤토리
        ProtectionInventory = 142,  // 수호물 인벤토리
        AccessoryInventory = 143,   // 장신구 인벤토리
        RuneInventory = 144,        // 룬 인벤토리
        ItemEquipView = 145,        // 장비 강화 뷰
        /// <summary>
        /// ItemUpgrade and ItemEvolution have no explicit value and take 146 and 147 after
        /// ItemEquipView = 145; inserting a member before them renumbers them.
        /// </summary>
        ItemUpgrade,                // 장비 강화
        ItemEvolution,              // 장비 진화

    }
}

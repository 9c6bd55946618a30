using System;
namespace Creatures
{
    /// <summary>
    /// Each member pairs with a {_Name_} placeholder in its comment; CreatureAmount's placeholder
    /// is {_UserOwnCreatureAmount_}, not its member name. Values are implicit from None = 0, so
    /// inserting a member renumbers all later types; Count must stay last.
    /// </summary>
    public enum WordParsingType
    {
        None = 0,               // 없음
        LeagueType,             // {_LeagueType_}리그 타입 String 테이블의 ID 값을 참조
        CreatureLevel,          // {_CreatureLevel_}정령 레벨 Int값
        CreatureName,           // {_CreatureName_}정령 이름
        RaidGrade,              // {_RaidGrade_}레이드 등급get! String 테이블의 ID 값을 참조
        UserNickName,           // {_UserNickName_}유저 닉네임
        GuildMemberLevel,       // {_GuildMemberLevel_}길드 멤버 등급 String 테이블의 ID 값을 참조
        GuildName,              // {_GuildName_}길드 이름
        VipGrade,               // {_VipGrade_}VIP 등급 Int값
        CreatureRarity,         // {_CreatureRarity_}정령 등급 Int값
        AttandanceCount,        // {_AttandanceCount_}출석 횟수 Int값
        MonthylyLeftTime,       // {_MonthylyLeftTime_}월정액 남은날짜get! Int값
        UserRank,               // {_UserRank_}유저랭킹 Int값
        RetentionDays,          // {_RetentionDays_}경과일 Int값
        CreatureAmount,         // {_UserOwnCreatureAmount_}유저의 총 보유 정령 수 Int값
        ChallengeArenaRank,     // {_ChallengeArenaRank_}도전모드, 결투장 랭킹 Int값
        RecommendCount,         // {_RecommendCount_}추천 이벤트 탭 획득 추천 포인트
        UpgradeValue,           // {_UpgradeValue_}정령 강화값
        GuildLevel,             // {_GuildLevel_}길드 레벨
        GuildSkillName,         // {_GuildSkillName_}길드 스킬 이름
        GuildSkillLevel,        // {_GuildSkillLevel_}길드 스킬 레벨get! String 테이블의 ID 값을 참조
        GainGuildExp,           // {_GainGuildExp_}획득할 길드 경험치
        DonateGoldValue,        // {_DonateGoldValue_}골드 기부량
        ClearTowerFloor,        // {_ClearTowerFloor_}클리어한 도전의 탑 층수
        UseGuildGold,           // {_UseGuildGold_}개방, 사용 길드 GOLD 값
        GuildItem,              // {_GuildItem_}길드상점 구매 물품 이름
        GainLuckyRuby,          // {_GainLuckyRuby_}획득행운의 루비
        TrancendValue,          // {_TrancendValue_}정령 초월값
        RaidDamage,             // {_RaidDamage_}레이드 보스 데미지
        GuildRaidRank,          // {_GuildRaidRank_}길드 레이드 랭킹
        WaveCount,              // {_WaveCount_}결투장 웨이브 횟수
        // ---------------------- Itemset--------------------------
        ItemRarity,             // {_ItemRarity_}아이템 레어도
        ItemGrade,              // {_ItemGrade_}아이템 등급
        ItemName,               // {_ItemName_}아이템 이름
        WelcomeDays,            // {_WelcomeDays_}복귀 경과일
        Count
    }
}

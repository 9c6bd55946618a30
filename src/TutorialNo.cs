namespace Creatures
{
    /// <summary>
    /// Values are implicit from None = 0, so the position of each member is its number; inserting
    /// or reordering renumbers every later tutorial. The bracketed stage labels are comments only
    /// and do not set order, as the 1-6 entry before 1-1 shows. Count must stay last.
    /// </summary>
    public enum TutorialNo
    {
        None = 0,           // 없음
        CombatBigboss,      // 보스 튜토리얼 (1-1)
        FirstContents,      // 뽑기 튜토리얼 (1-1)
        FirstCpGamble,      // CP 뽑기 튜토리얼 (1-1)
        FirstGemGamble,     // GEM 뽑기 튜토리얼 (1-1)
        FirstCreatureDeck,  // 정령 세팅 튜토리얼 (1-1)
        FirstEnterDungeon,  // 게임 입장 튜토리얼 (1-1)
        CombatShowElemental,// 속성표 튜토리얼 (1-2)
        CreatureLevelUp,    // 레벨업 튜토리얼 (1-2)
        CreatureEvolve,     // 진화 튜토리얼 (1-6)
        EnterDungeon,       // 던전 입장 튜토리얼 (1-1)
        CombatUseSkill,     // 스킬 사용 튜토리얼 (1-3)
        CreatureReinforce,  // 강화 튜토리얼 (1-4)
        CreatureSkillLevelUp,   // 스킬강화 튜토리얼 (1-5)
        CombatAuto,         // 자동진행 튜토리얼 (1-6)
        CreatureMix,        // 조합 튜토리얼 (1-8)
        RevengeBigboss,     // 보스 돌격 튜토리얼 (1-10)
        FirstGuild,         // 길드 튜토리얼 (1-13)
        GuildJoin,          // 길드 가입 튜토리얼 (1-13)
        FirstPvP,           // 매치 튜토리얼 (1-13)
        FirstPvPEnd,        // 매치 튜토리얼 (1-13)
        FirstRaid,          // 레이드 튜토리얼 (1-13)
        RuinsOpen,          // 잿더미 성지 오픈 (1-13)
        AdventOpen,         // 강림술사의 흔적 오픈 (1-13)
        First5Combo,        // 5콤보 튜토리얼 (2-5)
        CreatureCreate,     // 정령 작제 (4-4)
        FirstMoveRestriction, // 행동불가 튜토리얼 (4-4)
        TowerOpen,          // 도전의 탑 오픈 (4-4)
        ArenaOpen,          // 정령 결투장 오픈 (4-4)
        ItemTutorial,       // 아이템 튜토리얼
        ItemEquipTutorial,  // 아이템 착용 튜토리얼
        ItemGachaBegin,     // 아이템 가챠 튜토리얼
        ItemEquipBegin,     // 아이템 착용 튜토리얼
        Count,
    }
}

namespace Creatures
{
    /// <summary>
    /// None is -1 so Move is 0; later states follow as 1, 2 and so on, and Count must stay last.
    /// </summary>
    public enum TutorialState
    {
        None = -1,
        Move = 0,               // 이동
        FirstUnderAttack,       // 첫 피격
        PreprareUseSkill,       // 스킬사용 준비
        AfterUseSkill,          // 스킬사용 이후
        BetelAttack,            // 벳톨의 공격
        GoNextArea,             // 다음 구간으로 이동
        FreeCombat,             // 자유 전투
        Clear,                  // 튜토리얼 클리어
        Defeat,                 // 튜토리얼 패배
        Count
    }
}

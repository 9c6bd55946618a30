namespace Creatures
{
    /// <summary>
    /// Values are implicit from None = 0, so inserting a member renumbers every later ratio; Count
    /// must stay last and equals 9.
    /// </summary>
    public enum SubAbilityType
    {
        None,
        ApIncreaseRatio,            // AP회복증가율
        BpIncareseRatio,            // BP회복증가율
        CreatureExpRatio,           // 크리쳐 경험치 획득증가율
        UserExpRatio,               // 계정 경험치 획득증가율
        LevelupCostReduceRatio,     // 강화금액 감소율
        EvolveCostReduceRatio,      // 진화금액 감소율
        MixCostReduceRatio,         // 조합금액 감소율
        EnforceRateRatio,           // 강화 확률 증가율
        Count,
    }
}

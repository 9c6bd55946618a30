namespace Creatures
{
    /// <summary>
    /// Values are implicit from None = 0; HellWorld is 7 and Count is 8, and appending before Count
    /// shifts only Count.
    /// </summary>
    public enum WorldType
    {
        None = 0,
        Tutorial,
        NormalWorld,
        HardWorld,
        RuinsWorld,         // 잿더미 성지
        AdventWorld,        // 강림술사의 흔적
        EventWorld,         // 토벌전
        HellWorld,          // 헬모드
        Count,
    }
}

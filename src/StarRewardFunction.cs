namespace Creatures
{
    /// <summary>
    /// Members run in three blocks of seven worlds: normal 1 to 7, hard 8 to 14 and hell 15 to 21,
    /// so with None at 0, world n in normal mode is n, hard is n + 7 and hell is n + 14; for
    /// example HardGainStarInWorld3rd is 10. Inserting a member shifts every value after it.
    /// </summary>
    public enum StarRewardFunction
    {
        None = 0,
        GainStarInWorld1st, // (1세계)별 획득 이벤트
        GainStarInWorld2nd, // (2세계)별 획득 이벤트
        GainStarInWorld3rd, // (3세계)별 획득 이벤트
        GainStarInWorld4th, // (4세계)별 획득 이벤트
        GainStarInWorld5th, // (5세계)별 획득 이벤트
        GainStarInWorld6th, // (6세계)별 획득 이벤트
        GainStarInWorld7th, // (7세계)별 획득 이벤트
        HardGainStarInWorld1st, // 하드모드(1세계)별 획득 이벤트
        HardGainStarInWorld2nd, // 하드모드(2세계)별 획득 이벤트
        HardGainStarInWorld3rd, // 하드모드(3세계)별 획득 이벤트
        HardGainStarInWorld4th, // 하드모드(4세계)별 획득 이벤트
        HardGainStarInWorld5th, // 하드모드(5세계)별 획득 이벤트
        HardGainStarInWorld6th, // 하드모드(6세계)별 획득 이벤트
        HardGainStarInWorld7th, // 하드모드(7세계)별 획득 이벤트
        HellGainStarInWorld1st, // 헬모드(1세계)별 획득 이벤트
        HellGainStarInWorld2nd, // 헬모드(2세계)별 획득 이벤트
        HellGainStarInWorld3rd, // 헬모드(3세계)별 획득 이벤트
        HellGainStarInWorld4th, // 헬모드(4세계)별 획득 이벤트
        HellGainStarInWorld5th, // 헬모드(5세계)별 획득 이벤트
        HellGainStarInWorld6th, // 헬모드(6세계)별 획득 이벤트
        HellGainStarInWorld7th, // 헬모드(7세계)별 획득 이벤트

        /// <summary>
        /// Count is 22, None plus 21 world events; it must stay last.
        /// </summary>
        Count
    }
}

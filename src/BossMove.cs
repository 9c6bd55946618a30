/// <summary>
/// Raid boss move pattern slots (TableRaidList.GetBossMovePatternSlotList); the NotBossMove ones
/// are slots where the boss does not move.
/// </summary>
public enum BossMove
{
    NotBossMove = 0,
    BossMove01,
    BossMove02,
    NotBossMove03,
    BossMove04,
    BossMove05,
    BossMove06,
    NotBossMove07,
}

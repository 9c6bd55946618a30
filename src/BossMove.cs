/// <summary>
/// The move patterns a raid boss shows in its pattern slots (TableRaidList); a value's name is the
/// sprite of its icon. The NotBossMove values are empty slots.
/// </summary>
public enum BossMove
{
    NotBossMove = 0,
    NotBossMove03 = 3,
    NotBossMove07 = 7,
}

/// <summary>
/// The side and kind of a creature in battle (CreatureGameData.creatureType).
/// </summary>
public enum CreatureType
{
    None = 0,
    Player = 1,
    Friend = 2,
    Enemy = 3,
    NormalNPC = 4,
    BigBossNPC = 5,
    BigBossCombineNPC = 6,
    DivdeNPC = 7,
    TestPlayer = 8,
    TestEnemy = 9,
}

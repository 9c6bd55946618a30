/// <summary>
/// Which dungeon processor runs the next battle (StorageDungeon.dungeonProcessorType).
/// </summary>
public enum DungeonProcessorType
{
    None = 0,
    StoryDungeon = 1,
    TutorialDungeon = 2,
    ArenaDungeon = 3,
    ReplayDungeon = 4,
    ChallengeTowerDungeon = 5,
    ChallengeArenaDungeon = 6,
}

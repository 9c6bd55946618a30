namespace Creatures
{
    /// <summary>
    /// The kind of dungeon the dungeon scene runs.
    /// </summary>
    public enum DungeonProcessorType
    {
        None,
        StoryDungeon,
        TutorialDungeon,
        ArenaDungeon,
        ReplayDungeon,
        ChallengeTowerDungeon,
        ChallengeArenaDungeon,
    }
}

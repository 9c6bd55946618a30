namespace Creatures
{
    /// <summary>
    /// Steps of the battle state machine run by DungeonProcessor.ChangeCombatState.
    /// </summary>
    public enum CombatState
    {
        None = 0,
        StartGame,
        PrepareTurn,
        SelectTile,
        SelectTileEnemy,
        MoveMouse,
        Move,
        MovePvP,
        PvPEnemyMove,
        Jump,
        RunChargedSkill,
        Combat,
        UseSkill,
        AISkill,
        AIMove,
        UpdateFieldSkill,
        CheckAreaClear,
        ChangeTurn,
        MoveArea,
        Stay,
        Result,
        Count,
    }
}

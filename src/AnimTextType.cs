/// <summary>
/// Banner texts of the battle (DirectionHandler.ShowAnimationText); tutorial scripts name them in
/// lower case.
/// </summary>
public enum AnimTextType
{
    StartGame = 0,
    PlayerTurn,
    EnemyTurn,
    NextWave,
    BattleStart,
    Blitz,
    Count,
}

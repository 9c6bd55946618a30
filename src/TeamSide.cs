using Creatures;

/// <summary>
/// Team of the player's side in battle.
/// </summary>
public static class TeamSide
{
    public const TeamEnum Blue = TeamEnum.BlueTeam;
}

using System.Collections.Generic;

/// <summary>
/// A duel to replay: both teams, the side the viewing player fought on, and the commands of
/// the duel in order.
/// </summary>
public class ReplayData
{
	public bool _isBlueTeam = true;
	public List<creatures.Creature> _blueCreatures = new List<creatures.Creature>();
	public List<creatures.Creature> _redCreatures = new List<creatures.Creature>();
	public creatures.Response.DuelSnapshot _snapshot;
}

namespace Creatures
{
	/// <summary>
	/// The friend creature as it was when it joined the battle, for the clear report.
	/// </summary>
	public class PrevCreatureGameData
	{
		public int _creatureId;
		public int _level;
		public int _plusLevel;
		public int _transcendenceLevel;
	}
}

namespace Creatures
{
	/// <summary>
	/// The field skill of the battle field: its order in the field skill table.
	/// </summary>
	public class FieldSkillSet
	{
		public int orderIndex;
	}
}

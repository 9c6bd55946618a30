namespace Creatures
{
	/// <summary>
	/// Progress data of the battle that a duel snapshot reports: the field skill set in play.
	/// </summary>
	public class GameProcessData
	{
		public FieldSkillSet fieldSkillSet = new FieldSkillSet();
	}
}

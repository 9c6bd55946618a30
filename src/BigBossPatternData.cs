namespace Creatures
{
	/// <summary>
	/// One step of a big boss pattern: the skill it uses, -1 for none.
	/// </summary>
	public class BigBossPatternData
	{
		public int _skillIndex = -1;
	}
}

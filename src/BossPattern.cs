namespace Creatures
{
	/// <summary>
	/// Pattern of a big boss: which skill it uses on its turn. No table in src/ describes boss
	/// patterns, so none is ever loaded: isInitialize stays false and the skill index stays -1,
	/// which makes the boss move and attack instead of using a skill.
	/// </summary>
	public class BossPattern
	{
		public bool isInitialize;
		public BigBossPatternData currentBigBossPatternData = new BigBossPatternData();

		/// <summary>Picks the pattern of the boss's HP share; with no pattern loaded it keeps the current one.</summary>
		public void UpdatePatternSet(int hp, int maxHp)
		{
		}

		/// <summary>Gives the boss the current pattern's skill; with no pattern loaded there is none to give.</summary>
		public void ApplyPatternToBigBoss(CreatureActivatior bigBoss)
		{
		}
	}
}

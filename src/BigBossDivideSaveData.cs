namespace Creatures
{
	/// <summary>
	/// A big boss that splits into parts: its HP before the split and the HP each part got.
	/// </summary>
	public class BigBossDivideSaveData
	{
		public bool _isDivide;
		public int _hp;
		public int _divideCreatureHp;
	}
}

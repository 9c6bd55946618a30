namespace Creatures
{
	/// <summary>
	/// The random of a duel: both sides draw from the same seed, and sync_count_ counts the draws
	/// so a snapshot can say how far the sequence went. The seed is fixed, as no reply carries one.
	/// </summary>
	public class ServerRandom
	{
		System.Random _random = new System.Random(0);
		public int sync_count_;

		/// <summary>A draw in [minValue, maxValue), like UnityEngine.Random.Range for ints.</summary>
		public int Next(int minValue, int maxValue)
		{
			sync_count_++;
			return _random.Next(minValue, maxValue);
		}
	}
}

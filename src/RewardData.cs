/*
 * Holds one server reward entry and an integer count as plain get/set properties, with reward
 * starting as an empty Reward.
 */
namespace Creatures
{
	public class RewardData : DataStructBase
	{
		private int						_count			= 0;
		private creatures.Response.Reward		_rewardData 	= new creatures.Response.Reward();

		
		public RewardData() {}
		
		
		public creatures.Response.Reward reward
		{
			get { return _rewardData; }
			set { _rewardData = value; }
		}
		
		
		public int count
		{
			get { return _count; }
			set { _count = value; }
		}
	}
}

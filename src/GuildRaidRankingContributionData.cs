/*
 * Holds one row of the guild raid contribution ranking: _ranking is the list position, _rank is
 * the value shown after "Rank.", _damage is the score, and the leader creature id drives the
 * portrait.
 */
namespace Creatures
{
	/// <summary>
	/// ギルドレイド貢献度ランキングのシンプルデータ
	/// </summary>
	public class GuildRaidRankingContributionData : DataStructBase
	{
		public string _nickName = string.Empty;
		public int _readerCreatureTableID = -1;
		public int _ranking;
		public int _rank;
		public long _damage;

		public GuildRaidRankingContributionData(creatures.Response.UserRaidRankInfo info)
		{
			this._ranking = info.ranking;
			this._rank = info.rank;
			this._nickName = info.nickname;
			this._damage = info.damage;
			this._readerCreatureTableID = info.leader_creature_data_id;
		}

	}//public class GuildRaidRankingContributionData : DataStructBase

}//namespace Creatures

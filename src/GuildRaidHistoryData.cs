/*
 * Copies one raid member's server record into fields for GuildRaidHistorySimpleInfo. damage_grade
 * becomes _raidRank, which that view uses as an index into its rank sprite list, and attack_count
 * becomes _joinedCount.
 */
namespace Creatures
{
	public class GuildRaidHistoryData : DataStructBase
	{
		public string _nickName = string.Empty;
		public int _leaderCreatureTableId = -1;
		public int _userId = -1;
		public int _rank = 1;
		public int _joinedCount;
		public int _totalDamage;
		public int _raidRank;
		public bool _isSummonedUser;
		public GuildMemberLevel _guildMemberLevel;

		public GuildRaidHistoryData(creatures.Response.RaidMemberInfo user)
		{
			this._nickName = user.nickname;
			this._leaderCreatureTableId = user.leader_creature_data_id;
			this._userId = user.user_id;
			this._rank = user.rank;
			this._joinedCount = user.attack_count;
			this._totalDamage = user.damage;
			this._raidRank = user.damage_grade;
			this._isSummonedUser = user.donated_creature;
			this._guildMemberLevel = (GuildMemberLevel)user.guild_member_level;
		}
	}
}

/*
 * Carries user fields for the simple info views and is filled from several server responses.
 * OneLineUserInfo supplies guild member fields, UserInfo supplies profile and guild summary
 * fields, and SetUserData refreshes the player's own ladder stats. Fields a source does not supply
 * keep their initial values, mostly -1 or 0. InitUserData resets profile and ladder fields but
 * leaves guild activity fields as they are.
 */
namespace Creatures{
/// <summary>
/// ユーザーデータ(シンプル情報用)
/// </summary>
public class UserData : DataStructBase
{
	public string 		_guildName = string.Empty;
	public string 		_nickName  = string.Empty;
	
	public int			_userId  					= -1;
	public int			_rank  						= -1;
	/// <summary>
	/// Both response constructors start _prevRank equal to _rank.
	/// </summary>
	public int			_prevRank  					= -1;
	public float		_lastConnectTime			= 0;
	public int			_leaderCreatureTableId		= -1;
	public GuildMemberLevel	_memberLevel			= GuildMemberLevel.None;
	public int			_leagueTableNo				= -1;
	public int			_successiveVictoryCount		= 0;
	public int			_ladderPoint				= 0;
	public int			_win						= 0;
	public int			_lose						= 0;
	public int			_guildMark					= 0;
	public int			_guildMemberCount			= 0;
	public int			_guildLevel					= 0;
	/// <summary>
	/// Stored as received. GuildMemberSimpleInfo reads it as elapsed seconds, with zero or less
	/// shown as online.
	/// </summary>
	public long			_lastLogoutTime				= 0;
	public bool			_isGuildAttended			= false;
	public int			_supportedCreatureCount		= 0;
	public int			_receivedCreatureCount		= 0;
	public int			_tryRaidCount				= 0;

	public long			_guildActivityEXP			= 0;
	public long			_guildDonationGold			= 0;

	public bool			_isFriend					= false;
	public bool			_isOnline					= false;

	public UserData()
	{

	}

	/// <summary>
	/// OneLineUserInfo型用コンストラクタ
	/// </summary>
	/// <param name="user"></param>
	public UserData(creatures.Response.OneLineUserInfo user)
	{
		_userId  					= user.user_id;
		_rank  						= user.rank;
		_prevRank  					= user.rank;
		_memberLevel				= (GuildMemberLevel)user.guild_member_level;
		_leaderCreatureTableId  	= user.leader_creature_data_id;
		_nickName  					= user.nickname;
		_leagueTableNo				= user.league;
		_lastLogoutTime				= user.last_logout_time;
		_isGuildAttended			= user.guild_attended;
		_supportedCreatureCount		= user.donation_count;
		_receivedCreatureCount		= user.received_creature_count;
		_guildActivityEXP			= user.gain_guild_exp;
		_guildDonationGold			= user.donation_gold;
		_tryRaidCount				= user.try_raid_count;

	}

	/// <summary>
	/// UserInfo型用コンストラクタ
	/// </summary>
	/// <param name="user"></param>
	public UserData(creatures.Response.UserInfo user)
	{
		_userId  					= user.user_id;
		_rank  						= user.rank;
		_prevRank  					= user.rank;
		_nickName  					= user.nickname;
		_guildName					= user.guild_name;
		_guildMark					= user.guild_mark;
		_guildMemberCount			= user.guild_member_count;
		_guildLevel					= user.guild_level;
		// Requires creature_list to hold at least one entry; the first entry is taken as the
		// leader.
		_leaderCreatureTableId  	= user.creature_list[0].creature_data_id;
		_leagueTableNo				= user.league;
		_successiveVictoryCount		= 0;
		_ladderPoint				= user.ladder_score;
		_win						= user.win;
		_lose						= user.lose;
		
		_isFriend					= user.is_friend;
		_isOnline					= user.is_online;
	}

	public void InitUserData()
	{
		_guildName					= string.Empty;
		_nickName  					= string.Empty;
		_userId  					= -1;
		_rank  						= -1;
		_prevRank  					= -1;
		_lastConnectTime			= 0;
		_leaderCreatureTableId		= -1;
		_memberLevel				= GuildMemberLevel.None;
		// After a reset the league is not -1 but the table's starting league for argument 1.
		_leagueTableNo				= TableInitData.GetStartLeagueInfo(1);
		_successiveVictoryCount		= 0;
		_ladderPoint				= 0;
		_win						= 0;
		_lose						= 0;
	}

	/// <summary>
	/// 自ユーザー情報を設定
	/// </summary>
	/// <param name="info"></param>
	public void SetUserData( creatures.Response.MyInfo info )
	{
		// Only the name, league and ladder counters change here; id, rank and guild fields stay as
		// they were.
		_nickName    				= info.nickname;
		_leagueTableNo				= info.league;
		_successiveVictoryCount		= info.successive_victories_count;
		_ladderPoint				= info.ladder_score;
		_win						= info.win;
		_lose						= info.lose;
	}
}//public class UserData

}//namespace Creatures

/*
 * Turns four kinds of ranking record into list rows. Each RankingData constructor sets
 * _rankingType and copies only the fields that its ranking uses, so fields filled by the other
 * kinds keep their defaults. RankingSimpleInfo caches the common widgets, four optional groups
 * (portrait, guild, league, arena) and a book-point box. OnSetSimpleInfo hides every group, fills
 * the name, rank, background and placing, and then turns on only the groups that match the entry's
 * type. The background switches to the _my sprite when the entry's user id equals
 * StorageUser.instance.userId.
 */
using System;
using UnityEngine;
using static creatures.Response;

namespace Creatures
{
	public class RankingData : DataStructBase {
		
		/// <summary>
		/// Set by whichever constructor builds the data, and used by OnSetSimpleInfo to choose its
		/// branch.
		/// </summary>
		public enum RankingType
		{
			UserRankRanking = 0,
			LeagueTopRanking = 1,
			ArenaRanking = 2,
			BookPointRanking = 3,
		}

		public  RankingType _rankingType;
		/// <summary>
		/// Starts at -1 and is overwritten by every constructor shown here; the userId property can
		/// replace it later.
		/// </summary>
		private	int 		_userId = -1;

		/// <summary>
		/// _userRank feeds the "Rank. " label, while _ranking is the placing shown as a medal, a
		/// number or "-".
		/// </summary>
		public	int			_userRank;
		public	int			_leaderCreatureDataId = -1;
		public	int			_ranking;
		public	string		_nickName = string.Empty;
		public	string		_guildName = string.Empty;
		/// <summary>
		/// Any value of 0 or less, including this -1 default, is drawn with the icon_guildicon_00
		/// sprite.
		/// </summary>
		public	int			_guildIcon = -1;
		public	int			_league;
		public	int			_ladderPoint;
		public	int			_bookPoint;

		public	int			_arenaScore;
		public	int			_arenaWave;
		public	int			_arenaKill;

		public RankingData(UserRankInfo rankingInfo)
		{
			_rankingType			= RankingType.UserRankRanking;
			_userId					= rankingInfo.user_id;
			_userRank				= rankingInfo.user_rank;
			_ranking				= rankingInfo.rank;
			_nickName				= rankingInfo.nickname;
			_guildIcon				= rankingInfo.guild_mark;
			_guildName				= rankingInfo.guild_name;
			_leaderCreatureDataId	= rankingInfo.leader_creature_data_id;
		}

		/// <summary>
		/// For league-top data, _userRank comes from the record's rank and _ranking from its
		/// ranking. Arena and book-point fields stay 0.
		/// </summary>
		public RankingData(UserInfo rankingInfo)
		{
			_rankingType			= RankingType.LeagueTopRanking;
			_userId					= rankingInfo.user_id;
			_leaderCreatureDataId	= rankingInfo.leader_creature_data_id;
			_guildName				= rankingInfo.guild_name;
			_guildIcon				= rankingInfo.guild_mark;
			_ladderPoint			= rankingInfo.ladder_score;
			_league					= rankingInfo.league;
			_nickName				= rankingInfo.nickname;
			_userRank				= rankingInfo.rank;
			_ranking				= rankingInfo.ranking;
		}

		/// <summary>
		/// 아레나 랭킹용 RankingData
		/// </summary>
		public RankingData(ChallengeArenaRankInfo rankingInfo)
		{
			// Arena data sets no guild fields, so the guild name stays empty and the icon stays
			// -1; the arena branch never shows the guild group. The score comes from rank_point.
			_rankingType			= RankingType.ArenaRanking;
			_leaderCreatureDataId	= rankingInfo.leader_creatures_data_id;
			_ranking				= rankingInfo.rank;
			_userId					= rankingInfo.user_id;
			_userRank				= rankingInfo.user_rank;
			_nickName				= rankingInfo.nickname;
			_arenaScore				= rankingInfo.rank_point;
			_arenaWave				= rankingInfo.wave_count;
			_arenaKill				= rankingInfo.kill_count;
		}

		/// <summary>
		/// Matches the user-rank constructor but also copies creature_book_point for the book-point
		/// box.
		/// </summary>
		public RankingData(CreatureBookPointRankInfo rankingInfo)
		{
			_rankingType			= RankingType.BookPointRanking;
			_userId					= rankingInfo.user_id;
			_userRank				= rankingInfo.user_rank;
			_ranking				= rankingInfo.rank;
			_nickName				= rankingInfo.nickname;
			_guildIcon				= rankingInfo.guild_mark;
			_guildName				= rankingInfo.guild_name;
			_leaderCreatureDataId	= rankingInfo.leader_creature_data_id;
			_bookPoint				= rankingInfo.creature_book_point;
		}

		/// <summary>
		/// Lets callers replace the id after construction. OnSetSimpleInfo reads it both for the
		/// row's _userId and for the own-entry check.
		/// </summary>
		public int userId
		{
			get { return _userId; }
			set { _userId = value; }
		}
	}
	
	public class RankingSimpleInfo : SimpleInfoBase
	{
		#region ENUM

		/// <summary>
		/// Values 0 to 6 count up implicitly, and the group roots are pinned at 10, 20, 30 and 40.
		/// </summary>
		private enum Parts
		{
			BackGround		= 0,
			RankingLabel,
			MedalIconSprite,
			UserNameLabel,
			UserInfoButton,
			RankLabel,
			BookPoint,

			Portrait		= 10,
			
			GuildInfo		= 20,

			LeagueTop 		= 30,

			Arena			= 40,
		}

		#endregion

		private UISprite	_backgroundSprite;
		private UILabel		_rankingLabel;
		private UISprite	_medalIcon;
		private UILabel		_userName;
		private GameObject	_userInfoButton;
		private UILabel		_rankLabel;
		private GameObject	_bookPoint;
		private UILabel		_bookPointLabel;
		private GameObject	_portraitParent;
		private UISprite	_creatureIcon;
		private UISprite	_maxRarity;
		private UISprite	_rarity;

		//guild info
		private GameObject	_guildInfoParent;
		private UILabel		_guildName;
		private UISprite	_guildIcon;

		//league
		private GameObject	_leagueTopParent;
		private UILabel		_ladderScore;
		private UISprite	_leagueIcon;
		private UISprite	_leagueTierIcon;
		
		//arena
		private GameObject	_arenaParent;
		private UILabel		_arenaScore;
		private UILabel		_arenaWave;
		private UILabel		_arenaKill;

		#region Util Properties
 
		public static RankingSimpleInfo current
		{
			get { return (RankingSimpleInfo)_current; }
		}
		#endregion
		
		#region SimpleInfoBase overrides.
		
		/// <summary>
		/// Each child widget is taken from a fixed position within its group, so for example the
		/// arena labels are children 0, 2 and 3 of the arena group.
		/// </summary>
		protected override void OnInitialize()
		{
			_backgroundSprite	= GetPart<UISprite>(Parts.BackGround);
			_rankingLabel		= GetPart<UILabel>(Parts.RankingLabel);
			_medalIcon			= GetPart<UISprite>(Parts.MedalIconSprite);
			_userName			= GetPart<UILabel>(Parts.UserNameLabel);
			_userInfoButton		= GetPart<GameObject>(Parts.UserInfoButton);
			_rankLabel			= GetPart<UILabel>(Parts.RankLabel);
			_bookPoint			= GetPart<GameObject>(Parts.BookPoint);
			_bookPointLabel		= UI.GetUIChildList<UILabel>(_bookPoint)[0];

			_portraitParent		= GetPart<GameObject>(Parts.Portrait);
			_creatureIcon		= UI.GetUIChildList<UISprite>(_portraitParent)[0];
			_maxRarity			= UI.GetUIChildList<UISprite>(_portraitParent)[1];
			_rarity				= UI.GetUIChildList<UISprite>(_portraitParent)[2];

			_guildInfoParent	= GetPart<GameObject>(Parts.GuildInfo);
			_guildName			= UI.GetUIChildList<UILabel>(_guildInfoParent)[0];
			_guildIcon			= UI.GetUIChildList<UISprite>(_guildInfoParent)[1];

			_leagueTopParent	= GetPart<GameObject>(Parts.LeagueTop);
			_ladderScore		= UI.GetUIChildList<UILabel>(_leagueTopParent)[0];
			_leagueIcon			= UI.GetUIChildList<UISprite>(_leagueTopParent)[1];
			_leagueTierIcon		= UI.GetUIChildList<UISprite>(_leagueTopParent)[2];

			_arenaParent		= GetPart<GameObject>(Parts.Arena);
			_arenaScore			= UI.GetUIChildList<UILabel>(_arenaParent)[0];
			_arenaWave			= UI.GetUIChildList<UILabel>(_arenaParent)[2];
			_arenaKill			= UI.GetUIChildList<UILabel>(_arenaParent)[3];
		}

		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			RankingData rankingData = (RankingData)data;

			// A null entry returns here and leaves the row's previous contents in place.
			if(rankingData == null) return;

			_userId			= rankingData.userId;

			// Every optional group is hidden first, so a reused row shows only the groups its type
			// turns back on.
			_portraitParent.SetActive(false);
			_guildInfoParent.SetActive(false);
			_leagueTopParent.SetActive(false);
			_arenaParent.SetActive(false);
			_bookPoint.SetActive(false);


			_userName.text	= rankingData._nickName;  
			// The string is built by concatenation before the call, so _userRank 25 passes "Rank.
			// 25".
			_rankLabel.text = Util.Text.StringFormat("Rank. " + rankingData._userRank);

			if(rankingData.userId == StorageUser.instance.userId)
			{
				_backgroundSprite.spriteName = "img_simpleinfo_02_my";
			}
			else
			{
				_backgroundSprite.spriteName = "img_simpleinfo_02";
			}

			// A placing of 0 shows "-" with no medal. Any other value of 3 or less, including
			// negatives, picks a medal sprite from the prefix and the number, so 2 gives the
			// pieces img_SimpleInfo_Rank_0 and 2. A placing of 4 or more is shown as plain text.
			if(rankingData._ranking == 0)
			{
				_medalIcon.gameObject.SetActive(false);
				_rankingLabel.text = "-";
			}
			else if(3 >= rankingData._ranking)
			{
				_medalIcon.gameObject.SetActive(true);
				_medalIcon.spriteName = Util.Text.StringFormat("img_SimpleInfo_Rank_0", rankingData._ranking.ToString());
			}
			else
			{
				_medalIcon.gameObject.SetActive(false);
				_rankingLabel.text = rankingData._ranking.ToString();
			}

			if(rankingData._rankingType == RankingData.RankingType.UserRankRanking)
			{
				// 길드명
				_guildName.text = rankingData._guildName;

				// 길드가 없을 시 '길드 없음' 처리
				if(string.Equals(rankingData._guildName,string.Empty))
				{
					// Only an exact empty string gets the no-guild text; a null name does not
					// equal string.Empty and is assigned as is.
					_guildName.text = Localization.Get("kNotHaveGuild");
				}

				// 길드 엠블렘
				string sprName = "icon_guildicon_00";
				// Icon numbers of 0 or less keep the 00 sprite. Others are padded to two digits,
				// so 3 gives icon_guildicon_03.
				if(0 < rankingData._guildIcon)
				{
					sprName = string.Format("icon_guildicon_{0:D2}", rankingData._guildIcon);
				}
				_guildIcon.spriteName = sprName;

				// 크리쳐 아이콘
				Util.ATLAS.ChangeAtlasWithSprite(_creatureIcon, TableCreature.GetPotraitAtlasName(rankingData._leaderCreatureDataId), TableCreature.GetPortraitName(rankingData._leaderCreatureDataId));
				
				// 해당 크리쳐의 Rarity - 별 이미지를 표시해 준다.
				Util.ATLAS.ChangeAtlasWithSprite(_rarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(rankingData._leaderCreatureDataId), TableCreature.GetRarity(rankingData._leaderCreatureDataId)));
				// The max-rarity sprite name pads the creature's max rarity to two digits.
				Util.ATLAS.ChangeAtlasWithSprite(_maxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(rankingData._leaderCreatureDataId)));
				// 엠블렘, 크리쳐아이콘 확인
				_guildInfoParent.SetActive(true);
				_portraitParent.SetActive(true);
			}
			else if(rankingData._rankingType == RankingData.RankingType.LeagueTopRanking)
			{
				// 길드명
				_guildName.text = rankingData._guildName;

				// 길드가 없을 시 '길드 없음' 처리
				if(string.Equals(rankingData._guildName,string.Empty))
				{
					_guildName.text = Localization.Get("kNotHaveGuild");
				}

				// 길드 엠블렘
				string sprName = "icon_guildicon_00";
				if(0 < rankingData._guildIcon)
				{
					sprName = string.Format("icon_guildicon_{0:D2}", rankingData._guildIcon);
				}
				_guildIcon.spriteName = sprName;

				// 리그 아이콘
				_leagueIcon.spriteName = TableLeague.GetIconName(rankingData._league);

				// 리그 승급단계
				_leagueTierIcon.spriteName = TableLeague.GetIconTierName(rankingData._league);

				// 래더 점수
				_ladderScore.text = rankingData._ladderPoint.ToString();

				// 엠블렘, 크리쳐아이콘 확인
				_guildInfoParent.SetActive(true);
				// League-top rows show the guild and league groups but not the portrait, so the
				// leader creature id is not drawn.
				_leagueTopParent.SetActive(true);
			}
			else if(rankingData._rankingType == RankingData.RankingType.ArenaRanking)
			{
				// 크리쳐 아이콘
				Util.ATLAS.ChangeAtlasWithSprite(_creatureIcon, TableCreature.GetPotraitAtlasName(rankingData._leaderCreatureDataId), TableCreature.GetPortraitName(rankingData._leaderCreatureDataId));

				//rank
				//rank icon
				if(rankingData._ranking == 0)
				{
					// Applies the same placing rules a second time for arena entries.
					_medalIcon.gameObject.SetActive(false);
					_rankingLabel.text = "-";
				}
				else if(3 >= rankingData._ranking)
				{
					_medalIcon.gameObject.SetActive(true);
					_medalIcon.spriteName = Util.Text.StringFormat("img_SimpleInfo_Rank_0", rankingData._ranking.ToString());
				}
				else
				{
					_medalIcon.gameObject.SetActive(false);
					_rankingLabel.text = rankingData._ranking.ToString();
				}

				// 해당 크리쳐의 Rarity - 별 이미지를 표시해 준다.
				Util.ATLAS.ChangeAtlasWithSprite(_rarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(rankingData._leaderCreatureDataId), TableCreature.GetRarity(rankingData._leaderCreatureDataId)));

				// 해당 크리쳐의 Rarity Max - 별 이미지를 표시해 준다.
				Util.ATLAS.ChangeAtlasWithSprite(_maxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(rankingData._leaderCreatureDataId)));

				// MAX WAVE
				_arenaKill.text		= rankingData._arenaKill.ToString();
				// Arena rows show the arena group and the portrait but not the guild group.
				_arenaWave.text		= rankingData._arenaWave.ToString();
				_arenaScore.text	= rankingData._arenaScore.ToString();
				_arenaParent.SetActive(true);

				// 크리쳐아이콘 확인
				_portraitParent.SetActive(true);
			}
			else if(rankingData._rankingType == RankingData.RankingType.BookPointRanking)
			{
				// 길드명
				_guildName.text = rankingData._guildName;

				// 길드가 없을 시 '길드 없음' 처리
				if(string.Equals(rankingData._guildName,string.Empty))
				{
					_guildName.text = Localization.Get("kNotHaveGuild");
				}

				// 길드 엠블렘
				string sprName = "icon_guildicon_00";
				if(0 < rankingData._guildIcon)
				{
					sprName = string.Format("icon_guildicon_{0:D2}", rankingData._guildIcon);
				}
				_guildIcon.spriteName = sprName;

				// 크리쳐 아이콘
				Util.ATLAS.ChangeAtlasWithSprite(_creatureIcon, TableCreature.GetPotraitAtlasName(rankingData._leaderCreatureDataId), TableCreature.GetPortraitName(rankingData._leaderCreatureDataId));
				
				// 해당 크리쳐의 Rarity - 별 이미지를 표시해 준다.
				Util.ATLAS.ChangeAtlasWithSprite(_rarity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(rankingData._leaderCreatureDataId), TableCreature.GetRarity(rankingData._leaderCreatureDataId)));
				Util.ATLAS.ChangeAtlasWithSprite(_maxRarity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(rankingData._leaderCreatureDataId)));

				// 엠블렘, 크리쳐아이콘 확인
				_guildInfoParent.SetActive(true);
				_portraitParent.SetActive(true);
				
				// Book-point rows show the guild group, the portrait and the book-point box, with
				// the raw point count as its text.
				_bookPoint.SetActive(true);
				_bookPointLabel.text = rankingData._bookPoint.ToString();
			}
		}
		#endregion SimpleInfoBase overrides.
	}
}

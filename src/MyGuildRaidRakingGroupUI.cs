/*
 * Shows the player's guild row in the guild raid ranking: the ranking as a medal or a number, the
 * guild mark, level, name, member count, raid boss level and score. SetMyGuildRaidRankingData
 * fills it from a server row. SetDefultMyGuildRaidRankingData fills it from local guild data and
 * the open raid view. OnInit caches the widgets by index and must run before either setter.
 */
using UnityEngine;

namespace Creatures
{
	public class MyGuildRaidRakingGroupUI : UIBaseObject
	{
		UILabel			_labelRanking;
		UISprite		_sprGuildMark;
		UISprite		_sprMealIcon;
		UILabel			_labelLevel;
		UILabel			_labelGuildName;
		UILabel			_labelMemberCount;
		UILabel			_labelRaidBossLevel;
		UILabel			_labelRaidScore;


		public override void OnInit()
		{
			_labelRanking = UI.GetUIChildList<UILabel>(this.gameObject)[(int)Parts.Label_Ranking];
			_sprGuildMark = UI.GetUIChildList<UISprite>(this.gameObject)[(int)Parts.Spr_GuildMark];
			_sprMealIcon = UI.GetUIChildList<UISprite>(this.gameObject)[(int)Parts.Spr_Medal];
			_labelLevel = UI.GetUIChildList<UILabel>(this.gameObject)[(int)Parts.Label_Level];
			_labelGuildName = UI.GetUIChildList<UILabel>(this.gameObject)[(int)Parts.Label_GuildName];
			_labelMemberCount = UI.GetUIChildList<UILabel>(this.gameObject)[(int)Parts.Label_MemberCount];
			_labelRaidBossLevel = UI.GetUIChildList<UILabel>(this.gameObject)[(int)Parts.Label_RaidLevel];
			_labelRaidScore = UI.GetUIChildList<UILabel>(this.gameObject)[(int)Parts.Label_RaidScore];

			// Sets the score to zero points so the panel never shows empty text before any data
			// arrives.
			_labelRaidScore.text = string.Format(Localization.Get("Cont_RaidRankPoint"), 0);
		}

		enum Parts
		{
			Label_Ranking		= 1,		//랭킹
			Spr_GuildMark		= 2,		//길드마크Sprite
			Spr_Medal			= 3,		//메달Sprite
			Label_Level			= 4,		//길드 레벨
			Label_GuildName		= 5,		//길드이름
			Label_MemberCount	= 6,		//멤버수
			Label_RaidLevel		= 7,		//레이드 Lv.
			Label_RaidScore		= 8,		//레이드 점수

		}

		public void SetMyGuildRaidRankingData( creatures.Response.GuildRaidRankInfo info )
		{
			// A ranking of zero or below means the guild has no place yet, so it shows "-".
			if (info.ranking <= 0)
			{
				_labelRanking.enabled = true;
				_labelRanking.text = "-";
			}
			else if (info.ranking <= 3)
			{
				_sprMealIcon.enabled = true;
				_sprMealIcon.spriteName = string.Format( "img_SimpleInfo_Rank_{0:D2}", info.ranking );
				_labelRanking.enabled = false;
			}
			else
			{
				_sprMealIcon.enabled = false;
				_labelRanking.enabled = true;
				_labelRanking.text = info.ranking.ToString();
			}

			// The guild mark sprite name is padded to two digits, so mark 7 gives
			// "icon_guildicon_07".
			_sprGuildMark.spriteName = string.Format("icon_guildicon_{0:D2}", info.guild_mark);
			_labelLevel.text = string.Format("LV.{0}", info.guild_level);
			_labelGuildName.text = info.guild_name;
			// Both numbers are padded to two digits, so 5 members out of 30 reads "05 / 30". The
			// maximum comes from TableInitData.GetGuildMaxMember(1).
			_labelMemberCount.text = string.Format("{0:D2} / {1:D2}", info.member_count, TableInitData.GetGuildMaxMember(1));
			_labelRaidBossLevel.text = string.Format(Localization.Get("Cont_RaidBossLevel"), info.raid_boss_level);
			_labelRaidScore.text = string.Format( Localization.Get( "Cont_RaidRankPoint" ), info.damage );
		}

		public void SetDefultMyGuildRaidRankingData()
		{
			_sprMealIcon.enabled = false;
			_labelRanking.enabled = true;
			_labelRanking.text = "-";
			_sprGuildMark.spriteName = string.Format("icon_guildicon_{0:D2}", GSingleton<StorageUser>.instance.guildData.emblem);
			_labelLevel.text = string.Format("LV.{0}", GSingleton<StorageUser>.instance.guildData.guildLevel);
			_labelGuildName.text = GSingleton<StorageUser>.instance.guildData.name;
			_labelMemberCount.text = string.Format("{0:D2} / {1:D2}", GSingleton<StorageUser>.instance.guildData.memberCount, TableInitData.GetGuildMaxMember(1));

			// The boss level comes from the guild raid view's current raid data. If that view is
			// not found, the boss level and score labels keep their previous text.
			RaidView raidview = (RaidView)ContentsViewBase.GetView( ViewNo.GuildRaidView );
			if( raidview != null )
			{
				if( raidview.curRaidData != null )
				{
					_labelRaidBossLevel.text = string.Format( Localization.Get( "Cont_RaidBossLevel" ), raidview.curRaidData.creatureLevel );
					_labelRaidScore.text = string.Format( Localization.Get( "Cont_RaidRankPoint" ), 0 );
				}
				else
				{
					// With no current raid data, the boss level falls back to 1 and the score to
					// 0.
					_labelRaidBossLevel.text = string.Format( Localization.Get( "Cont_RaidBossLevel" ), 1 );
					_labelRaidScore.text = string.Format( Localization.Get( "Cont_RaidRankPoint" ), 0 );
				}
			}
		}
	}
}

/*
 * Shows one member's raid history row. The portrait is created once in OnInitialize, while
 * OnSetSimpleInfo looks up each label and sprite through GetPart on every refresh instead of
 * caching them. The summoned-user marker is set inactive on every refresh, whatever
 * _isSummonedUser holds.
 */
using UnityEngine;
using System;

namespace Creatures
{
	/// <summary>
	/// ギルド対戦履歴シンプル情報
	/// </summary>
	public class GuildRaidHistorySimpleInfo : SimpleInfoBase
	{
		public enum Parts
		{
			State,
			PortraitPos,
			/// <summary>
			/// UserNameLabel is pinned to 3, so composition key 2 has no name here.
			/// </summary>
			UserNameLabel = 3,
			RankValueLabel,
			RaidRank,
			JoinedCount,
			TotalDamage,
			IsSummonedUser,
			GuildClass,
		}

		private IconPortrait _portrait;
		
		public static GuildRaidHistorySimpleInfo current { get { return _current as GuildRaidHistorySimpleInfo; } }
		
		protected override void OnInitialize()
		{
			GameObject portraitPos = this.GetPart<GameObject>(Parts.PortraitPos);
			
			_portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", portraitPos.transform).GetComponent<IconPortrait>();
		}

		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			GuildRaidHistoryData cData = data as GuildRaidHistoryData;

			this._userId = cData._userId;
			_portrait.SetPortraitFromTableIndex(cData._leaderCreatureTableId, -1);
			this.GetPart<UILabel>(Parts.UserNameLabel).text = cData._nickName;
			this.GetPart<UILabel>(Parts.RankValueLabel).text = Util.Text.StringFormat(new string[] { "Rank. ", cData._rank.ToString() });
			this.GetPart<UILabel>(Parts.JoinedCount).text = cData._joinedCount.ToString();
			this.GetPart<UILabel>(Parts.TotalDamage).text = cData._totalDamage.ToString();
			// _raidRank indexes S, A, B and C in that order, so 0 shows S and 3 shows C; it must
			// be between 0 and 3.
			string[] reportRank = new string[] { "icon_raid_history_rank_s", "icon_raid_history_rank_a", "icon_raid_history_rank_b", "icon_raid_history_rank_c" };
			this.GetPart<UISprite>(Parts.RaidRank).spriteName = reportRank[cData._raidRank];
			this.GetPart<GameObject>(Parts.IsSummonedUser).SetActive(false);
			if ((int)cData._guildMemberLevel > 0)
			{
				// GuildClass is read both as a GameObject to toggle and as the UISprite whose name
				// is set.
				this.GetPart<GameObject>(Parts.GuildClass).SetActive(true);
				this.GetPart<UISprite>(Parts.GuildClass).spriteName = "icon_guild_member_class_" + cData._guildMemberLevel.ToString().ToLower();
			}
			else
			{
				this.GetPart<GameObject>(Parts.GuildClass).SetActive(false);
			}
		}
	}
}

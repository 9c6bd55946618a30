/*
 * Shows the guild ranking popup: a scrolling list fed from the stored guild ranking list, plus a
 * fixed row describing the player's own guild. OnInitialize must run first, since it looks up the
 * done button, the no-data marker and the nine widgets of that row that OpenPopup later fills.
 * Each OpenPopup rereads the StorageUser singleton, so the list and the row show whatever is
 * stored when the popup opens.
 */
using System;
using UnityEngine;
using Measures;

namespace Creatures
{
	public class GuildRankingPopup : ListPopupBase
	{
		enum Parts
		{
			DoneButton = 1,
			MyRankingInfo,
			NoData = 4,
		}

		/// <summary>
		/// Names the child positions of the own-guild row; OnInitialize uses the same numbers as
		/// literal indices 0 to 8.
		/// </summary>
		enum MyRankingInfo
		{
			Ranking = 0,
			Mark,
			Level,
			Name,
			MasterName,
			Public,
			Member,
			Ability1st,
			Ability2nd,
		}

		UIButton _doneButton;
		GameObject _myInfo;
		UILabel _ranking;
		UISprite _mark;
		UILabel _level;
		UILabel _name;
		UILabel _masterName;
		UILabel _public;
		UILabel _member;
		UISprite _ability1st;
		UISprite _ability2nd;
		GameObject _noData;

		public GuildRankingPopup ()
		{
		}

		public override void OnInitialize ()
		{
			base.OnInitialize ();

			SetSimpleInfoGap (73, 1);


			_doneButton = base.GetPart<UIButton> ((int)Parts.DoneButton);
			EventDelegate.Add (_doneButton.onClick, new EventDelegate.Callback (ClosePopup));

			_noData = base.GetPart<GameObject> ((int)Parts.NoData);

			// Labels and sprites are fetched by child index, so the row's prefab must keep its
			// children at positions matching MyRankingInfo.
			_myInfo = base.GetPart<GameObject> ((int)Parts.MyRankingInfo);
			_ranking = UI.GetUIChildList<UILabel> (_myInfo) [0];
			_mark = UI.GetUIChildList<UISprite> (_myInfo) [1];
			_level = UI.GetUIChildList<UILabel> (_myInfo) [2];
			_name = UI.GetUIChildList<UILabel> (_myInfo) [3];
			_masterName = UI.GetUIChildList<UILabel> (_myInfo) [4];
			_public = UI.GetUIChildList<UILabel> (_myInfo) [5];
			_member = UI.GetUIChildList<UILabel> (_myInfo) [6];
			_ability1st = UI.GetUIChildList<UISprite> (_myInfo) [7];
			_ability2nd = UI.GetUIChildList<UISprite> (_myInfo) [8];
		}

		public override void OpenPopup(bool isIndependent)
		{
			base.OpenPopup (isIndependent);

			this.SetDataListWithRefresh<GuildRankingData>(ListPopupType.GuildRankingSimpleInfo,
				GSingleton<StorageUser>.instance.guildRankingList);

			// The list is set even when empty; an empty list only turns on the no-data marker.
			if (0 >= GSingleton<StorageUser>.instance.guildRankingList.Count)
			{
				_noData.SetActive(true);
			}
			else
			{
				_noData.SetActive(false);
			}

			// A ranking of zero or below means no rank and is shown as a dash.
			if (0 >= GSingleton<StorageUser>.instance.guildData.ranking)
			{
                _ranking.text = "-";
            }
			else
			{
                _ranking.text = GSingleton<StorageUser>.instance.guildData.ranking.ToString();
			}
			// The emblem number is padded to two digits, so emblem 7 selects sprite
			// icon_guildicon_07.
			_mark.spriteName = string.Format ("icon_guildicon_{0:D2}", GSingleton<StorageUser>.instance.guildData.emblem);
			_level.text = Util.Text.StringFormat("LV.", GSingleton<StorageUser>.instance.guildData.guildLevel.ToString());
			_name.text = GSingleton<StorageUser>.instance.guildData.name;
			_masterName.text = GSingleton<StorageUser>.instance.guildData.masterName;
			// Shown as current over maximum members, where the maximum comes from the guild-level
			// table; 12 members at a level allowing 30 reads 12/30.
			_member.text = Util.Text.StringFormat(GSingleton<StorageUser>.instance.guildData.memberCount.ToString(), "/", TableGuildLevel.GetMemberMaxCount(GSingleton<StorageUser>.instance.guildData.guildLevel).ToString());
			if(GSingleton<StorageUser>.instance.guildData.isPublic)
			{
				_public.text = Localization.Get("PUBLIC");
			}
			else
			{
				_public.text = Localization.Get("PRIVATE");
			}
			// An ability id of zero or below hides that slot; the list must hold at least two
			// entries for the second check.
			if(0 < GSingleton<StorageUser>.instance.guildData.equipAbilityList[0])
			{
				_ability1st.gameObject.SetActive(true);
				_ability1st.spriteName = TableGuildAbility.GetAbilityicon(GSingleton<StorageUser>.instance.guildData.equipAbilityList[0]);
			}
			else
			{
				_ability1st.gameObject.SetActive(false);
			}
			if(0 < GSingleton<StorageUser>.instance.guildData.equipAbilityList[1])
			{
				_ability2nd.gameObject.SetActive(true);
				_ability2nd.spriteName = TableGuildAbility.GetAbilityicon(GSingleton<StorageUser>.instance.guildData.equipAbilityList[1]);
			}
			else
			{
				_ability2nd.gameObject.SetActive(false);
			}
		}
	}
}

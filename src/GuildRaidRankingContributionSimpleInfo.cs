/*
 * Displays one row of the raid contribution ranking. OnInitialize caches the widgets, taking three
 * background sprites and three portrait sprites by index from child lists. OnSetSimpleInfo shows a
 * medal for positions 1 to 3 and a number otherwise, recolours the row when the nickname matches
 * the logged-in user's, and builds the portrait by switching atlas and sprite from creature table
 * lookups.
 */
using UnityEngine;
using System;

namespace Creatures
{
	public class GuildRaidRankingContributionSimpleInfo : SimpleInfoBase
	{

		/// <summary>
		/// Label_Rank is pinned to 5, so composition key 4 is skipped.
		/// </summary>
		private enum Parts
		{
			BackGround,
			Label_Ranking,
			Icon_Medal,
			Label_NickName,
			Label_Rank = 5,
			Label_RaidScore,
			PortraitGroupUI
		}

		/// <summary>
		/// Values index the UISprite child list of the portrait group part.
		/// </summary>
		private enum PortraitParts
		{
			CreatureIcon,
			MaxRairityImg,
			RairityImg,
		}

		private UILabel _labelRanking;
		private UISprite _sprMealIcon;
		private UILabel _labelNickName;
		private UILabel _labelRank;
		private UILabel _labelRaidScore;
		private UISprite _sprUserCreatureIcon;
		private UISprite _sprMaxRairity;
		private UISprite _sprRairity;
		private UISprite _sprUserBg;
		private UISprite _sprRankingBg;
		private UISprite _sprSimpleInfoBg;

		protected override void OnInitialize()
		{
			GameObject _backGround = this.GetPart<GameObject>((int)Parts.BackGround);
			this._sprUserBg = UI.GetUIChildList<UISprite>(_backGround)[0];
			this._sprRankingBg = UI.GetUIChildList<UISprite>(_backGround)[1];
			this._sprSimpleInfoBg = UI.GetUIChildList<UISprite>(_backGround)[2];

			this._labelRanking = this.GetPart<UILabel>((int)Parts.Label_Ranking);
			this._sprMealIcon = this.GetPart<UISprite>((int)Parts.Icon_Medal);
			this._labelNickName = this.GetPart<UILabel>((int)Parts.Label_NickName);
			this._labelRank = this.GetPart<UILabel>((int)Parts.Label_Rank);
			this._labelRaidScore = this.GetPart<UILabel>((int)Parts.Label_RaidScore);

			GameObject _portraitGroupUI = this.GetPart<GameObject>((int)Parts.PortraitGroupUI);
			this._sprUserCreatureIcon = UI.GetUIChildList<UISprite>(_portraitGroupUI)[(int)PortraitParts.CreatureIcon];
			this._sprMaxRairity = UI.GetUIChildList<UISprite>(_portraitGroupUI)[(int)PortraitParts.MaxRairityImg];
			this._sprRairity = UI.GetUIChildList<UISprite>(_portraitGroupUI)[(int)PortraitParts.RairityImg];
		}

		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			GuildRaidRankingContributionData _data = data as GuildRaidRankingContributionData;

			// Positions 1 to 3 hide the number and show a medal whose name is padded to two
			// digits, so 2 gives img_SimpleInfo_Rank_02. A position of 0 or 4 and above shows the
			// number.
			if (3 >= _data._ranking && 1 <= _data._ranking)
			{
				this._sprMealIcon.enabled = true;
				this._sprMealIcon.spriteName = string.Format("img_SimpleInfo_Rank_{0:D2}", _data._ranking);
				this._labelRanking.enabled = false;
			}
			else
			{
				this._sprMealIcon.enabled = false;
				this._labelRanking.enabled = true;
				this._labelRanking.text = _data._ranking.ToString();
			}

			//自分のレコードならレコードの色を変える
			if (true == GSingleton<StorageUser>.instance.nickName.Equals(_data._nickName))
			{
				this._sprUserBg.color = new Color(0.701f, 0.701f, 0.701f);
				this._sprRankingBg.spriteName = "img_challengeReward_bg_04";
				this._sprSimpleInfoBg.spriteName = "img_challengeReward_bg_03";
			}
			else
			{
				this._sprUserBg.color = new Color(0.556f, 0.498f, 0.4f);
				this._sprRankingBg.spriteName = "img_challengeReward_bg_02";
				this._sprSimpleInfoBg.spriteName = "img_challengeReward_bg_01";
			}

			this._labelNickName.text = _data._nickName;
			this._labelRank.text = string.Format("Rank. {0}", _data._rank);
			this._labelRaidScore.text = _data._damage.ToString();

			//クリーチャー
			Util.ATLAS.ChangeAtlasWithSprite(this._sprUserCreatureIcon, TableCreature.GetPotraitAtlasName(_data._readerCreatureTableID), TableCreature.GetPortraitName(_data._readerCreatureTableID));
			// The rarity star sprite comes from the creature's grade and rarity. The max-rarity
			// sprite name uses the max rarity padded to two digits, so 5 gives a name ending in
			// _05; both sprites come from PortraitAtlas_01.
			Util.ATLAS.ChangeAtlasWithSprite(this._sprRairity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(_data._readerCreatureTableID), TableCreature.GetRarity(_data._readerCreatureTableID)));
			Util.ATLAS.ChangeAtlasWithSprite(this._sprMaxRairity, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(_data._readerCreatureTableID)));
		}
	}
}

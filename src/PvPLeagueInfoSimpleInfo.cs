/*
 * Fills one league row from the league table. OnInitialize caches three sprites and three labels
 * by part id. OnSetSimpleInfo takes the stored table index and looks up the league icon, tier icon
 * and name image, plus the ladder points needed for promotion and the win bonus gold and CP. The
 * numbers are written through UI.AddThousandComma.
 */
using UnityEngine;

namespace Creatures
{
	public class PvPLeagueInfoSimpleInfo : SimpleInfoBase
	{
		/// <summary>
		/// Part id 3 has no entry here.
		/// </summary>
		enum Parts
		{
			LeagueIcon		= 0,
			LeagueTierIcon	= 1,
			LeagueNameIcon	= 2,
			LadderPoint		= 4,
			WinBonusGold	= 5,
			WinBonusCp		= 6,
		}

		UISprite _leagueIcon;
		UISprite _leagueTierIcon;
		UISprite _leagueNameIcon;
		UILabel _ladderPoint;
		UILabel _winBonusGold;
		UILabel _winBonusCp;

		protected override void OnInitialize ()
		{
			_leagueIcon=GetPart< UISprite >(Parts.LeagueIcon);
			_leagueTierIcon=GetPart< UISprite >(Parts.LeagueTierIcon);
			_leagueNameIcon=GetPart< UISprite >(Parts.LeagueNameIcon);
			_ladderPoint=GetPart< UILabel >(Parts.LadderPoint);
			_winBonusGold=GetPart< UILabel >(Parts.WinBonusGold);
			_winBonusCp=GetPart< UILabel >(Parts.WinBonusCp);
		}
		
		protected override void OnSetSimpleInfo (DataStructBase data)
		{
			PvPLeagueInfoData simpledata = (PvPLeagueInfoData)data;

			int tableIdx = simpledata._tableIndex;

			_leagueIcon.spriteName = TableLeague.GetIconName(tableIdx);
			_leagueTierIcon.spriteName = TableLeague.GetIconTierName(tableIdx);
			// The name image is set through the PvP atlas helper rather than by sprite name.
			Util.ATLAS.ChangeImageTextPvPAtlas(_leagueNameIcon, "Laubched_ImageText_PVP", TableLeague.GetImgLeagueText(tableIdx));

			_ladderPoint.text = UI.AddThousandComma(TableLeague.GetLadderPointForPromotion(tableIdx));
			_winBonusGold.text = UI.AddThousandComma(TableLeague.GetBonusRewardGold(tableIdx));
			_winBonusCp.text = UI.AddThousandComma(TableLeague.GetBonusRewardCp(tableIdx));
		}
	}
}

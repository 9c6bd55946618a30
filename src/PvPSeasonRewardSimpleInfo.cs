/*
 * Fills a PvP season reward panel for one league with the league icon, the tier icon, a name image
 * and four reward slots. OnInitialize caches the three league sprites and builds one RewardItem
 * for each part from RewardItem01 to RewardItem04. OnSetSimpleInfo then reads the league id from
 * PvPSeasonRewardData._tableIndex. For each cached slot in order, it asks TableLeague for the
 * reward type and number at that position, and the type decides which sprites show and which table
 * supplies the text. OnInitialize must run first, because OnSetSimpleInfo walks the list that it
 * fills.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	public class PvPSeasonRewardSimpleInfo : SimpleInfoBase
	{
		#region ENUM

		/// <summary>
		/// These values are the indexes GetPart resolves. RewardItem01 is pinned at 3 and the next
		/// three count up implicitly to 6, so the loop in OnInitialize depends on the four staying
		/// contiguous.
		/// </summary>
		private enum Parts
		{
			LeagueIcon		= 0,
			LeagueTierIcon	= 1,
			LeagueNameIcon	= 2,

			RewardItem01	= 3,
			RewardItem02,
			RewardItem03,
			RewardItem04,
		}

		#endregion

		#region STRUCT

		/// <summary>
		/// Because this is a struct, _rewardItemList[index] yields a copy. Its fields are component
		/// references, though, so setting properties through that copy still changes the real
		/// widgets.
		/// </summary>
		private struct RewardItem
		{
			public UISprite _creatureIcon;
			public UISprite _itemIcon;
			public UISprite _star;
			public UISprite _maxStar;
			public UILabel _rewardName;

			public RewardItem(GameObject rootGObj)
			{
				// Each widget comes from a fixed position in the lists UI.GetUIChildList returns
				// for the slot root (1 to 4 for sprites, 5 for the label). Those positions depend
				// on the slot prefab's child layout.
				_creatureIcon	= UI.GetUIChildList<UISprite>(rootGObj)[1];
				_itemIcon		= UI.GetUIChildList<UISprite>(rootGObj)[2];
				_star			= UI.GetUIChildList<UISprite>(rootGObj)[3];
				_maxStar		= UI.GetUIChildList<UISprite>(rootGObj)[4];
				_rewardName		= UI.GetUIChildList<UILabel>(rootGObj)[5];
			}
		}

		#endregion

		private UISprite				_leagueIcon;
		private UISprite				_leagueTierIcon;
		private UISprite				_leagueNameIcon;

		/// <summary>
		/// Holds one entry per slot, added in part order, so list index 0 is the slot that shows
		/// reward order 0.
		/// </summary>
		private List<RewardItem>		_rewardItemList		= new List<RewardItem>();
		
		#region SimpleInfoBase overrides.

		protected override void OnInitialize()
		{
			_leagueIcon			= GetPart<UISprite>(Parts.LeagueIcon);
			_leagueTierIcon		= GetPart<UISprite>(Parts.LeagueTierIcon);
			_leagueNameIcon		= GetPart<UISprite>(Parts.LeagueNameIcon);

			// Steps the enum itself from 3 through 6 inclusive, building four slots.
			for(var index=Parts.RewardItem01; index <= Parts.RewardItem04; index++)
			{
				RewardItem rewardItem = new RewardItem(GetPart<GameObject>(index));
				_rewardItemList.Add(rewardItem);
			}
		}

		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			// The cast throws InvalidCastException if the data is of another type. A null passes
			// the cast and fails at the next line.
			PvPSeasonRewardData rewardData = (PvPSeasonRewardData)data;
			
			int leagueId = rewardData._tableIndex;
			
			_leagueIcon.spriteName		= TableLeague.GetIconName(leagueId);
			_leagueTierIcon.spriteName	= TableLeague.GetIconTierName(leagueId);
			// The league name is drawn as a sprite from the PvP image-text atlas rather than as
			// label text.
			Util.ATLAS.ChangeImageTextPvPAtlas(_leagueNameIcon, "Laubched_ImageText_PVP", TableLeague.GetImgLeagueText(leagueId));

			// The slot index also serves as the reward order passed to TableLeague, so slot 2
			// shows the league's third reward.
			for(var index=0; index < _rewardItemList.Count; index++)
			{
				ItemType itemType	= TableLeague.GetSeasonCloseRewardTypeByOrder(leagueId, index);
			  	int itemId			= TableLeague.GetSeasonCloseRewardNoByOrder(leagueId, index);

				switch(itemType)
				{
					case ItemType.Creature:
						// A creature reward shows the portrait, star and max-star sprites, all
						// filled by SetCreaturePortraitImage from the creature id, and takes its
						// name from TableCreature.
						_rewardItemList[index]._creatureIcon.enabled	= true;
						_rewardItemList[index]._star.enabled			= true;
						_rewardItemList[index]._maxStar.enabled			= true;
						_rewardItemList[index]._itemIcon.enabled		= false;

						Util.ATLAS.SetCreaturePortraitImage(itemId, _rewardItemList[index]._creatureIcon, _rewardItemList[index]._star, _rewardItemList[index]._maxStar);
						_rewardItemList[index]._rewardName.text			= TableCreature.GetName(itemId);
						break;
					case ItemType.CreatureItem:
						// A creature item uses the same portrait sprites but takes its name from
						// TableCreatureItem.
						_rewardItemList[index]._itemIcon.enabled		= false;

						_rewardItemList[index]._creatureIcon.enabled	= true;
						_rewardItemList[index]._star.enabled			= true;
						_rewardItemList[index]._maxStar.enabled			= true;
						_rewardItemList[index]._itemIcon.enabled		= false;

						Util.ATLAS.SetCreaturePortraitImage(itemId, _rewardItemList[index]._creatureIcon, _rewardItemList[index]._star, _rewardItemList[index]._maxStar);
						_rewardItemList[index]._rewardName.text			= TableCreatureItem.GetName(itemId);
						break;
					// Both ticket types share this branch: the portrait sprites are hidden, and
					// the icon and name both come from the shop product table.
					case ItemType.GachaTicket:
					case ItemType.ItemGachaTicket:
						_rewardItemList[index]._creatureIcon.enabled	= false;
						_rewardItemList[index]._star.enabled			= false;
						_rewardItemList[index]._maxStar.enabled			= false;
						_rewardItemList[index]._itemIcon.enabled		= true;

						_rewardItemList[index]._itemIcon.spriteName		= TableShop.GetProductImage(itemId);
						_rewardItemList[index]._rewardName.text			= TableShop.GetProductName(itemId);
						break;
					// Any other type shows a generic sprite for the item type. The label then
					// holds this order's reward amount, passed through UI.AddThousandComma,
					// instead of a name.
					default:
						_rewardItemList[index]._creatureIcon.enabled	= false;
						_rewardItemList[index]._star.enabled			= false;
						_rewardItemList[index]._maxStar.enabled			= false;
						_rewardItemList[index]._itemIcon.enabled		= true;

						_rewardItemList[index]._itemIcon.spriteName		= Util.GameContents.GetItemTypeSpriteName(itemType, -1);
						_rewardItemList[index]._rewardName.text			= UI.AddThousandComma(TableLeague.GetSeasonCloseRewardAmountByOrder(leagueId, index));
						break;
				}
			}
		}
		#endregion SimpleInfoBase overrides.
	}
}

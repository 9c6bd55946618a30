/*
 * Shows one arena or guild-attendance reward row: a ranking label and up to four reward slots.
 * OnInitialize runs first and caches the label and the four slot objects, hiding every slot.
 * OnSetSimpleInfo then reads an ArenaRewardData to choose the ranking text. It also fills each
 * slot from the parallel lists rewardType, rewardNoList and rewardAmount, using index i as the
 * slot number.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures{
	public class ChallengeArenaRewardSimpleInfo : SimpleInfoBase
	{
		/// <summary>
		/// Order matters: OnInitialize fetches the slots by the integer indices 1 to 4, so
		/// RewardItem_1 to RewardItem_4 must stay right after Ranking.
		/// </summary>
		private enum Parts
		{
			Ranking,
			RewardItem_1,
			RewardItem_2,
			RewardItem_3,
			RewardItem_4,
		}

		/// <summary>
		/// Indexes into each slot's UISprite child list (CreatureIcon, ItemIcon, Star, MaxStart)
		/// and into its UILabel child list (Name); the two lists are counted separately.
		/// </summary>
		private enum ItemChildParts
		{
			CreatureIcon,
			ItemIcon,
			Star,
			MaxStart,
			Name,
		}
		
		public static ChallengeArenaRewardSimpleInfo current{
			get{
				return _current as ChallengeArenaRewardSimpleInfo;
			}
		}

		private UILabel _ranking;
		/// <summary>
		/// Holds exactly four slot objects in display order after OnInitialize; OnSetSimpleInfo
		/// indexes it 0 to 3 without bounds checks.
		/// </summary>
		private List<GameObject> _rewardItemList = new List<GameObject>();
		
		protected override void OnInitialize ()
		{
			_ranking	= GetPart<UILabel>(Parts.Ranking);
			for(int i=0;i<4;i++)
			{
				_rewardItemList.Add(GetPart<GameObject>(1 + i));
				_rewardItemList[i].SetActive(false);
			}
		}

		protected override void OnSetSimpleInfo (DataStructBase pure)
		{
			UISprite uiCreatureIcon = null;
			UISprite uiItemIcon 	= null;
			UISprite uiStar			= null;
			UISprite uiMaxStar		= null;
			UILabel  uiItemName		= null;

			ArenaRewardData data	= pure as ArenaRewardData;
			// The ranking text depends on data.type first. Only when the type is neither Rank nor
			// Cumulate is simpleInfoType checked for the guild-attendance case.
			if(data.type == RakingType.Rank){
				if(data.rank <= 3 ){
					_ranking.text       = Util.Localize.GetLocalizeText("RankNumber", data.rank);
				}
				else{
					// Ranks above 3 get the same localized text combined with " " and "Over", so
					// rank 10 reads as a threshold rather than an exact place.
					_ranking.text       = Util.Text.StringFormat(Util.Localize.GetLocalizeText("RankNumber", data.rank), " ", "Over");
				}
				
			}
			else if(data.type == RakingType.Cumulate){
                // rank is stored as a whole-number percentage; for example, rank 25 is passed as
                // 0.25 to the localized format.
                _ranking.text = Util.Localize.GetLocalizeText("RankPercentage", data.rank * 0.01f);
			}
			else if (data.simpleInfoType == ArenaRewardData.SimpleInfoRewardType.GuildAttendeanceReward)
			{
				// Uses the attendance count returned for the index equal to the table's row count.
				// A rank equal to that count gets the "RecommendCount" text; any other rank gets
				// the per-people text.
				if( TableGuildAttendance.GetAttendanceCount(TableGuildAttendance.GetTableCount()) == data.rank)
					_ranking.text       = Util.Localize.GetLocalizeText("RecommendCount", data.rank);
				else
					_ranking.text       = Util.Localize.GetLocalizeText("GuildAttendancePeople", data.rank);
			}
			else{
				_ranking.text       = data.rank.ToString();
			}
			
			for(int i=0;i<4;i++)
			{
				uiCreatureIcon = UI.GetUIChildList<UISprite>(_rewardItemList[i])[(int)ItemChildParts.CreatureIcon];
				uiItemIcon   = UI.GetUIChildList<UISprite>(_rewardItemList[i])[(int)ItemChildParts.ItemIcon];
				uiStar       = UI.GetUIChildList<UISprite>(_rewardItemList[i])[(int)ItemChildParts.Star];
				uiMaxStar       = UI.GetUIChildList<UISprite>(_rewardItemList[i])[(int)ItemChildParts.MaxStart];
				uiItemName	 = UI.GetUIChildList<UILabel>(_rewardItemList[i])[(int)ItemChildParts.Name];

				// Every slot is reset before its type is examined, because the same widgets are
				// reused each time the row is refreshed.
				uiItemName.text = string.Empty;
				uiItemName.gameObject.SetActive(true);
				uiStar.gameObject.SetActive(false);
				uiMaxStar.gameObject.SetActive(false);

				// Slots past the end of rewardType, or typed None, have every child hidden. The
				// slot object itself is still activated at the end of the loop.
				if(i >= data.rewardType.Count || data.rewardType[i] == ItemType.None)
				{
					uiCreatureIcon.gameObject.SetActive(false);
					uiItemIcon.gameObject.SetActive(false);
					uiStar.gameObject.SetActive(false);
					uiMaxStar.gameObject.SetActive(false);
					uiItemName.gameObject.SetActive(false);
				}
				else if(data.rewardType[i] == ItemType.Creature)
				{
					uiCreatureIcon.gameObject.SetActive(true);
					uiItemIcon.gameObject.SetActive(false);

					Util.ATLAS.ChangeAtlasWithSprite(uiCreatureIcon,TableCreature.GetPotraitAtlasName(data.rewardNoList[i]),TableCreature.GetPortraitName(data.rewardNoList[i]));

					uiStar.spriteName = Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(data.rewardNoList[i]), TableCreature.GetRarity(data.rewardNoList[i]));
					// {0:D2} pads the max rarity to two digits, so a max rarity of 5 selects the
					// sprite ending in "_05".
					uiMaxStar.spriteName = string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(data.rewardNoList[i]));

					uiStar.gameObject.SetActive(true);
					uiMaxStar.gameObject.SetActive(true);	
				}
				else if(data.rewardType[i] == ItemType.CreatureItem)
				{
					uiCreatureIcon.gameObject.SetActive(true);
					uiItemIcon.gameObject.SetActive(false);

					Util.ATLAS.ChangeAtlasWithSprite(uiCreatureIcon, TableCreatureItem.GetItemPotraitAtlasName(data.rewardNoList[i]), TableCreatureItem.GetPortraitName(data.rewardNoList[i]));

					uiStar.spriteName = Util.GameContents.GetFixedStarImgNameForPortrait(TableCreatureItem.GetItemGradeType(data.rewardNoList[i]), TableCreatureItem.GetItemRarity(data.rewardNoList[i]));
					uiMaxStar.spriteName = string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreatureItem.GetMaxRarity(data.rewardNoList[i]));

					uiStar.gameObject.SetActive(true);
					uiMaxStar.gameObject.SetActive(true);	
				}
				else if(data.rewardType[i] == ItemType.GachaTicket || data.rewardType[i] == ItemType.ItemGachaTicket)
				{
					uiCreatureIcon.gameObject.SetActive(false);
					uiItemIcon.gameObject.SetActive(true);
                    uiItemIcon.spriteName = TableShop.GetProductImage(data.rewardNoList[i]);
				}
				else
				{
					uiCreatureIcon.gameObject.SetActive(false);
					uiItemIcon.gameObject.SetActive(true);

					uiItemIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(data.rewardType[i]);

					if(data.simpleInfoType == ArenaRewardData.SimpleInfoRewardType.GuildAttendeanceReward)
						uiItemName.text = string.Format("x{0}", GSingleton<StorageUser>.instance.guildData.guildLevel * data.rewardNoList[i] + data.rewardAmount[i]);
					else
						uiItemName.text = string.Format("x{0}", data.rewardAmount[i]);
				}

				_rewardItemList[i].SetActive(true);
			}
		}
	}

}

/*
 * Preview popup listing the star rewards for the current world. Each open follows the star-reward
 * chain from the world's first reward number and fills parts 0 to 3 in order. Each part shows the
 * star count, the reward icon, the reward amount and a star image matching the world type.
 */
using UnityEngine;

namespace Creatures
{
	// 스테이지 별 획득 보상 갯수에 따른 보상 미리보기 팝업
	public class StarRewardPopup : PopupBase
	{
		private enum ChildParts
		{
			StarCount   = 0,    // 보상 별 갯수
			ItemIcon    = 1,    // 보상 아이템 종류
			ItemValue   = 2,    // 보상 아이템 갯수
            StarImg     = 3,    // 지역 종류에 맞는 이미지
		}
		

		public StarRewardPopup() {}
		

		/// <summary>
		/// Parts are looked up on every open instead of being cached here.
		/// </summary>
		public override void OnInitialize ()
		{
		}
		

		//정보 셋팅
		public override void OpenPopup(bool isIndependent = false)
		{
			base.OpenPopup(isIndependent);

            // The reward number is taken from the world in StorageDungeon at open time, so
            // reopening after a world change shows that world's rewards.
            int star_reward_id = TableWorld.GetGainStarRewardNo(GSingleton<StorageDungeon>.instance.currentWorldNo);

            // Part i shows the i-th reward in the chain, and each part's labels and sprites are
            // looked up by their ChildParts value.
            for (int i = 0; i < 4; ++i)
			{
				GameObject part1 = GetPart<GameObject>(i);

                UI.GetUIChildList<UILabel>(part1)[(int)ChildParts.StarCount].text = TableStarReward.GetFunctionValue(star_reward_id).ToString();
                UI.GetUIChildList<UISprite>(part1)[(int)ChildParts.ItemIcon].spriteName = Util.GameContents.GetItemTypeSpriteName(TableStarReward.GetRewardType(star_reward_id));
                UI.GetUIChildList<UILabel>(part1)[(int)ChildParts.ItemValue].text = TableStarReward.GetRewardAmount(star_reward_id).ToString();

                // Worlds of any other type keep whatever star image the part already had.
                switch (TableWorld.GetType(GSingleton<StorageDungeon>.instance.currentWorldNo))
                {
                    case WorldType.NormalWorld: UI.GetUIChildList<UISprite>(part1)[(int)ChildParts.StarImg].spriteName = "icon_worldstar_nomal_small"; break;
                    case WorldType.HardWorld:   UI.GetUIChildList<UISprite>(part1)[(int)ChildParts.StarImg].spriteName = "icon_worldstar_hard_small"; break;
                    case WorldType.HellWorld:   UI.GetUIChildList<UISprite>(part1)[(int)ChildParts.StarImg].spriteName = "icon_worldstar_hell_small"; break;
                }
                

                // Moves to the next linked reward so that the next part shows it.
                star_reward_id = TableStarReward.GetLinkedRewardNo(star_reward_id);
			}
		}
	}
}

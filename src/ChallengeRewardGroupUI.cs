/*
 * Fills a fixed set of reward cards once, during OnInit, from table data. Card n is filled from
 * row n + 2 of the weekly event dungeon table. It gets a background from GetDailyDungeonBg, a
 * localized day label, an icon and name chosen by reward type, and an "x" amount. Nothing in this
 * class fills the cards again after OnInit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
    public class ChallengeRewardGroupUI : UIBaseObject
    {
        private enum Parts
        {
            BG = 0,
            CHALLENGE_REWARD_LIST,
        }

        private enum RewardParts
        {
            DAY = 0,
            REWARD,
            ITEM_NAME,
            ITEM_VALUE,
        }

        private enum RewardChildParts
        {
            CreatureIcon = 0,
            ItemIcon,
            Rarity,
            MaxRarity,
        }

        private GameObject _bgObject = null;
        private GameObject _challengeRewardObject = null;

        public override void OnInit()
        {
            // Child objects are looked up by Parts index, with the background at 0 and the reward
            // list at 1.
            _bgObject                   = UI.GetUIChildList<GameObject>(this.gameObject)[(int)Parts.BG];
            _challengeRewardObject      = UI.GetUIChildList<GameObject>(this.gameObject)[(int)Parts.CHALLENGE_REWARD_LIST];
            
            Dictionary<int, GameObject> getDailyDungeonList = UI.GetUIChildList<GameObject>(_challengeRewardObject);
            for (int rewardIndex = 0; rewardIndex < getDailyDungeonList.Count; ++rewardIndex)
            {
                // background
                UISprite bgSprite = getDailyDungeonList[rewardIndex].transform.FindChild("Background").FindChild("Img_Background_01").GetComponent<UISprite>();
                // The card index is shifted by two. Card 0 asks for background 2 and card 5 asks
                // for 7.
                bgSprite.spriteName = GetDailyDungeonBg(rewardIndex + 2);

                // - reward day
                string dayKey = string.Format("Cont_ArenaClearRewardInfo0" + (4 + rewardIndex));
                UI.GetUIChildList<UILabel>(getDailyDungeonList[rewardIndex])[(int)RewardParts.DAY].text = Localization.Get(dayKey);


                // - reward
                GameObject rewardGroup = UI.GetUIChildList<GameObject>(getDailyDungeonList[rewardIndex])[(int)RewardParts.REWARD];
                ItemType rewardType = TableWeeklyEventDungeonList.GetArenaClearRewardType(rewardIndex + 2);
                int rewardNo = TableWeeklyEventDungeonList.GetArenaClearRewardNo(rewardIndex + 2);
                // Creature and creature item rewards hide the item icon and draw into the creature
                // icon and rarity sprites. The other types hide the creature icon and both rarity
                // sprites and set the item icon.
                if (rewardType == ItemType.Creature)
                {
                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.ItemIcon].gameObject.SetActive(false);

                    Util.ATLAS.SetCreaturePortraitImage(rewardNo,
                            UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.CreatureIcon],
                            UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.Rarity],
                            UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.MaxRarity]);

                    // - name
                    UI.GetUIChildList<UILabel>(getDailyDungeonList[rewardIndex])[(int)RewardParts.ITEM_NAME].text = TableCreature.GetName(rewardNo);
                }
                else if (rewardType == ItemType.CreatureItem)
                {
                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.ItemIcon].gameObject.SetActive(false);

                    Util.ATLAS.SetItemPortraitImage(rewardNo,
                            UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.CreatureIcon],
                            UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.Rarity],
                            UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.MaxRarity]);

                    // - name
                    UI.GetUIChildList<UILabel>(getDailyDungeonList[rewardIndex])[(int)RewardParts.ITEM_NAME].text = TableCreatureItem.GetName(rewardNo);
                }
                else if (rewardType == ItemType.GachaTicket || rewardType == ItemType.ItemGachaTicket)//실버 티켓 1035
                {
                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.CreatureIcon].gameObject.SetActive(false);

                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.ItemIcon].spriteName = TableShop.GetProductImage(rewardNo);
                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.Rarity].gameObject.SetActive(false);
                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.MaxRarity].gameObject.SetActive(false);

                    // - name
                    UI.GetUIChildList<UILabel>(getDailyDungeonList[rewardIndex])[(int)RewardParts.ITEM_NAME].text = TableShop.GetProductName(rewardNo);
                }
                else
                {
                    // 코인등 마더 개발 위험구간 처리
                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.CreatureIcon].gameObject.SetActive(false);
                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.ItemIcon].spriteName = Util.GameContents.GetItemTypeSpriteName(rewardType);
                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.Rarity].gameObject.SetActive(false);
                    UI.GetUIChildList<UISprite>(rewardGroup)[(int)RewardChildParts.MaxRarity].gameObject.SetActive(false);

                    // - name
                    UI.GetUIChildList<UILabel>(getDailyDungeonList[rewardIndex])[(int)RewardParts.ITEM_NAME].text = string.Empty;
                }

                // - value
                UI.GetUIChildList<UILabel>(getDailyDungeonList[rewardIndex])[(int)RewardParts.ITEM_VALUE].text = "x" + TableWeeklyEventDungeonList.GetArenaClearRewardAmount(rewardIndex + 2);
            }
        }

        // - 타입별로 배경 변경
        private string GetDailyDungeonBg(int rewardIndex)
        {
            // Inputs 1 to 7 map to sprite names, and 1 and 7 share the neutral one. Any other
            // input returns an empty string. OnInit passes card index plus 2, so a seventh card
            // would get an empty name.
            string bgName = string.Empty;
            switch (rewardIndex)
            {
                case 1:
                case 7:
                    bgName = "ui_battlefield_neutral";
                    break;

                case 3:
                    bgName = "ui_battlefield_fire";
                    break;

                case 4:
                    bgName = "ui_battlefield_water";
                    break;

                case 5:
                    bgName = "ui_battlefield_forest";
                    break;

                case 6:
                    bgName = "ui_battlefield_light";
                    break;

                case 2:
                    bgName = "ui_battlefield_dark";
                    break;
            }

            return bgName;
        }
    }
}

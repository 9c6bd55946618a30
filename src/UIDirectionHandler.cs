using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// The UI's small effects: flashes, tweens and banners that only draw, so headless they end at
    /// once (the rank-up, league and achievement banners a frame later, back to the direction
    /// chain); the tutorial and max-level rewards are told in the portrait popup. The level colours
    /// are the portrait label's plain white and the max level's yellow.
    /// </summary>
    public static class UIDirectionHandler
    {
        /// <summary>
        /// The flash on a touched portrait or slot: a drawing effect only, and nothing is drawn
        /// headless.
        /// </summary>
        public static void PortraitTouchDirection(SlotBase slot)
        {
        }

        public static Color GetPortraitLevelColor()
        {
            return Color.white;
        }

        public static Color GetPortraitMaxLevelColor()
        {
            return Color.yellow;
        }

        public static void ChattingOpenDirection(GameObject chat)
        {
        }

        public static void ChattingCloseDirection(GameObject chat)
        {
        }

        public static void APBPDirection(UISprite icon, ItemType type)
        {
        }

        public static void TopUserInfoGoodsDirection(UISprite icon)
        {
        }

        public static IEnumerator RankUpDirection(Transform parent, int rank)
        {
            yield return null;
            MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
        }

        public static IEnumerator LeagueUpDirection(Transform parent, int previousLeague, int currentLeague, bool isUp)
        {
            yield return null;
            MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
        }

        public static IEnumerator AchievementDirection(Transform parent, int achievementNo)
        {
            yield return null;
            MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection();
        }

        /// <summary>
        /// The tutorial's reward creatures (210_TutorialReward), which the server sends by mail; its
        /// Done goes on with the direction chain.
        /// </summary>
        public static IEnumerator TutoriaRewardDirection(Transform parent, int tutorialNo)
        {
            List<int> rewards = TableTutorialReward.GetRewardNoList(tutorialNo);
            PortraitPopup popup = OpenRewardPopup("Title_TutorialReward", "Cont_TutorialReward", string.Empty);
            for (int i = 0; i < rewards.Count; ++i)
            {
                popup.SetPortraitFromTable(rewards[i], i);
            }
            popup.RefreshPortrait(rewards.Count);
            yield break;
        }

        /// <summary>
        /// The creature (its table index) that reached its maximum level for the first time; its
        /// Done goes on with the direction chain.
        /// </summary>
        public static IEnumerator MaxLevelRewardDirection(Transform parent, int creatureNo)
        {
            PortraitPopup popup = OpenRewardPopup("Title_MaxLevelReward", "Cont_MaxLevelReward", TableCreature.GetName(creatureNo));
            popup.SetPortraitFromTable(creatureNo);
            popup.RefreshPortrait(1);
            yield break;
        }

        static PortraitPopup OpenRewardPopup(string title, string message, string from)
        {
            PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitSmallPopup);
            popup.OpenPopup();
            popup.SetPopupLabel(title, message, from, false);
            popup.SetCloseAfterFunc(MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection);
            return popup;
        }
    }
}

using System.Collections;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// The UI's small effects: flashes, tweens and banners that only draw, so headless they end at
    /// once. The level colours are the portrait label's plain white and the max level's yellow.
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
            yield break;
        }

        public static IEnumerator LeagueUpDirection(Transform parent, int previousLeague, int currentLeague, bool isUp)
        {
            yield break;
        }

        public static IEnumerator AchievementDirection(Transform parent, int achievementNo)
        {
            yield break;
        }

        public static IEnumerator TutoriaRewardDirection(Transform parent, int tutorialNo)
        {
            yield break;
        }

        public static IEnumerator MaxLevelRewardDirection(Transform parent, int creatureNo)
        {
            yield break;
        }
    }
}

/*
 * Decides whether to show a gacha-inducement popup and records that decision in the save data
 * before saving. InduceCheck must run before OpenPopup, because it sets the static gacha type that
 * OpenPopup turns into a tutorial event name.
 */
using UnityEngine;
using Measures;

namespace Creatures
{
    public class InducePopupCheck : GSingleton<InducePopupCheck>
    {
		public static InduceGachaType _induce11GachaType;
        public static InducePopupType _inducePopupType = InducePopupType.None;

        public void InduceCheck()
        {
            bool popUp = false;

			// Checked in priority order: 250 gems, clearing the first start region, then 150 gems.
			// The 250-gem case also marks the other two as done, so neither shows afterwards.
			if (GSingleton<StorageUser>.instance.gem >= 250 && 
				false == GSingleton<UserSaveGameData>.instance.isInduceGachaGem250)
			{
				// 세이브 하기전에 팝업여부 확정짓기.
				GSingleton<UserSaveGameData>.instance.isInduceGachaRegionClear = true;
				GSingleton<UserSaveGameData>.instance.isInduceGachaGem150 = true;
				GSingleton<UserSaveGameData>.instance.isInduceGachaGem250 = true;

				_induce11GachaType = InduceGachaType.Gem250;

				popUp = true;
			}
			else if (GSingleton<StorageUser>.instance.IsClearNormalRegion(TableInitData.GetStartRegion(1)) &&
				false == GSingleton<UserSaveGameData>.instance.isInduceGachaRegionClear )
			{
				// 세이브 하기전에 팝업여부 확정짓기.
				GSingleton<UserSaveGameData>.instance.isInduceGachaRegionClear = true;

				_induce11GachaType = InduceGachaType.RegionClear;

				popUp = true;
			}
			else if (GSingleton<StorageUser>.instance.gem >= 150 && 
				false == GSingleton<UserSaveGameData>.instance.isInduceGachaGem150)
			{
				GSingleton<UserSaveGameData>.instance.isInduceGachaGem150 = true;

				_induce11GachaType = InduceGachaType.Gem150;
				popUp = true;
			}

			// Saves on every call, even when no flag changed; the direction flag then reflects
			// only this call's result.
			GSingleton<UserSaveGameData>.instance.Save();

			if (true == popUp)
				GSingleton<DirectionFlags>.instance.isInducePopup = true;
			else
				GSingleton<DirectionFlags>.instance.isInducePopup = false; 
        }

		public void OpenPopup()
		{
			string nextEvent = string.Empty;
			// Any gacha type not listed here leaves the event name empty.
			switch (_induce11GachaType)
			{
			case InduceGachaType.RegionClear:
				nextEvent = "InducePopupGachaRegionClear";
				break;

			case InduceGachaType.Gem150:
				nextEvent = "InducePopupGachaGem150";
				break;

			case InduceGachaType.Gem250:
				nextEvent = "InducePopupGachaGem250";
				break;
			}
			MonoSingleton<TutorialHandler>.instance.RunTutorial(TutorialNo.None, nextEvent, true);
		}
    }
}

/*
 * Welcome-reward popup for new users: it builds one DailyRewardUI per welcome-reward table row and
 * fills them on open. Closing it during the welcome direction first shows a small portrait popup
 * with the current day's rewards, and closing that popup closes this one.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Creatures {
	public class NewUserDailyRewardPopup : PopupBase {

		private UISprite _creatureIllust_01;
		private UISprite _creatureIllust_02;
		private PortraitPopup _portraitpopup;

		private List <DailyRewardUI> _dailyRewardList = new List<DailyRewardUI>();


		public override void OnInitialize() {
			GameObject numberList = GetPart<GameObject>(0);
			_creatureIllust_01 = UI.GetUIChildList<UISprite>(numberList)[0];
			Util.ATLAS.ChangeAtlasWithSprite(this._creatureIllust_01, "DialogIllustAtlas_02", "ui_dialogillust_0611");

			_creatureIllust_02 = UI.GetUIChildList<UISprite>(numberList)[1];
			Util.ATLAS.ChangeAtlasWithSprite(this._creatureIllust_02, "DialogIllustAtlas_01", "ui_dialogillust_0233");

			GameObject boxList = GetPart<GameObject>(1);
			Dictionary <int, TableWelcomeRewardData> sheet = TableWelcomeReward.GetSheet ();

			// Assumes the box list has at least as many children as the table has rows. Child i
			// becomes the UI for row i.
			for(int i = 0; i < sheet.Count; ++i) {
				GameObject obj = UI.GetUIChildList<GameObject>(boxList)[i];
				DailyRewardUI ui = obj.AddComponent<DailyRewardUI>();
				ui.InitUI(obj);
				_dailyRewardList.Add(ui);
			}
		}

		public override void OpenPopup(bool isOvelapped = false) {
			base.OpenPopup (isOvelapped);

			Dictionary <int, TableWelcomeRewardData> sheet = TableWelcomeReward.GetSheet ();
			Dictionary<int, TableWelcomeRewardData>.Enumerator iterTable = sheet.GetEnumerator ();

			int i = 0;
			while (iterTable.MoveNext()) {
				// Once every UI slot has data, the remaining table rows are skipped. MoveNext
				// still advances, so the loop ends.
				if(i == _dailyRewardList.Count) {
					continue;
				}
				TableWelcomeRewardData welcomeRewardData = iterTable.Current.Value;

				_dailyRewardList[i].SetData(welcomeRewardData);

				++i;
			}

			for(int i2 = 0; i2 < _dailyRewardList.Count; ++i2) {
				_dailyRewardList[i2].OpenUI(false);
			}
		}

		public override void ClosePopup() {

			// While the welcome flag is set, the first close opens the portrait popup instead. The
			// flag is cleared at the end, so the confirmation callback's second ClosePopup reaches
			// base.ClosePopup.
			if(GSingleton<DirectionFlags>.instance.isNewUserWelcomePopup) {
				_portraitpopup = (PortraitPopup)GetPopup(PopupUINo.PortraitSmallPopup);
				_portraitpopup = (PortraitPopup)GetPopup(PopupUINo.PortraitSmallPopup);
				_portraitpopup.OpenPopup(true);
				_portraitpopup.SetPopupLabel(Util.Localize.GetLocalizeText("Title_WelcomeRewardRecieve", new object[]{GSingleton<StorageUser>.instance.welcome_reward_days}),
				                             Util.Localize.GetLocalizeText("Cont_WelcomeRewardDescription", new object[]{GSingleton<StorageUser>.instance.welcome_reward_days}),
				                             string.Empty, false);

				_portraitpopup.SetConfirmationFunc(new EventDelegate.Callback(() => { this.ClosePopup(); }));

				// Days are counted from 1. For example, day 3 reads the third DailyRewardUI, at
				// index 2. A day past the list shows no reward slots.
				int days = GSingleton<StorageUser>.instance.welcome_reward_days - 1;
				string spriteStr = string.Empty;

				if(days < _dailyRewardList.Count) {
					DailyRewardUI dailyRewardUI = _dailyRewardList[days];

					RewardUI rewardUI = null;
					for(int i = 0; i < dailyRewardUI._rewardUIList.Count; ++i) {
						rewardUI = dailyRewardUI._rewardUIList[i];

						// Creatures and creature items show portraits from their tables. Gacha
						// tickets use the shop product image, and other types use a type sprite
						// with the amount. Each reward fills slot i.
						switch(rewardUI._itemtype) {
						case ItemType.Creature:
							_portraitpopup.SetPortraitFromTable(rewardUI._rewardTableIndex, i);
							break;
						case ItemType.CreatureItem:
							_portraitpopup.SetPortraitFromTableItem(rewardUI._rewardTableIndex, i);
							break;
						case ItemType.GachaTicket:
						case ItemType.ItemGachaTicket:
							spriteStr = TableShop.GetProductImage(rewardUI._rewardTableIndex);
							_portraitpopup.SetSlotFromSprite(spriteStr, rewardUI._rewardAmount, i);
							break;
						default:
							spriteStr = Util.GameContents.GetItemTypeSpriteName(rewardUI._itemtype);
							_portraitpopup.SetSlotFromSprite(spriteStr, rewardUI._rewardAmount, i);
							break;
						}
					}
				}

				GSingleton<DirectionFlags>.instance.isNewUserWelcomePopup = false;
			}else {
				base.ClosePopup();
			}
		}
	}
}

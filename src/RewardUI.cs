/*
 * Builds the welcome-reward board, one DailyRewardUI per day. InitUI must run first: it wires the
 * day label, a RewardBg highlight and four RewardUI slots from child objects. SetData compares the
 * stored welcome_reward_days with the day's tier to mark every slot as not received, receiving or
 * received. OpenUI shows the highlight straight away for past days. A coroutine then opens the
 * current day's highlight after 0.3 s and, 0.5 s later, plays the animated check on receiving
 * slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using creatures;
using static Util;

namespace Creatures
{
	/// <summary>
	/// A plain wrapper around one reward slot's children: the icon at position 0, the check at 1,
	/// the portrait anchor at 2 and the amount label at 3.
	/// </summary>
	internal class RewardUI
	{
		#region Variables
		public UISprite _itemIcon;
		public GameObject _checkIcon;
		public UISprite _checkIconSprite;
		public Animator _checkIconAnimator;
		public Transform _portraitPosTransform;
		public UILabel _labelRewardAmount;

		public REWARD_RECEIVE_TYPE _receiverewardType;
		public ItemType _itemtype;
		public int _rewardTableIndex = -1;
		public int _rewardAmount;
		#endregion

		#region Initialize
		public RewardUI(GameObject parent)
		{
			_itemIcon = UI.GetUIChildList<UISprite>(parent)[0];
			_checkIcon = UI.GetUIChildList<GameObject>(parent)[1];

			_checkIconAnimator = _checkIcon.GetComponent<Animator>();
			_checkIconSprite = _checkIcon.GetComponent<UISprite>();

			_portraitPosTransform = UI.GetUIChildList<Transform>(parent)[2];
			_labelRewardAmount = UI.GetUIChildList<UILabel>(parent)[3];
		}

		public void SetRewardUI(ItemType rewarditemtype, int rewardTableIndex, int rewardAmount, REWARD_RECEIVE_TYPE rewardreceiveType)
		{
			_receiverewardType = rewardreceiveType;
			_itemtype = rewarditemtype;
			_rewardTableIndex = rewardTableIndex;
			_rewardAmount = rewardAmount;

			// With the animator off, a received slot shows a static check. A receiving slot stays
			// hidden until ShowCheckIcon.
			switch (_receiverewardType)
			{
				case REWARD_RECEIVE_TYPE.NOT_RECEIVE:
				case REWARD_RECEIVE_TYPE.RECEIVING:
					_checkIconAnimator.enabled = false;
					_checkIcon.SetActive(false);
					break;
				case REWARD_RECEIVE_TYPE.RECEIVED:
					_checkIconAnimator.enabled = false;
					_checkIcon.SetActive(true);
					break;
			}

			_labelRewardAmount.text = string.Format("x{0}", rewardAmount.AddThousandComma());
			
			switch (rewarditemtype)
			{
				// An empty slot hides its icon, check and amount text, overriding the receive
				// state set above.
				case ItemType.None:
					_itemIcon.enabled = false;
					_checkIcon.SetActive(false);
					_labelRewardAmount.text = string.Empty;
					break;
				case ItemType.Creature:
					_itemIcon.enabled = false;
					// Each call spawns a new portrait under the anchor and leaves earlier ones in
					// place.
					IconPortrait eggportrait = ResourceLoader.CreatePrefab("UI", "Portrait", _portraitPosTransform).GetComponent<IconPortrait>();
					eggportrait.SetPortraitFromTableIndex(rewardTableIndex);
					eggportrait.GetComponent<UIButton>().isEnabled = false;
					break;
				case ItemType.CreatureItem:
					_itemIcon.enabled = false;
					ItemPortrait itemPortrait = ResourceLoader.CreatePrefab("UI", "ItemPortrait", _portraitPosTransform).GetComponent<ItemPortrait>();
					itemPortrait.SetPortraitFromTableIndex(rewardTableIndex);
					itemPortrait.GetComponent<UIButton>().isEnabled = false;
					break;
				
				case ItemType.GachaTicket:
				case ItemType.ItemGachaTicket:
					_itemIcon.enabled = true;
					// Ticket sprites come from the shop table, looked up by the reward's table
					// index.
					_itemIcon.spriteName = TableShop.GetProductImage(rewardTableIndex);
					break;
				
				default:
					_itemIcon.enabled = true;
					_itemIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(rewarditemtype);
					break;
			}
		}

		public void ShowCheckIcon()
		{
			// Only receiving slots animate here; received slots already showed a static check in
			// SetRewardUI.
			if (_receiverewardType == REWARD_RECEIVE_TYPE.RECEIVING)
			{
				_checkIconAnimator.enabled = true;
				_checkIcon.SetActive(true);
			}
		}
		#endregion
	}


	/// <summary>
	/// The highlight behind one day's rewards. InitUI hides it and sets a 0.5 s open time for
	/// UIBaseObject's open style.
	/// </summary>
	internal class RewardBg : UIBaseObject
	{
		public GameObject _rewardBackground;

		public RewardBg()
		{
		}

		public void InitUI(GameObject parent)
		{
			_rewardBackground = UI.GetUIChildList<GameObject>(parent)[1];
			if (_rewardBackground != null)
			{
				_rewardBackground.SetActive(false);
			}

			_openTime = 0.5f;
		}
	}


	internal class DailyRewardUI : UIBaseObject
	{
		#region Variables
		public UILabel _labelDayNumber;

		public RewardBg _rewardBg;
		public int _dayNumber;
		public List<RewardUI> _rewardUIList = new List<RewardUI>();
		#endregion

		#region Initialize
		public void InitUI(GameObject parent)
		{
			// Child 0 holds the day label and the highlight; children 1 to 4 are the four reward
			// slots.
			GameObject uiElement = UI.GetUIChildList<GameObject>(parent)[0];
			_labelDayNumber = UI.GetUIChildList<UILabel>(uiElement)[0];

			GameObject rewardBackground = UI.GetUIChildList<GameObject>(uiElement)[1];
			_rewardBg = rewardBackground.AddComponent<RewardBg>();
			_rewardBg.InitUI(uiElement);

			RewardUI rewardui = null;
			// Fixed at four slots, so SetData needs at least four entries in each of the table's
			// reward lists.
			for (int i = 0; i < 4; i++)
			{
				rewardui = new RewardUI(UI.GetUIChildList<GameObject>(parent)[1 + i]);
				_rewardUIList.Add(rewardui);
			}
		}

		public void SetData(TableWelcomeRewardData welcomerewardData)
		{
			_dayNumber = welcomerewardData.userWelcomeTier;

			REWARD_RECEIVE_TYPE type = REWARD_RECEIVE_TYPE.NOT_RECEIVE;
			// Example: with welcome_reward_days = 3, day 2 is received, day 3 is receiving and day
			// 4 is not received.
			if (GSingleton<StorageUser>.instance.welcome_reward_days > _dayNumber)
			{
				type = REWARD_RECEIVE_TYPE.RECEIVED;
			}
			else if (GSingleton<StorageUser>.instance.welcome_reward_days == _dayNumber)
			{
				type = REWARD_RECEIVE_TYPE.RECEIVING;
			}
			else
			{
				type = REWARD_RECEIVE_TYPE.NOT_RECEIVE;
			}


			_labelDayNumber.text = welcomerewardData.welcomeRewardName;

			List<ItemType> itemTypeList = welcomerewardData.welcomeItemTypeList;
			for (int i = 0; i < 4; i++)
			{
				_rewardUIList[i].SetRewardUI(welcomerewardData.welcomeItemTypeList[i],
											welcomerewardData.welcomeRewardNoList[i],
											welcomerewardData.welcomeRewardAmountList[i],
											type);
			}
		}
		#endregion

		#region OpenCloseUI
		public override void OpenUI(bool isApplyOpenStyle = true)
		{
			base.OpenUI(isApplyOpenStyle);

			// Past days open the highlight without the open style. The current day's highlight is
			// opened with the style later, in the coroutine.
			if (GSingleton<StorageUser>.instance.welcome_reward_days > _dayNumber)
			{
				_rewardBg.OpenUI(false);
			}
			else
			{
				_rewardBg.CloseUI();
			}

			StartCoroutine(ShowCHeckIconCoroutine());
		}

		private IEnumerator ShowCHeckIconCoroutine()
		{
			yield return new WaitForSeconds(0.3f);
			if (GSingleton<StorageUser>.instance.welcome_reward_days == _dayNumber)
			{
				_rewardBg.OpenUI();
			}

			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 4; i++)
			{
				_rewardUIList[i].ShowCheckIcon();
			}
		}
		#endregion
	}
}

/*
 * Runs the mailbox screen. Opening it asks the game server for mail, and the reply is merged into
 * the user's stored mail list, which then fills the scrolling list. Tapping a mail opens a
 * portrait popup whose confirm button claims that one mail. The claim reply shows popups for what
 * was received and drops the mail from both lists. The receive-all button claims everything at
 * once, shows the rewards in pages of up to twelve, then clears the stored mail and fetches it
 * again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using creatures;

namespace Creatures
{
	// 우편함
	public class MailListViewer : ListViewerBase
	{
        // 주요 UI
        enum Parts
        {
            AllReceiveButton = 1,	// 모두 받기
        }

        UIButton _allReceiveButton;
        /// <summary>
        /// Mail last opened in the popup. The single-mail claim sends its id and removes it
        /// afterwards, and every claim reply sets it back to null, so confirming again without
        /// opening another mail sends nothing.
        /// </summary>
        MailData _selectedMailData;

		/// <summary>
		/// Index of the next reward to show; it always moves past every reward already handled,
		/// so each reward is added once.
		/// </summary>
		int _rewardCount = 0;
		/// <summary>
		/// Copy of every reward from the last receive-all reply, kept so later pages can still be
		/// shown after the first popup closes.
		/// </summary>
		List<creatures.Response.Reward> _rewards = new List<creatures.Response.Reward>();
		/// <summary>
		/// Number of reward slots on each receive-all page.
		/// </summary>
		int _limitRewardCount = 12;
		
        public MailListViewer()
        {
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
            SetSimpleInfoGap(94, 1);
            _allReceiveButton = GetPart<UIButton>(Parts.AllReceiveButton);
            // The receive-all button goes straight to GetMailAllItem and needs no selected mail.
            EventDelegate.Add(_allReceiveButton.onClick, new EventDelegate.Callback(GetMailAllItem));
		}

		// 우편함을 열때
		public override void OpenView()
		{
			base.OpenView();

			// Each opening fetches again; ResponseGetMail keeps mails that are already stored and
			// adds only new ones.
			RequestGetMail();
		}

        void RequestGetMail()
        {
            Request msg = new Request();
            // Sends MailData.lastOrder as the mail id; the receive-all reply resets it to 0 before
            // fetching again.
            msg.mail_id = MailData.lastOrder;

			SendGameServer(C2S_Command.GET_MAIL, msg, ResponseGetMail, false);
        }

		public override void Refresh()
		{
			base.Refresh();
		}
		
		// 우편 팝업을 보여줍니다.
		public void OpenMailPopup()
		{
	        // MailSimpleInfo.current is the tapped list entry; its data is kept so GetMailItem and
	        // the claim reply know which mail to act on.
	        _selectedMailData = (MailData)MailSimpleInfo.current.infoData;
 
            string msg = null;
			string fromNickName = null;
            string title = null;
            // Numbers above 1 mean the sender, title and body come from the message table, and the
            // mail content is fed to that table's parser.
            if (1 < _selectedMailData.parsingMsgTableNo)
            {
				fromNickName = TableMessageParser.GetFromNickName(_selectedMailData.parsingMsgTableNo);
                title = TableMessageParser.GetTitle(_selectedMailData.parsingMsgTableNo);
                msg = TableMessageParser.GetParsingMessage(_selectedMailData.parsingMsgTableNo, _selectedMailData.content);
            }
            else
            {
                // A plain title may hold the sender before a bar: "A|B" gives sender "A" and title
                // "B". With no bar, the whole title is used and the sender stays null.
                string[] parsingTitle = _selectedMailData.title.Split('|');
                if (2 > parsingTitle.Length)
                {
                    title = _selectedMailData.title;
                }
                else
                {
                    fromNickName = parsingTitle[0];
                    title = parsingTitle[1];
                }

                msg = _selectedMailData.content;
            }

            PortraitPopup mailPopup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitMailPopup);
            mailPopup.OpenPopup(false);
            mailPopup.SetPopupLabel(title, msg, fromNickName);

            // Each reward goes to the slot with its own index, so a None reward leaves its slot
            // empty instead of shifting later rewards forward.
            for (int i = 0; i < _selectedMailData.rewardCount; i++)
            {
				Debug.LogWarning("_selectedMailData.GetItemType(i) : " + _selectedMailData.GetItemType(i));
				Debug.LogWarning("_selectedMailData.GetItemValue(i) : " + _selectedMailData.GetItemValue(i));
                if (ItemType.None == _selectedMailData.GetItemType(i))
                {
                    continue;
                }

                if (ItemType.Creature == _selectedMailData.GetItemType(i))
                {
                    mailPopup.SetPortraitFromTable(_selectedMailData.GetItemValue(i), i);
                }
                else if (ItemType.CreatureItem == _selectedMailData.GetItemType(i))
                {
                    mailPopup.SetPortraitFromTableItem(_selectedMailData.GetItemValue(i), i);
                }
                else if (_selectedMailData.GetItemType(i) == ItemType.GachaTicket
                    || _selectedMailData.GetItemType(i) == ItemType.ItemGachaTicket
                    || _selectedMailData.GetItemType(i) == ItemType.RetentionBox)
                {
                    // Ticket and box rewards name a shop product, so both the picture and the
                    // shown amount are looked up in the shop table rather than taken from the
                    // value itself.
                    mailPopup.SetSlotFromSprite(TableShop.GetProductImage(_selectedMailData.GetItemValue(i)),
                                                TableShop.GetItemValue(_selectedMailData.GetItemValue(i)), i);
                }
                else
                {
                    mailPopup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName(_selectedMailData.GetItemType(i)),
                        _selectedMailData.GetItemValue(i), i);
                }
                mailPopup.SetConfirmationFunc(new EventDelegate.Callback(GetMailItem));
            }
		}


		public void GetMailItem()
        {
			// After any claim reply there is no selected mail, so a repeated confirm sends no
			// request.
			if (_selectedMailData == null)
			{
				return;
			}

            Request msg = new Request();
            msg.mail_id = _selectedMailData.mailId;
			msg.receive_mail_all = false;

			SendGameServer(C2S_Command.RECEIVE_ITEM_OF_MAIL, msg, ResponseRecieveItemOfMail, false);
        }

		private void GetMailAllItem()
        {
            Request msg = new Request();
            msg.receive_mail_all = true;
       
			SendGameServer(C2S_Command.RECEIVE_ITEM_OF_MAIL, msg, ResponseRecieveAllItemOfMail, false);
        }


		private void ResponseGetMail(creatures.Response msg)
		{
			for (int i = 0; i < msg.mails.Count; i++)
			{
				// Expired mails are dropped before storage, and a mail id that is already stored
				// is not added twice, so repeated fetches do not duplicate entries.
				MailData addMailData = new MailData(msg.mails[i]);

				if (MailData.IsOverKeepingTime(addMailData) == true)
				{
					continue;
                }
                if (GSingleton<StorageUser>.instance.mailList.ContainsKey(addMailData.mailId) == false)
				{
					GSingleton<StorageUser>.instance.mailList.Add(addMailData.mailId, addMailData);
				}
			}

			// The list is rebuilt from the whole stored dictionary, not just from this reply.
			SetDataListWithRefresh<MailData>(ResponsePacketType.MailSimpleInfo, GSingleton<StorageUser>.instance.mailList.Values.ToList<MailData>());
			
            SetSimpleInfoFunc(new EventDelegate.Callback(OpenMailPopup));

            // The button is enabled only while at least one stored mail remains.
            GSingleton<StorageUser>.instance.mailCount = GSingleton<StorageUser>.instance.mailList.Count;
			if (0 < GSingleton<StorageUser>.instance.mailCount)
            {
                _allReceiveButton.isEnabled = true;
			}
            else
            {
                _allReceiveButton.isEnabled = false;
            }
		}


		private void ResponseRecieveItemOfMail(creatures.Response msg)
		{
			// Stays true only when no reward opened its own popup; in that case the generic popup
			// shows once, at the end.
			bool showDefaultGetPopup = true;
			foreach (creatures.Response.Reward reward in msg.rewards)
			{
				if (reward.type == (int)ItemType.Creature)
				{
					showDefaultGetPopup = false;
					// 받은 크리쳐 정보 
					CreatureData creatureData = new CreatureData(
						reward.creature.creature_id
						, reward.creature.creature_data_id
						, reward.creature.level
						, reward.creature.skill_level
						, reward.creature.exp
						, reward.creature.plus_level
						, reward.creature.plus_bonus_rate);

					// 크리쳐 팝업 띄우기
					GambleDirectionPopup popup = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
					popup.OpenDirection(GambleType.NoRetry, creatureData);
				}
				else if (reward.type == (int)ItemType.CreatureItem)
				{
					showDefaultGetPopup = false;
					// 받은 크리쳐 아이템 정보
					ItemData itemData = new ItemData(reward.item);

					// 크리쳐 아이템 팝업 띄우기
					ItemGambleDirectionPopup popup = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
					popup.OpenDirection(GambleType.NoRetry, itemData);
				}
                else if (reward.type == (int)ItemType.InventoryExpansion || 
                         reward.type == (int)ItemType.WeaponInventoryExpansion ||
                         reward.type == (int)ItemType.ProtectionInventoryExpansion ||
                         reward.type == (int)ItemType.AccessoryInventoryExpansion ||
                         reward.type == (int)ItemType.RuneInventoryExpansion)
                {
                    // Expansions only get their own popup when part of the reward came back as gems;
                    // otherwise the generic popup shows.
                    if (reward.expansion_return_gem > 0)
                    {
                        showDefaultGetPopup = false;

                        string info = Util.Localize.GetLocalizeText("Cont_GetExpansionItemReturnRuby", reward.expansion_return_gem);
                        GlobalSystemPopup.OpenPopup();
                        GlobalSystemPopup.SetPopup("Title_GetItem", info);
                    }
                }

				// Each reward is stored, and the top bar and inventory badges are refreshed,
				// before the mail itself is removed.
				GSingleton<StorageUser>.instance.AddReward(reward);
                // Gem is refreshed too, because a reward can carry gems back, as with the expansion
                // refund above.
                ContentsViewBase._topUserInfo.RefreshData(new ItemType[2] { (ItemType)reward.type, ItemType.Gem });

                ContentsViewBase._contentsFrame.RefreshNewIconAllInventory();
                if (ContentsViewBase._tabView != null)
                {
                    ContentsViewBase._tabView.MenuIconRefresh();
                }
			}

			// Relies on _selectedMailData still pointing at the mail set by OpenMailPopup. That
			// mail is removed from the shown list and from the stored dictionary, then cleared.
			_dataList.Remove(_selectedMailData);
            GSingleton<StorageUser>.instance.mailList.Remove(_selectedMailData.mailId);
			_selectedMailData = null;

			Refresh();

            // The stored count drops by one for the claimed mail, while the button follows the
            // dictionary's actual size.
            GSingleton<StorageUser>.instance.mailCount--;
            if (0 < GSingleton<StorageUser>.instance.mailList.Count)
            {
				_allReceiveButton.isEnabled = true;
			}
            else
            {
                _allReceiveButton.isEnabled = false;
            }

			if (showDefaultGetPopup)
			{	
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_GetItem", "Cont_GetItem");
			}
		}


		private void ResponseRecieveAllItemOfMail(creatures.Response msg)
		{			
            // The first page is filled here directly from the reply, while all rewards are also
            // copied into _rewards for the later pages.
            _rewardCount = 0;
			_rewards.Clear();
			_rewards.AddRange(msg.rewards);

            MailReceiveAllPopup popup = (MailReceiveAllPopup)PopupBase.GetPopup(PopupUINo.MailReceiveAllPopup);
            popup.OpenPopup(false);
			popup.SetDoenButtonText(Localization.Get("Confirm"));

            _rewardCount = 0;
			ItemType itemType = ItemType.None;
			int nextIndex = 0;
            foreach (creatures.Response.Reward reward in msg.rewards)
            {
				// nextIndex counts every reward looked at, skipped ones included, so it marks
				// where the next page should begin.
				nextIndex++;
				// Rewards of type None are skipped, so they use up no slot on this
				// first page.
				itemType = (ItemType)reward.type;
				if (ItemType.None == itemType)
				{
					continue;
				}

				if (ItemType.Creature == itemType)
                {
                    popup.SetPortraitFromTable(reward.value, _rewardCount);
                }
				else if (ItemType.CreatureItem == itemType)
				{
					popup.SetPortraitFromTableItem(reward.value, _rewardCount);
				}
                else 
                {
                    popup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName(itemType), reward.value, _rewardCount);
                }
                
				GSingleton<StorageUser>.instance.AddReward(reward);
                ContentsViewBase._topUserInfo.RefreshData(new ItemType[1] { itemType });                
                // Only rewards that were shown advance the slot counter.
                _rewardCount++;

				// Example: 30 rewards, none of type None, fill slots 0 to 11 here. nextIndex is
				// then 12, so the button turns into Next and closing the popup calls
				// OpenReceiveAllPopup. With exactly 12 rewards, nextIndex equals the count and the
				// plain confirm stays.
				if (_limitRewardCount == _rewardCount)
				{
					if (nextIndex == msg.rewards.Count)
					{
						break;
					}

					popup.SetDoenButtonText(Localization.Get("NextButton"));
					popup.SetCloseAfterFunc(new EventDelegate.Callback(OpenReceiveAllPopup));
					break;
				}
			}

			// From here on, _rewardCount is an index into _rewards, not a slot count.
			_rewardCount = nextIndex;

			// Instead of removing claimed mails one by one, all stored mail is dropped and the
			// list is fetched again from order 0.
			MailData.lastOrder = 0;
            GSingleton<StorageUser>.instance.mailList.Clear();
			_selectedMailData = null;

			ClearAllDataList();
			RequestGetMail();
		}

		/// <summary>
		/// Shows the next page of up to twelve rewards from _rewards, starting at _rewardCount, and
		/// chains itself again while more remain. Continuing the example, the second call covers
		/// indexes 12 to 23 and the third covers 24 to 29, stopping when i reaches 30.
		/// </summary>
		private void OpenReceiveAllPopup()
		{
			MailReceiveAllPopup popup = (MailReceiveAllPopup)PopupBase.GetPopup(PopupUINo.MailReceiveAllPopup);
            popup.OpenPopup(false);
			popup.SetDoenButtonText(Localization.Get("Confirm"));

			int localCount = 0;
			// limitIndex is one past the last index this page may show; slots are numbered from 0
			// again through localCount.
			int limitIndex = (_rewardCount + _limitRewardCount);
			ItemType itemType = ItemType.None;
			for (int i = _rewardCount; i < limitIndex; i++)
			{
				if (i >= _rewards.Count)
				{
					break;
				}

				itemType = (ItemType)_rewards[i].type;
				if (ItemType.Creature == itemType)
				{
					popup.SetPortraitFromTable(_rewards[i].value, localCount);
				}
				else if (ItemType.CreatureItem == itemType)
				{
					popup.SetPortraitFromTableItem(_rewards[i].value, localCount);
				}
				else 
				{
					popup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName(itemType), _rewards[i].value, localCount);
				}

				// Rewards on later pages are added to storage only when their page is shown.
				GSingleton<StorageUser>.instance.AddReward(_rewards[i]);
				ContentsViewBase._topUserInfo.RefreshData(new ItemType[1] { itemType });
				_rewardCount++;
				localCount++;

				if (_rewardCount == limitIndex)
				{
					if (_rewardCount == _rewards.Count)
					{
						break;
					}
	
					popup.SetDoenButtonText(Localization.Get("NextButton"));
					popup.SetCloseAfterFunc(new EventDelegate.Callback(OpenReceiveAllPopup));
					break;
				}
			}
		}
	}
}

/*
 * Drives the five-slot key-creature donation panel, which is shown only while the current raid is
 * summoning. OpenUI fills the slots from the donor names and donation count and moves the donate
 * button onto the next empty slot. The button leads to a confirmation, then a DONATE_CREATURE
 * request, and the reply updates inventory and raid data. A fifth donation switches the raid to
 * battle locally and has RaidView refetch raid data.
 */
using System;
using System.Collections.Generic;

using creatures;

using UnityEngine;

namespace Creatures
{
    public class RaidDonationUIGroup : RaidViewUIGroup
    {
        UIButton _btnActiveKey;
        /// <summary>
        /// Inventory ID of the creature to donate, or -1 when none is available; re-picked on every
        /// OpenUI in the summoning state.
        /// </summary>
        public int _donatedCreatureID = -1;
        List<UISprite> _donationKeyCreatureList = new List<UISprite>();
        List<UILabel> _donationUserNameList = new List<UILabel>();
        List<GameObject> _donationEffectList = new List<GameObject>();

        public override void OnInit()
        {
            // Must run first so _raidview is set. Child index 1 is used as the donate button and
            // indices 2 to 6 as the five slot sprites, each needing children named
            // 01_DonationUserName and Effect.
            base.OnInit();
            _btnActiveKey = UI.GetUIChildList<UIButton>(gameObject)[1];
            EventDelegate.Add(_btnActiveKey.onClick, OpenDonatedConfirmPopup);
            UISprite sp = null;
            for (int i = 2; i < 7; i++)
            {
                sp = UI.GetUIChildList<UISprite>(gameObject)[i];
                _donationKeyCreatureList.Add(sp);
                _donationUserNameList.Add(sp.transform.FindChild("01_DonationUserName").GetComponent<UILabel>());
                _donationEffectList.Add(sp.transform.FindChild("Effect").gameObject);
            }
        }

		public override void OpenUI(bool isApplyOpenStyle = true)
        {
            if (_raidview.curRaidData == null)
            {
                CloseUI(null);
                return;
            }

            switch (_raidview.curRaidData.state)
            {
                case Response.RaidInfo.RaidState.Summoning:
                {
                        _donatedCreatureID = _raidview.GetKeyCreatureID();

                    // Reset all five slots, then show a name and effect for the first
                    // supportNameList.Count slots: with two names, slots 0 and 1 show and 2 to 4
                    // hide.
                    for (int i = 0; i < 5; i++)
                    {
                        _donationKeyCreatureList[i].spriteName = "ui_icon_keycreature_off";

                        if (_raidview.curRaidData.supportNameList.Count > i)
                        {
                            _donationUserNameList[i].text = _raidview.curRaidData.supportNameList[i];
                            _donationUserNameList[i].gameObject.SetActive(true);
                            _donationEffectList[i].SetActive(true);
                        }
                        else
                        {
                            _donationUserNameList[i].text = string.Empty;
                            _donationUserNameList[i].gameObject.SetActive(false);
                            _donationEffectList[i].SetActive(false);
                        }
                    }

                    // Relies on donatedCount staying within 0 to 5, the number of slot entries;
                    // filled slots get the raid's key-creature icon.
                    for (int i = 0; i < _raidview.curRaidData.donatedCount; i++)
                    {
                            _donationKeyCreatureList[i].spriteName = TableRaidList.GetKeyCreatureSlotIconName(_raidview.curRaidData.raidTableID);
                    }

                        if (_raidview.curRaidData.donatedCount >= 5)
                        {
                            _btnActiveKey.gameObject.SetActive(false);
                        }
                        else
                        {
                            // Places the donate button on the first empty slot: with donatedCount
                            // 2 it sits on slot index 2, the third slot.
                            _btnActiveKey.transform.localPosition = _donationKeyCreatureList[_raidview.curRaidData.donatedCount].transform.localPosition;
                        }

					// base.OpenUI is reached only in the summoning state; every other state closes
					// the panel.
					base.OpenUI(isApplyOpenStyle);
                        break;
                }
                default:
                {
                        CloseUI();
                        break;
                    }
            }
        }

        public override void RefreshUI()
        {
            // Reruns the full open logic without the open style, which also re-picks
            // _donatedCreatureID.
            OpenUI(false);
        }

        #region LisnerMethod
        void OpenDonatedConfirmPopup()
        {
            // No key creature outside the decks: offer the guild shop instead of a donation.
            if( _donatedCreatureID < 0 )
            {
                var systemSmallPopup = (SystemPopup)PopupBase.GetPopup(PopupUINo.SystemSmallPopup);
                systemSmallPopup.OpenPopup(false);
                systemSmallPopup.SetPopup("Title_NoKeyCreature", "Cont_NoKeyCreature", true);
                systemSmallPopup.SetConfirmationFunc(OpenGuildShop);
                return;
            }
            
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_KeyCreatureDonate", "Cont_KeyCreatureDonate", true);
            GlobalSystemPopup.SetConfirmationFunc(OnDonateKeyCreature);
        }

        public void OpenGuildShop()
        {
            var shopPopup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
            shopPopup.OpenPopup(ShopCategory.Guild, false);
            // Closing the shop refreshes the raid view, which reruns OpenUI here, so a key
            // creature bought there becomes the next candidate.
            shopPopup.SetCloseAfterFunc(_raidview.RefreshUIGroup);
        }

        public void OnDonateKeyCreature()
        {
            Request slotSend = new Request();
            slotSend.creature_id = _donatedCreatureID; //키몬스터 인덱스
            slotSend.raid_id = _raidview.curRaidData.id;
            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.DONATE_CREATURE, slotSend, ResponseDonateCreature, true);
        }
        #endregion

        void ResponseDonateCreature(Response msg)
        {
            _raidview.curRaidData.donatedCount = msg.donation_count;
            // The donated creature leaves local storage: removed from the sort list and inventory,
            // the list re-sorted with the user's last sort type and order, and the ID cleared so
            // it is not sent again.
            if( _donatedCreatureID > 0 )
            {
                GSingleton<StorageUser>.instance.creatureSort.Remove(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_donatedCreatureID));
                GSingleton<StorageUser>.instance.invenCreatures.Remove(_donatedCreatureID);
                GSingleton<StorageUser>.instance.creatureSort.Sort(
                    new SortCreatures(GSingleton<StorageUser>.instance.lastSortType, GSingleton<StorageUser>.instance.lastSortOrder)
                    );
                _donatedCreatureID = -1;
            }

            // Donor names are replaced wholesale by the server's list, not appended.
            _raidview.curRaidData.supportNameList.Clear();
            _raidview.curRaidData.supportNameList.AddRange(msg.donator_nickname);

            // A fifth donation starts battle locally: full table HP at the current level, end time
            // now plus the raid time limit, a new icon on tab index 2, state Battle, then a
            // refetch that replaces this RaidData.
            if (msg.donation_count >= 5)
            {
                int hp = TableCreature.GetCreatureHP(_raidview.curRaidData.creatureTableID, _raidview.curRaidData.creatureLevel, 0, 0);
                _raidview.curRaidData.bossCurrentHP = hp;
                _raidview.curRaidData.endTime = DateTime.Now.AddSeconds(TableRaidList.GetRaidTimeLimit(_raidview.curRaidData.raidTableID));
                ContentsViewBase._contentsFrame.ShowNewIcon(2);
                _raidview.curRaidData.state = Response.RaidInfo.RaidState.Battle;
                _raidview.RequestRaidData();
            }
            else
            {
                _raidview.RefreshUIGroup();
            }

            // 길드 경험치
            GSingleton<StorageUser>.instance.guildData.guildExp = msg.server_guild_exp;
            ContentsViewBase._tabView.MenuIconRefresh();
        }
    }
}

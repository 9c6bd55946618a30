/*
 * Renders one friend or bot row in the supporter hire list and handles picking it. OnSetSimpleInfo
 * binds a FriendSimpleData and checks the row when it matches the viewer's selected friend. It
 * then chooses one of three cost states: bots show a gold price, friends whose rentalTime has
 * reached the cooldown show free, and the rest start the FriendCoolTime coroutine and show a gem
 * reset price. While _isCoolTime is set, a click offers the reset, which ResetCoolTime sends as a
 * shop purchase and ResponseBuyShopItem applies. Otherwise the click runs the stored callbacks and
 * tells the list viewer to hire this friend.
 */
using UnityEngine;
using System.Collections;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using creatures;

namespace Creatures
{
    public class SupporterSimpleInfo : SimpleInfoBase
    {
        /// <summary>
        /// Casts the shared base-class _current, so it throws if the current row is another
        /// SimpleInfoBase type.
        /// </summary>
        public new static SupporterSimpleInfo current
        {
            get
            {
                return (SupporterSimpleInfo)_current;
            }
        }

        /// <summary>
        /// Members take default values from 0 and GetPart looks parts up by them, so reordering
        /// changes which part each field receives.
        /// </summary>
        public enum Parts
        {
            Background,
            PortraitPos,
            UserNameLabel,
            RankValueLabel,
            ButtonBackground,
            ButtonLabel,
            CostLabel,
            CostIcon,
            CheckMark,
        }
        
        private IconPortrait _portrait;
        private UILabel _userNameLabel;
        private UILabel _rankValueLabel;
        private UILabel _costLabel;
        private UISprite _costIcon;
        private UIButton _checkButton;
        private UILabel _buttonLabel;
        private GameObject _checkMark;
        /// <summary>
        /// Seconds since the hire, as last written by FriendCoolTime; it stays -1 until that
        /// coroutine first runs.
        /// </summary>
        private int _coolTime = -1;
        /// <summary>
        /// Deadline read by UpdateHireLeftTime.
        /// </summary>
        private DateTime _endTime;
        private int _leaderCreatureTableId;

        /// <summary>
        /// Recomputed by UpdateHireLeftTime on each poll.
        /// </summary>
        public int _hireCost;
        public int _hireCostTableNo;
        bool _isCoolTime;
        /// <summary>
        /// The bound row data; ResponseBuyShopItem writes to it after a reset purchase.
        /// </summary>
        FriendSimpleData user;

        protected override void OnInitialize()
        {
            _portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<GameObject>(Parts.PortraitPos).transform).GetComponent<IconPortrait>();
            _userNameLabel = GetPart<UILabel>(Parts.UserNameLabel);
            _rankValueLabel = GetPart<UILabel>(Parts.RankValueLabel);

            _costLabel = GetPart<UILabel>(Parts.CostLabel);
            _costLabel.text = "Free";
            _costIcon = GetPart<UISprite>(Parts.CostIcon);

            _checkButton = GetPart<UIButton>(Parts.ButtonBackground);
            // Every click goes to SelectFriend, which branches on _isCoolTime.
            EventDelegate.Add(_checkButton.onClick, SelectFriend);

            _buttonLabel = GetPart<UILabel>(Parts.ButtonLabel);
            _buttonLabel.text = Localization.Get("Ready");

            _checkMark = GetPart<GameObject>(Parts.CheckMark);
        }

        

        void SelectFriend()
        {
            if (_isCoolTime)
            {
                string timeLabel = String.Empty;
                DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                // Shown value is the full cooldown minus the seconds since the hire: the time left.
                int time = TableInitData.GetFriendAccompanyCooldown(1) - _coolTime;
                if (time >= 3600)
                {
                    // The seconds go through a 1970 epoch date so Hour or Minute can be read off.
                    // The date is read as is, without any time zone conversion.
                    timeLabel = Util.Localize.GetLocalizeText("HoursLeft", date.AddSeconds(time).Hour);
                }
                else
                {
                    // Under an hour, the minute of the epoch date is shown, so 1500 s gives 25.
                    timeLabel = Util.Localize.GetLocalizeText("MinsLeft", date.AddSeconds(time).Minute);
                }
                string str = Util.Text.StringFormat(new string[] { "Cont_ImmediatelyWithFriends", "\n", timeLabel });
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_ImmediatelyWithFriends", str, true);
                // Confirming the popup goes on to ResetCoolTime, which checks gems before buying.
                GlobalSystemPopup.SetConfirmationFunc(ResetCoolTime);
            }
            else
            {
                // Runs the callbacks the base class keeps on _infoFuncButton, then tells the list
                // viewer to hire. The cast requires the current view to be a
                // SupporterSelectListViewer.
                EventDelegate.Execute(_infoFuncButton.onClick);
                ((SupporterSelectListViewer)ContentsViewBase.currentView).SelectHireFriend();
            }
        }

        void ResetCoolTime()
        {
            // The reset price comes from the shop entry named by the init cost table; the same
            // entry id is sent in the request below.
            int resetGem = TableShop.GetBuyCostAmount(TableInitCost.GetFriendJoinCoolTimeReset(1));
            if (resetGem > GSingleton<StorageUser>.instance.gem)
            {
                // Too few gems: the caution popup's confirm opens the charge shop instead of
                // sending a purchase.
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGem", true);
                GlobalSystemPopup.SetConfirmationFunc(OpenChargeShop);
            }
            else
            {
                creatures.Request req = new creatures.Request();
                req.buy_item_info = new creatures.Request.BuyItemInfo();
                req.buy_item_info.shop_data_id = TableInitCost.GetFriendJoinCoolTimeReset(1);
                // _userId was set to this friend's id in OnSetSimpleInfo, so the purchase targets
                // this row's friend.
                req.buy_item_info.user_id = _userId;
                NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.BUY_SHOP_ITEM, req, ResponseBuyShopItem);
            }
        }

        void ResponseBuyShopItem(creatures.Response msg)
        {
            // StopCoroutine by name stops only coroutines started by name, which matches how
            // FriendCoolTime is started in OnSetSimpleInfo.
            StopCoroutine("FriendCoolTime");
            _isCoolTime = false;
            _costIcon.spriteName = "icon_gold";
            _costLabel.text = "Free";
            // Marking the bound data as fully cooled makes the next OnSetSimpleInfo for this
            // friend take the free branch.
            user.rentalTime = TableInitData.GetFriendAccompanyCooldown(1);
            

            // The gem count is taken from the server reply rather than subtracted locally, then
            // the top bar is refreshed.
            GSingleton<StorageUser>.instance.gem = msg.server_gem;
            ContentsViewBase._topUserInfo.RefreshData();
        }

        public void SetLeaderCreaturePortrait(int leaderCreatureTableNo)
        {
            _leaderCreatureTableId = leaderCreatureTableNo;
            _portrait.SetPortraitFromTableIndex(leaderCreatureTableNo, -1);
        }
        
        protected override void OnSetSimpleInfo(DataStructBase data)
        {
            // Stopped first because a reused row may still be counting down for the friend it
            // showed before.
            StopCoroutine("FriendCoolTime");
            FriendSimpleData selectFriend =((SupporterSelectListViewer)ContentsViewBase.currentView).GetSelectFriend();

            user = (FriendSimpleData)data;

            // The check mark shows only when the viewer's selected friend has this row's userID; a
            // null selection or a null row unchecks it.
            if (selectFriend == null)
            {
                SelectedSimpleInfo(false);
            }
            else if (user != null && user.userID == selectFriend.userID)
            {
                SelectedSimpleInfo(true);
            }
            else
            {
                SelectedSimpleInfo(false);
            }
            
            // Empty slot: the row is cleared and the method returns before touching the cost icon,
            // the cost label or _isCoolTime, which keep their previous values.
            if (user == null)
            {
                _userId = -1;
                _leaderCreatureTableId = -1;
                _rankValueLabel.text = string.Empty;
                _portrait.SetPortraitFromTableIndex(-1, -1);
                _userNameLabel.text = string.Empty;
                return;
            }

            _userId = user.userID;

            // Only a positive id redraws the portrait; otherwise the previous portrait stays.
            if(0 < user.leaderCreatureTableID)
            {
                SetLeaderCreaturePortrait(user.leaderCreatureTableID);
            }

            _rankValueLabel.text = "Rank. " + user.userRank;
            _userNameLabel.text = user.nickName;

            if (user.isBotPlayer)
            {
                _isCoolTime = false;
                _costIcon.spriteName = "icon_gold";
                // The bot price is the base gold times a tenth of the player's rank, computed in
                // double. G15 trims float noise: base 1 at rank 3 gives 0.30000000000000004, shown
                // as 0.3, and base 100 at rank 25 shows 250.
                _costLabel.text = (TableInitCost.GetDummyFriendJoinGold(1) * (GSingleton<StorageUser>.instance.rank * 0.1)).ToString("G15");
            }
            else if (user.rentalTime >= TableInitData.GetFriendAccompanyCooldown(1))
            {
                // The full cooldown has elapsed since the last hire, so this friend costs nothing.
                _isCoolTime = false;
                _costIcon.spriteName = "icon_gold";
                _costLabel.text = Localization.Get("Free");
            }
            else
            {
                // Cooldown still running: with a 3600 s cooldown and a rentalTime of 1200, the
                // coroutine counts up from 1200 and the gem price to reset is shown.
                _isCoolTime = true;
                StartCoroutine("FriendCoolTime", user.rentalTime);
                _costIcon.spriteName = "icon_gem";
                _costLabel.text = TableShop.GetBuyCostAmount(TableInitCost.GetFriendJoinCoolTimeReset(1)).ToString();
            }
        }



        /// <summary>
        /// Counts the seconds since the hire up once per second and keeps _coolTime current for the
        /// popup text. When they reach the cooldown, the friend can be selected again.
        /// </summary>
        IEnumerator FriendCoolTime(int coolTime)
        {
            WaitForSeconds wfs = new WaitForSeconds(1f);
            while (coolTime < TableInitData.GetFriendAccompanyCooldown(1))
            {
                _coolTime = coolTime;
                TimeSpan ts = TimeSpan.FromSeconds(coolTime);
                yield return wfs;
                coolTime++;
            }
            // Only the flag is cleared here; the icon and cost label keep their cooldown look
            // until the row is bound again.
            _isCoolTime = false;
        }

        /// <summary>
        /// Runs only when a caller starts it, and polls every half second.
        /// </summary>
        public IEnumerator UpdateHireLeftTime()
        {
            int hoursAgo = 0;
            int hireCostPerTime = TableShop.GetNo(521100007);
            int decreaseCostTime = TableInitCost.GetCooldownBaseTime(1);

            WaitForSeconds ws = new WaitForSeconds(0.5f);
            while (true)
            {

                // Measured against the local clock; once _endTime has passed, the label returns to
                // Ready and the coroutine ends.
                TimeSpan ts = _endTime.Subtract(DateTime.Now);

                if (ts.TotalSeconds <= 0)
                {
                    _buttonLabel.text = Localization.Get("Ready");
                    break;
                }
                else
                {
                    if (ts.Days > 0)
                    {
                        // Whole hours left, equal to the floor of TotalHours: 2 days 3 hours gives
                        // 51, and anything past 999 is capped at 999 below.
                        hoursAgo = ts.Days* 24 + ts.Hours;
                    }
                    else if (ts.Hours > 0)
                    {
                        hoursAgo = ts.Hours;
                    }
                    else
                    {
                        hoursAgo = 0;
                    }

                    if (hoursAgo > 999)
                    {
                        hoursAgo = 999;
                    }

                    if (hoursAgo > 0)
                    {
                        _buttonLabel.text = Util.Localize.GetLocalizeText("HoursAgo", hoursAgo);
                    }
                    else
                    {
                        _buttonLabel.text = Util.Localize.GetLocalizeText("MinsAgo", ts.Minutes);
                    }

                    // The price grows by one base step per full cost interval left: with base 10,
                    // interval 3600 and 5400 s left, (int)1.5 is 1 and _hireCost is 20. Under one
                    // interval it equals the base.
                    _hireCost = hireCostPerTime + hireCostPerTime * (int)(ts.TotalSeconds / decreaseCostTime);

                    yield return ws;
                }
            }
        }

        /// <summary>
        /// Swaps the Ready label for the check mark and back, so exactly one of the two is visible.
        /// </summary>
        public void SelectedSimpleInfo(bool isSelect)
        {
            if(isSelect)
            {
                _buttonLabel.gameObject.SetActive(false);
                _checkMark.gameObject.SetActive(true);
            }
            else
            {
                _buttonLabel.gameObject.SetActive(true);
                _checkMark.gameObject.SetActive(false);
            }
        }

        private void OpenChargeShop()
        {
            ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
            popup.OpenPopup(ShopCategory.Charge);
        }

        public UIButton GetSelectButton()
        {
            return _checkButton;
        }
    }
}

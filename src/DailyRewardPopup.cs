/*
 * Runs the daily attendance reward popup. OnInitialize caches the slot parents and buttons, the
 * attendance table row, and the user's first-login flag, claimed-day count and VIP level.
 * OpenPopup routes the done button and the back key to DoneButtonClick, then RefreshPopup fills
 * one slot per day. Today's check mark appears after a delay, and each slot's portrait or sprite
 * is created the first time it is needed. DoneButtonClick works in two phases: on the first login
 * of the day it opens a portrait popup with today's reward, and its next call releases the back
 * key and closes both popups.
 */
using creatures;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
    public class DailyRewardPopup : PopupBase
    {
        //---------------------------------------------------------
        // DailyRewardPopup.Parts
        //---------------------------------------------------------
        private enum Parts
        {
            PopupTitle = 0,
            Portrait = 1,
            DoneButton = 3,
            BottomLabel = 4,
            InfoButton = 5
        }
        //---------------------------------------------------------
        // DailyRewardPopup.PortraitParts
        //---------------------------------------------------------
        private enum PortraitParts
        {
            Number = 0,
            CheckIcon = 1
        }
        //
        private Dictionary<int, Transform> _slotParents;
        private UIButton _doneButton;
        private UIButton _infoButton;
        private UILocalize _dailyValue;
        private EventDelegate.Callback _callFunc;
        /// <summary>
        /// Slot components created so far, where list position equals day index. The Make methods
        /// append only when Count equals the day index, so days must be filled from 0 upward, as
        /// RefreshPopup does. A slot's type is fixed when it is created, and the casts assume the
        /// same reward type on later refreshes.
        /// </summary>
        private List<SlotBase> _slots = new List<SlotBase>();
        private TableDailyRewardData dailyReward;
        /// <summary>
        /// Chooses which branch DoneButtonClick takes; cleared on the first click.
        /// </summary>
        private bool _isFirstOpen;
        /// <summary>
        /// Zero-based index of today's slot, with negative counts clamped to 0. A count of 3 makes
        /// slot 3 today, and the title shows day 4.
        /// </summary>
        private int _checkDay;
        private int _vipLevel;
        /// <summary>
        /// Portrait popup opened by the first click, closed again by the second.
        /// </summary>
        private PortraitPopup _popup;
        /// <summary>
        /// Today's check icon, held until the delayed CheckIconDirection call activates it.
        /// </summary>
        private GameObject _toDayIcon;
        
        public DailyRewardPopup()
        {
        }

        public override void OnInitialize()
        {
            var uiObject = GetPart<GameObject>(Parts.Portrait);
            _slotParents = UI.GetUIChildList<Transform>(uiObject);

            _doneButton = GetPart<UIButton>(Parts.DoneButton);
            _infoButton = GetPart<UIButton>(Parts.InfoButton);
            _dailyValue = GetPart<UILocalize>(Parts.PopupTitle);

            dailyReward = TableDailyReward.GetData(GSingleton<StorageUser>.instance.attendanceDataId);

            _isFirstOpen = GSingleton<StorageUser>.instance.isTodayFirstLogin;
            _checkDay = GSingleton<StorageUser>.instance.receivedLoginRewardCount <= 0 ? 0 : GSingleton<StorageUser>.instance.receivedLoginRewardCount;
            _vipLevel = GSingleton<StorageUser>.instance.vipLevel;
        }

        public override void OpenPopup(bool isIndependent = false)
        {
            base.OpenPopup(isIndependent);
            _callFunc = null;
            // The done button click is added again on every OpenPopup.
            EventDelegate.Add(_doneButton.onClick, new EventDelegate.Callback(DoneButtonClick));
            
            if(ContentsViewBase._backController != null)
            {
                // The back key is blocked and redirected to DoneButtonClick so it acts like the
                // done button; the closing branch of DoneButtonClick restores both.
                ContentsViewBase._backController.isNotBackKey = true;//PressBack제어 Key
            }
            if (null != ContentsViewBase._backController)
            {
                ContentsViewBase._backController.SetBackDelegate(new EventDelegate.Callback(this.DoneButtonClick));
            }
            HideCancelButton(true);

            RefreshPopup();
        }

        private void RefreshPopup()
        {
            var tmpCheckDay = _checkDay + 1;
            _dailyValue.ValueAndParams("Title_Attendance", tmpCheckDay);

            for (int i = 0; i < _slotParents.Count; i++)
            {
                // Days at or past the table's retention day count are hidden: a retention of 7
                // hides slots 7 and up.
                if (TableDailyReward.GetRetentionDay(GSingleton<StorageUser>.instance.attendanceDataId) <= i)
                {
                    _slotParents[i].gameObject.SetActive(false);
                }
                else
                {
                    var tmpUIList = UI.GetUIChildList<Transform>(_slotParents[i].gameObject);

                    // Future days have no check mark, and today's appears after the delay. Earlier
                    // days show a static check, with the Animator off and the sprite on.
                    if (i > _checkDay)
                    {
                        tmpUIList[(int)PortraitParts.CheckIcon].gameObject.SetActive(false);
                    }
                    else if (i == _checkDay)
                    {
                        _toDayIcon = tmpUIList[(int)PortraitParts.CheckIcon].gameObject;
                        // Invoke calls by name after 0.5 s, so the string must match
                        // CheckIconDirection.
                        Invoke("CheckIconDirection", 0.5f);
                    }
                    else
                    {
                        tmpUIList[(int)PortraitParts.CheckIcon].GetComponent<Animator>().enabled = false;
                        tmpUIList[(int)PortraitParts.CheckIcon].GetComponent<UISprite>().enabled = true;
                        tmpUIList[(int)PortraitParts.CheckIcon].gameObject.SetActive(true);
                    }

                    // Day numbers are shown one-based.
                    tmpUIList[(int)PortraitParts.Number].GetComponent<UILabel>().text = (i + 1).ToString();

                    // The reward type picks the slot kind: creature portrait, item portrait, or a
                    // sprite slot showing the amount.
                    if (dailyReward.dailyRewardList[i] == ItemType.Creature)
                    {
                        SetPortraitFromTable(dailyReward.dailyRewardIndexList[i], i);
                    }
                    else if (dailyReward.dailyRewardList[i] == ItemType.CreatureItem)
                    {
                        SetPortraitFromTableItem(dailyReward.dailyRewardIndexList[i], i);
                    }
                    else
                    {
                        var tmpSpriteName = Util.GameContents.GetItemTypeSpriteName(dailyReward.dailyRewardList[i]);

                        // Ticket rewards use the shop product image instead of the generic type
                        // sprite.
                        if ((dailyReward.dailyRewardList[i] == ItemType.GachaTicket || dailyReward.dailyRewardList[i] == ItemType.ItemGachaTicket))
                        { 
                            tmpSpriteName = TableShop.GetProductImage(dailyReward.dailyRewardIndexList[i]); 
                        }

                        SetSlotFromSprite(tmpSpriteName, dailyReward.dailyRewardAmountList[i], i);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds both button handlers from scratch. func is added first unless it is null or
        /// equal to this popup's ClosePopup, and DoneButtonClick and InfoPopupOpen are always added
        /// after it.
        /// </summary>
        private void SetConfirmationFunc(EventDelegate.Callback func)
        {
            _doneButton.onClick.Clear();
            _infoButton.onClick.Clear();

            if (func != new EventDelegate.Callback(ClosePopup) && func != null)
            {
                EventDelegate.Add(_doneButton.onClick, func);
            }
            EventDelegate.Add(_doneButton.onClick, new EventDelegate.Callback(DoneButtonClick));
            EventDelegate.Add(_infoButton.onClick, new EventDelegate.Callback(InfoPopupOpen));
        }

        /// <summary>
        /// Creates the slot if needed, then casts it, which throws if that day's slot was first
        /// created as another kind.
        /// </summary>
        private void SetPortraitFromTable(int creatureTableIndex, int slotNumber)
        {
            //슬롯이 생성 안되있을경우 생성해준다
            MakePortrait(slotNumber);
            IconPortrait slot = (IconPortrait)_slots[slotNumber];
            slot.SetPortraitFromTableIndex(creatureTableIndex);
        }

        private void SetPortraitFromTableItem(int tableIndex, int slotNumber)
        {
            //슬롯이 생성 안되있을경우 생성해준다
            MakePortraitItem(slotNumber);
            ItemPortrait slot = (ItemPortrait)_slots[slotNumber];
            slot.SetPortraitFromTableIndex(tableIndex, -1, 0, 0);
        }

        private void SetSlotFromSprite(string spriteName, int rewardValue, int slotNumber, string atlasName = null)
        {
            //슬롯이 생성 안되있을경우 생성해준다
            MakeSpriteSlot(slotNumber);
            SlotSprite slot = (SlotSprite)_slots[slotNumber];
            slot.SetSpriteSlot(spriteName, rewardValue, atlasName);
        }

        /// <summary>
        /// A Portrait prefab under the day's parent, scaled to 0.65; this returns early when the
        /// slot already exists.
        /// </summary>
        private void MakePortrait(int slotIndex)
        {
            //슬롯이 이미 생성되있는경우 예외처리.
            if (_slots.Count > slotIndex)
            {
                return;
            }
            GameObject tmpObject = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", _slotParents[slotIndex]);
            tmpObject.transform.localScale = new Vector3(0.65f, 0.65f, 1);
            _slots.Add(tmpObject.GetComponent<IconPortrait>());
        }

        private void MakePortraitItem(int slotIndex)
        {
            //슬롯이 이미 생성되있는경우 예외처리.
            if (_slots.Count > slotIndex)
            {
                return;
            }
            GameObject tmpObject = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", _slotParents[slotIndex]);
            tmpObject.transform.localScale = new Vector3(0.65f, 0.65f, 1);
            _slots.Add(tmpObject.GetComponent<ItemPortrait>());
        }

        private void MakeSpriteSlot(int slotIndex)
        {
            //슬롯이 이미 생성되있는경우 예외처리.
            if (_slots.Count > slotIndex)
            {
                return;
            }
            // Sprite slots keep the prefab's own scale, unlike the two portrait kinds.
            GameObject tmpObject = ResourceLoader.CreatePrefab("UI/", "SlotSprite.prefab", _slotParents[slotIndex]);
            _slots.Add(tmpObject.GetComponent<SlotSprite>());
        }

        /// <summary>
        /// Opens the shared system popup with the attendance info title and body keys.
        /// </summary>
        private void InfoPopupOpen()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_AttendanceInfo", "Cont_AttendanceInfo", false);
        }

        /// <summary>
        /// First login click: marks the reward seen and opens a portrait popup with today's reward.
        /// Any later click, including the one routed from that popup, restores the back key and
        /// closes both popups.
        /// </summary>
        private void DoneButtonClick()
        {
            if (!_isFirstOpen)
            {
                if (ContentsViewBase._backController != null)
                {
                    ContentsViewBase._backController.isNotBackKey = false;
                }
                if (null != ContentsViewBase._backController)
                {
                    ContentsViewBase._backController.SetBackDelegate(null);
                }
                if (null != _popup)
                {
                    _popup.ClosePopup();
                }
                ClosePopup();
            }
            else
            {
                // One copy of today's reward, plus the VIP attendance bonus: a bonus of 1 fills
                // two slots.
                var tmpCount = 1 + TableVipBenefit.GetVipAttendDoubleBonus(_vipLevel);

                // Both flags are cleared before the portrait popup opens, so its confirmation
                // reaches the closing branch.
                GSingleton<StorageUser>.instance.isTodayFirstLogin = false;
                _isFirstOpen = false;
                _popup = PopupBase.GetPopup(PopupUINo.PortraitSmallPopup) as PortraitPopup;
                _popup.OpenPopup(true);
                _popup.SetPopupLabel(Util.Localize.GetLocalizeText("Title_AttendanceReward", _checkDay + 1), "Cont_AttendanceReward_01", string.Empty);
                // The portrait popup's confirmation calls back into this method, which then closes
                // it and this popup.
                _popup.SetConfirmationFunc(DoneButtonClick);

                // Each copy fills portrait popup slot i with the same reward for _checkDay.
                for (int i = 0; i < tmpCount; i++)
                {
                    if (dailyReward.dailyRewardList[_checkDay] == ItemType.Creature)
                    {
                        _popup.SetPortraitFromTable(dailyReward.dailyRewardIndexList[_checkDay], i);
                    }
                    else if (dailyReward.dailyRewardList[_checkDay] == ItemType.CreatureItem)
                    {
                        _popup.SetPortraitFromTableItem(dailyReward.dailyRewardIndexList[_checkDay], i);
                    }
                    else
                    {
                        var tmpSpriteName = Util.GameContents.GetItemTypeSpriteName(dailyReward.dailyRewardList[_checkDay]);

                        if ((dailyReward.dailyRewardList[_checkDay] == ItemType.GachaTicket || dailyReward.dailyRewardList[_checkDay] == ItemType.ItemGachaTicket))
                        {
                            tmpSpriteName = TableShop.GetProductImage(dailyReward.dailyRewardIndexList[_checkDay]);
                        }
                        _popup.SetSlotFromSprite(tmpSpriteName, dailyReward.dailyRewardAmountList[_checkDay], i);
                    }
                }
                // Passes the number of filled slots to the portrait popup.
                _popup.RefreshPortrait(tmpCount);
            }
        }

        
        /// <summary>
        /// Activates today's check icon; unlike earlier days, its Animator is left as it is.
        /// </summary>
        private void CheckIconDirection()
        {
            _toDayIcon.SetActive(true);
        }
    }
}

/*
 * Shows the player's VIP level, the point progress toward the next level and the benefit text of a
 * browsable grade, plus up to three reward-creature slots that can be inspected and claimed.
 * OnInitialize binds the parts, builds the slots from the VIP table and draws the first view.
 * OpenPopup then resets the browsed grade to the player's level and asks the server which creature
 * rewards were already taken. A claim click sends a request; ResponseVipReward applies the
 * rewards, opens the matching draw animation or notice, marks the slot claimed and requests the
 * new-mark list so the main UI icon updates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
    public class VipBenefitPopup : PopupBase
    {
        /// <summary>
        /// Part ids looked up with GetPart; the three reward slots are reached as RewardCreature01
        /// plus an offset of 0 to 2.
        /// </summary>
        public enum Parts
        {
            PopupTitle = 1,
            ListParent = 2,
            CurrentVIP = 3,
            NextVIP = 4,
            VIPProgress = 5,
            NeedPointPerTargetPoint = 6,
            NeedPointDescription = 7,
            SelectedVIPGrade = 8,
            PrevButton = 11,
            NextButton = 12,
            RewardCreature01 = 21,
            RewardCreature02 = 22,
            RewardCreature03 = 23,
        }
        /// <summary>
        /// Child indices inside one reward slot, as keyed by UI.GetUIChildList.
        /// </summary>
        private enum RewardChildParts
        {
            Portrait = 0,
            InfoButton = 1,
            RewardOn = 2,
            CheckIcon = 3,
        }

        /// <summary>
        /// Highest grade index, the table row count minus one; with 9 rows it is 8, the last grade
        /// the next button can reach.
        /// </summary>
        private int _maxVipCount = -1; // -1 : default value
        private int _maxBenefitCount;
        /// <summary>
        /// Grade whose benefit text is on screen; the prev and next buttons move it.
        /// </summary>
        private int _currentBenefitNo = 1;

        

        private Dictionary<int, UILabel> _benefitList;

        private UILabel _currentVipLabel;
        private UILabel _nextVipLabel;
        private UISprite _vipProgress;
        private UILabel _needPointPerTargetPoint;
        private UILabel _needPointDescription;
        private UILabel _selectedVIP;

        List<GameObject> _rewardCreautreList = new List<GameObject>();
        /// <summary>
        /// Claim buttons and check icons are keyed by VIP grade, not by slot position, so the
        /// server reply and the claim handler look them up by grade.
        /// </summary>
        Dictionary<int, UIButton> _rewardButtonList = new Dictionary<int, UIButton>();
        Dictionary<int, GameObject> _checkIconList = new Dictionary<int, GameObject>();

        CreatureData _gachaCreatureDirectionData = new CreatureData();
        ItemData _gachaItemDirectionData = new ItemData();

        UIButton _prevButton;
        UIButton _nextButton;
        
        int _progressSizeX;
        /// <summary>
        /// Grade of the slot whose claim is waiting for its reply, or -1 when none is pending.
        /// </summary>
        int _clickButtonNo = -1;

        public override void OnInitialize()
        {
            _maxBenefitCount = TableVipBenefit.GetVipGradeBonusScriptList(1).Count;
            _maxVipCount = TableVipBenefit.GetTableCount() - 1;

            GameObject benefitParent = GetPart<GameObject>(Parts.ListParent);
            _benefitList = UI.GetUIChildList<UILabel>(benefitParent);

            _prevButton = GetPart<UIButton>(Parts.PrevButton);
            EventDelegate.Add(_prevButton.onClick, RefreshPrevBenefit);
            _nextButton = GetPart<UIButton>(Parts.NextButton);
            EventDelegate.Add(_nextButton.onClick, RefreshNextBenefit);

            _currentVipLabel = GetPart<UILabel>(Parts.CurrentVIP);
            _nextVipLabel = GetPart<UILabel>(Parts.NextVIP);
            _needPointPerTargetPoint = GetPart<UILabel>(Parts.NeedPointPerTargetPoint);
            _needPointDescription = GetPart<UILabel>(Parts.NeedPointDescription);

            _vipProgress = GetPart<UISprite>(Parts.VIPProgress);
            // The full bar width is saved once here so SetVIPView always scales from it and not
            // from a width it shrank earlier.
            _progressSizeX = _vipProgress.width;

            _selectedVIP = GetPart<UILabel>(Parts.SelectedVIPGrade);            

            SetVIPView(StorageUser.instance.vipLevel);

            for(int i = 0; i < 3; i++)
            {
                _rewardCreautreList.Add(GetPart<GameObject>(Parts.RewardCreature01 + i));
            }

            int checkCount = 0;
            EventDelegate tempDelegate = null;
            // Grades run from 0 to the highest index; only grades with a nonzero reward creature
            // take a slot, filling the three slots in grade order through checkCount.
            for (int i = 0; i < _maxVipCount + 1; i++)
            {
                if (TableVipBenefit.GetVipAchieveRewardCreature(i) == 0)
                    continue;
                Dictionary<int, GameObject> tempGameObjectList = UI.GetUIChildList<GameObject>(_rewardCreautreList[checkCount]);
                // NGUI EventDelegate binds these methods by their name strings, so renaming
                // OpenCreataureInfoPopup or GetRewardCreature without changing the strings breaks
                // the clicks; this same delegate also serves the portrait click.
                tempDelegate = new EventDelegate(this, "OpenCreataureInfoPopup");
                tempDelegate.parameters[0].value = TableVipBenefit.GetVipAchieveRewardCreature(i);
                EventDelegate.Add(tempGameObjectList[(int)RewardChildParts.InfoButton].GetComponent<UIButton>().onClick, tempDelegate);

                UI.RemoveAllChildObject(tempGameObjectList[(int)RewardChildParts.Portrait]);
                IconPortrait portraitSlot = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", tempGameObjectList[(int)RewardChildParts.Portrait].transform).GetComponent<IconPortrait>();
                portraitSlot.SetPortraitFromTableIndex(TableVipBenefit.GetVipAchieveRewardCreature(i));
                portraitSlot.SetSlotCallFunc(tempDelegate);

                _rewardButtonList.Add(i, tempGameObjectList[(int)RewardChildParts.RewardOn].GetComponent<UIButton>());

                tempDelegate = new EventDelegate(this, "GetRewardCreature");
                // The claim handler gets the grade minus one and adds the one back: for grade 3 it
                // sends vip_grade_no 2 and later marks key 3 as claimed.
                tempDelegate.parameters[0].value = i - 1;
                EventDelegate.Add(_rewardButtonList[i].onClick,tempDelegate);

                _checkIconList.Add(i, tempGameObjectList[(int)RewardChildParts.CheckIcon]);

                // Claim button and check icon both start hidden until ResponseVipRewardCreature
                // says which state each grade is in.
                _rewardButtonList[i].gameObject.SetActive(false);    // 버튼 초기설정
                _checkIconList[i].SetActive(false);
                checkCount++;
            }

            RefreshBenefitList(_currentBenefitNo);
        }

        void SetVIPView(int vipLevel)
        {           
            _currentVipLabel.text = string.Format("{0}", vipLevel);
            // At or beyond the last table row there is no next grade, so Max is shown.
            if (TableVipBenefit.GetTableCount() - 1 <= vipLevel)
                _nextVipLabel.text = Localization.Get("Max");
            else
                _nextVipLabel.text = string.Format("VIP {0}", vipLevel + 1);
            float requirePoint = 0;
            // requirePoint is the next grade's threshold, or the last grade's own threshold once
            // the player is at the top.
            if (vipLevel < TableVipBenefit.GetTableCount() - 1)
            {                
                requirePoint = TableVipBenefit.GetVipRequirePoint(vipLevel + 1);
            }
            else
            {
                requirePoint = TableVipBenefit.GetVipRequirePoint(TableVipBenefit.GetTableCount() - 1);
            }
            int currentVipPoint = StorageUser.instance.vipPoint;
            // The shown count is capped at the target: 1500 points against 1000 show as 1000/1000.
            if(currentVipPoint > requirePoint)
            {
                currentVipPoint = (int)requirePoint;
            }
            _needPointPerTargetPoint.text = string.Format("{0}/{1}", currentVipPoint, (int)requirePoint);

            // Only points strictly above the target clear the hint; at exactly the target it still
            // reads 0 points to go.
            if (StorageUser.instance.vipPoint > requirePoint)
            {
                _needPointDescription.text = string.Empty;
            }
            else
            {
                _needPointDescription.text = 
                    Util.Text.StringFormat(
                    "[60ff60]",
                    (requirePoint - StorageUser.instance.vipPoint).ToString(),
                    " [ffffff]",
                    Localization.Get("Cont_VipBenefit"));
            }

            _vipProgress.GetComponent<UISprite>().enabled = true;
            // Bar width is the saved full width times the point ratio: a width of 400 with 250 of
            // 1000 points gives 25% and 100 pixels. At 100% or more the full width is used, and at
            // 0% the sprite is hidden.
            float progressPercent = StorageUser.instance.vipPoint  / requirePoint * 100f;
            if(progressPercent >= 100f)
            {
                _vipProgress.width = _progressSizeX;
            }
            else
            {
                _vipProgress.width = (int)(_progressSizeX * (progressPercent / 100));
            }
            if(progressPercent <= 0f)
            {
                _vipProgress.GetComponent<UISprite>().enabled = false;
            }

            _prevButton.gameObject.SetActive(true);
            _nextButton.gameObject.SetActive(true);

            // The browsing buttons start from the player's level: prev is hidden at grade 0 and
            // next at the highest grade.
            if(vipLevel <= 0)
            {
                _prevButton.gameObject.SetActive(false);
            }
            else if(vipLevel >= _maxVipCount)
            {
                _nextButton.gameObject.SetActive(false);
            }
        }
        
        public override void OpenPopup(bool isIndependant)
        {
            base.OpenPopup(isIndependant);

            // Each opening resets browsing to the player's current VIP level before the server
            // state arrives.
            _currentBenefitNo = StorageUser.instance.vipLevel;
            SetVIPView(_currentBenefitNo);
            RefreshBenefitList(_currentBenefitNo);

            var req = new creatures.Request();
            req.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_RECEIVED_VIP_CREATURE, req, ResponseVipRewardCreature, true, NorreNor.EncryptionMode.kNone);
        }

        private void ResponseVipRewardCreature(creatures.Response msg)
        {
            // Entry i describes grade i+1: -1 hides both the claim button and the check, 0 means
            // taken and shows the check, and any other value shows the claim button.
            for(int i = 0; i < msg.vip_creature_receive.Count; i++)
            {
                if(msg.vip_creature_receive[i] == -1)
                {
                    if(_rewardButtonList.ContainsKey(i+1))
                        _rewardButtonList[i + 1].gameObject.SetActive(false);
                    if(_checkIconList.ContainsKey(i+1))
                        _checkIconList[i + 1].gameObject.SetActive(false);
                }
                else if(msg.vip_creature_receive[i] == 0)
                {
                    _rewardButtonList[i + 1].gameObject.SetActive(false);
                    _checkIconList[i + 1].gameObject.SetActive(true);
                }
                else
                {
                    _rewardButtonList[i + 1].gameObject.SetActive(true);
                    _checkIconList[i + 1].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Steps the browsed grade down, stopping at 0, where prev is hidden; next is shown again
        /// because the grade just moved away from the top.
        /// </summary>
        private void RefreshPrevBenefit()
        {
            --_currentBenefitNo;
            if(_currentBenefitNo <= 0)
            {
                _currentBenefitNo = 0;
                _prevButton.gameObject.SetActive(false);
            }
            else
            {
                _prevButton.gameObject.SetActive(true);
            }

            _nextButton.gameObject.SetActive(true);
            RefreshBenefitList(_currentBenefitNo);
        }

        /// <summary>
        /// Steps up to at most _maxVipCount, hiding next when it is reached and showing prev again.
        /// </summary>
        private void RefreshNextBenefit()
        {
            ++_currentBenefitNo;
            if (_currentBenefitNo >= _maxVipCount)
            {
                _currentBenefitNo = _maxVipCount;
                _nextButton.gameObject.SetActive(false);
            }
            else
            {
                _nextButton.gameObject.SetActive(true);
            }

            _prevButton.gameObject.SetActive(true);
            RefreshBenefitList(_currentBenefitNo);
        }

        public void RefreshBenefitList(int benefitNum)
        {
            // The grade is clamped to 0 through 8 regardless of table size. Benefit i goes to the
            // label keyed i+1; labels beyond the list's length keep their previous text.
            if (benefitNum < 0)
                benefitNum = 0;
            if (benefitNum > 8)
                benefitNum = 8;

            _selectedVIP.text = string.Format("VIP {0}", benefitNum.ToString());
            List<string> benefitCharList = TableVipBenefit.GetVipGradeBonusScriptList(benefitNum);
            for (int i = 0; i < benefitCharList.Count; i++)
            {
                if (_benefitList.ContainsKey(i + 1))
                {
                    _benefitList[i + 1].text = benefitCharList[i];
                }                
            }
        }

        private void OpenCreataureInfoPopup(int creatureTableNo)
        {
            CreaturePopup popup = (CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup);
            // Shows an info-layout creature popup for the table number, with the other constructor
            // arguments fixed.
            popup.OpenPopup(new CreatureData(-1, creatureTableNo, 1, 1, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, 0), CreaturePopupStyle.LAYOUT_INFO);
        }

        private void GetRewardCreature(int rewardVipGrade)
        {
            // Stores the grade key so ResponseVipReward knows which slot to mark claimed.
            _clickButtonNo = rewardVipGrade + 1;
            
            var req = new creatures.Request();
            req.vip_grade_no = rewardVipGrade;
            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.RECEIVE_VIP_CREATURE, req, ResponseVipReward, true, NorreNor.EncryptionMode.kNone);            
        }

        private void ResponseVipReward(creatures.Response msg)
        {
            // Experience rewards are skipped. Each draw ticket is added to storage, its creature
            // or item is copied into the reused direction data and its animation opens; any other
            // reward is added and opens the generic reward notice, once per such reward.
            ItemType eType = ItemType.None;
            for (var i = 0; i < msg.rewards.Count; i++)
            {
                eType = (ItemType)msg.rewards[i].type;
                if(eType == ItemType.User_Exp)
                {
                    continue;
                }
                if (eType == ItemType.GachaTicket)
                {
                    StorageUser.instance.AddReward(msg.rewards[i]);
                    _gachaCreatureDirectionData.InitializeCreature(msg.rewards[i].creature.creature_id, msg.rewards[i].creature.creature_data_id, msg.rewards[i].creature.level, msg.rewards[i].creature.skill_level, msg.rewards[i].creature.exp, msg.rewards[i].creature.plus_level, msg.rewards[i].creature.plus_bonus_rate, false, msg.rewards[i].creature.transcendence_level, msg.rewards[i].creature.transcendence_exp, msg.rewards[i].creature.skill_upgrade_level, 0, msg.rewards[i].creature.equip_item_id_weapon, msg.rewards[i].creature.equip_item_id_protection, msg.rewards[i].creature.equip_item_id_accessory, msg.rewards[i].creature.equip_item_id_rune);
                    DisableCreatureReceiveButton();
                }
                else if (eType == ItemType.ItemGachaTicket)
                {
                    StorageUser.instance.AddReward(msg.rewards[i]);
                    _gachaItemDirectionData.InitializeItem(msg.rewards[i].item.item_id, msg.rewards[i].item.item_data_id, msg.rewards[i].item.level, msg.rewards[i].item.exp, msg.rewards[i].item.option_data_id, msg.rewards[i].item.item_lock);
                    DisableItemReceiveButton();
                }
                else
                {
                    StorageUser.instance.AddReward(msg.rewards[i]);

                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_GetReward", "Cont_GetPurchaseReward");
                }
            }
            

            // The clicked slot switches to claimed and the pending key is cleared, after all
            // rewards are handled.
            _rewardButtonList[_clickButtonNo].gameObject.SetActive(false);
            _checkIconList[_clickButtonNo].SetActive(true);
            _clickButtonNo = -1;

            var req = new creatures.Request();
            req.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_NEW_MARK_LIST, req, RefreshNewIcon, false, NorreNor.EncryptionMode.kNone);
        }

        private void RefreshNewIcon(creatures.Response msg)
        {
            // The server flag decides whether the main UI keeps showing the VIP new mark.
            StorageUser.instance.isGetRewardVip = msg.new_mark_info.has_receive_vip_creature;
            (GetView(ViewNo.MainUIView) as MainUIView).RefreshNewIcon();
        }

        /// <summary>
        /// Hides the purchase event popup and plays the creature draw animation with the data
        /// ResponseVipReward just filled.
        /// </summary>
        private void DisableCreatureReceiveButton()
        {
            PurchaseEventPopup popup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
            popup.gameObject.SetActive(false); 

            GambleDirectionPopup gamblePopup = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);            
            gamblePopup.OpenDirection(GambleType.NoRetry, _gachaCreatureDirectionData, 0);
        }

        /// <summary>
        /// Same as the creature version, but for the item draw animation and its item data.
        /// </summary>
        private void DisableItemReceiveButton()
        {
            PurchaseEventPopup popup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
            popup.gameObject.SetActive(false);

            ItemGambleDirectionPopup gamblePopup = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
            gamblePopup.OpenDirection(GambleType.NoRetry, _gachaItemDirectionData, -1);

        }
    }
}

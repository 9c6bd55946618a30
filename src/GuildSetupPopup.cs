/*
 * Edits the current guild's settings and lets the guild be renamed or disbanded. Refresh copies
 * the stored guild data from StorageUser into the working request object _settingData, and the
 * state, rank, ladder and emblem controls then change that object. SaveGuildSetting sends it, and
 * only ResponseChangeGuildSetting writes the values back to the stored guild data. Emblems are
 * shown eight per page; guild_mark is a 1-based emblem number that is split into a page and a
 * 1-based slot for display, then rebuilt from them on selection. Renaming runs through
 * PurchaseManager as a shop purchase.
 */
using System;
using System.Collections.Generic;
using creatures;
using UnityEngine;
using static Util;

namespace Creatures
{
    public class GuildSetupPopup : PopupBase
    {
        /// <summary>
        /// Part indices passed to GetPart to find this popup's labels, sprites and buttons.
        /// </summary>
        enum Parts
        {
            GuildName = 0,
            ChangeGuildName = 1,
            GuildEmblem = 10,
            GuildEmblemList = 11,
            EmblemSelector = 12,
            PrevEmblem = 13,
            NextEmblem = 14,
            GuildStateValue = 20,
            StateChangeRight = 21,
            StateChangeLeft = 22,
            RankLimitLabel = 30,
            RankLimitDown = 31,
            RankLimitUp = 32,
            LadderLimitLabel = 40,
            LadderLimitDown = 41,
            LadderLimitUp = 42,
            BreakupButton = 50,
            SaveGuildSetting = 60,
        }

        /// <summary>
        /// Emblem numbers run from 1 to 20, with 8 slots on a page.
        /// </summary>
        readonly int _maxEmblemCount = 20;
        readonly int _emblemCountOfPage = 8;
        int _emblemPageCount;
        int _currentEmblemPage;

        StorageUser.GuildData _guildData;
        Request.ChangedGuildSetting _settingData = new Request.ChangedGuildSetting();

        /// <summary>
        /// Allowed rank and ladder limits, stepped through by the up and down buttons;
        /// _currentRankState and _currentLadderState are positions in these arrays, not the limits
        /// themselves.
        /// </summary>
        int[] _rankLimitList = new int[] { 1, 20, 40, 60, 80, 100 };
        int[] _ladderLimitList = new int[] { 0, 200, 400, 600, 800, 1000, 1200, 1400, 1600, 2000};
        int _currentRankState;
        int _currentLadderState;

        Transform _guildStateSelect;

        Dictionary<int, UIButton> _emblemList;
        UILabel _guildName;
        UISprite _guildEmblem;
        UIButton _prevEmblemPage;
        UIButton _nextEmblemPage;
        GameObject _emblemSelector;
        UILabel _guildState;

        /// <summary>
        /// Holds the requested name until the purchase response, which writes it to the stored
        /// guild data and the label.
        /// </summary>
        string _changedGuildName = string.Empty;

        // 길드이름 변경용 Shop Item No 값
        int _changeGuildNameShopItemNo = 521000302;

        //----------길드 정보 초기화----------
        public override void OnInitialize()
        {
            _guildData = GSingleton<StorageUser>.instance.guildData;

            _guildName = this.GetPart<UILabel>(Parts.GuildName);
            
            // 길드 이름 변경
            EventDelegate.Add(this.GetPart<UIButton>(Parts.ChangeGuildName).onClick, OpenChangePopup);

            _guildEmblem = this.GetPart<UISprite>(Parts.GuildEmblem);
            var emblemListObject = this.GetPart<GameObject>(Parts.GuildEmblemList);
            // The child buttons are keyed 1 to 8 by slot, so the loops use i + 1, and every page
            // reuses the same eight buttons.
            _emblemList = UI.GetUIChildList<UIButton>(emblemListObject);

            for (int i = 0; i < _emblemCountOfPage; ++i)
            {
                var button = _emblemList[i + 1];
                // The delegate calls SelectGuildEmblem by name with its first parameter fixed to
                // the slot number, so a click passes 1 to 8 rather than an emblem number.
                var eventDel = new EventDelegate(this, "SelectGuildEmblem");
                eventDel.parameters[0].value = (i + 1);
                EventDelegate.Add(button.onClick, eventDel);
            }

            _emblemSelector = this.GetPart<GameObject>(Parts.EmblemSelector);
            _emblemSelector.SetActive(false);

            _prevEmblemPage = this.GetPart<UIButton>(Parts.PrevEmblem);
            EventDelegate.Add(_prevEmblemPage.onClick, PrevEmblemPage);
            _nextEmblemPage = this.GetPart<UIButton>(Parts.NextEmblem);
            EventDelegate.Add(_nextEmblemPage.onClick, NextEmblemPage);

            _guildState = this.GetPart<UILabel>(Parts.GuildStateValue);

            EventDelegate.Add(this.GetPart<UIButton>(Parts.StateChangeLeft).onClick, SetGuildStateChange);
            EventDelegate.Add(this.GetPart<UIButton>(Parts.StateChangeRight).onClick, SetGuildStateChange);

            EventDelegate.Add(this.GetPart<UIButton>(Parts.RankLimitDown).onClick, RankLimitDown);
            EventDelegate.Add(this.GetPart<UIButton>(Parts.RankLimitUp).onClick, RankLimitUp);

            EventDelegate.Add(this.GetPart<UIButton>(Parts.LadderLimitDown).onClick, LadderLimitDown);
            EventDelegate.Add(this.GetPart<UIButton>(Parts.LadderLimitUp).onClick, LadderLimitUp);

            EventDelegate.Add(this.GetPart<UIButton>(Parts.BreakupButton).onClick, OnDeletePopup);

            // 길드 정보 설정 저장 버튼
            EventDelegate.Add(this.GetPart<UIButton>(Parts.SaveGuildSetting).onClick, SaveGuildSetting);

            // Finds the array position of the stored limit; if the stored value is not in the
            // list, the index keeps its current value, which is 0 for a new instance.
            for (int i = 0; i < _rankLimitList.Length; ++i)
            {
                if (_guildData.rankLimit == _rankLimitList[i])
                {
                    _currentRankState = i;
                    break;
                }
            }

            for( int i = 0; i < _ladderLimitList.Length; ++i )
            {
               if(_guildData.ladderLimit == _ladderLimitList[i])
                {
                    _currentLadderState = i;
                    break;
                }
            }

            // 20 / 8 is 2 in integer division, so this gives 3 pages, and the third page shows
            // emblems 17 to 20.
            _emblemPageCount = _maxEmblemCount / _emblemCountOfPage + 1;

            Refresh();

            // FirstGuildEmblemSetting runs 0.3 seconds later and shows the selection marker, which
            // Refresh leaves hidden.
            Invoke("FirstGuildEmblemSetting", 0.3f);
        }

        void PrevEmblemPage()
        {
            // Wraps around: from page 0 the previous button goes to the last page, page 2.
            int page = _currentEmblemPage - 1;
            if (page < 0)
                page = _emblemPageCount - 1;
            SetEmblemPage(page);
        }

        void NextEmblemPage()
        {
            // From the last page the next button returns to page 0.
            int page = _currentEmblemPage + 1;
            if (page >= _emblemPageCount)
                page = 0;
            SetEmblemPage(page);
        }

        // 길드 정보 에임블럼 슬롯 셋팅
        public void SetEmblemPage(int page)
        {
            _currentEmblemPage = page;
            // The page that holds the current emblem; the marker is shown only while that page is
            // visible. Example: guild_mark 11 gives page (11 - 1) / 8 = 1 and slot (11 - 1) % 8 +
            // 1 = 3.
            int instPage = (_settingData.guild_mark - 1) / _emblemCountOfPage;
            if (instPage == _currentEmblemPage)
            {
                _emblemSelector.gameObject.SetActive(true);
                int dicOrder = (_settingData.guild_mark - 1) % _emblemCountOfPage + 1;
                _emblemSelector.transform.localPosition = _emblemList[dicOrder].transform.position;
            }
            else
            {
                _emblemSelector.gameObject.SetActive(false);
            }

            for (int i = 0; i < _emblemCountOfPage; ++i)
            {
                var button = _emblemList[i + 1];
                // Slot i + 1 on page p shows emblem i + p * 8 + 1; on page 2, slots 5 to 8 would
                // show 21 to 24, which is above 20, so those slots are hidden.
                int index = i + _currentEmblemPage * _emblemCountOfPage + 1;
                if (index > _maxEmblemCount)
                {
                    button.gameObject.SetActive(false);
                }
                else
                {
                    button.gameObject.SetActive(true);
                    // The emblem number is padded to two digits in the sprite name, so emblem 5
                    // uses icon_guildicon_05.
                    button.normalSprite = string.Format("icon_guildicon_{0:D2}", index);
                }
            }
        }

        // 길드 정보 수정 - 선택된 에임블럼으로 설정
        public void RefreshSelectGuildEmblem(int dicOrder)
        {
            // Rebuilds the emblem number from the slot and the visible page; for example, slot 3
            // on page 1 gives 11.
            int index = dicOrder + _currentEmblemPage * _emblemCountOfPage;
            _settingData.guild_mark = index;

            // Unlike SelectGuildEmblem, this hides the marker; Refresh calls it, and
            // FirstGuildEmblemSetting shows the marker afterwards.
            _emblemSelector.gameObject.SetActive(false);
            _guildEmblem.spriteName = _emblemList[dicOrder].normalSprite;
        }

        void FirstGuildEmblemSetting()
        {
            // Cancels every other pending call of itself, so when OnInitialize, OpenPopup and
            // OnEnable have each scheduled one, only the first of them runs.
            CancelInvoke("FirstGuildEmblemSetting");
            int _selectedEmblemOrder;
            int emblemOrder = (_settingData.guild_mark - 1) % _emblemCountOfPage + 1;
            SetEmblemPage((_settingData.guild_mark - 1) / _emblemCountOfPage);
            // guild_mark briefly holds only the slot number, and SelectGuildEmblem turns it back
            // into the emblem number using the page set just above. Example: mark 11 gives page 1
            // and slot 3, and SelectGuildEmblem stores 3 + 1 * 8 = 11 again.
            _settingData.guild_mark = emblemOrder;
            _selectedEmblemOrder = emblemOrder;
            this.SelectGuildEmblem(_selectedEmblemOrder);
            _emblemSelector.gameObject.SetActive(true);

            _emblemSelector.transform.localPosition = _emblemList[_selectedEmblemOrder].transform.position;
        }

        public void SelectGuildEmblem(int dicOrder)
        {
            // The emblem number comes from the clicked slot and the visible page, so choosing slot
            // 2 on page 2 stores 18.
            int index = dicOrder + _currentEmblemPage * _emblemCountOfPage;
            _settingData.guild_mark = index;

            _emblemSelector.gameObject.SetActive(true);
            _emblemSelector.transform.localPosition = _emblemList[dicOrder].transform.position;
            _guildEmblem.spriteName = _emblemList[dicOrder].normalSprite;
        }

        //----------팝업 오픈----------
        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);

            // Refresh reloads _settingData from the stored guild data, so unsaved edits are
            // dropped each time the popup opens.
            Refresh();

            Invoke("FirstGuildEmblemSetting", 0.3f);
        }

        void OnEnable()
        {
            // Unity calls this whenever the object becomes active, so the refresh and the delayed
            // emblem setup may be scheduled more than once; the CancelInvoke in
            // FirstGuildEmblemSetting keeps it to one run.
            Refresh();

            Invoke("FirstGuildEmblemSetting", 0.3f);
        }

        public void Refresh()
        {
            // Reloads the stored guild data each time, so the label follows any name stored since
            // the last refresh.
            _guildData = GSingleton<StorageUser>.instance.guildData;
            _guildName.text = _guildData.name;

            _settingData.auto_joining = _guildData.isPublic;
            _settingData.rank_condition = _guildData.rankLimit;
            _settingData.ladder_score_condition = _guildData.ladderLimit;
            _settingData.guild_mark = _guildData.emblem;


            if (_settingData.auto_joining == true)
            {
                _guildState.text = Localization.Get("PUBLIC");
            }
            else
            {
                _guildState.text = Localization.Get("PRIVATE");
            }

            // 길드 마크 설정
            int _selectedEmblemOrder;
            // SetEmblemPage has to run while guild_mark still holds the full emblem number;
            // RefreshSelectGuildEmblem then restores that number from the slot and the page just
            // set.
            int emblemOrder = (_settingData.guild_mark - 1) % _emblemCountOfPage + 1;
            SetEmblemPage((_settingData.guild_mark - 1) / _emblemCountOfPage);

            _settingData.guild_mark = emblemOrder;
            _selectedEmblemOrder = emblemOrder;
            this.RefreshSelectGuildEmblem(_selectedEmblemOrder);

            // 랭크 제한.
            UILabel rankLimit = this.GetPart<UILabel>(Parts.RankLimitLabel);
            // The labels show the stored limits, the same values just copied into _settingData.
            int limit = _guildData.rankLimit;
            rankLimit.text = limit.ToString();

            //사다리 제한
            UILabel ladderLimit = this.GetPart<UILabel>(Parts.LadderLimitLabel);
            ladderLimit.text = _guildData.ladderLimit.ToString(); 
        }

        void SetGuildStateChange()
        {
            // Both the left and right arrows call this, so either one flips between open joining,
            // labelled PUBLIC, and closed joining.
            if (_settingData.auto_joining)
            {
                _settingData.auto_joining = false;
                _guildState.text = Localization.Get("PRIVATE");
            }
            else
            {
                _settingData.auto_joining = true;
                _guildState.text = Localization.Get("PUBLIC");
            }
        }

        void OnDeletePopup()
        {
            // A guild with more than one member gets a failure notice instead; otherwise the
            // confirmation popup sends the delete request only when the user confirms.
            if (GSingleton<StorageUser>.instance.guildData.memberCount > 1)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_GuildBreakupFail", "Cont_GuildBreakupFail");
            }
            else
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_GuildBreakup", "Cont_GuildBreakup", true);
                GlobalSystemPopup.SetConfirmationFunc(SendDeleteGuildPacket);
            }
        }

        void SendDeleteGuildPacket()
        {
            Request req = new Request();
            req.serial = 1;

            SendGameServer(C2S_Command.DELETE_GUILD, req, ResponseDeleteGuild);
        }

        void OpenChangePopup()
        {
            // 길드 이름 변경 비용 얻기
            int costGem = TableInitCost.GetGuildNameChangeGem(1);
            // This price is shown in the input popup; the balance check in ChangeGuildName uses
            // the shop price of _changeGuildNameShopItemNo.
            int shopItemNo = TableShop.GetBuyCostAmount(costGem);

            // 팝업 열기
            InputPopup popup = PopupBase.GetPopup(PopupUINo.InputSmallPopup) as InputPopup;
            popup.OpenPopup();
            popup.SetPopupLabel("Title_GuildNameChange", "Input_GuildNameChange", "Cont_GuildNameChange");

            popup.SetCostValue(shopItemNo, ItemType.Gem);
            // ChangeGuildName runs on confirm and reads the typed text through
            // InputPopup.GetValue.
            popup.SetConfirmationFunc(ChangeGuildName);

        }

        void ChangeGuildName()
        {
            // 길드 이름 변경요청
            string inputName = InputPopup.GetValue();
            // Whitespace is trimmed before validation, and a name that is empty after trimming
            // returns without any notice.
            inputName = inputName.Trim();
            if (string.IsNullOrEmpty(inputName))
                return;

            // Checks run in order: allowed characters, then byte length for the guild name input
            // type, then forbidden words; the first failure shows its notice and stops.
            if (Text.IsRegexMatch(inputName) == false)
            {
                InstancePopup.OpenAndSetPopup("Cont_UnableTextInput");
                return;
            }

            if(Util.Text.IsStringCheckToByte(ChatType.GuildNameInput, inputName) == false)
            {
                InstancePopup.OpenAndSetPopup("Cont_OverText");
                return;
            }

            if (Text.IsContainForbiddenWords(InputPopup.GetValue()) == false)
            {
                InstancePopup.OpenAndSetPopup("Cont_ForbiddenWord");
                return;
            }
            
            // 현재 보유한 젬이 충분하지 않을 때 OPEN (젬 충전 팝업)
            int costGem = TableShop.GetBuyCostAmount(_changeGuildNameShopItemNo);

            // With too few gems, a caution popup offers the charge shop instead of buying.
            if (GSingleton<StorageUser>.instance.gem < costGem)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGem", true);
                GlobalSystemPopup.SetConfirmationFunc(OpenChargeShop);
            }
            else
            {
                // The name is kept in a field because the purchase callback receives only the
                // server response.
                _changedGuildName = inputName;
                GSingleton<PurchaseManager>.instance.ChangeGuildName(_changeGuildNameShopItemNo, _changedGuildName, ResponseBuyShopItem);
            }
        }

        void OpenChargeShop()
        {
            // This popup closes before the shop opens on its charge category.
            this.ClosePopup();
            ShopPopup popup = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
            popup.OpenPopup(ShopCategory.Charge);
        }

        void RankLimitUp()
        {
            // Clamped to the last index, so once the limit is 100 further presses keep it at 100.
            _currentRankState += 1;
            if (_currentRankState >= _rankLimitList.Length)
                _currentRankState = _rankLimitList.Length - 1;

            _settingData.rank_condition = _rankLimitList[_currentRankState];
            this.GetPart<UILabel>(Parts.RankLimitLabel).text = _settingData.rank_condition.ToString();
        }

        void RankLimitDown()
        {
            // Clamped at index 0, so the lowest limit is 1.
            _currentRankState -= 1;
            if (_currentRankState <= 0)
                _currentRankState = 0;
            _settingData.rank_condition = _rankLimitList[_currentRankState];
            this.GetPart<UILabel>(Parts.RankLimitLabel).text = _settingData.rank_condition.ToString();
        }

        void LadderLimitUp()
        {
            // Clamped to the last index, so the limit stops at 2000.
            _currentLadderState++;
            if (_currentLadderState >= _ladderLimitList.Length)
                _currentLadderState = _ladderLimitList.Length - 1;

            _settingData.ladder_score_condition = _ladderLimitList[_currentLadderState];
            this.GetPart<UILabel>(Parts.LadderLimitLabel).text = _settingData.ladder_score_condition.ToString();
        }

        // 사다리 조건 - 마이너스 버튼 클릭
        void LadderLimitDown()
        {
            // Clamped at index 0, so the lowest limit is 0.
            _currentLadderState -= 1;
            if (_currentLadderState <= 0)
                _currentLadderState = 0;
            _settingData.ladder_score_condition = _ladderLimitList[_currentLadderState];
            this.GetPart<UILabel>(Parts.LadderLimitLabel).text = _settingData.ladder_score_condition.ToString();
        }

        // 길드 정보 변경사항 저장
        void SaveGuildSetting()
        {
            Debug.LogWarning(" _settingData.auto_joining : " + _settingData.auto_joining);
            Request req = new Request();
            // The whole working copy is sent, including values left unchanged, which Refresh
            // copied from the stored data.
            req.changed_guild_setting = _settingData;

            SendGameServer(C2S_Command.CHANGE_GUILD_SETTING, req, ResponseChangeGuildSetting);
        }

        void ResponseBuyShopItem(Response msg)
        {
            // Purchase responses for any other shop item are ignored, so this callback acts only
            // on the rename.
            if (PurchaseManager.lastPurchaseItemNo != _changeGuildNameShopItemNo)
                return;

            _guildData.name = _changedGuildName;
            _guildName.text = _changedGuildName;

            ContentsViewBase.GetView(ViewNo.GuildMain).OpenView();

            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_GuildNameChangeDone", "Cont_GuildNameChangeDone");

            // Cash 갱신
            GSingleton<StorageUser>.instance.gem = msg.server_gem;
            // Only the gem entry of the top bar is refreshed, after the gem count is replaced with
            // the server's value.
            ContentsViewBase._topUserInfo.RefreshSingleData(ItemType.Gem);
        }

        void ResponseChangeGuildSetting(Response msg)
        {
            // The stored guild data changes only after the server accepts the settings; guild_mark
            // here is the full emblem number, not a slot.
            _guildData.isPublic = _settingData.auto_joining;
            _guildData.rankLimit = _settingData.rank_condition;
            _guildData.ladderLimit = _settingData.ladder_score_condition;
            _guildData.emblem = _settingData.guild_mark;

            this.ClosePopup();

            ContentsViewBase.GetView(ViewNo.GuildMain).OpenView();
            
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_GuildSetupDone", "Cont_GuildSetupDone");
        }

        void ResponseDeleteGuild(Response msg)
        {
            // Clearing the guild, its logs and chat before reopening GuildMain lets that view render the
            // no-guild state.
            GSingleton<StorageUser>.instance.SetGuildData(null);

            GSingleton<StorageUser>.instance.guildActivityLogList.Clear();
            GSingleton<StorageUser>.instance.guildRaidLogList.Clear();
            GSingleton<StorageUser>.instance.guildGoldLogList.Clear();
            GSingleton<StorageUser>.instance.guildExpLogList.Clear();
            GSingleton<StorageUser>.instance.guildChatList.Clear();
            ChatData.RemoveFile();

            // The stored guild data and lists are cleared before GuildMain reopens.
            this.ClosePopup();

            ContentsViewBase.GetView(ViewNo.GuildMain).OpenView();
        }
    }
}

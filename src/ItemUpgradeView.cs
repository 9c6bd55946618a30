/*
 * Drives the item level-up screen: one target item is shown in before and after columns, and an
 * inventory of the same item type lets the user pick material items to consume. OpenViewByItemData
 * is the entry point; it stores the target, lets OpenView attach the matching inventory and routes
 * portrait taps to SelectFeeder. Each selection change reruns UpdateUpgradeInfo, which totals
 * experience with CalculateGainExp, forecasts the level and prices the upgrade with TotalLevelUp.
 * The done button leads through OpenUpgradePopup and DecideUpgrade to a server request, and
 * ResponseUpgradeItem applies the reply and removes the materials.
 */
using System.Collections.Generic;

namespace Creatures
{
    public class ItemUpgradeView : ContentsViewBase
    {
        /// <summary>
        /// Indexes into the child lists that UI.GetUIChildList returns for the simple-info part,
        /// one list per component type; BeforeOptionTypeIcon and AfterOptionTypeIcon each index
        /// both the UISprite list and the UIButton list.
        /// </summary>
        private enum InfoParts
        {
            PortraitPos = 1,

            ChangePortraitPos = 2,

            BeforeLevelValueLabel = 10,

            BeforeBasicStatTypeLabel = 11,

            BeforeBasicStatValueLabel = 12,

            BeforeOptionTypeIcon = 13,

            BeforeOptionValueLabel = 14,

            AfterLavelValueLabel = 20,

            AfterBasicStatTypeLabel = 21,

            AfterBasicValuelabel = 22,

            AfterOptionTypeIcon = 23,

            AfterOptionValueLabel = 24
        }

        private enum Parts
        {
            InventoryPos = 1,
            SimpleInfoPosition = 2,
            ExpCurGage = 3,
            ExpPreGage = 4,
            ExpLabel = 5,

            ExpectExp = 11,
            NeedGold = 12,
            ItemCount = 13,
            DoneButton = 14,

            NoData = 99
        }

        /// <summary>
        /// The upgrade target; OpenView reads its type, so it must be set before OpenView runs.
        /// </summary>
        private ItemData _itemData;
        private ItemPortrait _portrait;
        private ItemPortrait _afterPortrait;

        private UILabel _beforeLevelValueLabel;
        private UILocalize _beforeBasicStatTypeLabel;
        private UILabel _beforeBasicStatValueLabel;
        private UISprite _beforeOptionTypeIcon;
        private UIButton _beforeOptionTypeBtn;
        private UILabel _beforeOptionGradeLabel;
        private UILabel _beforeOptionValueLabel;

        private UILabel _afterLevelValueLabel;
        private UILocalize _afterBasicStatTypeLabel;
        private UILabel _afterBasicValuelabel;
        private UISprite _afterOptionTypeIcon;
        private UIButton _afterOptionTypeBtn;
        private UILabel _afterOptionGradeLabel;
        private UILabel _afterOptionValueLabel;

        /// <summary>
        /// Gold price computed by the last UpdateUpgradeInfo, starting at -1; OpenUpgradePopup and
        /// RefreshNeedGoldColor compare it with the user's gold.
        /// </summary>
        private int _needCost = -1;

        private ItemInventory _inventory;
        private UISlider _expCurGage;
        private UISlider _expPreGage;
        private UILabel _expLabel;

        private UILabel _needGold;
        private UILabel _expectExp;
        private UILabel _itemCount;
        private UIButton _confirmUpgrade;

        private UnityEngine.GameObject _noDataGObject;

        /// <summary>
        /// Cap on how many materials can be selected, read once in OnInitialize.
        /// </summary>
        private int _maxFeedingCount;

        /// <summary>
        /// When true, CalculateGainExp multiplies every material's experience by 1.1; both OpenView
        /// and OpenViewByItemData set it to false.
        /// </summary>
        private bool _isRequestView = false;

        /// <summary>
        /// Level predicted by the most recent UpdateUpgradeInfo call.
        /// </summary>
        private int _forecastLevel;

        public ItemUpgradeView()
        {
        }

        public override void OnInitialize()
        {
            #region 아이템 포트레이트 포지션 초기화
                UnityEngine.Transform simpleInformationTransform = GetPart<UnityEngine.Transform>(Parts.SimpleInfoPosition);
                UnityEngine.Transform portraitOriginParent = UI.GetUIChildList<UnityEngine.Transform>(simpleInformationTransform.gameObject)[(int) InfoParts.PortraitPos];
                // Both portraits come from the same prefab under different anchors and stay hidden
                // until SetLevelUpInfo has an item to show.
                _portrait = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", portraitOriginParent).GetComponent<ItemPortrait>();
                _portrait.gameObject.SetActive(false);

                UnityEngine.Transform portraitChangedParent = UI.GetUIChildList<UnityEngine.Transform>(simpleInformationTransform.gameObject)[(int) InfoParts.ChangePortraitPos];

                this._beforeLevelValueLabel     = UI.GetUIChildList<UILabel>(simpleInformationTransform.gameObject)[(int)InfoParts.BeforeLevelValueLabel];
                this._beforeBasicStatTypeLabel  = UI.GetUIChildList<UILocalize>(simpleInformationTransform.gameObject)[(int) InfoParts.BeforeBasicStatTypeLabel];
                this._beforeBasicStatValueLabel = UI.GetUIChildList<UILabel>(simpleInformationTransform.gameObject)[(int) InfoParts.BeforeBasicStatValueLabel];

                this._beforeOptionTypeIcon      = UI.GetUIChildList<UISprite>(simpleInformationTransform.gameObject)[(int) InfoParts.BeforeOptionTypeIcon];
                this._beforeOptionTypeBtn       = UI.GetUIChildList<UIButton>(simpleInformationTransform.gameObject)[(int) InfoParts.BeforeOptionTypeIcon];
                // The option grade label is the first UILabel under the option icon, not a
                // separate InfoParts entry.
                this._beforeOptionGradeLabel    = UI.GetUIChildList<UILabel>(_beforeOptionTypeIcon.gameObject)[0];
                this._beforeOptionValueLabel    = UI.GetUIChildList<UILabel>(simpleInformationTransform.gameObject)[(int) InfoParts.BeforeOptionValueLabel];

                this._afterPortrait             = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", portraitChangedParent).GetComponent<ItemPortrait>();
                this._afterPortrait.gameObject.SetActive(false);

                this._afterLevelValueLabel      = UI.GetUIChildList<UILabel>(simpleInformationTransform.gameObject)[(int)InfoParts.AfterLavelValueLabel];
                this._afterBasicStatTypeLabel   = UI.GetUIChildList<UILocalize>(simpleInformationTransform.gameObject)[(int)InfoParts.AfterBasicStatTypeLabel];
                this._afterBasicValuelabel      = UI.GetUIChildList<UILabel>(simpleInformationTransform.gameObject)[(int) InfoParts.AfterBasicValuelabel];

                this._afterOptionTypeIcon       = UI.GetUIChildList<UISprite>(simpleInformationTransform.gameObject)[(int) InfoParts.AfterOptionTypeIcon];
                this._afterOptionTypeBtn        = UI.GetUIChildList<UIButton>(simpleInformationTransform.gameObject)[(int) InfoParts.AfterOptionTypeIcon];
                this._afterOptionGradeLabel     = UI.GetUIChildList<UILabel>(_afterOptionTypeIcon.gameObject)[0];
                this._afterOptionValueLabel     = UI.GetUIChildList<UILabel>(simpleInformationTransform.gameObject)[(int) InfoParts.AfterOptionValueLabel];
            #endregion

            this._expCurGage    = GetPart<UISlider>(Parts.ExpCurGage);
            this._expPreGage    = GetPart<UISlider>(Parts.ExpPreGage);
            this._expLabel      = GetPart<UILabel>(Parts.ExpLabel);

            this._needGold      = GetPart<UILabel>(Parts.NeedGold);
            this._expectExp     = GetPart<UILabel>(Parts.ExpectExp);
            this._itemCount     = GetPart<UILabel>(Parts.ItemCount);
            this._confirmUpgrade = GetPart<UIButton>(Parts.DoneButton);
            #pragma warning disable 618
            // The done button starts the confirmation flow in OpenUpgradePopup.
            EventDelegate.Add(this._confirmUpgrade.onClick, OpenUpgradePopup);
            #pragma warning restore 618

            // The table is queried with argument 1; the result caps selectedIds in SelectFeeder.
            this._maxFeedingCount = TableInitData.GetUpgradeItemMaxCount(1);

            this._noDataGObject = GetPart<UnityEngine.GameObject>(Parts.NoData);
            this._noDataGObject.SetActive(false);
        }

        /// <summary>
        /// Stores data as the target and fills both columns from it; a null item leaves everything
        /// unchanged. The after column first receives the current level and stat, and
        /// UpdateUpgradeInfo later overwrites them with the forecast.
        /// </summary>
        private void SetLevelUpInfo(ItemData data)
        {
            if (data == null)
            {
                return;
            }

            this._itemData = data;

            this._portrait.SetItemPortrait(this._itemData);
            this._portrait.gameObject.SetActive(true);

            int maxLevel = TableCreatureItem.GetItemMaxLevel(this._itemData.tableIndex);
            // Levels are shown as "level/max", for example level 3 of 20 reads "3/20".
            this._beforeLevelValueLabel.text = Util.Text.StringFormat(_itemData.level.ToString(), "/", maxLevel.ToString());
            this._beforeBasicStatTypeLabel.value = Util.GameContents.GetItemAbilityTypeName(TableCreatureItem.GetOptionType(_itemData.tableIndex));
            this._beforeBasicStatValueLabel.text = Util.GameContents.GetCreatureItemValue(_itemData.tableIndex, _itemData.level).ToString();
            
            // An optionIndex above zero shows the option's icon, grade and name with a tooltip
            // button; zero or less shows the placeholder sprite and the localized no-option text,
            // with the button and grade label switched off.
            if (this._itemData.optionIndex > 0)
            {
                this._beforeOptionTypeIcon.enabled = true;
                this._beforeOptionTypeBtn.enabled = true;
                this._beforeOptionGradeLabel.enabled = true;
                this._beforeOptionValueLabel.enabled = true;

                this._beforeOptionTypeIcon.spriteName = TableCreatureItemAbility.GetDurationIconName(this._itemData.optionIndex);
                this._beforeOptionTypeBtn.normalSprite = TableCreatureItemAbility.GetDurationIconName(this._itemData.optionIndex);

                // Clearing first keeps repeated calls from stacking tooltip delegates on the same
                // button.
                this._beforeOptionTypeBtn.onClick.Clear();
                EventDelegate del = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");

                string tooltip = Util.GameContents.GetCreatureItemOptionDescription(_itemData.optionIndex);
                tooltip = Util.Text.StringFormat(TableCreatureItemAbility.GetName(_itemData.optionIndex),
                        " : ",
                        tooltip);

                // The tooltip text, the option name then " : " then its description, fills the
                // first parameter of the TooltipOpen delegate.
                del.parameters[0].value = tooltip;

                #pragma warning disable 618
                EventDelegate.Add(this._beforeOptionTypeBtn.onClick, del);
                #pragma warning restore 618

                this._beforeOptionGradeLabel.text = TableCreatureItemAbility.GetAbilityGradeType(this._itemData.optionIndex).ToString();
                this._beforeOptionValueLabel.text = TableCreatureItemAbility.GetName(this._itemData.optionIndex);
            }
            else
            {
                this._beforeOptionTypeIcon.enabled = true;
                this._beforeOptionTypeBtn.enabled = false;
                this._beforeOptionGradeLabel.enabled = false;
                this._beforeOptionValueLabel.enabled = true;

                this._beforeOptionTypeIcon.spriteName = "ui_icon_ability_00";                
                this._beforeOptionValueLabel.text = Localization.Get("NotExsistItemOption");
            }


            this._afterLevelValueLabel.text = Util.Text.StringFormat(_itemData.level.ToString(), "/", maxLevel.ToString());
            this._afterBasicStatTypeLabel.value = Util.GameContents.GetItemAbilityTypeName(TableCreatureItem.GetOptionType(_itemData.tableIndex));
            this._afterBasicValuelabel.text = Util.GameContents.GetCreatureItemValue(_itemData.tableIndex, _itemData.level).ToString();
            
            // Same option handling as the before column, applied to the after widgets.
            if(this._itemData.optionIndex > 0)
            {
                this._afterOptionTypeIcon.enabled = true;
                this._afterOptionTypeBtn.enabled = true;
                this._afterOptionGradeLabel.enabled = true;
                this._afterOptionValueLabel.enabled = true;

                this._afterOptionTypeIcon.spriteName = TableCreatureItemAbility.GetDurationIconName(this._itemData.optionIndex);
                this._afterOptionTypeBtn.normalSprite = TableCreatureItemAbility.GetDurationIconName(this._itemData.optionIndex);

                this._afterOptionTypeBtn.onClick.Clear();
                EventDelegate del = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");

                string tooltip = Util.GameContents.GetCreatureItemOptionDescription(_itemData.optionIndex);
                tooltip = Util.Text.StringFormat(TableCreatureItemAbility.GetName(_itemData.optionIndex),
                        " : ",
                        tooltip);

                del.parameters[0].value = tooltip;

                #pragma warning disable 618
                EventDelegate.Add(this._afterOptionTypeBtn.onClick, del);
                #pragma warning restore 618

                this._afterOptionGradeLabel.text = TableCreatureItemAbility.GetAbilityGradeType(this._itemData.optionIndex).ToString();
                this._afterOptionValueLabel.text = TableCreatureItemAbility.GetName(this._itemData.optionIndex);
            }
            else
            {
                this._afterOptionTypeIcon.enabled = true;
                this._afterOptionTypeBtn.enabled = false;
                this._afterOptionGradeLabel.enabled = false;
                this._afterOptionValueLabel.enabled = true;

                this._afterOptionTypeIcon.spriteName = "ui_icon_ability_00";
                this._afterOptionValueLabel.text = Localization.Get("NotExsistItemOption");
            }
            

            this._afterPortrait.SetItemPortrait(this._itemData);
            this._afterPortrait.gameObject.SetActive(true);
        }

        /// <summary>
        /// Entry point for upgrading one item; a null item does nothing. _itemData is assigned
        /// before OpenView because OpenView picks the inventory from the item's type, and
        /// SetLevelUpInfo must follow OpenView so the portraits are filled after the view opens.
        /// </summary>
        public void OpenViewByItemData(ItemData data)
        {
            if (data == null)
            {
                return;
            }

            this._itemData = data;
            OpenView();
            SetLevelUpInfo(data);
            this._isRequestView = false;

            // The target's item id is passed with the Upgrade, Equipped and Lock hide kinds, and
            // the returned ids are hidden from the material list.
            var hideList = this._inventory.GetHideItemIds(data.itemId, InvenHideType.Upgrade, InvenHideType.Equipped, InvenHideType.Lock);
            this._inventory.SetInvenType(true, hideList.ToArray());
            this._inventory.RefreshAllDeckWithCheckState();
            this._inventory.ResetPosition();

            // With no material chosen yet, this sets the gauges, forecast, cost and count labels
            // for the bare target.
            this.UpdateUpgradeInfo();

            // Checked again here because the hide list can empty a list that OpenView still saw as
            // non-empty.
            if (this._inventory.invenIds.Count == 0)
            {
                this._noDataGObject.SetActive(true);
            }
            else
            {
                this._noDataGObject.SetActive(false);
            }
        }

        /// <summary>
        /// Requires _itemData to be set; a null target throws when its type is read. A type outside
        /// the four cases leaves _inventory as it was before.
        /// </summary>
        public override void OpenView()
        {
            base.OpenView();

            switch (_itemData.type)
            {
            case CreatureItemType.Weapon:
                // Each item type attaches its own inventory and sets the matching InventoryType,
                // the same pairs the single-type inventory views use.
                this._inventory = (ItemInventory)AddAttachUI(AttachUINo.ItemWeaponInventory, GetPart<UnityEngine.Transform>(Parts.InventoryPos));
                this._inventory.inventoryType = InventoryType.WeaponInv;
                break;
            case CreatureItemType.Protection:
                this._inventory = (ItemInventory)AddAttachUI(AttachUINo.ItemProtectionInventory, GetPart<UnityEngine.Transform>(Parts.InventoryPos));
                this._inventory.inventoryType = InventoryType.ProtectionInv;
                break;
            case CreatureItemType.Accessory:
                this._inventory = (ItemInventory)AddAttachUI(AttachUINo.ItemAccessoryInventory, GetPart<UnityEngine.Transform>(Parts.InventoryPos));
                this._inventory.inventoryType = InventoryType.AccessoryInv;
                break;
            case CreatureItemType.Rune:
                this._inventory = (ItemInventory)AddAttachUI(AttachUINo.ItemRuneInventory, GetPart<UnityEngine.Transform>(Parts.InventoryPos));
                this._inventory.inventoryType = InventoryType.RuneInv;
                break;
            }

            this._inventory.RefreshAllDeckWithCheckState();
            this._isRequestView = false;
            // From here portrait taps in this inventory call SelectFeeder.
            this._inventory.SetPortraitFunc(SelectFeeder);

            if (this._inventory.invenIds.Count == 0)
            {
                this._noDataGObject.SetActive(true);
            }
            else
            {
                this._noDataGObject.SetActive(false);
            }
        }

        public override void CloseView()
        {
            base.CloseView();
        }

        /// <summary>
        /// 재료 아이템 설정
        /// </summary>
        private void SelectFeeder()
        {
            // ItemPortrait.current is the portrait that was just tapped; with none there is
            // nothing to toggle.
            if (null == ItemPortrait.current)
            {
                return;
            }

            // Portraits whose state is PortraitState.Upgrade or later in the enum order cannot be
            // chosen as material.
            if (ItemPortrait.current.state >= PortraitState.Upgrade)
            {
                return;
            }

            // 이미 선택되어있던 경우 선택해제로직
            if (this._inventory.selectedIds.Contains(ItemPortrait.current.itemId))
            {
                this._inventory.selectedIds.Remove(ItemPortrait.current.itemId);
                ItemPortrait.current.SelectSlot(false);
            }
                // 선택되어있지 않았던 경우 선택로직
            else
            {
                // The cap only blocks additions: with a cap of 10 and 10 selected, an eleventh tap
                // is ignored, while tapping a selected portrait still removes it.
                if (this._inventory.selectedIds.Count >= this._maxFeedingCount)
                {
                    return;
                }

                this._inventory.selectedIds.Add(ItemPortrait.current.itemId);
                ItemPortrait.current.SelectSlot(true);
            }

            // Every accepted toggle reprices and re-forecasts the upgrade.
            this.UpdateUpgradeInfo();
        }

        /// <summary>
        /// Sums the level-up gold of each listed material by its own tableIndex, then applies at
        /// most one guild discount. Example: three materials at 1000 each give 3000; a 15 percent
        /// ratio removes FloorToInt(3000 * 0.15) = 450, leaving 2550. An empty list costs 0.
        /// </summary>
        private int TotalLevelUp(List<int> list)
        {
            int result = 0;
            for (int i = 0; i < list.Count; i++)
            {
                var item = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(list[i]);
                result += TableCreatureItem.GetItemLevelUpCostGold(item.tableIndex);
            }

            //친화도 적용하기
            if (0 < GSingleton<StorageUser>.instance.guildId)
            {
                int ableReductionRatio = 0;
                // The first ability, in dictionary order, that is a ConvenienceAbility whose
                // assist skill has the LevelupCostReduceRatio subtype sets the discount; break
                // stops any further match from stacking.
                foreach (var abilitiyIndex in GSingleton<StorageUser>.instance.guildData.guildAbilityList.Keys)
                {
                    if (TableGuildAbility.GetAbilityType(abilitiyIndex) == GuildAbilityType.ConvenienceAbility
                        && TableGuildAssistAbility.GetSkillSecondaryType(TableGuildAbility.GetGuildAbilityIndex(abilitiyIndex)) == SubAbilityType.LevelupCostReduceRatio)
                    {
                        ableReductionRatio = GSingleton<StorageUser>.instance.guildData.guildAbilityList[abilitiyIndex];
                        // The stored value for that ability is passed with its assist index to
                        // GetGuildAssistAbilityRatio, whose result is read as a percent; the
                        // discount is floored, so fractional gold stays in the price.
                        result -= UnityEngine.Mathf.FloorToInt(result * (Util.GameContents.GetGuildAssistAbilityRatio(TableGuildAbility.GetGuildAbilityIndex(abilitiyIndex), ableReductionRatio) * 0.01f));
                        break;
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Sums material experience as base * (1 + 0.1 * (level - 1)), times 1.1 in request mode,
        /// and truncates to int once at the end. Example: base 100 at level 5 gives 100 + 4 * 0.1 *
        /// 100 = 140; adding a level-1 item with base 100 makes 240. No selection gives 0.
        /// </summary>
        protected int CalculateGainExp()
        {
            float requestRatio = this._isRequestView ? 1.1f : 1.0f;

            var ids = this._inventory.selectedIds;
            float totalExp = 0f;

            for (int i = 0; i < ids.Count; i++)
            {
                int itemId = ids[i];
                // Each selected id must still resolve in the stored inventory, which is why
                // ResponseUpgradeItem calls this before removing the materials.
                ItemData item = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(itemId);
                float baseGetExp = TableCreatureItem.GetItemBasicExp(item.tableIndex);

                // current exp +10%
                float currentExp = baseGetExp + (item.level - 1) * 0.1f * baseGetExp;

                totalExp += currentExp * requestRatio;
            }

            return (int)totalExp;
        }

        /// <summary>
        /// Recomputes every preview widget from _itemData and the current selection and returns the
        /// experience gain; without a target it only shows "0/0" and returns 0.
        /// </summary>
        private int UpdateUpgradeInfo()
        {
            if (this._itemData == null)
            {
                this._expLabel.text = "0/0";
                return 0;
            }

            int gainExp = 0;
            int unitPower = 0;

            // 획득 경험치
            gainExp = CalculateGainExp();
            
            float levelExp = TableCreatureItem.GetExpFromExpTable(this._itemData.tableIndex, this._itemData.level);
            // 경험치 Ui
            float currentExp = this._itemData.curLevelExp;
            float expectExp = currentExp + gainExp;
            // A negative table value marks the maximum level: the label reads "Max" and both
            // gauges are full.
            if (levelExp < 0)
            {
                this._expLabel.text = "Max";
                this._expCurGage.value = 1;
                this._expPreGage.value = 1;
            }
            else
            {
                // The current gauge shows owned experience and the pre gauge the total after
                // feeding; 80 owned plus 240 gained against 300 gives 80/300, 320/300 and the
                // label "320/300".
                this._expCurGage.value = currentExp / levelExp;
                this._expPreGage.value = expectExp / levelExp;
                this._expLabel.text = string.Format("{0}/{1}", expectExp, levelExp);
            }

            // 강화 후 레벨
            int afterLevel = this._itemData.level;
            // PostCalculateUpgrade advances afterLevel in place from the current level, owned
            // experience and gain.
            this._itemData.PostCalculateUpgrade(ref afterLevel, this._itemData.curLevelExp, gainExp);


            int maxLevel = TableCreatureItem.GetItemMaxLevel(this._itemData.tableIndex);
            // A changed level tints the after level and stat red; an unchanged one sets them back
            // to white, so a tint from an earlier selection is cleared.
            if (afterLevel != this._itemData.level)
            {
                this._afterLevelValueLabel.color = UnityEngine.Color.red;
                this._afterBasicValuelabel.color = UnityEngine.Color.red;
            }
            else
            {
                this._afterLevelValueLabel.color = UnityEngine.Color.white;
                this._afterBasicValuelabel.color = UnityEngine.Color.white;
            }

            
            this._afterLevelValueLabel.text = Util.Text.StringFormat(afterLevel.ToString(), "/", maxLevel.ToString());
            this._afterBasicValuelabel.text = Util.GameContents.GetCreatureItemValue(_itemData.tableIndex, afterLevel).ToString();

            this._forecastLevel = afterLevel;

            // unitPower stays 0 in this method, so the displayed and returned gain equal
            // CalculateGainExp.
            gainExp += unitPower;

            // 필요골드
            _needCost = TotalLevelUp(_inventory.selectedIds);
            this._needGold.text = UI.AddThousandComma(_needCost);
            // The price turns red when it exceeds the user's current gold and white otherwise.
            if(_needCost > GSingleton<StorageUser>.instance.gold)
            {
                _needGold.color = UnityEngine.Color.red;
            }
            else
            {
                _needGold.color = UnityEngine.Color.white;
            }

            // 강행 개수
            _itemCount.text = string.Format("{0}/{1}", _inventory.selectedIds.Count, _maxFeedingCount);

            // 예상 경험치
            this._expectExp.text = gainExp.ToString();

            // The return value is the same gain shown in _expectExp.
            return gainExp;
        }

        /// <summary>
        /// Handler of the done button. With nothing selected it shows a caution popup; when the
        /// last computed _needCost exceeds current gold it offers the gold shop; otherwise it opens
        /// the multi-portrait confirmation whose confirm calls DecideUpgrade.
        /// </summary>
        public void OpenUpgradePopup()
        {
            if (0 >= this._inventory.selectedIds.Count)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotSelectMaterial", false);
                return;
            }

            //Gold가 충분하지 않다면 Gold 상점 연결
            if(_needCost > GSingleton<StorageUser>.instance.gold)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
                GlobalSystemPopup.SetConfirmationFunc(EnterChargeShop);

                return;
            }


            //다건 선택 팝업
            PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitLargePopup);
            popup.OpenPopup(true);
            popup.SetConfirmationFunc(DecideUpgrade);
            popup.SetPopupLabel("Title_LevelupFeedSelect", "Cont_LevelupFeedSelect");
            popup.SetCostValue(_needCost, ItemType.Gold);
            int index = 0;
            // Each selected material is placed in the popup at its position in selectedIds.
            for(int i=0; i<_inventory.selectedIds.Count; ++i)
            {
                popup.SetPortraitFromMyItem(_inventory.selectedIds[i], index);
                ++index;
            }
        }

        /// <summary>
        /// Checks every selected material's lock flag before sending, and a single locked one
        /// aborts the whole request with a popup. Otherwise the target id and a copy of the
        /// selected ids go to the server, with ResponseUpgradeItem handling the reply.
        /// </summary>
        public void DecideUpgrade()
        {
            for(int i=0; i<_inventory.selectedIds.Count; ++i)
            {
                if (GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(_inventory.selectedIds[i]).isLock)
                {
                    InstancePopup.OpenAndSetPopup("LockItem_Plural", true);
                    return;
                }
            }

            #region 게임 서버 요청
            var request = new creatures.Request();
            request.item_id = this._itemData.itemId;
            request.item_list = new List<int>();

            for (int i = 0; i < this._inventory.selectedIds.Count; ++i)
            {
                request.item_list.Add(_inventory.selectedIds[i]);
            }

            SendGameServer(creatures.C2S_Command.UPGRADE_ITEM, request, ResponseUpgradeItem, false);
            #endregion
        }

        /// <summary>
        /// Applies the server reply: the stored item found by the returned id gets the new level,
        /// experience, option and lock state, and the user's gold is replaced by the server value.
        /// </summary>
        private void ResponseUpgradeItem(creatures.Response msg)
        {
            //기존 데이터에 적용
            var itemData = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(msg.item.item_id);

            ItemLevelUpDirectionPopup directionPopup = (ItemLevelUpDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemLevelUpDirectionPopup);
            // Opened before the new values are copied and before the selection is cleared, because
            // CalculateGainExp reads selectedIds.
            directionPopup.OpenDirection(_itemData, msg.upgrade_type, this.CalculateGainExp());

            itemData.level          = msg.item.level;
            itemData.curLevelExp    = msg.item.exp;
            itemData.optionIndex    = msg.item.option_data_id;

            itemData.isLock = msg.item.item_lock;
            itemData.UpdateItemData();

            GSingleton<StorageUser>.instance.gold = msg.server_gold;

            //소모재료 삭제
            for (int i = 0; i < _inventory.selectedIds.Count; ++i)
            {
                // Each material is looked up before InvenItemDataAsRemove deletes the same id, so
                // the sorted-list removal receives its data.
                GSingleton<StorageUser>.instance.SortItemDataAsRemove(
                    GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(_inventory.selectedIds[i]));
                GSingleton<StorageUser>.instance.InvenItemDataAsRemove(_inventory.selectedIds[i]);
            }
            this._inventory.ResetPosition();
            this._inventory.RefreshAllDeckWithCheckState();
            // Cleared only after the removal loop that reads the selection.
            this._inventory.selectedIds.Clear();
            //현재 정렬 순서 다시 적용하여 재구성
            this._inventory.EquipSort();

            // Redrawing with the updated item and an empty selection resets the preview to zero
            // gain and zero cost.
            SetLevelUpInfo(itemData);
            UpdateUpgradeInfo();
            _topUserInfo.RefreshData(ItemType.Gold);
            _tabView.MenuIconRefresh();
        }

        /// <summary>
        /// Exposes the done button to code outside this view.
        /// </summary>
        public UIButton GetLevelUpButton()
        {
            return this._confirmUpgrade;
        }

        private void EnterChargeShop()
        {
            ShopPopup shopPopup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
            shopPopup.OpenPopup(ShopCategory.GoldShop);
            // After the gold shop closes, the price is recolored against the new gold without
            // recomputing the cost.
            shopPopup.SetCloseAfterFunc(RefreshNeedGoldColor);
        }

        private void RefreshNeedGoldColor()
        {
            // Same colour rule as in UpdateUpgradeInfo, using the stored _needCost.
            if(_needCost > GSingleton<StorageUser>.instance.gold)
            {
                _needGold.color = UnityEngine.Color.red;
            }
            else
            {
                _needGold.color = UnityEngine.Color.white;
            }
        }
    }
}

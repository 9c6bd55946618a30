/*
 * Builds and runs an item evolution screen. It shows the base item, a preview of the item it
 * evolves into, the creature and item materials the evolution needs, and the gold price, then
 * sends the evolution request to the game server. OnInitialize caches the widgets once.
 * SetEvolutionView, which OpenView also reruns, fills them from the tables and the user's storage,
 * picks one usable inventory copy per material slot and chooses which handler the evolution button
 * gets. The chosen material ids are kept in two list fields, which OnClickEvolutionButton rechecks
 * and sends and ResponseEvolutionItem applies to local storage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Creatures
{
    public class ItemEvolutionView : ContentsViewBase
    {
        /// <summary>
        /// Keys of the top-level parts fetched through GetPart. The values start at 1.
        /// </summary>
        public enum Parts
        {
            BaseItemInfo = 1,
            ResultItemInfo = 2,
            FeedItemPortraitPos = 3,
            FeedCountList = 4,
            EvolutionPriceLabel = 5,
            EvolutionButton = 6,
        }

        /// <summary>
        /// Keys into the child lists under the base-info part. Each value is passed straight to
        /// UI.GetUIChildList as the lookup key, so changing a value or the child layout changes
        /// which widget a field receives.
        /// </summary>
        public enum BaseInfoParts
        {
            PortaitPos = 1,
            ItemName = 2,
            ItemLevelValueLabel = 3,
            BaseStatTypeLabel = 4,
            BaseStatValueLabel = 5,
            OptionIcon = 6,
            OptionValueLabel = 7,
            JobValueLabel = 8,
        }

        /// <summary>
        /// Keys into the result-info part's child lists. Unlike the other two enums these start at
        /// 0, with Backgorund as 0.
        /// </summary>
        public enum ResultInfoParts
        {
            Backgorund,
            ItemName,
            ItemType,
            TypeIcon,
            RarityStarList,
            ItemIllust,
            ItemSimpleInfo
        }

        /// <summary>
        /// Widgets of the base-item panel. They are looked up once in OnInitialize and rewritten on
        /// every SetBaseInfo call.
        /// </summary>
        ItemPortrait _basePortrait;
        UILabel _baseItemNameLabel;
        UILabel _levelValueLabel;
        UILabel _baseStatTypelabel;
        UILabel _baseStatValueLabel;
        UISprite _optionTypeIcon;
        UIButton _optionTypeBtn;
        UILabel _optionGradeLabel;
        UILabel _optionValueLabel;
        UILabel _jobValueLabel;

        UILabel _resultItemNameLabel;
        UILabel _resultItemTypeLabel;
        UISprite _resultItemTypeIcon;
        Transform _resultRarityStar;
        UISprite _resultIllustImage;
        ItemPopupSimpleInfo _resultSimpleInfo;
        /// <summary>
        /// _baseItemData is the item being evolved, and OpenView reuses it. _resultItemData is a
        /// display-only preview built in SetEvolutionView. ResponseEvolutionItem sets both to null.
        /// </summary>
        ItemData _baseItemData;
        ItemData _resultItemData;

        /// <summary>
        /// Keyed by 1-based slot number, so slot i uses key i + 1. Each value is the parent object
        /// that the slot's material portrait prefab is created under.
        /// </summary>
        Dictionary<int, GameObject> _portraitDic = new Dictionary<int, GameObject>();
        /// <summary>
        /// Per-slot material portraits and eligible-copy counts. There are five slots, so materials
        /// past the fifth are never shown.
        /// </summary>
        SlotBase[] _feedPortrait = new SlotBase[5];
        int[] _currentFeedCount = new int[5];
        /// <summary>
        /// Material count labels, keyed by the same 1-based slot number as _portraitDic.
        /// </summary>
        Dictionary<int, UILabel> _feedCountLabel = new Dictionary<int, UILabel>();
        /// <summary>
        /// The seven background sprites of the result panel, filled in key order 0 to 6.
        /// SetResultInfo restyles them by grade.
        /// </summary>
        List<UISprite> _resultItemInfoBgList = new List<UISprite>();

        UILabel _evolutionPriceLabel;
        UIButton _evolutionButton;

        /// <summary>
        /// Kind of an evolution material. SetEvolutionView only builds CREATURE and ITEM entries.
        /// </summary>
        public enum EVO_FEED_TYPE
        {
            NONE,
            CREATURE,
            ITEM,
        }

        /// <summary>
        /// Pairs a material's table index with its kind. The list of these puts creatures first and
        /// then items, and that order fixes which slot shows which material.
        /// </summary>
        public struct ItemEvoData
        {
            public int _tableIndex;
            public EVO_FEED_TYPE _evofeedType;
        }
        /// <summary>
        /// Ids confirmed as materials by the last SetEvolutionView. They are filled only when the
        /// button was wired to OnClickEvolutionButton. They are sent in the request and then
        /// removed from storage when the response arrives.
        /// </summary>
        List<int> _lastConfirmCretureFeedIds = new List<int>();
        List<int> _lastConfirmFeedIds = new List<int>();

        ItemPopup _itemPopup;

        /// <summary>
        /// Caches every widget reference. SetEvolutionView, SetBaseInfo and SetResultInfo
        /// dereference these fields, so this must run before any of them.
        /// </summary>
        public override void OnInitialize()
        {
            _portraitDic = UI.GetUIChildList<GameObject>(GetPart<GameObject>(Parts.FeedItemPortraitPos));
            _feedCountLabel = UI.GetUIChildList<UILabel>(GetPart<GameObject>(Parts.FeedCountList));

            _evolutionPriceLabel = GetPart<UILabel>(Parts.EvolutionPriceLabel);
            _evolutionButton = GetPart<UIButton>(Parts.EvolutionButton);

            _itemPopup = PopupBase.GetPopup(PopupUINo.ItemPopup).GetComponent<ItemPopup>();

            #region BaseItemInfo

            Transform baseTrs = GetPart<Transform>(Parts.BaseItemInfo);
            Transform baseTrsChild = UI.GetUIChildList<Transform>(baseTrs.gameObject)[(int)BaseInfoParts.PortaitPos];

            // The base portrait prefab is created once here under the PortaitPos child. Later
            // calls only change its content.
            _basePortrait = ResourceLoader.CreatePrefab(@"UI/", "ItemPortrait.prefab", baseTrsChild).GetComponent<ItemPortrait>();
            _baseItemNameLabel = UI.GetUIChildList<UILabel>(baseTrs.gameObject)[(int)BaseInfoParts.ItemName];
            _levelValueLabel = UI.GetUIChildList<UILabel>(baseTrs.gameObject)[(int)BaseInfoParts.ItemLevelValueLabel];
            _baseStatTypelabel = UI.GetUIChildList<UILabel>(baseTrs.gameObject)[(int)BaseInfoParts.BaseStatTypeLabel];
            _baseStatValueLabel = UI.GetUIChildList<UILabel>(baseTrs.gameObject)[(int)BaseInfoParts.BaseStatValueLabel];
            _optionTypeIcon = UI.GetUIChildList<UISprite>(baseTrs.gameObject)[(int)BaseInfoParts.OptionIcon];
            // The button is looked up with the same OptionIcon key as the icon sprite.
            _optionTypeBtn = UI.GetUIChildList<UIButton>(baseTrs.gameObject)[(int)BaseInfoParts.OptionIcon];
            // The grade label is the child label under key 0 of the option icon.
            _optionGradeLabel = UI.GetUIChildList<UILabel>(_optionTypeIcon.gameObject)[0];
            _optionValueLabel = UI.GetUIChildList<UILabel>(baseTrs.gameObject)[(int)BaseInfoParts.OptionValueLabel];
            _jobValueLabel = UI.GetUIChildList<UILabel>(baseTrs.gameObject)[(int)BaseInfoParts.JobValueLabel];

            #endregion

            #region ResultItemInfo

            Transform resultTrs = GetPart<Transform>(Parts.ResultItemInfo);
            GameObject bgObject = UI.GetUIChildList<GameObject>(resultTrs.gameObject)[(int)ResultInfoParts.Backgorund];
            // Takes keys 0 to 6 of the background object's sprites, which matches the seven
            // indexes that SetResultInfo writes.
            for (int i = 0; i < 7; i++)
            {
                _resultItemInfoBgList.Add(UI.GetUIChildList<UISprite>(bgObject)[i]);
            }
            _resultItemNameLabel = UI.GetUIChildList<UILabel>(resultTrs.gameObject)[(int)ResultInfoParts.ItemName];
            _resultItemTypeLabel = UI.GetUIChildList<UILabel>(resultTrs.gameObject)[(int)ResultInfoParts.ItemType];
            _resultItemTypeIcon = UI.GetUIChildList<UISprite>(resultTrs.gameObject)[(int)ResultInfoParts.TypeIcon];
            _resultRarityStar = UI.GetUIChildList<Transform>(resultTrs.gameObject)[(int)ResultInfoParts.RarityStarList];
            _resultIllustImage = UI.GetUIChildList<UISprite>(resultTrs.gameObject)[(int)ResultInfoParts.ItemIllust];
            _resultSimpleInfo = UI.GetUIChildList<ItemPopupSimpleInfo>(resultTrs.gameObject)[(int)ResultInfoParts.ItemSimpleInfo];
            // Set once so that every later SetSimpleInfo call renders in evolution-result mode.
            _resultSimpleInfo.SetSimpleInfoType(ITEMPOPUP_SIMPLEINFO_TYPE.EVOLUTION_RESULT);

            #endregion
        }

        /// <summary>
        /// Button handler used when at least one material slot got no confirmed copy.
        /// </summary>
        void LackFeedCreatures()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughMaterial");
        }

        /// <summary>
        /// Button handler used when gold is below the price. Confirming the popup routes to the
        /// gold shop.
        /// </summary>
        void LackGoldPopup()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
            GlobalSystemPopup.SetConfirmationFunc(OpenGoldShopPopup);
        }

        /// <summary>
        /// When the shop closes, OpenView rebuilds this screen, so the gold check and the button
        /// handler are decided again against the new gold amount.
        /// </summary>
        void OpenGoldShopPopup()
        {
            ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
            popup.OpenPopup(ShopCategory.GoldShop, true);
            popup.SetCloseAfterFunc(OpenView);
        }
        /// <summary>
        /// Caution popup shown on the small system popup instead of the global one.
        /// </summary>
        public void OpenEvolutionError()
        {
            SystemPopup popup = (SystemPopup)PopupBase.GetPopup(PopupUINo.SystemSmallPopup);
            popup.OpenPopup(false);
            popup.SetPopup("Title_Caution", "Cont_CautionEvolution");
        }
        /// <summary>
        /// Caution popup for a duplicate evolution attempt.
        /// </summary>
        public void OpenDuplicationError()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_Caution", "Cont_DuplicationEvolution");
        }

        /// <summary>
        /// Fills the base panel from _baseItemData. The level label is current over max, for
        /// example level 25 of max 30 gives "25/30". The stat value comes from the table index and
        /// the current level.
        /// </summary>
        void SetBaseInfo()
        {
            _basePortrait.SetItemPortrait(_baseItemData);

            int itemLevel = _baseItemData.level;
            int itemMaxLevel = TableCreatureItem.GetItemMaxLevel(_baseItemData.tableIndex);

            _baseItemNameLabel.text = TableCreatureItem.GetName(_baseItemData.tableIndex);
            _levelValueLabel.text = itemLevel + "/" + itemMaxLevel;
            _baseStatTypelabel.text = Util.GameContents.GetItemAbilityTypeName(TableCreatureItem.GetOptionType(_baseItemData.tableIndex));
            _baseStatValueLabel.text = Util.GameContents.GetCreatureItemValue(_baseItemData.tableIndex, _baseItemData.level).ToString();

            // A positive option index shows the full option block. Zero or a negative index falls
            // to the placeholder branch.
            if (_baseItemData.optionIndex > 0)
            {
                _optionTypeIcon.enabled = true;
                _optionTypeBtn.enabled = true;
                _optionGradeLabel.enabled = true;
                _optionValueLabel.enabled = true;
                _jobValueLabel.enabled = true;

                _optionTypeBtn.normalSprite = TableCreatureItemAbility.GetDurationIconName(_baseItemData.optionIndex);

                // The tooltip delegate is bound by method name on the GlobalTooltip instance. Its
                // first parameter receives "option name : description".
                EventDelegate eventParam = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");
                string desc = Util.GameContents.GetCreatureItemOptionDescription(_baseItemData.optionIndex);
                desc = Util.Text.StringFormat(TableCreatureItemAbility.GetName(_baseItemData.optionIndex), " : ", desc);
                eventParam.parameters[0].value = desc;

                // Cleared before adding so that repeated SetBaseInfo calls do not stack several
                // tooltip handlers on one button.
                _optionTypeBtn.onClick.Clear();
                EventDelegate.Add(_optionTypeBtn.onClick, eventParam);

                _optionGradeLabel.text = TableCreatureItemAbility.GetAbilityGradeType(_baseItemData.optionIndex).ToString();
                _optionValueLabel.text = TableCreatureItemAbility.GetName(_baseItemData.optionIndex);
                _jobValueLabel.text = Localization.Get(TableCreatureItem.GetItemRestrictType(_baseItemData.tableIndex).ToString());

            }
            else
            {
                // Without an option, the icon stays visible with a fixed placeholder sprite. The
                // button is disabled, so no tooltip appears, and the value label shows the
                // localized no-option text.
                _optionTypeIcon.enabled = true;
                _optionTypeBtn.enabled = false;
                _optionGradeLabel.enabled = false;
                _optionValueLabel.enabled = true;
                _jobValueLabel.enabled = false;

                _optionTypeBtn.normalSprite = "ui_icon_ability_00";

                _optionValueLabel.text = Localization.Get("NotExsistItemOption");
            }
        }

        /// <summary>
        /// Styles the result panel from _resultItemData. Each background sprite name ends in the
        /// grade number padded to two digits, so grade 3 gives "img_contents_border_03".
        /// </summary>
        void SetResultInfo()
        {
            _resultItemInfoBgList[0].spriteName = string.Format("img_contents_border_{0:D2}", TableCreatureItem.GetItemGradeType(_resultItemData.tableIndex).ToInt());
            _resultItemInfoBgList[1].spriteName = string.Format("img_illust_bg_{0:D2}", TableCreatureItem.GetItemGradeType(_resultItemData.tableIndex).ToInt());
            _resultItemInfoBgList[2].spriteName = string.Format("img_creaturepopup_bg_{0:D2}", TableCreatureItem.GetItemGradeType(_resultItemData.tableIndex).ToInt());
            _resultItemInfoBgList[3].spriteName = string.Format("img_creaturepopup_{0:D2}", TableCreatureItem.GetItemGradeType(_resultItemData.tableIndex).ToInt());
            _resultItemInfoBgList[4].spriteName = string.Format("img_creaturepopup_{0:D2}", TableCreatureItem.GetItemGradeType(_resultItemData.tableIndex).ToInt());
            _resultItemInfoBgList[5].spriteName = string.Format("img_creaturepopup_pattern_{0:D2}", TableCreatureItem.GetItemGradeType(_resultItemData.tableIndex).ToInt());
            _resultItemInfoBgList[6].spriteName = string.Format("img_creaturepopup_pattern_{0:D2}", TableCreatureItem.GetItemGradeType(_resultItemData.tableIndex).ToInt());
            _resultItemNameLabel.text = TableCreatureItem.GetName(_resultItemData.tableIndex);
            _resultItemTypeLabel.text = Localization.Get(TableCreatureItem.GetItemType(_resultItemData.tableIndex).ToString());
            _resultItemTypeIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(_resultItemData.tableIndex);

            // Only the star child at index rarity - 1 is shown. For example, rarity 4 activates
            // child 3 and hides the rest, and a rarity of 0 or above the child count shows no
            // star.
            int rarity = TableCreatureItem.GetItemRarity(_resultItemData.tableIndex);
            for (int i = 0; i < _resultRarityStar.childCount; ++i)
            {
                if (rarity == i + 1)
                {
                    _resultRarityStar.GetChild(i).gameObject.SetActive(true);
                    var grade = TableCreatureItem.GetItemGradeType(_resultItemData.tableIndex);
                    Util.GameContents.GetOneStarImgName(grade, _resultRarityStar.GetChild(i));
                }
                else
                {
                    _resultRarityStar.GetChild(i).gameObject.SetActive(false);
                }
            }

            // The illustration can sit in any atlas, so the atlas and the sprite are switched
            // together.
            var atlasName = TableCreatureItem.GetItemIllustAtlasName(_resultItemData.tableIndex);
            var spriteName = TableCreatureItem.GetIllustName(_resultItemData.tableIndex);
            Util.ATLAS.ChangeAtlasWithSprite(_resultIllustImage, atlasName, spriteName);

            _resultSimpleInfo.SetSimpleInfo(_resultItemData);
        }

        /// <summary>
        /// Rebuilds from the stored base item. While that is null, either before any item was set
        /// or after a successful evolution, SetEvolutionView returns early and the widgets keep
        /// their old content.
        /// </summary>
        public override void OpenView()
        {
            base.OpenView();
            SetEvolutionView(_baseItemData);
        }

        /// <summary>
        /// Main refresh. It draws both panels, rebuilds every material slot, computes the
        /// discounted price and wires exactly one evolution button handler.
        /// </summary>
        public void SetEvolutionView(ItemData baseItemData)
        {
            if (baseItemData == null)
                return;

            _baseItemData = baseItemData;

            // The preview uses a new ItemData with id -1 that keeps the base item's option index.
            // Both panels are drawn before any material logic, so they appear even when materials
            // are missing.
            int resultTableIndex = TableCreatureItem.GetItemEvolution(baseItemData.tableIndex);
            _resultItemData = new ItemData(-1, resultTableIndex, 1, 0, baseItemData.optionIndex, false);

            SetBaseInfo();
            SetResultInfo();

            // 진화 재료 리스트
            List<ItemEvoData> feedItemList = new List<ItemEvoData>();
            // Creature materials are appended before item materials, so slot i always shows
            // feedItemList[i].
            List<int> evoCreatureList = TableCreatureItem.GetItemEvoCreatureList(baseItemData.tableIndex);
            for (int i = 0; i < evoCreatureList.Count; i++)
            {
                ItemEvoData data = new ItemEvoData();
                data._tableIndex = evoCreatureList[i];
                data._evofeedType = EVO_FEED_TYPE.CREATURE;

                feedItemList.Add(data);
            }
            List<int> evoMaterialList = new List<int>();
            evoMaterialList = TableCreatureItem.GetItemEvoMaterialList(baseItemData.tableIndex);
            for (int i = 0; i < evoMaterialList.Count; i++)
            {
                ItemEvoData data = new ItemEvoData();
                data._tableIndex = evoMaterialList[i];
                data._evofeedType = EVO_FEED_TYPE.ITEM;

                feedItemList.Add(data);
            }

            #region sort base item

            // The confirm dictionaries exist only for this call and are shared by every slot. A
            // copy confirmed for one slot is skipped by later slots of the same kind.
            Dictionary<int, ItemData> baseInvenItemList = new Dictionary<int, ItemData>();
            Dictionary<CreatureData, int> confirmCreatureFeeds = new Dictionary<CreatureData, int>();
            Dictionary<ItemData, int> confirmItemFeeds = new Dictionary<ItemData, int>();

            // Item materials are searched only in the storage dictionary matching the base item's
            // type. Any other type leaves the pool empty, so item slots find no candidates.
            switch (_baseItemData.type)
            {
                case CreatureItemType.Weapon:
                    baseInvenItemList = GSingleton<StorageUser>.instance.invenItemWeapon;
                    break;
                case CreatureItemType.Protection:
                    baseInvenItemList = GSingleton<StorageUser>.instance.invenItemProtection;
                    break;
                case CreatureItemType.Accessory:
                    baseInvenItemList = GSingleton<StorageUser>.instance.invenItemAccessory;
                    break;
                case CreatureItemType.Rune:
                    baseInvenItemList = GSingleton<StorageUser>.instance.invenItemRune;
                    break;
            }

            #endregion sort base item
            // 진화 재료 카운트 초기화
            foreach (var label in _feedCountLabel.Values)
            {
                // Clears every count label so that slots unused this time show nothing.
                label.text = string.Empty;
            }

            // 재료 포트레이트 풀 정리
            foreach (var portraitObject in _portraitDic.Values)
            {
                // Removes the portraits created by the previous call, because each call
                // instantiates a fresh prefab per slot.
                UI.RemoveAllChildObject(portraitObject);
            }

            // 진화 재료 수만큼 루프
            // 루프별로 포트레이트 지정.
            for (int i = 0; i < feedItemList.Count; i++)
            {
                // Materials past the fifth get no slot. They still count in feedItemList.Count,
                // which the evolution check compares against.
                if (i >= _feedPortrait.Length) break;

                // Slot i is parented under key i + 1.
                Transform pos = _portraitDic[i + 1].transform;

                if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.CREATURE)
                {
                    _feedPortrait[i] = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", pos).GetComponent<IconPortrait>();
                }
                else if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.ITEM)
                {
                    _feedPortrait[i] = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", pos).GetComponent<ItemPortrait>();
                }

                // Starts hidden with a reset slot. One of the branches below shows it again.
                _feedPortrait[i].ResetSlot();
                _feedPortrait[i].gameObject.SetActive(false);

                if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.CREATURE)
                {
                    ((IconPortrait)_feedPortrait[i]).EnablePortrait(true);
                }
                else if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.ITEM)
                {
                    ((ItemPortrait)_feedPortrait[i]).EnablePortrait(true);
                }

                // Clears any click handler and count left from the previous call before this slot
                // is evaluated.
                _feedPortrait[i].SetSlotCallFunc(null);
                _currentFeedCount[i] = 0;

                // Per-slot candidate set: unlocked copies at max level, deduplicated by id through
                // ContainsValue. Both collections are created fresh for each slot.
                Dictionary<DataStructBase, int> countInstanceId = new Dictionary<DataStructBase, int>();
                countInstanceId.Clear();
                List<DataStructBase> dataInstance = new List<DataStructBase>();
                dataInstance.Clear();

                if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.CREATURE)
                {
                    foreach (CreatureData data in GSingleton<StorageUser>.instance.invenCreatures.Values)
                    {
                        if (data.tableIndex == feedItemList[i]._tableIndex)
                        {
                            // Only max-level copies count. The count includes locked copies and
                            // copies in decks, so the label can read 1/1 while the slot still ends
                            // with no usable copy.
                            if (data.level >= TableCreature.GetMaxLevel(data.tableIndex))
                            {
                                _currentFeedCount[i]++;

                                // 잠금 상태여도 개수만 카운트하고 포트레이트 후보에서는 제외.
                                if (data.isLock) continue;

                                if (countInstanceId.ContainsValue(data.creatureId) == false)
                                {
                                    countInstanceId.Add(data, data.creatureId);
                                    dataInstance.Add(data);
                                }
                            }
                        }
                    }
                }
                else if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.ITEM)
                {
                    foreach (ItemData data in baseInvenItemList.Values)
                    {
                        if (data.tableIndex == feedItemList[i]._tableIndex)
                        {
                            // Skips the base item itself so that it can never be picked as its own
                            // material.
                            if (data.itemId == _baseItemData.itemId)
                            {
                                continue;
                            }
                            else
                            {
                                if (data.level >= TableCreatureItem.GetItemMaxLevel(data.tableIndex))
                                {
                                    _currentFeedCount[i]++;

                                    if (data.isLock) continue;

                                    if (countInstanceId.ContainsValue(data.itemId) == false)
                                    {
                                        countInstanceId.Add(data, data.itemId);
                                        dataInstance.Add(data);
                                    }
                                }
                            }
                        }
                    }
                }

                // Each material needs one copy. For example, three eligible copies give "3/1".
                _feedCountLabel[i + 1].text = _currentFeedCount[i] + "/1";

                // No unlocked max-level candidate. The slot shows a greyed table preview at max
                // level, and a click opens an info popup for a placeholder with id -1.
                if (countInstanceId.Count == 0)
                {
                    // 사용 가능한 재료가 없음.
                    _feedPortrait[i].gameObject.SetActive(true);

                    if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.CREATURE)
                    {
                        ((IconPortrait)_feedPortrait[i]).SetPortraitFromTableIndex(feedItemList[i]._tableIndex, TableCreature.GetMaxLevel(feedItemList[i]._tableIndex));
                        ((IconPortrait)_feedPortrait[i]).EnablePortrait(false);
                        ((IconPortrait)_feedPortrait[i]).EnableLevel(true);

                        // 재료 포트레이트 클릭
                        CreatureData cData = new CreatureData(-1, feedItemList[i]._tableIndex, 1, 1, 0, 0, 0, false);
                        // Delegates are resolved by method name on this component, so
                        // OpenCreaturePopup and OpenMaterialItemPopup must keep their names and
                        // parameter order.
                        EventDelegate eventParamCreature = new EventDelegate(this, "OpenCreaturePopup");
                        eventParamCreature.parameters[0].value = cData;
                        _feedPortrait[i].SetSlotCallFunc(eventParamCreature);
                    }
                    else if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.ITEM)
                    {
                        ((ItemPortrait)_feedPortrait[i]).SetPortraitFromTableIndex(feedItemList[i]._tableIndex, TableCreatureItem.GetItemMaxLevel(feedItemList[i]._tableIndex));
                        ((ItemPortrait)_feedPortrait[i]).EnablePortrait(false);
                        ((ItemPortrait)_feedPortrait[i]).EnableLevel(true);

                        // 재료 포트레이트 클릭
                        ItemData iData = new ItemData(-1, feedItemList[i]._tableIndex, 1, 0, -1, false);
                        EventDelegate eventParamItem = new EventDelegate(this, "OpenMaterialItemPopup");
                        eventParamItem.parameters[0].value = iData;
                        eventParamItem.parameters[1].value = ItemPopupStyle.INFO;
                        _feedPortrait[i].SetSlotCallFunc(eventParamItem);
                    }
                }
                else
                {// 루프별로 진화재료 개수가 있으니 포트레이트 출력.
                    _feedPortrait[i].gameObject.SetActive(true);

                    // Becomes false only when the current candidate is usable, and the loop then
                    // breaks at once, so it describes a single candidate.
                    bool portraitEnough = true;

                    if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.CREATURE)
                    {
                        bool lockedCreature = false;

                        foreach (CreatureData data in dataInstance)
                        {
                            if (data.tableIndex != feedItemList[i]._tableIndex)
                            {
                                // Table 레벨에서 서로 다른 테이블 -> 다른 포트레이트.
                                continue;
                            }
                            else
                            {
                                // A copy already confirmed for an earlier slot is not offered
                                // again.
                                if (confirmCreatureFeeds.ContainsValue(data.creatureId))
                                {// 여러 진화 재료에서 중복 참조되지 않음.
                                    continue;
                                }
                                {// 같은 테이블.
                                    ((IconPortrait)_feedPortrait[i]).SetPortrait(data);
                                    // The portrait and click handler follow each candidate as it
                                    // is tried. A later candidate overwrites them.
                                    EventDelegate eventParamCreature = new EventDelegate(this, "OpenCreaturePopup");
                                    eventParamCreature.parameters[0].value = data;
                                    _feedPortrait[i].SetSlotCallFunc(eventParamCreature);

                                    // A creature placed in one of the user's decks is not used. It
                                    // is drawn as Equipped, and the loop moves on to the next
                                    // candidate.
                                    if (false == FormationDeck.IsInMyDecks(data, false))
                                    {// 덱에 편성되지 않은 크리쳐는 재료로 사용.
                                        portraitEnough = false;
                                    }
                                    else
                                    {// 덱에 편성된 크리쳐는 장착 상태로 표시.
                                        ((IconPortrait)_feedPortrait[i]).ChangeState(PortraitState.Equipped);
                                    }

                                    // Confirms this copy by taking it out of the candidates and
                                    // recording it. The break is required because dataInstance was
                                    // just modified inside its own foreach, and continuing the
                                    // enumeration would throw InvalidOperationException.
                                    if (portraitEnough == false)
                                    {
                                        countInstanceId.Remove(data);
                                        dataInstance.Remove(data);
                                        confirmCreatureFeeds.Add(data, data.creatureId);
                                        lockedCreature = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // No free copy was confirmed, for example when every candidate sits in a
                        // deck. The portrait reverts to a greyed table preview and the slot stays
                        // unconfirmed.
                        if (lockedCreature == false)
                        {
                            ((IconPortrait)_feedPortrait[i]).SetPortraitFromTableIndex(feedItemList[i]._tableIndex, -1); // Not exist level. 
                            ((IconPortrait)_feedPortrait[i]).EnablePortrait(false);

                            // 재료 포트레이트 클릭
                            CreatureData cData = new CreatureData(-1, feedItemList[i]._tableIndex, 1, 1, 0, 0, 0, false);
                            EventDelegate eventParamCreature = new EventDelegate(this, "OpenCreaturePopup");
                            eventParamCreature.parameters[0].value = cData;
                            _feedPortrait[i].SetSlotCallFunc(eventParamCreature);
                        }
                    }
                    else if (feedItemList[i]._evofeedType == EVO_FEED_TYPE.ITEM)
                    {
                        bool lockedItem = false;

                        foreach (ItemData data in dataInstance)
                        {
                            if (data.tableIndex != feedItemList[i]._tableIndex)
                            {
                                // Table 레벨에서 서로 다른 테이블 -> 다른 포트레이트.
                                continue;
                            }
                            else
                            {
                                if (confirmItemFeeds.ContainsValue(data.itemId))
                                {// 여러 진화 재료에서 중복 참조되지 않음.
                                    continue;
                                }
                                {// 같은 테이블.
                                    ((ItemPortrait)_feedPortrait[i]).SetItemPortrait(data);
                                    EventDelegate eventParamItem = new EventDelegate(this, "OpenMaterialItemPopup");
                                    eventParamItem.parameters[0].value = data;
                                    eventParamItem.parameters[1].value = ItemPopupStyle.INFO;
                                    _feedPortrait[i].SetSlotCallFunc(eventParamItem);

                                    // An item whose id is in itemEquipList is skipped as equipped.
                                    // Unlike a creature in a deck, its portrait state is not
                                    // changed.
                                    if (false == GSingleton<StorageUser>.instance.itemEquipList.Contains(data.itemId))
                                    {// 장착하지 않은 아이템은 재료로 사용.
                                        portraitEnough = false;
                                    }

                                    if (portraitEnough == false)
                                    {
                                        countInstanceId.Remove(data);
                                        dataInstance.Remove(data);
                                        confirmItemFeeds.Add(data, data.itemId);
                                        lockedItem = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Same fallback as for creatures when every item candidate is equipped or
                        // already taken.
                        if (lockedItem == false)
                        {
                            ((ItemPortrait)_feedPortrait[i]).SetPortraitFromTableIndex(feedItemList[i]._tableIndex, -1, 0, 0);
                            ((ItemPortrait)_feedPortrait[i]).EnablePortrait(false);

                            // 재료 포트레이트 클릭
                            ItemData iData = new ItemData(-1, feedItemList[i]._tableIndex, 1, 0, -1, false);
                            EventDelegate eventParamItem = new EventDelegate(this, "OpenMaterialItemPopup");
                            eventParamItem.parameters[0].value = iData;
                            eventParamItem.parameters[1].value = ItemPopupStyle.INFO;
                            _feedPortrait[i].SetSlotCallFunc(eventParamItem);
                        }
                    }
                }
            }

            bool evolutionCheck = true;

            // Evolution needs exactly one confirmed copy per material entry. For example, two
            // creature materials and one item material need three confirmations in total.
            if (feedItemList.Count != (confirmCreatureFeeds.Count + confirmItemFeeds.Count))
            {
                evolutionCheck = false;
            }

            // Base price from the table, optionally reduced by a guild ability below.
            int evolutionPrice = TableCreatureItem.GetItemEvoGold(baseItemData.tableIndex);

            // 혈맹어빌리티 적용
            if (0 < GSingleton<StorageUser>.instance.guildId)
            {
                // 성장 비용 감소 적용
                foreach (int tId in GSingleton<StorageUser>.instance.guildData.guildAbilityList.Keys)
                {
                    if (TableGuildAbility.GetAbilityType(tId) == GuildAbilityType.ConvenienceAbility)
                    {
                        if (TableGuildAssistAbility.GetSkillSecondaryType(TableGuildAbility.GetGuildAbilityIndex(tId)) == SubAbilityType.EvolveCostReduceRatio)
                        {
                            // The ratio is a percentage. For example, price 10000 with ratio 15
                            // removes floor(10000 × 0.15) = 1500, leaving 8500. The break applies
                            // only the first matching ability found.
                            evolutionPrice -= Mathf.FloorToInt(evolutionPrice * (Util.GameContents.GetGuildAssistAbilityRatio(TableGuildAbility.GetGuildAbilityIndex(tId), GSingleton<StorageUser>.instance.guildData.guildAbilityList[tId]) * 0.01f));
                            break;
                        }
                    }
                }
            }

            // The price is shown with thousand separators. Earlier handlers are cleared so that
            // exactly one of the three below is attached.
            _evolutionPriceLabel.text = UI.AddThousandComma(evolutionPrice);
            _evolutionButton.onClick.Clear();

            // Cleared on every call so that ids from an earlier build are never sent.
            _lastConfirmCretureFeedIds.Clear();
            _lastConfirmFeedIds.Clear();

            // Gold is checked first, so lacking gold takes priority over missing materials. The
            // price gets an NGUI red color tag in front.
            if (GSingleton<StorageUser>.instance.gold < evolutionPrice)
            {
                _evolutionPriceLabel.text = Util.Text.StringFormat("[FF0000]", UI.AddThousandComma(evolutionPrice));
                EventDelegate.Add(_evolutionButton.onClick, LackGoldPopup);
            }
            else if (evolutionCheck == true)
            {
                // The confirmed ids are copied into the fields only on this branch, which is the
                // only one that can reach the server request.
                EventDelegate.Add(_evolutionButton.onClick, OnClickEvolutionButton);

                foreach (CreatureData data in confirmCreatureFeeds.Keys)
                {
                    _lastConfirmCretureFeedIds.Add(data.creatureId);
                }
                foreach (ItemData data in confirmItemFeeds.Keys)
                {
                    _lastConfirmFeedIds.Add(data.itemId);
                }
            }
            else
            {
                // Reached when gold suffices but some slot has no confirmed copy.
                EventDelegate.Add(_evolutionButton.onClick, LackFeedCreatures);
            }
        }

        // Event.
        void OpenCreaturePopup(CreatureData data)
        {
            // Opens the creature popup in the creature-book layout for a material, real or
            // placeholder.
            CreaturePopup popup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();
            popup.OpenPopup(data, CreaturePopupStyle.LAYOUT_CREATUREBOOK);
        }

        void OpenMaterialItemPopup(ItemData data, ItemPopupStyle itempopupStyle)
        {
            // Opens the item popup with the given style and evolution-result info type.
            ItemPopup popup = PopupBase.GetPopup(PopupUINo.ItemPopup).GetComponent<ItemPopup>();
            popup.OpenPopup(data, false, itempopupStyle, ITEMPOPUP_SIMPLEINFO_TYPE.EVOLUTION_RESULT);
        }

        /// <summary>
        /// Guards run in order, and each failing guard shows a message and returns before any
        /// request is sent.
        /// </summary>
        void OnClickEvolutionButton()
        {
            // The base item must be exactly at its max level.
            if (TableCreatureItem.GetItemMaxLevel(_baseItemData.tableIndex) != _baseItemData.level)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_LowItemLevel");
                return;
            }

            int resultTableIndex = TableCreatureItem.GetItemEvolution(_baseItemData.tableIndex);
            // A negative evolution index means the table has no evolution target, and this case is
            // only logged.
            if (resultTableIndex < 0)
            {
                Debug.Log("You can not evolution.");
                return;
            }

            // Each id is looked up again in current storage. A material locked after the view was
            // built therefore blocks the request.
            if (_baseItemData.isLock)
            {
                InstancePopup.OpenAndSetPopup("LockItem_Plural", true);
                return;
            }

            for (int i = 0; i < _lastConfirmCretureFeedIds.Count; i++)
            {
                if (GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_lastConfirmCretureFeedIds[i]).isLock)
                {
                    InstancePopup.OpenAndSetPopup("LockCreature_Plural", true);
                    return;
                }
            }

            for (int i = 0; i < _lastConfirmFeedIds.Count; i++)
            {
                if (GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(_lastConfirmFeedIds[i]).isLock)
                {
                    InstancePopup.OpenAndSetPopup("LockItem_Plural", true);
                    return;
                }
            }

            // The request takes the same list instances held in the fields, which
            // ResponseEvolutionItem later iterates.
            creatures.Request request = new creatures.Request
            {
                item_id = _baseItemData.itemId,
                creature_list = _lastConfirmCretureFeedIds,
                item_list = _lastConfirmFeedIds
            };

            // The server answer is handled by ResponseEvolutionItem.
            SendGameServer(creatures.C2S_Command.EVOLUTION_ITEM, request, ResponseEvolutionItem);
        }

        /// <summary>
        /// Applies a successful evolution to local storage and opens the evolution direction popup.
        /// </summary>
        void ResponseEvolutionItem(creatures.Response msg)
        {
            // 진화된 아이템 정보.
            // 진화 하기 이전 아이템은 서버에서 정보가 없음.
            ItemData invenData = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(msg.item.item_id);
            // The old table index is saved before InitializeItem overwrites this inventory entry,
            // because the direction popup needs both the old and the new item.
            int prevTableIndex = invenData.tableIndex;
            // The existing inventory object is updated in place with the server's values, so other
            // references to it see the evolved item.
            invenData.InitializeItem(msg.item.item_id,
                                                            msg.item.item_data_id,
                                                            msg.item.level,
                                                            msg.item.exp,
                                                            msg.item.option_data_id,
                                                            msg.item.item_lock);
            // 아이템 신규 마크 추가
            GSingleton<StorageUser>.instance.AddCreatureItemForNewMark(invenData);

            // 진화에 사용한 아이템 데이터 삭제
            int rarity = 0;
            // Each consumed creature is removed from the sorted list and then from the dictionary,
            // so it is looked up by id while it is still stored. The invenCreatures indexer throws
            // KeyNotFoundException for an id it does not hold.
            foreach (int id in _lastConfirmCretureFeedIds)
            {
                CreatureData data = GSingleton<StorageUser>.instance.invenCreatures[id];
                rarity = TableCreature.GetRarity(data.tableIndex);

                GSingleton<StorageUser>.instance.creatureSort.Remove(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(id));
                GSingleton<StorageUser>.instance.invenCreatures.Remove(id);
            }
            // The remaining creatures are re-sorted with the user's last sort type and order.
            GSingleton<StorageUser>.instance.creatureSort.Sort(new SortCreatures(GSingleton<StorageUser>.instance.lastSortType,
                GSingleton<StorageUser>.instance.lastSortOrder));

            // Consumed items are removed from the sorted data first and then from the inventory.
            foreach (int id in _lastConfirmFeedIds)
            {
                GSingleton<StorageUser>.instance.SortItemDataAsRemove(GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(id));
                GSingleton<StorageUser>.instance.InvenItemDataAsRemove(id);
            }
            // Gold is set to the server's value instead of being reduced locally.
            GSingleton<StorageUser>.instance.gold = msg.server_gold;

            ItemEvolutionDirectionPopup popup = (ItemEvolutionDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemEvolutionDirectionPopup);
            popup.OpenDirection(prevTableIndex, invenData);

            // Cleared so that a later OpenView does nothing until a new base item is set.
            _baseItemData = null;
            _resultItemData = null;

            // Refreshes the gold shown in the top bar and the tab menu icons.
            _topUserInfo.RefreshData(ItemType.Gold);
            _tabView.MenuIconRefresh();
        }

        /// <summary>
        /// Gives other code access to the evolution button.
        /// </summary>
        public UIButton GetEvolutionButton()
        {
            return _evolutionButton;
        }
    }
}

/*
 * Runs a tabbed shop popup. A ShopCategory is turned into a shop type and a tab. SetPopup then
 * builds the tab buttons and opens that tab. Each tab method fills the base list with ShopItemData
 * rows and gives every row a click handler. Gamble, Charge and VipEvent tabs build rows from
 * tables or a direct server reply. Story, Advent and Guild first fetch server items and open their
 * tab from the reply. A row click runs checks, shows a confirmation popup, and then SendBuyItem
 * calls PurchaseManager, whose reply lands in ReponseBuyItem. _selectedShopItem, _simpleInfoList
 * and _tabTypePrev carry state between these steps.
 */
using UnityEngine;
using creatures;
using System;
using System.Collections.Generic;

namespace Creatures
{
    /// <summary>
    /// Holds the current selection in _shopType and _tabType, and the rows shown in the base
    /// class's _simpleInfoList. The tab methods, the purchase checks and the reply handler all read
    /// these same fields. A maintainer changing one path must keep the others in step, above all
    /// the row index kept in _selectedShopItem.
    /// </summary>
    public class ShopPopup : ListPopupBase
    {
        /// <summary>
        /// Keys passed to GetPart to fetch the popup's widgets. The values are fixed numbers rather
        /// than a running count, and no member has the value 5, so any new part needs a value that
        /// matches how the base class resolves parts.
        /// </summary>
        private enum Parts
        {
            HomeButton = 0,
            TitleLabel = 1,
            ShopInfo = 2,
            Value_1 = 3,
            Value_2 = 4,
            TabList = 6
        }

        /// <summary>
        /// Used as indexes into the child lists of _shopInfo. Tip (0) picks the first UILabel child
        /// as the tip text. RefreshButton (1) picks the second UIButton child as the VIP refresh
        /// button.
        /// </summary>
        private enum ShopInfoParts
        {
            Tip,
            RefreshButton
        }

        /// <summary>
        /// Only TabName is used. Its value 1 selects the second UILabel child of a tab button,
        /// which receives the localized tab name in SetTab.
        /// </summary>
        private enum TabParts
        {
            TabOn,
            TabName
        }

        /// <summary>
        /// Tab_1 to Tab_3 double as the integer keys into _tabButtonList, so (int)TabType.Tab_2,
        /// which is 2, fetches the second tab button. NONE (0) is only stored in _tabTypePrev, so
        /// that the next tab method passes its guard and rebuilds its list.
        /// </summary>
        public enum TabType
        {
            NONE,
            Tab_1,
            Tab_2,
            Tab_3
        }

        /// <summary>
        /// Numbering starts at 1 because SetText reads _titleLabelList and _titleIconList at the
        /// type's value minus one. For example, Gamble (1) reads index 0 and Guild (6) reads index
        /// 5. Both arrays hold six entries.
        /// </summary>
        public enum ShopType
        {
            Gamble = 1,
            Charge = 2,
            VipEvent = 3,
            Story = 4,
            Advent = 5,
            Guild = 6,
            TutorialGamble = 7
        }

        private ShopType _shopType = ShopType.Story;
        private ShopType _shopTypePrev = ShopType.Story;
        /// <summary>
        /// _tabType is the tab on screen. _tabTypePrev is the tab whose list was last built. Every
        /// tab method returns at once when _tabTypePrev already equals its own tab, so tapping the
        /// active tab does nothing. Code that must force a rebuild first sets _tabTypePrev to NONE.
        /// </summary>
        private TabType _tabType = TabType.Tab_1;
        private TabType _tabTypePrev = TabType.Tab_1;
        /// <summary>
        /// Filled in OnInitialize from the UIButton children of the tab grid, keyed by int. SetTab
        /// and TabRefresh read keys 1, 2 and 3 through TabType casts, so the grid must provide
        /// those keys.
        /// </summary>
        public Dictionary<int, UIButton> _tabButtonList = new Dictionary<int, UIButton>();

        private UIButton _homeButton;
        private UILabel _titleLabel;
        private UISprite _titleIcon;
        /// <summary>
        /// The title keys and icon sprite names, both in ShopType order from Gamble to Guild. The
        /// two arrays must stay the same length and order because SetText reads both with the same
        /// index.
        /// </summary>
        private string[] _titleLabelList =
        { "Title_GachaShop", "Title_ChargeShop", "Title_EventShop", "Title_AdventureShop", "Title_AdventShop", "Title_GuildShop" };
        private string[] _titleIconList =
        { "ui_shop_main_icon_01", "ui_shop_main_icon_02", "ui_shop_main_icon_05", "ui_shop_main_icon_04", "ui_shop_main_icon_03", "ui_shop_main_icon_06" };

        private GameObject _shopInfo;
        private UILabel _value_1;
        private UILabel _value_2;
        private UILabel _tipLabel;
        private UIGrid _tabGrid;
        private UIButton _vipRefreshButton;

        /// <summary>
        /// The row index of the last clicked list entry. OnBuyItem, OnBuyGachaItem and
        /// OnCpSelectPopup set it. SendBuyItem, FreeBuyCheck and ReponseBuyItem read it later to
        /// find the same row in _simpleInfoList. It is -1 until the first click.
        /// </summary>
        private int _selectedShopItem = -1;
        /// <summary>
        /// _serverShopItem holds the items from the last Story, Advent or Guild server reply; their
        /// tab methods append these to the table rows. _tableShoplist keeps the gacha table rows
        /// while the GET_GACHA_LIST request is in flight, so that SetGachaList can extend them when
        /// the reply arrives.
        /// </summary>
        private List<ShopItemData> _serverShopItem = new List<ShopItemData>();
        private List<ShopItemData> _tableShoplist = new List<ShopItemData>();
        /// <summary>
        /// The table numbers of the rows now listed. ReponseBuyItem drops a purchase reply unless
        /// PurchaseManager.lastPurchaseItemNo is in this list or is one of the two CP streak gacha
        /// numbers. Each list builder must therefore refill it before showing rows.
        /// </summary>
        private List<int> _currentItemNoList = new List<int>();

        /// <summary>
        /// Set once the VIP refresh purchase starts. ReponseBuyItem then takes its short path: it
        /// updates gems, reloads the VIP list and clears the flag.
        /// </summary>
        private bool _isVipRefresh = false;
        /// <summary>
        /// Each of these three flags records that its free gacha was available in the last reply.
        /// When a later reply shows a countdown instead, and push is on, ReponseBuyItem schedules a
        /// local push and clears the flag, so one push is scheduled per free pull used.
        /// </summary>
        private bool m_bGemFreeCheck = false;
        private bool m_bGemFreeItemCheck = false;
        private bool m_bCpFreeCheck = false;

        /// <summary>
        /// Whether the retention gem may be bought again. OnInitialize clears it when more than
        /// _repurchaseDay monthly days remain: 5 remaining days is more than 1, so it is cleared,
        /// while 1 or 0 leaves it true. OnBuyGachaItem blocks RetentionGem rows while it is false,
        /// and buying one clears it.
        /// </summary>
        private bool _isRetentionEvent = true;
        private int _repurchaseDay = 1;

        /// <summary>
        /// The shop table number of the VIP list refresh product. OnInitialize reads it from
        /// TableInitCost; it is -1 before that.
        /// </summary>
        private int _vipRefreshItemNo = -1;

        /// <summary>
        /// Resolves the widgets once and wires the fixed handlers. The refresh button's price label
        /// is set only here, so it shows the table cost as read at initialisation and is not
        /// rebuilt when the popup reopens.
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();

            _homeButton = GetPart<UIButton>(Parts.HomeButton);

            // In the Contents scene the home button closes all popups and opens ShopItemView. In
            // the Dungeon scene it is hidden. In any other scene this method leaves the button as
            // it is.
            if (SceneChanger.curScene == SceneList.Contents)
                EventDelegate.Add(_homeButton.onClick, OpenShopItemView);
            else
                if (SceneChanger.curScene == SceneList.Dungeon)
                _homeButton.gameObject.SetActive(false);

            _titleLabel = GetPart<UILabel>(Parts.TitleLabel);
            // The title icon is the first UISprite under the title label; SetText swaps its sprite
            // for each shop type.
            _titleIcon = UI.GetUIChildList<UISprite>(_titleLabel.gameObject)[0];

            _shopInfo = GetPart<GameObject>(Parts.ShopInfo);
            _value_1 = GetPart<UILabel>(Parts.Value_1);
            _value_2 = GetPart<UILabel>(Parts.Value_2);

            _tabGrid = GetPart<UIGrid>(Parts.TabList);

            // Replaces the field's initial empty dictionary with the grid's buttons. Every later
            // tab lookup depends on this call running first.
            _tabButtonList = UI.GetUIChildList<UIButton>(_tabGrid.gameObject);

            // The tip label and the refresh button are found by position among the _shopInfo
            // children, using the ShopInfoParts values as indexes.
            _tipLabel = UI.GetUIChildList<UILabel>(_shopInfo)[(int)ShopInfoParts.Tip];
            _vipRefreshButton = UI.GetUIChildList<UIButton>(_shopInfo)[(int)ShopInfoParts.RefreshButton];
            EventDelegate.Add(_vipRefreshButton.onClick, VipRefreshCheckPopup);
            _vipRefreshItemNo = TableInitCost.GetVipRefreshGem(1);
            UILabel splitLabel = UI.GetUIChildList<UILabel>(_vipRefreshButton.gameObject)[0];
            // The refresh button's label is built from "x" and the refresh product's cost amount
            // from TableShop.
            splitLabel.text = Util.Text.StringFormat("x", TableShop.GetBuyCostAmount(_vipRefreshItemNo).ToString());

            // With _repurchaseDay at 1, any remaining count of 2 or more monthly days marks the
            // retention gem as not buyable for this popup's life, unless a purchase reply changes
            // it.
            if (StorageUser.instance.remainMonthlyItemDays > _repurchaseDay)
            {
                _isRetentionEvent = false;
            }
        }

        /// <summary>
        /// Maps each shop category to a shop type and a tab position. A category not listed leaves
        /// both fields as they were, so the popup reopens on the last selection. For example,
        /// RpShop gives Guild and Tab_2; SetPopup then sends the guild request, and its reply opens
        /// OpenRpShop.
        /// </summary>
        private void SetCategoryType(ShopCategory category)
        {
            switch (category)
            {
                case ShopCategory.Gamble:
                    _shopType = ShopType.Gamble;
                    _tabType = TabType.Tab_1;
                    break;
                case ShopCategory.ItemGamble:
                    _shopType = ShopType.Gamble;
                    _tabType = TabType.Tab_2;
                    break;
                case ShopCategory.Cp:
                    _shopType = ShopType.Gamble;
                    _tabType = TabType.Tab_3;
                    break;
                case ShopCategory.Charge:
                    _shopType = ShopType.Charge;
                    _tabType = TabType.Tab_1;
                    break;
                case ShopCategory.GoldShop:
                    _shopType = ShopType.Charge;
                    _tabType = TabType.Tab_2;
                    break;
                case ShopCategory.ApBp:
                    _shopType = ShopType.Charge;
                    _tabType = TabType.Tab_3;
                    break;
                case ShopCategory.Vip:
                    _shopType = ShopType.VipEvent;
                    _tabType = TabType.Tab_1;
                    break;
                case ShopCategory.Event:
                    _shopType = ShopType.VipEvent;
                    _tabType = TabType.Tab_2;
                    break;
                case ShopCategory.NormalShop:
                    _shopType = ShopType.Story;
                    _tabType = TabType.Tab_1;
                    break;
                case ShopCategory.HardMode:
                    _shopType = ShopType.Story;
                    _tabType = TabType.Tab_2;
                    break;
                case ShopCategory.DCShop:
                    _shopType = ShopType.Story;
                    _tabType = TabType.Tab_3;
                    break;
                case ShopCategory.ADShop:
                    _shopType = ShopType.Advent;
                    _tabType = TabType.Tab_1;
                    break;
                case ShopCategory.Guild:
                    _shopType = ShopType.Guild;
                    _tabType = TabType.Tab_1;
                    break;
                case ShopCategory.RpShop:
                    _shopType = ShopType.Guild;
                    _tabType = TabType.Tab_2;
                    break;
                case ShopCategory.MasterGuild:
                    _shopType = ShopType.Guild;
                    _tabType = TabType.Tab_3;
                    break;
            }
        }

        /// <summary>
        /// Entry point for OpenShop and for outside callers. The selection must be set before the
        /// base popup opens, because SetPopup reads _shopType and _tabType straight away.
        /// </summary>
        public void OpenPopup(ShopCategory category, bool isIndependent = true)
        {
            SetCategoryType(category);
            OpenPopup(isIndependent);
        }

        /// <summary>
        /// Parameterless overload, used as the close-after callback of the result popups in
        /// ReponseBuyItem. It reopens on the current _shopType and _tabType and builds the list
        /// again.
        /// </summary>
        public void OpenPopup()
        {
            base.OpenPopup(true);
            SetPopup();
        }

        /// <summary>
        /// Opens the base popup with the caller's independence flag and then builds this shop's
        /// view.
        /// </summary>
        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);
            SetPopup();
        }

        /// <summary>
        /// Resets _tabTypePrev to NONE so that whichever tab method runs below passes its guard,
        /// even for a tab that was shown before. SetTab must run before that method because it
        /// rebinds the tab buttons for the shop type about to be shown.
        /// </summary>
        private void SetPopup()
        {
            // While the shop tutorial is pending, the type is forced to Gamble. _tabType is kept,
            // so the tab still follows the last selection. The gamble tab methods then switch to
            // the tutorial product lists.
            if (TutorialHandler.instance.IsHaveTutorial(TutorialUINo.ShopMainView))
            {
                _shopType = ShopType.Gamble;
            }

            _tabTypePrev = TabType.NONE;
            SetTab();
            switch (_shopType)
            {
                case ShopType.Gamble:
                    // Gamble rows are laid out with the values 186 and 1; every other shop type
                    // passes 170 and 2 to SetSimpleInfoGap.
                    SetSimpleInfoGap(186, 1);
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            OpenGamble();
                            break;
                        case TabType.Tab_2:
                            OpenItemGamble();
                            break;
                        case TabType.Tab_3:
                            OpenCp();
                            break;
                        default:
                            OpenGamble();
                            break;
                    }
                    break;
                case ShopType.Charge:
                    SetSimpleInfoGap(170, 2);
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            OpenCharge();
                            break;
                        case TabType.Tab_2:
                            OpenGold();
                            break;
                        case TabType.Tab_3:
                            OpenApBp();
                            break;
                        default:
                            OpenCharge();
                            break;
                    }
                    break;
                case ShopType.VipEvent:
                    SetSimpleInfoGap(170, 2);
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            OpenVip();
                            break;
                        case TabType.Tab_2:
                            OpenEvent();
                            break;
                        default:
                            OpenVip();
                            break;
                    }
                    break;
                // Story, Advent and Guild cannot open a tab yet. They send a server request; the
                // reply handler stores the items in _serverShopItem and then calls the tab method
                // that _tabType names.
                case ShopType.Story:
                    SetSimpleInfoGap(170, 2);
                    SendStoryModeShopList();
                    break;
                case ShopType.Advent:
                    SetSimpleInfoGap(170, 2);
                    SendAdventShopList();
                    break;
                case ShopType.Guild:
                    SetSimpleInfoGap(170, 2);
                    SendGuildShopList();
                    break;
            }
        }

        /// <summary>
        /// Hides both currency labels, then turns on only the ones the current shop and tab use, so
        /// a label from the previous shop never stays visible. The title text and icon come from
        /// the lookup arrays at the shop type minus one.
        /// </summary>
        private void SetText()
        {
            _value_1.gameObject.SetActive(false);
            _value_2.gameObject.SetActive(false);

            _titleLabel.text = Localization.Get(_titleLabelList[(int)_shopType - 1]);
            _titleIcon.spriteName = _titleIconList[(int)_shopType - 1];

            switch (_shopType)
            {
                case ShopType.Gamble:
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.Gamble);
                            break;
                        case TabType.Tab_2:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.ItemGamble);
                            break;
                        case TabType.Tab_3:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.Cp);
                            break;
                    }
                    _value_1.gameObject.SetActive(true);
                    _value_1.text = UI.AddThousandComma(StorageUser.instance.creaturePoint);
                    UI.GetUIChildList<UISprite>(_value_1.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Cp);
                    _value_2.gameObject.SetActive(true);
                    _value_2.text = UI.AddThousandComma(StorageUser.instance.gem);
                    UI.GetUIChildList<UISprite>(_value_2.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gem);
                    break;
                case ShopType.Charge:
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            ShopCategory categoryNo = ShopCategory.Charge;
                            // The charge tip depends on nation and market. Korea splits by ONE,
                            // IOS and any other platform, Global has its own category, TWN and PG
                            // share ChargePG, and any other nation keeps Charge. OpenCharge
                            // repeats the same choice for the product list, so the two must change
                            // together.
                            if (CreaturesConfig.serviceNation == ServiceNations.KOR)
                            {
                                if (CreaturesConfig.MarketPlatform == MarketPlatform.ONE)
                                    categoryNo = ShopCategory.ChargeOne;
                                else if (CreaturesConfig.MarketPlatform == MarketPlatform.IOS)
                                    categoryNo = ShopCategory.ChargeKorIOS;
                                else
                                    categoryNo = ShopCategory.ChargeKorGoogle;
                            }
                            else if (CreaturesConfig.serviceNation == ServiceNations.Global)
                                categoryNo = ShopCategory.ChargeGlobal;
                            else if (CreaturesConfig.serviceNation == ServiceNations.TWN)
                                categoryNo = ShopCategory.ChargePG;
                            else if (CreaturesConfig.serviceNation == ServiceNations.PG)
                                categoryNo = ShopCategory.ChargePG;

                            _tipLabel.text = TableShopMain.GetShopDescription((int)categoryNo);
                            break;
                        case TabType.Tab_2:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.GoldShop);
                            break;
                        case TabType.Tab_3:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.ApBp);
                            break;
                    }
                    _value_1.gameObject.SetActive(true);
                    _value_1.text = UI.AddThousandComma(StorageUser.instance.gold);
                    UI.GetUIChildList<UISprite>(_value_1.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gold);
                    _value_2.gameObject.SetActive(true);
                    _value_2.text = UI.AddThousandComma(StorageUser.instance.gem);
                    UI.GetUIChildList<UISprite>(_value_2.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gem);
                    break;
                case ShopType.VipEvent:
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.Vip);
                            break;
                        case TabType.Tab_2:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.Event);
                            break;
                    }
                    _value_1.gameObject.SetActive(true);
                    _value_1.text = UI.AddThousandComma(StorageUser.instance.gold);
                    UI.GetUIChildList<UISprite>(_value_1.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gold);
                    _value_2.gameObject.SetActive(true);
                    _value_2.text = UI.AddThousandComma(StorageUser.instance.gem);
                    UI.GetUIChildList<UISprite>(_value_2.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gem);
                    break;
                case ShopType.Story:
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.NormalShop);
                            break;
                        case TabType.Tab_2:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.HardMode);
                            break;
                        case TabType.Tab_3:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.DCShop);
                            break;
                    }
                    _value_1.gameObject.SetActive(true);
                    _value_1.text = UI.AddThousandComma(StorageUser.instance.token);
                    UI.GetUIChildList<UISprite>(_value_1.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Token);
                    _value_2.gameObject.SetActive(true);
                    _value_2.text = UI.AddThousandComma(StorageUser.instance.crystal);
                    UI.GetUIChildList<UISprite>(_value_2.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.DC);
                    break;
                // Advent shows a single currency. The Guild RP and master tabs below also turn on
                // only value_1, so value_2 stays hidden there.
                case ShopType.Advent:
                    _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.ADShop);
                    _value_1.gameObject.SetActive(true);
                    _value_1.text = UI.AddThousandComma(StorageUser.instance.adventPoint);
                    UI.GetUIChildList<UISprite>(_value_1.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.AD);
                    break;
                case ShopType.Guild:
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.Guild);
                            _value_1.gameObject.SetActive(true);
                            _value_1.text = UI.AddThousandComma(StorageUser.instance.guildPoint);
                            UI.GetUIChildList<UISprite>(_value_1.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gp);
                            _value_2.gameObject.SetActive(true);
                            _value_2.text = UI.AddThousandComma(StorageUser.instance.gem);
                            UI.GetUIChildList<UISprite>(_value_2.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gem);
                            break;
                        case TabType.Tab_2:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.RpShop);
                            _value_1.gameObject.SetActive(true);
                            _value_1.text = UI.AddThousandComma(StorageUser.instance.guildRaidPoint);
                            UI.GetUIChildList<UISprite>(_value_1.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.RP);
                            break;
                        case TabType.Tab_3:
                            _tipLabel.text = TableShopMain.GetShopDescription((int)ShopCategory.MasterGuild);
                            _value_1.gameObject.SetActive(true);
                            // The master guild tab shows the guild's gold from guildData, not a
                            // personal balance.
                            _value_1.text = UI.AddThousandComma(StorageUser.instance.guildData.guildGold);
                            UI.GetUIChildList<UISprite>(_value_1.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.GuildGold);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Hides every tab and the VIP refresh button, then shows only the tabs the current shop
        /// type has. Each onClick is cleared before EventDelegate.Add, because the same buttons
        /// serve every shop type; without Clear, switching shops would stack handlers and one tap
        /// would open several tabs.
        /// </summary>
        private void SetTab()
        {
            _vipRefreshButton.gameObject.SetActive(false);
            foreach (UIButton button in _tabButtonList.Values)
                button.gameObject.SetActive(false);

            switch (_shopType)
            {
                case ShopType.Gamble:
                    _tabButtonList[(int)TabType.Tab_1].gameObject.SetActive(true);
                    _tabButtonList[(int)TabType.Tab_2].gameObject.SetActive(true);
                    _tabButtonList[(int)TabType.Tab_3].gameObject.SetActive(true);
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_1].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_CreatureGachaShop");
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_2].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_ItemGachaShop");
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_3].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_CpGachaShop");
                    _tabButtonList[(int)TabType.Tab_1].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_1].onClick, OpenGamble);
                    _tabButtonList[(int)TabType.Tab_2].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_2].onClick, OpenItemGamble);
                    _tabButtonList[(int)TabType.Tab_3].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_3].onClick, OpenCp);
                    break;
                case ShopType.Charge:
                    _tabButtonList[(int)TabType.Tab_1].gameObject.SetActive(true);
                    _tabButtonList[(int)TabType.Tab_2].gameObject.SetActive(true);
                    _tabButtonList[(int)TabType.Tab_3].gameObject.SetActive(true);
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_1].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_RubyChargeShop");
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_2].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_GoldChargeShop");
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_3].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_ApBpChargeShop");
                    _tabButtonList[(int)TabType.Tab_1].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_1].onClick, OpenCharge);
                    _tabButtonList[(int)TabType.Tab_2].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_2].onClick, OpenGold);
                    _tabButtonList[(int)TabType.Tab_3].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_3].onClick, OpenApBp);
                    break;
                case ShopType.VipEvent:
                    _tabButtonList[(int)TabType.Tab_1].gameObject.SetActive(true);
                    _tabButtonList[(int)TabType.Tab_2].gameObject.SetActive(true);
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_1].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_VipShop");
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_2].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_EventShop");
                    _tabButtonList[(int)TabType.Tab_1].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_1].onClick, OpenVip);
                    _tabButtonList[(int)TabType.Tab_2].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_2].onClick, OpenEvent);
                    break;
                case ShopType.Story:
                    _tabButtonList[(int)TabType.Tab_1].gameObject.SetActive(true);
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_1].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_NormalModeShop");
                    _tabButtonList[(int)TabType.Tab_1].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_1].onClick, OpenNormalShop);
                    // The hard and hell tabs appear only when those contents are open for the
                    // user. A closed mode keeps its tab hidden, so its list can only be reached
                    // through _tabType.
                    if (StorageUser.instance.contentsOnOff._isOpen_Hard_mode)
                    {
                        _tabButtonList[(int)TabType.Tab_2].gameObject.SetActive(true);
                        UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_2].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_HardModeShop");
                        _tabButtonList[(int)TabType.Tab_2].onClick.Clear();
                        EventDelegate.Add(_tabButtonList[(int)TabType.Tab_2].onClick, OpenHardShop);
                    }
                    if (StorageUser.instance.contentsOnOff._isOpen_Hell_mode)
                    {
                        _tabButtonList[(int)TabType.Tab_3].gameObject.SetActive(true);
                        UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_3].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_HellModeShop");
                        _tabButtonList[(int)TabType.Tab_3].onClick.Clear();
                        EventDelegate.Add(_tabButtonList[(int)TabType.Tab_3].onClick, OpenHellShop);
                    }
                    break;
                // Advent has one tab, and this case only shows it and sets its label.
                case ShopType.Advent:
                    _tabButtonList[(int)TabType.Tab_1].gameObject.SetActive(true);
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_1].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_AdventShop");
                    break;
                case ShopType.Guild:
                    _tabButtonList[(int)TabType.Tab_1].gameObject.SetActive(true);
                    _tabButtonList[(int)TabType.Tab_2].gameObject.SetActive(true);
                    _tabButtonList[(int)TabType.Tab_3].gameObject.SetActive(true);
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_1].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_GP");
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_2].gameObject)[(int)TabParts.TabName].text = Localization.Get("Tab_RP");
                    UI.GetUIChildList<UILabel>(_tabButtonList[(int)TabType.Tab_3].gameObject)[(int)TabParts.TabName].text = Localization.Get("GuildMasterShop");
                    _tabButtonList[(int)TabType.Tab_1].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_1].onClick, OpenGpShop);
                    _tabButtonList[(int)TabType.Tab_2].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_2].onClick, OpenRpShop);
                    _tabButtonList[(int)TabType.Tab_3].onClick.Clear();
                    EventDelegate.Add(_tabButtonList[(int)TabType.Tab_3].onClick, OpenMasterShop);
                    break;
            }
            // Lays out the grid again now that tab visibility has changed.
            _tabGrid.Reposition();
        }

        /// <summary>
        /// Gives the selected tab the yellow sprite and the other tabs of the same shop the
        /// disabled sprite. VipEvent has two tabs and Advent one, so those cases touch fewer keys.
        /// Each tab method calls this after setting _tabType.
        /// </summary>
        private void TabRefresh()
        {
            _vipRefreshButton.gameObject.SetActive(false);
            switch (_shopType)
            {
                case ShopType.Gamble:
                case ShopType.Charge:
                case ShopType.Story:
                case ShopType.Guild:
                    _tabButtonList[(int)_tabType].normalSprite = "btn_small_yellow";
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            _tabButtonList[(int)TabType.Tab_2].normalSprite = "btn_small_disable_02";
                            _tabButtonList[(int)TabType.Tab_3].normalSprite = "btn_small_disable_02";
                            break;
                        case TabType.Tab_2:
                            _tabButtonList[(int)TabType.Tab_1].normalSprite = "btn_small_disable_02";
                            _tabButtonList[(int)TabType.Tab_3].normalSprite = "btn_small_disable_02";
                            break;
                        case TabType.Tab_3:
                            _tabButtonList[(int)TabType.Tab_1].normalSprite = "btn_small_disable_02";
                            _tabButtonList[(int)TabType.Tab_2].normalSprite = "btn_small_disable_02";
                            break;
                    }
                    break;
                case ShopType.VipEvent:
                    _tabButtonList[(int)_tabType].normalSprite = "btn_small_yellow";
                    switch (_tabType)
                    {
                        case TabType.Tab_1:
                            _tabButtonList[(int)TabType.Tab_2].normalSprite = "btn_small_disable_02";
                            break;
                        case TabType.Tab_2:
                            _tabButtonList[(int)TabType.Tab_1].normalSprite = "btn_small_disable_02";
                            break;
                    }
                    break;
                case ShopType.Advent:
                    // Key 1 is Tab_1, the only Advent tab.
                    _tabButtonList[1].normalSprite = "btn_small_yellow";
                    break;
            }
        }

        /// <summary>
        /// Confirmation callback of VipRefreshCheckPopup. When ProductBuy returns true, the request
        /// is under way and _isVipRefresh routes its reply to the short path in ReponseBuyItem.
        /// When it returns false, OpenShop switches this popup to the shop linked to the refresh
        /// product.
        /// </summary>
        private void VipRefresh()
        {
            if (PurchaseManager.instance.ProductBuy(_vipRefreshItemNo, ReponseBuyItem, _selectedShopItem))
            {
                _isVipRefresh = true;
            }
            else
            {
                OpenShop(_vipRefreshItemNo);
            }
        }

        /// <summary>
        /// Clears the list data before the base close runs.
        /// </summary>
        public override void ClosePopup()
        {
            ClearAllDataList();
            base.ClosePopup();
        }

        #region OpenPopup by Tab

        /// <summary>
        /// Gamble tab 1. The guard skips all work when this tab's list is already built. During the
        /// shop tutorial, the tutorial category's products are listed instead. Rows go into the
        /// _tableShoplist field rather than a local list, because they are only shown once the
        /// GET_GACHA_LIST reply reaches SetGachaList.
        /// </summary>
        private void OpenGamble()
        {
            if (_tabTypePrev != TabType.Tab_1)
            {
                _tabType = TabType.Tab_1;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                ShopCategory categoryNo = ShopCategory.Gamble;
                if (TutorialHandler.instance.IsHaveTutorial(TutorialUINo.ShopMainView))
                {
                    categoryNo = ShopCategory.TutorialGamble;
                }
                List<int> itemNoList = TableShopMain.GetProductNoList((int)categoryNo);
                // Clearing first matters: SetGachaList appends event items to this same list, so
                // without it rows from earlier openings would repeat.
                _tableShoplist.Clear();
                for (int i = 0; i < itemNoList.Count; i++)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    _tableShoplist.Add(shopItem);
                }

                SendGetGachaList();
            }
        }

        /// <summary>
        /// Follows the same steps as OpenGamble for tab 2, using the item gacha category or its
        /// tutorial variant.
        /// </summary>
        private void OpenItemGamble()
        {
            if (_tabTypePrev != TabType.Tab_2)
            {
                _tabType = TabType.Tab_2;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                ShopCategory categoryNo = ShopCategory.ItemGamble;
                if (TutorialHandler.instance.IsHaveTutorial(TutorialUINo.ShopMainView))
                {
                    categoryNo = ShopCategory.TutorialItemGamble;
                }
                List<int> itemNoList = TableShopMain.GetProductNoList((int)categoryNo);
                _tableShoplist.Clear();
                for (int i = 0; i < itemNoList.Count; i++)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    _tableShoplist.Add(shopItem);
                }

                SendGetGachaList();
            }
        }

        /// <summary>
        /// Follows the same steps as OpenGamble for tab 3, using the CP gacha category or its
        /// tutorial variant.
        /// </summary>
        private void OpenCp()
        {
            if (_tabTypePrev != TabType.Tab_3)
            {
                _tabType = TabType.Tab_3;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                ShopCategory categoryNo = ShopCategory.Cp;
                if (TutorialHandler.instance.IsHaveTutorial(TutorialUINo.ShopMainView))
                {
                    categoryNo = ShopCategory.TutorialCpGamble;
                }
                List<int> itemNoList = TableShopMain.GetProductNoList((int)categoryNo);
                _tableShoplist.Clear();
                for (int i = 0; i < itemNoList.Count; i++)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    _tableShoplist.Add(shopItem);
                }

                SendGetGachaList();
            }
        }

        /// <summary>
        /// Builds the charge product list in a local list and shows it at once, with no server
        /// call. The category choice by nation and market matches the one in SetText.
        /// </summary>
        private void OpenCharge()
        {
            if (_tabTypePrev != TabType.Tab_1)
            {
                _tabType = TabType.Tab_1;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                ShopCategory categoryNo = ShopCategory.Charge;
                if (CreaturesConfig.serviceNation == ServiceNations.KOR)
                {
                    if (CreaturesConfig.MarketPlatform == MarketPlatform.ONE)
                        categoryNo = ShopCategory.ChargeOne;
                    else if (CreaturesConfig.MarketPlatform == MarketPlatform.IOS)
                        categoryNo = ShopCategory.ChargeKorIOS;
                    else
                        categoryNo = ShopCategory.ChargeKorGoogle;
                }
                else if (CreaturesConfig.serviceNation == ServiceNations.Global)
                    categoryNo = ShopCategory.ChargeGlobal;
                else if (CreaturesConfig.serviceNation == ServiceNations.TWN)
                    categoryNo = ShopCategory.ChargePG;
                else if (CreaturesConfig.serviceNation == ServiceNations.PG)
                    categoryNo = ShopCategory.ChargePG;

                List<int> itemNoList = TableShopMain.GetProductNoList((int)categoryNo);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    // Only the PG nation gives some rows extra state. The retention gem row
                    // carries the remaining monthly days, and the two package rows carry whether
                    // each package was bought. Every other row, and every row in other nations, is
                    // built from its table number alone.
                    if (CreaturesConfig.serviceNation == ServiceNations.PG)
                    {
                        if (TableShop.GetItem(itemNoList[i]) == ItemType.RetentionGem)
                        {
                            ShopItemData shopItem = new ShopItemData(itemNoList[i], StorageUser.instance.remainMonthlyItemDays);
                            tableShoplist.Add(shopItem);
                        }
                        // 대성장 패키지 아이탬
                        else if (TableInitCost.GetPgGrownUpPackageNo(1) == itemNoList[i])
                        {
                            ShopItemData shopItem = new ShopItemData(itemNoList[i], StorageUser.instance.isPurchased_grown_up_package);
                            tableShoplist.Add(shopItem);
                        }
                        // 세계 모험 패키지 아이탬
                        else if (TableInitCost.GetPgAdventurePackageNo(1) == itemNoList[i])
                        {
                            ShopItemData shopItem = new ShopItemData(itemNoList[i], StorageUser.instance.isPurchased_adventure_package);
                            tableShoplist.Add(shopItem);
                        }
                        else
                        {
                            ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                            tableShoplist.Add(shopItem);
                        }
                    }
                    else
                    {
                        ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                        tableShoplist.Add(shopItem);
                    }
                }
                SetChargeList(tableShoplist);
            }
        }

        /// <summary>
        /// Gold tab: table products only, shown at once through SetChargeList.
        /// </summary>
        private void OpenGold()
        {
            if (_tabTypePrev != TabType.Tab_2)
            {
                _tabType = TabType.Tab_2;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                List<int> itemNoList = TableShopMain.GetProductNoList((int)ShopCategory.GoldShop);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    tableShoplist.Add(shopItem);
                }
                SetChargeList(tableShoplist);
            }
        }

        /// <summary>
        /// AP/BP tab: table products only, shown at once through SetChargeList.
        /// </summary>
        private void OpenApBp()
        {
            if (_tabTypePrev != TabType.Tab_3)
            {
                _tabType = TabType.Tab_3;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                List<int> itemNoList = TableShopMain.GetProductNoList((int)ShopCategory.ApBp);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    tableShoplist.Add(shopItem);
                }
                SetChargeList(tableShoplist);
            }
        }

        /// <summary>
        /// The VIP list comes from the server. ResponseVipShopItemList shows it together with the
        /// refresh button.
        /// </summary>
        private void OpenVip()
        {
            if (_tabTypePrev != TabType.Tab_1)
            {
                _tabType = TabType.Tab_1;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                SendGetVipList();
            }
        }

        /// <summary>
        /// The event list comes from the server, and ResponseEventShopItemList shows it.
        /// </summary>
        private void OpenEvent()
        {
            if (_tabTypePrev != TabType.Tab_2)
            {
                _tabType = TabType.Tab_2;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                SendGetEventList();
            }
        }

        #endregion OpenPopup by Tab

        #region SetList

        /// <summary>
        /// Shared row builder for the charge, VIP and event lists. Item numbers go into
        /// _currentItemNoList before the rows are made, so that ReponseBuyItem can tell whether a
        /// purchase belongs to this list. Once SetDataListWithRefresh has filled _simpleInfoList,
        /// each row is renamed to its table number and given a handler.
        /// </summary>
        private void SetChargeList(List<ShopItemData> itemList)
        {
            _currentItemNoList.Clear();
            for (int i = 0; i < itemList.Count; i++)
            {
                _currentItemNoList.Add(itemList[i]._tableNo);
            }

            SetDataListWithRefresh<ShopItemData>(ListPopupType.ShopItemSimpleInfo, itemList);
            for (int i = 0; i < _simpleInfoList.Count; i++)
            {
                SimpleInfoBase simpleInfoBase = _simpleInfoList[i];
                ShopItemData shopItemData = simpleInfoBase.infoData as ShopItemData;
                _simpleInfoList[i].name = shopItemData._tableNo.ToString();
                // A row whose sale type contains "NotSale" gets an information popup instead of a
                // purchase handler.
                bool isNotSale = TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");
                if (isNotSale)
                {
                    simpleInfoBase.SetSimpleInfoFuncUnit(this.OnNotSalePopup);
                }
                else
                {
                    // The delegate targets OnBuyItem by name. The value left in its first
                    // parameter is the row index i, which OnBuyItem receives as order and uses to
                    // find the row again.
                    EventDelegate ed = new EventDelegate(this, "OnBuyItem");
                    ed.parameters[0].value = shopItemData;
                    ed.parameters[0].value = i;
                    simpleInfoBase.SetSimpleInfoFuncUnit(ed);
                }
                (_simpleInfoList[i] as ShopItemSimpleInfo).SetFirstPurchaseNumber(i);
            }
        }

        /// <summary>
        /// Appends matching server event gacha items to itemList, shows all rows, then decorates
        /// the event rows and binds handlers. Only tab 1 takes EventGacha items and only tab 2
        /// takes EventItemGacha items; tab 3 takes none. itemList is _tableShoplist, so the
        /// appended items stay in it until the next tab method clears it.
        /// </summary>
        private void SetGachaList(List<ShopItemData> itemList, List<creatures.Response.ShopItem> event_item)
        {
            _currentItemNoList.Clear();

            for (int i = 0; i < event_item.Count; ++i)
            {
                int tabNum = 0;
                // tabNum records which tab an event item may join: 1 for tab 1, 2 for tab 2, and 0
                // to skip it.
                if (_tabType == TabType.Tab_1 && TableShop.GetItem(event_item[i].shop_data_id) == ItemType.EventGacha)
                    tabNum = 1;
                else if (_tabType == TabType.Tab_2 && TableShop.GetItem(event_item[i].shop_data_id) == ItemType.EventItemGacha)
                    tabNum = 2;

                if (tabNum > 0)
                {
                    ShopItemData itemData = new ShopItemData(event_item[i].shop_data_id);
                    // On tab 1 only the event gacha shop number from TableInitData is added. On
                    // tab 2 every event item gacha except that number is added. For example, an
                    // EventItemGacha item seen on tab 1 gets tabNum 0 and is dropped.
                    if (tabNum == 1 && TableInitData.GetEventGachaShopNo(1) == itemData._tableNo)
                    {
                        itemList.Add(itemData);
                    }
                    else if (tabNum == 2 && TableInitData.GetEventGachaShopNo(1) != itemData._tableNo)
                    {
                        itemList.Add(itemData);
                    }
                }
            }
            for (int i = 0; i < itemList.Count; i++)
            {
                _currentItemNoList.Add(itemList[i]._tableNo);
            }

            SetDataListWithRefresh<ShopItemData>(ListPopupType.ShopGembleSimpleInfo, itemList);
            // A second pass matches each server event item to its row by shop number. It hides the
            // row's item background, starts a banner download when a URL is given, and sets the
            // server price on the configured event gacha row. The binding pass below reads that
            // price text, so this loop must run first.
            for (int i = 0; i < event_item.Count; ++i)
            {
                for (int j = 0; j < _simpleInfoList.Count; ++j)
                {
                    ShopGembleSimpleInfo ssinfo = (ShopGembleSimpleInfo)_simpleInfoList[j];
                    TableShopData tableShopData = ssinfo.TableShopData;
                    if (event_item[i].shop_data_id == tableShopData.no)
                    {
                        ssinfo.ItemBackGround.gameObject.SetActive(false);
                        if (event_item[i].url != null)
                        {
                            ssinfo.BgImgDownCheck = true;
                            // The banner is keyed by the shop number, and the downloaded texture
                            // is handed to the row's downloadBannerTexture.
                            MonoSingleton<UrlDownloader>.instance.LoadTextureByUrl("" + event_item[i].shop_data_id, event_item[i].url, ssinfo.downloadBannerTexture);
                        }
                        if (TableInitData.GetEventGachaShopNo(1) == event_item[i].shop_data_id)
                        {
                            ssinfo.PriceText.text = "" + event_item[i].price;
                            ssinfo.SetPriceText(event_item[i].price);
                        }
                        break;
                    }
                }
            }

            // Binding pass. Each row is named after its table number and gets one handler, chosen
            // by sale state, cost type and event gacha price.
            for (int i = 0; i < _simpleInfoList.Count; i++)
            {
                var _simpleInfo = _simpleInfoList[i] as ShopGembleSimpleInfo;
                ShopItemData shopItemData = _simpleInfo.infoData as ShopItemData;
                _simpleInfoList[i].name = shopItemData._tableNo.ToString();
                bool isNotSale = TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");

                if (isNotSale)
                {
                    _simpleInfo.SetSimpleInfoFuncUnit(this.OnNotSalePopup);
                }
                else if (TableShop.GetBuyCostType(shopItemData._tableNo) == ItemType.Cp && StorageScenario.instance.IsCompletedTutorial(TutorialNo.FirstEnterDungeon))
                {
                    // CP-priced rows open the single-or-ten choice popup once the first dungeon
                    // tutorial is complete. Before that, they fall through to the normal purchase
                    // path below.
                    EventDelegate ed = new EventDelegate(this, "OnCpSelectPopup");
                    ed.parameters[0].value = shopItemData;
                    ed.parameters[0].value = i;
                    _simpleInfo.SetSimpleInfoFuncUnit(ed);
                }
                else
                {
                    if (TableInitData.GetEventGachaShopNo(1) == shopItemData._tableNo)
                    {
                        // An event gacha row whose price text is exactly "0" shows its name and
                        // info, and a tap only opens the not-set popup. continue skips the
                        // purchase binding for it.
                        if (string.Equals(_simpleInfo.PriceText.text, "0"))
                        {
                            (_simpleInfoList[i] as ShopGembleSimpleInfo).EnableNameAndInfo(true);
                            _simpleInfo.SetSimpleInfoFuncUnit(this.OnNotEventPopup);
                            continue;
                        }
                        else
                        {
                            (_simpleInfoList[i] as ShopGembleSimpleInfo).EnableNameAndInfo(false);
                        }
                    }
                    // The row index i is left as the parameter value, so OnBuyGachaItem receives
                    // it as order.
                    EventDelegate ed = new EventDelegate(this, "OnBuyGachaItem");
                    ed.parameters[0].value = shopItemData;
                    ed.parameters[0].value = i;
                    _simpleInfo.SetSimpleInfoFuncUnit(ed);
                }
            }
        }

        /// <summary>
        /// Replaces _serverShopItem with the reply's items, including each end time and shop_type;
        /// the hard and hell tabs filter on shop_type. It then opens the tab that _tabType names,
        /// falling back to the normal shop.
        /// </summary>
        private void SetStoryListItem(creatures.Response msg)
        {
            _serverShopItem.Clear();
            for (int i = 0; i < msg.shop_items.Count; i++)
            {
                ShopItemData shopItemData = new ShopItemData(msg.shop_items[i].shop_data_id, false, msg.shop_items[i].end_time, msg.shop_items[i].shop_type);
                _serverShopItem.Add(shopItemData);
            }

            switch (_tabType)
            {
                case TabType.Tab_1:
                    OpenNormalShop();
                    break;
                case TabType.Tab_2:
                    OpenHardShop();
                    break;
                case TabType.Tab_3:
                    OpenHellShop();
                    break;
                default:
                    OpenNormalShop();
                    break;
            }
        }

        /// <summary>
        /// Replaces _serverShopItem with the advent reply's items and opens the single advent tab.
        /// </summary>
        private void SetAdventListItem(creatures.Response msg)
        {
            _serverShopItem.Clear();
            for (int i = 0; i < msg.shop_items.Count; i++)
            {
                ShopItemData shopItemData = new ShopItemData(msg.shop_items[i].shop_data_id, false, msg.shop_items[i].end_time);
                _serverShopItem.Add(shopItemData);
            }

            OpenAdventShop();
        }

        /// <summary>
        /// Replaces _serverShopItem with the guild reply's items, keeping shop_type for the RP
        /// tab's filter, then opens the tab that _tabType names, falling back to the GP tab.
        /// </summary>
        private void SetGuildListItem(creatures.Response msg)
        {
            _serverShopItem.Clear();
            for (int i = 0; i < msg.shop_items.Count; i++)
            {
                ShopItemData shopItemData = new ShopItemData(msg.shop_items[i].shop_data_id, false, msg.shop_items[i].end_time, msg.shop_items[i].shop_type);
                _serverShopItem.Add(shopItemData);
            }

            switch (_tabType)
            {
                case TabType.Tab_1:
                    OpenGpShop();
                    break;
                case TabType.Tab_2:
                    OpenRpShop();
                    break;
                case TabType.Tab_3:
                    OpenMasterShop();
                    break;
                default:
                    OpenGpShop();
                    break;
            }
        }

        /// <summary>
        /// Handler for the home button in the Contents scene. It closes every popup before opening
        /// ShopItemView.
        /// </summary>
        private void OpenShopItemView()
        {
            CloseAllPopup();
            ShopItemView shopItemView = (ShopItemView)ContentsViewBase.GetView(ViewNo.ShopItemView);
            shopItemView.OpenView();
        }

        /// <summary>
        /// The normal story shop lists table products only. Unlike the hard and hell tabs, it does
        /// not append server items.
        /// </summary>
        private void OpenNormalShop() // Story Mode
        {
            if (_tabTypePrev != TabType.Tab_1)
            {
                _tabType = TabType.Tab_1;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                List<int> itemNoList = TableShopMain.GetProductNoList((int)ShopCategory.NormalShop);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    tableShoplist.Add(shopItem);
                }

                _currentItemNoList.Clear();
                for (int i = 0; i < tableShoplist.Count; i++)
                {
                    _currentItemNoList.Add(tableShoplist[i]._tableNo);
                }
                SetDataListWithRefresh<ShopItemData>(ListPopupType.ShopItemSimpleInfo, tableShoplist);
                for (int i = 0; i < _simpleInfoList.Count; i++)
                {
                    SimpleInfoBase simpleInfoBase = _simpleInfoList[i];
                    ShopItemData shopItemData = simpleInfoBase.infoData as ShopItemData;
                    _simpleInfoList[i].name = shopItemData._tableNo.ToString();

                    bool isNotSale = TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");
                    if (isNotSale)
                    {
                        simpleInfoBase.SetSimpleInfoFuncUnit(this.OnNotSalePopup);
                    }
                    else
                    {
                        EventDelegate ed = new EventDelegate(this, "OnBuyItem");
                        ed.parameters[0].value = shopItemData;
                        ed.parameters[0].value = i;
                        simpleInfoBase.SetSimpleInfoFuncUnit(ed);
                    }
                }
            }
        }

        private void OpenHardShop() // Story Hard Mode
        {
            if (_tabTypePrev != TabType.Tab_2)
            {
                _tabType = TabType.Tab_2;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                List<int> itemNoList = TableShopMain.GetProductNoList((int)ShopCategory.HardMode);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    tableShoplist.Add(shopItem);
                }

                // Server items whose _shopType is 0 are appended after the table rows, so their
                // row indexes follow the table rows.
                foreach (var item in _serverShopItem)
                {
                    if (item._shopType == 0) tableShoplist.Add(item);
                }

                _currentItemNoList.Clear();
                for (int i = 0; i < tableShoplist.Count; i++)
                {
                    _currentItemNoList.Add(tableShoplist[i]._tableNo);
                }
                SetDataListWithRefresh<ShopItemData>(ListPopupType.ShopItemSimpleInfo, tableShoplist);
                for (int i = 0; i < _simpleInfoList.Count; i++)
                {
                    SimpleInfoBase simpleInfoBase = _simpleInfoList[i];
                    ShopItemData shopItemData = simpleInfoBase.infoData as ShopItemData;
                    _simpleInfoList[i].name = shopItemData._tableNo.ToString();

                    bool isNotSale = TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");
                    if (isNotSale)
                    {
                        simpleInfoBase.SetSimpleInfoFuncUnit(this.OnNotSalePopup);
                    }
                    else
                    {
                        EventDelegate ed = new EventDelegate(this, "OnBuyItem");
                        ed.parameters[0].value = shopItemData;
                        ed.parameters[0].value = i;
                        simpleInfoBase.SetSimpleInfoFuncUnit(ed);
                    }
                }
            }
        }

        private void OpenHellShop() // Story Hell Mode
        {
            if (_tabTypePrev != TabType.Tab_3)
            {
                _tabType = TabType.Tab_3;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                List<int> itemNoList = TableShopMain.GetProductNoList((int)ShopCategory.DCShop);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    tableShoplist.Add(shopItem);
                }

                // Only server items whose _shopType is 1 are appended to this tab.
                foreach (var item in _serverShopItem)
                {
                    if (item._shopType == 1) tableShoplist.Add(item);
                }

                _currentItemNoList.Clear();
                for (int i = 0; i < tableShoplist.Count; i++)
                {
                    _currentItemNoList.Add(tableShoplist[i]._tableNo);
                }
                SetDataListWithRefresh<ShopItemData>(ListPopupType.ShopItemSimpleInfo, tableShoplist);
                for (int i = 0; i < _simpleInfoList.Count; i++)
                {
                    SimpleInfoBase simpleInfoBase = _simpleInfoList[i];
                    ShopItemData shopItemData = simpleInfoBase.infoData as ShopItemData;
                    _simpleInfoList[i].name = shopItemData._tableNo.ToString();

                    bool isNotSale = TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");
                    if (isNotSale)
                    {
                        simpleInfoBase.SetSimpleInfoFuncUnit(this.OnNotSalePopup);
                    }
                    else
                    {
                        EventDelegate ed = new EventDelegate(this, "OnBuyItem");
                        ed.parameters[0].value = shopItemData;
                        ed.parameters[0].value = i;
                        simpleInfoBase.SetSimpleInfoFuncUnit(ed);
                    }
                }
            }
        }

        /// <summary>
        /// Advent lists its table products followed by every server advent item, with no filter.
        /// </summary>
        private void OpenAdventShop() // Adventure Mode
        {
            if (_tabTypePrev != TabType.Tab_1)
            {
                _tabType = TabType.Tab_1;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                List<int> itemNoList = TableShopMain.GetProductNoList((int)ShopCategory.ADShop);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    tableShoplist.Add(shopItem);
                }

                foreach (var item in _serverShopItem)
                    tableShoplist.Add(item);

                _currentItemNoList.Clear();
                for (int i = 0; i < tableShoplist.Count; i++)
                {
                    _currentItemNoList.Add(tableShoplist[i]._tableNo);
                }
                SetDataListWithRefresh<ShopItemData>(ListPopupType.ShopItemSimpleInfo, tableShoplist);
                for (int i = 0; i < _simpleInfoList.Count; i++)
                {
                    SimpleInfoBase simpleInfoBase = _simpleInfoList[i];
                    ShopItemData shopItemData = simpleInfoBase.infoData as ShopItemData;
                    _simpleInfoList[i].name = shopItemData._tableNo.ToString();
                    bool isNotSale = TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");
                    if (isNotSale)
                    {
                        simpleInfoBase.SetSimpleInfoFuncUnit(this.OnNotSalePopup);
                    }
                    else
                    {
                        EventDelegate ed = new EventDelegate(this, "OnBuyItem");
                        ed.parameters[0].value = shopItemData;
                        ed.parameters[0].value = i;
                        simpleInfoBase.SetSimpleInfoFuncUnit(ed);
                    }
                }

                // Opening the advent tab clears the user's advent flag and refreshes the new-icon
                // state on ShopItemView.
                StorageUser.instance.IsGetAdventShop = false;
                ShopItemView shopItemView = (ShopItemView)ContentsViewBase.GetView(ViewNo.ShopItemView);
                shopItemView.RefreshNewIcon();
            }
        }

        /// <summary>
        /// The GP tab lists table products only.
        /// </summary>
        private void OpenGpShop()
        {
            if (_tabTypePrev != TabType.Tab_1)
            {
                _tabType = TabType.Tab_1;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                List<int> itemNoList = TableShopMain.GetProductNoList((int)ShopCategory.Guild);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    tableShoplist.Add(shopItem);
                }
                _currentItemNoList.Clear();
                for (int i = 0; i < tableShoplist.Count; i++)
                {
                    _currentItemNoList.Add(tableShoplist[i]._tableNo);
                }
                SetDataListWithRefresh<ShopItemData>(ListPopupType.ShopItemSimpleInfo, tableShoplist);
                for (int i = 0; i < _simpleInfoList.Count; i++)
                {
                    SimpleInfoBase simpleInfoBase = _simpleInfoList[i];
                    ShopItemData shopItemData = simpleInfoBase.infoData as ShopItemData;
                    _simpleInfoList[i].name = shopItemData._tableNo.ToString();

                    bool isNotSale = TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");
                    if (isNotSale)
                    {
                        simpleInfoBase.SetSimpleInfoFuncUnit(this.OnNotSalePopup);
                    }
                    else
                    {
                        EventDelegate ed = new EventDelegate(this, "OnBuyItem");
                        ed.parameters[0].value = shopItemData;
                        ed.parameters[0].value = i;
                        simpleInfoBase.SetSimpleInfoFuncUnit(ed);
                    }
                }
            }
        }

        private void OpenRpShop()
        {
            if (_tabTypePrev != TabType.Tab_2)
            {
                _tabType = TabType.Tab_2;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                List<int> itemNoList = TableShopMain.GetProductNoList((int)ShopCategory.RpShop);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    tableShoplist.Add(shopItem);
                }

                foreach (var item in _serverShopItem)
                {
                    // Only server items whose _shopType is 2 are appended to the RP tab.
                    if (item._shopType == 2) tableShoplist.Add(item);
                }

                _currentItemNoList.Clear();
                for (int i = 0; i < tableShoplist.Count; i++)
                {
                    _currentItemNoList.Add(tableShoplist[i]._tableNo);
                }
                SetDataListWithRefresh<ShopItemData>(ListPopupType.ShopItemSimpleInfo, tableShoplist);
                for (int i = 0; i < _simpleInfoList.Count; i++)
                {
                    SimpleInfoBase simpleInfoBase = _simpleInfoList[i];
                    ShopItemData shopItemData = simpleInfoBase.infoData as ShopItemData;
                    _simpleInfoList[i].name = shopItemData._tableNo.ToString();
                    bool isNotSale = TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");

                    if (isNotSale)
                    {
                        simpleInfoBase.SetSimpleInfoFuncUnit(this.OnNotSalePopup);
                    }
                    else
                    {
                        EventDelegate ed = new EventDelegate(this, "OnBuyItem");
                        ed.parameters[0].value = shopItemData;
                        ed.parameters[0].value = i;
                        simpleInfoBase.SetSimpleInfoFuncUnit(ed);
                    }
                }
            }
        }

        /// <summary>
        /// Master guild tab. Members who are not guild master get OnNotMasterPopup on every row
        /// that is for sale. OnBuyItem makes its own master check for guild gift products on other
        /// tabs.
        /// </summary>
        private void OpenMasterShop()
        {
            if (_tabTypePrev != TabType.Tab_3)
            {
                _tabType = TabType.Tab_3;
                _tabTypePrev = _tabType;
                SetText();
                TabRefresh();
                List<int> itemNoList = TableShopMain.GetProductNoList((int)ShopCategory.MasterGuild);
                List<ShopItemData> tableShoplist = new List<ShopItemData>();
                for (int i = 0; i < itemNoList.Count; ++i)
                {
                    ShopItemData shopItem = new ShopItemData(itemNoList[i]);
                    tableShoplist.Add(shopItem);
                }

                _currentItemNoList.Clear();
                for (int i = 0; i < tableShoplist.Count; i++)
                {
                    _currentItemNoList.Add(tableShoplist[i]._tableNo);
                }
                SetDataListWithRefresh<ShopItemData>(ListPopupType.ShopItemSimpleInfo, tableShoplist);
                for (int i = 0; i < _simpleInfoList.Count; i++)
                {
                    SimpleInfoBase simpleInfoBase = _simpleInfoList[i];
                    ShopItemData shopItemData = simpleInfoBase.infoData as ShopItemData;
                    _simpleInfoList[i].name = shopItemData._tableNo.ToString();
                    bool isNotSale = TableShop.GetSaleType(shopItemData._tableNo).Contains("NotSale");
                    if (isNotSale)
                    {
                        simpleInfoBase.SetSimpleInfoFuncUnit(this.OnNotSalePopup);
                    }
                    else if (StorageUser.instance.guildData.memberType != GuildMemberLevel.Master)
                    {
                        simpleInfoBase.SetSimpleInfoFuncUnit(this.OnNotMasterPopup);
                    }
                    else
                    {
                        EventDelegate ed = new EventDelegate(this, "OnBuyItem");
                        ed.parameters[0].value = shopItemData;
                        ed.parameters[0].value = i;
                        simpleInfoBase.SetSimpleInfoFuncUnit(ed);
                    }
                }
            }
        }

        #endregion SetList

        #region Buy

        /// <summary>
        /// Checks run in order and stop at the first failure. The VIP level must enable the market.
        /// Gems must cover the cost; if not, a caution popup opens whose confirm goes to
        /// EnterGemShop. Last comes a confirmation showing the cost, whose confirm calls
        /// VipRefresh.
        /// </summary>
        private void VipRefreshCheckPopup()
        {
            if (TableVipBenefit.GetVipMarketEnable(StorageUser.instance.vipLevel) == 0)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_NotEnoughVip", "Cont_NotEnoughVipExplain");
                return;
            }

            if (TableShop.GetBuyCostAmount(_vipRefreshItemNo) > StorageUser.instance.gem)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGem", true);
                GlobalSystemPopup.SetConfirmationFunc(EnterGemShop);
                return;
            }

            // A cost of zero shows "Free"; any other cost shows the amount formatted by
            // AddThousandComma.
            string price = "Free";
            if (TableShop.GetBuyCostAmount(_vipRefreshItemNo) != 0)
                price = UI.AddThousandComma(TableShop.GetBuyCostAmount(_vipRefreshItemNo));

            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup(
                TableShop.GetProductName(_vipRefreshItemNo),
                TableShop.GetProductToolTip(_vipRefreshItemNo), true);
            GlobalSystemPopup.SetCostValue(price, TableShop.GetBuyCostType(_vipRefreshItemNo));
            GlobalSystemPopup.SetConfirmationFunc(VipRefresh);
        }

        /// <summary>
        /// Bound to rows whose sale type contains NotSale, and shows fixed text.
        /// </summary>
        private void OnNotSalePopup()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Coming soon!", "Not for sale", true);
        }

        private void OnNotEventPopup()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_NotSetEventGacha", "Cont_NotSetEventGacha");
        }

        private void OnNotMasterPopup()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_Caution", "Cont_UserCantPurchaseMasterGuild");
        }

        /// <summary>
        /// Stores the row index, then picks the ten-pull product: the CP streak gacha number when
        /// the row's item is CpGacha, otherwise the CP streak creature gacha number. The choice
        /// popup receives the row's product, that streak product and the free state, and routes its
        /// two buttons to OneCpGacha and TenCpGacha.
        /// </summary>
        private void OnCpSelectPopup(int order)
        {
            _selectedShopItem = order;

            int goldItemNo = 0;
            if (TableShop.GetItem(((ShopItemData)_simpleInfoList[_selectedShopItem].infoData)._tableNo) == ItemType.CpGacha)
            {
                goldItemNo = TableInitCost.GetCpStreakGachaItemNo(1);
            }
            else
            {
                goldItemNo = TableInitCost.GetCpStreakCreatureGachaItemNo(1);
            }
            CpGachaSelectPopup selectPopup = (CpGachaSelectPopup)PopupBase.GetPopup(PopupUINo.CpGachaSelectPopup);
            selectPopup.OpenPopup(true);
            selectPopup.SetPopup(((ShopItemData)_simpleInfoList[_selectedShopItem].infoData)._tableNo, goldItemNo, FreeBuyCheck(_selectedShopItem));
            selectPopup.SetButtonDelegate(OneCpGacha, TenCpGacha);
        }

        /// <summary>
        /// Buys the selected row's own product, free when FreeBuyCheck allows it.
        /// </summary>
        private void OneCpGacha()
        {
            ShopItemData data = (ShopItemData)_simpleInfoList[_selectedShopItem].infoData;
            BuyCpGacha(data, FreeBuyCheck(_selectedShopItem));
        }

        /// <summary>
        /// Repeats OnCpSelectPopup's choice of streak product and buys it as a new ShopItemData.
        /// This purchase is always paid.
        /// </summary>
        private void TenCpGacha()
        {
            int goldItemNo = 0;
            if (TableShop.GetItem(((ShopItemData)_simpleInfoList[_selectedShopItem].infoData)._tableNo) == ItemType.CpGacha)
            {
                goldItemNo = TableInitCost.GetCpStreakGachaItemNo(1);
            }
            else
            {
                goldItemNo = TableInitCost.GetCpStreakCreatureGachaItemNo(1);
            }
            ShopItemData data = new ShopItemData(goldItemNo);
            BuyCpGacha(data, false);
        }

        /// <summary>
        /// A false result from LackGoodsCheck is treated as not having enough currency and stops a
        /// paid purchase. Free purchases skip this check.
        /// </summary>
        private void BuyCpGacha(ShopItemData data, bool isFree)
        {
            if (!isFree && !Util.GameContents.LackGoodsCheck(data._tableNo))
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup(TableShop.GetProductName(data._tableNo), Localization.Get("kInsufficientCp"));
                return;
            }

            // Gold products are refused when gold is already at the cap or would reach it. With a
            // cap of 1,000,000, gold at 980,000 and a 20,000 gold product, the total 1,000,000
            // meets the cap and the purchase is blocked.
            if (TableShop.GetItem(data._tableNo) == ItemType.Gold)
            {
                if (TableInitData.GetUserGoldMaxLimit(1) <= StorageUser.instance.gold ||
                    TableInitData.GetUserGoldMaxLimit(1) <= StorageUser.instance.gold + TableShop.GetItemValue(data._tableNo))
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_CannotBuyProduct", "Cont_CannotBuyGoldExplain");
                    return;
                }
            }

            // Free purchases pass the row index to FreeProductBuy; paid ones pass -1 to
            // ProductBuy. When either returns false, OpenShop switches to the linked shop.
            if (isFree)
            {
                if (!PurchaseManager.instance.FreeProductBuy(data._tableNo, ReponseBuyItem, _selectedShopItem))
                    OpenShop(data._tableNo);
            }
            else
            {
                if (!PurchaseManager.instance.ProductBuy(data._tableNo, ReponseBuyItem, -1))
                    OpenShop(data._tableNo);
            }
        }

        /// <summary>
        /// Looks up the shop linked to a product. It reopens this popup there when the category is
        /// GoldShop or has a numeric value from 1 through 6; any other category leaves the popup
        /// unchanged. OpenPopup(type) reruns SetCategoryType and SetPopup, so the list is rebuilt.
        /// </summary>
        private void OpenShop(int shopNo)
        {
            ShopCategory type = TableShop.GetLinkedShop(shopNo);
            if (type == ShopCategory.GoldShop || ((int)type > 0 && (int)type <= 6))
                OpenPopup(type);
        }

        /// <summary>
        /// Checks a gacha row and builds the confirmation popup. It stops silently on sold-out
        /// rows, with a caution on a retention gem that may not be bought again, and on the gold
        /// cap. FreeBuyCheck decides whether the popup shows a cost, a shortage warning or Free.
        /// </summary>
        private void OnBuyGachaItem(int order)
        {
            _selectedShopItem = order;
            ShopItemData shopItemData = (ShopItemData)_simpleInfoList[order].infoData;
            if (shopItemData._isSoldOut)
                return;

            // _isRetentionEvent is false once more than one monthly day remains or a retention gem
            // was bought in this popup.
            if (TableShop.GetItem(shopItemData._tableNo) == ItemType.RetentionGem && !_isRetentionEvent)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CautionAlreadyBuy25DaysGem");
                return;
            }

            if (TableShop.GetItem(shopItemData._tableNo) == ItemType.Gold)
            {
                if (TableInitData.GetUserGoldMaxLimit(1) <= StorageUser.instance.gold ||
                    TableInitData.GetUserGoldMaxLimit(1) <= StorageUser.instance.gold + TableShop.GetItemValue(shopItemData._tableNo))
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_CannotBuyProduct", "Cont_CannotBuyGoldExplain");
                    return;
                }
            }

            // The description starts as the product tooltip. It then gains either a warning line,
            // for a paid purchase short of currency, or the purchase prompt. A gold-cap notice is
            // added when a CP-priced product is bought while gold is already at the cap.
            string description = Util.Text.StringFormat(TableShop.GetProductToolTip(shopItemData._tableNo));
            ItemType costItem = TableShop.GetBuyCostType(shopItemData._tableNo);
            if (!FreeBuyCheck(_selectedShopItem))
            {
                if (!Util.GameContents.LackGoodsCheck(shopItemData._tableNo))
                {
                    string costValue = costItem.ToString();
                    // For currencies other than gem and gold, the warning text is the key
                    // "kInsufficient" followed by the cost type's name, added without
                    // localization.
                    string lackMent = "kInsufficient" + costValue;
                    if (costItem == ItemType.Gem)
                        lackMent = Localization.Get("Cont_NotEnoughGem");
                    else if (costItem == ItemType.Gold)
                        lackMent = Localization.Get("Cont_NotEnoughGold");

                    string warning = Util.Text.StringFormat("\n\n", "[ff0000]", lackMent);
                    description = Util.Text.StringFormat(description, warning);
                }
                else
                {
                    description = Util.Text.StringFormat(description, "\n\n", Localization.Get("Cont_BuyShopProduct"));
                    if (costItem == ItemType.Cp && TableInitData.GetUserGoldMaxLimit(1) <= StorageUser.instance.gold)
                    {
                        description = Util.Text.StringFormat(description, "\n", Localization.Get("Cont_CannotAcquiredGold"));
                    }
                }
            }
            else
            {
                description = Util.Text.StringFormat(description, "\n\n", Localization.Get("Cont_BuyShopProduct"));
                if (costItem == ItemType.Cp && TableInitData.GetUserGoldMaxLimit(1) <= StorageUser.instance.gold)
                {
                    description = Util.Text.StringFormat(description, "\n", Localization.Get("Cont_CannotAcquiredGold"));
                }
            }

            // For the event gacha product, the prompt alone replaces the whole text built above.
            if (TableInitData.GetEventGachaShopNo(1) == shopItemData._tableNo)
                description = Localization.Get("Cont_BuyShopProduct");

            GlobalSystemPopup.OpenPopup();
            // If the purchase is paid and short of currency, the popup only informs when the
            // product has no linked shop. When it has one, confirming still calls SendBuyItem,
            // where a false ProductBuy leads to OpenShop. A paid purchase with enough currency
            // shows its cost; a free one shows Free.
            if (!FreeBuyCheck(_selectedShopItem))
            {
                if (!Util.GameContents.LackGoodsCheck(shopItemData._tableNo))
                {
                    if (TableShop.GetLinkedShop(shopItemData._tableNo) == 0)
                    {
                        GlobalSystemPopup.SetPopup(TableShop.GetProductName(shopItemData._tableNo), description);
                    }
                    else
                    {
                        GlobalSystemPopup.SetPopup(TableShop.GetProductName(shopItemData._tableNo), description, true);
                        GlobalSystemPopup.SetConfirmationFunc(this.SendBuyItem);
                    }
                }
                else
                {
                    string cost = "Free";
                    if (TableShop.GetBuyCostAmount(shopItemData._tableNo) != 0)
                        cost = UI.AddThousandComma(TableShop.GetBuyCostAmount(shopItemData._tableNo));

                    GlobalSystemPopup.SetPopup(TableShop.GetProductName(shopItemData._tableNo), description, true);
                    GlobalSystemPopup.SetCostValue(cost, TableShop.GetBuyCostType(shopItemData._tableNo));
                    GlobalSystemPopup.SetConfirmationFunc(this.SendBuyItem);
                }
            }
            else
            {
                GlobalSystemPopup.SetPopup(TableShop.GetProductName(shopItemData._tableNo), description, true);
                GlobalSystemPopup.SetCostValue("Free", TableShop.GetBuyCostType(shopItemData._tableNo));
                GlobalSystemPopup.SetConfirmationFunc(this.SendBuyItem);
            }
        }

        /// <summary>
        /// Returns true only for the Gamble shop and only when the given number is 0 or 1. The row
        /// at _selectedShopItem then counts as free when its timer value is at or below zero and
        /// its timer object is active. For example, order 1 with the timer at 0 and shown gives
        /// true, and order 2 always gives false. Every caller passes _selectedShopItem.
        /// </summary>
        private bool FreeBuyCheck(int _select_number)
        {
            bool _isok = false;
            if (_shopType == ShopType.Gamble)
            {
                ShopGembleSimpleInfo _info = null;
                if (_select_number == 0 || _select_number == 1)
                {
                    _info = (ShopGembleSimpleInfo)_simpleInfoList[_selectedShopItem];
                }
                if (_info != null && _info.FreeGemTimeValue <= 0
                    && _info.FreeGemTime.gameObject.activeSelf)
                {
                    _isok = true;
                }
            }
            return _isok;
        }

        /// <summary>
        /// Checks run in a fixed order, and each stops the purchase on failure: VIP market access
        /// for VIP-group products, sold out (silently), a retention gem already held, a guild gift
        /// bought by a non-master, and the gold cap. The popup is opened before its text is built.
        /// </summary>
        private void OnBuyItem(int order)
        {
            _selectedShopItem = order;
            ShopItemData shopItemData = (ShopItemData)_simpleInfoList[order].infoData;

            if (TableShop.GetShopEventGroup(shopItemData._tableNo) == ProductType.Vip &&
                TableVipBenefit.GetVipMarketEnable(StorageUser.instance.vipLevel) == 0)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_NotEnoughVip", "Cont_NotEnoughVipExplain");
                return;
            }

            if (shopItemData._isSoldOut)
                return;

            if (shopItemData._isRetentionGemSoldOut)
            {
                GlobalSystemPopup.OpenPopup();
                // The warning receives remainMonthlyItemDays plus one; for example, 3 remaining
                // days are passed as 4.
                GlobalSystemPopup.SetPopup("Title_Caution", Util.Localize.GetLocalizeText("Cont_PurchaseRetentionGemWarning", StorageUser.instance.remainMonthlyItemDays + 1));
                return;
            }

            if (TableShop.GetShopEventGroup(shopItemData._tableNo) == ProductType.GuildGift && StorageUser.instance.guildData.memberType != GuildMemberLevel.Master)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_UserCantPurchaseMasterGuild");
                return;
            }

            ItemType curItem = TableShop.GetItem(shopItemData._tableNo);
            if (curItem == ItemType.Gold)
            {
                if (TableInitData.GetUserGoldMaxLimit(1) <= StorageUser.instance.gold ||
                    TableInitData.GetUserGoldMaxLimit(1) <= StorageUser.instance.gold + TableShop.GetItemValue(shopItemData._tableNo))
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_CannotBuyProduct", "Cont_CannotBuyGoldExplain");
                    return;
                }
            }
            GlobalSystemPopup.OpenPopup();

            string description = Util.Text.StringFormat(TableShop.GetProductToolTip(shopItemData._tableNo));
            // Unlike OnBuyGachaItem, the shortage warning here always uses the kInsufficient key
            // plus the cost type name, even for gems and gold.
            if (!Util.GameContents.LackGoodsCheck(shopItemData._tableNo))
            {
                string costValue = TableShop.GetBuyCostType(shopItemData._tableNo).ToString();
                string lackMent = "kInsufficient" + costValue;
                string warning = Util.Text.StringFormat("\n\n", "[ff0000]", lackMent);
                description = Util.Text.StringFormat(description, warning);

                if (TableShop.GetLinkedShop(shopItemData._tableNo) == 0)
                {
                    GlobalSystemPopup.SetPopup(TableShop.GetProductName(shopItemData._tableNo), description);
                }
                else
                {
                    GlobalSystemPopup.SetPopup(TableShop.GetProductName(shopItemData._tableNo), description, true);
                    GlobalSystemPopup.SetConfirmationFunc(this.SendBuyItem);
                }
            }
            else
            {
                description = Util.Text.StringFormat(description, "\n\n", Localization.Get("Cont_BuyShopProduct"));

                string cost = "Free";
                if (TableShop.GetBuyCostAmount(shopItemData._tableNo) != 0)
                    cost = UI.AddThousandComma(TableShop.GetBuyCostAmount(shopItemData._tableNo));

                GlobalSystemPopup.SetPopup(TableShop.GetProductName(shopItemData._tableNo), description, true);
                GlobalSystemPopup.SetCostValue(cost, TableShop.GetBuyCostType(shopItemData._tableNo));
                GlobalSystemPopup.SetConfirmationFunc(this.SendBuyItem);
            }
        }

        /// <summary>
        /// Confirmation callback of the purchase popups. Story products are always bought as paid;
        /// every other shop type asks FreeBuyCheck. Both paths pass _selectedShopItem, and a false
        /// return sends the user to the linked shop through OpenShop.
        /// </summary>
        private void SendBuyItem()
        {
            switch (_shopType)
            {
                case ShopType.Gamble:
                case ShopType.Charge:
                case ShopType.VipEvent:
                case ShopType.Advent:
                case ShopType.Guild:
                    bool isFree = FreeBuyCheck(_selectedShopItem);

                    if (!isFree)
                    {
                        ShopItemData data = (ShopItemData)_simpleInfoList[_selectedShopItem].infoData;
                        if (!PurchaseManager.instance.ProductBuy(data._tableNo, ReponseBuyItem, _selectedShopItem))
                            OpenShop(data._tableNo);
                    }
                    else
                    {
                        ShopItemData data = (ShopItemData)_simpleInfoList[_selectedShopItem].infoData;
                        if (!PurchaseManager.instance.FreeProductBuy(data._tableNo, ReponseBuyItem, _selectedShopItem))
                            OpenShop(data._tableNo);
                    }

                    // These tutorial steps are completed whether or not the buy call returned
                    // true. After FirstContents, each purchase completes at most one step:
                    // FirstCpGamble first, then FirstGemGamble on a later purchase.
                    if (StorageScenario.instance.IsCompletedTutorial(TutorialNo.FirstContents))
                    {
                        if (!StorageScenario.instance.IsCompletedTutorial(TutorialNo.FirstCpGamble))
                        {
                            StorageScenario.instance.CompleteTutorial(TutorialNo.FirstCpGamble);
                            TutorialHandler.instance.ForceCloseTutorialButton();
                        }
                        else if (!StorageScenario.instance.IsCompletedTutorial(TutorialNo.FirstGemGamble))
                        {
                            StorageScenario.instance.CompleteTutorial(TutorialNo.FirstGemGamble);
                            TutorialHandler.instance.ForceCloseTutorialButton();
                        }
                    }
                    // The item tutorial is completed when it is the current tutorial at the moment
                    // of any non-story purchase.
                    if (TutorialHandler.instance.currentTutorialNo == TutorialNo.ItemTutorial)
                    {
                        StorageScenario.instance.CompleteTutorial(TutorialNo.ItemTutorial);
                    }
                    break;
                case ShopType.Story:
                    ShopItemData data2 = (ShopItemData)_simpleInfoList[_selectedShopItem].infoData;
                    if (!PurchaseManager.instance.ProductBuy(data2._tableNo, ReponseBuyItem, _selectedShopItem))
                        OpenShop(data2._tableNo);
                    break;
            }
        }

        #endregion Buy

        /// <summary>
        /// Reply handler for every purchase made from this popup. It updates the free gacha timers,
        /// adds rewards to StorageUser and opens the result popup that fits the product. It then
        /// sets the spent currency from the server values and refreshes the rows and counters.
        /// </summary>
        private void ReponseBuyItem(creatures.Response msg)
        {
            // The VIP refresh reply only updates gems and reloads the VIP list. The usual reward
            // handling is skipped.
            if (_isVipRefresh)
            {
                StorageUser.instance.gem = msg.server_gem;
                ContentsViewBase._topUserInfo.RefreshData(ItemType.Gem);
                SetText();
                TabRefresh();
                SendGetVipList();
                _isVipRefresh = false;
                return;
            }

            // Replies for products not in the current list are ignored, except the two CP streak
            // gachas. Those are bought through the choice popup and are not rows themselves.
            if (!_currentItemNoList.Contains(PurchaseManager.lastPurchaseItemNo) &&
                TableInitCost.GetCpStreakGachaItemNo(1) != PurchaseManager.lastPurchaseItemNo &&
                TableInitCost.GetCpStreakCreatureGachaItemNo(1) != PurchaseManager.lastPurchaseItemNo)
                return;

            // Free gacha rows: the reply's remaining time for the current gamble tab updates the
            // row at index 1, one of the two rows FreeBuyCheck can treat as free.
            if (this._shopType == ShopType.Gamble)
            {
                ShopGembleSimpleInfo freeInfo;
                if (_tabType == TabType.Tab_1)
                {
                    // A time of zero or less means the free pull is available: the free text turns
                    // on and the flag is set. A positive time shows the countdown instead; if the
                    // flag was set and push is enabled, a local push is scheduled.
                    if (msg.gem_free_gacha_remain_time <= 0)
                    {
                        freeInfo = (ShopGembleSimpleInfo)_simpleInfoList[1];
                        freeInfo.FreeTextOn();
                        freeInfo.FreeText01(false);
                        freeInfo.FreeGemTime.gameObject.SetActive(true);
                        m_bGemFreeCheck = true;
                    }
                    else
                    {
                        freeInfo = (ShopGembleSimpleInfo)_simpleInfoList[1];
                        freeInfo.FreeText01(true);
                        freeInfo.FreeGemTimeValue = msg.gem_free_gacha_remain_time;
                        freeInfo.FreeGemTime.gameObject.SetActive(true);
                        if (m_bGemFreeCheck && StorageGameOption.instance.isPushOn)
                        {
                            ServiceModule.AddLocalPushFreeGemGacha();
                        }
                        m_bGemFreeCheck = false;
                    }
                }
                else if (_tabType == TabType.Tab_2)
                {
                    if (msg.gem_free_item_gacha_remain_time <= 0)
                    {
                        freeInfo = (ShopGembleSimpleInfo)_simpleInfoList[1];
                        freeInfo.FreeTextOn();
                        freeInfo.FreeText01(false);
                        freeInfo.FreeGemTime.gameObject.SetActive(true);
                        m_bGemFreeItemCheck = true;
                    }
                    else
                    {
                        freeInfo = (ShopGembleSimpleInfo)_simpleInfoList[1];
                        freeInfo.FreeText01(true);
                        freeInfo.FreeGemTimeValue = msg.gem_free_item_gacha_remain_time;
                        freeInfo.FreeGemTime.gameObject.SetActive(true);
                        if (m_bGemFreeItemCheck && StorageGameOption.instance.isPushOn)
                        {
                            ServiceModule.AddLocalPushFreeGemGacha();
                        }
                        m_bGemFreeItemCheck = false;
                    }
                }
                else if (_tabType == TabType.Tab_3)
                {
                    if (msg.cp_free_gacha_remain_time <= 0)
                    {
                        freeInfo = (ShopGembleSimpleInfo)_simpleInfoList[1];
                        freeInfo.FreeTextOn();
                        freeInfo.FreeText01(false);
                        freeInfo.FreeGemTime.gameObject.SetActive(true);
                        m_bCpFreeCheck = true;
                    }
                    else
                    {
                        freeInfo = (ShopGembleSimpleInfo)_simpleInfoList[1];
                        freeInfo.FreeText01(true);
                        freeInfo.FreeGemTimeValue = msg.cp_free_gacha_remain_time;
                        freeInfo.FreeGemTime.gameObject.SetActive(true);
                        if (m_bCpFreeCheck && StorageGameOption.instance.isPushOn)
                        {
                            ServiceModule.AddLocalPushFreeCpGacha();
                        }
                        m_bCpFreeCheck = false;
                    }
                }
            }

            // The product is looked up from the selected row, so _selectedShopItem must still
            // point at the row that started the purchase. For a ten-pull, that is the row whose
            // choice popup was opened.
            ShopItemData shopItemData = (ShopItemData)_simpleInfoList[_selectedShopItem].infoData;
            TableShopData data = TableShop.GetData(shopItemData._tableNo);

            // 첫 구매 체크
            StorageUser.instance.first_purchase_event = msg.is_first_purchase_event;

            List<CreatureData> creatureList = new List<CreatureData>();
            List<ItemData> itemList = new List<ItemData>();

            // Each reward is sorted by the product's item type: creature gachas add creatures,
            // item gachas add items marked as new, and anything else goes through AddReward.
            for (int i = 0; i < msg.rewards.Count; i++)
            {
                if (data.item == ItemType.Gacha || data.item == ItemType.StreakGacha || data.item == ItemType.GachaTicket)
                {
                    creatures.Creature creature = msg.rewards[i].creature;
                    CreatureData newCreature = StorageUser.instance.AddCreature(creature.creature_id, creature.creature_data_id, creature.level, creature.exp, creature.skill_level);
                    creatureList.Add(newCreature);
                }
                else if (data.item == ItemType.CpGacha)
                {
                    // For CpGacha and EventGacha, only rewards of type Cp carry a creature; other
                    // reward types are not added in this loop.
                    if (msg.rewards[i].type == (int)ItemType.Cp)
                    {
                        creatures.Creature creature = msg.rewards[i].creature;
                        CreatureData newCreature = StorageUser.instance.AddCreature(creature.creature_id, creature.creature_data_id, creature.level, creature.exp, creature.skill_level);
                        creatureList.Add(newCreature);
                    }
                }
                else if (data.item == ItemType.EventGacha)
                {
                    if (msg.rewards[i].type == (int)ItemType.Cp)
                    {
                        creatures.Creature creature = msg.rewards[i].creature;
                        CreatureData newCreature = StorageUser.instance.AddCreature(creature.creature_id, creature.creature_data_id, creature.level, creature.exp, creature.skill_level);
                        creatureList.Add(newCreature);
                    }
                }
                else if (data.item == ItemType.ItemGacha || data.item == ItemType.StreakItemGacha || data.item == ItemType.EventItemGacha || data.item == ItemType.ItemGachaTicket)
                {
                    creatures.Item item = msg.rewards[i].item;
                    ItemData newItem = StorageUser.instance.AddItem(item);
                    StorageUser.instance.AddCreatureItemForNewMark(newItem);
                    itemList.Add(newItem);
                }
                else
                {
                    // For any other product, each reward is added through AddReward and the
                    // purchased popup is opened again for each one.
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_PurchasedItem", "Cont_PurchasedItem");
                    StorageUser.instance.AddReward(msg.rewards[i]);
                }
            }

            // A guild gold purchase with no rewards still gets the purchased popup, since the loop
            // above showed nothing.
            if (data.buyCostType == ItemType.GuildGold && msg.rewards.Count == 0)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_PurchasedItem", "Cont_PurchasedItem");
            }

            // Each result popup reopens this shop through OpenPopup when it closes. Tickets show
            // their first result with NoRetry.
            if (TableShop.GetItem(shopItemData._tableNo) == ItemType.GachaTicket)
            {
                if (creatureList.Count > 0)
                {
                    GambleDirectionPopup result = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
                    result.OpenDirection(GambleType.NoRetry, creatureList[0]);
                    result.SetCloseAfterFunc(OpenPopup);
                }
            }
            else if (TableShop.GetItem(shopItemData._tableNo) == ItemType.ItemGachaTicket)
            {
                if (itemList.Count > 0)
                {
                    ItemGambleDirectionPopup result = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
                    result.OpenDirection(GambleType.NoRetry, itemList[0]);
                    result.SetCloseAfterFunc(OpenPopup);
                }
            }
            else if (data.item == ItemType.CpGacha)
            {
                // The CP streak gacha shows every reward in the big CP popup. A single CP pull
                // uses the raid popup with the first creature, or with the first reward's type and
                // value when no creature came.
                if (TableInitCost.GetCpStreakGachaItemNo(1) == PurchaseManager.lastPurchaseItemNo)
                {
                    BigCpGamebleDirectionPopup result = (BigCpGamebleDirectionPopup)PopupBase.GetPopup(PopupUINo.BigCpGambleDirectionPopup);
                    result.OpenDirection(msg.rewards);
                    result.SetCloseAfterFunc(OpenPopup);
                }
                else
                {
                    RaidGambleDirectionPopup result = (RaidGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.RaidGambleDirectionPopup);
                    if (0 < creatureList.Count)
                    {
                        result.OpenDirection(creatureList[0]);
                        result.SetCloseAfterFunc(OpenPopup);
                    }
                    else
                    {
                        // This branch reads msg.rewards[0], so it needs at least one reward in the
                        // reply.
                        result.OpenDirection((ItemType)msg.rewards[0].type, msg.rewards[0].value);
                        result.SetCloseAfterFunc(OpenPopup);
                    }
                }
            }
            else if (data.item == ItemType.ItemGacha || data.item == ItemType.StreakItemGacha)
            {
                // Item gacha: several items go to the big popup. A single item uses NoRetry when
                // free, otherwise the cost type's numeric value cast to GambleType, along with the
                // continue gem cost.
                if (itemList.Count > 0)
                {
                    if (itemList.Count > 1)
                    {
                        ItemBigGambleDirectionPopup result = (ItemBigGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemBigGambleDirectionPopup);
                        result.OpenDirection(itemList);
                        result.SetCloseAfterFunc(OpenPopup);
                    }
                    else
                    {
                        if (FreeBuyCheck(_selectedShopItem))
                        {
                            ItemGambleDirectionPopup result = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
                            result.OpenDirection(GambleType.NoRetry, itemList[0], TableInitCost.GetContinueItemGachaGem(1));
                            result.SetCloseAfterFunc(OpenPopup);
                        }
                        else
                        {
                            ItemGambleDirectionPopup result = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
                            result.OpenDirection((GambleType)data.buyCostType, itemList[0], TableInitCost.GetContinueItemGachaGem(1));
                            result.SetCloseAfterFunc(OpenPopup);
                        }
                    }
                }
            }
            else if (data.item == ItemType.EventItemGacha)
            {
                if (itemList.Count > 0)
                {
                    ItemGambleDirectionPopup result = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
                    // Event item gacha passes its shop number to the direction popup together with
                    // the first item.
                    result.OpenDirection(GambleType.EventGamble, itemList[0], shopItemData._tableNo);
                    result.SetCloseAfterFunc(OpenPopup);
                }
            }
            else if (data.item == ItemType.EventGacha)
            {
                if (creatureList.Count > 0)
                {
                    GambleDirectionPopup result = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
                    // Event creature gacha passes the row's displayed price to the direction
                    // popup.
                    result.OpenDirection(GambleType.EventGamble, creatureList[0], ((ShopGembleSimpleInfo)_simpleInfoList[_selectedShopItem]).GetpriceText());
                    result.SetCloseAfterFunc(OpenPopup);
                }
            }
            else
            {
                // For the remaining creature products, the CP streak creature gacha gets the big
                // CP popup and several creatures get the big popup. A single creature uses NoRetry
                // when free or CP-priced, otherwise the cost type cast to GambleType.
                if (creatureList.Count > 0)
                {
                    if (TableInitCost.GetCpStreakCreatureGachaItemNo(1) == PurchaseManager.lastPurchaseItemNo)
                    {
                        BigCpGamebleDirectionPopup result = (BigCpGamebleDirectionPopup)PopupBase.GetPopup(PopupUINo.BigCpGambleDirectionPopup);
                        result.OpenDirection(msg.rewards);
                        result.SetCloseAfterFunc(OpenPopup);
                    }
                    else
                    {
                        if (1 < creatureList.Count)
                        {
                            BigGambleDirectionPopup result = (BigGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.BigGambleDirectionPopup);
                            result.OpenDirection(creatureList);
                            result.SetCloseAfterFunc(OpenPopup);
                        }
                        else
                        {
                            if (FreeBuyCheck(_selectedShopItem))
                            {
                                GambleDirectionPopup result = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
                                result.OpenDirection(GambleType.NoRetry, creatureList[0]);
                                result.SetCloseAfterFunc(OpenPopup);
                            }
                            else
                            {
                                if (data.buyCostType == ItemType.Cp)
                                {
                                    GambleDirectionPopup result = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
                                    result.OpenDirection(GambleType.NoRetry, creatureList[0]);
                                    result.SetCloseAfterFunc(OpenPopup);
                                }
                                else
                                {
                                    GambleDirectionPopup result = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
                                    result.OpenDirection((GambleType)data.buyCostType, creatureList[0]);
                                    result.SetCloseAfterFunc(OpenPopup);
                                }
                            }
                        }
                    }
                }
            }

            // The spent currency is set from the server's totals rather than computed locally.
            // refreshItem tells the top bar which counter to redraw, and stays None for cost types
            // not listed here.
            ItemType refreshItem = ItemType.None;
            switch (data.buyCostType)
            {
                case ItemType.Gem:
                    StorageUser.instance.gem = msg.server_gem;
                    refreshItem = ItemType.Gem;
                    break;

                case ItemType.Gold:
                    StorageUser.instance.gold = msg.server_gold;
                    refreshItem = ItemType.Gold;
                    break;

                // CP costs also set action points and gold from the reply.
                case ItemType.Cp:
                    StorageUser.instance.actionPoint = msg.server_ap;
                    StorageUser.instance.creaturePoint = msg.server_cp;
                    StorageUser.instance.gold = msg.server_gold;
                    refreshItem = ItemType.Cp;
                    break;

                case ItemType.SweepTicket:
                    StorageUser.instance.creaturePoint = msg.server_sweep_ticket;
                    refreshItem = ItemType.SweepTicket;
                    break;

                case ItemType.Token:
                    StorageUser.instance.token = msg.server_token;
                    refreshItem = ItemType.Token;
                    break;

                case ItemType.DC:
                    StorageUser.instance.crystal = msg.server_crystal;
                    refreshItem = ItemType.DC;
                    break;

                case ItemType.AD:
                    StorageUser.instance.adventPoint = msg.server_advent_point;
                    refreshItem = ItemType.AD;
                    break;

                case ItemType.GuildGold:
                    StorageUser.instance.guildData.guildGold = msg.server_guild_gold;
                    refreshItem = ItemType.GuildGold;
                    break;

                case ItemType.Gp:
                    StorageUser.instance.guildPoint = msg.server_guild_point;
                    refreshItem = ItemType.Gp;
                    break;

                case ItemType.RP:
                    StorageUser.instance.guildRaidPoint = msg.server_raid_point;
                    refreshItem = ItemType.RP;
                    break;

                case ItemType.RetentionGem:
                    StorageUser.instance.gem = msg.server_gem;
                    _isRetentionEvent = false;
                    refreshItem = ItemType.Gem;
                    break;
            }

            // Buying the retention gem resets the remaining days from the retention table and
            // refreshes the main view's buttons. It then forces the charge tab to rebuild, through
            // _tabTypePrev = NONE, so the retention row shows its new state.
            if (data.item == ItemType.RetentionGem)
            {
                StorageUser.instance.gem = msg.server_gem;
                _isRetentionEvent = false;
                refreshItem = ItemType.Gem;
                StorageUser.instance.remainMonthlyItemDays = TableRetentionItem.GetRetentionDay(TableInitData.GetMonthlyRewardNo(1));
                MainUIView mainUIView = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
                mainUIView.RefreshDailyGemButton();
                mainUIView.RefreshLeftButton();
                _tabTypePrev = TabType.NONE;
                OpenCharge();
            }

            ContentsViewBase._topUserInfo.RefreshData(refreshItem, data.item);

            // The server's vip_purchase_result decides whether the bought row now shows as sold
            // out, and the refresh loop redraws every row.
            shopItemData._isSoldOut = msg.vip_purchase_result;

            for (int i = 0; i < _simpleInfoList.Count; i++)
            {
                _simpleInfoList[i].RefreshSimpleInfo();
            }

            // Cash purchases leave the stored free gacha times alone. Every other purchase copies
            // all three times from the reply and refreshes the menu icons.
            if (data.buyCostType != ItemType.Cash)
            {
                StorageUser.instance.freeCpGachaTime = msg.cp_free_gacha_remain_time;
                StorageUser.instance.freeGemGachaTime = msg.gem_free_gacha_remain_time;
                StorageUser.instance.freeGemItemGachaTime = msg.gem_free_item_gacha_remain_time;
                ContentsViewBase._tabView.MenuIconRefresh();
            }
            ContentsViewBase._topUserInfo.RefreshData();
            ShopItemView shopItemView = (ShopItemView)ContentsViewBase.GetView(ViewNo.ShopItemView);
            shopItemView.RefreshNewIcon();
            SetText();

            // After an achievement package purchase, the package data is requested again from the
            // server.
            if (data.item == ItemType.AchievePackageItem)
                SendBuyPackage();
        }

        #region AchievePackage

        /// <summary>
        /// Requests the achievement package data. The reply goes to ResponseAttainmentPackageData.
        /// </summary>
        private void SendBuyPackage()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            SendGameServer(C2S_Command.GET_ACHIEVE_PACKAGE, request, ResponseAttainmentPackageData, false);
        }

        /// <summary>
        /// Rebuilds both package lists from scratch, and drops entries of any other package_type.
        /// It then shows the purchased popup and forces the charge tab to rebuild.
        /// </summary>
        private void ResponseAttainmentPackageData(creatures.Response msg)
        {
            StorageUser.instance.rankupPackageDataList.Clear();
            StorageUser.instance.adventurePackageDataList.Clear();
            for (int i = 0; i < msg.buy_package_info.Count; i++)
            {
                if (msg.buy_package_info[i].package_type == (int)PackageType.RankUp)
                    StorageUser.instance.rankupPackageDataList.Add(msg.buy_package_info[i]);
                else if (msg.buy_package_info[i].package_type == (int)PackageType.Adventure)
                    StorageUser.instance.adventurePackageDataList.Add(msg.buy_package_info[i]);
            }

            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_PurchasedItem", "Cont_PurchasedItem");
            _tabTypePrev = TabType.NONE;
            OpenCharge();
        }

        #endregion AchievePackage

        #region Event

        /// <summary>
        /// Requests the event shop items, handled by ResponseEventShopItemList.
        /// </summary>
        private void SendGetEventList()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_SHOP_ITEMS, request, ResponseEventShopItemList);
        }

        /// <summary>
        /// An empty reply opens the not-set popup, whose close switches to the VIP tab. The empty
        /// list still reaches SetChargeList below, so the rows are cleared.
        /// </summary>
        public void ResponseEventShopItemList(creatures.Response msg)
        {
            if (msg.shop_items.Count == 0)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_EventShop", "Cont_NotSetEventGacha");
                GlobalSystemPopup.SetCloseAfterFunc(this.OpenVip);
            }

            // Event rows carry their end time but no sold-out state.
            List<ShopItemData> shopItemList = new List<ShopItemData>();
            for (int i = 0; i < msg.shop_items.Count; i++)
            {
                ShopItemData shopItemData = new ShopItemData(msg.shop_items[i].shop_data_id, false, msg.shop_items[i].end_time);
                shopItemList.Add(shopItemData);
            }

            SetChargeList(shopItemList);
        }

        #endregion Event

        #region Vip

        private void SendGetVipList()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_VIP_SHOP_ITEMS, request, ResponseVipShopItemList);
        }

        /// <summary>
        /// A null item list leaves the rows and the refresh button as they were. Otherwise the
        /// refresh button is shown; the next SetTab or TabRefresh hides it again.
        /// </summary>
        public void ResponseVipShopItemList(creatures.Response msg)
        {
            if (msg.shop_items == null)
                return;
            _vipRefreshButton.gameObject.SetActive(true);
            List<ShopItemData> shopItemList = new List<ShopItemData>();
            for (int i = 0; i < msg.shop_items.Count; i++)
            {
                // VIP rows carry the server's sold_out value, which OnBuyItem checks before any
                // popup.
                ShopItemData shopItemData = new ShopItemData(msg.shop_items[i].shop_data_id, msg.shop_items[i].sold_out, 0, 0, true);
                shopItemList.Add(shopItemData);
            }

            SetChargeList(shopItemList);
        }

        #endregion Vip

        #region Gamble

        /// <summary>
        /// Requests the gacha list. The reply shows the rows that OpenGamble, OpenItemGamble or
        /// OpenCp left in _tableShoplist.
        /// </summary>
        private void SendGetGachaList()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_GACHA_LIST, request, ResponseGetGachaList);
        }

        /// <summary>
        /// Builds the gacha rows and then marks the free row for the current tab. Unlike
        /// ReponseBuyItem, which uses row index 1, this finds the row whose table number equals the
        /// free gacha index from TableInitData, and hides the timer on every other row.
        /// </summary>
        private void ResponseGetGachaList(creatures.Response msg)
        {
            List<creatures.Response.ShopItem> event_item = msg.shop_items;

            SetGachaList(_tableShoplist, event_item);

            if (_tabType == TabType.Tab_1)
            {
                // When the free pull is available, the matching row shows the free text and the
                // flag is set. Otherwise the row shows the countdown and the flag is cleared, so a
                // push is only scheduled after a purchase reply.
                if (msg.gem_free_gacha_remain_time <= 0)
                {
                    foreach (ShopGembleSimpleInfo _simpleInfo in _simpleInfoList)
                    {
                        if (_simpleInfo.TableShopData.no == TableInitData.GetFreeGemCreatureGachaIndex(1))
                        {
                            _simpleInfo.FreeTextOn();
                            _simpleInfo.FreeText01(false);
                            _simpleInfo.FreeGemTime.gameObject.SetActive(true);
                            m_bGemFreeCheck = true;
                        }
                        else
                        {
                            _simpleInfo.FreeGemTime.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    foreach (ShopGembleSimpleInfo _simpleInfo in _simpleInfoList)
                    {
                        if (_simpleInfo.TableShopData.no == TableInitData.GetFreeGemCreatureGachaIndex(1))
                        {
                            _simpleInfo.FreeText01(true);
                            _simpleInfo.FreeGemTimeValue = msg.gem_free_gacha_remain_time;
                            _simpleInfo.FreeGemTime.gameObject.SetActive(true);
                            m_bGemFreeCheck = false;
                        }
                        else
                        {
                            _simpleInfo.FreeGemTime.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (_tabType == TabType.Tab_2)
            {
                if (msg.gem_free_item_gacha_remain_time <= 0)
                {
                    foreach (ShopGembleSimpleInfo _simpleInfo in _simpleInfoList)
                    {
                        if (_simpleInfo.TableShopData.no == TableInitData.GetFreeGemItemGachaIndex(1))
                        {
                            _simpleInfo.FreeTextOn();
                            _simpleInfo.FreeText01(false);
                            _simpleInfo.FreeGemTime.gameObject.SetActive(true);
                            m_bGemFreeItemCheck = true;
                        }
                        else
                        {
                            _simpleInfo.FreeGemTime.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    foreach (ShopGembleSimpleInfo _simpleInfo in _simpleInfoList)
                    {
                        if (_simpleInfo.TableShopData.no == TableInitData.GetFreeGemItemGachaIndex(1))
                        {
                            _simpleInfo.FreeText01(true);
                            _simpleInfo.FreeGemTimeValue = msg.gem_free_item_gacha_remain_time;
                            _simpleInfo.FreeGemTime.gameObject.SetActive(true);
                            m_bGemFreeItemCheck = false;
                        }
                        else
                        {
                            _simpleInfo.FreeGemTime.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (_tabType == TabType.Tab_3)
            {
                if (msg.cp_free_gacha_remain_time <= 0)
                {
                    foreach (ShopGembleSimpleInfo _simpleInfo in _simpleInfoList)
                    {
                        if (_simpleInfo.TableShopData.no == TableInitData.GetFreeCpGachaIndex(1))
                        {
                            _simpleInfo.FreeTextOn();
                            _simpleInfo.FreeText01(false);
                            _simpleInfo.FreeGemTime.gameObject.SetActive(true);
                            m_bCpFreeCheck = true;
                        }
                        else
                        {
                            _simpleInfo.FreeGemTime.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    foreach (ShopGembleSimpleInfo _simpleInfo in _simpleInfoList)
                    {
                        if (_simpleInfo.TableShopData.no == TableInitData.GetFreeCpGachaIndex(1))
                        {
                            _simpleInfo.FreeText01(true);
                            _simpleInfo.FreeGemTimeValue = msg.cp_free_gacha_remain_time;
                            _simpleInfo.FreeGemTime.gameObject.SetActive(true);
                            m_bCpFreeCheck = false;
                        }
                        else
                        {
                            _simpleInfo.FreeGemTime.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        #endregion Gamble

        #region Story

        /// <summary>
        /// All three story tabs use one GET_HARD_MODE_SHOP request. The reply's shop_type values
        /// split the server items between the hard and hell tabs.
        /// </summary>
        private void SendStoryModeShopList()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_HARD_MODE_SHOP, request, ResponseStoryModeShopList);
        }

        private void ResponseStoryModeShopList(creatures.Response msg)
        {
            SetStoryListItem(msg);
        }

        #endregion Story

        #region Advent

        /// <summary>
        /// Requests the advent shop items; the reply replaces _serverShopItem and opens the advent
        /// tab.
        /// </summary>
        private void SendAdventShopList()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_ADVENT_SHOP, request, ResponseAdventShopList);
        }

        private void ResponseAdventShopList(creatures.Response msg)
        {
            SetAdventListItem(msg);
        }

        #endregion Advent

        #region Guild

        /// <summary>
        /// Requests the guild shop items. Each item's shop_type decides which guild tab shows it,
        /// and only the RP tab takes any, those of type 2.
        /// </summary>
        private void SendGuildShopList()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_GUILD_SHOP, request, ResponseGuildShopList);
        }

        private void ResponseGuildShopList(creatures.Response msg)
        {
            SetGuildListItem(msg);
        }

        #endregion Guild
    }
}

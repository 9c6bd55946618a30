/*
 * Displays one ItemData in a popup. OnInitialize caches child widgets by index once. OpenPopup
 * then stores the item, fills its art, name, rarity, exp and type from TableCreatureItem, and
 * shows one of three layouts chosen by ItemPopupStyle: default action buttons, an item-book
 * preview or an info panel. RefreshLayout enables and wires the default buttons from the item's id
 * and level and from whether StorageUser's equip list holds it. Each action records the item and
 * creature selection on StorageUser before closing, and ClosePopup reads those same fields, with
 * -1 meaning empty, to decide whether to reopen the creature popup. A lock toggle is kept locally
 * and sent to the game server when the popup closes, while unequipping goes through a cost
 * confirmation, a PurchaseManager request and ResponseLeave.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Creatures
{
    public class ItemPopup : PopupBase
    {
        /// <summary>
        /// Keys passed to GetPart in OnInitialize to fetch this popup's widgets; the member names
        /// are used as they stand.
        /// </summary>
        public enum  Parts
        {
            Backgorund,
            Name,
            IllustImage,
            Rarity,
            ExpGage,
            TransExpGage,
            ItemPopupSimpleInfo,
            AbillityParent,
            ItemType,
            TypeIcon,
            ExpLabel,
            DefaultLayout,
            LockToolTip,
            MaxLevel,
            BookInfoLayout,
            InfoLayout,
        }
        /// <summary>
        /// Values are keys into _dicDefault, the button map UI.GetUIChildList builds from the
        /// default layout's children; OnInitialize reads one button per member, so each key must
        /// exist there or that lookup throws KeyNotFoundException.
        /// </summary>
        private enum DefaultLayout
        {
            Upgrade = 1,           
            Evolution = 2,          
            Equip = 3,
            Leave = 4,
            GetInfo = 5,
            Lock = 6,
            Compare = 7,
        }

        /// <summary>
        /// Child indices under the leave button: the free marker and the cost group. RefreshLayout
        /// hides both, then shows exactly one.
        /// </summary>
        private enum LeaveLayout
        {
            Free = 0,
            Cost = 1,
        }

        /// <summary>
        /// The item currently shown, set by SetCreatureInfomation; the layout and action methods
        /// that dereference it fail with a null reference until OpenPopup has run once.
        /// </summary>
        private ItemData _itemData;

        private UISprite _illustImage;
        private UILabel _nameLabel;
        private Transform _rarityStar;
        
        private UISlider _expGage;
        private UISlider _transExpGage;
        private UILabel _expLabel;

        private ItemPopupSimpleInfo _simpleInfo;

        /// <summary>
        /// Background sprites whose names RefreshItemPopupData builds from the item grade with a
        /// two-digit suffix.
        /// </summary>
        private UISprite _itempopupIllustBg;
        private UISprite _itempopupMainBg;
        private UISprite _itempopupBoderBg;

        /// <summary>
        /// The four pattern sprites always receive the same grade-based sprite name.
        /// </summary>
        private UISprite _itempopupPatternBg01;
        private UISprite _itempopupPatternBg02;
        private UISprite _itempopupPatternBg03;
        private UISprite _itempopupPatternBg04;

        /// <summary>
        /// Badge that RefreshLayout shows when the item's level is at or above the table maximum.
        /// </summary>
        private GameObject _maxLevel;
        private Transform _defaultLayout;
        /// <summary>
        /// Item-book layout, shown only for ItemPopupStyle.ITEMBOOK; its level button switches the
        /// display to a max-level preview.
        /// </summary>
        private GameObject _bookLayout;
        private UISprite _bookLayoutBgSprite;
        private UILabel _bookDescLabel;
        private UIButton _bookLayoutLevelButton;
        private UISprite _bookLayoutLevelSprite;
        private UISprite _bookLayoutMaxLevelSprite;
        private UISprite _bookLayoutTranscendenceSprite;
        private UIButton _bookLayoutGetInfoButton;
        /// <summary>
        /// Info layout, shown for the INFO and INFO_NOGETINFO styles.
        /// </summary>
        private GameObject _infoLayout;
        private UISprite _infoLayoutBgSprite;
        private UILabel _infoLayoutIDescLabel;
        private UIButton _InfoLayoutGetInfoButton;


        /// <summary>
        /// Default-layout buttons keyed by child index; empty until OnInitialize replaces it, which
        /// GetDefaultLayoutButton checks before any lookup.
        /// </summary>
        Dictionary<int, UIButton> _dicDefault = new Dictionary<int, UIButton>();

        private UIButton _defaultLayoutUpgradeButton;
        private UIButton _defaultLayoutEvolutionButton;
        private UIButton _defaultLayoutEquipButton;
        private UIButton _defaultLayoutLeaveButton;
        private UIButton _defaultLayoutGetInfoButton;
        private UIButton _defaultLayoutCompareButton;
        private GameObject _leaveFree;
        private GameObject _leaveCost;

        /// <summary>
        /// True only when opened with INFO_NOGETINFO; handed to GetInfoPopup when a get-info button
        /// is pressed.
        /// </summary>
        private bool _isOpenByDirection;
        
        /// <summary>
        /// Lock toggle button; SetPopup shows it only for an item with a positive id that is not in
        /// the equip list.
        /// </summary>
        UIButton _lock;
        /// <summary>
        /// Tooltip shown by OpenLockToolTip and hidden two seconds later by CloseLockToolTip.
        /// </summary>
        GameObject _lockToolTip;
        UISprite _lockBackground;
        UILabel _lockText;
        /// <summary>
        /// True while the lock state differs from the one the popup opened with: ChangeLock flips
        /// it on each click, so two clicks cancel out, and ClosePopup sends SET_ITEM_LOCK only when
        /// it is set.
        /// </summary>
        bool _changeLock;

        UILocalize _itemType;
        UISprite _itemTypeIcon;

        /// <summary>
        /// Style from the last OpenPopup; ClosePopup skips reopening the creature popup for the two
        /// INFO styles.
        /// </summary>
        ItemPopupStyle _itempopupStyle;

        int _isCheckMaxLevel;

        bool _isInFormation;
        
        public ItemPopup()
        {
        }

        /// <summary>
        /// Returns the button at a DefaultLayout key, e.g. 3 gives the equip button; before
        /// OnInitialize has filled the map, or for a key it lacks, it logs an error and returns
        /// null instead of throwing.
        /// </summary>
        public UIButton GetDefaultLayoutButton(int defaultlayout)
        {
            if (_dicDefault.Count == 0)
            {
                Util.LOG.DebugError("Err> ItemPopup.cs : GetDefaultLayoutButton() : _dicDefault.Count == 0 ");
                return null;
            }

            if (!_dicDefault.ContainsKey(defaultlayout))
            {
                Util.LOG.DebugError("Err> ItemPopup.cs : GetDefaultLayoutButton() : Key is not contain : key = " + defaultlayout);
                return null; 
            }

            return _dicDefault[defaultlayout];
        }
        /// <summary>
        /// Read-only access for other code to buttons that RefreshLayout enables and wires.
        /// </summary>
        public UIButton defaultLayoutUpgradeButton { get { return _defaultLayoutUpgradeButton; } }
        public UIButton defaultLayoutEvolutionButton { get { return _defaultLayoutEvolutionButton; } }
        public UIButton defaultLayoutLeaveButton { get { return _defaultLayoutLeaveButton; } }

        /// <summary>
        /// Runs once to cache widgets. Lookups are positional, so the order of children under each
        /// part must match these indices, or the wrong widget is bound or a missing key throws.
        /// </summary>
        public override void OnInitialize()
        {
            GameObject back = GetPart<GameObject>(Parts.Backgorund);
            // The first seven sprite children of the background are, in order, the illustration,
            // main and border sprites and the four pattern sprites.
            _itempopupIllustBg = UI.GetUIChildList<UISprite> (back) [0];
            _itempopupMainBg = UI.GetUIChildList<UISprite> (back) [1];
            _itempopupBoderBg = UI.GetUIChildList<UISprite> (back) [2];
            
            _itempopupPatternBg01 = UI.GetUIChildList<UISprite> (back) [3];
            _itempopupPatternBg02 = UI.GetUIChildList<UISprite>(back)[4];
            _itempopupPatternBg03 = UI.GetUIChildList<UISprite>(back)[5];
            _itempopupPatternBg04 = UI.GetUIChildList<UISprite>(back)[6];

            _illustImage = GetPart<UISprite>(Parts.IllustImage);
            _nameLabel = GetPart<UILabel>(Parts.Name);
            _rarityStar = GetPart<Transform>(Parts.Rarity);

            _expGage = GetPart<UISlider>(Parts.ExpGage);
            _transExpGage = GetPart<UISlider>(Parts.TransExpGage);
            _expLabel = GetPart<UILabel>(Parts.ExpLabel);

            _simpleInfo = GetPart<ItemPopupSimpleInfo>(Parts.ItemPopupSimpleInfo);            

            _defaultLayout = GetPart<Transform>(Parts.DefaultLayout);

            _lockToolTip = GetPart<GameObject>(Parts.LockToolTip);
            // Child 1 of the tooltip is its text label and child 2 its background sprite.
            Dictionary<int, GameObject> uiChild = UI.GetUIChildList<GameObject>(_lockToolTip);
            _lockText = uiChild[1].GetComponent<UILabel>();
            _lockBackground = uiChild[2].GetComponent<UISprite>();

            _maxLevel = GetPart<GameObject>(Parts.MaxLevel);

            // Replaces the empty map, which makes GetDefaultLayoutButton usable; each lookup below
            // throws KeyNotFoundException if a DefaultLayout key has no matching child.
            _dicDefault = UI.GetUIChildList<UIButton>(_defaultLayout.gameObject);

            _defaultLayoutUpgradeButton = _dicDefault[(int)DefaultLayout.Upgrade];
            _defaultLayoutEvolutionButton = _dicDefault[(int)DefaultLayout.Evolution];
            _defaultLayoutEquipButton = _dicDefault[(int)DefaultLayout.Equip];
            _defaultLayoutLeaveButton = _dicDefault[(int)DefaultLayout.Leave];
            _lock = _dicDefault[(int)DefaultLayout.Lock];
            _defaultLayoutGetInfoButton = _dicDefault[(int)DefaultLayout.GetInfo];
            _defaultLayoutCompareButton= _dicDefault[(int)DefaultLayout.Compare];

            // Child 0 of the leave button is the free marker; child 1 is the cost group holding
            // the currency sprite and amount label that RefreshLayout fills.
            _leaveFree = UI.GetUIChildList<GameObject>(_defaultLayoutLeaveButton.gameObject)[(int)LeaveLayout.Free];
            _leaveCost = UI.GetUIChildList<GameObject>(_defaultLayoutLeaveButton.gameObject)[(int)LeaveLayout.Cost];

            // The default get-info button opens GetInfoPopup for the current item.
            EventDelegate.Add(_defaultLayoutGetInfoButton.onClick, OpenGetInfoPopup);
                      

            _itemType = GetPart<UILocalize> (Parts.ItemType);
            _itemTypeIcon = GetPart<UISprite> (Parts.TypeIcon);
       

            _bookLayout = GetPart<GameObject>(Parts.BookInfoLayout);
            _bookLayoutBgSprite = UI.GetUIChildList<UISprite>(_bookLayout)[0];
            _bookDescLabel= UI.GetUIChildList<UILabel>(_bookLayout)[1];
            _bookLayoutLevelButton = UI.GetUIChildList<UIButton>(_bookLayout)[2];
            // The level button's sprite is found by the child name Background rather than by
            // index.
            _bookLayoutLevelSprite = _bookLayoutLevelButton.transform.FindChild("Background").GetComponent<UISprite>();
            _bookLayoutMaxLevelSprite = UI.GetUIChildList<UISprite>(_bookLayout)[3];
            _bookLayoutTranscendenceSprite= UI.GetUIChildList<UISprite>(_bookLayout)[4];
            _bookLayoutGetInfoButton = UI.GetUIChildList<UIButton>(_bookLayout)[5];
            // Only the level button of the book layout gets a handler here; it swaps the display
            // to a max-level preview.
            EventDelegate.Add(_bookLayoutLevelButton.onClick, OnBookLayoutLevelupButton);

            _infoLayout = GetPart<GameObject>(Parts.InfoLayout);
            _infoLayoutBgSprite = UI.GetUIChildList<UISprite>(_infoLayout)[0];
            _infoLayoutIDescLabel = UI.GetUIChildList<UILabel>(_infoLayout)[1];
            // The info layout's get-info button comes from child index 5 of that layout and opens
            // the same GetInfoPopup as the default one.
            _InfoLayoutGetInfoButton = UI.GetUIChildList<UIButton>(_infoLayout)[5];
            EventDelegate.Add(_InfoLayoutGetInfoButton.onClick, OpenGetInfoPopup);
        }

        /// <summary>
        /// Sends any pending lock change, hides the popup and then, unless the style is INFO or
        /// INFO_NOGETINFO, may reopen the creature popup from the selection that StorageUser holds.
        /// </summary>
        public override void ClosePopup()
        {
            // Drops a pending CloseLockToolTip call scheduled by OpenLockToolTip.
            CancelInvoke("CloseLockToolTip");

            // The request carries the final lock flag; the callback is null, so no response is
            // handled here.
            if (_changeLock)
            {
                var req = new creatures.Request();
                req.item_id = _itemData.itemId;
                req.item_lock = _itemData.isLock;
                SendGameServer(creatures.C2S_Command.SET_ITEM_LOCK, req, null);
            }

            gameObject.SetActive(false);
            _isCheckMaxLevel = 0;
            base.ClosePopup();

            // 도감 팝업 일때는 마지막 팝업을 호출할 필요가 없다.
            if(_itempopupStyle == ItemPopupStyle.INFO || _itempopupStyle == ItemPopupStyle.INFO_NOGETINFO)
            {
                return;
            }

            // An action method such as OpenUpgradeView sets lastSelectCreatureNo to -1 and
            // lastSelectItemNo to the item id before calling this. Neither branch then fires, and
            // no creature popup reopens over the new view. After an unequip, SendUnEquipItem has
            // copied the previous creature number back, so this first branch reopens that
            // creature's popup and clears the field.
            if (GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
            {
                CreaturePopup creaturepopup = PopupBase.GetPopup<CreaturePopup>(PopupUINo.CreaturePopup);                
                CreatureData creatureData = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(GSingleton<StorageUser>.instance.lastSelectCreatureNo);
                creaturepopup.OpenPopup(creatureData);

                GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
            }
            else if(GSingleton<StorageUser>.instance.lastSelectItemNo == -1 && GSingleton<StorageUser>.instance.prevLastSelectCreatureNo != -1)
            {
                // Reached when no item is pending and only the previous creature number is set;
                // the popup returns to that creature and the saved number is cleared, so it is
                // used once.
                CreaturePopup creaturepopup = PopupBase.GetPopup<CreaturePopup>(PopupUINo.CreaturePopup);
                CreatureData creatureData = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(GSingleton<StorageUser>.instance.prevLastSelectCreatureNo);
                creaturepopup.OpenPopup(creatureData);

                GSingleton<StorageUser>.instance.prevLastSelectCreatureNo = -1;
            }
        }

        /// <summary>
        /// Opens with the default layout style and the default simple-info type.
        /// </summary>
        public void OpenPopup(ItemData data, bool isOvelapped = true)
        {
            OpenPopup(data, isOvelapped, ItemPopupStyle.DEFAULT, ITEMPOPUP_SIMPLEINFO_TYPE.DEFAULT);
        }

        /// <summary>
        /// A null item returns before anything is shown. SetCreatureInfomation must run first
        /// because it stores _itemData, which the later calls read. SetItemPopupStyle runs after
        /// SetPopup because SetPopup activates the default layout and the book and info styles must
        /// hide it again.
        /// </summary>
        public void OpenPopup(ItemData data,bool isOvelapped, ItemPopupStyle itempopupstyle, ITEMPOPUP_SIMPLEINFO_TYPE type)
        {
            if (data == null)
                return;

            base.OpenPopup (isOvelapped);
            _simpleInfo.SetSimpleInfoType(type); 
            SetCreatureInfomation (data);

            SetPopup();

            SetItemPopupStyle(data, itempopupstyle);

            RefreshLayout();

            // Only INFO_NOGETINFO sets the flag, which OpenGetInfoPopup forwards to GetInfoPopup.
            if(itempopupstyle == ItemPopupStyle.INFO_NOGETINFO)
            {
                _isOpenByDirection = true;
            }
            else
            {
                _isOpenByDirection = false;
            }
        }

        /// <summary>
        /// Stores the style and, for each handled style, shows exactly one of the three layouts; a
        /// style not in the switch is still stored but leaves the default layout active as SetPopup
        /// left it.
        /// </summary>
        private void SetItemPopupStyle(ItemData data, ItemPopupStyle style)
        {
            if (data == null)
                return;
            
            _itempopupStyle = style;
            switch (_itempopupStyle)
            {
                case ItemPopupStyle.DEFAULT:
                    _defaultLayout.gameObject.SetActive(true);
                    _bookLayout.SetActive(false);
                    _infoLayout.SetActive(false);
                    break;
                case ItemPopupStyle.ITEMBOOK:
                    _defaultLayout.gameObject.SetActive(false);
                    _bookLayout.SetActive(true);
                    _infoLayout.SetActive(false);
                    // The backdrop name pads the grade to two digits, e.g. a grade whose UI.ToInt
                    // value is 3 gives img_creaturepopup_03. The level button starts visible and
                    // the max-level marker hidden, so an earlier preview does not carry over.
                    _bookLayoutBgSprite.spriteName = string.Format("img_creaturepopup_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(_itemData.tableIndex)));
                    _bookDescLabel.text = TableCreatureItem.GetSimpleItemDescription(data.tableIndex);
                    _bookLayoutLevelButton.gameObject.SetActive(true);
                    _bookLayoutMaxLevelSprite.gameObject.SetActive(false);
                    break;
                case ItemPopupStyle.INFO:
                case ItemPopupStyle.INFO_NOGETINFO:
                    _defaultLayout.gameObject.SetActive(false);
                    _bookLayout.SetActive(false);
                    _infoLayout.SetActive(true);
                    // The get-info button is enabled and given its normal sprite on each open.
                    _InfoLayoutGetInfoButton.enabled = true;
                    _InfoLayoutGetInfoButton.normalSprite = "btn_small_yellow";
                    _infoLayoutBgSprite.spriteName =string.Format("img_creaturepopup_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(_itemData.tableIndex)));
                    _infoLayoutIDescLabel.text = TableCreatureItem.GetSimpleItemDescription(data.tableIndex);
                    break;
            }
        }

        /// <summary>
        /// Sets the equip button's visibility and the lock button for _itemData; when reached
        /// through OpenPopup, RefreshLayout sets the equip button's active state again in every
        /// branch.
        /// </summary>
        public void SetPopup()
        {

            // The equip button is hidden when this item is the one StorageUser holds as
            // requestedItemId.
            if (_itemData.itemId == GSingleton<StorageUser>.instance.requestedItemId)
            {
                _defaultLayoutEquipButton.gameObject.SetActive(false);
            }
            else
            {
                _defaultLayoutEquipButton.gameObject.SetActive(true);
            }

            _defaultLayout.gameObject.SetActive(true);

            EventDelegate.Add(_defaultLayoutGetInfoButton.onClick, OpenGetInfoPopup);
            // Clearing first keeps ChangeLock from being registered more than once across repeated
            // opens.
            _lock.onClick.Clear();

            // An id of 0 or less gets no lock button, and neither does an item in StorageUser's
            // equip list; otherwise the icon reflects isLock and a click calls ChangeLock.
            if (_itemData.itemId <= 0)
            {
                _lock.gameObject.SetActive(false);
            }
            else
            {
                if (GSingleton<StorageUser>.instance.itemEquipList.Contains(_itemData.itemId))
                {
                    _lock.gameObject.SetActive(false);
                }
                else
                {
                    _lock.gameObject.SetActive(true);

                    if (_itemData.isLock)
                    {
                        _lock.normalSprite = "icon_lock";
                    }
                    else
                    {
                        _lock.normalSprite = "icon_unlock";
                    }
                    EventDelegate.Add(_lock.onClick, ChangeLock);
                }
            } 
            
        }
     
        /// <summary>
        /// Rebuilds the default layout's button states from _itemData and StorageUser. Each
        /// button's onClick list is cleared before a handler is added, so a disabled button keeps
        /// no handler and repeated refreshes do not stack handlers.
        /// </summary>
        public void RefreshLayout()
        {
            ItemData data = _itemData;
            
            _defaultLayoutEvolutionButton.onClick.Clear();
            // Evolution needs a positive id and a table evolution value of 0 or more; with a
            // negative value the button stays disabled and unwired.
            bool canEvolution = (TableCreatureItem.GetItemEvolution(data.tableIndex) >= 0) ? true : false;
            if (data.itemId > 0 && canEvolution)
            {                
                _defaultLayoutEvolutionButton.isEnabled = true;
                EventDelegate.Add(_defaultLayoutEvolutionButton.onClick, OpenEvolutuonView);
            }
            else
            {
                _defaultLayoutEvolutionButton.isEnabled = false;
            }
            
            _defaultLayoutEquipButton.onClick.Clear();
            _defaultLayoutLeaveButton.onClick.Clear();
            _defaultLayoutCompareButton.onClick.Clear();
            
            _leaveFree.SetActive(false);
            _leaveCost.SetActive(false);

            
            // Three cases follow. An id of 0 or less shows the equip button disabled, hides
            // compare and leaves leave disabled with the free marker. An equipped item hides equip
            // and enables compare and leave. An item that is not equipped hides compare, enables
            // equip and leaves leave disabled.
            if (_itemData.itemId <= 0)
            {
                _defaultLayoutEquipButton.gameObject.SetActive(true);
                _defaultLayoutEquipButton.isEnabled = false;

                _defaultLayoutCompareButton.gameObject.SetActive(false);
                _defaultLayoutCompareButton.isEnabled = false;

                _leaveFree.SetActive(true);
                _defaultLayoutLeaveButton.isEnabled = false;
            }
            else
            {
                if (GSingleton<StorageUser>.instance.itemEquipList.Contains(_itemData.itemId))
                {
                    _defaultLayoutEquipButton.gameObject.SetActive(false);
                    _defaultLayoutEquipButton.isEnabled = false;

                    _defaultLayoutCompareButton.gameObject.SetActive(true);
                    _defaultLayoutCompareButton.isEnabled = true;
                    EventDelegate.Add(_defaultLayoutCompareButton.onClick, CompareItemView);

                    _defaultLayoutLeaveButton.isEnabled = true;
                    EventDelegate.Add(_defaultLayoutLeaveButton.onClick, LeaveItem);
                    // The unequip cost is a shop product index. A cost amount of 0 or less shows
                    // the free marker; otherwise the cost group gets the currency sprite and the
                    // amount formatted by UI.AddThousandComma.
                    int productIndex = TableCreatureItem.GetUnequipItemCost(_itemData.tableIndex);
                    if (TableShop.GetBuyCostAmount(productIndex) <= 0)
                    {
                        _leaveFree.SetActive(true);
                    }
                    else
                    {
                        _leaveCost.SetActive(true);
                        UI.GetUIChildList<UISprite>(_leaveCost)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(TableShop.GetBuyCostType(productIndex), -1);
                        UI.GetUIChildList<UILabel>(_leaveCost)[1].text = UI.AddThousandComma(TableShop.GetBuyCostAmount(productIndex));
                    }
                }
                else
                {
                    _defaultLayoutCompareButton.gameObject.SetActive(false);
                    _defaultLayoutCompareButton.isEnabled = false;

                    _defaultLayoutEquipButton.gameObject.SetActive(true);
                    _defaultLayoutEquipButton.isEnabled = true;
                    EventDelegate.Add(_defaultLayoutEquipButton.onClick, OpenEquipItemView);

                    _leaveFree.SetActive(true);
                    _defaultLayoutLeaveButton.isEnabled = false;
                }
            }
            
            // Only the star child at index rarity - 1 is shown, e.g. rarity 3 shows child 2 and
            // hides the rest; a rarity of 0, or one above the child count, shows none. The shown
            // star's image is chosen by grade.
            int rarity = TableCreatureItem.GetItemRarity(data.tableIndex);
            for (int i = 0; i < _rarityStar.childCount; i++)
            {
                if (rarity == (i + 1))
                {
                    _rarityStar.GetChild(i).gameObject.SetActive(true);
                    Util.GameContents.GetOneStarImgName(TableCreatureItem.GetItemGradeType(data.tableIndex), _rarityStar.GetChild(i));
                }
                else
                {
                    _rarityStar.GetChild(i).gameObject.SetActive(false);
                }
            }        
                    
            _defaultLayoutUpgradeButton.onClick.Clear();
            _defaultLayoutUpgradeButton.gameObject.SetActive(true);
                        

            // Upgrade is disabled for an id of 0 or less and once the level reaches the table
            // maximum; only otherwise does it get OpenUpgradeView.
            if (_itemData.itemId <= 0)
            {
                _defaultLayoutUpgradeButton.isEnabled = false;
            }
            else
            {
                if (TableCreatureItem.GetItemMaxLevel(_itemData.tableIndex) <= _itemData.level)
                {
                    _defaultLayoutUpgradeButton.isEnabled = false;

                }
                else
                {                    
                    _defaultLayoutUpgradeButton.isEnabled = true;
                    EventDelegate.Add(_defaultLayoutUpgradeButton.onClick, OpenUpgradeView);
                }
            }

            // At rarity 6 or more, an item exactly at its max level has the upgrade button hidden
            // entirely rather than shown disabled.
            if (_itemData.itemId > 0 && (TableCreatureItem.GetItemRarity(_itemData.tableIndex) >= 6) && (TableCreatureItem.GetItemMaxLevel(_itemData.tableIndex) == _itemData.level))
            {
                _defaultLayoutUpgradeButton.gameObject.SetActive(false);
            }


            // Each refresh starts with no pending lock change and the tooltip hidden.
            _changeLock = false;
            _lockToolTip.SetActive(false);

            _maxLevel.SetActive(false);
            if (_itemData.level >= TableCreatureItem.GetItemMaxLevel(_itemData.tableIndex))
            {
                _maxLevel.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the lock tooltip and schedules CloseLockToolTip after 2 seconds through Unity's
        /// string-based Invoke, so the method names in these calls must match exactly.
        /// </summary>
        private void OpenLockToolTip()
        {
            CancelInvoke("OpenLockToolTip");
            _lockToolTip.SetActive(true);
            Invoke("CloseLockToolTip", 2f);
        }
    
        private void CloseLockToolTip()
        {
            CancelInvoke("CloseLockToolTip");
            _lockToolTip.SetActive(false);
        }

        /// <summary>
        /// Stores the item as _itemData and fills the display from it; a null item only logs a
        /// warning and keeps the previous item.
        /// </summary>
        private void SetCreatureInfomation(ItemData data)
        {
            if (data == null)
            {
                Debug.LogWarning("No item Data : " + data);
                return;
            }

            _itemData = data;
            
            RefreshItemPopupData (_itemData);
           
        }
        /// <summary>
        /// Fills art, name, simple info, exp gauge and type. The item comes in as a parameter, so
        /// the book layout can show a preview item without replacing _itemData.
        /// </summary>
        private void RefreshItemPopupData(ItemData itemdata)
        {
            //배경
            _itempopupIllustBg.spriteName = string.Format("img_illust_bg_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(itemdata.tableIndex)));
            // The seven background sprites share the same two-digit grade suffix, e.g. a grade
            // value of 5 gives img_creaturepopup_bg_05 here.
            _itempopupMainBg.spriteName = string.Format("img_creaturepopup_bg_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(itemdata.tableIndex)));
            _itempopupBoderBg.spriteName = string.Format("img_contents_border_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(itemdata.tableIndex)));
            _itempopupPatternBg01.spriteName = string.Format("img_creaturepopup_pattern_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(itemdata.tableIndex)));
            _itempopupPatternBg02.spriteName = string.Format("img_creaturepopup_pattern_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(itemdata.tableIndex)));
            _itempopupPatternBg03.spriteName = string.Format("img_creaturepopup_pattern_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(itemdata.tableIndex)));
            _itempopupPatternBg04.spriteName = string.Format("img_creaturepopup_pattern_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(itemdata.tableIndex)));

            _nameLabel.text = itemdata.ItemName;                        
            
            _simpleInfo.SetSimpleInfo(itemdata);
                       
            string atlasName = TableCreatureItem.GetItemIllustAtlasName(itemdata.tableIndex);
            string spriteName = TableCreatureItem.GetIllustName(itemdata.tableIndex);
            // Atlas and sprite are switched together, so the illustration can come from a
            // different atlas for each item.
            Util.ATLAS.ChangeAtlasWithSprite(_illustImage, atlasName, spriteName);

            // A negative exp-table value fills the gauge and sets the label to Max. Otherwise the
            // gauge is current level exp over the table value, e.g. 30 of 120 gives 0.25 and the
            // label 30/120. The transcendence gauge is zeroed in both cases.
            double maxExp = TableCreatureItem.GetExpFromExpTable(itemdata.tableIndex, itemdata.level);
            if(maxExp < 0)
            {
                _expGage.value = 1;
                _transExpGage.value = 0;
                _expLabel.text = "Max";
            }
            else
            {
                float curExp = _itemData.curLevelExp;
                float needExp = (float)maxExp;
                float rate = curExp / needExp;

                _expGage.value = rate;
                _transExpGage.value = 0;
                _expLabel.text = string.Format("{0}/{1}", _itemData.curLevelExp, (float)maxExp);
            }

           
            // The item type's enum name is used as the localization key.
            _itemType.value = TableCreatureItem.GetItemType(_itemData.tableIndex).ToString();
            _itemTypeIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(_itemData.tableIndex);
        }
        /// <summary>
        /// Moves the current creature selection into prevLastSelectCreatureNo, clears it and
        /// records this item, so ClosePopup reopens nothing. It then opens the equip view on the
        /// creature inventory with this item selected.
        /// </summary>
        private void OpenEquipItemView()
        {
            if (GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
                GSingleton<StorageUser>.instance.prevLastSelectCreatureNo = GSingleton<StorageUser>.instance.lastSelectCreatureNo;
            
            GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
            GSingleton<StorageUser>.instance.lastSelectItemNo = _itemData.itemId;
            ClosePopup();

            ItemEquipView itemequipview = ContentsViewBase.GetView<ItemEquipView>(ViewNo.ItemEquipView);
            itemequipview.viewType = InventoryType.CreatureInv;
            itemequipview.SetSelectItemData(_itemData.itemId);
            itemequipview.OpenView();
        }

        /// <summary>
        /// Uses the same selection bookkeeping as OpenEquipItemView, then opens the equip view for
        /// this item's type and the previously selected creature. SetNowInfo is called only after
        /// OpenView.
        /// </summary>
        private void CompareItemView()
        {
            if (GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
                GSingleton<StorageUser>.instance.prevLastSelectCreatureNo = GSingleton<StorageUser>.instance.lastSelectCreatureNo;
            
            GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
            GSingleton<StorageUser>.instance.lastSelectItemNo = _itemData.itemId;
            ClosePopup();

            ItemEquipView itemequipview = ContentsViewBase.GetView<ItemEquipView>(ViewNo.ItemEquipView);
            itemequipview.viewType = (InventoryType)_itemData.type;
            itemequipview.selectedCreatureId  = GSingleton<StorageUser>.instance.prevLastSelectCreatureNo;
            itemequipview.OpenView();
            itemequipview.SetNowInfo(_itemData.type, GSingleton<StorageUser>.instance.prevLastSelectCreatureNo);
        }

        /// <summary>
        /// Chooses the confirmation to show for unequipping. A cost of 0 or less goes straight to a
        /// no-cost confirmation, so the currency checks only run for a priced product. A gem or
        /// gold cost above the stored balance offers the matching shop instead; otherwise the
        /// product's name, tooltip and cost are shown, and confirming calls SendUnEquipItem.
        /// </summary>
        private void LeaveItem()
        {
            var productIndex = TableCreatureItem.GetUnequipItemCost(_itemData.tableIndex);           
            if (TableShop.GetBuyCostAmount(productIndex) <= 0)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_ItemUnequip", "Cont_ItemUnequipNoneCost", true);
                GlobalSystemPopup.SetConfirmationFunc(SendUnEquipItem);
                return;
            }

            if (TableShop.GetBuyCostType(productIndex) == ItemType.Gem && TableShop.GetBuyCostAmount(productIndex) > GSingleton<StorageUser>.instance.gem)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGem", true);
                GlobalSystemPopup.SetConfirmationFunc(EnterGemShop);
                return;
            }

            if (TableShop.GetBuyCostType(productIndex) == ItemType.Gold && TableShop.GetBuyCostAmount(productIndex) > GSingleton<StorageUser>.instance.gold)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
                GlobalSystemPopup.SetConfirmationFunc(EnterGoldShop);
                return;
            }


            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup(TableShop.GetProductName(productIndex), TableShop.GetProductToolTip(productIndex), true);
            GlobalSystemPopup.SetCostValue(UI.AddThousandComma(TableShop.GetBuyCostAmount(productIndex)), TableShop.GetBuyCostType(productIndex));
            GlobalSystemPopup.SetConfirmationFunc(SendUnEquipItem);            

        }        
        /// <summary>
        /// Restores the creature number that the action methods moved into
        /// prevLastSelectCreatureNo, so the request, ResponseLeave and ClosePopup all use it. The
        /// slot is the item type minus one, e.g. type 1 becomes slot 0.
        /// </summary>
        private void SendUnEquipItem()
        {
            if (GSingleton<StorageUser>.instance.lastSelectCreatureNo == -1)
                GSingleton<StorageUser>.instance.lastSelectCreatureNo = GSingleton<StorageUser>.instance.prevLastSelectCreatureNo;

            var productIndex = TableCreatureItem.GetUnequipItemCost(_itemData.tableIndex);
            GSingleton<PurchaseManager>.instance.ItemUnEquip(productIndex, GSingleton<StorageUser>.instance.lastSelectCreatureNo, (creatures.ItemSlot)((int)_itemData.type - 1), ResponseLeave);
        }
        
        /// <summary>
        /// Uses the same selection bookkeeping as OpenEquipItemView, then opens the upgrade view
        /// for this item.
        /// </summary>
        private void OpenUpgradeView()
        {
            if (GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
                GSingleton<StorageUser>.instance.prevLastSelectCreatureNo = GSingleton<StorageUser>.instance.lastSelectCreatureNo;

            GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
            GSingleton<StorageUser>.instance.lastSelectItemNo = _itemData.itemId;
            ClosePopup();

            ItemUpgradeView itemupgradeview = ContentsViewBase.GetView<ItemUpgradeView>(ViewNo.ItemUpgrade);
            itemupgradeview.OpenViewByItemData(_itemData);
        }

        /// <summary>
        /// Uses the same selection bookkeeping, then opens the evolution view and only afterwards
        /// passes it the item.
        /// </summary>
        private void OpenEvolutuonView()
        {            
            if (GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
                GSingleton<StorageUser>.instance.prevLastSelectCreatureNo = GSingleton<StorageUser>.instance.lastSelectCreatureNo;
           
            GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
            GSingleton<StorageUser>.instance.lastSelectItemNo = _itemData.itemId;
            ClosePopup();

            ItemEvolutionView itemevolutionview = ContentsViewBase.GetView<ItemEvolutionView>(ViewNo.ItemEvolution);
            itemevolutionview.OpenView();
            itemevolutionview.SetEvolutionView(_itemData);
        }

        /// <summary>
        /// Opens the get-info popup for this item's table entry and passes whether this popup was
        /// opened with INFO_NOGETINFO.
        /// </summary>
        private void OpenGetInfoPopup()
        {
            GetInfoPopup getInfoPopup = PopupBase.GetPopup<GetInfoPopup>(PopupUINo.GetInfoCreaturePopup);
            getInfoPopup.OpenGetInfoPopup(true, _isOpenByDirection);
            getInfoPopup.SetPopup(_itemData.tableIndex, false);
        }

        /// <summary>
        /// Flips both the local lock flag and the pending-change flag; nothing is sent until
        /// ClosePopup. It then refreshes the simple info and, if the current view is one of the
        /// four item inventories, refreshes that inventory.
        /// </summary>
        private void ChangeLock()
        {
            _changeLock = _changeLock ? false : true;
            _itemData.isLock = _itemData.isLock ? false : true;
            if (_itemData.isLock)
            {
                _lock.normalSprite = "icon_lock";
            }
            else
            {
                _lock.normalSprite = "icon_unlock";
            }

            _simpleInfo.Refresh();

            if (ContentsViewBase.currentView == ContentsViewBase.GetView(ViewNo.WeaponInventory))
            {
                ItemWeaponInvView weaponInvView = ContentsViewBase.GetView<ItemWeaponInvView>(ViewNo.WeaponInventory);
                weaponInvView.RefreshInventory();
            }
            else if (ContentsViewBase.currentView == ContentsViewBase.GetView(ViewNo.ProtectionInventory))
            {
                ItemProtectionInvView protectionInvView = ContentsViewBase.GetView<ItemProtectionInvView>(ViewNo.ProtectionInventory);
                protectionInvView.RefreshInventory();
            }
            else if (ContentsViewBase.currentView == ContentsViewBase.GetView(ViewNo.AccessoryInventory))
            {
                ItemAccessoryInvView accessoryInvView = ContentsViewBase.GetView<ItemAccessoryInvView>(ViewNo.AccessoryInventory);
                accessoryInvView.RefreshInventory();
            }
            else if (ContentsViewBase.currentView == ContentsViewBase.GetView(ViewNo.RuneInventory))
            {
                ItemRuneInvView runeInvView = ContentsViewBase.GetView<ItemRuneInvView>(ViewNo.RuneInventory);
                runeInvView.RefreshInventory();
            }
        }



        /// <summary>
        /// Each of the three listed error codes shows a caution popup and returns with nothing
        /// changed; any other code is treated as success.
        /// </summary>
        private void ResponseLeave(creatures.Response msg)
        {
            if (msg.error_code == (int)creatures.ErrorCode.kInvalidCreatureID)           // invalid creature id.
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "kInvalidCreatureID", false);
                return;
            }
            else if (msg.error_code == (int)creatures.ErrorCode.kInvalidItemID)              // invalid item id.
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "kInvalidItemID", false);
                return;
            }
            else if (msg.error_code == (int)creatures.ErrorCode.kCannotEquipItem)           // cannot equip item
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "kCannotEquipItem", false);
                return;
            }


            // On success the item leaves the equip list and the selected creature's inventory,
            // gold and gem take the server's values, and the top bar refreshes. Leave is only
            // enabled for equipped items, whose lock button SetPopup hides, so no lock change is
            // pending when ClosePopup runs; ClosePopup then reopens the creature popup that
            // SendUnEquipItem restored.
            GSingleton<StorageUser>.instance.itemEquipList.Remove(_itemData.itemId);
            GSingleton<StorageUser>.instance.InvenCreatureItemAsRemove(GSingleton<StorageUser>.instance.lastSelectCreatureNo, _itemData.itemId);
            GSingleton<StorageUser>.instance.gold = msg.server_gold;
            GSingleton<StorageUser>.instance.gem = msg.server_gem;
            ContentsViewBase._topUserInfo.RefreshData(new ItemType[] {ItemType.Gold, ItemType.Gem});

            RefreshLayout();
            ClosePopup();
        }

        //Book Layout
        private void OnBookLayoutLevelupButton()
        {
            // Previews the item at its table maximum level with that level's exp-table value,
            // built as a separate ItemData so _itemData and server state stay unchanged. The level
            // button then gives way to the max-level marker.
            int itemMaxlevel = TableCreatureItem.GetItemMaxLevel(_itemData.tableIndex);
            int itemExp = TableCreatureItem.GetExpFromExpTable(_itemData.tableIndex, itemMaxlevel);
            ItemData fakeItemData = new ItemData(_itemData.itemId, _itemData.tableIndex, itemMaxlevel, itemExp, _itemData.optionIndex,
                _itemData.isLock);

            RefreshItemPopupData(fakeItemData);
            _bookLayoutLevelButton.gameObject.SetActive(false);
            _bookLayoutMaxLevelSprite.gameObject.SetActive(true);
            _bookLayoutTranscendenceSprite.gameObject.SetActive(false);
        }
        private void OnBookLayoutMaxLevelButton()
        {

        }
        /// <summary>
        /// Restores the display from the real _itemData and shows the level button again, with both
        /// markers hidden.
        /// </summary>
        private void OnBookLayoutTranscendenceButton()
        {
            RefreshItemPopupData(_itemData);
            _bookLayoutLevelButton.gameObject.SetActive(true);
            _bookLayoutMaxLevelSprite.gameObject.SetActive(false);
            _bookLayoutTranscendenceSprite.gameObject.SetActive(false);
        }
    }
}

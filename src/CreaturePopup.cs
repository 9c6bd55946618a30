/*
 * Shows a detail popup for one creature: illustration, rarity star, experience gauges, ability and
 * item-option icons, equipped item slots and a set of action buttons. OnInitialize looks up every
 * widget once, by part number or by child key. OpenPopup then stores the CreatureData and fills
 * the display through RefreshCreaturePopupData. It picks one of four layouts in SetPopupStyle and
 * enables or binds the creature-dependent buttons in RefreshLayout. Action handlers either close
 * the popup and pass _creatureData to another view, or send a game-server request whose response
 * updates StorageUser and redraws. A lock toggle is kept locally until ClosePopup or ConfirmSell
 * sends it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

namespace Creatures
{
    /// <summary>
    /// Relies on PopupBase for GetPart, GetPopup, SendGameServer, SetCloseAfterFunc and the base
    /// OpenPopup and ClosePopup. The single _creatureData field is what every refresh and handler
    /// reads. In book mode that field holds a freshly built CreatureData rather than the inventory
    /// entry.
    /// </summary>
    public class CreaturePopup : PopupBase
    {
        #region [[ enumerator & Class ]]
        /// <summary>
        /// Declares no members of its own. It gives the slot lock overlays their own component
        /// type, which OnInitialize attaches with AddComponent, so the OpenUI and CloseUI calls
        /// used on it come from UIBaseObject.
        /// </summary>
        private class ItemSlotLockUI : UIBaseObject { }

        /// <summary>
        /// Part numbers passed to GetPart, so each value must match the id the prefab gives that
        /// widget. The numbering has gaps, and InfoLayout is also fetched by its raw number 58 in
        /// OnInitialize.
        /// </summary>
        public enum Parts
        {
            Background = 0,
            Number = 1,
            Name = 2,
            IllustImage = 3,
            Rarity = 4,
            ExpGage = 5,
            TransExpGage = 6,
            CreaturePopupSimpleInfo = 7,
            AbillityParent = 9,
            CreatureType = 10,
            Elemental = 11,
            ExpLabel = 13,
            /// <summary>
            /// Has no explicit value, so it takes 14, one more than ExpLabel.
            /// </summary>
            TranscendenceEff,

            CreaturePortrait = 41,

            CreatureInfoLayout = 51,
            UpgradeLayout = 52,
            CreatureBookHistory = 53,
            LockToolTip = 54,
            MaxLevel = 55,
            ItemList = 57,
            InfoLayout = 58,
        }

        /// <summary>
        /// Keys into the child-button dictionary of the default layout. Upgrade is 1 and the rest
        /// follow in declaration order up to BookButton at 12, so moving a member changes which
        /// child button each field receives. GetPopupButton also uses the Equip and FormationChange
        /// member names as search text.
        /// </summary>
        public enum DefaultLayout
        {
            Upgrade = 1,
            Evolution,
            Equip,
            Unequip,
            FormationChange,
            Reinforce,
            SkillLevelUp,
            Lock,
            Mix,
            GetInfo,
            Transcendence,
            BookButton,
        }

        /// <summary>
        /// Key of the only button looked up in the upgrade layout.
        /// </summary>
        public enum UpgradePart
        {
            Upgrading = 1,
        }

        /// <summary>
        /// Keys 1 to 5 into the child dictionary of the creature book layout: description label,
        /// level toggle button, two check marks and the get-info button.
        /// </summary>
        private enum CreatureBookPart
        {
            Contents = 1,
            MaxLevelButton,
            CheckMark01,
            CheckMark02,
            GetInfo,
        }

        /// <summary>
        /// Keys 1 to 5 into the child dictionary of the item list: Weapon is 2, Protection 3,
        /// Accessory 4 and Rune 5.
        /// </summary>
        private enum ItemPart
        {
            DediDedicated = 1,
            Weapon,
            Protection,
            Accessory,
            Rune,
        }
        #endregion

        #region [[ Private Variables ]]
        /// <summary>
        /// Fetched once in OnInitialize. Used for deck setting mode, creature or formation
        /// selection, unequipping and resetting the formation selection after a lock change.
        /// </summary>
        private CreatureContentsView _creatureContentsView;
        /// <summary>
        /// Set only through SetCreatureInfomation. SetMaxLevelData, ChangeLock and the skill
        /// responses write into this object directly, so when it is the inventory entry those
        /// changes are visible to other views sharing it.
        /// </summary>
        private CreatureData _creatureData;
        private UISprite _illustImage;
        private UILabel _numberLabel;
        private UILabel _nameLabel;
        private Transform _rarityStar;
        /// <summary>
        /// Level progress gauge. RefreshCreaturePopupData sets this or _transExpGage to zero in
        /// every branch, so at most one gauge shows progress at a time.
        /// </summary>
        private UISlider _expGage;
        private UISlider _transExpGage;
        private UILabel _expLabel;
        private GameObject _transcendenceEff;
        /// <summary>
        /// Parallel lists of six entries filled in OnInitialize; index i of both lists belongs to
        /// the same ability icon and its grade label.
        /// </summary>
        private List<UIButton> _optionIconButtonList = new List<UIButton>();
        private List<UILabel> _optionGradeLabelList = new List<UILabel>();
        private CreaturePopupSimpleInfo _simpleInfo;
        private Transform _defaultLayout;
        private Transform _upgradingLayout;
        private Transform _creatureBookLayout;
        private UISprite _creatureBookLayoutBg;
        private Transform _itemListLayout;
        private UISprite _elemental;
        private GameObject _maxLevel;

        // for Default Layout
        private UIButton _upgrade;
        /// <summary>
        /// Default-layout action buttons, assigned from the DefaultLayout keys in OnInitialize.
        /// Their onClick handlers are rebound in SetPopupStyle or RefreshLayout for the current
        /// creature.
        /// </summary>
        private UIButton _evolution;
        private UIButton _equip;
        private UIButton _unequip;
        private UIButton _formationChange;
        private UIButton _reinforceButton;
        private UIButton _skillLevelUp;
        private UIButton _mixButton;
        private UIButton _getInfoButton;
        private UIButton _transcendence;
        private UIButton _changeBookButton;
        private UIButton _lock;
        private GameObject _lockToolTip;
        private UISprite _lockBackground;
        private UILabel _lockText;
        /// <summary>
        /// Seven grade-themed background sprites. RefreshLayout gives indices 0 to 2 their own
        /// sprite families and every index from 3 up the pattern sprite.
        /// </summary>
        private List<UISprite> _backList = new List<UISprite>();
        /// <summary>
        /// True when the lock has been toggled an odd number of times since the last RefreshLayout.
        /// ClosePopup and ConfirmSell then send the new lock state to the server.
        /// </summary>
        private bool _changeLock = false;

        // for Upgrade Layout
        private UIButton _upgrading;

        // for CreatureHistory
        private UILabel _aboutCreature;
        /// <summary>
        /// Book-layout level toggle and its two check marks. Mark 01 is shown at the max-level
        /// step, mark 02 at the max-transcendence step, and neither at the base step.
        /// </summary>
        private UIButton _swithchingLevel;
        private UISprite _swithchingLevelImg_01;
        private UISprite _swithchingLevelImg_02;

        // for GetInfoLayout
        private UIButton _getInfoBookButton;


        // for Item
        private UIButton _itemDedicatedButton;
        private UIButton _itemWeaponButton;
        private UIButton _itemProtectionButton;
        /// <summary>
        /// Read-only access to the protection slot button for code outside this popup.
        /// </summary>
        public UIButton itemProtectionButton { get { return _itemProtectionButton; } }
        private UIButton _itemAccessoryButton;
        private UIButton _itemRuneButton;
        private ItemSlotLockUI _itemSlotLockDedicated;
        private ItemSlotLockUI _itemSlotLockWeapon;
        private ItemSlotLockUI _itemSlotLockProtection;
        private ItemSlotLockUI _itemSlotLockAccessory;
        private ItemSlotLockUI _itemSlotLockRune;
        private ItemPortrait _portraitDedicated;
        private ItemPortrait _portraitWeapon;
        private ItemPortrait _portraitProtection;
        private ItemPortrait _portraitAccessory;
        private ItemPortrait _portraitRune;
        private UILocalize _creatureType;

        /// <summary>
        /// Book preview step used by ToggleCreatureLevel: 0 is base stats and 1 is max level
        /// without transcendence. After the transcendence step it is stored as -1, so the next +1
        /// returns to 0. ClosePopup resets it to 0.
        /// </summary>
        private int _isCheckMaxLevel = 0;
        /// <summary>
        /// Set by the default style from the current deck. SelectCreature uses it to choose between
        /// formation and creature selection.
        /// </summary>
        private bool _isInFormation;
        /// <summary>
        /// Same part number as _itemListLayout; this is the UIGrid component on that object,
        /// re-enabled at the end of each data refresh.
        /// </summary>
        private UIGrid _uiGridItemSlot;

        /// <summary>
        /// Widgets of the info layout, reached through child keys 0, 1 and 5 of part 58.
        /// </summary>
        private GameObject _infoLayout;
        private UISprite _infoLayoutBg;
        private UILabel _infoLayoutDescLabel;
        private UIButton _infoLayoutGetInfoButton;
        
        /// <summary>
        /// True only when the popup was opened with LAYOUT_INFO_NOGETINFO. It is passed on to
        /// GetInfoPopup when a get-info button is clicked.
        /// </summary>
        private bool _isOpenByDirection;
        #endregion

        #region [[ Override Functions ]]

        /// <summary>
        /// Runs before any OpenPopup and caches every widget. It binds the handlers that do not
        /// depend on the creature. Creature-dependent bindings are made later in SetPopupStyle and
        /// RefreshLayout.
        /// </summary>
        public override void OnInitialize()
        {
            Transform background = GetPart<Transform>(Parts.Background);
            // Takes UISprite children with keys 0 to 6 of the background. Each pass asks
            // UI.GetUIChildList for the dictionary again, and a missing key makes the indexer
            // throw.
            for (int i = 0; i < 7; i++)
            {
                _backList.Add(UI.GetUIChildList<UISprite>(background.gameObject)[i]);
            }
            
            _illustImage = GetPart<UISprite>(Parts.IllustImage);
            _numberLabel = GetPart<UILabel>(Parts.Number);
            _nameLabel = GetPart<UILabel>(Parts.Name);
            _rarityStar = GetPart<Transform>(Parts.Rarity);
            _expGage = GetPart<UISlider>(Parts.ExpGage);
            _transExpGage = GetPart<UISlider>(Parts.TransExpGage);
            _expLabel = GetPart<UILabel>(Parts.ExpLabel);
            _transcendenceEff = GetPart<GameObject>(Parts.TranscendenceEff);
            // The effect starts hidden; IsTranscendenceEff shows it whenever the current
            // creature's transLevel is above 0.
            _transcendenceEff.SetActive(false);

            _simpleInfo = GetPart<CreaturePopupSimpleInfo>(Parts.CreaturePopupSimpleInfo);

            GameObject abillityParent = GetPart<GameObject>(Parts.AbillityParent);
            UIButton tempIcon = null;
            UILabel tempLabel = null;
            // Six ability slots. Each slot is a button child of the ability parent, and the first
            // UILabel under that button is its grade text.
            for (int i = 0; i < 6; ++i)
            {
                tempIcon = UI.GetUIChildList<UIButton>(abillityParent)[i];
                tempLabel = UI.GetUIChildList<UILabel>(tempIcon.gameObject)[0];
                _optionIconButtonList.Add(tempIcon);
                _optionGradeLabelList.Add(tempLabel);
            }

            _defaultLayout = GetPart<Transform>(Parts.CreatureInfoLayout);
            _upgradingLayout = GetPart<Transform>(Parts.UpgradeLayout);
            _creatureBookLayout = GetPart<Transform>(Parts.CreatureBookHistory);
            // The first sprite child of the book layout is its background, which SetPopupStyle
            // reskins by grade.
            _creatureBookLayoutBg = UI.GetUIChildList<UISprite>(_creatureBookLayout.gameObject)[0];

            _itemListLayout = GetPart<Transform>(Parts.ItemList);
            _uiGridItemSlot = GetPart<UIGrid>(Parts.ItemList);
            _lockToolTip = GetPart<GameObject>(Parts.LockToolTip);
            // Lock tooltip children: key 1 carries the text label and key 2 the background sprite.
            Dictionary<int, GameObject> lockRoomWidget = UI.GetUIChildList<GameObject>(_lockToolTip);
            _lockText = lockRoomWidget[1].GetComponent<UILabel>();
            _lockBackground = lockRoomWidget[2].GetComponent<UISprite>();

            _elemental = GetPart<UISprite>(Parts.Elemental);
            _maxLevel = GetPart<GameObject>(Parts.MaxLevel);

            // Default Layout UnionPart init
            Dictionary<int, UIButton> defaultPart = UI.GetUIChildList<UIButton>(_defaultLayout.gameObject);

            // Default-layout buttons come from one child dictionary keyed by the DefaultLayout
            // values.
            _upgrade = defaultPart[(int)DefaultLayout.Upgrade];

            _evolution = defaultPart[(int)DefaultLayout.Evolution];

            _equip = defaultPart[(int)DefaultLayout.Equip];

            _unequip = defaultPart[(int)DefaultLayout.Unequip];

            _reinforceButton = defaultPart[(int)DefaultLayout.Reinforce];

            _skillLevelUp = defaultPart[(int)DefaultLayout.SkillLevelUp];

            _lock = defaultPart[(int)DefaultLayout.Lock];

            _mixButton = defaultPart[(int)DefaultLayout.Mix];

            _getInfoButton = defaultPart[(int)DefaultLayout.GetInfo];
            // Get-info is wired to the same OpenGetInfoPopup handler as the book layout button and
            // the info layout button.
            EventDelegate.Add(_getInfoButton.onClick, OpenGetInfoPopup);

            _transcendence = defaultPart[(int)DefaultLayout.Transcendence];

            _changeBookButton = defaultPart[(int)DefaultLayout.BookButton];
            EventDelegate.Add(_changeBookButton.onClick, ChangeCreatureBookPopup);
            // Hidden until SetPopupStyle with LAYOUT_DEFAULT shows it; RefreshLayout hides it
            // again when the creature has no number.
            _changeBookButton.gameObject.SetActive(false);

            // Equip and FormationChange are both bound to SelectCreature below, which branches on
            // _isInFormation.
            _formationChange = defaultPart[(int)DefaultLayout.FormationChange];

            // event delegate
            EventDelegate.Add(_equip.onClick, SelectCreature);
            EventDelegate.Add(_unequip.onClick, UnEquipCreature);
            EventDelegate.Add(_formationChange.onClick, SelectCreature);

            // Upgrade Layout UnionPart init
            Dictionary<int, UIButton> upgradePart = UI.GetUIChildList<UIButton>(_upgradingLayout.gameObject);
            // The upgrade layout contains only this button, bound to OpenRequestUpgradePage.
            _upgrading = upgradePart[(int)UpgradePart.Upgrading];
            EventDelegate.Add(_upgrading.onClick, OpenRequestUpgradePage);

            // CreatureBookHistory
            Dictionary<int, GameObject> creatureBookPart = UI.GetUIChildList<GameObject>(_creatureBookLayout.gameObject);
            // Book layout children are fetched as GameObjects, and each component is taken from
            // its own key.
            _aboutCreature = creatureBookPart[(int)CreatureBookPart.Contents].GetComponent<UILabel>();
            _swithchingLevel = creatureBookPart[(int)CreatureBookPart.MaxLevelButton].GetComponent<UIButton>();
            _swithchingLevelImg_01 = creatureBookPart[(int)CreatureBookPart.CheckMark01].GetComponent<UISprite>();
            _swithchingLevelImg_02 = creatureBookPart[(int)CreatureBookPart.CheckMark02].GetComponent<UISprite>();
            EventDelegate.Add(_swithchingLevel.onClick, ToggleCreatureLevel);
            _getInfoBookButton = creatureBookPart[(int)CreatureBookPart.GetInfo].GetComponent<UIButton>();
            EventDelegate.Add(_getInfoBookButton.onClick, OpenGetInfoPopup);

            // item equip part
            Dictionary<int, GameObject> itemPart = UI.GetUIChildList<GameObject>(_itemListLayout.gameObject);
            // Item slot buttons are the slot GameObjects' UIButton components.
            _itemDedicatedButton = itemPart[(int)ItemPart.DediDedicated].GetComponent<UIButton>();
            _itemWeaponButton = itemPart[(int)ItemPart.Weapon].GetComponent<UIButton>();
            _itemProtectionButton = itemPart[(int)ItemPart.Protection].GetComponent<UIButton>();
            _itemAccessoryButton = itemPart[(int)ItemPart.Accessory].GetComponent<UIButton>();
            _itemRuneButton = itemPart[(int)ItemPart.Rune].GetComponent<UIButton>();

            // Each slot button's first child GameObject receives a new ItemSlotLockUI at runtime.
            // These are the overlays RefreshCreaturePopupData opens or closes.
            _itemSlotLockDedicated = (UI.GetUIChildList<GameObject>(_itemDedicatedButton.gameObject)[0]).AddComponent<ItemSlotLockUI>();
            _itemSlotLockWeapon = (UI.GetUIChildList<GameObject>(_itemWeaponButton.gameObject)[0]).AddComponent<ItemSlotLockUI>();
            _itemSlotLockProtection = (UI.GetUIChildList<GameObject>(_itemProtectionButton.gameObject)[0]).AddComponent<ItemSlotLockUI>();
            _itemSlotLockAccessory = (UI.GetUIChildList<GameObject>(_itemAccessoryButton.gameObject)[0]).AddComponent<ItemSlotLockUI>();
            _itemSlotLockRune = (UI.GetUIChildList<GameObject>(_itemRuneButton.gameObject)[0]).AddComponent<ItemSlotLockUI>();
            // The rune overlay label is filled with the transcendence count from
            // GetRuneUnlockTranscendenceCount(1). RefreshCreaturePopupData uses the same count to
            // decide whether this overlay is shown.
            UI.GetUIChildList<UILabel>(_itemSlotLockRune.gameObject)[0].text = Util.Localize.GetLocalizeText("UnlockSlot1", TableInitData.GetRuneUnlockTranscendenceCount(1));

            // One ItemPortrait prefab is instantiated under each of the five slot buttons.
            // RefreshCreaturePopupData shows or hides each portrait according to the equipped item
            // number.
            _portraitDedicated = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", _itemDedicatedButton.transform).GetComponent<ItemPortrait>();
            _portraitWeapon = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", _itemWeaponButton.transform).GetComponent<ItemPortrait>();
            _portraitProtection = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", _itemProtectionButton.transform).GetComponent<ItemPortrait>();
            _portraitAccessory = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", _itemAccessoryButton.transform).GetComponent<ItemPortrait>();
            _portraitRune = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", _itemRuneButton.transform).GetComponent<ItemPortrait>();

            _creatureType = GetPart<UILocalize>(Parts.CreatureType);

            // The cast requires the view registered under ViewNo.Creature to be a
            // CreatureContentsView.
            _creatureContentsView = (CreatureContentsView)ContentsViewBase.GetView(ViewNo.Creature);

            // 58 is the number of Parts.InfoLayout. Child key 0 is the background sprite, 1 the
            // description label and 5 the get-info button.
            _infoLayout = this.GetPart<GameObject>(58);
            _infoLayoutBg = UI.GetUIChildList<UISprite>(_infoLayout.gameObject)[0];
            _infoLayoutDescLabel = UI.GetUIChildList<UILabel>(_infoLayout)[1];
            _infoLayoutGetInfoButton = UI.GetUIChildList<UIButton>(_infoLayout)[5];
            EventDelegate.Add(_infoLayoutGetInfoButton.onClick, OpenGetInfoPopup);
        }

        #endregion

        #region [[ Private Functions ]]
        /// <summary>
        /// Action of the upgrade layout. It opens the guild request view and sets its state from
        /// StorageUser.instance.requestedCreatureId, not from _creatureData. The view is opened
        /// before its state is set, and only then is this popup closed.
        /// </summary>
        private void OpenRequestUpgradePage()
        {
            GuildLevelUpRequest guildReqCheck = (GuildLevelUpRequest)ContentsViewBase.GetView(ViewNo.GuildRequestUpgradeView);
            guildReqCheck.OpenView();
            guildReqCheck.SetViewState(StorageUser.instance.requestedCreatureId);
            ClosePopup();
        }

        /// <summary>
        /// Pushes the creature view onto openViewList and sets isAddTempView, then switches that
        /// view into deck setting mode before selecting. A creature already in the current deck
        /// goes to SelectFormation; any other creature goes to SelectCreature. The popup is closed
        /// last.
        /// </summary>
        private void SelectCreature()
        {
            ContentsViewBase.openViewList.Add(ContentsViewBase.GetView(ViewNo.Creature));
            ContentsViewBase.isAddTempView = true;
            _creatureContentsView.SetDeckSettingMode(true, true);

            if (!_isInFormation)
            {
                _creatureContentsView.SelectCreature(_creatureData.creatureId);
            }
            else
            {
                _creatureContentsView.SelectFormation(_creatureData.creatureId);
            }

            ClosePopup();
        }

        /// <summary>
        /// The outcome depends on the weapon slot number. Above 0, it opens ItemPopup on that
        /// inventory item and leaves this popup open. At 0 or below, it opens ItemEquipView
        /// filtered to weapons for this creature and closes the popup. Both paths record
        /// lastSelectCreatureNo first.
        /// </summary>
        private void SelectItemWeapon()
        {
            if (_creatureData.itemEquipWeapon > 0)
            {
                StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
                ItemPopup iPop = (ItemPopup)GetPopup(PopupUINo.ItemPopup);
                ItemData temp = StorageUser.instance.GetInvenItemDataAsNo(_creatureData.itemEquipWeapon);
                iPop.OpenPopup(temp, false);
            }
            else
            {
                StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
                ItemEquipView view = (ItemEquipView)ContentsViewBase.GetView(ViewNo.ItemEquipView);
                view.viewType = InventoryType.WeaponInv;
                view.selectedCreatureId = _creatureData.creatureId;
                view.OpenView();
                ClosePopup();
            }
        }

        /// <summary>
        /// Same two paths as SelectItemWeapon, using the protection slot and ProtectionInv.
        /// </summary>
        private void SelectItemProtection()
        {
            if (_creatureData.itemEquipProtection > 0)
            {
                StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
                ItemPopup iPop = (ItemPopup)GetPopup(PopupUINo.ItemPopup);
                ItemData temp = StorageUser.instance.GetInvenItemDataAsNo(_creatureData.itemEquipProtection);
                iPop.OpenPopup(temp, false);
            }
            else
            {
                StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
                ItemEquipView view = (ItemEquipView)ContentsViewBase.GetView(ViewNo.ItemEquipView);
                view.viewType = InventoryType.ProtectionInv;
                view.selectedCreatureId = _creatureData.creatureId;
                view.OpenView();
                ClosePopup();
            }
        }

        /// <summary>
        /// Same two paths as SelectItemWeapon, using the accessory slot and AccessoryInv.
        /// </summary>
        private void SelectItemAccessory()
        {
            if (_creatureData.itemEquipAccessory > 0)
            {
                StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
                ItemPopup iPop = (ItemPopup)GetPopup(PopupUINo.ItemPopup);
                ItemData temp = StorageUser.instance.GetInvenItemDataAsNo(_creatureData.itemEquipAccessory);
                iPop.OpenPopup(temp, false);
            }
            else
            {
                StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
                ItemEquipView view = (ItemEquipView)ContentsViewBase.GetView(ViewNo.ItemEquipView);
                view.viewType = InventoryType.AccessoryInv;
                view.selectedCreatureId = _creatureData.creatureId;
                view.OpenView();
                ClosePopup();
            }
        }

        /// <summary>
        /// Adds a gate before the usual two paths: a creature with transLevel 0 only gets a caution
        /// popup. For any transLevel above 0 it behaves like the weapon handler with the rune slot
        /// and RuneInv.
        /// </summary>
        private void SelectItemRune()
        {
            if (_creatureData.transLevel == 0)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "AfterTranscendenceRune", false);
            }
            else
            {
                if (_creatureData.itemEquipRune > 0)
                {
                    StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
                    ItemPopup iPop = (ItemPopup)GetPopup(PopupUINo.ItemPopup);
                    ItemData temp = StorageUser.instance.GetInvenItemDataAsNo(_creatureData.itemEquipRune);
                    iPop.OpenPopup(temp, false);
                }
                else
                {
                    StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
                    ItemEquipView view = (ItemEquipView)ContentsViewBase.GetView(ViewNo.ItemEquipView);
                    view.viewType = InventoryType.RuneInv;
                    view.selectedCreatureId = _creatureData.creatureId;
                    view.OpenView();
                    ClosePopup();
                }
            }
        }

        /// <summary>
        /// Finds which formation slot of the current deck holds this creature and asks the content
        /// view to unequip it. The popup closes unless the creature is the leader of the current
        /// deck index.
        /// </summary>
        private void UnEquipCreature()
        {
            Formation nowForm = FormationDeck.current.GetCreatureFormationById(_creatureData.creatureId);
            _creatureContentsView.UnEquipCreature(nowForm);

            if (!FormationDeck.IsDeckLeader(FormationDeck.current.index, _creatureData.creatureId))
                ClosePopup();
        }

        /// <summary>
        /// Advances the book preview one step and redraws. Starting from 0: 0 becomes 1 (max
        /// level), 1 becomes 2 (max transcendence, stored as -1), and -1 becomes 0 (base stats).
        /// </summary>
        private void ToggleCreatureLevel()
        {
            SetMaxLevelData(_isCheckMaxLevel + 1);
            RefreshCreaturePopupData();
        }

        /// <summary>
        /// Overwrites the level fields of _creatureData for one preview step, then calls
        /// UpdateCreatureData so derived values follow, and refreshes the effect. It is reached
        /// from ToggleCreatureLevel, the book-layout toggle. A value other than 0, 1 or 2 matches
        /// no case but still runs the two calls after the switch.
        /// </summary>
        private void SetMaxLevelData(int isMaxLevel)
        {
            switch (isMaxLevel)
            {
                // Base step: level 1, skill level 1, no upgrade, no transcendence; both check
                // marks hidden.
                case 0:
                    _creatureData.level = 1;
                    _creatureData.skillLevel = 1;
                    _creatureData.upgradePlus = 0;
                    _creatureData.transLevel = 0;
                    _creatureData.skillUpgradeLevel = 0;
                    _isCheckMaxLevel = isMaxLevel;
                    _swithchingLevelImg_01.gameObject.SetActive(false);
                    _swithchingLevelImg_02.gameObject.SetActive(false);
                    break;

                // Max level, and the max upgrade tier for the creature's rarity. The skill level
                // is maxed when the creature has a unit skill (index above 0), otherwise it is 1.
                // Transcendence and skill upgrade stay at 0.
                case 1:
                    _creatureData.transLevel = 0;
                    _creatureData.skillUpgradeLevel = 0;
                    _creatureData.level = TableCreature.GetMaxLevel(_creatureData.tableIndex);
                    int skillIndex = TableCreature.GetUnitSkill(_creatureData.tableIndex);

                    if (0 < skillIndex)
                    {
                        _creatureData.skillLevel = TableCreatureSkill.GetMaxSkillLevel(skillIndex);
                    }
                    else
                    {
                        _creatureData.skillLevel = 1;
                    }

                    _creatureData.upgradePlus = TableCreatureUpgrade.GetMaxUpgradeTier(TableCreature.GetRarity(_creatureData.tableIndex));
                    _isCheckMaxLevel = isMaxLevel;
                    _swithchingLevelImg_01.gameObject.SetActive(true);
                    _swithchingLevelImg_02.gameObject.SetActive(false);
                    break;

                case 2:
                    int maxTransLevel = TableCreature.GetMaxTrancendCount(_creatureData.tableIndex);

                    // A creature whose table gives 0 or fewer transcendences falls back to the
                    // base step. The recursive call already ran UpdateCreatureData and stored step
                    // 0, so returning here avoids a second update, and the next toggle goes to
                    // step 1.
                    if (0 >= maxTransLevel)
                    {
                        SetMaxLevelData(0); // When can not exceed the trade to normal max
                        return;
                    }

                    // skillUpgradeLevel is set equal to transLevel. That is the highest pairing,
                    // since SetPopupStyle only offers a skill upgrade while transLevel exceeds
                    // skillUpgradeLevel.
                    _creatureData.transLevel = maxTransLevel;
                    _creatureData.skillUpgradeLevel = maxTransLevel;
                    _creatureData.level = TableCreature.GetMaxLevel(_creatureData.tableIndex);
                    int skilldex = TableCreature.GetUnitSkill(_creatureData.tableIndex);

                    if (0 < skilldex)
                    {
                        _creatureData.skillLevel = TableCreatureSkill.GetMaxSkillLevel(skilldex);
                    }
                    else
                    {
                        _creatureData.skillLevel = 1;
                    }

                    _creatureData.upgradePlus = TableCreatureUpgrade.GetMaxUpgradeTier(TableCreature.GetRarity(_creatureData.tableIndex));
                    // Stored as -1 rather than 2 so that ToggleCreatureLevel's +1 lands on step 0
                    // next.
                    _isCheckMaxLevel = -1;
                    _swithchingLevelImg_01.gameObject.SetActive(false);
                    _swithchingLevelImg_02.gameObject.SetActive(true);
                    break;
            }

            _creatureData.UpdateCreatureData();
            IsTranscendenceEff();
        }

        /// <summary>
        /// Sends any pending lock change, then hides the popup, the transcendence effect and both
        /// check marks, and resets the book step before base.ClosePopup. It does not clear
        /// _creatureData. Several handlers call this first and read _creatureData afterwards.
        /// </summary>
        public override void ClosePopup()
        {
            // Stops a pending timed tooltip close so it cannot fire after the popup is hidden.
            CancelInvoke("CloseLockToolTip");

            // A lock turned on and back off leaves _changeLock false, so nothing is sent. The
            // request carries the current isLock and has no response callback.
            if (_changeLock == true)
            {
                creatures.Request setCreatureLock = new creatures.Request();
                setCreatureLock.creature_id = _creatureData.creatureId;
                setCreatureLock.creature_lock = _creatureData.isLock;
                SendGameServer(creatures.C2S_Command.SET_CREATURE_LOCK, setCreatureLock, null, false);
            }

            gameObject.SetActive(false);
            _transcendenceEff.SetActive(false);
            _isCheckMaxLevel = 0;
            _swithchingLevelImg_01.gameObject.SetActive(false);
            _swithchingLevelImg_02.gameObject.SetActive(false);
            base.ClosePopup();
        }

        /// <summary>
        /// Opens in the default layout, where the deck, item and upgrade actions are available.
        /// </summary>
        public void OpenPopup(CreatureData data)
        {
            OpenPopup(data, CreaturePopupStyle.LAYOUT_DEFAULT);
        }

        /// <summary>
        /// Null data returns before base.OpenPopup, so nothing is shown. SetCreatureInfomation must
        /// run before SetPopupStyle and RefreshLayout, because both read _creatureData.
        /// </summary>
        public void OpenPopup(CreatureData data, CreaturePopupStyle creaturepopupstyle)
        {
            if (data == null)
                return;

            base.OpenPopup(true);

            SetCreatureInfomation(data);    // 받아온 크리쳐 데이터 세팅

            SetPopupStyle(creaturepopupstyle);      // 팝업 스타일에 따른 세팅
            RefreshLayout();
            IsTranscendenceEff();

            // The flag is only read when a get-info button is clicked, so setting it after the
            // layout is built is enough.
            if (creaturepopupstyle == CreaturePopupStyle.LAYOUT_INFO_NOGETINFO)
            {
                _isOpenByDirection = true;
            }
            else
            {
                _isOpenByDirection = false;
            }
        }

        /// <summary>
        /// Shows the effect when transLevel is above 0 and hides it otherwise. It does nothing
        /// while no creature has been set.
        /// </summary>
        private void IsTranscendenceEff()
        {
            if (_creatureData != null)
            {
                if (_creatureData.transLevel > 0)
                {
                    _transcendenceEff.SetActive(true);
                }
                else
                {
                    _transcendenceEff.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The four layouts share one root. Each case turns exactly one of the default, upgrading,
        /// book and info layouts on and the others off. Every style except LAYOUT_DEFAULT disables
        /// the five item slot buttons, so the slots there only display. A style matching no case
        /// leaves the layouts as they were.
        /// </summary>
        private void SetPopupStyle(CreaturePopupStyle creaturepopupstyle)
        {
            switch (creaturepopupstyle)
            {
                case CreaturePopupStyle.LAYOUT_CREATUREBOOK:
                    _changeBookButton.gameObject.SetActive(false);
                    _defaultLayout.gameObject.SetActive(false);
                    _upgradingLayout.gameObject.SetActive(false);
                    _creatureBookLayout.gameObject.SetActive(true);
                    _infoLayout.SetActive(false);

                    _itemDedicatedButton.enabled = false;
                    _itemWeaponButton.enabled = false;
                    _itemProtectionButton.enabled = false;
                    _itemAccessoryButton.enabled = false;
                    _itemRuneButton.enabled = false;

                    // The background sprite name is the grade type's UI.ToInt value after
                    // "img_creaturepopup_0". A value of 3 gives img_creaturepopup_03; a two-digit
                    // 12 would give img_creaturepopup_012.
                    _creatureBookLayoutBg.spriteName = string.Format("img_creaturepopup_0{0}", UI.ToInt(TableCreature.GetGradeType(_creatureData.tableIndex)));
                    _aboutCreature.text = TableCreature.GetSimpleDescription(_creatureData.tableIndex);
                    _aboutCreature.color = UIColor.GetCreatureBookContentsColor(TableCreature.GetRace(_creatureData.tableIndex));
                    break;
                case CreaturePopupStyle.LAYOUT_UPGRADE_CREATURE:
                    _changeBookButton.gameObject.SetActive(false);
                    _defaultLayout.gameObject.SetActive(false);
                    _upgradingLayout.gameObject.SetActive(true);
                    _creatureBookLayout.gameObject.SetActive(false);
                    _infoLayout.SetActive(false);

                    // 업그레이드팝업에서는 아이템슬롯을 사용하지 않도록 비활성
                    _itemDedicatedButton.enabled = false;
                    _itemWeaponButton.enabled = false;
                    _itemProtectionButton.enabled = false;
                    _itemAccessoryButton.enabled = false;
                    _itemRuneButton.enabled = false;

                    break;
                case CreaturePopupStyle.LAYOUT_INFO:
                case CreaturePopupStyle.LAYOUT_INFO_NOGETINFO:
                    _changeBookButton.gameObject.SetActive(false);
                    _defaultLayout.gameObject.SetActive(false);
                    _upgradingLayout.gameObject.SetActive(false);
                    _creatureBookLayout.gameObject.SetActive(false);
                    _infoLayout.SetActive(true);

                    _itemDedicatedButton.enabled = false;
                    _itemWeaponButton.enabled = false;
                    _itemProtectionButton.enabled = false;
                    _itemAccessoryButton.enabled = false;
                    _itemRuneButton.enabled = false;

                    // Same grade-based sprite naming as the book layout. The description text is
                    // the table's simple description.
                    _infoLayoutBg.spriteName = string.Format("img_creaturepopup_0{0}", UI.ToInt(TableCreature.GetGradeType(_creatureData.tableIndex)));
                    _infoLayoutDescLabel.text = TableCreature.GetSimpleDescription(_creatureData.tableIndex);

                    break;
                case CreaturePopupStyle.LAYOUT_DEFAULT:
                    _changeBookButton.gameObject.SetActive(true);
                    // The creature counts as in the formation when the current deck returns any
                    // slot other than Formation.None for its id.
                    _isInFormation = (FormationDeck.current.GetCreatureFormationById(_creatureData.creatureId) == Formation.None) ? false : true;

                    // In the deck, Equip is hidden and Unequip and FormationChange are shown.
                    // Outside it, the reverse applies, and Equip is also hidden for the requested
                    // creature.
                    if (_isInFormation)
                    {
                        _equip.gameObject.SetActive(false);
                        _unequip.gameObject.SetActive(true);
                        _formationChange.gameObject.SetActive(true);
                    }
                    else
                    {
                        // 리더 슬롯에 배치되어 있다면 첫번째 버튼 비활성
                        if (_creatureData.creatureId == StorageUser.instance.requestedCreatureId)
                        {
                            _equip.gameObject.SetActive(false);
                        }
                        else
                        {
                            _equip.gameObject.SetActive(true);
                        }

                        _unequip.gameObject.SetActive(false);
                        _formationChange.gameObject.SetActive(false);
                    }

                    _itemDedicatedButton.enabled = true;
                    _itemWeaponButton.enabled = true;
                    _itemProtectionButton.enabled = true;
                    _itemAccessoryButton.enabled = true;
                    _itemRuneButton.enabled = true;

                    _defaultLayout.gameObject.SetActive(true);
                    _upgradingLayout.gameObject.SetActive(false);
                    _creatureBookLayout.gameObject.SetActive(false);
                    _infoLayout.SetActive(false);

                    // Reinforce is enabled unless upgradePlus has reached the max tier for the
                    // creature's rarity, or its race is Material.
                    _reinforceButton.onClick.Clear();
                    _reinforceButton.isEnabled = true;

                    _mixButton.isEnabled = true;

					// Mix is disabled above GetMaxMixableRarity(1). If that returns 5, a rarity 6
					// creature cannot mix. The Material check below disables both mix and
					// reinforce.
					if (TableInitData.GetMaxMixableRarity(1) < TableCreature.GetRarity(_creatureData.tableIndex))
					{
						_mixButton.isEnabled = false;
					}

                    if (_creatureData.upgradePlus >= TableCreatureUpgrade.GetMaxUpgradeTier(TableCreature.GetRarity(_creatureData.tableIndex)))
                    {
                        _reinforceButton.isEnabled = false;
                    }

                    if (TableCreature.GetRace(_creatureData.tableIndex) == RaceType.Material)
                    {
                        _reinforceButton.isEnabled = false;
                        _mixButton.isEnabled = false;
                    }

                    EventDelegate.Add(_reinforceButton.onClick, OpenReinforceView);
                    EventDelegate.Add(_mixButton.onClick, OpenMixView);
                    EventDelegate.Add(_getInfoButton.onClick, OpenGetInfoPopup);

                    // The skill button has three outcomes. Below the max skill level it opens
                    // OpenSkillLevelUpView. At the max with transLevel above skillUpgradeLevel it
                    // opens OpenSkillUpgradeLevelUpView. Otherwise it is disabled. Example: max
                    // 10, skill 10, trans 2, upgrade 1 leads to the upgrade view.
                    _skillLevelUp.onClick.Clear();
                    int skillIndex = TableCreature.GetUnitSkill(_creatureData.tableIndex);
                    if (skillIndex > 0)
                    {
                        int maxSkillLevel = TableCreatureSkill.GetMaxSkillLevel(skillIndex);
                        if (_creatureData.skillLevel >= maxSkillLevel)
                        {
                            if (_creatureData.transLevel > _creatureData.skillUpgradeLevel)
                            {
                                _skillLevelUp.isEnabled = true;
                                EventDelegate.Add(_skillLevelUp.onClick, OpenSkillUpgradeLevelUpView);
                            }
                            else
                            {
                                _skillLevelUp.isEnabled = false;
                            }
                        }
                        else
                        {
                            _skillLevelUp.isEnabled = true;
                            EventDelegate.Add(_skillLevelUp.onClick, OpenSkillLevelUpView);
                        }
                    }
                    else
                    {
                        _skillLevelUp.isEnabled = false;
                    }

                    // The lock sprite mirrors isLock; ChangeLock later flips both the data and the
                    // sprite.
                    _lock.onClick.Clear();
                    if (_creatureData.isLock == true)
                    {
                        _lock.normalSprite = "icon_lock";
                    }
                    else
                    {
                        _lock.normalSprite = "icon_unlock";
                    }

                    EventDelegate.Add(_lock.onClick, ChangeLock);
                    // Item slot handlers are bound only in the default style. The other styles
                    // disable these buttons instead.
                    EventDelegate.Add(_itemWeaponButton.onClick, SelectItemWeapon);
                    EventDelegate.Add(_itemProtectionButton.onClick, SelectItemProtection);
                    EventDelegate.Add(_itemAccessoryButton.onClick, SelectItemAccessory);
                    EventDelegate.Add(_itemRuneButton.onClick, SelectItemRune);
                    break;
            }
        }

        /// <summary>
        /// Redraws the parts that depend on table data and current levels: evolution, rarity star,
        /// grade-themed sprites, ability and item-option icons, the level-up or transcendence
        /// button, the lock tooltip and the max level flag. It runs on every open and after both
        /// skill responses. It also clears _changeLock.
        /// </summary>
        public void RefreshLayout()
        {
            CreatureData creatureData = _creatureData;

            // evolution
            _evolution.onClick.Clear();
            // A creature can evolve when GetEvolution returns 0 or more; a negative value disables
            // the button.
            bool isEvolution = (TableCreature.GetEvolution(creatureData.tableIndex) < 0) ? false : true;

            if (isEvolution)
            {
                _evolution.isEnabled = true;
                EventDelegate.Add(_evolution.onClick, OpenEvolutuonView);
            }
            else
            {
                _evolution.isEnabled = false;
            }

            // lv.
            int rarity = TableCreature.GetRarity(creatureData.tableIndex);
            // Only the child at index rarity - 1 is shown and reskinned, so rarity 4 shows the
            // fourth child. A rarity above the child count shows none.
            for (int i = 0; i < _rarityStar.childCount; i++)
            {
                if (rarity == (i + 1))
                {
                    _rarityStar.GetChild(i).gameObject.SetActive(true);
                    Util.GameContents.GetOneStarImgName(TableCreature.GetGradeType(creatureData.tableIndex), _rarityStar.GetChild(i));
                }
                else
                {
                    _rarityStar.GetChild(i).gameObject.SetActive(false);
                }
            }

            // Indices 0 to 2 get the illustration background, popup background and border for the
            // grade. The loop below gives every remaining sprite the grade pattern.
            _backList[0].spriteName = string.Format("img_illust_bg_0{0}", UI.ToInt(TableCreature.GetGradeType(creatureData.tableIndex)));
            _backList[1].spriteName = string.Format("img_creaturepopup_bg_0{0}", UI.ToInt(TableCreature.GetGradeType(creatureData.tableIndex)));
            _backList[2].spriteName = string.Format("img_contents_border_0{0}", UI.ToInt(TableCreature.GetGradeType(creatureData.tableIndex)));

            for (int i = 3; i < _backList.Count; i++)
            {
                _backList[i].spriteName = string.Format("img_creaturepopup_pattern_0{0}", UI.ToInt(TableCreature.GetGradeType(creatureData.tableIndex)));
            }

            // Child key 1 under each slot button is its grade-coloured slot background. The
            // dedicated slot is not reskinned here.
            UI.GetUIChildList<UISprite>(_itemWeaponButton.gameObject)[1].spriteName = string.Format("img_wapon_slot_bg_0{0}", UI.ToInt(TableCreature.GetGradeType(creatureData.tableIndex)));
            UI.GetUIChildList<UISprite>(_itemProtectionButton.gameObject)[1].spriteName = string.Format("img_protection_slot_bg_0{0}", UI.ToInt(TableCreature.GetGradeType(creatureData.tableIndex)));
            UI.GetUIChildList<UISprite>(_itemAccessoryButton.gameObject)[1].spriteName = string.Format("img_acc_slot_bg_0{0}", UI.ToInt(TableCreature.GetGradeType(creatureData.tableIndex)));
            UI.GetUIChildList<UISprite>(_itemRuneButton.gameObject)[1].spriteName = string.Format("img_rune_slot_bg_0{0}", UI.ToInt(TableCreature.GetGradeType(creatureData.tableIndex)));

            // ability
            List<int> skillIndexList = TableCreature.GetAbilityList(creatureData.tableIndex);

            // All six icons are hidden and their handlers cleared first, so a creature with fewer
            // abilities leaves no icons from the previous one.
            for (int i = 0; i < _optionIconButtonList.Count; i++)
            {
                _optionIconButtonList[i].gameObject.SetActive(false);
                _optionIconButtonList[i].onClick.Clear();
            }

            string batt = string.Empty;
            int abilityIndex = 0;

            for (abilityIndex = 0; abilityIndex < skillIndexList.Count; ++abilityIndex)
            {
                // Creature abilities fill icons from index 0. abilityIndex is declared outside the
                // loop so the item options below continue from where the abilities stopped.
                _optionIconButtonList[abilityIndex].gameObject.SetActive(true);
                _optionIconButtonList[abilityIndex].normalSprite = TableCreatureSkill.GetDurationIconName(skillIndexList[abilityIndex]);
                _optionGradeLabelList[abilityIndex].text = TableCreatureSkill.GetCreatureAbilityGrade(skillIndexList[abilityIndex]).ToString();

                // Each icon gets a delegate that calls GlobalTooltip's TooltipOpen by name, with
                // its first parameter set to the text built below.
                EventDelegate tooltip = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");
                // The table description is a format string. Its {0}, {1} and {2} receive the skill
                // value, multiplier and ratio at skill level 1 and upgrade level 0, not at the
                // creature's own levels.
                string desc = string.Format(TableCreatureSkill.GetDescription(skillIndexList[abilityIndex]),
                    Util.GameContents.GetSkillValue(skillIndexList[abilityIndex], 1, 0),
                    Util.GameContents.GetSkillMulti(skillIndexList[abilityIndex], 1, 0),
                    Util.GameContents.GetSkillRatio(skillIndexList[abilityIndex], 1, 0));

                desc = Util.Text.StringFormat(TableCreatureSkill.GetName(skillIndexList[abilityIndex]), " : ", desc);
                tooltip.parameters[0].value = desc;

                EventDelegate.Add(_optionIconButtonList[abilityIndex].onClick, tooltip);
            }

            #region Item Option Refresh
            // Item options take the icons after the abilities. With 2 abilities and items whose
            // option indices are 0, 15 and 7, icons 2 and 3 are used and the 0 entry is skipped.
            // When all six icons are used, it logs a debug error and stops.
            List<ItemData> itemList = _creatureData.itemDataList;

            for (int i = 0; i < itemList.Count; ++i)
            {
                if (abilityIndex >= _optionIconButtonList.Count)
                {
                    Util.LOG.DebugError("Err> ablity data is over ability button count");
                    break;
                }

                if (itemList[i].optionIndex <= 0) // 옵션 인덱스 0인 경우엔 옵션이 없는 옵션 슬롯으로 판단
                    continue;

                _optionIconButtonList[abilityIndex].gameObject.SetActive(true);
                _optionIconButtonList[abilityIndex].normalSprite = TableCreatureItemAbility.GetDurationIconName(itemList[i].optionIndex);
                _optionGradeLabelList[abilityIndex].text = TableCreatureItemAbility.GetAbilityGradeType(itemList[i].optionIndex).ToString();

                EventDelegate tooltip = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");
                string desc = Util.GameContents.GetCreatureItemOptionDescription(itemList[i].optionIndex);
                desc = Util.Text.StringFormat(TableCreatureItemAbility.GetName(itemList[i].optionIndex), " : ", desc);
                tooltip.parameters[0].value = desc;

                EventDelegate.Add(_optionIconButtonList[abilityIndex].onClick, tooltip);
                abilityIndex++;
            }
            #endregion

            // level up
            _upgrade.onClick.Clear();
            // The level-up button is shown and enabled only while the level is below the table's
            // max level.
            _upgrade.gameObject.SetActive(true);
            if (TableCreature.GetMaxLevel(_creatureData.tableIndex) <= _creatureData.level)
            {
                _upgrade.isEnabled = false;
            }
            else
            {
                _upgrade.isEnabled = true;
                EventDelegate.Add(_upgrade.onClick, OpenUpgradeView);
            }

            _transcendence.onClick.Clear();
            _transcendence.isEnabled = false;
            _transcendence.gameObject.SetActive(false);
            // Transcendence replaces level-up only when all four hold: rarity of at least 6, level
            // equal to the max level, upgradePlus equal to the max tier, and fewer transcendences
            // than the table allows. Otherwise it stays hidden and disabled.
            if ((TableCreature.GetRarity(_creatureData.tableIndex) >= 6)  // transcendence
                && (TableCreature.GetMaxLevel(_creatureData.tableIndex) == _creatureData.level)
                && (TableCreatureUpgrade.GetMaxUpgradeTier(
                    TableCreature.GetRarity(_creatureData.tableIndex)) == _creatureData.upgradePlus)
                && (TableCreature.GetMaxTrancendCount(_creatureData.tableIndex) > _creatureData.transLevel))
            {
                _upgrade.gameObject.SetActive(false);
                _transcendence.gameObject.SetActive(true);
                _transcendence.isEnabled = true;
                EventDelegate.Add(_transcendence.onClick, OpenTranscendenceView);
            }

            //lock
            _changeLock = false;
            // The lock tooltip starts hidden on each refresh, and _changeLock is cleared on the
            // line above.
            _lockToolTip.SetActive(false);

            if (StorageScenario.instance.IsCompletedTutorial(TutorialNo.RevengeBigboss))
            {
            }

            // Max Lv. Flag
            _maxLevel.SetActive(false);
            // A creature number of -1 hides the book button. Otherwise the max-level flag is shown
            // when that number is recorded in creatureMaxLevelData.
            if (TableCreature.GetCreatureNo(creatureData.tableIndex) == -1)
            {
                _changeBookButton.gameObject.SetActive(false);
            }
            else if (StorageUser.instance.creatureMaxLevelData.HasCreatureByNo(TableCreature.GetCreatureNo(creatureData.tableIndex)))
            {
                _maxLevel.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the lock tooltip and schedules CloseLockToolTip after 2 seconds through Unity's
        /// name-based Invoke.
        /// </summary>
        private void OpenLockToolTip()
        {
            CancelInvoke("OpenLockToolTip");
            _lockToolTip.SetActive(true);
            // Calling again restarts the tooltip but not this pending close; CloseLockToolTip
            // cancels any close still pending.
            Invoke("CloseLockToolTip", 2f);
        }

        private void CloseLockToolTip()
        {
            CancelInvoke("CloseLockToolTip");
            _lockToolTip.SetActive(false);
        }

        /// <summary>
        /// Null only logs a warning and leaves the previous creature in place. OpenPopup has
        /// already returned on null before reaching this.
        /// </summary>
        private void SetCreatureInfomation(CreatureData data)
        {
            if (data == null)
            {
                Debug.LogWarning("No creature Data : " + data);
                return;
            }

            _creatureData = data;
            RefreshCreaturePopupData();
        }

        /// <summary>
        /// Fills the name, element icon, simple info, illustration, experience gauges, race label
        /// and item slots from _creatureData. ToggleCreatureLevel calls it again after changing the
        /// preview levels.
        /// </summary>
        private void RefreshCreaturePopupData()
        {
            int tableIndex = _creatureData.tableIndex;
            int no = TableCreature.GetCreatureNo(tableIndex);

            SetCreatureName(_creatureData.elemental, _creatureData.creatureName);
            _simpleInfo.SetSimpleInfo(_creatureData);
            _simpleInfo.SetAnimationPortraitCreatureScale(new Vector3(0.8f, 0.8f, 0.8f));
            _simpleInfo.EnableSkillInfo();

            string atlasName = TableCreature.GetIllustAtlasName(_creatureData.tableIndex);
            string illustName = TableCreature.GetIllustName(_creatureData.tableIndex);
            Util.ATLAS.ChangeAtlasWithSprite(_illustImage, atlasName, illustName);

            // A negative value from the level exp table is taken to mean there is no next level.
            // The transcendence table is then checked instead.
            double currenLevelNextNeedExp = TableCreature.GetExpFromExpTable(_creatureData.tableIndex, _creatureData.level);

            // No next transcendence either shows "Max". The transcendence gauge is full for a
            // transcended creature, otherwise the level gauge is full.
            if (currenLevelNextNeedExp < 0)
            {
                double currenTransNextNeedExp = TableCreature.GetTransExpFromTransExpTable(_creatureData.tableIndex, _creatureData.transLevel);

                if (currenTransNextNeedExp < 0)
                {

                    if (_creatureData.transLevel > 0)
                    {
                        _expGage.value = 0f;
                        _transExpGage.value = 1;
                        _expLabel.text = "Max";
                    }
                    else
                    {
                        _expGage.value = 1f;
                        _transExpGage.value = 0;
                        _expLabel.text = "Max";
                    }

                }
                else
                {
                    // Shows transcendence progress once there is any transcendence exp or level.
                    // Example: 30 exp toward 120 gives a gauge of 0.25 and the label "30/120".
                    if (_creatureData.curTransLevelExp > 0 || _creatureData.transLevel > 0)
                    {
                        float curTransLevelExp = _creatureData.curTransLevelExp;
                        float currentSrcTransNextNeedExp = (float)currenTransNextNeedExp;
                        float transGaugeValue = curTransLevelExp / currentSrcTransNextNeedExp;

                        _expGage.value = 0f;
                        _transExpGage.value = transGaugeValue;
                        _expLabel.text = string.Format("{0}/{1}", _creatureData.curTransLevelExp, (float)currenTransNextNeedExp);
                    }
                    else
                    {
                        _expGage.value = 1f;
                        _transExpGage.value = 0;
                        _expLabel.text = "Max";
                    }
                }


            }
            else
            {
                float currenLevelExp = _creatureData.curLevelExp;
                float currentSrcLevelNextNeedExp = (float)currenLevelNextNeedExp;
                // Normal levelling: 150 exp toward 600 gives a gauge of 0.25 and the label
                // "150/600". The transcendence gauge is cleared.
                float gaugeValue = currenLevelExp / currentSrcLevelNextNeedExp;

                _expGage.value = gaugeValue;
                _transExpGage.value = 0;
                _expLabel.text = string.Format("{0}/{1}", _creatureData.curLevelExp, (float)currenLevelNextNeedExp);
            }
            _creatureType.value = TableCreature.GetRace(_creatureData.tableIndex).ToString();

            // The four non-rune overlays are always closed. The dedicated slot button is hidden
            // entirely.
            _itemSlotLockDedicated.CloseUI(null);
            _itemSlotLockWeapon.CloseUI(null);
            _itemSlotLockProtection.CloseUI(null);
            _itemSlotLockAccessory.CloseUI(null);

            _itemDedicatedButton.gameObject.SetActive(false);

            // Each portrait is shown and filled from the inventory only when its slot number is
            // above 0, and hidden otherwise.
            if (_creatureData.itemEquipWeapon > 0)
            {
                _portraitWeapon.gameObject.SetActive(true);
                _portraitWeapon.SetItemPortrait(StorageUser.instance.GetInvenItemDataAsNo(_creatureData.itemEquipWeapon));
            }
            else
            {
                _portraitWeapon.gameObject.SetActive(false);
            }

            if (_creatureData.itemEquipProtection > 0)
            {
                _portraitProtection.gameObject.SetActive(true);
                _portraitProtection.SetItemPortrait(StorageUser.instance.GetInvenItemDataAsNo(_creatureData.itemEquipProtection));
            }
            else
            {
                _portraitProtection.gameObject.SetActive(false);
            }

            if (_creatureData.itemEquipAccessory > 0)
            {
                _portraitAccessory.gameObject.SetActive(true);
                _portraitAccessory.SetItemPortrait(StorageUser.instance.GetInvenItemDataAsNo(_creatureData.itemEquipAccessory));
            }
            else
            {
                _portraitAccessory.gameObject.SetActive(false);
            }

            if (_creatureData.itemEquipRune > 0)
            {
                _portraitRune.gameObject.SetActive(true);
                _portraitRune.SetItemPortrait(StorageUser.instance.GetInvenItemDataAsNo(_creatureData.itemEquipRune));
                _itemSlotLockRune.CloseUI(null);
            }
            else
            {
                _portraitRune.gameObject.SetActive(false);

                // An empty rune slot shows its lock until transLevel reaches the unlock count.
                // With a count of 1, a creature at transLevel 0 sees the lock and one at 1 does
                // not.
                if (_creatureData.transLevel >= TableInitData.GetRuneUnlockTranscendenceCount(1))
                    _itemSlotLockRune.CloseUI(null);
                else
                    _itemSlotLockRune.OpenUI(true);
            }

            _uiGridItemSlot.enabled = true;
        }

        /// <summary>
        /// Closes first, records lastSelectCreatureNo, then passes _creatureData to the upgrade
        /// view. The transcendence, evolution and reinforce handlers below follow the same order.
        /// </summary>
        private void OpenUpgradeView()
        {
            ClosePopup();
            StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
            UpgradeView upgradeView = (UpgradeView)ContentsViewBase.GetView(ViewNo.Upgrade);
            upgradeView.OpenViewByCreatureData(_creatureData);
        }

        private void OpenTranscendenceView()
        {
            ClosePopup();
            StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
            TranscendenceView transView = (TranscendenceView)ContentsViewBase.GetView(ViewNo.Transcendence);
            transView.OpenViewByCreatureData(_creatureData);
        }

        private void OpenEvolutuonView()
        {
            ClosePopup();
            StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
            EvolutionView evolView = (EvolutionView)ContentsViewBase.GetView(ViewNo.Evolution);
            // The evolution view is opened before SetEvolutionView receives the creature.
            evolView.OpenView();
            evolView.SetEvolutionView(_creatureData);
        }

        private void OpenReinforceView()
        {
            ClosePopup();
            StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
            MixAndReinforceView mixView = (MixAndReinforceView)ContentsViewBase.GetView(ViewNo.Reinforce);
            // Reinforce and mix use the same MixAndReinforceView type, fetched under different
            // view numbers and told which mode to use.
            mixView.OpenViewByCreatureData(_creatureData, MixAndReinforceView.ViewType.Reinforce);
        }

        private void OpenMixView()
        {
            // A creature in any of the player's decks cannot be mixed and gets a warning popup.
            // The popup stays open.
            if (FormationDeck.IsInMyDecks(_creatureData.creatureId, false))
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_EquipedCreatureMix", "Cont_EquipedCreatureMix", false);
            }
            else
            {
                // Mixing also needs a fully built creature: max level and max upgrade tier.
                // Example: at level 60 of 60 but tier 4 of 5, the "unable" popup is shown.
                if (TableCreature.GetMaxLevel(_creatureData.tableIndex) > _creatureData.level
                    || TableCreatureUpgrade.GetMaxUpgradeTier(
                            TableCreature.GetRarity(_creatureData.tableIndex)) > _creatureData.upgradePlus)
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_UnableMix", "Cont_UnableMix", false);
                }
                else
                {
                    ClosePopup();
                    StorageUser.instance.lastSelectCreatureNo = _creatureData.creatureId;
                    MixAndReinforceView mixView = (MixAndReinforceView)ContentsViewBase.GetView(ViewNo.Mix);
                    mixView.OpenViewByCreatureData(_creatureData, MixAndReinforceView.ViewType.Mix);
                }
            }
        }

        /// <summary>
        /// Shared by the three get-info buttons. It passes whether this popup was opened with
        /// LAYOUT_INFO_NOGETINFO, then sets the target by table index.
        /// </summary>
        private void OpenGetInfoPopup()
        {
            var getInfoPopup = (GetInfoPopup)GetPopup(PopupUINo.GetInfoCreaturePopup);
            getInfoPopup.OpenGetInfoPopup(true, _isOpenByDirection);
            getInfoPopup.SetPopup(_creatureData.tableIndex, true);
        }

        /// <summary>
        /// Builds two panels from the same description format: the current skill level, and level +
        /// 1 at the same upgrade level. DecideSkillLevelUp is registered as the confirm action and
        /// repeats the cost check there.
        /// </summary>
        private void OpenSkillLevelUpView()
        {
            // 텍스트 생성
            string skillNowValueLabel = Util.Text.StringFormat(" +", _creatureData.skillLevel.ToString());

            int skillIndex = TableCreature.GetUnitSkill(_creatureData.tableIndex);
            // The preview cost is the gold base times the next skill level times skillUpgradeLevel
            // + 1, as DecideSkillLevelUp checks it. For example, base 100 at level 4 gives 500.
            int skillLevelup = TableCreature.GetSkillLevelupCostGold(_creatureData.tableIndex) * (_creatureData.skillLevel + 1) * (_creatureData.skillUpgradeLevel + 1);
            // Titles read as the skill name plus " Lv" and the level, so level 3 shows "Lv3"
            // beside "Lv4" for the next level.
            string currentValueTitle = Util.Text.StringFormat(TableCreatureSkill.GetName(skillIndex), " Lv", _creatureData.skillLevel.ToString());
            string currentValueString = string.Format(TableCreatureSkill.GetDescription(skillIndex),
                Util.GameContents.GetSkillValue(skillIndex, _creatureData.skillLevel, _creatureData.skillUpgradeLevel),
                Util.GameContents.GetSkillMulti(skillIndex, _creatureData.skillLevel, _creatureData.skillUpgradeLevel),
                Util.GameContents.GetSkillRatio(skillIndex, _creatureData.skillLevel, _creatureData.skillUpgradeLevel));
            string increasValueTitle = Util.Text.StringFormat(TableCreatureSkill.GetName(skillIndex), " Lv", (_creatureData.skillLevel + 1).ToString());
            string increasValueString = string.Format(TableCreatureSkill.GetDescription(skillIndex),
                Util.GameContents.GetSkillValue(skillIndex, _creatureData.skillLevel + 1, _creatureData.skillUpgradeLevel),
                Util.GameContents.GetSkillMulti(skillIndex, _creatureData.skillLevel + 1, _creatureData.skillUpgradeLevel),
                Util.GameContents.GetSkillRatio(skillIndex, _creatureData.skillLevel + 1, _creatureData.skillUpgradeLevel));

            SkillLevelUpPopup skillPopup = (SkillLevelUpPopup)GetPopup(PopupUINo.SkillLevelUpPopup);

            // 팝업 세팅
            skillPopup.OpenPopup(true);
            // The gold cost shown here uses the same formula DecideSkillLevelUp compares against
            // the player's gold.
            skillPopup.SetPopup("Title_SkillLevelUp", skillLevelup, currentValueTitle, currentValueString, increasValueTitle, increasValueString);
            skillPopup.SetConfirmationFunc(DecideSkillLevelUp);
        }

        /// <summary>
        /// Previews raising skillUpgradeLevel by one while the skill level stays the same. It shows
        /// both a gold cost and a crystal cost, and DecideSkillUpgradeLevelUp is the confirm
        /// action.
        /// </summary>
        private void OpenSkillUpgradeLevelUpView()
        {
            // 텍스트 생성
            string skillNowValueLabel = Util.Text.StringFormat(" +", _creatureData.skillLevel.ToString());
            int skillIndex = TableCreature.GetUnitSkill(_creatureData.tableIndex);
            int skillLevelup = TableCreature.GetSkillLevelupCostGold(_creatureData.tableIndex) * (_creatureData.skillLevel + 1) * (_creatureData.skillUpgradeLevel + 1);
            // Crystal cost is the table base times (upgrade level × 0.5 + 1), truncated to int. A
            // base of 100 costs 100 at upgrade 0, 150 at 1 and 250 at 3.
            int skillUpgradeLevelup = (int)(TableCreature.GetSkillUpgradeCostDC(_creatureData.tableIndex) * (_creatureData.skillUpgradeLevel * 0.5f + 1f));

            string currentValueTitle = Util.Text.StringFormat(TableCreatureSkill.GetName(skillIndex), " Lv", _creatureData.skillLevel.ToString());

            if (_creatureData.skillUpgradeLevel > 0)
            {
                // Appends the current upgrade level in NGUI colour markup, for example "(+2)",
                // only when it is above 0.
                currentValueTitle += "[ee37e2](+" + _creatureData.skillUpgradeLevel.ToString() + ")";
            }
            string currentValueString = string.Format(TableCreatureSkill.GetDescription(skillIndex),
                Util.GameContents.GetSkillValue(skillIndex, _creatureData.skillLevel, _creatureData.skillUpgradeLevel),
                Util.GameContents.GetSkillMulti(skillIndex, _creatureData.skillLevel, _creatureData.skillUpgradeLevel),
                Util.GameContents.GetSkillRatio(skillIndex, _creatureData.skillLevel, _creatureData.skillUpgradeLevel));

            string increasValueTitle = Util.Text.StringFormat(TableCreatureSkill.GetName(skillIndex), " Lv", _creatureData.skillLevel.ToString(), "[ee37e2](+", (_creatureData.skillUpgradeLevel + 1).ToString(), ")");
            string increasValueString = string.Format(TableCreatureSkill.GetDescription(skillIndex),
                Util.GameContents.GetSkillValue(skillIndex, _creatureData.skillLevel, _creatureData.skillUpgradeLevel + 1),
                Util.GameContents.GetSkillMulti(skillIndex, _creatureData.skillLevel, _creatureData.skillUpgradeLevel + 1),
                Util.GameContents.GetSkillRatio(skillIndex, _creatureData.skillLevel, _creatureData.skillUpgradeLevel + 1));

            SkillUpgradeLevelUpPopup skillPopup = (SkillUpgradeLevelUpPopup)GetPopup(PopupUINo.SkillUpgradeLevelUpPopup);

            // 팝업 세팅
            skillPopup.OpenPopup(true);
            skillPopup.SetPopup("Title_SkillUpgrade", skillLevelup, skillUpgradeLevelup, currentValueTitle, currentValueString, increasValueTitle, increasValueString);
            skillPopup.SetConfirmationFunc(DecideSkillUpgradeLevelUp);
        }

        /// <summary>
        /// Flips the local isLock and the pending flag together; no request is sent here. The new
        /// state reaches the server through ClosePopup or ConfirmSell.
        /// </summary>
        private void ChangeLock()
        {
            _changeLock = (_changeLock == true) ? false : true;
            _creatureData.isLock = (_creatureData.isLock == true) ? false : true;

            if (_creatureData.isLock == true)
            {
                _lock.normalSprite = "icon_lock";
            }
            else
            {
                _lock.normalSprite = "icon_unlock";
            }

            // Other views showing lock state are refreshed right away from the changed data.
            _simpleInfo.Refresh();
            _creatureContentsView.ResetFormationSelection();
        }

        /// <summary>
        /// Confirm target of the not-enough-gold popups. It closes this popup and opens the gold
        /// category of the shop.
        /// </summary>
        private void OpenChargeShop()
        {
            ClosePopup();
            ShopPopup sPop = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
            sPop.OpenPopup(ShopCategory.GoldShop, false);
        }

        private void DecideSkillLevelUp()
        {
            // 골드 체크
            int skillLevelup = TableCreature.GetSkillLevelupCostGold(_creatureData.tableIndex) * (_creatureData.skillLevel + 1) * (_creatureData.skillUpgradeLevel + 1);
            // The cost is recomputed with the same formula as the preview. Short gold shows a
            // popup whose confirm opens the shop, and no request is sent.
            if (skillLevelup > StorageUser.instance.gold)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_SkillLevelUp",
                    "Cont_NotEnoughGold", true);
                GlobalSystemPopup.SetConfirmationFunc(OpenChargeShop);
                return;
            }
            creatures.Request msg = new creatures.Request();

            msg.creature_id = _creatureData.creatureId;

            // Only the creature id is sent. ResponseSkillLevelUp applies the result locally.
            SendGameServer(creatures.C2S_Command.SKILL_LEVEL_UP, msg, ResponseSkillLevelUp, false);
        }

        private void DecideSkillUpgradeLevelUp()
        {
            // 골드 체크
            int skillLevelup = TableCreature.GetSkillLevelupCostGold(_creatureData.tableIndex) * (_creatureData.skillLevel + 1) * (_creatureData.skillUpgradeLevel + 1);
            // Crystal is checked before gold. With both short, only the crystal message appears,
            // and it has no shop link.
            int skillUpgradeLevelup = (int)(TableCreature.GetSkillUpgradeCostDC(_creatureData.tableIndex) * (_creatureData.skillUpgradeLevel * 0.5f + 1f));

            // 크리스탈 체크
            if (skillUpgradeLevelup > StorageUser.instance.crystal)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_NotEnoughCrystal",
                    "Cont_NotEnoughCrystal", false);
                return;
            }
            if (skillLevelup > StorageUser.instance.gold)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_SkillUpgrade",
                    "Cont_NotEnoughGold", true);
                GlobalSystemPopup.SetConfirmationFunc(OpenChargeShop);
                return;
            }
            creatures.Request msg = new creatures.Request();

            msg.creature_id = _creatureData.creatureId;

            // Only the creature id is sent. ResponseSkillUpgradeLevelUp applies the result
            // locally.
            SendGameServer(creatures.C2S_Command.SKILL_UPGRADE, msg, ResponseSkillUpgradeLevelUp, false);
        }

        /// <summary>
        /// Increments the local skillLevel by one instead of reading a level from the response, and
        /// takes the gold total from the server. At the max skill level, the button is rebound to
        /// the upgrade path while transLevel exceeds skillUpgradeLevel, and disabled otherwise. It
        /// finishes with RefreshLayout and clears the tutorial's waiting flag.
        /// </summary>
        private void ResponseSkillLevelUp(creatures.Response msg)
        {
            // 스킬 레벨업
            _creatureData.skillLevel++;

            _simpleInfo.EnableSkillInfo();

            // 골드 팝업 갱신
            StorageUser.instance.gold = msg.server_gold;
            ContentsViewBase._topUserInfo.RefreshData(ItemType.Gold);

            // 성공 팝업.(dialog_message_result)
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_SkillLevelUpSuccess",
                Util.Localize.GetLocalizeText("Cont_SkillLevelUpSuccess", _creatureData.skillLevel), false);

            if (TableCreatureSkill.GetMaxSkillLevel(TableCreature.GetUnitSkill(_creatureData.tableIndex)) <= _creatureData.skillLevel)
            {
                if (_creatureData.transLevel <= _creatureData.skillUpgradeLevel)
                {
                    _skillLevelUp.isEnabled = false;
                }
                else
                {
                    _skillLevelUp.isEnabled = true;
                    _skillLevelUp.onClick.Clear();
                    EventDelegate.Add(_skillLevelUp.onClick, OpenSkillUpgradeLevelUpView);
                }
            }

            RefreshLayout();

            MonoSingleton<TutorialHandler>.instance.isResponseMsg = false;
        }

        private void ResponseSkillUpgradeLevelUp(creatures.Response msg)
        {
            // The level is raised locally by one, and both currency totals come from the response.
            _creatureData.skillUpgradeLevel++;

            _simpleInfo.EnableSkillInfo();

            // 골드, 크리스탈 팝업 갱신
            StorageUser.instance.gold = msg.server_gold;
            StorageUser.instance.crystal = msg.server_crystal;
            ContentsViewBase._topUserInfo.RefreshData(ItemType.Gold);

            // 성공 팝업.(dialog_message_result)
            GlobalSystemPopup.OpenPopup();
            // The success text includes both the skill level and the upgrade level when the
            // upgrade level is above 0.
            if (_creatureData.skillUpgradeLevel > 0 )
            {
                GlobalSystemPopup.SetPopup("Title_SkillLevelUpSuccess",
                    Util.Localize.GetLocalizeText("Cont_TranscendenceSkillLevelUpSuccess", _creatureData.skillLevel, _creatureData.skillUpgradeLevel), false);
            }
            else
            {
                GlobalSystemPopup.SetPopup("Title_SkillLevelUpSuccess",
                    Util.Localize.GetLocalizeText("Cont_SkillLevelUpSuccess", _creatureData.skillLevel), false);
            }

            if (TableCreatureSkill.GetMaxSkillLevel(TableCreature.GetUnitSkill(_creatureData.tableIndex)) <= _creatureData.skillLevel)
            {
                // Once the upgrade level catches up with transLevel at the max skill level, no
                // further step is offered.
                if (_creatureData.transLevel <= _creatureData.skillUpgradeLevel)
                {
                    _skillLevelUp.isEnabled = false;
                }
            }

            RefreshLayout();

            MonoSingleton<TutorialHandler>.instance.isResponseMsg = false;
        }

        /// <summary>
        /// A locked creature is refused with an instance popup, and nothing is sent.
        /// </summary>
        private void ConfirmSell()
        {
            if (_creatureData.isLock == true)
            {
                InstancePopup.OpenAndSetPopup("LockCreature_Single", true, 1f);
                return;
            }

            // When the lock was toggled, the lock request goes first and SendConfirmSell is its
            // response callback, so the sale is only sent after the lock update returns.
            if (_changeLock == true)
            {
                creatures.Request setCreatureLock = new creatures.Request();
                setCreatureLock.creature_id = _creatureData.creatureId;
                setCreatureLock.creature_lock = _creatureData.isLock;
                this.SendGameServer(creatures.C2S_Command.SET_CREATURE_LOCK, setCreatureLock, SendConfirmSell, false);
            }
            else
            {
                SendConfirmSell(null);
            }
        }

        private void SendConfirmSell(creatures.Response msg)
        {
            // Clearing the flag keeps ClosePopup from sending the lock state again after the sale.
            _changeLock = false;

            creatures.Request sellCreature = new creatures.Request();

            List<int> creatureList = new List<int>();
            // The sell request takes a list; here it carries only this creature's id.
            creatureList.Add(_creatureData.creatureId);

            sellCreature.creature_list = creatureList;

            SendGameServer(creatures.C2S_Command.SELL_CREATURE, sellCreature, ResponseSellCreature, false);
        }

        /// <summary>
        /// Takes the gold total from the server, removes the creature from the sorted list and the
        /// inventory dictionary, and re-sorts with the last sort type and order. It then refreshes
        /// the top info and tab icons, reopens the current view and closes the popup.
        /// </summary>
        private void ResponseSellCreature(creatures.Response msg)
        {
            // The stored entry is read before either removal, because the id lookup would fail
            // once invenCreatures no longer holds it.
            CreatureData firstdata = StorageUser.instance.GetCreatureDataAsNo(_creatureData.creatureId);

            StorageUser.instance.gold = msg.server_gold;

            StorageUser.instance.creatureSort.Remove(StorageUser.instance.GetCreatureDataAsNo(firstdata.creatureId));
            StorageUser.instance.invenCreatures.Remove(firstdata.creatureId);

            StorageUser.instance.creatureSort.Sort(new SortCreatures(StorageUser.instance.lastSortType, StorageUser.instance.lastSortOrder));

            ContentsViewBase._topUserInfo.RefreshData();
            ContentsViewBase._tabView.MenuIconRefresh();

            ContentsViewBase.currentView.OpenView();

            ClosePopup();
        }

        /// <summary>
        /// The element sprite name comes from UIFindFileName for the given element type.
        /// </summary>
        private void SetCreatureName(ElementalType elType, string name)
        {
            _nameLabel.text = name;
            _elemental.spriteName = UIFindFileName.GetElementalIconFileName(elType);
        }

        /// <summary>
        /// Replaces the current popup with a book preview built as a new CreatureData from the same
        /// id and table index plus the fixed values shown. The preview toggles therefore change
        /// only this copy, never the inventory entry.
        /// </summary>
        private void ChangeCreatureBookPopup()
        {
            ClosePopup();
            OpenPopup(new CreatureData(_creatureData.creatureId, _creatureData.tableIndex, 1, 1, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, 0), CreaturePopupStyle.LAYOUT_CREATUREBOOK);
            // Registered after OpenPopup, so it applies to the book popup. When that popup closes,
            // ChangePopupCloseAfter reopens the real creature.
            SetCloseAfterFunc(ChangePopupCloseAfter);
        }

        private void ChangePopupCloseAfter()
        {
            // Reads the inventory entry by id, then reopens in the upgrade layout for the
            // requested creature and in the default layout for any other.
            CreatureData data = StorageUser.instance.invenCreatures[_creatureData.creatureId];
            if (_creatureData.creatureId == StorageUser.instance.requestedCreatureId)
                OpenPopup(data, CreaturePopupStyle.LAYOUT_UPGRADE_CREATURE);
            else
                OpenPopup(data, CreaturePopupStyle.LAYOUT_DEFAULT);
        }

        public UIButton GetEquipButton()
        {
            return _equip;
        }

        /// <summary>
        /// Matches a lower-cased name by substring in a fixed order, and the first match wins. A
        /// name containing both "equip" and "formationchange" returns _equip. "SkillPlus_Button"
        /// returns _skillLevelUp. A name matching nothing returns null.
        /// </summary>
        public UIButton GetPopupButton(string buttonName)
        {
            buttonName = buttonName.ToLower();
            if (buttonName.Contains(Enum.GetName(typeof(DefaultLayout), DefaultLayout.Equip).ToLower()))
            {
                return _equip;
            }
            else if (buttonName.Contains(Enum.GetName(typeof(DefaultLayout), DefaultLayout.FormationChange).ToLower()))
            {
                return _formationChange;
            }
            else if (buttonName.Contains("levelup"))
            {
                return _upgrade;
            }
            else if (buttonName.Contains("evolution"))
            {
                return _evolution;
            }
            else if (buttonName.Contains("closebutton"))
            {
                return _cancelButton;
            }
            else if (buttonName.Contains("mix"))
            {
                return _mixButton;
            }
            else if (buttonName.Contains("reinforce"))
            {
                return _reinforceButton;
            }
            else if (buttonName.Contains("skillplus"))
            {
                return _skillLevelUp;
            }
            else
                return null;
        }
        #endregion
    }
}

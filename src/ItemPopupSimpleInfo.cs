/*
 * Fills an item popup panel from an ItemData. OnInitialize finds the UI parts once, through
 * GetPart and child lookups. OnSetSimpleInfo redraws those parts each time data is set. Each
 * redraw first calls ResetSimpleInfo, which drops the cached item and resets the portrait. It then
 * either blanks the panel for null data, or fills the portrait, level, grade, base stat, job and
 * options from the item tables. The option area depends on _itempopupSimpleInfoType, set through
 * SetSimpleInfoType: EVOLUTION_RESULT and INFO show up to three random-option slots, and any other
 * type shows the item's single option row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Creatures
{
    /// <summary>
    /// Parts come from the composition map of SimpleInfoBase, keyed by the Parts values. Only
    /// Background and Grade are checked with ContainsKey before use; every other part is fetched
    /// with no presence check.
    /// </summary>
    public class ItemPopupSimpleInfo : SimpleInfoBase
    {
        // Part
        enum Parts
        {
            /// <summary>
            /// These numbers are the integer keys looked up in composition, so they must match the
            /// keys the prefab registers its parts under.
            /// </summary>
            Background = 0,
            Portrait = 1,
            LevelValueLabel = 2,
            BasicStatLabel = 3,
            Grade = 4,
            JobValueLabel = 5,
            OptionValue = 6,
            WeaponOptionParent = 7,

            /// <summary>
            /// Fetched as a GameObject and shown only when a redraw finds no option to display.
            /// </summary>
            NoOption = 8,
        }

        /// <summary>
        /// Chooses the option layout in OnSetSimpleInfo. It is read on every redraw, so a change
        /// takes effect at the next set or Refresh call.
        /// </summary>
        public ITEMPOPUP_SIMPLEINFO_TYPE _itempopupSimpleInfoType = ITEMPOPUP_SIMPLEINFO_TYPE.NONE;

        // UI
        private ItemPortrait _portrait = null;
        private UILabel _levelTitleLabel = null;
        private UILabel _levelValueLabel = null;
        private UILabel _itemGrade = null;
        private UISprite _itemGradeIcon = null;
        private UILabel _basicStatValueLabel = null;
        private UILocalize _basicStatTypeLabel = null;

        /// <summary>
        /// Groups the single-option row: a type icon, a grade label under that icon, and a value
        /// label.
        /// </summary>
        private GameObject _Option1Parent = null;
        private UISprite _optionTypeIcon = null;
        private UILabel _optionGradeLabel = null;
        private UILabel _optionValueLabel = null;

        /// <summary>
        /// Parent of the three random-option slots used by the EVOLUTION_RESULT and INFO layouts.
        /// </summary>
        private GameObject _WaponOption2IconParent = null;
        /// <summary>
        /// The three slot lists are parallel: index i of each list holds the icon, grade label and
        /// button of the same slot, added together in OnInitialize.
        /// </summary>
        private List<UISprite> _weaponRandOptIconList = new List<UISprite>();
        private List<UILabel> _weaponRandOptGradeLabelList = new List<UILabel>();
        private List<UIButton> _weaponRandOptionButtonList = new List<UIButton>();

        private UILabel _jobNameLabel = null;

        private UIButton _infoButton = null;

        private GameObject _noOptionGObject = null;

        /// <summary>
        /// Holds the background sprites whose name is set from the item grade. The list stays empty
        /// when the Background part is absent, and the redraw loop over it then does nothing.
        /// </summary>
        private List<UISprite> _simpleinfoBgList = new List<UISprite>();

        // Data
        private ItemData _itemData = null;

        public UILabel levelValueLabel { get { return _levelValueLabel;  } }
        public ItemData itemData
        {
            get
            {
                return _itemData;
            }
        }

        /// <summary>
        /// Caches every UI reference the redraw needs and creates the portrait prefab under the
        /// Portrait part. Child lookups index by position, so the prefab's child order decides
        /// which widget each field gets.
        /// </summary>
        protected override void OnInitialize()
        {
            // Background
            if(composition.ContainsKey((int)Parts.Background))
            {
                GameObject background = GetPart<GameObject>(Parts.Background);
                // Takes the first five UISprite children of the background in order, so the
                // background must have at least five of them.
                _simpleinfoBgList.Add(UI.GetUIChildList<UISprite>(background)[0]);
                _simpleinfoBgList.Add(UI.GetUIChildList<UISprite>(background)[1]);
                _simpleinfoBgList.Add(UI.GetUIChildList<UISprite>(background)[2]);
                _simpleinfoBgList.Add(UI.GetUIChildList<UISprite>(background)[3]);
                _simpleinfoBgList.Add(UI.GetUIChildList<UISprite>(background)[4]);
            }

            // 포트레이트 Part
            Transform portraitPart = GetPart<Transform>(Parts.Portrait);
            // The portrait is an ItemPortrait.prefab instance loaded from UI/ and parented to the
            // Portrait part; all later portrait calls go through this instance.
            _portrait = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", portraitPart).GetComponent<ItemPortrait>();

            // 필수 Part
            _levelValueLabel = GetPart<UILabel>(Parts.LevelValueLabel);
            // The level title is the first UILabel child of the level value label; OnSetSimpleInfo
            // turns it on or off together with the data.
            _levelTitleLabel = UI.GetUIChildList<UILabel>(_levelValueLabel.gameObject)[0];

            // 선택 Part
            if (composition.ContainsKey((int)Parts.Grade))
            {
                _itemGrade = GetPart<UILabel>(Parts.Grade);
                _itemGradeIcon = UI.GetUIChildList<UISprite>(_itemGrade.gameObject)[0];
                _itemGradeIcon.gameObject.SetActive(true);
            }

            _basicStatValueLabel = GetPart<UILabel>(Parts.BasicStatLabel);
            // The stat type widget is the first UILocalize child of the stat value label.
            _basicStatTypeLabel = UI.GetUIChildList<UILocalize>(_basicStatValueLabel.gameObject)[0];

            _jobNameLabel = GetPart<UILabel>(Parts.JobValueLabel);

            
            _Option1Parent = GetPart<GameObject>(Parts.OptionValue);
            _optionTypeIcon = UI.GetUIChildList<UISprite>(_Option1Parent)[0];
            // The option grade label sits under the type icon, while the value label is the second
            // UILabel child of the row itself.
            _optionGradeLabel = UI.GetUIChildList<UILabel>(_optionTypeIcon.gameObject)[0];
            _optionValueLabel = UI.GetUIChildList<UILabel>(_Option1Parent)[1];
            

            _WaponOption2IconParent = GetPart<GameObject>(Parts.WeaponOptionParent);

            UISprite optionTypeIcon = null;
            UIButton optionTypeBtn = null;
            UILabel optionGradeLabel = null;
            // 1
            optionTypeIcon = UI.GetUIChildList<UISprite>(_WaponOption2IconParent)[0];
            optionTypeBtn = UI.GetUIChildList<UIButton>(_WaponOption2IconParent)[0];
            optionGradeLabel = UI.GetUIChildList<UILabel>(optionTypeIcon.gameObject)[0];
            _weaponRandOptIconList.Add(optionTypeIcon);
            _weaponRandOptionButtonList.Add(optionTypeBtn);
            _weaponRandOptGradeLabelList.Add(optionGradeLabel);

            // 2
            optionTypeIcon = UI.GetUIChildList<UISprite>(_WaponOption2IconParent)[1];
            optionTypeBtn = UI.GetUIChildList<UIButton>(_WaponOption2IconParent)[1];
            optionGradeLabel = UI.GetUIChildList<UILabel>(optionTypeIcon.gameObject)[0];
            _weaponRandOptIconList.Add(optionTypeIcon);
            _weaponRandOptionButtonList.Add(optionTypeBtn);
            _weaponRandOptGradeLabelList.Add(optionGradeLabel);

            // 3
            optionTypeIcon = UI.GetUIChildList<UISprite>(_WaponOption2IconParent)[2];
            optionTypeBtn = UI.GetUIChildList<UIButton>(_WaponOption2IconParent)[2];
            optionGradeLabel = UI.GetUIChildList<UILabel>(optionTypeIcon.gameObject)[0];
            _weaponRandOptIconList.Add(optionTypeIcon);
            _weaponRandOptionButtonList.Add(optionTypeBtn);
            _weaponRandOptGradeLabelList.Add(optionGradeLabel);

            // Applies the parent's layer to this object's hierarchy. It comes after the portrait
            // prefab is created, so that new instance is included too.
            Util.Layer.ChangeLayersRecursively( this.transform, transform.parent.gameObject.layer);

            _noOptionGObject = GetPart<GameObject>(Parts.NoOption);
            // Stays hidden until a redraw finds the item has no option.
            _noOptionGObject.SetActive(false);
        }

        /// <summary>
        /// Passes the cached item back to the base SetSimpleInfo; before any data has been set,
        /// that cached item is null.
        /// </summary>
        public void Refresh()
        {
            SetSimpleInfo(_itemData);
        }

        // Data
        protected override void OnSetSimpleInfo(DataStructBase data)
        {
            // The reset sets _itemData to null and clears the level text, so the null branch below
            // does not clear the level text itself.
            ResetSimpleInfo();

            _itemData = (ItemData)data;
            // Null data blanks the grade, stat and job text, hides the level title and both option
            // groups. The background sprites and the no-option object keep their previous state.
            if (_itemData == null)
            {
                if (null != _itemGrade)
                {
                    _itemGrade.text = string.Empty;
                }
                _levelTitleLabel.enabled = false;
                _basicStatTypeLabel.value = string.Empty;
                _basicStatValueLabel.text = string.Empty;
                _jobNameLabel.text = string.Empty;
                _Option1Parent.SetActive(false);
                _WaponOption2IconParent.SetActive(false);
                return;
            }

            // Once the portrait is reset, an Empty state stops all further drawing and keeps the
            // labels from the reset.
            if (_portrait.state == PortraitState.Empty)
            {
                return;
            }
            
            // Every background sprite gets the same grade-based name. The format {0:D2} pads to
            // two digits, so a grade value of 3 gives img_creaturepopup_03.
            for(int i = 0; i < _simpleinfoBgList.Count; i++)
            {
                _simpleinfoBgList[i].spriteName = string.Format("img_creaturepopup_{0:D2}", UI.ToInt(TableCreatureItem.GetItemGradeType(_itemData.tableIndex)));
            }

            // 포트레이트 Part
            _portrait.SetItemPortrait(_itemData);

            // The level reads as current over table maximum; for example, level 5 with a maximum
            // of 20 shows 5/20.
            int currentLevel = _itemData.level;
            int maxLevel = TableCreatureItem.GetItemMaxLevel(_itemData.tableIndex);
            _levelTitleLabel.enabled = true;
            SetLevelLabel(currentLevel, maxLevel);

            if (null != _itemGrade)
            {
                // The grade picks an NGUI color prefix for the grade text; a grade outside the
                // four listed keeps an empty prefix.
                CreatureItemGrade type = TableCreatureItem.GetItemGradeType(_itemData.tableIndex);
                string text = string.Empty;
                if (type == CreatureItemGrade.GradeNormal)
                {
                    text = "[ffd003]";
                }
                else if (type == CreatureItemGrade.GradeHero)
                {
                    text = "[22d4ff]";
                }
                else if (type == CreatureItemGrade.GradeUnique)
                {
                    text = "[ee37e2]";
                }
                else if (type == CreatureItemGrade.GradeLegend)
                {
                    text = "[ea6f10]";
                }

                // The localized grade name uses the grade enum's name as its key. The icon sprite
                // is chosen from grade and rarity together.
                _itemGrade.text = Util.Text.StringFormat( text, Localization.Get(TableCreatureItem.GetItemGradeType(_itemData.tableIndex).ToString()) );
                _itemGradeIcon.spriteName = Util.GameContents.GetOneSmallStarImgName(TableCreatureItem.GetItemGradeType(_itemData.tableIndex), TableCreatureItem.GetItemRarity(_itemData.tableIndex));
            }

            // The stat type name is assigned to UILocalize.value, which treats it as a key and
            // localizes it itself. The stat value is computed from the table index and the current
            // level.
            _basicStatTypeLabel.value = Util.GameContents.GetItemAbilityTypeName(TableCreatureItem.GetOptionType(_itemData.tableIndex));
            _basicStatValueLabel.text = Util.GameContents.GetCreatureItemValue(_itemData.tableIndex, _itemData.level).ToString();
    
            // The job text is the localized name of the item's restriction type enum.
            _jobNameLabel.text = Localization.Get(TableCreatureItem.GetItemRestrictType(_itemData.tableIndex).ToString());

            // EVOLUTION_RESULT and INFO run the same steps. The single-option row is hidden, and
            // the random-option slots are filled from the ability entry that the item's table row
            // names.
            if (_itempopupSimpleInfoType == ITEMPOPUP_SIMPLEINFO_TYPE.EVOLUTION_RESULT)
            {
                _Option1Parent.SetActive(false);

                int randomAbilityTableIndex = TableCreatureItem.GetRandomItemAbility(_itemData.tableIndex);
                // A value of -1 means the item has no random ability, so the slot group is hidden
                // and the no-option object is shown.
                if (randomAbilityTableIndex == -1)
                {
                    _WaponOption2IconParent.SetActive(false);
                    _noOptionGObject.SetActive(true);
                }
                else
                {
                    _WaponOption2IconParent.SetActive(true);
                    _noOptionGObject.SetActive(false);
                    // Slots are filled in order up to the option count. At most three are shown,
                    // because the loop runs over the slot lists and not over optionList.
                    List<int> optionList = TableItemAbilityRate.GetCreatureItemOptionList(randomAbilityTableIndex);
                    for (int i = 0; i < _weaponRandOptIconList.Count; i++)
                    {
                        // Every slot past the option count is hidden. For example, 2 options
                        // hide slot index 2 and every slot after it.
                        if (i >= optionList.Count)
                        {
                            _weaponRandOptIconList[i].gameObject.SetActive(false);
                            _weaponRandOptionButtonList[i].enabled = false;
                            _weaponRandOptGradeLabelList[i].enabled = false;
                            continue;
                        }

                        // Sprite
                        if (i < _weaponRandOptIconList.Count)
                        {
                            // A slot whose icon name is the literal None is hidden, and its button
                            // and grade label are disabled; the button and grade steps are then
                            // skipped for that slot.
                            string spriteName = TableItemAbilityRate.GetCreatureItemIconInfoByOrder(randomAbilityTableIndex, i);
                            if (spriteName.Equals("None"))
                            {
                                _weaponRandOptIconList[i].gameObject.SetActive(false);
                                _weaponRandOptionButtonList[i].enabled = false;
                                _weaponRandOptGradeLabelList[i].enabled = false;
                                continue;
                            }

                            _weaponRandOptIconList[i].gameObject.SetActive(true);
                            _weaponRandOptIconList[i].spriteName = spriteName;
                        }

                        // Button
                        if (i < _weaponRandOptionButtonList.Count)
                        {
                            _weaponRandOptionButtonList[i].enabled = true;
                            _weaponRandOptionButtonList[i].normalSprite = TableItemAbilityRate.GetCreatureItemIconInfoByOrder(randomAbilityTableIndex, i);
                            string tooltipText = TableItemAbilityRate.GetCreatureItemOptionToolTipByOrder(randomAbilityTableIndex, i);
                            // A click calls TooltipOpen on GlobalTooltip with the tooltip text as
                            // its first parameter. onClick is cleared first, so each redraw
                            // replaces the previous handler instead of adding another.
                            EventDelegate tooltip = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");
                            tooltip.parameters[0].value = tooltipText;
                            _weaponRandOptionButtonList[i].onClick.Clear();
                            EventDelegate.Add(_weaponRandOptionButtonList[i].onClick, tooltip);
                        }

                        // Grade
                        if (i < _weaponRandOptGradeLabelList.Count)
                        {
                            // GradeType.None hides the grade label; any other grade shows its enum
                            // name as text.
                            GradeType gradeType = TableItemAbilityRate.GetCreatureItemOptionGradeByOrder(randomAbilityTableIndex, i);
                            if (gradeType != GradeType.None)
                            {
                                _weaponRandOptGradeLabelList[i].enabled = true;
                                _weaponRandOptGradeLabelList[i].text = gradeType.ToString();
                            }
                            else
                            {
                                _weaponRandOptGradeLabelList[i].enabled = false;
                            }
                        }
                    }
                }
                
            }
            else if(_itempopupSimpleInfoType == ITEMPOPUP_SIMPLEINFO_TYPE.INFO)
            {
                // Same steps as the EVOLUTION_RESULT branch: the option list comes from the item's
                // random ability, with one slot per option.
                _Option1Parent.SetActive(false);

                int randomAbilityTableIndex = TableCreatureItem.GetRandomItemAbility(_itemData.tableIndex);
                if (randomAbilityTableIndex == -1)
                {
                    _WaponOption2IconParent.SetActive(false);
                    _noOptionGObject.SetActive(true);
                }
                else
                {
                    _WaponOption2IconParent.SetActive(true);
                    _noOptionGObject.SetActive(false);
                    List<int> optionList = TableItemAbilityRate.GetCreatureItemOptionList(randomAbilityTableIndex);
                    for (int i = 0; i < _weaponRandOptIconList.Count; i++)
                    {
                        if (i >= optionList.Count)
                        {
                            _weaponRandOptIconList[i].gameObject.SetActive(false);
                            _weaponRandOptionButtonList[i].enabled = false;
                            _weaponRandOptGradeLabelList[i].enabled = false;
                            continue;
                        }

                        // Sprite
                        if (i < _weaponRandOptIconList.Count)
                        {
                            string spriteName = TableItemAbilityRate.GetCreatureItemIconInfoByOrder(randomAbilityTableIndex, i);
                            if(spriteName.Equals("None"))
                            {
                                _weaponRandOptIconList[i].gameObject.SetActive(false);
                                _weaponRandOptionButtonList[i].enabled = false;
                                _weaponRandOptGradeLabelList[i].enabled = false;
                                continue;
                            }

                            _weaponRandOptIconList[i].gameObject.SetActive(true);
                            _weaponRandOptIconList[i].spriteName = spriteName;
                        }

                        // Button
                        if (i < _weaponRandOptionButtonList.Count)
                        {
                            _weaponRandOptionButtonList[i].enabled = true;
                            _weaponRandOptionButtonList[i].normalSprite = TableItemAbilityRate.GetCreatureItemIconInfoByOrder(randomAbilityTableIndex, i);
                            string tooltipText = TableItemAbilityRate.GetCreatureItemOptionToolTipByOrder(randomAbilityTableIndex, i);
                            EventDelegate tooltip = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");
                            tooltip.parameters[0].value = tooltipText;
                            _weaponRandOptionButtonList[i].onClick.Clear();
                            EventDelegate.Add(_weaponRandOptionButtonList[i].onClick, tooltip);
                        }

                        // Grade
                        if(i < _weaponRandOptGradeLabelList.Count)
                        {
                            GradeType gradeType = TableItemAbilityRate.GetCreatureItemOptionGradeByOrder(randomAbilityTableIndex, i);
                            if (gradeType != GradeType.None)
                            {
                                _weaponRandOptGradeLabelList[i].enabled = true;
                                _weaponRandOptGradeLabelList[i].text = gradeType.ToString();
                            }
                            else
                            {
                                _weaponRandOptGradeLabelList[i].enabled = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // Any other type, including the default NONE, shows the single-option row and
                // hides the slots.
                _Option1Parent.SetActive(true);
                _WaponOption2IconParent.SetActive(false);

                // An optionIndex above zero names an ability row. Zero or below hides the row
                // again and shows the no-option object instead.
                if(_itemData.optionIndex > 0)
                {
                    // 부가효과
                    _optionTypeIcon.spriteName = TableCreatureItemAbility.GetDurationIconName(_itemData.optionIndex);
                    _optionGradeLabel.text = TableCreatureItemAbility.GetAbilityGradeType(_itemData.optionIndex).ToString();

                    // The value label reads as the ability name, a colon separator, then the
                    // description text.
                    StringBuilder stb = new StringBuilder();
                    stb.Append(TableCreatureItemAbility.GetName(_itemData.optionIndex));
                    stb.Append(" : ");
                    stb.Append(Util.GameContents.GetCreatureItemOptionDescription(_itemData.optionIndex));
                    _optionValueLabel.text = stb.ToString();

                    _noOptionGObject.SetActive(false);
                }
                else
                {
                    _Option1Parent.SetActive(false);
                    _noOptionGObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Writes currentLevel/maxLevel with no range check, so a level above the maximum still
        /// shows as given, for example 25/20.
        /// </summary>
        public void SetLevelLabel(int currentLevel, int maxLevel)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append(currentLevel.ToString());
            str.Append("/");
            str.Append(maxLevel.ToString());
            _levelValueLabel.text = str.ToString();
        }

        /// <summary>
        /// Drops the cached item, clears the level text and resets the portrait slot.
        /// OnSetSimpleInfo calls this first and checks the portrait state afterwards. Other labels
        /// keep their text until the redraw overwrites them.
        /// </summary>
        public void ResetSimpleInfo()
        {
            _itemData = null;
            _levelValueLabel.text = null;
            _portrait.ResetSlot();
        }

        /// <summary>
        /// Only stores the layout type; nothing is redrawn until the next set or Refresh call.
        /// </summary>
        public void SetSimpleInfoType(ITEMPOPUP_SIMPLEINFO_TYPE type)
        {
            _itempopupSimpleInfoType = type;
        }
    }
}

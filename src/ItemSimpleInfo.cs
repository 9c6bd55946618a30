/*
 * Shows one item as a row. OnInitialize creates the portrait and caches the label, sprite and
 * button parts. OnSetSimpleInfo fills those parts from ItemData and the item tables. Each redraw
 * starts with ResetSimpleInfo, which clears the texts, hides the arrow parts and resets the
 * portrait. Null data then hides the portrait and the extra-option widgets; otherwise the name,
 * level, base option and an optional extra option with a tooltip button are drawn.
 */
using UnityEngine;
using System.Text;

namespace Creatures
{
    public class ItemSimpleInfo : SimpleInfoBase
    {
        // Type
        public enum ItemSimpleType
        {
            Now,
            Select,
        }

        private ItemSimpleType _type = ItemSimpleType.Now;
        public ItemSimpleType type
        {
            get { return _type; }
            set { _type = value; }
        }

        // Part
        enum Parts
        {
            // NGUI 구버전에서 사용하던 Parts 순서와 맞추려면 Portrait = 1 로 해야 한다.
            // 특별히 기본값 적용하지 않던 Background = 0 은 지운다.
            Portrait = 1,
            NameLabel = 2,
            LevelTitleLabel = 3,
            LevelValueLabel = 4,
            Option1TypeLabel = 5,
            Option1ValueLabel = 6,
            Option2Icon = 7,
            Option2ValueLabel = 8,
            JobLabel = 9,
            Option1Arrow = 10,
            CurOption1ValueLabel = 11,
            
            // 남은 파츠들은 신규 파츠들이다.
            NowItemStateLabel = 12,
        }

        // UI
        private ItemPortrait    _portrait             = null;
        private UILabel         _nameLabel            = null;
        private UILabel         _levelTitleLabel      = null;
        private UILabel         _levelValueLabel      = null;
        private UILabel         _option1TypeLabel     = null;
        private UILabel         _option1ValueLabel    = null;
        private UISprite        _option2Icon          = null;
        private UIButton        _option2Btn           = null;
        private UILabel         _option2GradeLabel    = null;
        private UILabel         _option2ValueLabel    = null;
        private UILabel         _jobLabel             = null;

        private UISprite        _option1Arrow         = null;
        private UISprite        _option2Arrow         = null;
        private UILabel         _curOption1ValueLabel = null;
        private UILabel         _curOption2ValueLabel = null;


        // Data
        private ItemData _itemData = null;
        public ItemData itemData
            { get { return _itemData; } }


        /// <summary>
        /// Required parts are fetched without a presence check. Option1Arrow and
        /// CurOption1ValueLabel are looked up only when the composition holds them, so those two
        /// fields may stay null.
        /// </summary>
        protected override void OnInitialize()
        {
            // 포트레이트 파트
            Transform portraitPart = GetPart<Transform>(Parts.Portrait);
            _portrait = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", portraitPart).GetComponent<ItemPortrait>();

            // 나머지 필수 파츠
            _nameLabel          = GetPart<UILabel>(Parts.NameLabel);
            _levelTitleLabel    = GetPart<UILabel>(Parts.LevelTitleLabel);
            _levelValueLabel    = GetPart<UILabel>(Parts.LevelValueLabel);
            _option1TypeLabel   = GetPart<UILabel>(Parts.Option1TypeLabel);
            _option1ValueLabel  = GetPart<UILabel>(Parts.Option1ValueLabel);
            _option2Icon        = GetPart<UISprite>(Parts.Option2Icon);
            // The Option2Icon part is read twice, once as its sprite and once as its button, so
            // the icon also works as the tooltip button. Its grade label is the first UILabel
            // child of the icon.
            _option2Btn         = GetPart<UIButton>(Parts.Option2Icon);
            _option2GradeLabel  = UI.GetUIChildList<UILabel>(_option2Icon.gameObject)[0];
            _option2ValueLabel  = GetPart<UILabel>(Parts.Option2ValueLabel);
            _jobLabel           = GetPart<UILabel>(Parts.JobLabel);

            // 선택적 파츠
            if (composition.ContainsKey((int)Parts.Option1Arrow))
            {
                _option1Arrow = GetPart<UISprite>(Parts.Option1Arrow); }

            if (composition.ContainsKey((int)Parts.CurOption1ValueLabel))
            {
                _curOption1ValueLabel = GetPart<UILabel>(Parts.CurOption1ValueLabel); }
        }


        // Data
        protected override void OnSetSimpleInfo(DataStructBase data)
        {

            ResetSimpleInfo();

            _itemData = (ItemData)data;
            if (_itemData == null)
            {
                // Null data hides the portrait object, the level title and the extra-option
                // widgets, and leaves the name, level and base option texts empty.
                _portrait.gameObject.SetActive(false);
                _nameLabel.text = string.Empty;
                _levelValueLabel.text = string.Empty;
                _option1TypeLabel.text = string.Empty;
                _option1ValueLabel.text = string.Empty;
                _levelTitleLabel.enabled = false;
                _option2Icon.enabled = false;
                _option2GradeLabel.enabled = false;
                _option2ValueLabel.enabled = false;
                return;
            }
            else
            {
                // Shown again on every non-null draw, because a null draw hides it.
                _portrait.gameObject.SetActive(true);
            }

            // The same guard as the popup: a portrait left in the Empty state stops further
            // drawing.
            if (_portrait.state == PortraitState.Empty)
            {
                return;
            }

            // 포트레이트
            _portrait.SetItemPortrait(_itemData);

            // 이름
            _nameLabel.text = TableCreatureItem.GetName(_itemData.tableIndex);

            // 레벨
            _levelTitleLabel.enabled = true;
            // 레벨 수치
            int currentLevel = _itemData.level;
            int maxLevel = TableCreatureItem.GetItemMaxLevel(_itemData.tableIndex);
            SetLevelLabel(currentLevel, maxLevel);

            //// 기본 옵션
            string option1Type = Util.GameContents.GetItemAbilityTypeName(TableCreatureItem.GetOptionType(_itemData.tableIndex));
            // Unlike the popup, this class localizes the base option type name with
            // Localization.Get before placing it in a plain UILabel.
            _option1TypeLabel.text = Localization.Get(option1Type);
            _option1ValueLabel.text = Util.GameContents.GetCreatureItemValue(_itemData.tableIndex, _itemData.level).ToString();

            //// 추가 옵션
            if (_itemData.optionIndex > 0)
            {
                _option2Icon.enabled = true;
                _option2Btn.enabled = true;
                _option2GradeLabel.enabled = true;
                _option2ValueLabel.enabled = true;
                
                _option2Icon.spriteName = TableCreatureItemAbility.GetDurationIconName(_itemData.optionIndex);
                _option2Btn.normalSprite = TableCreatureItemAbility.GetDurationIconName(_itemData.optionIndex);
                // Clearing onClick before adding keeps a single tooltip handler on the button
                // across redraws. The tooltip text combines the ability name, a separator and the
                // description.
                _option2Btn.onClick.Clear();
                EventDelegate tooltip = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");
                string text = Util.GameContents.GetCreatureItemOptionDescription(_itemData.optionIndex);
                text = Util.Text.StringFormat(TableCreatureItemAbility.GetName(_itemData.optionIndex), " : ", text);
                tooltip.parameters[0].value = text;
                EventDelegate.Add(_option2Btn.onClick, tooltip);

                _option2GradeLabel.text = TableCreatureItemAbility.GetAbilityGradeType(_itemData.optionIndex).ToString();
                // The value label shows only the ability name; the description appears in the
                // tooltip.
                _option2ValueLabel.text = TableCreatureItemAbility.GetName(_itemData.optionIndex);
            }
            else
            {
                _option2Icon.enabled = false;
                _option2Btn.enabled = false;
                _option2GradeLabel.enabled = false;
                _option2ValueLabel.enabled = false;
            }
        }

        /// <summary>
        /// Uses the same format as the popup's level label, so level 5 of 20 becomes 5/20.
        /// </summary>
        public void SetLevelLabel(int currentLevel, int maxLevel)
        {
            //// 레벨 수치
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append(currentLevel.ToString());
            str.Append("/");
            str.Append(maxLevel.ToString());
            _levelValueLabel.text = str.ToString();
        }

        /// <summary>
        /// Clears the texts and hides the arrows, with null checks on the optional parts. The
        /// portrait reset comes last, and OnSetSimpleInfo tests the portrait state right after this
        /// call.
        /// </summary>
        public void ResetSimpleInfo()
        {
            _itemData = null;
            _nameLabel.text = null;
            _levelValueLabel.text = null;
            _option1ValueLabel.text = null;
            _option2ValueLabel.text = null;
            _jobLabel.text = null;

            if (_option1Arrow != null)
            {
                _option1Arrow.gameObject.SetActive(false); }
            
            if (_option2Arrow != null)
            {
                _option2Arrow.gameObject.SetActive(false); }

            if (_curOption1ValueLabel != null)
            {
                _curOption1ValueLabel.text = null; }

            if (_curOption2ValueLabel != null)
            {
                _curOption2ValueLabel.text = null; }

            _portrait.ResetSlot();
        }
    }
}

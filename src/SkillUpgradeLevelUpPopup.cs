/*
 * Skill level-up confirmation popup that shows two prices, gold and crystal, each tinted by
 * whether the player can pay it. OnInitialize fetches the labels and the button by their Parts
 * number, including the crystal label, and must run before the other calls. SetPopup reads the
 * current gold and crystal from the StorageUser singleton when it is called, so the colors reflect
 * the balance only at that moment. SetConfirmationFunc replaces any earlier done-button handlers
 * with the caller's callback, followed by ClosePopup.
 */
using UnityEngine;

namespace Creatures
{
    // 직업 설정할 때 스킬 레벨업 할 때 뜨는 팝업창
    public class SkillUpgradeLevelUpPopup : PopupBase
    {

        public enum Parts
        {
            Title = 1,

            DoneButton = 3,

            BaseSkillName = 4,
            BaseSkillDesc = 5,          // 기본 스킬 

            UpSkillName = 6,
            UpSkillDesc = 7,            // 오를 수 있는 스킬

            CrystalCost = 8,
        }

        private UILabel     _title;
        private UIButton    _doneButton;

        private UILabel     _baseSkillName;
        private UILabel     _baseSkillDesc;

        private UILabel     _upSkillName;
        private UILabel     _upSkillDesc;

        private UILabel     _crystalCost;

        public SkillUpgradeLevelUpPopup() { }


        public override void OnInitialize()
        {
            _title = GetPart<UILabel>(Parts.Title);
            _doneButton = GetPart<UIButton>(Parts.DoneButton);
            _baseSkillName = GetPart<UILabel>(Parts.BaseSkillName);
            _baseSkillDesc = GetPart<UILabel>(Parts.BaseSkillDesc);
            _upSkillName = GetPart<UILabel>(Parts.UpSkillName);
            _upSkillDesc = GetPart<UILabel>(Parts.UpSkillDesc);

            _crystalCost = GetPart<UILabel>(Parts.CrystalCost);
        }


        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);
        }


        // 정보 셋팅
        public void SetPopup(string title, int cost, int crystalCost, string baseSkillName, string baseSkillDesc, string upSkillName, string upSkillDesc)
        {
            // All four skill texts are localization keys; only the two prices are written as raw
            // numbers.
            _title.text = Localization.Get(title);
            _baseSkillName.text = Localization.Get(baseSkillName);
            _baseSkillDesc.text = Localization.Get(baseSkillDesc);
            _upSkillName.text = Localization.Get(upSkillName);
            _upSkillDesc.text = Localization.Get(upSkillDesc);

            // The gold price turns red only when gold is strictly below cost. For example, with
            // 500 gold a cost of 500 shows yellow and a cost of 501 shows red.
            if (GSingleton<StorageUser>.instance.gold < cost)
                _costValue.color = Color.red;
            else
                _costValue.color = Color.yellow;

            _costValue.text = cost.ToString();

            // Crystal uses the same strict comparison, separately from gold, so one price can be
            // red while the other is yellow.
            if (GSingleton<StorageUser>.instance.crystal < crystalCost)
                _crystalCost.color = Color.red;
            else
                _crystalCost.color = Color.yellow;

            _crystalCost.text = crystalCost.ToString();
        }


        // 확인 버튼 함수 셋팅
        public void SetConfirmationFunc(EventDelegate.Callback func)
        {
            // Clearing first means only the latest callback runs, and it runs before the popup
            // closes.
            _doneButton.onClick.Clear();
            EventDelegate.Add(_doneButton.onClick, func);
            EventDelegate.Add(_doneButton.onClick, ClosePopup);
        }


        public UIButton GetDoneButton()
        {
            return _doneButton;
        }
    }
}

/*
 * Confirmation popup that shows a base skill next to the skill it can level up to, plus a cost.
 * OnInitialize must run first, because it fetches the labels and the button by their Parts number.
 * SetPopup then fills the labels, and SetConfirmationFunc wires the done button to the caller's
 * callback followed by closing the popup.
 */
using UnityEngine;

namespace Creatures
{
	// 직업 설정할 때 스킬 레벨업 할 때 뜨는 팝업창
	public class SkillLevelUpPopup : PopupBase 
	{

		public enum Parts
		{
			Title = 1,

			DoneButton = 3,

			BaseSkillName = 4,
			BaseSkillDesc = 5,			// 기본 스킬 

			UpSkillName = 6,
			UpSkillDesc = 7,			// 오를 수 있는 스킬
		}

		private UILabel		_title;
		private UIButton	_doneButton;

		private UILabel		_baseSkillName;
		private UILabel		_baseSkillDesc;

		private UILabel		_upSkillName;
		private UILabel		_upSkillDesc;


		public SkillLevelUpPopup() {}


		public override void OnInitialize()
		{
			_title				= GetPart<UILabel>(Parts.Title);
			_doneButton 		= GetPart<UIButton>(Parts.DoneButton);
			_baseSkillName 		= GetPart<UILabel>(Parts.BaseSkillName);
			_baseSkillDesc 		= GetPart<UILabel>(Parts.BaseSkillDesc);
			_upSkillName 		= GetPart<UILabel>(Parts.UpSkillName);
			_upSkillDesc 		= GetPart<UILabel>(Parts.UpSkillDesc);
		}


		public override void OpenPopup(bool isIndependent)
		{
			base.OpenPopup(isIndependent);
		}


		// 정보 셋팅
		public void SetPopup(string title, int cost, string baseSkillName, string baseSkillDesc, string upSkillName, string upSkillDesc)
		{
			// Every text argument is a localization key resolved through Localization.Get, while
			// cost is shown as plain digits in _costValue.
			_title.text				= Localization.Get(title);
			_baseSkillName.text		= Localization.Get(baseSkillName);
			_baseSkillDesc.text		= Localization.Get(baseSkillDesc);
			_upSkillName.text		= Localization.Get(upSkillName);
			_upSkillDesc.text		= Localization.Get(upSkillDesc);
			_costValue.text			= cost.ToString();
		}


		// 확인 버튼 함수 셋팅
		public void SetConfirmationFunc(EventDelegate.Callback func)
		{
			// Clearing first stops handlers from an earlier setup from also firing, and the
			// caller's func is added before ClosePopup so it runs first.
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

/*
 * A help popup that shows a title and a description and closes on its done button; OnInitialize
 * must run before SetPopup so the labels exist.
 */
using UnityEngine;

namespace Creatures
{
	public class HelpPopup : PopupBase 
	{
		enum Parts
		{
			LabelTitle = 1,
			LabelDesc,
			BtnDone
		}

		private UILabel _labelTitle;
		private UILabel _labelDesc;
		private UIButton _btnDone;

		public override void OnInitialize ()
		{
			_labelTitle = base.GetPart<UILabel>((int)Parts.LabelTitle);
			_labelDesc = base.GetPart<UILabel>((int)Parts.LabelDesc);
			_btnDone = base.GetPart<UIButton>((int)Parts.BtnDone);

			EventDelegate.Add(_btnDone.onClick, new EventDelegate.Callback(this.ClosePopup));
		}

		public override void OpenPopup(bool isIndependant)
		{
			base.OpenPopup(isIndependant);
		}

		/// <summary>
		/// 타이틀과 설명에 표시할 문자열을 인자로 넘겨준다.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="desc">Desc.</param>
		public void SetPopup(string title, string desc)
		{
			// Both arguments are localization keys, not display text; each goes through
			// Localization.Get.
			_labelTitle.text = Localization.Get(title);
			_labelDesc.text = Localization.Get(desc);
		}
	}
}

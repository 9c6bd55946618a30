/*
 * Confirmation popup showing a title, an item icon with an amount, up to three messages and a done
 * button that always ends by closing the popup. OpenPopup resets the done button to close-only, so
 * a custom confirmation callback must be set after opening.
 */
using UnityEngine;
using static Util;

namespace Creatures
{
	public class IconCostValuePopup : PopupBase 
	{
		public enum Parts
		{
			Title = 0,
			Icon,
			IconValue,
			DoneButton,

			Message01 = 10,
			Message02,
			Message03,

			Cancel = 99,
		}

		private UILocalize _title;
		private UISprite _icon;
		private UILabel _iconValue;
		private UILocalize _message01;
		private UILocalize _message02;
		private UILocalize _message03;
		private UIButton _btnDone;

		public override void OnInitialize ()
		{
			_title = base.GetPart<UILocalize>((int)Parts.Title);
			_icon = base.GetPart<UISprite>((int)Parts.Icon);
			_iconValue = base.GetPart<UILabel>((int)Parts.IconValue);
			_message01 = base.GetPart<UILocalize>((int)Parts.Message01);
			_message02 = base.GetPart<UILocalize>((int)Parts.Message02);
			_message03 = base.GetPart<UILocalize>((int)Parts.Message03);

			_btnDone = base.GetPart<UIButton>((int)Parts.DoneButton);

			this.SetConfirmationFunc(new EventDelegate.Callback(this.ClosePopup));
		}

		public override void OpenPopup(bool isIndependent)
		{
			base.OpenPopup (isIndependent);
			this.SetConfirmationFunc(new EventDelegate.Callback(this.ClosePopup));
		}
		
		public virtual void SetConfirmationFunc(EventDelegate.Callback func)
		{
			_btnDone.onClick.Clear ();
			// Delegate equality matches this instance's ClosePopup, so passing it or null adds
			// nothing here and ClosePopup is registered once, after any custom callback.
			if (func != new EventDelegate.Callback (this.ClosePopup) && null != func) 
				EventDelegate.Add (_btnDone.onClick, func);
			
			EventDelegate.Add (_btnDone.onClick, new EventDelegate.Callback (this.ClosePopup));
		}

		public void SetPopup(string title, ItemType iconType, int iconValue
			, string message1, string message2, string message3)
		{
			// An empty title keeps the text already on the title label.
			if (!string.IsNullOrEmpty(title))
				_title.value = title;

			_icon.spriteName = Util.GameContents.GetItemTypeSpriteName(iconType, -1);
			_iconValue.text = UI.AddThousandComma(iconValue);

			// The first message is reactivated on every call and hidden only when its text is
			// empty; empty second and third messages leave their labels unchanged.
			_message01.gameObject.SetActive(true);
			if (!string.IsNullOrEmpty(message1))
				_message01.value = message1;
			else
				_message01.gameObject.SetActive(false);

			if (!string.IsNullOrEmpty(message2))
				_message02.value = message2;

			if (!string.IsNullOrEmpty(message3))
				_message03.value = message3;
		}
	}
}

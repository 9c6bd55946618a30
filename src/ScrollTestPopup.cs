/*
 * Shows a scrollable list popup with a localized title, filled with the user's normal region list,
 * and a done button whose handler the caller supplies.
 */
using UnityEngine;

namespace Creatures
{
	public class ScrollTestPopup : ListPopupBase
	{
		private enum Parts
        {
			Title = 1,
			Message = 2,
			DoneButton = 3
        }

		UILocalize _title;
        UILocalize _message;
        UIButton _doneButton;

        public override void OnInitialize()
        {
            base.OnInitialize();

            _title = GetPart<UILocalize>(Parts.Title);
            _message = GetPart<UILocalize>(Parts.Message);
            _doneButton = GetPart<UIButton>(Parts.DoneButton);
        }

        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);
        }
		
		public void SetPopup(ListPopupType listPopupType, string title, string message)
		{
			_title.value = Localization.Get(title);

			// hard Code
			this.SetDataListWithRefresh(ListPopupType.RegionSimpleInfo, GSingleton<StorageUser>.instance.normalRegionList);
		}

		public void SetConfirmationFunc(EventDelegate.Callback func)
		{
			// Clears earlier handlers, then adds the caller's callback before ClosePopup, so the
			// callback runs first and the popup closes after it.
			_doneButton.onClick.Clear();
			EventDelegate.Add(_doneButton.onClick, func);
			EventDelegate.Add(_doneButton.onClick, ClosePopup);
		}
    }
}

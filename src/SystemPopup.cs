namespace Creatures
{
    using UnityEngine;

    /// <summary>
    /// The system message popup (UI/Popup/00_SystemSmallPopup) that GlobalSystemPopup shows: a
    /// title, a message, a done button and the base cancel button. Each opening resets both
    /// buttons to close only.
    /// </summary>
    public class SystemPopup : PopupBase
    {
        enum Parts
        {
            Title = 1,
            Message,
            DoneButton,
        }

        UILabel _title;
        UILabel _message;
        UIButton _doneButton;

        public override void OnInitialize()
        {
            _title = GetPart<UILabel>(Parts.Title);
            _message = GetPart<UILabel>(Parts.Message);
            _doneButton = GetPart<UIButton>(Parts.DoneButton);
        }

        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);

            SetConfirmationFunc(null);
            SetCancelFunc(null);
        }

        public UIButton GetDoneButton()
        {
            return _doneButton;
        }

        public void SetPopup(string title, string message, bool isCancel = true)
        {
            SetPopupLabel(title, message, isCancel);
        }

        /// <summary>
        /// title and message are localization keys, or text shown as it is when no key has that
        /// name. The done button shows its caption again, not a cost.
        /// </summary>
        public void SetPopupLabel(string title, string message, bool isCancel)
        {
            _title.text = Localization.Get(title);
            _message.text = Localization.Get(message);

            HideCancelButton(!isCancel);

            UI.GetUIChildList<UILabel>(_doneButton.gameObject)[0].gameObject.SetActive(true);
            if (null != _costValue)
            {
                _costValue.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows value in place of the done button's caption. The icon of itemType beside it is
        /// named by Util.GameContents, which joins the build with the battle; until then the icon
        /// keeps its sprite.
        /// </summary>
        public void SetCostValue(string value, ItemType itemType)
        {
            if (null != _costValue)
            {
                UI.GetUIChildList<UILabel>(_doneButton.gameObject)[0].gameObject.SetActive(false);
                _costValue.gameObject.SetActive(true);

                _costValue.text = value;
            }
        }

        /// <summary>
        /// The done button closes the popup, then runs func, so func may open it again.
        /// </summary>
        public void SetConfirmationFunc(EventDelegate.Callback func)
        {
            SetButtonFunc(_doneButton, func);
        }

        public void SetCancelFunc(EventDelegate.Callback func)
        {
            SetButtonFunc(_cancelButton, func);
        }

        private void SetButtonFunc(UIButton button, EventDelegate.Callback func)
        {
            button.onClick.Clear();
            EventDelegate.Add(button.onClick, ClosePopup);

            if (null != func)
            {
                EventDelegate.Add(button.onClick, func);
            }
        }
    }
}

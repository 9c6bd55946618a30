/*
 * A modal error popup with a title, a message, an OK button and an optional cancel button.
 * Initialize must run before any other call: it looks up the four child widgets and records the OK
 * button's starting x position. Opening with no cancel button centres OK at x = 0, and opening
 * with cancel or closing puts it back at the recorded x. Both setters clear the button's handlers,
 * add the caller's callback if it is not ClosePopup, and then always append ClosePopup, so a press
 * on either button hides the popup.
 */
using creatures;
using UnityEngine;

namespace Creatures
{
    public class PatchErrorPopup : MonoBehaviour
    {
        UILabel _title;
        UILabel _message;
        UIButton _okButton;
        UIButton _cancelButton;

        /// <summary>
        /// The OK button's local x as laid out in the prefab, read once in Initialize and used to
        /// undo the centring.
        /// </summary>
        float _doneOriginPosX;

        public void Initialize()
        {
            _title = transform.FindChild("01_PopupTitleLabel").GetComponent<UILabel>();
            _message = transform.FindChild("02_MessageLabel").GetComponent<UILabel>();
            _okButton = transform.FindChild("03_DoneButton").GetComponent<UIButton>();
            _cancelButton = transform.FindChild("04_CancleButton").GetComponent<UIButton>();

            _doneOriginPosX = _okButton.transform.localPosition.x;
        }

        public void OpenPatchErrorPopup(string title, string message, bool isCancel)
        {
            gameObject.SetActive(true);
            // Resets OK to close-only, so a confirmation callback from an earlier opening is
            // dropped; a caller wanting its own callback must set it after this call.
            SetConfirmationFunc(ClosePopup);
            _title.text = title;
            _message.text = message;
            _cancelButton.gameObject.SetActive(isCancel);
            if(isCancel == false)
            {
                Vector3 originPos = _okButton.transform.localPosition;
                _okButton.transform.localPosition = new Vector3(0, originPos.y, originPos.z);
            }
            else
            {
                Vector3 originPos = _okButton.transform.localPosition;
                _okButton.transform.localPosition = new Vector3(_doneOriginPosX, originPos.y, originPos.z);
            }
        }

        public void ClosePopup()
        {
            // Before Initialize the field is null, and the popup then returns without hiding
            // itself.
            if (null == _okButton)
                return;
            
            Vector3 originPos = _okButton.transform.localPosition;
            _okButton.transform.localPosition = new Vector3(_doneOriginPosX, originPos.y, originPos.z);
            gameObject.SetActive(false);
        }

        public void SetCancelFunc(EventDelegate.Callback func)
        {
            _cancelButton.onClick.Clear();
            
            // ClosePopup is always appended below, so passing it here would register it twice.
            if(func != ClosePopup)
            {
                if(func != null)
                    EventDelegate.Add(_cancelButton.onClick, func);
            }
            
            // Added last, so in NGUI's list order the caller's callback runs before the popup
            // hides.
            EventDelegate.Add(_cancelButton.onClick, ClosePopup);
        }

        public void SetConfirmationFunc(EventDelegate.Callback func)
        {
            _okButton.onClick.Clear();

            if (func != ClosePopup)
            {
                if( func != null )
                    EventDelegate.Add(_okButton.onClick, func);
            }

            EventDelegate.Add(_okButton.onClick, ClosePopup);
        }
    }
}

/*
 * Credit popup with a single button part whose click closes it.
 */
using UnityEngine;

namespace Creatures
{
    public class CreditPopup : PopupBase
    {
        //---------------------------------------------------------
        // CreditPopup.Parts
        //---------------------------------------------------------
        public enum Parts
        {
            ButtonSprite = 1,
          
        }

        private UIButton _buttonSprite;
        public CreditPopup()
        {
        }

        public override void OnInitialize()
        {
            // The button's click is wired straight to ClosePopup.
            _buttonSprite = GetPart<UIButton>(Parts.ButtonSprite);
            EventDelegate.Add(_buttonSprite.onClick, new EventDelegate.Callback(ClosePopup));
        }
    }
}

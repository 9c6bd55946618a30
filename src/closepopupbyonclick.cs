/*
 * 클릭하면 연결된 팝업을 닫는 역할로 사용하는 컴퍼넌트 입니다.
 */
using UnityEngine;

namespace Creatures
{
    public class ClosePopupByOnClick : MonoBehaviour 
    {
		public GameObject _popupGameObject;

		PopupBase _popup;

        void Awake()
        {
			// The popup is looked up once here, so assigning _popupGameObject after Awake has no
			// effect.
			if (_popupGameObject != null)
				_popup = _popupGameObject.GetComponent<PopupBase>();
		}

		void OnClick()
		{
			// Closes the popup only while it is open, and does nothing if no PopupBase was found.
			if (_popup != null)
			{
				if (_popup.isOpen)
					_popup.ClosePopup();
			}
		}
	}
}

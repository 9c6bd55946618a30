/*
 * Base for UI slots. InitSlot gathers child objects into _parts by numeric key and caches the slot
 * sprite (key 1) and the selection effect (key 5); subclasses call it first, then read their own
 * parts. A slot click runs SelectCurrent before any callback set through SetSlotCallFunc.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures {
	public abstract class SlotBase : MonoBehaviour {
		protected enum CommonPart {
			SlotSprite 				= 1,
			SelectEffect 			= 5,
		}

		private Transform 						_trs;
		protected Dictionary<int, GameObject>	_parts;

		protected UISprite						_slotSprite;
		public UISprite							slotSprite { get { return _slotSprite; } }

		protected UISprite						_selectedEffect;

		protected UIButton						_slotButton;
		
		protected bool							_isInitialize;
		private bool							_isAnimation	= false;

		public virtual void ResetSlot() {
		}

		/// <summary>
		/// A slot counts as selected when the effect object is active in the hierarchy, so a hidden
		/// parent also reads as not selected.
		/// </summary>
		public bool isSelected { get { return _selectedEffect.gameObject.activeInHierarchy; } }
		public bool isAnimation { get { return _isAnimation; } set { _isAnimation = value; } }

		public void ResetIsAnimation() {
			_isAnimation = false;
		}

		public virtual void InitSlot() {
			_slotButton			= GetComponent<UIButton>();
			_trs				= GetComponent<Transform>();
			_parts				= UI.GetUIChildList<GameObject>(gameObject);

			_slotSprite			= _parts[(int)CommonPart.SlotSprite].GetComponent<UISprite>();

			_selectedEffect		= _parts[(int)CommonPart.SelectEffect].GetComponent<UISprite>();

			_isInitialize		= true;
		}

		public virtual void SelectCurrent() {
			// The touch direction plays only when the button has click handlers.
			if (_slotButton.onClick.Count > 0) {
				UIDirectionHandler.PortraitTouchDirection(this);
			}
		}

		public void OnClick() {
		}

		public void SetSlotCallFunc(EventDelegate del) {
			// Null clears every handler. Otherwise SelectCurrent is added ahead of del, so
			// selection runs before the caller's code.
			if (del == null) {
				_slotButton.onClick.Clear();
			} else {
				EventDelegate.Add(_slotButton.onClick, new EventDelegate.Callback(SelectCurrent));
				EventDelegate.Add(_slotButton.onClick, del);
			}
		}

		public void SetPosition(float x, float y) {
			_trs.localPosition = new Vector3(x, y);
		}

		public void SetScale(float x, float y) {
			_trs.localScale = new Vector3(x, y);
		}

		public virtual void SelectSlot(bool isSelect = true) {
			_selectedEffect.gameObject.SetActive(isSelect);
		}
    }
}

/*
 * Icon slot with an optional number. Parts.Portrait uses key 1, the same key SlotBase reads for
 * the slot sprite, so _icon and _slotSprite come from the same child.
 */
using UnityEngine;

namespace Creatures {
	public sealed class SlotSprite : SlotBase {
		public enum Parts {
			Backgound 		= 0,
			Portrait 		= 1,
			Value 			= 2,
		}

		private UISprite						_icon;
		public UISprite							icon { get { return _icon; } }

		private UILabel							_value;




		void Awake() {
			InitSlot();
		}

		public override void InitSlot() {
			if (_isInitialize) {
				return;
			}

			base.InitSlot();

			_icon						= _parts[(int)Parts.Portrait].GetComponent<UISprite>();
			_value						= _parts[(int)Parts.Value].GetComponent<UILabel>();
		}

		public void SetSpriteSlot(string spriteName, int value = -1, string atlasName = null) {
			Util.ATLAS.ChangeAtlasWithSprite(_icon, atlasName, spriteName);
			// Any value of -1 or lower, including the default, blanks the label.
			if (value > -1) {
				_value.text = UI.AddThousandComma(value);
			} else {
				_value.text = string.Empty;
			}
		}
	}
}

/*
 * Drives one item portrait slot. It caches its child widgets by numbered key and resets them to a
 * blank look. On SetItemPortrait or the two lookup helpers, it fills the sprite, level text,
 * rarity stars, lock icon and state from the item tables. InitSlot must run before anything else,
 * because every other method reads the cached widgets. Awake and SetItemPortrait both call it, and
 * the _isInitialize flag turns later calls into no-ops.
 */
using UnityEngine;

namespace Creatures {
	public sealed class ItemPortrait : ItemPortraitBase {
		/// <summary>
		/// These values are keys into the _parts dictionary that SlotBase builds. SelectedEffect
		/// uses key 5, the same key as SlotBase's SelectEffect, so both name the same child.
		/// </summary>
		public enum Parts {
			Level						= 2,
			RarityStar					= 3,
			SelectedEffect				= 5,
			NewItem						= 7,
			LockIcon					= 9,
			EmptyLabel					= 10,
			MaxRarity					= 11,
			TranscendenceLevel			= 14,
			DisabledSprite				= 15,
		}

		private UILabel				_level;
		private UILabel				_transcendenceLevel;
		private UISprite			_rarity;
		private GameObject			_newEffect;
		private GameObject			_lockIcon;
		private GameObject			_empty;
		private UISprite			_maxRarity;
		private UISprite			_disabledSprite;
		private bool				_isMaxLevelIcon;
		public bool					isMaxLevelIcon{ get{ return _isMaxLevelIcon; }	set{ _isMaxLevelIcon = value; } }
		public UILabel level { get { return _level; } set { _level = value; } }


		void Awake() {
			InitSlot();
		}

		public override void InitSlot() {
			if (_isInitialize) {
				return;
			}

			// base.InitSlot fills _parts and sets _isInitialize, so the lookups below must follow
			// it. ResetSlot further down must come after every lookup, because the reset hook
			// touches all the cached widgets.
			base.InitSlot();

			// Level, RarityStar, NewItem, LockIcon and DisabledSprite are indexed without a key
			// check, so a prefab lacking any of them throws KeyNotFoundException. The optional
			// parts stay null and are null-checked wherever they are used.
			_level				= _parts[(int)Parts.Level].GetComponent<UILabel>();
			if (_parts.ContainsKey((int)Parts.TranscendenceLevel)) {
				_transcendenceLevel	= _parts[(int)Parts.TranscendenceLevel].GetComponent<UILabel>();
			}
			_rarity				= _parts[(int)Parts.RarityStar].GetComponent<UISprite>();
			_newEffect			= _parts[(int)Parts.NewItem];
			_lockIcon			= _parts[(int)Parts.LockIcon];
			if (_parts.ContainsKey((int)Parts.EmptyLabel)) {
				_empty				= _parts[(int)Parts.EmptyLabel];
			}
			if (_parts.ContainsKey((int)Parts.MaxRarity)) {
				_maxRarity			= _parts[(int)Parts.MaxRarity].GetComponent<UISprite>();
			}
			_disabledSprite = _parts[(int)Parts.DisabledSprite].GetComponent<UISprite>();

			ResetSlot();

			Util.ATLAS.ChangeImageTextPvPAtlas(_selectedEffect, "Laubched_ImageText_PVP", "img_contents_portrait_selected");

			UISprite newIcon = _newEffect.GetComponent<UISprite>();
			if (newIcon != null) {
				Util.ATLAS.ChangeImageTextPvPAtlas(newIcon, "Laubched_ImageText_PVP", "img_contents_portrait_new");
			}
		}

		protected override void OnResetSlot() {
			SelectSlot(false);

			// Every indicator is hidden here so that OnSetPortrait only has to turn on what an
			// item uses.
			_level.text = string.Empty;
			_level.gameObject.SetActive(false);

			if (null != _transcendenceLevel) {
				_transcendenceLevel.text = string.Empty;
				_transcendenceLevel.gameObject.SetActive(false);
			}

			Util.ATLAS.ChangeAtlasWithSprite(_slotSprite, "ItemPortraitAtlas_01", "img_contents_portrait_empty");

			if (null != _empty) {
				_empty.gameObject.SetActive(true);
			}

			if (null != _maxRarity) {
				Util.ATLAS.ChangeAtlasWithSprite(_maxRarity, "ItemPortraitAtlas_01", "img_contents_portrait_maxraritystar_01");
				_maxRarity.gameObject.SetActive(false);
			}

			Util.ATLAS.ChangeAtlasWithSprite(_rarity, "ItemPortraitAtlas_01", "img_portrait_gradenormal_01");
			_selectedEffect.gameObject.SetActive(false);
			_rarity.gameObject.SetActive(false);
			_newEffect.SetActive(false);
			_lockIcon.SetActive(false);
			_disabledSprite.gameObject.SetActive(false);
		}

		/// <summary>
		/// Looks the item up in the user's inventory by number; if none is found, the portrait is
		/// left as it was.
		/// </summary>
		public void SetPortraitFromItemID(int itemId) {
			ItemData itemData = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(itemId);
			if (itemData != null) {
				SetItemPortrait(itemData);
			}
		}

		/// <summary>
		/// Builds an ItemData with item id -1 from a table index, for items not taken from the
		/// inventory. An index below 1, such as 0, switches to the Empty state and returns null
		/// without creating data.
		/// </summary>
		public ItemData SetPortraitFromTableIndex(int tableIndex, int level = -1, int exp = 0, int optionIndex = 0) {
			if (1 > tableIndex) {
				ChangeState(PortraitState.Empty);
				return null;
			}

			ItemData data = new ItemData(-1, tableIndex, level, exp, optionIndex, false);
			SetItemPortrait(data);
			// OnSetPortrait hides the label for a negative level, which the default -1 gives; a
			// positive level makes sure it is shown.
			if (0 < data.level) {
				_level.gameObject.SetActive(true);
			}
			return data;
		}

		protected override ItemPortraitBase OnSetPortrait(ItemData data) {
			if (data == null) {
				return this;
			}

			_level.gameObject.SetActive(true);
			_rarity.gameObject.SetActive(true);
			_disabledSprite.gameObject.SetActive(false);

			var potraitAtlasName = TableCreatureItem.GetItemPotraitAtlasName(data.tableIndex);
			var potraitName = TableCreatureItem.GetPortraitName(data.tableIndex);
			Util.ATLAS.ChangeAtlasWithSprite(_slotSprite, potraitAtlasName, potraitName);

			if (null != _empty) {
				_empty.gameObject.SetActive(false);
			}

			int rarity = TableCreatureItem.GetItemRarity(data.tableIndex);

			if (null != _transcendenceLevel) {
				_transcendenceLevel.gameObject.SetActive(false);
			}

			// The max check runs first. With a table max of 10, a level of 10 or 12 shows "Max" in
			// the max colour, 3 shows "3", and a negative level hides the label.
			if (data.level >= TableCreatureItem.GetItemMaxLevel(data.tableIndex)) {
				_level.text = "Max";
				_level.color = UIDirectionHandler.GetPortraitMaxLevelColor();
			} else if(data.level < 0) {
				_level.gameObject.SetActive(false);
				_level.color = UIDirectionHandler.GetPortraitLevelColor();
			} else {
				_level.text = data.level.ToString();
				_level.color = UIDirectionHandler.GetPortraitLevelColor();
			}
			int itemRarity = TableCreatureItem.GetItemRarity(data.tableIndex);
			_rarity.spriteName = Util.GameContents.GetFixedStarImgNameForPortrait(TableCreatureItem.GetItemGradeType(data.tableIndex), itemRarity);

			if (null != _maxRarity) {
				_maxRarity.gameObject.SetActive(true);
				// The table's max rarity is zero-padded to two digits, so 3 selects the sprite
				// ending in _03.
				_maxRarity.spriteName = string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreatureItem.GetMaxRarity(data.tableIndex));
			}

			// An empty portrait name leaves _slotSprite.spriteName as ChangeAtlasWithSprite left
			// it.
			if(string.IsNullOrEmpty(potraitName)) {
				potraitName = "img_contents_portrait_none";
			} else {
				_slotSprite.spriteName = potraitName;
			}

			_lockIcon.SetActive(data.isLock);

			// Setting Normal also resets the slot colour to white through OnChangeState.
			ChangeState(PortraitState.Normal);

			return this;
		}
		
		/// <summary>
		/// Always deselects and hides the level text, whatever isEnable is. Only the disabled
		/// overlay follows the flag, and it is shown when isEnable is false.
		/// </summary>
		public void EnablePortrait(bool isEnable) {
			SelectSlot(false);

			_level.gameObject.SetActive(false);
			_disabledSprite.gameObject.SetActive(!isEnable);
		}

		public void EnableLevel(bool isEnable) {
			_level.gameObject.SetActive(isEnable);
		}

		public void EnableNewIcon(bool isEnable) {
			_newEffect.SetActive(isEnable);
		}

		public void EnableLockIcon(bool isEnable) {
			_lockIcon.SetActive(isEnable);
		}

		protected override void OnChangeState(PortraitState newState) {
			// On every state change, the colour is reset to white and the empty label hidden
			// before the state-specific part runs.
			_slotSprite.color = Color.white;
			if (null != _empty) {
				_empty.gameObject.SetActive(false);
			}

			switch (newState) {
			// Empty and Unknown hide every item indicator and show the empty sprite, leaving the
			// new-item and disabled overlays as they were. The other states change nothing beyond
			// the common reset above.
			case PortraitState.Empty:
			case PortraitState.Unknown:
				_slotSprite.spriteName = "img_contents_portrait_empty";
				if (null != _empty) {
					_empty.gameObject.SetActive(true);
				}
				_rarity.gameObject.SetActive(false);
				if (null != _maxRarity) {
					_maxRarity.gameObject.SetActive(false);
				}
				_level.gameObject.SetActive(false);
				_selectedEffect.gameObject.SetActive(false);
				_lockIcon.SetActive(false);
				break;
			case PortraitState.Normal:
				break;
			case PortraitState.Equipped:
				break;
			case PortraitState.Checked:
				break;
			case PortraitState.Upgrade:
				break;
			}
		}
	}
}

/*
 * Shared base for item portraits: it holds the shown ItemData, the portrait state and the item
 * type, and routes reset, fill and state change to the subclass hooks. SetItemPortrait resets
 * before storing new data, so each fill starts from a blank slot.
 */
using UnityEngine;

namespace Creatures {
    public abstract class ItemPortraitBase : SlotBase {
		public PortraitState	_state			= PortraitState.Unknown;

		protected ItemData		_itemData;

		/// <summary>
		/// Both id properties return -1 while no item is set.
		/// </summary>
		public int 				itemId			{ get {
														if (_itemData == null) {
															return -1;
														} else {
															return _itemData.itemId;
														}
													} }
		public int 				itemTableIndex	{ get {
														if (_itemData == null) {
															return -1;
														} else {
															return _itemData.tableIndex;
														}
													} }

		public ItemData			itemData		{ get { return _itemData; } }

		public PortraitState	state			{ get { return _state; } }

		protected CreatureItemType _itemType;
		public CreatureItemType itemType 		{ get { return _itemType; } }

		/// <summary>
		/// This field is static, so one value is shared by every item portrait: the one whose
		/// SelectCurrent ran last.
		/// </summary>
		protected static ItemPortraitBase	_current	= null;
		public static ItemPortraitBase		current		{ get { return _current; } }

		public override void ResetSlot() {
			_state		= PortraitState.Unknown;
			_itemData	= null;
			OnResetSlot();
		}

		protected abstract void OnResetSlot();
		
		public override void SelectCurrent() {
			base.SelectCurrent();

			_current = this;
		}

		public ItemPortraitBase SetItemPortrait(ItemData data) {
			if (!_isInitialize) {
				InitSlot();
			}

			ResetSlot();

			_itemData = data;

			// With null data, _itemType keeps its previous value.
			if(data != null) {
				_itemType = TableCreatureItem.GetItemType(data.tableIndex);
			}

			return OnSetPortrait(data);
		}

		protected abstract ItemPortraitBase OnSetPortrait(ItemData data);

		public void ChangeState(PortraitState newState) {
			_state			= newState;
			OnChangeState(newState);
		}
		
		protected abstract void OnChangeState(PortraitState newState);

	}
}

/*
 * Shows a popup with one reward slot per child of the Portrait part, each filled with a sprite
 * slot, a creature portrait or an item portrait prefab. Opening the popup empties and hides every
 * slot parent. Callers then call a Set method per slot, which goes through MakeSpriteSlot or
 * MakePortrait. Those replace any existing slot at that index, instantiate the prefab under the
 * slot's parent, record it in _slots and show the parent. The done button closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public class MailReceiveAllPopup : PopupBase
	{
		private enum Parts
		{
			Portrait = 2,
			DoneButton = 3,
		}

		private UIButton _doneButton;
		private Dictionary<int, GameObject> _parts = new Dictionary<int, GameObject>();

		/// <summary>
		/// Slot parents keyed by index; the Set and Make methods need a key for every slot number
		/// they are given.
		/// </summary>
		private Dictionary<int, Transform> _slotParents = new Dictionary<int, Transform>();
		/// <summary>
		/// Slots created by the Make methods, keyed by slot index.
		/// </summary>
		private SortedDictionary<int, SlotBase> _slots = new SortedDictionary<int, SlotBase>();

		public override void OnInitialize()
		{
			UI.GetUIChildList<GameObject>(_parts, this.gameObject);

			GameObject portrait = GetPart<GameObject>(Parts.Portrait);
			_slotParents = UI.GetUIChildList<Transform>(portrait);
			
			_doneButton = GetPart<UIButton>(Parts.DoneButton);
			EventDelegate.Add(_doneButton.onClick, ClosePopup);
		}

		public override void OpenPopup(bool isIndependent) 
		{
			base.OpenPopup(isIndependent);
			
			// Destroying children here leaves their _slots entries in place; the next Make call
			// for that index removes and replaces them.
			foreach(Transform parent in _slotParents.Values) {
				UI.RemoveAllChildObject(parent.gameObject);
			}
			
			// This loop looks up keys 0 through Count-1, so the slot parents must be keyed by
			// consecutive indexes starting at 0.
			for(int i = 0; i < _slotParents.Count; ++i) {
				_slotParents[i].gameObject.SetActive(false);
			}
			
			if(null != _costValue) {
				_costValue.gameObject.SetActive(false);
			}
		}

		public void RefreshPortrait(int portraitCount)
		{
			if( null != GetPart<UIGrid>(Parts.Portrait))
			{
				GetPart<UIGrid>(Parts.Portrait).enabled = true;
			}		
		}	
		
		public void SetSlotFromSprite(string spriteName, int value, int slotNumber, string atlasName = null)
		{
			MakeSpriteSlot(slotNumber);
			
			// The cast holds because MakeSpriteSlot has just stored a SlotSprite at this index.
			SlotSprite slotPortrait = (SlotSprite)_slots[slotNumber];
			slotPortrait.SetSpriteSlot(spriteName, value, atlasName);		
		}

		public void SetPortraitFromMyCreature(int creatureNo, int slotNumber)
		{
			MakePortrait(slotNumber);
			
			IconPortrait portrait = (IconPortrait)_slots[slotNumber];
			portrait.SetPortraitFromCreatureID(creatureNo);
			
		}
		
		public void SetPortraitFromTable(int creatureTableIndex, int slotNumber)
		{
			MakePortrait(slotNumber);
			
			IconPortrait portrait = (IconPortrait)_slots[slotNumber];
			portrait.SetPortraitFromTableIndex(creatureTableIndex);		
		}
		
		public void SetPortraitFromTableItem(int itemTableIndex, int slotNumber)
		{
			// Passing true makes MakePortrait use the item prefab, which the ItemPortrait cast
			// below depends on.
			MakePortrait(slotNumber, true);
			
			ItemPortrait portrait = (ItemPortrait)_slots[slotNumber];
			portrait.SetPortraitFromTableIndex(itemTableIndex);	
		}
		
		public void MakeSpriteSlot(int slotIndex)
		{
			// Removing first keeps _slots.Add from failing on a key that is already present.
			RemoveSlot(slotIndex);
			
			GameObject slotObj = ResourceLoader.CreatePrefab("UI/", "SlotSprite.prefab", _slotParents[slotIndex]);
			
			_slots.Add(slotIndex, slotObj.GetComponent<SlotSprite>());
			
			RefreshPortrait(_slotParents.Count);
			
			_slotParents[slotIndex].gameObject.SetActive(true);
			
			if(null != GetPart<UIGrid>(Parts.Portrait))
			{
				GetPart<UIGrid>(Parts.Portrait).enabled = true;
			}
		}
		
		public void MakePortrait(int slotIndex, bool isItem = false)
		{
			RemoveSlot(slotIndex);
						
			
			RefreshPortrait(_slotParents.Count);
			
			if(isItem) {
				GameObject slotObj = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", _slotParents[slotIndex]);
				
				_slots.Add(slotIndex, slotObj.GetComponent<ItemPortrait>());
			}
			else {
				GameObject slotObj = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", _slotParents[slotIndex]);
				
				_slots.Add(slotIndex, slotObj.GetComponent<IconPortrait>());
			}
			
			_slotParents[slotIndex].gameObject.SetActive(true);
			
			if(null != GetPart<UIGrid>(Parts.Portrait))
			{
				GetPart<UIGrid>(Parts.Portrait).enabled = true;
			}
		}
		
		public SlotBase GetSlot(int slotIndex)
		{
			if(_slots.ContainsKey(slotIndex))
			{
				return _slots[slotIndex];
			}
			
			return null;
		}

		public void RemoveSlot(int slot)
		{
			if(_slots.ContainsKey(slot))
			{
				_slots.Remove(slot);
				UI.RemoveAllChildObject(_slotParents[slot].gameObject);
			}
		}
		
		public void SetDoenButtonText(string str)
		{
			// Sets the text of the first label under the done button.
			UI.GetUIChildList<UILabel>(_doneButton.gameObject)[0].text = str;
		}
		
	}
}

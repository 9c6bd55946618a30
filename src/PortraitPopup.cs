/*
 * Shows a popup with a title, message, optional sender label and a row of slots, each holding a
 * sprite, a creature portrait or an item portrait built from a prefab under a numbered parent.
 * OnInitialize caches the parts and the slot parents. OpenPopup clears every slot, the slot
 * callback and the done-button handlers, so callers set labels, slots and callbacks after opening.
 * Every slot reports clicks through one shared delegate, which forwards to whatever callback
 * SetSlotCallfunc stored. ClosePopup resets the slots and the done button's position.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
    public class PortraitPopup : PopupBase
    {
        enum Parts
        {
            PopupTitle,
            PopupMessage,
            Portrait,
            DoneButton,
            From,
        }


        UILabel _titleLabel;
        UILabel _messageLabel;
        UILabel _fromLabel;
        UIButton _doneButton;

        /// <summary>
        /// Child objects of this popup keyed by integer and looked up with the Parts values.
        /// </summary>
        Dictionary<int, GameObject> _parts = new Dictionary<int, GameObject>();

        /// <summary>
        /// Slot parents under the portrait part, keyed by their index. The loop that deactivates
        /// them in OpenPopup reads them as keys 0 through Count-1.
        /// </summary>
        Dictionary<int, Transform> _slotParents = new Dictionary<int, Transform>();
        /// <summary>
        /// Live slot components by slot index. The dictionary is sorted, so
        /// GetCurrentSelectedSlotIndex walks them from the lowest index up.
        /// </summary>
        SortedDictionary<int, SlotBase> _slots = new SortedDictionary<int, SlotBase>();

        /// <summary>
        /// _callFunc is the caller's slot callback. _runPortraitFunc is the one EventDelegate
        /// handed to every slot, so replacing _callFunc changes what all slots do without touching
        /// them.
        /// </summary>
        EventDelegate.Callback _callFunc;
        EventDelegate _runPortraitFunc;

        /// <summary>
        /// Done button's laid-out x position, kept so it can be restored after SetPopupLabel
        /// centres the button.
        /// </summary>
        float _doneOriginPosX;

        public override void OnInitialize()
        {
            UI.GetUIChildList(_parts, gameObject);

            _titleLabel = GetPart<UILabel>(Parts.PopupTitle);
            _messageLabel = GetPart<UILabel>(Parts.PopupMessage);

            // The sender label is optional in the prefab; when it is absent, _fromLabel stays null
            // and SetPopupLabel skips it.
            if (_parts.ContainsKey((int)Parts.From))
            {
                _fromLabel = GetPart<UILabel>(Parts.From);
            }

            GameObject portrait = GetPart<GameObject>(Parts.Portrait);

            _slotParents = UI.GetUIChildList<Transform>(portrait);

            _doneButton = GetPart<UIButton>(Parts.DoneButton);

            _runPortraitFunc = new EventDelegate(RunPortraitCallFunc);

            // Read before any caller moves the button, so it holds the layout value.
            _doneOriginPosX = _doneButton.transform.localPosition.x;
        }

        public override void OpenPopup(bool isIndependent = false)
        {
            base.OpenPopup(isIndependent);

            // Drops the previous opener's slot callback and leaves the done button with only
            // ClosePopup, so state from an earlier use does not carry into this one.
            _callFunc = null;
            SetConfirmationFunc(null);

            foreach (Transform child in _slotParents.Values)
            {
                UI.RemoveAllChildObject(child.gameObject);
            }

            // Hides every parent; MakePortrait and MakeSpriteSlot reactivate only the slots they
            // fill.
            for (int i = 0; i < _slotParents.Count; ++i)
            {
                _slotParents[i].gameObject.SetActive(false);
            }

        }


        /// <summary>
        /// Returns the index of the slot that is PortraitBase.current by reference, or -1 when no
        /// slot matches. With several matches, the lowest index wins because the dictionary is
        /// sorted.
        /// </summary>
        public int GetCurrentSelectedSlotIndex()
        {
            foreach (KeyValuePair<int, SlotBase> slot in _slots)
            {
                if (PortraitBase.current == slot.Value)
                {
                    return slot.Key;
                }
            }

            return -1;
        }

        public void RefreshPortrait(int portraitCount)
        {
            for (int i = 0; i < _slotParents.Count; ++i)
            {
                if (i < portraitCount)
                {
                    continue;
                }
            }

            // Turns the grid component on, when the portrait part has one, so the grid arranges
            // the slots again.
            if (null != GetPart<UIGrid>(Parts.Portrait))
            {
                GetPart<UIGrid>(Parts.Portrait).enabled = true;
            }
        }


        /// <summary>
        /// Rebuilds the done button's handlers with the given callback first and ClosePopup last,
        /// so a click runs the caller's action and then closes.
        /// </summary>
        public virtual void SetConfirmationFunc(EventDelegate.Callback func)
        {
            _doneButton.onClick.Clear();

            // Delegate equality compares target and method, so passing ClosePopup itself is
            // skipped here and not added twice. Passing null yields a close-only button.
            if (func != new EventDelegate.Callback(ClosePopup) && func != null)
            {
                EventDelegate.Add(_doneButton.onClick, func);
            }
                

            EventDelegate.Add(_doneButton.onClick, ClosePopup);
        }

        /// <summary>
        /// Stores the callback every slot runs on click. OpenPopup clears it, so call this after
        /// opening.
        /// </summary>
        public virtual void SetSlotCallfunc(EventDelegate.Callback func)
        {
            _callFunc = func;
        }

        public void RunPortraitCallFunc()
        {
            if (_callFunc != null)
            {
                _callFunc();
            }
        }

        /// <summary>
        /// Localizes the title, message and sender keys and sets whether the cancel button shows.
        /// Without cancel, the done button moves to x = 0; with cancel, it returns to
        /// _doneOriginPosX. The done button's first child label is shown and the cost display
        /// hidden, so call SetCostValue afterwards to show a price.
        /// </summary>
        public void SetPopupLabel(string title, string message, string from = "", bool isCancel = true)
        {
            _titleLabel.text = Localization.Get(title);
            _messageLabel.text = Localization.Get(message);

            if (null != _fromLabel)
            {
                _fromLabel.text = Localization.Get(from);
            }

            _cancelButton.gameObject.SetActive(isCancel);

            if (false == isCancel)
            {
                Vector3 pos = _doneButton.transform.localPosition;
                _doneButton.transform.localPosition = new Vector3(0, pos.y, pos.z);
            }
            else
            {
                Vector3 pos = _doneButton.transform.localPosition;
                _doneButton.transform.localPosition = new Vector3(_doneOriginPosX, pos.y, pos.z);
            }

            UI.GetUIChildList<UILabel>(_doneButton.gameObject)[0].gameObject.SetActive(true);
            if (null != _costValue)
            {
                _costValue.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Swaps the done button's text label for the cost display, formats the cost through
        /// UI.AddThousandComma and sets the first child sprite to the item type's icon. Does
        /// nothing when the popup has no cost display.
        /// </summary>
        public void SetCostValue(int cost, ItemType itemType = ItemType.Gold)
        {
            if (null != _costValue)
            {
                UI.GetUIChildList<UILabel>(_doneButton.gameObject)[0].gameObject.SetActive(false);
                _costValue.gameObject.SetActive(true);

                _costValue.text = UI.AddThousandComma(cost);
                UI.GetUIChildList<UISprite>(_costValue.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(itemType);
            }
        }

        /// <summary>
        /// Replaces the slot at slotNumber with a sprite slot, fills it and wires its click to the
        /// shared slot delegate.
        /// </summary>
        public void SetSlotFromSprite(string spriteName, int value, int slotNumber = 0, string atlasName = null)
        {
            MakeSpriteSlot(slotNumber);

            // The cast matches the SlotSprite component that MakeSpriteSlot just added.
            SlotSprite slotSprite = (SlotSprite)(_slots[slotNumber]);

            slotSprite.SetSpriteSlot(spriteName, value, atlasName);

            slotSprite.SetSlotCallFunc(_runPortraitFunc);
             
        }

        public void SetPortraitFromMyCreature(int creatureNo, int slotNumber)
        {
            // MakePortrait without isItem builds an IconPortrait, which the cast below expects.
            MakePortrait(slotNumber);
            IconPortrait iconPortrait = (IconPortrait)(_slots[slotNumber]);
            iconPortrait.SetPortraitFromCreatureID(creatureNo);
            iconPortrait.SetSlotCallFunc(_runPortraitFunc);
        }

        public void SetPortraitFromTable(int creatureTableIndex, int slotNumber = 0)
        {
            MakePortrait(slotNumber);
            IconPortrait iconPortrait = (IconPortrait)(_slots[slotNumber]);
            iconPortrait.SetPortraitFromTableIndex(creatureTableIndex);
            iconPortrait.SetSlotCallFunc(_runPortraitFunc);
        }

        public void SetPortraitFromMyItem(int itemNo, int slotNumber)
        {
            // isItem selects the item prefab, whose ItemPortrait component the cast below expects.
            MakePortrait(slotNumber, true);

            ItemPortrait itemPortrait = (ItemPortrait)(_slots[slotNumber]);
            itemPortrait.SetPortraitFromItemID(itemNo);
            itemPortrait.SetSlotCallFunc(_runPortraitFunc);
        }

        public void SetPortraitFromTableItem(int itemTableIndex, int slotNumber = 0)
        {
            MakePortrait(slotNumber, true);
            ItemPortrait itemPortrait = (ItemPortrait)(_slots[slotNumber]);
            itemPortrait.SetPortraitFromTableIndex(itemTableIndex);
            itemPortrait.SetSlotCallFunc(_runPortraitFunc);
        }

        /// <summary>
        /// Removes any existing slot first because SortedDictionary.Add throws on a duplicate key.
        /// slotIndex must be a key of _slotParents, or the lookup throws KeyNotFoundException.
        /// </summary>
        public void MakeSpriteSlot(int slotIndex)
        {
            RemoveSlot(slotIndex);

            GameObject portrait = ResourceLoader.CreatePrefab("UI/", "SlotSprite.prefab", _slotParents[slotIndex]);

            _slots.Add(slotIndex, portrait.GetComponent<SlotSprite>());

            RefreshPortrait(_slotParents.Count);

            _slotParents[slotIndex].gameObject.SetActive(true);

            if (null != GetPart<UIGrid>(Parts.Portrait))
            {
                GetPart<UIGrid>(Parts.Portrait).enabled = true;
            }
        }

        /// <summary>
        /// Same steps as MakeSpriteSlot, but isItem picks between the item and creature portrait
        /// prefabs and stores the matching component.
        /// </summary>
        public void MakePortrait(int slotIndex, bool isItem = false)
        {
            RemoveSlot(slotIndex);

            RefreshPortrait(_slotParents.Count);

            if (isItem)
            {
                GameObject portrait = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", _slotParents[slotIndex]);
                _slots.Add(slotIndex, portrait.GetComponent<ItemPortrait>());
            }
            else
            {

                GameObject portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", _slotParents[slotIndex]);
                _slots.Add(slotIndex, portrait.GetComponent<IconPortrait>());
            }

            _slotParents[slotIndex].gameObject.SetActive(true);

            if (null != GetPart<UIGrid>(Parts.Portrait))
            {
                GetPart<UIGrid>(Parts.Portrait).enabled = true;
            }
        }

        /// <summary>
        /// Returns the slot at slotIndex, or null when none has been made since the last close.
        /// </summary>
        public SlotBase GetSlot(int slotIndex)
        {
            if (_slots.ContainsKey(slotIndex))
            {
                return _slots[slotIndex];
            }

            return null;
        }

        /// <summary>
        /// Forgets the slot and destroys the objects under its parent; the parent keeps its active
        /// state.
        /// </summary>
        public void RemoveSlot(int slot)
        {
            if (_slots.ContainsKey(slot))
            {
                _slots.Remove(slot);
                UI.RemoveAllChildObject(_slotParents[slot].gameObject);
            }
        }

        public override void ClosePopup()
        {
            // UnityEngine.Object overloads ==, so this returns early when the component has
            // already been destroyed.
            if (null == this)
            {
                return;
            }

            // Resets each slot keyed 0 through Count-1 before the dictionary is cleared.
            for (int i = 0; i < _slots.Count; ++i)
            {
                if (_slots.ContainsKey(i))
                {
                    _slots[i].ResetSlot();
                }
            }

            // Puts the done button back where it was laid out, undoing the centring from
            // SetPopupLabel.
            Vector3 pos = _doneButton.transform.localPosition;
            _doneButton.transform.localPosition = new Vector3(_doneOriginPosX, pos.y, pos.z);

            _slots.Clear();
            base.ClosePopup();
        }

        public UIButton GetDoneButton()
        {
            return _doneButton;
        }

    }
}

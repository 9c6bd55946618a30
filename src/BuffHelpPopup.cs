/*
 * Shows a help popup that lists the buffs of one dungeon, with each buff's image, name, tooltip
 * and cost taken from the shop table. OnInitialize has to run first. It caches four sprite slots
 * from the buff list part, hides them, and wires the done button to close the popup. SetPopup then
 * hides every slot and fills and shows one slot for each buff id that the dungeon table returns.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
    public class BuffHelpPopup : PopupBase
    {
        private enum Parts
        {
            BuffList = 1,
            DoneButton,
        }

        private enum BuffChildParts
        {
            Name = 0,
            Contents,
            Cost,
        }
        
        private GameObject _buffGroup = null;
        private List<UISprite> _buffList = new List<UISprite>();
        private UIButton _doneButton = null;
        
        public override void OnInitialize()
        {
            _buffGroup = GetPart<GameObject>(Parts.BuffList);
            // The first four sprite children of the group become fixed slots, so the group needs
            // at least four sprite children or the index lookup fails.
            for(int i = 0; i < 4; ++i)
            {
                _buffList.Add(UI.GetUIChildList<UISprite>(_buffGroup)[i]);
                _buffList[i].gameObject.SetActive(false);
            }
            _doneButton = GetPart<UIButton>(Parts.DoneButton);
            EventDelegate.Add(_doneButton.onClick, ClosePopup);
        }

        public override void OpenPopup(bool isIndependent = false)
        {
            base.OpenPopup(isIndependent);
            // The inherited cancel button is hidden after base.OpenPopup has run, which leaves the
            // done button as the visible way to close.
            _cancelButton.gameObject.SetActive(false);
        }

        public void SetPopup(int dungeonNo)
        {
            // Slot i is filled from buff i, so a dungeon with more than four buffs would index
            // past _buffList; slots left over from an earlier call are hidden first.
            for(int i = 0; i < _buffList.Count; ++i)
            {
                _buffList[i].gameObject.SetActive(false);
            }
            List<int> dungeonBuffList = TableDungeon.GetDungeonBuffList(dungeonNo);
            for(int i = 0; i < dungeonBuffList.Count; ++i)
            {
                _buffList[i].spriteName = TableShop.GetProductImage(dungeonBuffList[i]);
                // Label children of each slot are read by BuffChildParts index: name at 0, tooltip
                // at 1 and cost at 2.
                UI.GetUIChildList<UILabel>(_buffList[i].gameObject)[(int)BuffChildParts.Name].text	    = TableShop.GetProductName(dungeonBuffList[i]);
				UI.GetUIChildList<UILabel>(_buffList[i].gameObject)[(int)BuffChildParts.Contents].text	= TableShop.GetProductToolTip(dungeonBuffList[i]);
				UI.GetUIChildList<UILabel>(_buffList[i].gameObject)[(int)BuffChildParts.Cost].text		= TableShop.GetBuyCostAmount(dungeonBuffList[i]).ToString();
                _buffList[i].gameObject.SetActive(true);
            }
        }
    }
}

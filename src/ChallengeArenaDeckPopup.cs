/*
 * Lets the player edit the challenge arena deck through an attached creature inventory and an
 * attached formation deck, then sends the result to the game server. OpenPopup attaches both views
 * and routes inventory clicks to SelectCreature and slot clicks to SelectFormation. Picks are held
 * in the _selected fields. A creature followed by a slot assigns the creature to that slot, and
 * two slots go to ChangeFormation with both positions. Every confirm ends in
 * ResetFormationSelection, which clears the picks, refreshes both views and enables the done
 * button when the leader slot is filled. OnSettingDeck posts the deck's creature ids, and a
 * successful reply stores them and closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Network;

namespace Creatures
{
    public class ChallengeArenaDeckPopup : PopupBase
    {
        private enum Parts
        {
            InventoryPosition = 0,
            CreatureDeckPosition,
            DoneButton,
        }

		private CreatureDeck _deck = null;
		private CreatureInventoryPopup _inventory = null;
		private UIButton _doneButton = null;
		
		/// <summary>
		/// Set by SetDeckSettingMode. It is true between a creature pick and the next reset.
		/// </summary>
		private bool _isDeckView = false;
		
		private PortraitBase _selectedFormationPortrait = null;
		private PortraitBase _selectedCreaturePortrait = null;
		/// <summary>
		/// Both ids are -1 until a creature is picked, and ResetFormationSelection does not clear
		/// them. They are read only while _selectedCreaturePortrait is set.
		/// </summary>
		private int _selectCreatureTableId = -1;
		private int _selectCreatureId = -1;
		
		/// <summary>
		/// Holds the ids from the last request until the reply arrives, so the response handler can
		/// store exactly what was sent.
		/// </summary>
		private List<int> _completeFormationList = new List<int>();
		
		#region BASE
	    public override void OnInitialize()
	    {
			_doneButton = GetPart<UIButton>((int)Parts.DoneButton);
			EventDelegate.Add(_doneButton.onClick, OnSettingDeck);
	    }
	    
	    public override void OpenPopup(bool isIndependent = true)
	    {
			base.OpenPopup(isIndependent);
			
			// The picks and the pending list are cleared on each open, because the popup can be
			// opened again.
			_selectedFormationPortrait = null;
			_selectedCreaturePortrait = null;
			_completeFormationList.Clear();
			
			// creature inven
			_inventory = (CreatureInventoryPopup)AddAttachUI(AttachUINo.CreatureInventoryPopup, GetPart<Transform>((int)Parts.InventoryPosition));
			_inventory.isCustomDeckCheck = true;
			GSingleton<StorageUser>.instance.creatureSort.Sort(new SortCreatures(GSingleton<StorageUser>.instance.lastSortType, GSingleton<StorageUser>.instance.lastSortOrder));
			_inventory.RefreshInventory(new FormationDeck[0]);
			_inventory.EnableAllPortrait();
			_inventory.SetPortraitFunc(SelectCreature);
			_inventory.ResetPosition();

			
			_deck = (CreatureDeck)AddAttachUI(AttachUINo.CreatureDeckPopup, GetPart<Transform>((int)Parts.CreatureDeckPosition));
			_deck.EnableArenaModeUI(true);			// dungeon은 끔
			_deck.SetCustomFormationDeck(GSingleton<StorageUser>.instance.arenaDeckInfoList);
			_deck.SetPortraitFunc(SelectFormation);
			// When the deck changes a formation, the inventory's arena deck marks are refreshed.
			_deck.SetChangeFormationFunc(_inventory.RefreshArenaDeck);
			_deck.EnableUnequipListButton(true, this, "Unequip");
			
			// The arena dungeon's elemental value is cast to int and reduced by one. For example,
			// an elemental value of 1 refreshes the deck with index 0.
			_deck.RefreshDeck((int)TableDungeon.GetElemental(GSingleton<StorageUser>.instance.arenaDungeonNo) - 1);
			SetDeckSettingMode(false);
		}
		
		private void Unequip(Formation formation)
		{
			GSingleton<StorageUser>.instance.customFormationDeck.SetFormationDeck(null, formation);
			SetDeckSettingMode(false);
		}
		
		public void SelectFormation()
		{	
			// A slot is already picked, so this click on PortraitBase.current names the second
			// position.
			if(null != _selectedFormationPortrait)				// 교체 시킬 포지션
			{
				Formation otherFormation = Formation.None;
				// 없는거만 교체
				if(_selectedFormationPortrait.portraitFormation == Formation.None)
				{
					// 이건 진형에 속한 애인지 찾아서 그걸 교체
					for(Formation i = Formation.Leader; i < Formation.Max; ++i)
					{
						CreatureData data =	GSingleton<StorageUser>.instance.customFormationDeck.GetCreatureData(i);
						if(null == data)
							continue;
						
						// The last matching position wins. If no position matches, otherFormation
						// stays None.
						if(data.creatureId == _selectedFormationPortrait.creatureId)
							otherFormation = i;
					}
				}
				else
				{
					otherFormation = _selectedFormationPortrait.portraitFormation;					
				}
				// The slot clicked now is passed first. Clicking the same slot twice makes both
				// positions equal, so the click only clears the selection.
				ConfirmFormation(PortraitBase.current.portraitFormation, otherFormation);
			}
			else
			{
				_selectedFormationPortrait = PortraitBase.current;
				if(null != _selectedCreaturePortrait)
				{
					// Stops a creature whose table id is already in the deck from going into a
					// second slot. Dropping it onto a slot that holds the same table id is
					// allowed.
					if(GSingleton<StorageUser>.instance.customFormationDeck.IsDuplicationCheck(_selectCreatureTableId) &&
						_selectedFormationPortrait.creatureTableIndex != _selectCreatureTableId)
					{
						_selectedFormationPortrait = null;
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CautionCantEquipSameCreature", false);
						ResetFormationSelection();
						return;
					}
					
					ConfirmFormation(_selectedFormationPortrait.portraitFormation, _selectCreatureId);
				}
				else						// formation 수정(해제)하려는 중
				{
					// An empty slot with no creature picked has nothing to move, so the pick is
					// dropped.
					if(null == _selectedFormationPortrait.creatureData)
					{
						_selectedFormationPortrait = null;
						return;
					}
					_selectedFormationPortrait.SelectSlot(true);
					Formation creatureFormation = GSingleton<StorageUser>.instance.customFormationDeck.GetCreatureFormationById(_selectedFormationPortrait.creatureData.creatureId);
					// Arrows are shown on empty slots, and the picked creature's current position
					// is passed along.
					_deck.EnableEmptySlotArrow(true, creatureFormation);
				}
			}
		}
		
		public void SelectCreature()
		{
			if(null == PortraitBase.current)
				return;
			
			// Equipped portraits, and states below Normal or at or above Count, cannot be picked.
			if(PortraitState.Equipped == PortraitBase.current.state || PortraitState.Normal > PortraitBase.current.state ||
				 PortraitState.Count <= PortraitBase.current.state)
				return;
			
			_selectedCreaturePortrait = PortraitBase.current;
			_selectCreatureTableId = _selectedCreaturePortrait.creatureTableIndex;
			_selectCreatureId = _selectedCreaturePortrait.creatureId;
			
			_inventory.ResetSelected();
			// The inventory selection is reset before this id is added, so it holds one picked
			// creature at a time.
			_inventory.selectedCreatureIds.Add(_selectCreatureId);
			_selectedCreaturePortrait.SelectSlot(true);		// 선택 표시
			
			Formation formation = GSingleton<StorageUser>.instance.customFormationDeck.GetCreatureFormationById(PortraitBase.current.creatureId);
			_deck.EnableEmptySlotArrow(true, formation);
			// In true mode, SetDeckSettingMode only records the mode and re-registers the reset
			// delegates. The deck refresh and the done-button check are left for the next reset.
			SetDeckSettingMode(true);
		}
		
		private void SetDeckSettingMode(bool isSettingMode)
		{
			_isDeckView = isSettingMode;
			// The deck's reset delegates are registered again on every mode change. They clear
			// this popup's picks and the inventory's selection.
			_deck.SetResetInvenDelegate(new EventDelegate.Callback[]{ResetFormationSelection, _inventory.ResetSelected});
            if (!_isDeckView)
            {
                _deck.RefreshDeck((int)TableDungeon.GetElemental(GSingleton<StorageUser>.instance.arenaDungeonNo) - 1);           // 덱 포지션 표시
				_inventory.ResetSelected();
				_inventory.RefreshArenaDeck();
				
				// 저장 버튼
				if(null == GSingleton<StorageUser>.instance.customFormationDeck.GetCreatureData(Formation.Leader))
				{
					_doneButton.isEnabled = false;
				}
				else
				{
					_doneButton.isEnabled = true;
				}
			}
		}
		
		private bool ConfirmFormation(Formation formation, Formation newFormation)
		{
			bool result = false;
			// When both positions are equal, no storage call is made and the result stays false,
			// but the selection is still reset.
			if(formation != newFormation)
			{
				result = GSingleton<StorageUser>.instance.customFormationDeck.ChangeFormation(formation, newFormation);
			}
			ResetFormationSelection();
			// 바뀌었는지 안바뀌었는지
			return result;
		}
		
		private bool ConfirmFormation(Formation formation, int newOwnerCreatureId)
		{
			bool result = false;
			// A negative id such as -1 unequips the slot. An id of 0 or higher goes to
			// ChangeFormation.
			if(0 > newOwnerCreatureId)
			{
				result = GSingleton<StorageUser>.instance.customFormationDeck.UnEquipFormation(formation);
			}
			else
			{
				result = GSingleton<StorageUser>.instance.customFormationDeck.ChangeFormation(formation, newOwnerCreatureId);
			}
			ResetFormationSelection();
			return result;
		}
		
		/// <summary>
		/// Removes the highlight from both picked portraits, refreshes the deck, re-sorts the
		/// stored creatures, clears both views' selections and then leaves setting mode.
		/// </summary>
		private void ResetFormationSelection()
		{
			if(null != _selectedFormationPortrait)
			{
				_selectedFormationPortrait.SelectSlot(false);
				_selectedFormationPortrait = null;
			}
			if(null != _selectedCreaturePortrait)
			{
				_selectedCreaturePortrait.SelectSlot(false);
				_selectedCreaturePortrait = null;
			}
			_deck.RefreshDeck((int)TableDungeon.GetElemental(GSingleton<StorageUser>.instance.arenaDungeonNo) - 1);           // 덱 포지션 표시
			GSingleton<StorageUser>.instance.creatureSort.Sort(new SortCreatures(GSingleton<StorageUser>.instance.lastSortType, GSingleton<StorageUser>.instance.lastSortOrder));
			_deck.ResetSelected();
			_inventory.ResetSelected();
			SetDeckSettingMode(false);
		}

		
		private void OnSettingDeck()
		{
            // protocol
            creatures.Request body = new creatures.Request();
			body.serial = 1;		// not use
			_completeFormationList.Clear();
			// Writes one entry per deck slot, in deck order, with 0 for an empty slot. For
			// example, slots holding 12, nothing and 34 are sent as [12, 0, 34].
			foreach(CreatureData i in GSingleton<StorageUser>.instance.customFormationDeck.creaturesInDeck)
			{
				if(null == i)
					_completeFormationList.Add(0);
				else
					_completeFormationList.Add(i.creatureId);
			}
			
			body.formation = _completeFormationList;
            SendGameServer(creatures.C2S_Command.CHANGE_CHALLENGE_ARENA_DECK, body, ReponseSettingDeck, false);
		}
		
		private void ReponseSettingDeck(creatures.Response msg)
		{
			// A nonzero code opens a caution popup with the code as its text. The stored deck is
			// left unchanged and this popup stays open.
			if(0 != msg.error_code)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", msg.error_code.ToString(), false);
				return;
			}
			// The stored arena deck is replaced with the ids that were sent, which is why
			// _completeFormationList is kept until this point.
			GSingleton<StorageUser>.instance.arenaDeckInfoList.Clear();
			GSingleton<StorageUser>.instance.arenaDeckInfoList.AddRange(_completeFormationList);
			// 창 없애고 덱 백 실핼
			ChallengeArenaView view = (ChallengeArenaView)ContentsViewBase.GetView(ViewNo.ChallengeArenaView);
			view.RefreshDeck();
			ClosePopup();
		}
		#endregion
    }
}

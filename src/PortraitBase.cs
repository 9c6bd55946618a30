/*
 * Creature counterpart of ItemPortraitBase: it keeps the shown CreatureData, its state, its
 * elemental type and a formation tag, and forwards reset, fill and state changes to the subclass
 * hooks. SetPortrait initializes the slot if that has not happened yet, resets it, then stores the
 * data before calling OnSetPortrait.
 */
using UnityEngine;

namespace Creatures {
public abstract class PortraitBase : SlotBase {
		protected Formation 		_formation			= Formation.None;
		public Formation			portraitFormation	{ get { return _formation; } set { _formation = value; } }

		public PortraitState		_state				= PortraitState.Unknown;
		protected CreatureData		_creatureData;


		/// <summary>
		/// creatureId and creatureTableIndex read -1 when no creature is set.
		/// </summary>
		public int					creatureId			{ get {
																if (_creatureData == null) {
																	return -1;
																} else {
																	return _creatureData.creatureId;
																}
															} }
		public int					creatureTableIndex	{ get {
																if (_creatureData == null) {
																	return -1;
																} else {
																	return _creatureData.tableIndex;
																}
															} }

		public CreatureData			creatureData		{ get { return _creatureData; } }
		public PortraitState		state				{ get { return _state; } }
		
		protected ElementalType		_elementalType;
		public ElementalType		elementalType		{ get { return _elementalType; } }

		/// <summary>
		/// This static is separate from ItemPortraitBase.current and is shared by all creature
		/// portraits.
		/// </summary>
		protected static PortraitBase	_current		= null;
		public static PortraitBase	current				{ get { return _current; } }

		public override void ResetSlot() {
			_state			= PortraitState.Unknown;
			_creatureData	= null;
			OnResetSlot();
		}

		protected abstract void OnResetSlot();

		public override void SelectCurrent() {
			base.SelectCurrent();

			_current = this;
		}

		public PortraitBase SetPortrait(CreatureData data) {
			if (!_isInitialize) {
				InitSlot();
			}

			ResetSlot();

			_creatureData = data;

			// ResetSlot does not clear _elementalType, so null data keeps the last creature's
			// element.
			if (data != null) {
				_elementalType = TableCreature.GetElemental(data.tableIndex);
			}

			return OnSetPortrait(data);
		}

		protected abstract PortraitBase OnSetPortrait(CreatureData data);

		public void ChangeState(PortraitState newState) {
			// The state is stored before the hook runs, so the hook can read state.
			_state			= newState;
			OnChangeState(newState);
		}

		protected abstract void OnChangeState(PortraitState newState);
    }
}

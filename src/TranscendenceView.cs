/*
 * Runs the transcendence screen: the player ticks feeder creatures in the inventory, the cost and
 * forecast labels refresh on every change, and the done button leads through checks and a
 * confirmation popup to a TRANSCEND_CREATURE server request. UpgradeViewBase handles selection,
 * the exp forecast and the stat preview. This class adds a gold cost, summed from a per-creature
 * transcendence cost in TableCreature. On the server reply it writes the new level, skill,
 * transcendence values and gold into local storage, removes the consumed feeders and redraws the
 * screen with an empty selection.
 */
using UnityEngine;

using State = LocalData.State;

namespace Creatures
{

	public class TranscendenceView : UpgradeViewBase
	{
		private enum ChildParts { ExpectExp = 11, NeedGold, CreatureCount, DoneButton, }

		UILabel	_needGold;
		UILabel	_expectExp;
		UILabel	_creatureCount;
		
		UIButton _confirmUpgrade;

		/// <summary>
		/// Stays -1 until UpdateUpgradeInfo first runs; the gold checks read this cached value
		/// rather than recomputing it.
		/// </summary>
		int	_needCost = -1;
		/// <summary>
		/// Exp total from the last base UpdateUpgradeInfo call, including extra exp from identical
		/// feeders; the reply handler hands it to the direction popup.
		/// </summary>
		int _gainExp;

		public TranscendenceView()
		{

		}

		public override void OnInitialize()
		{
			base.OnInitialize();

			_needGold			= GetPart<UILabel>(ChildParts.NeedGold);
			_expectExp			= GetPart<UILabel>(ChildParts.ExpectExp);
			_creatureCount		= GetPart<UILabel>(ChildParts.CreatureCount);

			_confirmUpgrade		= GetPart<UIButton>(ChildParts.DoneButton);
			EventDelegate.Add(_confirmUpgrade.onClick, OpenTranscendencePopup);

			_maxFeedingCount	= TableInitData.GetUpgradeCreatureMaxCount(1);
		}

		public override void OpenView()
		{
			base.OpenView();

			_isRequestView = false;
			// Inventory portrait taps go to the base SelectFeeder, which toggles the creature in
			// selectedIds and then calls the overridden UpdateUpgradeInfo below.
			_inventory.SetPortraitFunc(SelectFeeder);
		}

		public override void CloseView()
		{
			base.CloseView();
		}

		/// <summary>
		/// Sums the transcendence gold cost of every listed creature id; an empty list costs 0, and
		/// two feeders whose table costs are 300 and 500 give 800.
		/// </summary>
		int TotalLevelUp(System.Collections.Generic.List<int> list)
		{
			int ret = 0;

			for( int idx = 0; idx < list.Count; ++idx )
			{
				CreatureData creature = StorageUser.instance.GetCreatureDataAsNo( list[ idx ] );

				ret	+= TableCreature.GetTrancendCostGold( creature.tableIndex );
			}

			return ret;
		}

		protected override int UpdateUpgradeInfo()
		{
			_gainExp		= base.UpdateUpgradeInfo();

			_needCost		= TotalLevelUp(_inventory.selectedIds);
			_needGold.text	= UI.AddThousandComma(_needCost);

			// Red marks a cost above current gold; OpenTranscendencePopup refuses the request in
			// that same case.
			if( _needCost	> StorageUser.instance.gold )
			{
				_needGold.color	= Color.red;
			}
			else
			{
				_needGold.color	= Color.white;
			}
			_creatureCount.text	= string.Format("{0}/{1}", _inventory.selectedIds.Count, _maxFeedingCount);

			_expectExp.text = _gainExp.ToString();

			return _gainExp;
		}

		// perform upgrade
		public void OpenTranscendencePopup()
		{
			// Checks run in order: an empty selection is reported first, then missing gold, and
			// only then is the confirmation popup built.
			if( 0 >= _inventory.selectedIds.Count )
			{
				//   Level.Info     MessageId     Title_Caution   // 주의
				//   Level.Info     MessageId     Cont_NotSelectMaterial   // 강화에 사용하는 몬스터가 선택되지 않았습니다.
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotSelectMaterial", false); // 강화에 사용하는 몬스터가 선택되지 않았습니다
				return;
			}

			if( _needCost > StorageUser.instance.gold )
			{
				//   Level.Info     MessageId     Title_Caution   // 주의
				//   Level.Info     MessageId     Cont_NotEnoughGold   // 골드가 부족합니다.
				//   Level.Info     MessageId     BTN_Move   // 이동
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true); // 골드가 부족합니다
				// Confirming the not-enough-gold popup opens the gold shop instead of
				// transcending.
				GlobalSystemPopup.SetConfirmationFunc( EnterChargeShop );
				return;
			}

			PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitLargePopup);
			popup.OpenPopup(true);
			popup.SetConfirmationFunc(DecideTranscendence);
			popup.SetPopupLabel("Title_LevelupFeedSelect", "Cont_TranscendenceUpWarning1", string.Empty, true);
			popup.SetCostValue(_needCost, ItemType.Gold);

			int listIdx = 0;
			// listIdx always equals i, so each feeder fills the popup slot at its own position in
			// the selection.
			for(int i = 0; i < _inventory.selectedIds.Count; i++)
			{
				popup.SetPortraitFromMyCreature(_inventory.selectedIds[i], listIdx);
				++listIdx;
			}
		}

		public void DecideTranscendence()
		{
			// One locked feeder aborts the whole request; nothing is sent and the selection stays
			// as it is.
			for(int i = 0; i < _inventory.selectedIds.Count; ++i)
			{
				CreatureData creature = StorageUser.instance.GetCreatureDataAsNo(_inventory.selectedIds[i]);
				if(creature.isLock)
				{
					//   Level.Info     MessageId     LockCreature_Plural   // 잠금으로 설정한 몬스터가 선택되었습니다.
					InstancePopup.OpenAndSetPopup("LockCreature_Plural", true);
					return;
				}
			}

			creatures.Request request = new creatures.Request();
			request.creature_id = _creatureData.creatureId;
			request.creature_list = new System.Collections.Generic.List<int>();
			for (int i = 0; i < _inventory.selectedIds.Count; i++)
				request.creature_list.Add(_inventory.selectedIds[i]);

			// The request carries the target's id and a copy of the selected feeder ids; the reply
			// goes to ResponseTranscendenceCreature.
			SendGameServer(creatures.C2S_Command.TRANSCEND_CREATURE, request, ResponseTranscendenceCreature, false);
		}

		void	ResponseTranscendenceCreature( creatures.Response msg )
		{
			CreatureData data = StorageUser.instance.GetCreatureDataAsNo(msg.upgrade_creature.creature_id);
			TranscendenceDirectionPopup popup = (TranscendenceDirectionPopup)PopupBase.GetPopup(PopupUINo.TranscendenceDirectionPopup);
			// The popup gets the target and the stored forecast before the creature fields are
			// overwritten below.
			popup.OpenDirection( _creatureData, msg.upgrade_type, _gainExp );
			
			data.level					= msg.upgrade_creature.level;
			data.skillLevel				= msg.upgrade_creature.skill_level;
			data.curLevelExp			= msg.upgrade_creature.exp;
			data.transLevel				= msg.upgrade_creature.transcendence_level;
			data.curTransLevelExp		= msg.upgrade_creature.transcendence_exp;

			StorageUser.instance.gold	= msg.server_gold;

			for(int i = 0; i < _inventory.selectedIds.Count; i++)
			{
				// Each feeder's data is looked up before its id leaves invenCreatures, and
				// selectedIds is cleared only after this loop, which walks it.
				StorageUser.instance.creatureSort.Remove( StorageUser.instance.GetCreatureDataAsNo(_inventory.selectedIds[i]));
				StorageUser.instance.invenCreatures.Remove(_inventory.selectedIds[i]);
			}
			_inventory.ResetPosition();
			_inventory.RefreshAllDeckWithCheckState();
			_inventory.selectedIds.Clear();

			_inventory.EquipSort();

			SetLevelUpInfo(data);
			// With the selection now empty, this refresh shows zero cost and a forecast with no
			// feeders.
			UpdateUpgradeInfo();

			ContentsViewBase._topUserInfo.RefreshData(ItemType.Gold);
			ContentsViewBase._tabView.MenuIconRefresh();
		}

		public UIButton	GetLevelUpButton()
		{
			return _confirmUpgrade;
		}

		private void	EnterChargeShop()
		{
			ShopPopup shopPopup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
			shopPopup.OpenPopup(ShopCategory.GoldShop, true);
		}

	}

}

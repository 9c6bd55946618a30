/*
 * Shows the record tab (index 3) of the PVP frame. Each time the view opens it requests the user's
 * duel records and turns each returned record into a BattleRecordData row. The other three tabs
 * are wired to the PVP, my league and top league views.
 */
using System.Collections.Generic;

namespace Creatures
{
    public class BattleRecordListViewer : ListViewerBase
    {
		#region Unity Events
		
		public override void OnInitialize()
		{
			base.OnInitialize();
			SetSimpleInfoGap(93, 1);
		}
		
		#endregion
		#region View Functions

        /// <summary>
        /// View를 화면에 보여줍니다.
        /// </summary>
		public override void OpenView()
		{	
			base.OpenView();
			
			RequestDuelRecord();
			_contentsFrame.OpenTabFrame(3, "Tab_PVP", "Tab_MyLeague", "Tab_TOP", "Tab_Record");
			// The null slot is this view's own record tab.
			_contentsFrame.SetTabdelegate(GetView(ViewNo.PVP).OpenView, GetView(ViewNo.LeagueMyListViewer).OpenView, GetView(ViewNo.LeagueTopListViewer).OpenView, null);
		}
		#endregion
		#region Functions

		/// <summary>
		/// 배틀 리플레이 결과 목록을 요청합니다.
		/// </summary>
		private void RequestDuelRecord()
		{
			creatures.Request request = new creatures.Request();
			request.serial = 1;
			SendGameServer(creatures.C2S_Command.GET_DUEL_RECORD, request, ResponseGetDuelRecord, false);
		}

		/// <summary>
		/// 응답 받은 배틀 리플레이 결과 목록을 초기화 합니다.
		/// </summary>
		private void ResponseGetDuelRecord(creatures.Response msg)
		{
			if (null == msg)
				return;

			List<BattleRecordData> listShowData = new List<BattleRecordData>();
			
			// Records keep the server's order, one row per record; an empty list leaves the view
			// with no rows.
			foreach (var rank in msg.duel_records)
			{	
				BattleRecordData data = new BattleRecordData(rank);
				listShowData.Add(data);
			}
			
			SetDataListWithRefresh(ResponsePacketType.BattleRecordSimpleInfo, listShowData);
		}

		private void ResponseShareReplay(creatures.Response msg)
		{
		}
		#endregion
	}
}

/*
 * Shows purchase-event banners. Each OpenView requests banner data from the game server.
 * ResponseOpenView turns every non-empty banner field into a list entry tagged with its event
 * type, then binds each entry's click to OpenPurchaseEventPopup. The last banner and type opened
 * are remembered so that OpenLastPurchaseEventPopup can reopen them, and CloseView clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;
using static creatures.Item;

namespace Creatures
{
	public class PurchaseEventListViewer : ListViewerBase
	{
		/// <summary>
		/// A null banner or a None type means there is nothing to reopen.
		/// </summary>
		public UITexture _lastBanner = null;
		public PurchaseEventType _lastType = PurchaseEventType.None;

		public PurchaseEventListViewer() : base()
		{
		}
		public override void OnInitialize()
		{
			base.OnInitialize();
			

		}

		public override void OpenView()
		{
			base.OpenView();
			creatures.Request req = new creatures.Request();
			req.serial = 1;
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_PURCHASE_EVENT_BANNER, req, ResponseOpenView, true, NorreNor.EncryptionMode.kNone);

		}

		public override void CloseView ()
		{
			//이전 배너 교환시 기존 텍스쳐 풀어줌
			_lastBanner = null;
			_lastType = PurchaseEventType.None;
			base.CloseView();
		}


		/// <summary>
		/// Fields are checked in a fixed order: purchase gem, use gem, rank, attendance, event
		/// gacha. Null or empty ones are skipped, so the list has up to five entries. For example,
		/// only use_event_banner and attendance_event give two entries, UseGemEvent then
		/// AttendanceEvent.
		/// </summary>
		void ResponseOpenView(creatures.Response msg)
		{

			List<PurchaseEventSimpleData> list = new List<PurchaseEventSimpleData> ();

			if(false == string.IsNullOrEmpty(msg.purchase_event_banner.purchase_event_banner) )
			{
				PurchaseEventSimpleData data0 = new PurchaseEventSimpleData(msg.purchase_event_banner.purchase_event_banner, PurchaseEventType.PurchaseGemEvent);	
				list.Add(data0);
			}
			
			if(false == string.IsNullOrEmpty(msg.purchase_event_banner.use_event_banner) )
			{
				PurchaseEventSimpleData data1 = new PurchaseEventSimpleData(msg.purchase_event_banner.use_event_banner, PurchaseEventType.UseGemEvent);	
				list.Add(data1);
			}
			
			if(false == string.IsNullOrEmpty(msg.purchase_event_banner.user_rank_achieve) )
			{
				PurchaseEventSimpleData data2 = new PurchaseEventSimpleData(msg.purchase_event_banner.user_rank_achieve, PurchaseEventType.RankEvent);	
				list.Add(data2);
			}
			
			if(false == string.IsNullOrEmpty(msg.purchase_event_banner.attendance_event) )
			{
				PurchaseEventSimpleData data3 = new PurchaseEventSimpleData(msg.purchase_event_banner.attendance_event, PurchaseEventType.AttendanceEvent);	
				list.Add(data3);
			}

			if(false == string.IsNullOrEmpty(msg.purchase_event_banner.event_gacha_achieve) )
			{
				PurchaseEventSimpleData data3 = new PurchaseEventSimpleData(msg.purchase_event_banner.event_gacha_achieve, PurchaseEventType.EventGacha);	
				list.Add(data3);
			}
			
			SetSimpleInfoGap( 122, 1 );
			SetDataListWithRefresh<PurchaseEventSimpleData>(ResponsePacketType.PurchaseEventSimpleInfo, list);
			
			PurchaseEventSimpleInfo simpleInfo = null;
			for(int i = 0; i < _simpleInfoList.Count; i++)
			{
				// Casts every entry to PurchaseEventSimpleInfo, which relies on the
				// PurchaseEventSimpleInfo packet type used above.
				simpleInfo = (PurchaseEventSimpleInfo)_simpleInfoList[i];
				// The delegate finds its target by the name "OpenPurchaseEventPopup". Renaming
				// that method or reordering its parameters breaks the binding: slot 0 must be the
				// banner and slot 1 the type.
				EventDelegate eventFunc = new EventDelegate(this,"OpenPurchaseEventPopup");
				eventFunc.parameters[0].value = simpleInfo.uiTexureBanner;
				eventFunc.parameters[1].value = simpleInfo.eventType;
				_simpleInfoList[i].SetSimpleInfoFuncUnit( eventFunc
				                                         );
			}
		}
		
		public void OpenPurchaseEventPopup(UITexture banner, PurchaseEventType type )
		{
			PurchaseEventPopup purchaseEventPopup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
			purchaseEventPopup.OpenPurchaseEventPopup( banner,type );

			_lastBanner = banner;
			_lastType = type;
		}

		/// <summary>
		/// Reopens only when both a banner and a type have been recorded since the last CloseView.
		/// </summary>
		public void OpenLastPurchaseEventPopup()
		{
			if(null != _lastBanner && PurchaseEventType.None != _lastType)
			{
				PurchaseEventPopup popup = (PurchaseEventPopup)PopupBase.GetPopup(PopupUINo.PurchaseEventPopup);
				popup.OpenPurchaseEventPopup( _lastBanner, _lastType );
			}
		}
	}
}

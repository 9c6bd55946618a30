/*
 * Runs the start-up login sequence. It connects to the login server, takes the user ID, server
 * addresses, notices and option switches from the reply, and disconnects. It then either connects
 * to the game server or offers the tutorial. The game server reply fills the package popup lists
 * and reschedules or cancels local pushes. After that it offers to continue a saved dungeon or
 * goes to the contents scene through _callbackGoToCotentsScene. Each handler is passed as the
 * network callback of the step before it, which fixes this order.
 */
namespace Creatures
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	using creatures;

	/// <summary>
	/// 게임 최초 접근 로그인 형태로 진행하는 형태의 매니저.
	/// </summary>
	public class LoginManager
	{
		/// <summary>
		/// When this is null, GoToContentsScene does nothing and the flow stops there.
		/// </summary>
		public static VoidCallback _callbackGoToCotentsScene;

		private static bool _isLogined;
		public static bool isAccountLogined
		{
			get
			{
				return _isLogined;
			}

			set
			{
				_isLogined = value;
			}
		}


		public static creatures.Request.SnsType _selectedSNSType = creatures.Request.SnsType.GUEST;

		/// <summary>
		/// 로그인서버 접속시.
		/// </summary>
		public static void ConnectLoginServer()
		{
			Util.LOG.DebugUI("LoginManager.cs > ConnectLoginServer()");
			NetSingleton<LoginNetHandlder_Clone>.instance.ConnectServer(LoginManager.ResponseLoginServerLogin);
		}

		/// <summary>
		/// 로그인서버 > 게임 서버 접속 시퀀스.
		/// </summary>
		public static void ConnectGameServer()
		{
			Util.LOG.DebugUI("LoginManager.cs > ConnectGameServer()");
			NetSingleton<GameNetHandler_Clone>.instance.ConnectServer (LoginManager.ResponseGameServerLogin);
		}

		/// <summary>
		/// 유저 저장된 던전 이 있는경우
		/// </summary>
		public static void OpenContinuePopup ()
		{
			// Without a stored SNS ID no popup is shown, and the flow does not move on to the
			// contents scene from here.
			if (string.IsNullOrEmpty(GSingleton<AccountInfo>.instance.mySnsID) == true)
			{
				return;
			}

			GlobalSystemPopup.OpenPopup ();
			GlobalSystemPopup.SetPopup ("Title_ContinueDungeon", "Cont_ContinueDungeon", true);
			GlobalSystemPopup.SetConfirmationFunc (GoToContentsScene);
			// Cancel removes both dungeon save files and still moves on to the contents scene.
			GlobalSystemPopup.SetCancelFunc (DeleteSaveFile);
		}

		public static void DeleteSaveFile()
		{
			// 저장된 파일 삭제
			GameSaveDataForProcess.DeleteSaveFile ();
			GameSaveDataForCreature.DeleteSaveFile ();
			GSingleton<StorageDungeon>.instance.IsHaveSaveData ();

			GoToContentsScene ();
		}

		/// <summary>
		/// 로그인이 끝나고 컨텐츠 씬으로 이동.
		/// </summary>
		public static void GoToContentsScene ()
		{
			if (_callbackGoToCotentsScene != null)
			{
				_callbackGoToCotentsScene ();
			}
		}

		/// <summary>
		/// 튜토리얼 진행여부 물어보는 팝업
		/// </summary>
		public static void OpenRunTutorialPopup()
		{
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopupId(101);
			GlobalSystemPopup.SetPopup("Title_StartTutorial", "Cont_StartTutorial", false);
			GlobalSystemPopup.SetCloseAfterFunc(LoginManager.RunTutorial);
		}

		/// <summary>
		/// 로그인 서버 로그인 응답 처리.
		/// </summary>
		/// <param name="msg">Message.</param>
		private static void ResponseLoginServerLogin(creatures.Response msg)
		{
			Util.LOG.DebugUI("LoginManager.cs > ResponseLoginServerLogin() : USER ID = " + msg.server_info.user_id);
			Util.LOG.DebugUI("LoginManager.cs > ResponseLoginServerLogin() : LOGIN SERVER IP = " + msg.server_info.server_ip);

			GSingleton<StorageUser>.instance.userId = msg.server_info.user_id;
			// Stored before ConnectGameServer below, which connects through the same game handler.
			NetSingleton<GameNetHandler_Clone>.instance.SetServerInfo(msg.server_info);

			NetSingleton<ChatNetHandler_Clone>.instance.SetChatServerInfo (msg.chatting_server_info);

			NetSingleton<LoginNetHandlder_Clone>.instance.DisconnectServer ();

			GSingleton<UserSaveGameData>.instance.Load ();

			WebViewPopupList.LoadOneDayUrlList ();
			// Both lists are cleared and refilled together, so index i in each refers to the same
			// notice.
			CreaturesConfig._noticeUrlList.Clear();
			CreaturesConfig._noticeActiveList.Clear ();

			for (int i = 0 ; i < msg.server_notice.Count ; i++)
			{
				CreaturesConfig._noticeUrlList.Add (msg.server_notice [i].url);
				CreaturesConfig._noticeActiveList.Add (msg.server_notice[i].active);
			}

			// Each flag becomes true only for value 1; 0 or any other value leaves the item shown.
			if (msg.option_view != null)
			{
				// 로그인 , 서버 전환 비표시 (0:노출,1:숨김)
				GSingleton<StorageGameOption>.instance.isOnOffOptionAccount = (msg.option_view.option_view == 1)? true:false;

				// 안내버튼 비표시 (0:노출, 1:숨김)
				GSingleton<StorageGameOption>.instance.isOnOffOptionInfo = (msg.option_view.info_view == 1)? true:false;

				// 약관 팝업 비표시 (0:노출, 1:숨김)
				GSingleton<StorageGameOption>.instance.isOnOffTermsPopup = (msg.option_view.provision_view == 1)? true:false;

				// 이벤트 팝업 비표시 (0:노출, 1:숨김)
				GSingleton<StorageGameOption>.instance.isOnOffEventPopup = (msg.option_view.popup_view == 1)? true:false;

				// sms 과금 비표시 (0:노출, 1:숨김)
				GSingleton<StorageGameOption>.instance.isOnOffSMSPurchase = (msg.option_view.sms_purchase_view == 1)? true:false;

				// SNS 친구 초대 비표시 (0:노출, 1:숨김)
				GSingleton<StorageGameOption>.instance.isOnOffSNSInvite = (msg.option_view.sns_friend_view == 1)? true:false;
			}

			// A user with no game data on the server is offered the tutorial instead of connecting
			// to the game server.
			if (msg.server_info.has_user_info)
			{
				LoginManager.ConnectGameServer();
			}
			else
			{
				LoginManager.OpenRunTutorialPopup();
			}
		}

		/// <summary>
		/// 게임 서버 로그인샹 응답 처리
		/// </summary>
		/// <param name="msg">Message.</param>
		private static void ResponseGameServerLogin(creatures.Response msg)
		{
			// 전화기에서 직접 다른 서버로 접근시, 팝업 리스트 초기화.
			GSingleton<ServiceModule>.instance.packagePopupMainOpenList.Clear ();
			GSingleton<ServiceModule>.instance.packagePopupShopOpenList.Clear ();
			GSingleton<ServiceModule>.instance.packagePopupFailOpenList.Clear ();

			// Only entries with a positive last_purchased_time are tested against second_period. A
			// continue drops the entry. Entries never bought, or with any other period value, are
			// always added.
			for (int i = 0; i < msg.popup_list.Count; ++i)
			{
				if (0 < msg.popup_list [i].last_purchased_time)
				{
					DateTime baseTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
					// last_purchased_time counts seconds since the Unix epoch in UTC and is
					// converted to local time for the checks below.
					DateTime purchaseTimeServ = baseTime.AddSeconds( msg.popup_list [i].last_purchased_time).ToLocalTime();
					DateTime curTime = DateTime.Now;

					switch(msg.popup_list[i].second_period)
					{
					case 2:
						{
							//오늘 구매 확인
							if(curTime.Month == purchaseTimeServ.Month && 
								curTime.Day == purchaseTimeServ.Day)
							{
								// Compares month and day only: a purchase made today hides the
								// popup for the rest of the day.
								continue;
							}
						}
						break;

					case 3:
						{
							//구매 날짜 기준 7일 이내 확인
							int monthCalc = DateTime.DaysInMonth(curTime.Year, curTime.Month);
							// Example with the current month having 30 days: a purchase on day 28
							// gives 35, which is more than 30. If today is in the purchase month,
							// the entry is dropped. Otherwise 35 − 30 = 5, so it stays hidden up
							// to day 4 and shows from day 5. A purchase on day 10 gives 17, which
							// hides it until day 17.
							int purchaseCalc = purchaseTimeServ.Day + 7;

							if(purchaseCalc > monthCalc)
							{
								if(curTime.Month == purchaseTimeServ.Month)
								{
									continue;
								}

								purchaseCalc = purchaseCalc - monthCalc;

								if(curTime.Day < purchaseCalc)
								{
									continue;
								}
							}
							else if(curTime.Day < purchaseCalc)
							{
								continue;
							}
						}
						break;

					case 4:
						{
							//이번 달에 구매했는지 확인
							if(curTime.Year == purchaseTimeServ.Year && 
								curTime.Month <= purchaseTimeServ.Month)
							{
								continue;
							}
						}
						break;

					case 5:
						{
							// 최초 1회만 노출
							continue;
						}
					}
				}

				ServiceModule.PackagePopup packagePopup = new ServiceModule.PackagePopup();
				packagePopup.popupId = msg.popup_list [i].event_id;
				packagePopup.url = msg.popup_list [i].url;
				packagePopup.popupType = msg.popup_list [i].popup_type;
				packagePopup.firstPeriod = msg.popup_list [i].first_period;
				packagePopup.secondPeriod = msg.popup_list [i].second_period;
				packagePopup.lastPurchasedTime = msg.popup_list [i].last_purchased_time;

				//패키지 리스트
				packagePopup.packageList = new System.Collections.Generic.List<ServiceModule.PackagePopupReward>();

				for (int j = 0; j < msg.popup_list [i].popup_item_list.Count; ++j)
				{
					ServiceModule.PackagePopupReward packageReward = new ServiceModule.PackagePopupReward();
					packageReward.seq = msg.popup_list [i].popup_item_list [j].seq;
					packageReward.shopIndex = msg.popup_list [i].popup_item_list [j].shop_index;
					packageReward.rewardList = new System.Collections.Generic.List<creatures.Response.EventReward> ();
					packageReward.rewardList.AddRange (msg.popup_list [i].popup_item_list [j].reward_list);

					packagePopup.packageList.Add(packageReward);
				}
			
				// Types 1, 2 and 3 go to the main, shop and fail lists. Any other type is built
				// but not kept.
				if (packagePopup.popupType == 1)
				{
					GSingleton<ServiceModule>.instance.packagePopupMainOpenList.Add (packagePopup);
				}
				else if (packagePopup.popupType == 2)
				{
					GSingleton<ServiceModule>.instance.packagePopupShopOpenList.Add (packagePopup);
				}
				else if (packagePopup.popupType == 3)
				{
					GSingleton<ServiceModule>.instance.packagePopupFailOpenList.Add (packagePopup);
				}
			}

			GSingleton<StorageUser>.instance.closePopupMoreGameURL = msg.end_popup_more_game_url;
			GSingleton<StorageUser>.instance.closePopupWebURL = msg.end_popup_web_view_url;

			// 로컬 푸시 다시 잡기.
			if (GSingleton<StorageGameOption>.instance.isPushOn == true)
			{
				ServiceModule.AddLocalPushRetention24h();
				ServiceModule.AddLocalPushRetention7day();
			}
			else
			{
				int localPushId = GSingleton<UserSaveGameData>.instance.localPushId24h;

				// -1 marks a notification that was never reserved, so there is nothing to cancel.
				if (localPushId != -1)
				{
					ServiceModule.CancelReservedNotification(localPushId);
				}

				localPushId = GSingleton<UserSaveGameData>.instance.localPushId7Day;

				if (localPushId != -1)
				{
					ServiceModule.CancelReservedNotification(localPushId);
				}
			}

			if (GSingleton<StorageDungeon>.instance.IsHaveSaveData())
			{
				OpenContinuePopup();
			}
			else
			{
				LoginManager.GoToContentsScene ();
			}
		}

		/// <summary>
		/// 튜토리얼 진행
		/// </summary>
		public static void RunTutorial()
		{
			Debug.Log(" Log> Run Tutorial");

			// Sets the next scene, then places the player in the tutorial start region, its first
			// dungeon and a freshly rolled area list before the scene changes.
			SceneChanger.nextScene = SceneList.Prologue;

			StorageDungeon stroageDungeon = GSingleton<StorageDungeon>.instance;
			stroageDungeon.currentRegionNo = TableInitData.GetTutorialDefaultRegionNo(1);
			stroageDungeon.currentDungeonNo = TableRegion.GetStartDungeonNo(GSingleton<StorageDungeon>.instance.currentRegionNo);

			stroageDungeon.currentAreaList.Clear();
			stroageDungeon.currentAreaList = TableDungeon.ComposeRandomArea(stroageDungeon.currentDungeonNo);

			// The chat file and the option file are removed so the prologue starts without them.
			ChatData.RemoveFile();
			GSingleton<StorageGameOption>.instance.DeleteFile();

			SceneChanger.ChangeSceneDirect(SceneList.Prologue);
		}
	}
}

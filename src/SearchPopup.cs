/*
 * Shows the PvP matchmaking wait popup and drives a match from request to deck selection. The
 * opening methods send a normal, tutorial or friendly match request to the game server, and while
 * enabled the popup listens for notifications from both the game and arena handlers.
 * OnNotifyDelegate reacts to them: one passes arena server info and starts WaitConnectingArena,
 * which retries the arena connection until the opponent-info notification arrives or about 20 s
 * pass. The opponent-info notification opens the deck selection view.
 */
using System.Collections;
using System.Collections.Generic;
using Creatures;
using creatures;
using UnityEngine;

namespace Creatures
{
	public class SearchPopup : PopupBase
	{
		public enum Construction
        {
			LoadingImage = 1,
			PopupText = 2,
			PopupTitleLabel = 4,
		}

        private UISprite _loadingImage;
        private UILabel _popupText;
        private UILabel _popupTitle;

		private bool _isPlay;
		
		private bool _isReceiveNotifyOpponentInfo;

		/// <summary>
		/// Static, so the value is shared by all instances and stays set after the popup closes
		/// until cleared.
		/// </summary>
		private static bool _isFriendMatch = false;

		public static bool isFriendMatch
		{
			get { return _isFriendMatch; }
			set { _isFriendMatch = value; }
		}

        private float rotateValue;
        /// <summary>
        /// Rotation speed of the loading image in degrees per second.
        /// </summary>
        private float speed = 100f;

        public void OnEnable()
        {
			// Notifications reach OnNotifyDelegate from both handlers while the popup is enabled;
			// OnDisable resets both.
			NetSingleton<GameNetHandler_Clone>.instance.SetNotifyDelegate(OnNotifyDelegate);
			NetSingleton<ArenaNetHandler_Clone>.instance.SetNotifyDelegate(OnNotifyDelegate);
		}

		public void OnDisable()
		{
			NetSingleton<GameNetHandler_Clone>.instance.ResetNotifyDelegate();
			NetSingleton<ArenaNetHandler_Clone>.instance.ResetNotifyDelegate();
		}

        public override void OnInitialize()
		{
			var uiChildList = new Dictionary<int, GameObject>();
			UI.GetUIChildList(uiChildList, gameObject);
			_loadingImage = uiChildList[(int)(Construction.LoadingImage)].GetComponent<UISprite>();
			_popupText = uiChildList[(int)(Construction.PopupText)].GetComponent<UILabel>();
			_popupTitle = uiChildList[(int)(Construction.PopupTitleLabel)].GetComponent<UILabel>();

            _cancelButton.onClick.Clear();
            EventDelegate.Add(_cancelButton.onClick, MatchingCancel);
        }

		public void SetSearchPopup(string value)
		{
			_popupText.text = Localization.Get(value);
			_isPlay = true;
		}

		public void SetSearchPopup(string title, string value)
		{
			_popupTitle.text = Localization.Get(title);
			_popupText.text = Localization.Get(value);
			_isPlay = true;
		}

		public override void OpenPopup(bool isIndependent)
		{
			base.OpenPopup(isIndependent);
		}

		public void MatchingCancel()
		{
			// Cancelling is ignored while the arena connection is in progress.
			if (NetSingleton<ArenaNetHandler_Clone>.instance.isConnecting)
				return;

			creatures.Request msg = new creatures.Request();
			msg.serial = 1;

			SendGameServer( C2S_Command.CANCEL_MATCHING, msg, ResponseCancelMatching );
		}

		public void OpenPopupWithRequestMatch()
		{
			OpenPopup(false);
			creatures.Request msg = new creatures.Request();
			msg.serial = 1;
			// Before the first PvP tutorial is complete, the request is flagged as a tutorial
			// match and cancel is disabled.
			if (false == GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvPEnd))
            {
                msg.tutorial_match = true;
				_cancelButton.isEnabled = false;
			}

			SendGameServer(C2S_Command.REQUEST_MATCH, msg, ResponseRequestMatch);
		}

		public void OpenPopupWithFriendMatch(int userid)
		{ 
			OpenPopup(false);
			_isFriendMatch = true;

			Request msg = new Request();
			msg.user_id = userid;
			msg.friendly_match = true;
			msg.tutorial_match = false;

			SendGameServer(C2S_Command.REQUEST_MATCH, msg, ResponseRequestMatch);
		}

		public void OpenPopupWithFriendMatchCheck()
		{
			OpenPopup(false);
			_isFriendMatch = true;
		}

		void Update()
        {
			if (_isPlay)
            {
                // At 100 degrees per second, the image sits at -50 degrees after 0.5 s.
                rotateValue -= Time.deltaTime * speed;
                _loadingImage.transform.localRotation =
							  UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0, 0, rotateValue));
            }
        }

		IEnumerator WaitConnectingArena()
		{
			var waitTime = 0.0f;
			var totalWaitTime = 0.0f;

			// Polls every 0.1 s: about every 4 s without opponent info it calls ConnectServer
			// again, and after about 20 s in total it gives up, closes and shows an error whose
			// confirm action logs out on PG and calls ReStartGame otherwise.
			while (true)
			{
				if (_isReceiveNotifyOpponentInfo == true)
					break;

				yield return new WaitForSeconds(0.1f);

				waitTime += 0.1f;
				totalWaitTime += 0.1f;

				if (waitTime >= 4.0f && totalWaitTime < 20.0f)
				{
					NetSingleton<ArenaNetHandler_Clone>.instance.ConnectServer();
					waitTime = 0f;
				}

				if (20.0f <= totalWaitTime)
				{
					ClosePopup();
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_Error", "Cont_PvpArenaUnaccessile");


					if (CreaturesConfig.MarketPlatform == MarketPlatform.PG)
					{
						GlobalSystemPopup.SetConfirmationFunc(YcAccount.YcLogout);
					}
					else
					{
						GlobalSystemPopup.SetConfirmationFunc(NetSingleton<ArenaNetHandler_Clone>.instance.ReStartGame);
					}

					break;
				}
			}
		}

        private void OpenPvPSelectDeckView(Response notify)
        {
			_popupText.text = Localization.Get("Cont_WiatFriendBattle01");
			ClosePopup();
			_popupText.text = Localization.Get("SucceedMatching");

            // The snapshot is stored first because the enemy data is built from the stored copy.
            GSingleton<StorageArena>.instance.SetBattleFieldData(notify.duel_snapshot);
            var pvpSelectDeckView = (PvpSelectDeckView)ContentsViewBase.GetView(ViewNo.PvpSelectDeckView);
			pvpSelectDeckView.OpenView();

			LadderUserData enemyData = null;
			enemyData = GSingleton<StorageArena>.instance.SetEnemyData(GSingleton<StorageArena>.instance.duelSnapshot);
			
			// The enemy summary is filled only when enemy data could be built.
			if (enemyData != null)
			{
				pvpSelectDeckView.pvpEnemySimpleInfo.SetSimpleInfo(enemyData);
			}
		}

		private void ResponseRequestMatch(Response msg)
		{
		}

		private void ResponseCancelMatching(Response msg)
		{

			if (_isFriendMatch)
			{
				_isFriendMatch = false;
			}

			_popupText.text = Localization.Get("CancelMatch");

			// WaitCollider stays open until OnNotifyDelegate closes it.
			WaitCollider.Open();
		}

		public bool OnNotifyDelegate(int rmiId, Response msg)
		{
			// Each listed notification id returns true; any other id returns false, after closing
			// the popup when the error code is 218 or 117.
			switch (rmiId)
			{
				case 6000:
					break;
				case 8002:
					WaitCollider.Close();
                    ClosePopup();
					break;
				case 8001:
					// Hands the arena server info to the arena handler, connects, locks cancel and
					// starts the connection watch.
					NetSingleton<ArenaNetHandler_Clone>.instance.SetServerInfo(msg.arena_server_info);
					NetSingleton<ArenaNetHandler_Clone>.instance.ConnectServer();
					_popupText.text = Localization.Get("SucceedMatching");
					WaitCollider.Close();
					_cancelButton.isEnabled = false;
					StartCoroutine(WaitConnectingArena());
					break;
				case 8010:
					break;
				case 8011:
					// Setting this flag ends the WaitConnectingArena loop.
					_isReceiveNotifyOpponentInfo = true;
					_popupText.text = Localization.Get("Cont_SearchingOpponent_02");
					OpenPvPSelectDeckView(msg);
					break;
				default:
					if (msg.error_code == 218 || msg.error_code == 117)
					{
						ClosePopup();
					}

					return false;
			}

			return true;
        }
	}
}

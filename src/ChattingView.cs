/*
 * Shows a chat window with a guild tab and an all-chat tab, drawing entries from the user storage
 * dictionaries through a fixed pool of recycled rows, and sends typed messages to the server.
 * Awake builds the pool and fills it from the current tab's dictionary. RefreshChat refills the
 * same rows when the tab changes, and the scroll callbacks move one row at a time from one end of
 * the pool to the other as the list is dragged. A coroutine polls storage every frame to pull in
 * new entries, apply edits or deletions flagged on ChatData, and show the unread badge on the open
 * button. Opening and closing also take over and release the shared back-key handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	public class ChattingView : NetBehaviour {
		 
		/// <summary>
		/// Values are keys into the dictionaries that UI.GetUIChildList returns for this object, so
		/// each must match the number given to its child. Keys 6 to 10 are not used here.
		/// </summary>
		enum Parts
		{
			ChattingInput = 1,
			AllChattingList,
			GuildChattingList,
			CloseButton,
			NormalEnterChat,
			AllChatButton = 11,
			GuildChatButton,
			SelectTab,
			QuestionButton
		}
		
		enum NewChat
		{
			NewChatCount = 1,
		}
		
		public enum ChatType
		{
			AllChat = 1,
			GuildChat,
		}
		
		public UIButton _openButton;
		
		private UIInput _chattingInput;
		
		private Transform _allChatListParent;
		private Transform _guildChatListParent;
		
		private UIButton _closeButton;
		private UIButton _enterButton;
		
		private UIButton _allChatButton;
		private UIButton _guildChatButton;
		private Transform _selectSprite;
		
		private UIButton _questionButton;
		
		private UILabel _newChatCount;
		
		private bool _isOpen = false;
		public bool isOpen { get { return _isOpen; } }
		
		private UIPanel		_chatPanel;
		private UIScrollView _chatScrollView;
		
		/// <summary>
		/// Pooled rows in chat index order, with the highest index at First and index 0 at Last.
		/// Last sits at position 0, and each earlier node is placed at a larger position by its
		/// height.
		/// </summary>
		private LinkedList<ChattingSimpleInfo> _chatItemList = new LinkedList<ChattingSimpleInfo>();
		/// <summary>
		/// Size of the row pool; no more rows than this are created, however many entries are
		/// stored.
		/// </summary>
		private int _totalItemCount = 16;
		
		/// <summary>
		/// Entry counts seen at the last fill; UpdateChat compares them with the storage
		/// dictionaries to notice new entries.
		/// </summary>
		private int _guildChatCount = 0;
		private int _allChatCount = 0;
		
		/// <summary>
		/// Starts on guild chat; Awake switches to all chat when the user's guild id is zero or
		/// below.
		/// </summary>
		private ChatType _chatType = ChatType.GuildChat;
		public ChatType chatType { get { return _chatType; } }
		
		/// <summary>
		/// Set by EnterSendChat to the request type of the last send.
		/// </summary>
		private creatures.Request.ChatType _sendType = creatures.Request.ChatType.CHANNEL_CHAT;

		private void Awake() 
		{
			if(0 >= GSingleton<StorageUser>.instance.guildId)
				_chatType = ChatType.AllChat;
			
			// Parts
			_chattingInput = UI.GetUIChildList<UIInput>(gameObject)[(int)Parts.ChattingInput];
			_allChatListParent = UI.GetUIChildList<Transform>(gameObject)[(int)Parts.AllChattingList];
			_guildChatListParent = UI.GetUIChildList<Transform>(gameObject)[(int)Parts.GuildChattingList];
			_closeButton = UI.GetUIChildList<UIButton>(gameObject)[(int)Parts.CloseButton];
			_enterButton = UI.GetUIChildList<UIButton>(gameObject)[(int)Parts.NormalEnterChat];
			
			_allChatButton = UI.GetUIChildList<UIButton>(gameObject)[(int)Parts.AllChatButton];
			_guildChatButton = UI.GetUIChildList<UIButton>(gameObject)[(int)Parts.GuildChatButton];
			_selectSprite = UI.GetUIChildList<Transform>(gameObject)[(int)Parts.SelectTab];
			
			_questionButton = UI.GetUIChildList<UIButton>(gameObject)[(int)Parts.QuestionButton];
			_questionButton.gameObject.SetActive(false);
			
			// Delegate
			EventDelegate.Add(_closeButton.onClick, CloseChat);
			EventDelegate.Add(_openButton.onClick, OpenChat);
			EventDelegate.Add(_enterButton.onClick, EnterSendChat);
			
			// Delegates are built by method name so each tab button can pass its own ChatType to
			// RefreshChat as a stored parameter.
			EventDelegate allChat = new EventDelegate(this, "RefreshChat");
			allChat.parameters[0].value = ChatType.AllChat;
			EventDelegate.Add(_allChatButton.onClick, allChat);
			
			EventDelegate guildChat = new EventDelegate(this, "RefreshChat");
			guildChat.parameters[0].value = ChatType.GuildChat;
			EventDelegate.Add(_guildChatButton.onClick, guildChat);

			// new Chat count
			_newChatCount = UI.GetUIChildList<UILabel>(_openButton.gameObject)[(int)NewChat.NewChatCount];
			_newChatCount.gameObject.SetActive(false);
			
			EventDelegate.Add(_chattingInput.onSubmit, SendKeyboardEnterChat);
			
			// Scrolling runs on the guild list parent for both tabs, because every pooled row is
			// created under it; OnMove runs whenever the panel's clip moves.
			_chatPanel = _guildChatListParent.GetComponent<UIPanel>();
			_chatScrollView = _guildChatListParent.GetComponent<UIScrollView>();
			_chatPanel.onClipMove = OnMove;
			
			// The panel stays hidden until OpenChat.
			_chatPanel.gameObject.SetActive(false);
			
			IDictionaryEnumerator enumer;
			if(_chatType == ChatType.GuildChat)
			{
				_selectSprite.transform.localPosition = _guildChatButton.transform.localPosition;
				_guildChatCount = GSingleton<StorageUser>.instance.guildChatList.Count;
				enumer = GSingleton<StorageUser>.instance.guildChatList.GetEnumerator();
			}
			else
			{
				_selectSprite.transform.localPosition = _allChatButton.transform.localPosition;
				_allChatCount = GSingleton<StorageUser>.instance.allChatList.Count;
				enumer = GSingleton<StorageUser>.instance.allChatList.GetEnumerator();
			}
			
			// Row 0 sits at 0, and each later row sits at the sum of the heights of rows 1 through
			// itself. Example: heights 40, 50 and 60 put rows 0, 1 and 2 at 0, 50 and 110.
			float height = 0.0f;
			for(int i=0; i<_totalItemCount; i++)
			{
				GameObject infoObject = ResourceLoader.CreatePrefab("UI/SimpleInfo/", "ChattingSimpleInfo", _guildChatListParent);
				ChattingSimpleInfo chatSimpleInfo = infoObject.GetComponent<ChattingSimpleInfo>();				
				chatSimpleInfo.chatIndex = i;
				
                // AddFirst leaves the highest-index row at First and row 0 at Last, the order
                // every scroll method relies on.
                _chatItemList.AddFirst(chatSimpleInfo);
				
				if(enumer.MoveNext())
				{
					infoObject.SetActive(true);
					chatSimpleInfo.InitChatSimpleInfo(this, (ChatData)enumer.Value);
				}
				else
				{
					// Rows beyond the number of stored entries stay in the pool but hidden;
					// BottomFinished shows them again when it reuses them.
					infoObject.SetActive(false);
				}
				
				if(chatSimpleInfo.chatIndex != 0)
                    height += chatSimpleInfo.chatHeight;
                
                chatSimpleInfo.SetPosition(height);
			}
		        
            ResetPosition();
			
			// UpdateChat is started by name so OnDisable can stop it by the same name.
			StartCoroutine("UpdateChat");
		}
		
		private void OnEnable() {
			StartCoroutine("UpdateChat");
		}
		
		private void OnDisable() {
			StopCoroutine("UpdateChat");
		}
		
		public void OpenChat()
		{
			// A dungeon critical zoom-in is ended at once before the window opens.
			if(SceneChanger.curScene == SceneList.Dungeon && GameHandler.direction.isCriticalZoomIn)
			{
				GameHandler.direction.CriticalDirectionZoomOutDirect();
			}
			
			_isOpen = true;
			// While the window is open, the back key is routed to CloseChat; CloseChat and
			// OpenDungeonHelp undo this.
			if(null != ContentsViewBase._backController) {
				ContentsViewBase._backController.isNotBackKey = true;
				ContentsViewBase._backController.SetBackDelegate(CloseChat);
			}
			
			_chatPanel.gameObject.SetActive(true);
			
			// Users without a guild always open on the all-chat tab; others reopen on the last tab
			// chosen.
			if(0 >= GSingleton<StorageUser>.instance.guildId)
			{
				RefreshChat(ChatType.AllChat);
			}
			else
			{
				RefreshChat(_chatType);
			}
			
			// Opening clears both the badge and the handler's new-message count.
			_newChatCount.gameObject.SetActive(false);
		    NetSingleton<ChatNetHandler_Clone>.instance.ResetNewChatCount();
			
			UIDirectionHandler.ChattingOpenDirection(gameObject);
		}
		
		public void CloseChat()
		{
			_isOpen = false;
			if(null != ContentsViewBase._backController) {
				ContentsViewBase._backController.isNotBackKey = false;
				ContentsViewBase._backController.SetBackDelegate(null);
			}

			UIDirectionHandler.ChattingCloseDirection(gameObject);
			
			_chatPanel.gameObject.SetActive(false);
			
			NetSingleton<ChatNetHandler_Clone>.instance.ResetNewChatCount();
		}
		
		private void OnMove(UIPanel panel)
		{
			DragFinished();
		}
		
		/// <summary>
		/// Polls every frame for as long as it runs. Each pass handles, in order: new guild
		/// entries, a flagged edit, new all-chat entries and the unread badge.
		/// </summary>
		private IEnumerator UpdateChat()
		{
			while(true)
			{
				if(_guildChatCount != GSingleton<StorageUser>.instance.guildChatList.Count)
				{
					_guildChatCount = GSingleton<StorageUser>.instance.guildChatList.Count;
					if(0 >= _chatItemList.Count)
					{
						UnityEngine.Debug.LogWarning(" >>> Error : Not Item -> _chatItemList");
						continue;
					}
					
					// New entries are pulled into view only while the matching tab is shown and
					// its bottom row holds index 0; otherwise only the stored count changes.
					if(_chatType == ChatType.GuildChat &&
						_chatItemList.Last.Value.chatIndex == 0)
					{
						BottomFinished(true);
						ResetPosition();
					}

	                // Saves the chat data after each change in the guild count.
	                ChatData.WriteChatData();
				}
				
				// A positive modifiedChatDataId marks one guild entry as changed. A deleted entry
				// is removed from storage, and the flag is reset to -1 so the change is handled
				// once. The data is then saved, and the guild tab is refilled if it is shown.
				if(ChatData.modifiedChatDataId > 0 &&
				   GSingleton<StorageUser>.instance.guildChatList.ContainsKey(ChatData.modifiedChatDataId))
				{
					ChatData data = GSingleton<StorageUser>.instance.guildChatList[ChatData.modifiedChatDataId];
					if(data.isDeleted)
						GSingleton<StorageUser>.instance.guildChatList.Remove(ChatData.modifiedChatDataId);
					ChatData.modifiedChatDataId = -1;
					ChatData.WriteChatData();
					if(_chatType == ChatType.GuildChat)
						RefreshChat(ChatType.GuildChat);
				}
				
				// Same check for the all-chat dictionary, without the save step.
				if(_allChatCount != GSingleton<StorageUser>.instance.allChatList.Count)
				{
					_allChatCount = GSingleton<StorageUser>.instance.allChatList.Count;
					if(0 >= _chatItemList.Count)
					{
						UnityEngine.Debug.LogWarning(" >>> Error : Not Item -> _chatItemList");
						continue;
					}
					
					if(_chatType == ChatType.AllChat &&
						_chatItemList.Last.Value.chatIndex == 0)
					{
						BottomFinished(true);
						ResetPosition();
					}
				}
				
				// The badge shows only while the handler reports at least one new message, and its
				// text is refreshed on each frame it shows.
				if(0 < NetSingleton<ChatNetHandler_Clone>.instance.newChatCount)
				    _newChatCount.gameObject.SetActive(true);
				else
					_newChatCount.gameObject.SetActive(false);
				
				if(_newChatCount.gameObject.activeSelf)
					UpdateChatCount();

				yield return 0;
			}
		}
		
		/// <summary>
		/// Switches tab, refills every pooled row from the start of that tab's dictionary, then
		/// resets the scroll position. Choosing guild chat without a guild only opens a popup and
		/// leaves the current tab and rows as they are.
		/// </summary>
		public void RefreshChat(ChatType type)
		{
			IDictionaryEnumerator enumer;
			if(type == ChatType.GuildChat)
			{
				// Users below the guild unlock rank get the locked popup. Others get the
				// not-a-member popup, which in the Contents scene offers to open the guild main
				// view.
				if(0 >= GSingleton<StorageUser>.instance.guildId)
				{
					if(GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockGuildRank)
					{
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup(
							"Title_LockGuild",
							"Cont_LockGuild",
							false);
					}
					else
					{
						GlobalSystemPopup.OpenPopup();
						if(SceneChanger.curScene == SceneList.Contents)
						{
							GlobalSystemPopup.SetPopup(
								"Title_NotGuildMember",
								"Cont_NotGuildMember",
								true);
							GlobalSystemPopup.SetConfirmationFunc(OpenGuildMain);
						}
						else
						{
							GlobalSystemPopup.SetPopup(
								"Title_NotGuildMember",
								"Cont_NotGuildMemberNotify",
								false);
						}
					}
					return;
				}
				
				_chatType = type;
				_selectSprite.transform.localPosition = _guildChatButton.transform.localPosition;
				_enterButton.gameObject.SetActive(true);
				// Storing the count here keeps UpdateChat from treating the current entries as
				// new.
				_guildChatCount = GSingleton<StorageUser>.instance.guildChatList.Count;
				enumer = GSingleton<StorageUser>.instance.guildChatList.GetEnumerator();
			}
			else
			{
				_chatType = type;
				_selectSprite.transform.localPosition = _allChatButton.transform.localPosition;
				_enterButton.gameObject.SetActive(true);
				_allChatCount = GSingleton<StorageUser>.instance.allChatList.Count;
				enumer = GSingleton<StorageUser>.instance.allChatList.GetEnumerator();
			}
			
			int chatIndex = 0;
			float height = 0.0f;
			// Copying the linked list in reverse walks rows from Last to First, so index 0 goes to
			// the old bottom row and the layout matches Awake.
			List<ChattingSimpleInfo> listTmp = new List<ChattingSimpleInfo>();
			foreach(ChattingSimpleInfo chatSimpleInfo in _chatItemList)
			{
				listTmp.Insert(0, chatSimpleInfo);
			}
			
			foreach(ChattingSimpleInfo chatSimpleInfo in listTmp)
			{
				chatSimpleInfo.chatIndex = chatIndex;
				
				if(enumer.MoveNext())
				{
					chatSimpleInfo.InitChatSimpleInfo(this, (ChatData)enumer.Value);
					chatSimpleInfo.gameObject.SetActive(true);
				}
				else
				{
					chatSimpleInfo.gameObject.SetActive(false);
				}
				
				if(chatSimpleInfo.chatIndex != 0)
                    height += chatSimpleInfo.chatHeight;
                
                chatSimpleInfo.SetPosition(height);
				chatIndex++;
			}
			
			ResetPosition();
		}
		
		/// <summary>
		/// Walks the tab's dictionary enumerator up to targetIndex, so the cost grows with the
		/// index. Returns null when the index is past the last entry.
		/// </summary>
		private ChatData GetChatDataByIndex(int targetIndex)
		{
			int index = 0;
			IDictionaryEnumerator enumer;
			if(_chatType == ChatType.GuildChat)
				enumer = GSingleton<StorageUser>.instance.guildChatList.GetEnumerator();
			else
				enumer = GSingleton<StorageUser>.instance.allChatList.GetEnumerator();
			
			while(enumer.MoveNext())
			{
				if(index == targetIndex)
				{
					return (ChatData)enumer.Value;
				}
				index++;
			}
			
			return null;
		}
		
		/// <summary>
		/// Raises every row's index by one to make room for a new index 0.
		/// </summary>
		private void SetChatAddIndex()
		{
			foreach(ChattingSimpleInfo chatSimpleInfo in _chatItemList)
			{
				chatSimpleInfo.chatIndex++;
			}
		}
		
		/// <summary>
		/// Restacks rows from Last to First, each placed at the previous row's y plus its own
		/// height, so the first row walked lands at its own height rather than 0. Example: heights
		/// 40 then 50 give positions 40 and 90.
		/// </summary>
		private void SetChatAddPosition(float chatHeight)
		{
			 float height = 0.0f;
			 List<ChattingSimpleInfo> listTmp = new List<ChattingSimpleInfo>();
			 foreach(ChattingSimpleInfo chatSimpleInfo in _chatItemList)
			 {
			 	listTmp.Insert(0, chatSimpleInfo);
			 }
			
			 foreach(ChattingSimpleInfo chatSimpleInfo in listTmp)
			 {
			 	chatHeight = chatSimpleInfo.chatHeight;
                chatSimpleInfo.SetPosition(height + chatHeight);
                height = chatSimpleInfo.transform.localPosition.y;
			 }
             
			 listTmp.Clear();
		}

		#region Scroll UI
		/// <summary>
		/// Decides after each clip move whether to recycle a row. A positive y offset moves a row
		/// to the top when the dictionary holds entries past the top row's index. A negative one
		/// moves a row to the bottom while the bottom row is above index 0.
		/// </summary>
		private void DragFinished()
		{
			Vector3 constraint = _chatPanel.CalculateConstrainOffset((Vector2) _chatScrollView.bounds.min,
			                                                              (Vector2) _chatScrollView.bounds.max);
			if(constraint.y > 0f)
			{
				if(_chatType == ChatType.GuildChat)
				{
					if(_chatItemList.First.Value.chatIndex < GSingleton<StorageUser>.instance.guildChatList.Count - 1)
					    TopFinished();
				}
				else
				{
					if(_chatItemList.First.Value.chatIndex < GSingleton<StorageUser>.instance.allChatList.Count - 1)
					    TopFinished();
				}
			}
            else if(constraint.y < 0f)
            {
				if(_chatItemList.Last.Value.chatIndex > 0)
					BottomFinished();
            }
		}
		
		/// <summary>
		/// Moves the bottom row to the top: it takes the index after the top row's, loads that
		/// entry, and is placed above the top row by its own height. Example: a top row at index 15
		/// and y 800, with a reused row of height 40, gives index 16 at y 840.
		/// </summary>
		private void TopFinished()
		{
			ChattingSimpleInfo chatSimpleInfo = _chatItemList.Last.Value;
			chatSimpleInfo.chatIndex = _chatItemList.First.Value.chatIndex +1;
			chatSimpleInfo.InitChatSimpleInfo(this, GetChatDataByIndex(chatSimpleInfo.chatIndex));
			chatSimpleInfo.SetPosition(_chatItemList.First.Value.transform.localPosition.y + chatSimpleInfo.chatHeight);
			
			_chatItemList.RemoveLast();
			_chatItemList.AddFirst(chatSimpleInfo);
			// Bounds are recomputed so the next constraint check sees the moved row.
			_chatScrollView.InvalidateBounds();
		}

		/// <summary>
		/// Moves the top row to the bottom. With isNewChat, every index shifts up, and the reused
		/// row becomes index 0 and is placed at 0 after the others are restacked above it. Without
		/// it, the row takes the index below the bottom row, clamped at 0, and sits one bottom-row
		/// height under it.
		/// </summary>
		private void BottomFinished(bool isNewChat = false)
		{
			ChattingSimpleInfo chatSimpleInfo = _chatItemList.First.Value;
			
	        if(isNewChat)
	        {
				SetChatAddIndex();
				chatSimpleInfo.chatIndex = 0;
				chatSimpleInfo.InitChatSimpleInfo(this, GetChatDataByIndex(chatSimpleInfo.chatIndex));
				SetChatAddPosition(chatSimpleInfo.chatHeight);
				chatSimpleInfo.SetPosition(0);
			}
			else
			{
				// Example: a bottom row at index 5, y 200 and height 50 gives the reused row index
				// 4 at y 150; a bottom row at index 1 gives index 0.
				if(0 < _chatItemList.Last.Value.chatIndex -1)
					chatSimpleInfo.chatIndex = _chatItemList.Last.Value.chatIndex -1; 
				else
					chatSimpleInfo.chatIndex = 0;
				chatSimpleInfo.InitChatSimpleInfo(this, GetChatDataByIndex(chatSimpleInfo.chatIndex));
				float height = 0.0f;
				height = _chatItemList.Last.Value.transform.localPosition.y - _chatItemList.Last.Value.chatHeight;
				
				chatSimpleInfo.SetPosition(height);
			}
			
			_chatItemList.RemoveFirst();
			_chatItemList.AddLast(chatSimpleInfo);
			_chatScrollView.InvalidateBounds();
			
			// Rows hidden in Awake or RefreshChat for lack of entries are shown once they are
			// reused here.
			if(false == chatSimpleInfo.gameObject.activeSelf)
			{
				chatSimpleInfo.gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Adds up chatHeight over all pooled rows, hidden ones included.
		/// </summary>
		private float GetTotalSize()
		{
			float height = 0;
			IEnumerator enumer =  _chatItemList.GetEnumerator();
			while(enumer.MoveNext())
			{
				ChattingSimpleInfo info = (ChattingSimpleInfo)enumer.Current;
				height +=  info.chatHeight;
			}
			return height;
		}
		 
		/// <summary>
		/// Stops any scroll momentum, resets the scroll view and drag amount, then springs the
		/// panel to a y taken from the bottom row's height. Example: a bottom row of height 60
		/// gives a target y of -289.
		/// </summary>
		private void ResetPosition()
		{
			_chatScrollView.currentMomentum = Vector3.zero;
			_chatScrollView.ResetPosition();
			_chatScrollView.SetDragAmount(0, 1, false);
			Vector3 constPos = new Vector3(0, _chatItemList.Last.Value.chatHeight - 349);
			SpringPanel.Begin(_chatPanel.gameObject, constPos, 10.0f);
		}
		#endregion
		
		#region Transmit Chatting
		/// <summary>
		/// The Enter key sends only while the guild tab button is active; EnterSendChat picks the
		/// request type from the current tab.
		/// </summary>
		public void SendKeyboardEnterChat()
		{
			if(_guildChatButton.gameObject.activeSelf)
			{
				EnterSendChat();
				return;
			}
		}

		public void EnterSendChat()
		{
			if(_chatType == ChatType.GuildChat)
			{
				_sendType = creatures.Request.ChatType.GUILD_CHAT;
				SendChat(creatures.Request.ChatType.GUILD_CHAT);
			}
			else
			{
				_sendType = creatures.Request.ChatType.CHANNEL_CHAT;
				SendChat(creatures.Request.ChatType.CHANNEL_CHAT);
			}
		}
		
		/// <summary>
		/// Returns false without sending when the text is empty, or when the forbidden-word check
		/// returns false; in that second case it also clears the input and shows a three-second
		/// popup. Text that fails the byte check is cut by CutStringInByte with a limit of 64
		/// before sending.
		/// </summary>
		public bool SendChat(creatures.Request.ChatType type)
		{
			string sendText = _chattingInput.value;
			if(string.IsNullOrEmpty(sendText)) {
				return false;
			}

			// 금칙어 검색
			if(false == Util.Text.IsContainForbiddenWords(sendText))
			{
				_chattingInput.value = string.Empty;
				InstancePopup.OpenAndSetPopup("Cont_ForbiddenWord", true, 3.0f);
				return false;
			}

            if (false == Util.Text.IsStringCheckToByte(Creatures.ChatType.ChatingInput, sendText))
            {
                sendText = Util.Text.CutStringInByte(sendText, 64);
            }
			
			creatures.Request request = new creatures.Request();
			request.chat_ment = sendText;
			request.chat_type = type;

			// Guild messages go to the game server and channel messages go to the chat server; the
			// input is then cleared and true returned.
			if(type == creatures.Request.ChatType.GUILD_CHAT)
			{
				SendGameServer(creatures.C2S_Command.CHAT, request, ResponseChat);				
			}
			else if(type == creatures.Request.ChatType.CHANNEL_CHAT)
			{
			    SendChattingServer(creatures.C2S_Command.CHAT, request, ResponseChat);
			}
			
			_chattingInput.value = string.Empty;
			return true;
		}
		
		private void ResponseChat(creatures.Response msg)
		{
		}
		#endregion
		
		private void UpdateChatCount()
		{
			_newChatCount.text = NetSingleton<ChatNetHandler_Clone>.instance.newChatCount.ToString();
		}
		
		/// <summary>
		/// Closes the chat before opening the shop popup on the gold tab.
		/// </summary>
		private void OpenShopView()
		{
			CloseChat();
			ShopPopup popup = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
			popup.OpenPopup(ShopCategory.GoldShop, true);
		}
		
		/// <summary>
		/// Confirm action of the not-a-member popup: opens the guild main view, then closes the
		/// chat.
		/// </summary>
		private void OpenGuildMain()
		{
			GuildMainView view = ContentsViewBase.GetView<GuildMainView>(ViewNo.GuildMain);
			view.OpenView();
			CloseChat();
		}
		
		/// <summary>
		/// Hands the back key back before the help popup opens. In the Contents scene, closing the
		/// popup calls CloseHelpPopup, which routes the back key to CloseChat again.
		/// </summary>
		private void OpenDungeonHelp()
		{
			if(null != ContentsViewBase._backController)
			{
				ContentsViewBase._backController.isNotBackKey = false;
				ContentsViewBase._backController.SetBackDelegate(null);
			}
			
			if(SceneChanger.curScene == SceneList.Contents){
				DungeonHelpPopup popup = PopupBase.GetPopup(PopupUINo.DungeonHelpPopup) as DungeonHelpPopup;
				popup.OpenPopup(false);
				popup.SetCloseAfterFunc(CloseHelpPopup);
			}else if(SceneChanger.curScene == SceneList.Dungeon)
			{
			}
		}
		
		private void CloseHelpPopup()
		{
			if(null != ContentsViewBase._backController)
			{
				ContentsViewBase._backController.isNotBackKey = true;
				ContentsViewBase._backController.SetBackDelegate(CloseChat);
			}
		}
	}
}

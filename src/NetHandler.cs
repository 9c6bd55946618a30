/*
 * An abstract Unity component that owns one server connection through a child NetClient object and
 * turns its callbacks into the game's login, request and error flow. ConnectServer stores the
 * login callback and calls Connect; OnJoinServerComplete then attaches this object as the RMI stub
 * and hands that callback to the subclass through OnLoginServer. Send records one pending callback
 * per command id in _sendCallbackPool before serializing the request, and ProcessReceivedMessage
 * later takes it out again. Losing the server before login starts a timed reconnect cycle that
 * Update drives through UpdateReconnectServer. Losing it after login detaches the stubs and defers
 * to OnLeaveServerCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using NorreNor;
using creatures;
using ErrorCode = creatures.ErrorCode;

namespace Creatures {
    public abstract class NetHandler : MonoBehaviour, INetCoreEvent, INetClientEvent, IRmiStub {

        /// <summary>
        /// Guards Initialize, so OnInitialize and the event_delegate assignment run once per
        /// instance even though ConnectServer calls Initialize every time.
        /// </summary>
        public bool _isInitialize = false;

        #region _serverInfo
        /// <summary>
        /// Read by ConnectServer for every handler type except Chat. It must be set through
        /// SetServerInfo before connecting, because its ip and port are dereferenced without a null
        /// check.
        /// </summary>
        protected creatures.Response.ServerInfo _serverInfo;
        /// <summary>
        /// Used only by the Chat branch of ConnectServer and set through SetChatServerInfo.
        /// </summary>
        protected creatures.Response.ServerInfo _chatting_serverInfo;
        #endregion _serverInfo

        /// <summary>
        /// Becomes true only in OnJoinServerComplete and is cleared by DisconnectServer and
        /// OnLeaveServer. Send needs it together with the client's kConnected state before it will
        /// transmit.
        /// </summary>
        protected bool _isConnecting = false;
        /// <summary>
        /// This class only ever clears this flag. It selects the branch OnLeaveServer takes, and
        /// DelaySend polls it every frame until it turns true.
        /// </summary>
        protected bool _isServerLogin = false;
        protected bool _isReceivedMinimumData = false;

        protected NetClient _netClient = null;
        /// <summary>
        /// Stored by ConnectServer and consumed later in OnJoinServerComplete, so the latest
        /// ConnectServer call decides which callback the login uses.
        /// </summary>
        protected ResponseDelegate _serverLoginResponse;
        
        protected NotifyDelegate _curNotifyDelegate = null;
        /// <summary>
        /// One pending callback per command id. A second Send of the same command replaces the
        /// first callback, which is then never called.
        /// </summary>
        protected Dictionary<int, ResponseDelegate> _sendCallbackPool = new Dictionary<int, ResponseDelegate>();
        protected Dictionary<int, ResponseDelegate> _errorCallbackPool = new Dictionary<int, ResponseDelegate>();

        /// <summary>
        /// Set by OnLeaveServer so that repeated leave events start only one reconnect cycle.
        /// UpdateReconnectServer clears it when the cycle ends or the connection returns.
        /// </summary>
        private bool _isProcessReconnecting = false;
        /// <summary>
        /// Both start times are Time.time seconds; the two process fields hold the elapsed seconds
        /// since them, recomputed each frame.
        /// </summary>
        private float _startReconnectTime = 0.0f;
        private float _startOpenPopupTime = 0.0f;
        private float _processReconnectTime = 0.0f;
        private float _processOpenPopupTime = 0.0f;

        /// <summary>
        /// One-shot hook: ProcessReceivedMessage calls it and then sets it to null when a pending
        /// reply arrives with kExistSnsAccount.
        /// </summary>
        public EventDelegate.Callback _callExistSnsAccount = null;

        protected NetHandlerType _netHandlerType;

        protected abstract bool OnChildProcessReceivedMessage(int rmiID, Response response);
        protected abstract void OnLoginServer(ResponseDelegate loginCallBack);
        protected abstract void OnReconnectServer();

        public bool isConnecting
        {
            get { return _isConnecting; }
        }

        public bool isServerLogin
        {
            get { return _isServerLogin; }
        }

        public bool isReceivedMinimumData
        {
            get { return _isReceivedMinimumData; }
            set { _isReceivedMinimumData = value; }
        }

        /// <summary>
        /// Creates the client lazily as a child GameObject named "_NetClient_" plus this object's
        /// name (a handler named Game gets "_NetClient_Game"), so it moves with this handler and is
        /// destroyed with it.
        /// </summary>
        protected NetClient netClient {
            get {
                if (_netClient == null) {
                    var obj = new GameObject("_NetClient_" + name);
                    obj.transform.parent = this.transform;
                    _netClient = obj.AddComponent<NetClient>();
                }

                return _netClient;
            }
        }

        protected virtual void OnConnectServer() {}
        protected virtual void OnInitialize() {}
        protected virtual void OnFrameMove() {}
		protected virtual void OnDisconnectServer() {}
        protected virtual void OnLeaveServerCallback() {}

        protected virtual void Initialize() {
            if (_isInitialize) {
                return;
            }
            _isInitialize = true;

            OnInitialize();
            netClient.event_delegate = this;
        }

        public void SetServerInfo(Response.ServerInfo info)
        {
            _serverInfo = info;
        }

        public void SetChatServerInfo(Response.ServerInfo chatInfo)
        {
            _chatting_serverInfo = chatInfo;
        }

        /// <summary>
        /// The callback is stored before anything else so that a join completing later logs in with
        /// it. A negative port on a non-Chat handler returns early, which also skips
        /// WaitCollider.Open at the end. Both break paths open the wait box, and
        /// OnJoinServerComplete or the next received message closes it again.
        /// </summary>
        public void ConnectServer( ResponseDelegate serverLoginResponse ) {
            _serverLoginResponse = serverLoginResponse;

            Initialize();

            switch (_netHandlerType)
            {
                case NetHandlerType.Chat:
                    // An existing connection is not reopened; the Chat path only logs, unlike the
                    // default path below.
                    if (_isConnecting)
                    {
                        
                        Util.LOG.DebugUI("NetHandler.cs > ChattingServer IsConnecting");
                        break;
                    }

                    Util.LOG.DebugUI("NetHandler.cs > ConnectChattingServer()");
                    netClient.Connect(this._chatting_serverInfo.server_ip, this._chatting_serverInfo.server_port, CreaturesConfig._protocolVersion);
                    OnConnectServer();
                    break;

                default:
                    if (this._serverInfo.server_port < 0) return;

                    if (_isConnecting)
                    {
                        Util.LOG.DebugUI("NetHandler.cs > Server IsConnecting ---> " + this._netHandlerType.ToString());
                        // Joined without a login (the migration code's connection): log in now.
                        if (!_isServerLogin && serverLoginResponse != null) OnLoginServer(serverLoginResponse);
                        break;
                    }

                    Util.LOG.DebugUI("NetHandler.cs > ConnectServer() ---> " + this._netHandlerType.ToString());
                    netClient.Connect(this._serverInfo.server_ip, this._serverInfo.server_port, CreaturesConfig._protocolVersion);
                    OnConnectServer();
                    break;
            }
            WaitCollider.Open();
        }

        /// <summary>
        /// Runs every frame: it starts NetClient.FrameMove as a coroutine, polls client exceptions
        /// and the subclass hook, then advances the reconnect timer.
        /// </summary>
        protected void Update() {
            StartCoroutine(netClient.FrameMove());
            netClient.UpdateExeception();
            OnFrameMove();
            UpdateReconnectServer();
        }

        /// <summary>
        /// Shows a system popup whose close action quits the application.
        /// </summary>
        protected void CloseApplication() {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_CloseServer", "Cont_CloseServer02", false);
            GlobalSystemPopup.SetCloseAfterFunc( new EventDelegate.Callback(Application.Quit) );
        }

        /// <summary>
        /// Clears only _isConnecting. _isServerLogin keeps its value, so a later OnLeaveServer
        /// still takes the logged-in branch.
        /// </summary>
        public void DisconnectServer() {
            netClient.Disconnect();
            _isConnecting = false;
            OnDisconnectServer();
        }

        /// <summary>
        /// Returns false when no notify delegate is set, so ProcessReceivedMessage falls through to
        /// the pending callbacks.
        /// </summary>
        bool OnExternalProcessReceivedMessage(int rmiId, Response msg) {
            if (_curNotifyDelegate != null) {
                return _curNotifyDelegate(rmiId, msg);
            }

            return false;
        }

#region INetCore Callback

        public void OnError(string error_info) {
            Util.LOG.DebugNetwork("OnError : " + error_info);
        }

        public void OnWarning(string error_info) {
            Util.LOG.DebugNetwork("OnWarning : " + error_info);
        }

        public void OnInfomation(string error_info) {
        }

        public void OnException(string error_info) {
            Util.LOG.DebugNetwork("OnException : " + error_info);
        }

        public void OnNoRmiProcessed(int rmi_id) {
            Util.LOG.DebugNetwork(string.Format("No have '{0}' stub ", rmi_id));
        }
#endregion INetCore Callback

#region INetClient Callback
        /// <summary>
        /// Marks the connection as up and attaches this object as the stub, so
        /// ProcessReceivedMessage receives the server's replies. It then logs in with the callback
        /// that ConnectServer stored.
        /// </summary>
        public void OnJoinServerComplete(NorreNor.ErrorCode error_code) {
            WaitCollider.Close();

            _isConnecting = true;
            netClient.AttachStub(this);

            OnLoginServer(_serverLoginResponse);
        }

        /// <summary>
        /// Before login it starts a single reconnect cycle: an immediate OnReconnectServer, a
        /// three-second popup, and both timers started for UpdateReconnectServer. After login it
        /// detaches every stub and clears the flags, and retrying is left to the
        /// OnLeaveServerCallback override.
        /// </summary>
        public void OnLeaveServer(string error_info) {
            if (_isServerLogin == false) {
                _isConnecting = false;
                if (_isProcessReconnecting == false) {
                    OnReconnectServer();
                    InstancePopup.OpenAndSetPopup("Cont_CloseServer01", true, 3f);
                    _isProcessReconnecting = true;
                    _startReconnectTime = Time.time;
                    _startOpenPopupTime = Time.time;
                }
            } else {
                netClient.DetachStubAll();
                _isConnecting = false;
                _isServerLogin = false;

                WaitCollider.Close();

                OnLeaveServerCallback();
            }
        }
#endregion INetClient Callback

        /// <summary>
        /// Used by Send while the link is down. When already logged in, it first runs the logged-in
        /// leave path, which clears _isServerLogin. It then yields one frame at a time until a
        /// login sets the flag again, and finally resends with the wait box shown.
        /// </summary>
        protected IEnumerator DelaySend(C2S_Command rmiId, Request request, ResponseDelegate callBack, EncryptionMode encryption = EncryptionMode.kNone)
        {
            if (_isServerLogin) OnLeaveServer(string.Empty);

            while (true)
            {
                if (_isServerLogin) break;

                yield return null;
            }

            Send(rmiId, request, callBack, true, encryption);
        }

        /// <summary>
        /// When not connected, the request is handed to DelaySend and a reconnect is requested, and
        /// nothing is sent now. The callback is put in the pool before the bytes go out, and
        /// removing an existing key first keeps Dictionary.Add from throwing on a duplicate id.
        /// </summary>
        public void Send( C2S_Command rmiId, Request request, ResponseDelegate callBack, bool isOpenWaitBox = true, EncryptionMode encryption = EncryptionMode.kNone ) {
            if (!(_isConnecting && netClient.connection_state == ConnectionState.kConnected))
            {
                StartCoroutine(DelaySend(rmiId, request, callBack, encryption));
                OnReconnectServer();
                return;
            }

            if( callBack != null ) {
                if( _sendCallbackPool.ContainsKey( (int)rmiId ) ) {
                    _sendCallbackPool.Remove( (int)rmiId );
                }

                _sendCallbackPool.Add( (int)rmiId, callBack );

                CheckWaitReceiveMessage(rmiId);
            }

            var stream = new MemoryStream();
            Request.Serialize( stream, request );

            netClient.Send( 1, (int)rmiId, encryption, stream );

            if( isOpenWaitBox ) {
                WaitCollider.Open();
            }
        }

        public virtual void SetNotifyDelegate( NotifyDelegate notifyCallback )
        {
            _curNotifyDelegate = notifyCallback;
        }

        public virtual void ResetNotifyDelegate()
        {
            _curNotifyDelegate = null;
        }
       
        /// <summary>
        /// Only these three commands get a reply timeout; every other pending callback waits for as
        /// long as it takes.
        /// </summary>
        private void CheckWaitReceiveMessage(C2S_Command rmiId) {
            switch (rmiId) {
                case C2S_Command.GET_ACHIEVEMENT_PROGRESS:
                case C2S_Command.RECEIVE_ACHIEVEMENT_REWARD:
				case C2S_Command.GET_DUEL_RECORD:

                   StartCoroutine(WaitReceiveMessageCoroutine((int)rmiId));
                   break;
            }
        }

        /// <summary>
        /// Checks the pool every 0.5 seconds, and after 20 checks (10 seconds) calls the callback
        /// with null and removes it. A reply at 3.2 seconds removes the entry, and the loop ends at
        /// the 3.5-second check. Callbacks for these commands must therefore accept a null
        /// response.
        /// </summary>
        private IEnumerator WaitReceiveMessageCoroutine(int rmiId) {
            float waitTime = 0.0f;
            while (_sendCallbackPool.ContainsKey(rmiId)) {
                
                if (waitTime >= 10.0f) {
					_sendCallbackPool[rmiId](null);
                    _sendCallbackPool.Remove(rmiId);
                    
                    WaitCollider.Close();

                    yield break;
                }

                yield return new WaitForSeconds(0.5f);
                waitTime += 0.5f;
           }

        }

        /// <summary>
        /// Closes the wait box for every incoming message. It returns false only when the
        /// application is not playing; every other path reports the message as handled.
        /// </summary>
        public bool ProcessReceivedMessage(ReceivedMessage received) {


            WaitCollider.Close();

            if (!UnityEngine.Application.isPlaying)
            {
                Debug.LogWarning("isPlaying is " + UnityEngine.Application.isPlaying);
                return false;
            }

            int rmiId = received.rmi_id;
            Response msg = Response.Deserialize(received.buffer);
            ErrorCode code = (ErrorCode)msg.error_code;

            // Priority order: first the subclass, then the external notify delegate, and only then
            // the pending callback for this command id.
            if (OnChildProcessReceivedMessage(rmiId, msg)) {
                return true;
            }

            if (OnExternalProcessReceivedMessage(rmiId, msg)) {
                return true;
            }

            if (_sendCallbackPool.ContainsKey(rmiId)) {

                // Only success and these listed codes reach the pending callback. Any other code
                // removes the callback without calling it and falls through to the error popup.
                // Because kEndRaid and kNotExistRaid return here when a callback is pending, the
                // raid branch below runs only when none was waiting.
                if (code == 0 || code == ErrorCode.kReadData || code == ErrorCode.kCannotLoginFacebook ||code == ErrorCode.kExistSnsAccount||code ==ErrorCode.kNeedFacebookLogin || code == ErrorCode.kEndRaid || code == ErrorCode.kNotExistRaid ||code == ErrorCode.kCannotJoinGuild) {
                    if (code == ErrorCode.kExistSnsAccount && _callExistSnsAccount != null) {
                        _callExistSnsAccount();
                        _callExistSnsAccount = null;
                    }
                    

                    ResponseDelegate pendingCallback = _sendCallbackPool[rmiId];
                    _sendCallbackPool.Remove(rmiId);
                    pendingCallback(msg);
                    return true;
                }

                _sendCallbackPool.Remove(rmiId);
            }

            // The popup shows the error code's enum name as its text.
            if (code != 0)
            {
                Debug.Log("-------------------------------------------> errorCode : " + code);
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("!", code.ToString(), false);


                if (code == ErrorCode.kEndRaid || code == ErrorCode.kNotExistRaid)
                {
                    if (SceneChanger.curScene == SceneList.Dungeon)
                    {
                        GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(GameHandler.dungeonUI.GotoContentsScene));
                    }
                }

                if (code == ErrorCode.kNotAbleInCurrentState)
                {
                    Debug.Log("===========================================>>>>>> received.rmi_id = " + received.rmi_id);
                }

                // For these connection and state errors, the listed command ids only close an open
                // search popup and clear the close action. Any other command replaces the popup
                // with a restart prompt whose close action logs out on the PG platform and
                // restarts the game elsewhere.
                if (code == ErrorCode.kNotAbleInCurrentState || code == ErrorCode.kNotConnectedServer || code == ErrorCode.kServerFull ||
                    code == ErrorCode.kCannotContinuePlay || code == ErrorCode.kCannotClearDungeon || code == ErrorCode.kNotExistServer ||
                    code == ErrorCode.kInvalidVersion || code == ErrorCode.kNeedUpdate || code == ErrorCode.kHostTagIsNull)
                {
                    if (received.rmi_id == 5143 || received.rmi_id == 5146 || received.rmi_id == 5141 ||
                        received.rmi_id == 6000 || received.rmi_id == 8002 || received.rmi_id == 8001 ||
                        received.rmi_id == 8010 || received.rmi_id == 8011)
                    {
                        SearchPopup searchPopup = PopupBase.GetPopup(PopupUINo.SearchPopup).GetComponent<SearchPopup>();
                        if (searchPopup.isOpen)
                        {
                            searchPopup.ClosePopup();
                        }
                        GlobalSystemPopup.SetCloseAfterFunc(null);
                    }
                    else
                    {
                        GlobalSystemPopup.SetPopup("Title_ConnectError_Restart", "Cont_ConnectError_Restart", false);
                        if (CreaturesConfig.MarketPlatform == MarketPlatform.PG)
                            GlobalSystemPopup.SetCloseAfterFunc(new EventDelegate.Callback(YcAccount.YcLogout));
                        else
                            GlobalSystemPopup.SetCloseAfterFunc(new EventDelegate.Callback(ReStartGame));
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// Resets dungeon and user state. It then disconnects all four handler singletons before
        /// destroying them and the dialog popup, so none of them keeps a live client, and finally
        /// loads the Logo scene.
        /// </summary>
        public void ReStartGame() {
            Util.LOG.DebugNetwork("ReStartGame()");

            WaitCollider.Close();

            GSingleton<StorageDungeon>.instance.lastViewNo = ViewNo.None;
            GSingleton<StorageDungeon>.instance.dungeonResultState = DungeonResultState.None;
            GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.None;

            GSingleton<StorageUser>.instance.IsRepetitionBattle = false;

            NetSingleton<ArenaNetHandler_Clone>.instance.DisconnectServer();
            NetSingleton<GameNetHandler_Clone>.instance.DisconnectServer();
            NetSingleton<ChatNetHandler_Clone>.instance.DisconnectServer();
            NetSingleton<LoginNetHandlder_Clone>.instance.DisconnectServer();

            Destroy(NetSingleton<ArenaNetHandler_Clone>.instance.gameObject);
            Destroy(NetSingleton<GameNetHandler_Clone>.instance.gameObject);
            Destroy(NetSingleton<ChatNetHandler_Clone>.instance.gameObject);
            Destroy(NetSingleton<LoginNetHandlder_Clone>.instance.gameObject);
            Destroy(MonoSingleton<DialogPopup>.instance.gameObject);

            SceneChanger.ChangeSceneDirect(SceneList.Logo);
        }

        public void QuitGame() {
            Application.Quit();
        }

        /// <summary>
        /// After a leave at t=0 it retries at about 2.5, 5, 7.5, 10 and 12.5 seconds, because
        /// retrying stops once 15 seconds have passed. At 20 seconds it shows the restart popup and
        /// ends the cycle. A connection coming back at any point also ends it.
        /// </summary>
        private void UpdateReconnectServer() {
            if (_isProcessReconnecting == false) {
                return;
            }

            _processReconnectTime = Time.time - _startReconnectTime;
            _processOpenPopupTime = Time.time - _startOpenPopupTime;

            if (_processReconnectTime >= 2.5f && _processOpenPopupTime < 15.0f) {
                OnReconnectServer();
                _startReconnectTime = Time.time;
                _processReconnectTime = 0.0f;
            }

            if (_processOpenPopupTime >= 20.0f) {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_ConnectError_Restart", "Cont_ConnectError_Restart", false);
                if (CreaturesConfig.MarketPlatform == MarketPlatform.PG)
                    GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(YcAccount.YcLogout));
                else
                GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(ReStartGame));

                _startOpenPopupTime = Time.time;
                _processOpenPopupTime = 0.0f;
                _isProcessReconnecting = false;
                WaitCollider.Close();
            }

            if (_isConnecting) {
                _isProcessReconnecting = false;
            }
        }
    }
}

/*
 * Base class for one-shot data requests. The constructor fixes the command, the handler singleton
 * that sends it and an optional processor. Request skips or builds a Request with serial 1 and
 * sends it with Response as its callback. Response runs the subclass's CallbackFunc and then sets
 * isReceived, which callers can poll.
 */
using UnityEngine;

using NorreNor;
using creatures;

namespace Creatures {
    public abstract class RequestGameInfo {
        public enum REQUEST_TARGET {
            None = -1,
            GAME,
            ARENA,
            CHAT,
        }

        #region INNER_MEMBERS
        C2S_Command               _command = C2S_Command.GET_MY_INFO;
        /// <summary>
        /// With None, Request builds the message but the switch sends nothing.
        /// </summary>
        REQUEST_TARGET     _requestTarget = REQUEST_TARGET.None;
        protected RequestGameInfoProcessor      _requestGameInfoProcessor = null;
        
        protected bool     _isReceived = false;
        #endregion INNER_MEMBERS

        #region PROPERTIES
        public C2S_Command command
        {
            get { return _command; }
        }

        public bool isReceived
        {
            get { return _isReceived; }
        }
        #endregion PROPERTIES

        #region CONSTRUCTOR
            public RequestGameInfo(C2S_Command command, REQUEST_TARGET requestTarget, RequestGameInfoProcessor requestProcessor){
            _command = command;
            _requestTarget = requestTarget;
            _requestGameInfoProcessor = requestProcessor;
        }
        #endregion CONSTRUCTOR

        #region OPERATIONS
        public void Request() {

            // CheckRequestException returns _isReceived, so a request that already got its answer
            // is skipped too, but only when a processor was given. Without a processor it always
            // sends.
            if (CheckRequestException()) return;

            var reqeust = new Request();
            reqeust.serial = 1;

            if (_command == C2S_Command.GET_MY_GUILD_INFO)
                reqeust.chat_id = ChatData.guildChatLastOrder;
                

            switch (_requestTarget) {
                case REQUEST_TARGET.GAME:
                    NetSingleton<GameNetHandler_Clone>.instance.Send(_command, reqeust, Response, true);
                    break;

                case REQUEST_TARGET.ARENA:
					NetSingleton<ArenaNetHandler_Clone>.instance.Send(_command, reqeust, Response, true);
                    break;

                case REQUEST_TARGET.CHAT:
                    NetSingleton<ChatNetHandler_Clone>.instance.Send(_command, reqeust, Response, true);
                    break;
            }
        }

        /// <summary>
        /// _isReceived is set only after CallbackFunc returns, so an exception thrown there leaves
        /// the request unreceived.
        /// </summary>
        public void Response(Response msg) {
            CallbackFunc(msg);

            _isReceived = true;
        }

        abstract public void CallbackFunc(Response msg);

        /// <summary>
        /// Skipped cases are marked received without any traffic, so callers polling isReceived
        /// still see them as done.
        /// </summary>
        private bool CheckRequestException(){
            if (_requestGameInfoProcessor == null) return false;

            switch (_command) {
                case C2S_Command.GET_CONTENTS_CONTROL://컨텐츠 오픈 상태는 한 번만 받으면 된다.
                    if (SceneLoader._isOneTimeRequest)
                        _isReceived = true;
                    break;

                case C2S_Command.GET_MY_GUILD_INFO:
                    if (_requestGameInfoProcessor.isJoinGuild == false)
                        _isReceived = true;
                    break;
            }
            return _isReceived;
        }
        #endregion OPERATIONS
    }
}

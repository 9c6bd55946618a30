using creatures;
using NorreNor;

namespace Creatures
{
    /// <summary>
    /// What the four server handlers share: once joined, log in (SERVER_LOGIN under the user id
    /// the login server gave, unless overridden), and reconnect when NetHandler asks.
    /// </summary>
    public abstract class ServerLoginNetHandler : NetHandler
    {
        protected override void OnLoginServer(ResponseDelegate loginCallBack)
        {
            var request = new Request();
            request.user_id = GSingleton<StorageUser>.instance.userId;
            SendLogin(C2S_Command.SERVER_LOGIN, request, loginCallBack);
        }

        /// <summary>
        /// A successful reply marks the handler logged in. The login callback runs once: a later
        /// reconnect logs in again without it.
        /// </summary>
        protected void SendLogin(C2S_Command command, Request request, ResponseDelegate loginCallBack)
        {
            Send(command, request, (Response msg) => {
                _isServerLogin = true;
                _serverLoginResponse = null;
                if (loginCallBack != null) loginCallBack(msg);
            });
        }

        protected override bool OnChildProcessReceivedMessage(int rmiID, Response response)
        {
            return false;
        }

        /// <summary>
        /// Connects again unless a connection is already open or under way.
        /// </summary>
        protected override void OnReconnectServer()
        {
            if (netClient.connection_state != ConnectionState.kDisconnected) return;
            ConnectServer(_serverLoginResponse);
        }
    }
}

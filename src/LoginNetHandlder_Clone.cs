using creatures;

namespace Creatures
{
    /// <summary>
    /// The login server connection, at the address CreaturesConfig holds. Once joined it logs in
    /// with LOGIN under the account's SNS id; an id the server does not know (kInvalidUserId) is
    /// created with CREATE_USER, and that reply goes to the same login callback.
    /// </summary>
    public class LoginNetHandlder_Clone : ServerLoginNetHandler
    {
        protected override void OnInitialize()
        {
            _netHandlerType = NetHandlerType.Login;
            _serverInfo = new Response.ServerInfo();
            _serverInfo.server_ip = CreaturesConfig._loginServerIP;
            _serverInfo.server_port = CreaturesConfig._loginServerPort;
        }

        /// <summary>
        /// A connection made without a login callback (the migration code's) does not log in.
        /// </summary>
        protected override void OnLoginServer(ResponseDelegate loginCallBack)
        {
            if (loginCallBack == null) return;
            SendLogin(C2S_Command.LOGIN, AccountRequest(), loginCallBack);
        }

        protected override bool OnChildProcessReceivedMessage(int rmiID, Response response)
        {
            ResponseDelegate loginResponse;
            if (rmiID != (int)C2S_Command.LOGIN || response.error_code != (int)ErrorCode.kInvalidUserId || !_sendCallbackPool.TryGetValue(rmiID, out loginResponse)) {
                return false;
            }

            _sendCallbackPool.Remove(rmiID);
            Send(C2S_Command.CREATE_USER, AccountRequest(), loginResponse);
            return true;
        }

        static Request AccountRequest()
        {
            var request = new Request();
            request.sns_id = GSingleton<AccountInfo>.instance.mySnsID;
            request.sns_type = GSingleton<AccountInfo>.instance.snsType;
            return request;
        }
    }
}

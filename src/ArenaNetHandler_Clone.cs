using creatures;

namespace Creatures
{
    /// <summary>
    /// The arena (PvP) server connection; its address comes with the match (SetServerInfo).
    /// </summary>
    public class ArenaNetHandler_Clone : ServerLoginNetHandler
    {
        protected override void OnInitialize()
        {
            _netHandlerType = NetHandlerType.Arena;
        }

        public void ConnectServer()
        {
            ConnectServer(null);
        }

        public void Send<T>(C2S_Command rmiId, T request, ResponseDelegate callBack, bool isOpenWaitBox) where T : Request
        {
            base.Send(rmiId, request, callBack, isOpenWaitBox);
        }
    }
}

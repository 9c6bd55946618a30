/*
 * Gives every NetBehaviour one send method per server: game, arena, chat and login. Each method
 * forwards command, request, callback and the wait-box flag unchanged to that server's
 * NetSingleton handler. The flag defaults to true, so a caller must pass false explicitly to send
 * without a wait box.
 */
namespace Creatures
{
    using creatures;

    public partial class NetBehaviour
    {
        public void SendGameServer(C2S_Command command, Request request, ResponseDelegate callBack, bool isOpenWaitBox = true)
        {
            NetSingleton<GameNetHandler_Clone>.instance.Send(command, request, callBack, isOpenWaitBox);
        }

        public void SendArenaServer(C2S_Command command, Request request, ResponseDelegate callBack, bool isOpenWaitBox = true)
        {
            NetSingleton<ArenaNetHandler_Clone>.instance.Send(command, request, callBack, isOpenWaitBox);
        }

        public void SendChattingServer(C2S_Command command, Request request, ResponseDelegate callBack, bool isOpenWaitBox = true)
        {
            NetSingleton<ChatNetHandler_Clone>.instance.Send(command, request, callBack, isOpenWaitBox);
        }

        public void SendLoginServer(C2S_Command command, Request request, ResponseDelegate callBack, bool isOpenWaitBox = true)
        {
            NetSingleton<LoginNetHandlder_Clone>.instance.Send(command, request, callBack, isOpenWaitBox);
        }
    }
}

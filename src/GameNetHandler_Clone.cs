namespace Creatures
{
    /// <summary>
    /// The game server connection; its address comes from the login server's reply.
    /// </summary>
    public class GameNetHandler_Clone : ServerLoginNetHandler
    {
        protected override void OnInitialize()
        {
            _netHandlerType = NetHandlerType.Game;
        }
    }
}

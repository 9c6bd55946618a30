using creatures;

namespace Creatures
{
    /// <summary>
    /// The chat server connection; its address comes with the login server's reply
    /// (SetChatServerInfo). It counts the chat lines notified since the chat view last reset the
    /// count.
    /// </summary>
    public class ChatNetHandler_Clone : ServerLoginNetHandler
    {
        int _newChatCount = 0;

        public int newChatCount
        {
            get { return _newChatCount; }
        }

        protected override void OnInitialize()
        {
            _netHandlerType = NetHandlerType.Chat;
        }

        public void ResetNewChatCount()
        {
            _newChatCount = 0;
        }

        /// <summary>
        /// Counts a guild or channel chat line and leaves the message to the notify delegate.
        /// </summary>
        protected override bool OnChildProcessReceivedMessage(int rmiID, Response response)
        {
            if (rmiID == (int)S2C_Command.NOTIFY_CHAT || rmiID == (int)S2C_Command.NOTIFY_CHANNEL_CHAT) {
                ++_newChatCount;
            }
            return false;
        }
    }
}

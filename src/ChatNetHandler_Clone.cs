using System.Collections.Generic;
using System.Linq;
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
        /// Counts a guild or channel chat line and keeps it, the newest ChatData._maxMsgCount of
        /// each, in StorageUser's guild or all-player chat for the chat view; a guild line already
        /// held is an edit (a join request answered), marked by ChatData.modifiedChatDataId. The
        /// message goes on to the notify delegate.
        /// </summary>
        protected override bool OnChildProcessReceivedMessage(int rmiID, Response response)
        {
            bool isGuildChat = rmiID == (int)S2C_Command.NOTIFY_CHAT;
            if (isGuildChat || rmiID == (int)S2C_Command.NOTIFY_CHANNEL_CHAT) {
                ++_newChatCount;
                SortedDictionary<long, ChatData> chatList = isGuildChat ? StorageUser.instance.guildChatList : StorageUser.instance.allChatList;
                foreach (Response.ChatMessage line in response.guild_log_list) {
                    if (isGuildChat && chatList.ContainsKey(line.chat_id))
                        ChatData.modifiedChatDataId = line.chat_id;
                    ChatData chatData = new ChatData(line, isGuildChat);
                    chatList[chatData.chatId] = chatData;
                    if (chatList.Count > ChatData._maxMsgCount)
                        chatList.Remove(chatList.Keys.Last());
                }
            }
            return false;
        }
    }
}

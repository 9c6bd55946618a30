using Creatures;

/// <summary>
/// A guild member's level-up support request, read from its guild chat line.
/// </summary>
public class RequestData : DataStructBase
{
    public long _chatId;
    public int userId;
    public string _userName;
    public GuildMemberLevel _guildMemberLevel;
    public string _requestMessage;
    public float _writeTime;
    public int _requestCount;
    public int _creatureId;

    public RequestData(ChatData chat)
    {
        _chatId = chat.chatId;
        userId = chat.writerId;
        _userName = chat.writerName;
        _guildMemberLevel = chat.guildMemberLevel;
        _requestMessage = chat.contents;
        // Seconds since the request was written.
        _writeTime = (float)chat.GetAddedTime().TotalSeconds;
        _requestCount = chat.receivedCount;
        _creatureId = chat.creatureId;
    }
}

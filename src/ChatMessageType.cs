/// <summary>
/// How a chat line shows: a player's message, or a system log line (TableMessageParser).
/// </summary>
public enum ChatMessageType
{
    None = 0,
    Chat = 1,
    Log = 2,
}

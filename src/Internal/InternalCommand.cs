/*
 * Numeric command codes for client-to-server and server-to-client internal messages, covering
 * connection, heartbeat and peer join or leave notices.
 */
namespace Internal
{
    public enum C2SCommand
    {
        CONNECT = 100,
        HEART_BEAT = 101,
        RESPONSE_P2P_MEMBER_JOIN = 102,
    }

    public enum S2CCommand
    {
        NONE = 0,
        JOIN_SERVER_COMPLETE = 1,
        TIME_OUT = 2,
        NOTIFY_P2P_MEMBER_JOIN = 10,
        NOTIFY_P2P_MEMBER_LEAVE = 11,
    }
}

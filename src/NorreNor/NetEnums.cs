/*
 * Networking vocabulary: connection lifecycle states, encryption choices, result codes, host id
 * kinds, RMI id bounds, and a fixed header record.
 */
namespace NorreNor
{
    public enum ConnectionState
    {
        kDisconnected = 0,
        kConnecting = 1,
        kConnected = 2,
        kDisconnecting = 3,
    }

    public enum EncryptionMode
    {
        kNone = 0,
        kSecure = 1,
        kFast = 2,
    }

    public enum ErrorCode
    {
        kOk = 0,
        kUnexpected = 1,
        kNotifyServerDeniedConnection = 2,
        kTimeOut = 3,
        kUnknownRmi = 4,
        kAlreadyExists = 5,
        kInternalVersionMismatch = 6,
    }

    /// <summary>
    /// Five int fields; with the default sequential layout the struct holds 20 bytes.
    /// </summary>
    public struct HeaderPacket
    {
        public int size;
        public int encryption;
        public int rmi_id;
        public int sender;
        public int receiver;
    }

    public enum HostIDType
    {
        kHostID_None = 0,
        kHostID_Server = 1,
        kHostID_Last = 2,
    }

    public enum RmiIDRange
    {
        kRmiID_First = 0,
        /// <summary>
        /// 65535 is the largest unsigned 16-bit value, the top of the id range.
        /// </summary>
        kRmiID_Last = 65535,
    }
}

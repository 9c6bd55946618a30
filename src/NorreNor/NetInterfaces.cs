/*
 * Callback and messaging contracts: event sinks for errors and server join or leave, a host that
 * attaches stubs and sends streams, and stubs that process received messages.
 */
using System.IO;

namespace NorreNor
{
    public interface INetCoreEvent
    {
        void OnError(string error_info);
        void OnWarning(string error_info);
        void OnInfomation(string error_info);
        void OnException(string error_info);
        void OnNoRmiProcessed(int rmi_id);
    }

    /// <summary>
    /// Extends the core event set, so implementers must also handle every INetCoreEvent callback.
    /// </summary>
    public interface INetClientEvent : INetCoreEvent
    {
        void OnJoinServerComplete(ErrorCode error_code);
        void OnLeaveServer(string error_info);
    }

    public interface IRmiHost
    {
        void AttachStub(IRmiStub stub);
        void DetachStub(IRmiStub stub);
        bool Send(int receiver, int rmi_id, EncryptionMode encryption, MemoryStream stream);
    }

    public interface IRmiStub
    {
        bool ProcessReceivedMessage(ReceivedMessage msg);
    }
}

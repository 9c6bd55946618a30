using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using UnityEngine;

using Internal;

namespace NorreNor
{
    /// <summary>
    /// One TCP connection to a server, framed by PacketStream. After the TCP connect it sends
    /// CONNECT with the protocol version (UTF-8 body); the server answers JOIN_SERVER_COMPLETE
    /// with an ErrorCode (4-byte little-endian body). A background thread reads packets into a
    /// queue; FrameMove, run on the game loop, hands them to event_delegate and the attached stubs.
    /// While joined a timer sends HEART_BEAT, so the server does not answer TIME_OUT.
    /// </summary>
    public class NetClient : MonoBehaviour, IRmiHost
    {
        const int HeartBeatMilliseconds = 10000;

        public INetClientEvent event_delegate;

        ConnectionState _connectionState = ConnectionState.kDisconnected;
        Link _link;
        readonly object _lock = new object();
        readonly Queue<ReceivedMessage> _receivedQueue = new Queue<ReceivedMessage>();
        readonly Queue<string> _exceptionQueue = new Queue<string>();
        readonly List<IRmiStub> _stubs = new List<IRmiStub>();
        /// <summary>
        /// Requests sent and not yet answered, by rmi id (a reply carries its request's rmi id).
        /// </summary>
        readonly Dictionary<int, int> _unansweredCounts = new Dictionary<int, int>();
        static readonly List<NetClient> _clients = new List<NetClient>();

        /// <summary>
        /// One connection attempt: its socket, and the heartbeat timer once joined. Writes from the
        /// game loop and from the timer are serialised on the link.
        /// </summary>
        class Link
        {
            public readonly TcpClient tcpClient = new TcpClient();
            public NetworkStream stream;
            public Timer heartBeat;

            public void Write(int receiver, int rmiId, EncryptionMode encryption, byte[] body)
            {
                var header = new HeaderPacket();
                header.encryption = (int)encryption;
                header.rmi_id = rmiId;
                header.sender = (int)HostIDType.kHostID_None;
                header.receiver = receiver;
                lock (this) {
                    PacketStream.Write(stream, header, body);
                }
            }

            public void Close()
            {
                if (heartBeat != null) heartBeat.Dispose();
                tcpClient.Close();
            }
        }

        public ConnectionState connection_state
        {
            get { return _connectionState; }
        }

        /// <summary>
        /// Whether any client is connecting or awaits a reply, that is, the game waits on a server
        /// (for the host's frame loop, which otherwise stops running frames when the game is idle).
        /// </summary>
        public static bool isAnyWaiting
        {
            get { return _clients.Exists(client => client._connectionState == ConnectionState.kConnecting || client._unansweredCounts.Count > 0); }
        }

        /// <summary>
        /// True while a client waits on the server and has received nothing yet to deliver.
        /// </summary>
        public static bool isAnyWaitingOnArrival
        {
            get { return _clients.Exists(client => (client._connectionState == ConnectionState.kConnecting || client._unansweredCounts.Count > 0) && client.NothingReceived()); }
        }

        /// <summary>
        /// Drops any earlier connection without a leave event, then connects on a background
        /// thread. The outcome arrives through FrameMove: OnJoinServerComplete, or OnLeaveServer
        /// when the connect fails.
        /// </summary>
        public void Connect(string ip, int port, string protocolVersion)
        {
            Disconnect();

            var link = new Link();
            link.tcpClient.NoDelay = true;
            lock (_lock) {
                _link = link;
            }
            _connectionState = ConnectionState.kConnecting;

            var thread = new Thread(() => Receive(link, ip, port, protocolVersion));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Closes the connection on request; no leave event follows, and messages not yet
        /// delivered are dropped.
        /// </summary>
        public void Disconnect()
        {
            Link link;
            lock (_lock) {
                link = _link;
                _link = null;
                _receivedQueue.Clear();
            }
            if (link != null) link.Close();
            _unansweredCounts.Clear();
            _connectionState = ConnectionState.kDisconnected;
        }

        public bool Send(int receiver, int rmi_id, EncryptionMode encryption, MemoryStream stream)
        {
            if (_connectionState != ConnectionState.kConnected) return false;

            try {
                _link.Write(receiver, rmi_id, encryption, stream.ToArray());
                int count;
                _unansweredCounts.TryGetValue(rmi_id, out count);
                _unansweredCounts[rmi_id] = count + 1;
                return true;
            } catch (Exception e) {
                AddException(_link, e);
                return false;
            }
        }

        public void AttachStub(IRmiStub stub)
        {
            if (!_stubs.Contains(stub)) _stubs.Add(stub);
        }

        public void DetachStub(IRmiStub stub)
        {
            _stubs.Remove(stub);
        }

        public void DetachStubAll()
        {
            _stubs.Clear();
        }

        /// <summary>
        /// Delivers everything received so far, in order, then ends. A handler that disconnects
        /// during delivery ends it early, since Disconnect empties the queue.
        /// </summary>
        public IEnumerator FrameMove()
        {
            ReceivedMessage message;
            while ((message = NextMessage()) != null) {
                Deliver(message);
            }
            yield break;
        }

        /// <summary>
        /// Reports the exceptions the background thread and the heartbeat met since the last call.
        /// </summary>
        public void UpdateExeception()
        {
            while (true) {
                string info;
                lock (_lock) {
                    if (_exceptionQueue.Count == 0) return;
                    info = _exceptionQueue.Dequeue();
                }
                event_delegate.OnException(info);
            }
        }

        void Awake()
        {
            _clients.Add(this);
        }

        void OnDestroy()
        {
            _clients.Remove(this);
            Disconnect();
        }

        void Deliver(ReceivedMessage message)
        {
            switch (message.rmi_id) {
                case (int)S2CCommand.NONE:
                    // Queued by Receive when the connection ends; the body is the reason.
                    Leave(Encoding.UTF8.GetString(message.buffer));
                    return;

                case (int)S2CCommand.JOIN_SERVER_COMPLETE:
                    _connectionState = ConnectionState.kConnected;
                    Link link = _link;
                    link.heartBeat = new Timer(_ => HeartBeat(link), null, HeartBeatMilliseconds, HeartBeatMilliseconds);
                    event_delegate.OnJoinServerComplete((ErrorCode)BinaryPrimitives.ReadInt32LittleEndian(message.buffer));
                    return;

                case (int)S2CCommand.TIME_OUT:
                    Leave("time out");
                    return;
            }

            int count;
            if (_unansweredCounts.TryGetValue(message.rmi_id, out count)) {
                if (count > 1) _unansweredCounts[message.rmi_id] = count - 1;
                else _unansweredCounts.Remove(message.rmi_id);
            }

            foreach (IRmiStub stub in _stubs.ToArray()) {
                if (stub.ProcessReceivedMessage(message)) return;
            }
            event_delegate.OnNoRmiProcessed(message.rmi_id);
        }

        void Leave(string errorInfo)
        {
            Disconnect();
            event_delegate.OnLeaveServer(errorInfo);
        }

        /// <summary>
        /// The background thread of one link: connect, send CONNECT, then queue every packet until
        /// the connection ends, and queue that end as well.
        /// </summary>
        void Receive(Link link, string ip, int port, string protocolVersion)
        {
            string leaveInfo = "the server closed the connection";
            try {
                link.tcpClient.Connect(ip, port);
                link.stream = link.tcpClient.GetStream();
                link.Write((int)HostIDType.kHostID_Server, (int)C2SCommand.CONNECT, EncryptionMode.kNone, Encoding.UTF8.GetBytes(protocolVersion));

                HeaderPacket header;
                byte[] body;
                while (PacketStream.Read(link.stream, out header, out body)) {
                    Enqueue(link, new ReceivedMessage(header.rmi_id, header.sender, body));
                }
            } catch (Exception e) {
                leaveInfo = e.Message;
                AddException(link, e);
            }
            Enqueue(link, new ReceivedMessage((int)S2CCommand.NONE, (int)HostIDType.kHostID_Server, Encoding.UTF8.GetBytes(leaveInfo)));
        }

        void HeartBeat(Link link)
        {
            try {
                link.Write((int)HostIDType.kHostID_Server, (int)C2SCommand.HEART_BEAT, EncryptionMode.kNone, new byte[0]);
            } catch (Exception e) {
                AddException(link, e);
            }
        }

        bool NothingReceived()
        {
            lock (_lock) {
                return _receivedQueue.Count == 0;
            }
        }

        ReceivedMessage NextMessage()
        {
            lock (_lock) {
                return _receivedQueue.Count > 0 ? _receivedQueue.Dequeue() : null;
            }
        }

        /// <summary>
        /// Only the current link is heard; a link dropped by Disconnect or Connect stays silent.
        /// </summary>
        void Enqueue(Link link, ReceivedMessage message)
        {
            lock (_lock) {
                if (_link == link) _receivedQueue.Enqueue(message);
            }
        }

        void AddException(Link link, Exception e)
        {
            lock (_lock) {
                if (_link == link) _exceptionQueue.Enqueue(e.GetType().Name + ": " + e.Message);
            }
        }
    }
}

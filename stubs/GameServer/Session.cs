// Stand-in for the game's servers: one client connection, its framing and its internal commands.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

using creatures;
using Internal;
using NorreNor;

namespace GameServer
{
    /// <summary>
    /// Answers CONNECT with JOIN_SERVER_COMPLETE (kOk, or kInternalVersionMismatch for another
    /// protocol version), ignores HEART_BEAT, and hands every other packet to Commands, replying
    /// under the request's rmi id. Nothing heard for TimeOutMilliseconds sends TIME_OUT and closes.
    /// </summary>
    public class Session
    {
        const int TimeOutMilliseconds = 30000;

        public readonly Server server;
        /// <summary>
        /// Set by CONNECT; a mismatched session stays open but every command fails (Commands).
        /// </summary>
        public bool isVersionMismatch;
        /// <summary>
        /// The player of this connection, bound by LOGIN, CREATE_USER or SERVER_LOGIN.
        /// </summary>
        public Account account;

        readonly TcpClient _client;
        NetworkStream _stream;

        public Session(Server server, TcpClient client)
        {
            this.server = server;
            _client = client;
        }

        /// <summary>
        /// The address and port the client reached.
        /// </summary>
        public IPEndPoint localEndPoint
        {
            get { return (IPEndPoint)_client.Client.LocalEndPoint; }
        }

        public void Run()
        {
            try
            {
                _client.NoDelay = true;
                _client.ReceiveTimeout = TimeOutMilliseconds;
                _stream = _client.GetStream();

                HeaderPacket header;
                byte[] body;
                while (PacketStream.Read(_stream, out header, out body))
                {
                    Handle(header.rmi_id, body);
                }
            }
            catch (IOException e) when (e.InnerException is SocketException socketError && socketError.SocketErrorCode == SocketError.TimedOut)
            {
                try
                {
                    Write((int)S2CCommand.TIME_OUT, new byte[0]);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The client closed the connection, or Close was called.
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
            }
            Close();
        }

        public void Close()
        {
            if (account != null) account.lastLogoutTime = DateTime.UtcNow;
            _client.Close();
        }

        void Handle(int rmiId, byte[] body)
        {
            switch (rmiId)
            {
                case (int)C2SCommand.CONNECT:
                    isVersionMismatch = Encoding.UTF8.GetString(body) != server.protocolVersion;
                    var code = new byte[4];
                    BinaryPrimitives.WriteInt32LittleEndian(code, (int)(isVersionMismatch ? NorreNor.ErrorCode.kInternalVersionMismatch : NorreNor.ErrorCode.kOk));
                    Write((int)S2CCommand.JOIN_SERVER_COMPLETE, code);
                    return;

                case (int)C2SCommand.HEART_BEAT:
                    return;
            }

            lock (server.commands)
            {
                Response response = server.commands.Handle(this, (C2S_Command)rmiId, Request.Deserialize(body));
                var stream = new MemoryStream();
                Response.Serialize(stream, response);
                Write(rmiId, stream.ToArray());
                server.commands.RunAfterReply();
            }
        }

        /// <summary>
        /// Sends a notify (S2C_Command) on this connection; one already closed is left be.
        /// </summary>
        public void Notify(S2C_Command command, Response response)
        {
            var stream = new MemoryStream();
            Response.Serialize(stream, response);
            try
            {
                Write((int)command, stream.ToArray());
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // That connection is closing.
            }
        }

        void Write(int rmiId, byte[] body)
        {
            var header = new HeaderPacket();
            header.rmi_id = rmiId;
            header.sender = (int)HostIDType.kHostID_Server;
            header.receiver = (int)HostIDType.kHostID_None;
            lock (this) PacketStream.Write(_stream, header, body);
        }
    }
}

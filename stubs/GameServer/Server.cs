// Stand-in for the game's servers: one listener on 127.0.0.1 that plays the login, game, chat and arena server.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Every role shares one port: the login reply's server_info and chatting_server_info point
    /// back at the address and port the client reached, and every command is answered on any
    /// connection.
    /// </summary>
    public class Server
    {
        public const int DefaultPort = 9000;
        public const string DefaultProtocolVersion = "1.17.0";

        public readonly string protocolVersion;
        public readonly Commands commands = new Commands();

        readonly TcpListener _listener;
        readonly List<Session> _sessions = new List<Session>();

        public Server(int port, string protocolVersion)
        {
            this.protocolVersion = protocolVersion;
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// The port listened on; with port 0 given, the one the system picked.
        /// </summary>
        public int port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// The open connections, for the notifies to other players.
        /// </summary>
        public List<Session> Sessions()
        {
            lock (_sessions) return new List<Session>(_sessions);
        }

        public void Start()
        {
            _listener.Start();
            var thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_sessions)
            {
                foreach (Session session in _sessions) session.Close();
                _sessions.Clear();
            }
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Stop closed the listener.
                    return;
                }

                var session = new Session(this, client);
                lock (_sessions) _sessions.Add(session);
                var thread = new Thread(() =>
                {
                    session.Run();
                    lock (_sessions) _sessions.Remove(session);
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }
}

// Stand-in for the game's servers: the console start. Usage: GameServer [--port N] [--protocol VERSION]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = Server.DefaultPort;
            string protocolVersion = Server.DefaultProtocolVersion;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--protocol") protocolVersion = args[++i];
            }

            var server = new Server(port, protocolVersion);
            server.Start();
            Console.WriteLine("GameServer listening on 127.0.0.1:" + server.port + ", protocol " + protocolVersion);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

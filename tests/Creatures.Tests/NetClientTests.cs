using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using creatures;
using NorreNor;
using UnityEngine;
using Xunit;
using ErrorCode = NorreNor.ErrorCode;

namespace Creatures.Tests
{
    /// <summary>
    /// NetClient against the GameServer stand-in on a free loopback port, pumped by the frame loop.
    /// </summary>
    [Collection("Player")]
    public class NetClientTests : IDisposable
    {
        readonly GameServer.Server _server = new GameServer.Server(0, "1.17.0");

        /// <summary>
        /// Plays NetHandler's part: pumps FrameMove every frame and records what it delivers.
        /// </summary>
        class Listener : MonoBehaviour, INetClientEvent, IRmiStub
        {
            public NetClient client;
            public ErrorCode? joined;
            public string left;
            public readonly Dictionary<int, Response> replies = new Dictionary<int, Response>();

            void Update() { StartCoroutine(client.FrameMove()); }
            public void OnJoinServerComplete(ErrorCode error_code) { joined = error_code; }
            public void OnLeaveServer(string error_info) { left = error_info; }
            public bool ProcessReceivedMessage(ReceivedMessage msg) { replies[msg.rmi_id] = Response.Deserialize(msg.buffer); return true; }
            public void OnError(string error_info) {}
            public void OnWarning(string error_info) {}
            public void OnInfomation(string error_info) {}
            public void OnException(string error_info) {}
            public void OnNoRmiProcessed(int rmi_id) {}
        }

        public NetClientTests()
        {
            Player.Reset();
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            Player.Reset();
        }

        static void RunUntil(Func<bool> done)
        {
            for (int frame = 0; frame < 5000 && !done(); frame++)
            {
                Thread.Sleep(1);
                Player.Frame();
            }
            Assert.True(done());
        }

        Listener Connect(string protocolVersion)
        {
            var gameObject = new GameObject("net");
            Listener listener = gameObject.AddComponent<Listener>();
            listener.client = gameObject.AddComponent<NetClient>();
            listener.client.event_delegate = listener;
            listener.client.AttachStub(listener);
            listener.client.Connect("127.0.0.1", _server.port, protocolVersion);
            RunUntil(() => listener.joined != null);
            return listener;
        }

        static Response Call(Listener listener, C2S_Command command, Request request)
        {
            var stream = new MemoryStream();
            Request.Serialize(stream, request);
            Assert.True(listener.client.Send((int)HostIDType.kHostID_Server, (int)command, EncryptionMode.kNone, stream));
            RunUntil(() => listener.replies.ContainsKey((int)command));
            Response reply = listener.replies[(int)command];
            listener.replies.Remove((int)command);
            return reply;
        }

        [Fact]
        public void NewGuestIsCreatedAndServedItsStartingAccount()
        {
            Listener listener = Connect("1.17.0");
            Assert.Equal(ErrorCode.kOk, listener.joined);
            Assert.Equal(ConnectionState.kConnected, listener.client.connection_state);

            var guest = new Request();
            guest.sns_id = "guest-1";
            guest.sns_type = Request.SnsType.GUEST;
            Assert.Equal((int)creatures.ErrorCode.kInvalidUserId, Call(listener, C2S_Command.LOGIN, guest).error_code);
            Response created = Call(listener, C2S_Command.CREATE_USER, guest);
            Assert.Equal(0, created.error_code);
            Assert.Equal(_server.port, created.server_info.server_port);
            Assert.Equal(created.server_info.user_id, Call(listener, C2S_Command.LOGIN, guest).server_info.user_id);

            Response.MyInfo info = Call(listener, C2S_Command.GET_MY_INFO, new Request()).my_info;
            Assert.Equal("Guest" + created.server_info.user_id, info.nickname);
            Assert.Equal(_server.commands.AccountOf(created.server_info.user_id).gold, info.gold);
            List<Creature> owned = Call(listener, C2S_Command.GET_CREATURE_LIST, new Request()).creature_list;
            Assert.Equal(GameServer.Account.StartingCreatureDataIds, owned.ConvertAll(creature => creature.creature_data_id).GetRange(0, GameServer.Account.StartingCreatureDataIds.Length));
            Assert.Equal(owned[0].creature_id, info.decks[0].creature1_id);
        }

        [Fact]
        public void WrongProtocolVersionJoinsWithMismatchAndEveryCommandFails()
        {
            Listener listener = Connect("0.0.1");
            Assert.Equal(ErrorCode.kInternalVersionMismatch, listener.joined);
            Assert.Equal((int)creatures.ErrorCode.kInvalidVersion, Call(listener, C2S_Command.LOGIN, new Request()).error_code);
        }

        [Fact]
        public void ServerGoneEndsInLeave()
        {
            Listener listener = Connect("1.17.0");
            _server.Stop();
            RunUntil(() => listener.left != null);
            Assert.Equal(ConnectionState.kDisconnected, listener.client.connection_state);
        }
    }
}

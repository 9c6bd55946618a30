/*
 * Checks NetClient against a GameServer on a loopback port, pumped by Player's frame loop. A
 * Listener component takes NetHandler's place: it receives the join and leave events and runs
 * FrameMove every frame. The "Player" collection keeps these tests from running alongside others
 * in that collection, since Player is shared static state that the constructor and Dispose reset.
 * Connect waits for a join result, and the test then stops the server and waits for the leave
 * event.
 */
using System;
using System.Threading;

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

            /// <summary>
            /// Starts one FrameMove coroutine on each frame; this is what makes the client process
            /// its network traffic under Player.Frame.
            /// </summary>
            void Update() { StartCoroutine(client.FrameMove()); }
            public void OnJoinServerComplete(ErrorCode error_code) { joined = error_code; }
            public void OnLeaveServer(string error_info) { left = error_info; }
            /// <summary>
            /// Reports every received message as handled.
            /// </summary>
            public bool ProcessReceivedMessage(ReceivedMessage msg) { return true; }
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

        /// <summary>
        /// Same frame-pumping wait as in the login tests: at most 5000 frames of 1 ms each, then it
        /// asserts that the condition holds.
        /// </summary>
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
            // The listener receives both the client's events and its RPC calls. Both must be
            // attached before Connect so that the first results reach it.
            listener.client = gameObject.AddComponent<NetClient>();
            listener.client.event_delegate = listener;
            listener.client.AttachStub(listener);
            listener.client.Connect("127.0.0.1", _server.port, protocolVersion);
            // Waits for any join result, whether success or an error code.
            RunUntil(() => listener.joined != null);
            return listener;
        }

        [Fact]
        public void ServerGoneEndsInLeave()
        {
            Listener listener = Connect("1.17.0");
            // Stopping the server while the client is connected must reach OnLeaveServer and leave
            // the client disconnected.
            _server.Stop();
            RunUntil(() => listener.left != null);
            Assert.Equal(ConnectionState.kDisconnected, listener.client.connection_state);
        }
    }
}

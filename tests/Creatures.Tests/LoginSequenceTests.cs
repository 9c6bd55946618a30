/*
 * Runs the login path of LoginManager and RequestGameInfoProcessor against a GameServer on
 * loopback, one frame at a time. Each test resets Player, points it at the test resources and a
 * fresh temporary folder, and starts the server; Dispose stops the server and resets Player again.
 */
using System;
using System.IO;
using System.Threading;

using NorreNor;
using UnityEngine;
using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// LoginManager and RequestGameInfoProcessor against the GameServer stand-in on a free
    /// loopback port, driven frame by frame.
    /// </summary>
    public class LoginSequenceTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the server take any free port, which is read back from _server.port. The
        /// version string is what the server expects from clients.
        /// </summary>
        readonly GameServer.Server _server = new GameServer.Server(0, "1.17.0");

        public LoginSequenceTests()
        {
            Player.Reset();
            Player.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            // A new temporary folder for each test, so that saved data from another test is never
            // read.
            Player.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            Player.Reset();
        }

        static void RunUntil(Func<bool> done)
        {
            // Up to 5000 frames, sleeping 1 ms in each so that network work can arrive. The assert
            // that follows fails the test if the condition never became true.
            for (int frame = 0; frame < 5000 && !done(); frame++) {
                Thread.Sleep(1);
                Player.Frame();
            }
            Assert.True(done());
        }

        void LogIn(string protocolVersion)
        {
            CreaturesConfig.DoResetLoginServerInfo("127.0.0.1", _server.port, protocolVersion);
            CreaturesConfig.InitializeLoginServerInfo();
            // A new guest id on every run, so each login creates a new account.
            GSingleton<AccountInfo>.instance.SetUserAccount("null", "guest-" + Guid.NewGuid(), creatures.Request.SnsType.GUEST);
            LoginManager.ConnectLoginServer();
        }

        [Fact]
        public void WrongProtocolVersionEndsInTheRestartPopup()
        {
            // A protocol version that differs from the server's must end in the restart popup,
            // with the login handler not logged in.
            LogIn("0.0.1");
            RunUntil(() => GlobalSystemPopup.popup != null && GlobalSystemPopup.popup.isOpen);

            Assert.Equal(Localization.Get("Title_ConnectError_Restart"), Player.FindByPath("GlobalSystemPopup/00_SystemSmallPopup(Clone)/01_Title").GetComponent<UILabel>().text);
            Assert.False(NetSingleton<LoginNetHandlder_Clone>.instance.isServerLogin);
        }
    }
}

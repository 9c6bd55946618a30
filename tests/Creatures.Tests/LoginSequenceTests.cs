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
        readonly GameServer.Server _server = new GameServer.Server(0, "1.17.0");

        public LoginSequenceTests()
        {
            Player.Reset();
            Player.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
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
            GSingleton<AccountInfo>.instance.SetUserAccount("null", "guest-" + Guid.NewGuid(), creatures.Request.SnsType.GUEST);
            LoginManager.ConnectLoginServer();
        }

        [Fact]
        public void NewGuestLogsInAndLoadsItsStartingAccount()
        {
            bool isInContents = false;
            LoginManager._callbackGoToCotentsScene = () => isInContents = true;
            LogIn("1.17.0");
            // A new player is offered the tutorial; the prologue then goes on to the game server.
            RunUntil(() => GlobalSystemPopup.popup != null && GlobalSystemPopup.popup.isOpen);
            LoginManager.ConnectGameServer();
            RunUntil(() => isInContents);

            var processor = new GameObject("Loading").AddComponent<RequestGameInfoProcessor>();
            processor.StartProcess(null);
            RunUntil(() => processor.isCompleteProcess && !NetClient.isAnyWaiting);

            StorageUser user = GSingleton<StorageUser>.instance;
            Assert.Equal("Guest" + user.userId, user.nickName);
            Assert.Equal(_server.commands.AccountOf(user.userId).gold, user.gold);
            Assert.Equal(GameServer.Account.StartingCreatureDataIds, Array.ConvertAll(FormationDeck.current.creaturesInDeck, creature => creature.tableIndex));
        }

        [Fact]
        public void WrongProtocolVersionEndsInTheRestartPopup()
        {
            LogIn("0.0.1");
            RunUntil(() => GlobalSystemPopup.popup != null && GlobalSystemPopup.popup.isOpen);

            Assert.Equal(Localization.Get("Title_ConnectError_Restart"), Player.FindByPath("GlobalSystemPopup/00_SystemSmallPopup(Clone)/01_Title").GetComponent<UILabel>().text);
            Assert.False(NetSingleton<LoginNetHandlder_Clone>.instance.isServerLogin);
        }
    }
}

using System.IO;

using UnityEngine;
using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The program's start, driven by commands as a player drives it, against the GameServer
    /// stand-in on a free loopback port.
    /// </summary>
    public class StartTests : System.IDisposable
    {
        const string GuestLogin = "click UI Root/LoginBoxDefault/BtnGuestLogin\n";
        const string Confirm = "click GlobalSystemPopup/00_SystemSmallPopup(Clone)/03_DoneButton\n";

        readonly GameServer.Server _server = new GameServer.Server(0, GameServer.Server.DefaultProtocolVersion);
        readonly string _save = Directory.CreateTempSubdirectory().FullName;

        public StartTests()
        {
            Player.Reset();
            Player.ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "Resources");
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            Player.Reset();
        }

        string Run(string commands)
        {
            Player.Reset();
            var output = new StringWriter();
            Program.Run(new[] { "--server", "127.0.0.1:" + _server.port, "--save", _save }, new StringReader(commands), output);
            return output.ToString();
        }

        [Fact]
        public void NewGuestReachesTheLobbyAndTheNextStartLogsTheSameGuestIn()
        {
            Run(GuestLogin + Confirm);
            StorageUser user = GSingleton<StorageUser>.instance;
            Assert.Equal(SceneList.Contents.ToString(), Application.loadedLevelName);
            Assert.Equal("Guest" + user.userId, user.nickName);
            Assert.Equal(GameServer.Account.StartingGold, user.gold);
            Assert.Equal(GameServer.Account.StartingGem, user.gem);
            int userId = user.userId;

            Run(GuestLogin);
            Assert.Equal(SceneList.Contents.ToString(), Application.loadedLevelName);
            Assert.Equal(userId, GSingleton<StorageUser>.instance.userId);
        }

        [Fact]
        public void WithoutTheServerTheStartEndsInTheConnectionErrorPopup()
        {
            _server.Stop();
            string screen = Run(GuestLogin + Confirm + "frames 600\nscreen\n");
            Assert.Contains("label GlobalSystemPopup/00_SystemSmallPopup(Clone)/01_Title = " + Localization.Get("Title_ConnectError_Restart"), screen);
        }
    }
}

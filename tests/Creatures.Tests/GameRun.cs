using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Creatures.Tests
{
    /// <summary>
    /// The program's own start (Creatures.dll in its own process, as a player runs it), fed
    /// commands on standard input, against the server stand-in on a free loopback port. Each Play
    /// is one start with the same save folder.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public const string GuestLogin = "click UI Root/LoginBoxDefault/GuestLogin";
        public const string ConfirmPopup = "click UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/03_DoneButton";
        public const string TutorialButton = "click UI Root/TutorialUI(Clone)/Button";
        public const string MainTab = "click UI Root/LayoutRoot/ContentsTabView/001_MainButton";

        public readonly GameServer.Server server = new GameServer.Server(0, "1.17.0");
        /// <summary>
        /// The player's saved files: the device. Another folder is another device.
        /// </summary>
        public string saveFolder = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// More settings of the program, e.g. "--nation", "USA".
        /// </summary>
        public string[] settings = new string[0];
        readonly int _port;

        /// <summary>
        /// Another device against the same server stand-in: its own save folder, another guest.
        /// </summary>
        public GameRun(GameRun sameServer)
        {
            server = sameServer.server;
            _port = sameServer._port;
        }

        public GameRun(bool withServer = true)
        {
            if (withServer)
            {
                server.Start();
                _port = server.port;
            }
            else
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                _port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
            }
        }

        /// <summary>
        /// A new guest from the title to the lobby: sign in, confirm the guest, answer the
        /// tutorial prompt.
        /// </summary>
        public string PlayFromNewGuest(params string[] commands)
        {
            string[] all = new string[commands.Length + 3];
            all[0] = GuestLogin;
            all[1] = ConfirmPopup;
            all[2] = ConfirmPopup;
            commands.CopyTo(all, 3);
            return Play(all);
        }

        /// <summary>
        /// The day's attendance and welcome rewards that a new guest's first lobby opens with.
        /// </summary>
        public static readonly string[] Welcome =
        {
            "click UI Root/Popups/070_DailyRewardPopup/03_DoneButton",
            "click UI Root/Popups/020_PortraitSmallPopup/03_DoneButton",
            "click UI Root/Popups/404_NewUserDailyRewardpopup/99_CancelButton",
            "click UI Root/Popups/020_PortraitSmallPopup/03_DoneButton",
        };

        /// <summary>
        /// A new guest's first lobby, past the welcome and its first tutorial (FirstContents), which
        /// leads to the shop; back in the lobby, whose next tutorial (TutorialContinue) points there
        /// again until the first draws are done.
        /// </summary>
        public string PlayInLobby(params string[] commands)
        {
            return PlayFromNewGuest(Welcome.Concat(new[] { TutorialButton, MainTab, TutorialButton, MainTab }).Concat(commands).ToArray());
        }

        /// <summary>
        /// The first lobby's tutorials followed by their arrows: the shop's free CP summon and free
        /// first summon (FirstCpGamble, FirstGemGamble), the team's leader (FirstCreatureDeck), the
        /// story (FirstEnterDungeon, then TutorialDungeonContinue01), back to the lobby, which does
        /// not run the last one again.
        /// </summary>
        public static readonly string[] BeginnerTutorials =
        {
            TutorialButton, TutorialButton,
            "click UI Root/Popups/061_ShopPopup/06_TabList/03_Tab", "click UI Root/Popups/061_ShopPopup/999_List/521000121", ConfirmPopup,
            "frames 300", "click UI Root/Popups/105_RaidGambleDirectionPopup/03_DoneButton", "click UI Root/Popups/061_ShopPopup/99_CancelButton", MainTab,
            TutorialButton, TutorialButton,
            "click UI Root/Popups/061_ShopPopup/999_List/521000132", ConfirmPopup,
            "frames 300", "click UI Root/Popups/101_GambleDirectionPopup/04_Done", "click UI Root/Popups/061_ShopPopup/99_CancelButton", MainTab,
            TutorialButton, TutorialButton, "click UI Root/Popups/100_CreaturePopup/99_CancelButton", MainTab,
            TutorialButton, MainTab,
            TutorialButton, MainTab,
        };

        /// <summary>
        /// A new guest's lobby past the welcome and the first lobby's tutorials (BeginnerTutorials),
        /// with the two creatures they drew: no tutorial runs there until the story's first battle.
        /// </summary>
        public string PlayPastTheBeginnerTutorials(params string[] commands)
        {
            return PlayFromNewGuest(Welcome.Concat(BeginnerTutorials).Concat(commands).ToArray());
        }

        /// <summary>
        /// The top bar's AP charge: 50 action points bought for 5 gems in the charge shop.
        /// </summary>
        public static readonly string[] ChargeAP = { "click UI Root/LayoutRoot/TopUserInfoView/03_ChargeAP",
            "click UI Root/Popups/061_ShopPopup/999_List/521000211", ConfirmPopup, "click UI Root/Popups/061_ShopPopup/99_CancelButton" };

        /// <summary>
        /// Commands for COUNT clears of 1-1 by auto from the lobby, each exit back to it. Auto is off
        /// in a start's first battle and stays on after it: unless autoIsOn, the first clear turns it
        /// on (in 1-1's tutorial battle, a new player's first, a second dialogue follows).
        /// </summary>
        public static string[] ClearsOf1_1(int count, bool autoIsOn = false)
        {
            const string NextLine = "click DialogPopup/DialogPopup(Clone)/03_NextButton";
            string[] enter = { "click UI Root/LayoutRoot/Views/001_MainUIView/31_StoryDungeonButton",
                "click UI Root/LayoutRoot/Views/011_WorldMapView/00_WorldMapParent/WorldMap_203000001(Clone)/00_Region/00_Dungeon",
                "click UI Root/LayoutRoot/Views/012_SupporterSelectListViewer/01_StartButton", "frames 100", NextLine, NextLine };
            string[] auto = { "click UI Root/DungeonUI/21_AutoButton", "frames 100", NextLine, NextLine };
            string[] end = { "frames 4000", "click UI Root/DungeonUI/112_Popup_Result_Normal/07_ExitButton", "frames 300" };
            return Enumerable.Range(0, count).SelectMany(i => i == 0 && !autoIsOn ? enter.Concat(auto).Concat(end) : enter.Concat(end)).ToArray();
        }

        /// <summary>
        /// A line that no command of the game starts with: the game answers it "unknown command".
        /// </summary>
        const string WaitMarker = "wait-marker";

        /// <summary>
        /// One start fed the commands. "wait MS" is none of the game's: as a player waits on the
        /// server (a ranked search's match), no more is written until the game has run the commands
        /// before it (it answers the marker line) and MS milliseconds have passed.
        /// </summary>
        public string Play(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = saveFolder,
            };
            foreach (string argument in new[] { Path.Combine(AppContext.BaseDirectory, "Creatures.dll"), "--server", "127.0.0.1:" + _port, "--save", saveFolder })
                start.ArgumentList.Add(argument);
            foreach (string argument in settings)
                start.ArgumentList.Add(argument);
            using (Process game = Process.Start(start))
            {
                game.ErrorDataReceived += (sender, line) => { };
                game.BeginErrorReadLine();
                var screen = new StringBuilder();
                var marked = new SemaphoreSlim(0);
                game.OutputDataReceived += (sender, line) =>
                {
                    if (line.Data == null)
                        return;
                    lock (screen)
                        screen.Append(line.Data).Append('\n');
                    if (line.Data == "unknown command: " + WaitMarker)
                        marked.Release();
                };
                game.BeginOutputReadLine();
                foreach (string command in commands)
                {
                    game.StandardInput.Write((command.StartsWith("wait ") ? WaitMarker : command) + "\n");
                    if (!command.StartsWith("wait "))
                        continue;
                    game.StandardInput.Flush();
                    marked.Wait(120000);
                    Thread.Sleep(int.Parse(command.Substring(5)));
                }
                game.StandardInput.Close();
                if (!game.WaitForExit(120000))
                    game.Kill();
                game.WaitForExit();
                lock (screen)
                    return screen.ToString();
            }
        }

        public void Dispose()
        {
            server.Stop();
        }
    }
}

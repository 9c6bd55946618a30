using System;
using System.IO;
using UnityEngine;

using Creatures;

/// <summary>
/// The start: the host's part of Unity. It reads the settings (--server HOST:PORT, --save DIR, --nation
/// NATION: the service nation of the build, default KOR, --market MARKET: the store it sells through, default GOOGLE),
/// points the login server at them, builds each scene's root objects from its view file
/// Resources/Scenes/NAME.prefab.txt as the scene would have held them, and runs the frame loop on
/// the text commands of standard input.
/// </summary>
public static class Program
{
    public const string DefaultServer = "127.0.0.1:9000";

    public static void Main(string[] args)
    {
        Run(args, Console.In, Console.Out);
    }

    public static void Run(string[] args, TextReader input, TextWriter output)
    {
        string server = DefaultServer;
        CreaturesConfig.MarketPlatform = MarketPlatform.GOOGLE;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--server") server = args[++i];
            else if (args[i] == "--save") Player.PersistentDataPath = Path.GetFullPath(args[++i]);
            else if (args[i] == "--nation") CreaturesConfig.serviceNation = Enum.Parse<ServiceNations>(args[++i]);
            else if (args[i] == "--market") CreaturesConfig.MarketPlatform = Enum.Parse<MarketPlatform>(args[++i]);
        }

        CreaturesConfig._connectTarget = ConnectTarget.develope;
        CreaturesConfig.InitializeLoginServerInfo();
        int colon = server.LastIndexOf(':');
        CreaturesConfig.DoResetLoginServerInfo(server.Substring(0, colon), int.Parse(server.Substring(colon + 1)), CreaturesConfig._protocolVersion);

        NGUIScreen.Register();
        Player.Busy = () => NorreNor.NetClient.isAnyWaiting;
        Player.Awaiting = () => NorreNor.NetClient.isAnyWaitingOnArrival;
        Player.SceneLoader = LoadScene;
        LoadScene(SceneList.Title.ToString());
        Player.Run(input, output);
    }

    /// <summary>
    /// The Logo scene (where a restart goes) holds only the logo, an engine asset, and goes on to
    /// Title. The Prologue scene holds only its film, an engine asset: at its end the scene goes on
    /// to the game server.
    /// </summary>
    static void LoadScene(string name)
    {
        GameObject scene = Resources.Load<GameObject>("Scenes/" + name);
        foreach (Transform root in scene.transform)
        {
            GameObject made = UnityEngine.Object.Instantiate(root.gameObject);
            made.name = root.name;
            // The battle's processor is in its place in the scene: its Start, which initializes
            // DungeonUI, runs before the Starts of the UI below it.
            if (made.name == "DungeonProcessor")
                made.AddComponent(DungeonProcessorOf(GSingleton<StorageDungeon>.instance.dungeonProcessorType));
        }

        if (name == SceneList.Logo.ToString())
            SceneChanger.ChangeSceneDirect(SceneList.Title);
        else if (name == SceneList.Prologue.ToString())
            LoginManager.ConnectGameServer();
    }

    /// <summary>
    /// The Dungeon scene's processor is the one of the battle's kind.
    /// </summary>
    static Type DungeonProcessorOf(DungeonProcessorType type)
    {
        switch (type)
        {
            case DungeonProcessorType.TutorialDungeon: return typeof(DungeonProcessorTutorial);
            case DungeonProcessorType.ArenaDungeon: return typeof(DungeonProcessorPvP);
            case DungeonProcessorType.ReplayDungeon: return typeof(DungeonProcessorReplay);
            case DungeonProcessorType.ChallengeArenaDungeon: return typeof(DungeonProcessorChallengeArena);
        }
        return typeof(DungeonProcessor);
    }
}

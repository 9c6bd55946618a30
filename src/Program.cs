using System.IO;
using Creatures;
using UnityEngine;

/// <summary>
/// The host's part of Unity: the settings, the login server, the root objects of each scene,
/// and the frame loop driven by commands on standard input.
/// Settings: --server HOST:PORT (the login server; default 127.0.0.1:9000, the server
/// stand-in's), --save DIR (the save folder; default save/ under the working folder).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Run(args, System.Console.In, System.Console.Out);
    }

    public static void Run(string[] args, TextReader input, TextWriter output)
    {
        string[] server = { "127.0.0.1", "9000" };
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--server")
                server = args[i + 1].Split(':');
            else if (args[i] == "--save")
                Player.PersistentDataPath = Path.GetFullPath(args[i + 1]);
        }
        // The client's protocol version, the one CreaturesConfig gives its live servers.
        CreaturesConfig.DoResetLoginServerInfo(server[0], int.Parse(server[1]), "1.17.0");

        NGUIScreen.Register();
        Player.SceneLoader = LoadScene;
        Player.Busy = () => NorreNor.NetClient.isAnyWaiting;
        SceneChanger.ChangeSceneDirect(SceneList.Title);
        Player.Run(input, output);
    }

    /// <summary>
    /// The root objects the scene held; what they look up by name is made on the lookup. The
    /// run starts in the Logo scene, which goes on to Title. Contents, Dungeon, Create and
    /// Prologue hold no object yet: their classes are not in the build.
    /// </summary>
    static void LoadScene(string scene)
    {
        switch (scene)
        {
            case "Logo":
                SceneChanger.ChangeSceneDirect(SceneList.Title);
                break;
            case "Title":
                GameObject.Find("UI Root/LoginBoxDefault").AddComponent<LoginBoxPopup>();
                GameObject.Find("PatchDownloadController/PatchPopup").SetActive(false);
                GameObject.Find("PatchDownloadController/PatchErrorlPopup").SetActive(false);
                GameObject.Find("PatchDownloadController").AddComponent<PatchDownloadController>();
                break;
            case "Loading":
                GameObject loader = new GameObject("SceneLoader");
                loader.AddComponent<RequestGameInfoProcessor>();
                loader.AddComponent<SceneLoader>();
                break;
        }
    }
}

// Stand-in for Unity's UnityEngine.Application: platform and save folder from the Player settings, quit and level loads for the frame loop.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return Player.Platform; }
        }

        public static bool isEditor
        {
            get { return Player.Platform == RuntimePlatform.WindowsEditor || Player.Platform == RuntimePlatform.OSXEditor; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>The folder of Player.PersistentDataPath, made when first asked for.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Player.PersistentDataPath);
                return Player.PersistentDataPath;
            }
        }

        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>Ends the frame loop.</summary>
        public static void Quit()
        {
            Player.QuitRequested = true;
        }

        /// <summary>
        /// At the end of the frame destroys every root object not kept by DontDestroyOnLoad and asks
        /// Player.SceneLoader for the new scene's objects.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Player.pendingLevel = name;
        }

        /// <summary>No browser here: the URL is recorded in Player.LastOpenedUrl and printed.</summary>
        public static void OpenURL(string url)
        {
            Player.LastOpenedUrl = url;
            Player.Output.WriteLine("open url: " + url);
        }
    }
}

// Engine stand-in: UnityEngine.Application, Screen and SystemInfo. The platform is Android on a
// device (not the editor); the data paths, the network state and the device language are set by the host.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static string _dataPath = "", _persistentDataPath = "", _streamingAssetsPath = "";
        internal static NetworkReachability _reachability = NetworkReachability.NotReachable;
        internal static SystemLanguage _language = SystemLanguage.English;
        internal static RuntimePlatform _platform = RuntimePlatform.Android;
        internal static bool _quit;

        public static string dataPath { get { return _dataPath; } }
        public static string persistentDataPath { get { return _persistentDataPath; } }
        public static string streamingAssetsPath { get { return _streamingAssetsPath; } }
        public static string identifier { get { return "com.game.rhythm"; } }
        public static string version { get; internal set; } = "1.0.0";
        public static NetworkReachability internetReachability { get { return _reachability; } }
        /// <summary>
        /// This is always false here, unlike Unity, which reports true when running inside the
        /// editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return _platform; } }
        public static SystemLanguage systemLanguage { get { return _language; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The URL is only recorded in EngineHost.OpenedUrls and logged. Unity hands it to the
        /// system to open.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); Debug.Log("Application.OpenURL " + url); }
        /// <summary>
        /// Quit only raises the _quit flag and logs, whereas Unity shuts the player down.
        /// </summary>
        public static void Quit() { _quit = true; Debug.Log("Application.Quit"); }
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }

        internal static void ResetEvents() { logMessageReceived = null; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920, while Unity reports the current screen resolution.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Phone"; } }
        /// <summary>One id a device, as on Android (32 hex digits); a device here is its persistent-data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            // The id is the lowercase hex MD5 of persistentDataPath, so it stays the same for as
            // long as that path does, rather than coming from the device.
            get { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Application.persistentDataPath))).ToLowerInvariant(); }
        }
    }
}

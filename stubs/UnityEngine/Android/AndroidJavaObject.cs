// Engine stand-in: UnityEngine.AndroidJavaObject and AndroidJavaClass. They stand for the device and
// the game's Android activity (com.unity3d.player.UnityPlayer's currentActivity). Each call is logged
// ("Android: ...") and answers the empty value of its type ("" for a string, a new object for an
// AndroidJavaObject), except the device's song list: the activity's listcount and getMusic(i) give the
// number and the full paths of the audio files in the music folder (persistentDataPath/Music), in name
// order; and GetPermission (storage) answers true, as a device whose user has granted the permission.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private static readonly string[] audioExtensions = { ".mp3", ".wav", ".ogg", ".m4a", ".aac", ".flac", ".wma", ".amr" };

        /// The device's music folder, whose audio files are the device's songs: persistentDataPath/Music.
        private static string MusicFolder { get { return Path.Combine(Application.persistentDataPath, "Music"); } }

        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("Android: new " + className + "(" + Join(args) + ")");
        }

        internal AndroidJavaObject(string className, bool quiet) { this.className = className; }

        public void Call(string methodName, params object[] args) { Answer<object>("Call", methodName, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>("Call", methodName, args); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>("CallStatic", methodName, args); }
        public FieldType Get<FieldType>(string fieldName) { return Answer<FieldType>("Get", fieldName, null); }
        public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>("GetStatic", fieldName, null); }

        public void Dispose() { }

        private T Answer<T>(string kind, string member, object[] args)
        {
            Debug.Log("Android: " + className + "." + kind + " " + member + (args == null ? "" : "(" + Join(args) + ")"));
            object value = null;
            if (member == "listcount") value = Songs().Length;
            else if (member == "getMusic" && args != null && args.Length > 0 && args[0] is int i) value = Songs().ElementAtOrDefault(i) ?? "";
            else if (member == "GetPermission") value = true;
            if (value is T known) return known;
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member == "currentActivity" ? "com.unity3d.player.UnityPlayerActivity" : member, true);
            if (typeof(T).IsArray) return (T)(object)Array.CreateInstance(typeof(T).GetElementType(), 0);
            return default(T);
        }

        /// <summary>Full paths of the audio files under the music folder, in name order.</summary>
        private static string[] Songs()
        {
            string folder = MusicFolder;
            if (!Directory.Exists(folder)) return new string[0];
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Where(f => audioExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        private static string Join(object[] args)
        {
            return args == null ? "" : string.Join(", ", args.Select(a => a is Array arr ? "[" + string.Join(", ", arr.Cast<object>()) + "]" : Convert.ToString(a)));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { Debug.Log("Android: class " + className); }
    }
}

// Engine stand-in: the host's side of the engine (no Unity API). The Player and the tests use it to set
// up a fresh world, build scenes, feed input, run frames and read the log.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public struct LogEntry
        {
            public LogType type;
            public string message;
            public override string ToString() { return type + ": " + message; }
        }

        public static readonly List<LogEntry> Log = new List<LogEntry>();
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>The project's Resources folder.</summary>
        public static string ResourcesPath { get; private set; }
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly List<Assembly> programAssemblies = new List<Assembly>();
        private static readonly Dictionary<FieldInfo, object> staticsAtStart = new Dictionary<FieldInfo, object>();

        /// <summary>A fresh world, as a new launch of the program: every object gone, the given folders as
        /// the data paths, the program's statics back at their start values.</summary>
        public static void Reset(string persistentDataPath, string streamingAssetsPath, string resourcesPath, params Assembly[] program)
        {
            World.Reset();
            Coroutines.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Input.Reset();
            PlayerPrefs.Forget();
            Application.ResetEvents();
            Log.Clear();
            OpenedUrls.Clear();
            sceneBuilders.Clear();
            Time._time = 0;
            Time._frameCount = 0;
            Application._persistentDataPath = persistentDataPath;
            Application._streamingAssetsPath = streamingAssetsPath;
            Application._dataPath = System.IO.Path.GetDirectoryName(resourcesPath ?? "");
            Application._reachability = NetworkReachability.NotReachable;
            Application._quit = false;
            GUI.clicks.Clear();
            ResourcesPath = resourcesPath;
            System.IO.Directory.CreateDirectory(persistentDataPath);
            foreach (Assembly a in program) ResetStatics(a);
        }

        /// <summary>Puts the static fields of the program's types back to their values at the first
        /// reset (collections get their first contents again), as a new process would have them.</summary>
        private static void ResetStatics(Assembly a)
        {
            bool first = !programAssemblies.Contains(a);
            if (first) programAssemblies.Add(a);
            foreach (Type t in a.GetTypes())
            {
                if (t.IsGenericTypeDefinition) continue;
                if (first) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral) continue;
                    object value = f.GetValue(null);
                    if (first) { staticsAtStart[f] = Snapshot(value); continue; }
                    object start;
                    if (!staticsAtStart.TryGetValue(f, out start)) continue;
                    if (start is Tuple<System.Collections.IList, System.Collections.IList> list)
                    {
                        list.Item1.Clear();
                        foreach (object x in list.Item2) list.Item1.Add(x);
                        if (!f.IsInitOnly) f.SetValue(null, list.Item1);
                    }
                    else if (start is Tuple<System.Collections.IDictionary, System.Collections.IDictionary> dict)
                    {
                        dict.Item1.Clear();
                        foreach (System.Collections.DictionaryEntry x in dict.Item2) dict.Item1.Add(x.Key, x.Value);
                        if (!f.IsInitOnly) f.SetValue(null, dict.Item1);
                    }
                    else if (!f.IsInitOnly) f.SetValue(null, start);
                }
            }
        }

        private static object Snapshot(object value)
        {
            if (value is System.Collections.IList l && !(value is Array))
            {
                var copy = new System.Collections.ArrayList();
                foreach (object x in l) copy.Add(x);
                return Tuple.Create(l, (System.Collections.IList)copy);
            }
            if (value is System.Collections.IDictionary d)
            {
                var copy = new System.Collections.Hashtable();
                foreach (System.Collections.DictionaryEntry x in d) copy.Add(x.Key, x.Value);
                return Tuple.Create(d, (System.Collections.IDictionary)copy);
            }
            return value;
        }

        public static NetworkReachability InternetReachability
        {
            get { return Application._reachability; }
            set { Application._reachability = value; }
        }

        public static SystemLanguage SystemLanguage
        {
            get { return Application._language; }
            set { Application._language = value; }
        }

        public static bool QuitRequested { get { return Application._quit; } }

        /// <summary>What a scene holds: the host builds it when the scene loads.</summary>
        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        internal static void BuildScene(string name)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build)) return;
            try { build(); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Loads a scene at once, as the engine loads the first scene of the build.</summary>
        public static void LoadFirstScene(string name) { SceneManager.Load(name); }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (Time._frameCount > 0) Time._time += Time.Step;
            Time._frameCount++;
            Input.NextFrame();
            SceneManager.Process();
            EventSystems.EventSystem.ProcessInput();
            World.StartAndUpdate();
            World.RunInvokes();
            Coroutines.Resume(false);
            World.LateUpdate();
            GUI.BeginFrame();
            World.OnGUI();
            GUI.EndFrame();
            Coroutines.Resume(true);
            World.ProcessDestroyQueue();
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void RunSeconds(float seconds) { Run(Mathf.CeilToInt(seconds / Time.Step)); }

        /// <summary>Runs frames until the condition holds; false if it never did within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 60 * 60)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>A touch at a screen point: it begins in the next frame and ends in the one after.</summary>
        public static void Tap(Vector2 screenPosition)
        {
            QueueTouch(TouchPhase.Began, screenPosition);
            QueueTouch(TouchPhase.Ended, screenPosition);
        }

        public static void QueueTouch(TouchPhase phase, Vector2 screenPosition)
        {
            Input.queue.Enqueue(new Input.FrameInput { touches = new List<Touch> { new Touch { phase = phase, position = screenPosition } } });
        }

        public static void QueueKey(KeyCode key) { Input.queue.Enqueue(new Input.FrameInput { keys = new List<KeyCode> { key } }); }

        /// <summary>A frame without input, to space queued events.</summary>
        public static void QueueIdle() { Input.queue.Enqueue(new Input.FrameInput()); }

        /// <summary>Clicks the immediate-mode GUI button with this label in the next OnGUI pass.</summary>
        public static void ClickGUI(string label) { GUI.clicks.Add(label); }

        public static void ApplicationFocus(bool focus) { World.Broadcast("OnApplicationFocus", focus); }
        public static void ApplicationPause(bool pause) { World.Broadcast("OnApplicationPause", pause); }
        public static void ApplicationQuit() { World.Broadcast("OnApplicationQuit"); }

        internal static void AddLog(LogType type, string message, string stackTrace)
        {
            lock (Log) Log.Add(new LogEntry { type = type, message = message }); // the game logs from task threads too
            try { Application.RaiseLog(message, stackTrace, type); }
            catch (Exception e) { Log.Add(new LogEntry { type = LogType.Exception, message = e.ToString() }); }
        }
    }
}

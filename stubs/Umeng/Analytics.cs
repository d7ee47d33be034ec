// Stand-in for the Umeng analytics plug-in (Umeng.Analytics). There is no Umeng server: it records what it is
// given (the app key and channel, the session's pause/resume/kill, each event with its attributes) and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static string AppKey, ChannelId;
        public static bool LogEnabled, Paused, Killed;
        /// <summary>The events in the order given: name and attributes (an empty map for a plain event).</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();
        /// <summary>The session's life-cycle calls in the order given: "pause", "resume", "kill".</summary>
        public static readonly List<string> LifeCycle = new List<string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Debug.Log("[Umeng] start " + appKey + " channel " + channelId);
        }

        public static void SetLogEnabled(bool value) { LogEnabled = value; }
        public static void onPause() { Paused = true; LifeCycle.Add("pause"); Debug.Log("[Umeng] pause"); }
        public static void onResume() { Paused = false; LifeCycle.Add("resume"); Debug.Log("[Umeng] resume"); }
        public static void onKillProcess() { Killed = true; LifeCycle.Add("kill"); Debug.Log("[Umeng] kill process"); }

        public static void Event(string eventId) { Event(eventId, new Dictionary<string, string>()); }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            var copy = new Dictionary<string, string>(attributes);
            Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventId, copy));
            var text = eventId;
            foreach (var kv in copy) text += " " + kv.Key + "=" + kv.Value;
            Debug.Log("[Umeng] event " + text);
        }
    }
}

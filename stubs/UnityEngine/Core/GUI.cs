// Engine stand-in: the immediate-mode GUI (GUI, GUILayout, GUIStyle). Nothing is drawn; a button
// answers true in the OnGUI pass after the host clicked its label (EngineHost.ClickGUI).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor { get; set; } }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUILayoutOption { }

    public class GUI
    {
        internal static readonly List<string> clicks = new List<string>();
        private static readonly List<string> frameClicks = new List<string>();
        /// <summary>Host API: the labels shown in the last OnGUI pass.</summary>
        public static readonly List<string> Shown = new List<string>();

        internal static void BeginFrame()
        {
            frameClicks.Clear();
            frameClicks.AddRange(clicks);
            clicks.Clear();
            Shown.Clear();
        }

        internal static void EndFrame() { }

        internal static bool Clicked(string text)
        {
            Shown.Add(text);
            // Remove takes out only one queued click, so a label clicked twice answers true for
            // the first two buttons showing it in this pass.
            return frameClicks.Remove(text);
        }

        public static bool Button(Rect position, string text) { return Clicked(text); }
    }

    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Shown.Add(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Shown.Add(text); }
        public static void Space(float pixels) { }
        /// <summary>
        /// The size is dropped: the option is empty and lays out nothing, unlike Unity.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
    }
}

/*
 * Debug overlay with two immediate-mode buttons that call into Android through UnityPlayer's
 * current activity; any exception message is written to Texts instead of propagating.
 */
using UnityEngine;
using UnityEngine.UI;
public class tec : MonoBehaviour
{
    public Text Texts;

    /// <summary>
    /// OnGUI can run several times per frame, but GUI.Button returns true only for the event in
    /// which the click happens, so each handler runs once per tap.
    /// </summary>
    private void OnGUI()
    {
        if (GUI.Button(new Rect(150, 150, 450, 275), "创建快捷方式"))
        {
            try
            {
                SimpleLocalization.Instance.GetTextFixArabic("30 Diamonds reward is ready!");
                SimpleLocalization.Instance.GetTextFixArabic("Tap to claim now.");
                AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            catch (System.Exception e)
            {
                Texts.text = e.Message;
            }
        }

        if (GUI.Button(new Rect(0, 0, 450, 275), "test"))
        {
            try
            {
                AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                // Calls the Java method te on the current activity with no arguments.
                currentActivity.Call("te");
            }
            catch (System.Exception e)
            {
                Texts.text = e.Message;
            }
        }

    }
}

/*
 * Mirrors every Unity log message into the UI by spawning a pfb_LogText Text under parent, newest
 * first. It survives scene loads and subscribes to Application.logMessageReceived in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShowLogByGUI : MonoBehaviour
{
    private static ShowLogByGUI ins;
    private List<string> log = new List<string>();
    string logStr = "";
    Vector2 scrollPoistion = new Vector2(0, 0);

    private GUIStyle fontStyle;
    private bool show;
    private GUIStyle toggleStyle;
    int index = 0;
    private GameObject logTextPfb;
    public Transform parent;

    void Awake()
    {
        if (ins != null && ins != this)
        {
            Destroy(gameObject);
            return;
        }
        ins = this;
        DontDestroyOnLoad(this);
        Application.logMessageReceived += LogCallback;
        logTextPfb = Resources.Load<GameObject>("pfb_LogText");
    }
    private void OnDestroy()
    {
        Application.logMessageReceived -= LogCallback;
    }
    private void LogCallback(string condition, string stackTrace, LogType type)
    {
        Text text = GameObject.Instantiate<GameObject>(logTextPfb, parent).GetComponent<Text>();
        // Warnings are yellow and errors red, both with the stack trace; every other type, asserts
        // and exceptions included, keeps the prefab's colour and drops the trace.
        switch (type)
        {
            case LogType.Warning:
                text.color = Color.yellow;
                text.text = "\n=============" + type.ToString() + "\n" + condition + "\n---------------StackTrace\n" + stackTrace;
                break;
            case LogType.Error:
                text.color = Color.red;
                text.text = "\n=============" + type.ToString() + "\n" + condition + "\n---------------StackTrace\n" + stackTrace;
                break;
            default:
                text.text = "\n=============" + type.ToString() + "\n" + condition + "\n---------------StackTrace\n";
                break;
        }
        // Moving it to the first sibling puts the newest entry at the top of the list.
        text.transform.SetAsFirstSibling();
    }
}

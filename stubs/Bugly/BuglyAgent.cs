// Stand-in for the Bugly crash-reporting plug-in (global BuglyAgent). There is no Bugly server: it records the
// app id and, once its exception handler is on, each error and exception the game logs (as Bugly reports them
// from Application.logMessageReceived), and logs what it does.
using System.Collections.Generic;
using UnityEngine;

public static class BuglyAgent
{
    public static string AppId;
    public static bool ExceptionHandlerEnabled;
    /// <summary>The reports, as "type: message".</summary>
    public static readonly List<string> Reports = new List<string>();

    public static void InitWithAppId(string appId) { AppId = appId; Debug.Log("[Bugly] init " + appId); }

    public static void EnableExceptionHandler()
    {
        ExceptionHandlerEnabled = true;
        Application.logMessageReceived -= OnLog;
        Application.logMessageReceived += OnLog;
        Debug.Log("[Bugly] exception handler on");
    }

    private static void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Assert || type == LogType.Exception) Reports.Add(type + ": " + condition);
    }
}

/*
 * Wraps Unity's Social API for login, the leaderboard UI and score reports, and lives across
 * scenes. Leaderboard IDs arrive as XML through the "UpdateRankID" event and are parsed into
 * stageBoard, which maps keys such as "leaderboard_<stage name>" to platform IDs; score posting
 * and lookups derive that key from a stage name. connectState moves from None to Connecting, then
 * to Login or back to None. A successful login queues a Load task in dataHandleTaskList, and each
 * login result starts a coroutine that creates a shortcut once the menu scene is up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Xml;
public class DNBGameCenter : MonoBehaviour
{
    /// <summary>
    /// Connecting covers the time an Authenticate call is pending.
    /// </summary>
    public enum ConnectState
    {
        None,
        Connecting,
        Login
    }
    private enum DataHandleTaskState
    {
        Runing,
        Success,
        Fail,
        None
    }
    public enum DataHandleTaskType
    {
        Load,
        Save
    }
    public class DataHandleTask
    {
        public DataHandleTaskType type;
        public System.Action<bool> finish;
        public float startTime;
        public object[] paramArray;
    }
    public enum FileState
    {
        Opening,
        Close,
        Opened
    }
    public ConnectState connectState;
    private DataHandleTask nowTask;
    private bool sync;
    public List<DataHandleTask> dataHandleTaskList = new List<DataHandleTask>();
    private DataHandleTaskState nowDataHandleTaskState = DataHandleTaskState.None;
    /// <summary>
    /// Replaced whole by each UpdateRankID event; until then it is empty and every lookup fails
    /// with a log line.
    /// </summary>
    private Dictionary<string, string> stageBoard = new Dictionary<string, string>();
    private string saveFileName = "default";
    private string saveLog = "";
    private float saveTime = 120f;
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        EventHandler.RegisterEvent<string, StageConfig>("UpdateRankID", LoadLeaderboardID);
    }
    public void Init()
    {
    }
    void TryShowLeaderboardUI()
	{
		PushEventButton.PushEvent(PushEventButton.PushEventType.Rank.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "p", "203" } });

		// There is no Connecting case, so a tap during authentication does nothing.
		switch (connectState)
        {
            case ConnectState.None:
                Login();
                return;
            case ConnectState.Login:
                if (Facade.LogEnabled) Log("ShowLeaderboardUI");
                UnityEngine.Social.ShowLeaderboardUI();
                return;
        }
    }

    private void LoadCrownRank()
    {
        string key = "leaderboard_crown";
        string leaderboardId = "";
        if (!stageBoard.TryGetValue(key, out leaderboardId))
        {
            Log("not find stageboardid :" + key);
            return;
        }
        Debug.Log("DNBGameCenter Load Scores");
        Debug.Log("DNBGameCenter Load Scores2");
        // The loaded scores are only written to the log.
        UnityEngine.Social.LoadScores(leaderboardId, scores =>
        {
            if (scores.Length > 0)
            {
                Debug.Log("Got " + scores.Length + " scores");
                string myScores = "Leaderboard:\n";
                foreach (IScore score in scores)
                    myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                Debug.Log(myScores);
            }
            else
                Debug.Log("No scores loaded");
        });
    }
    private void TryShowStageLeaderboardUI(int stageID,string stageName)
    {
        switch (connectState)
        {
            case ConnectState.None:
                Login();
                return;
            case ConnectState.Login:
                if (Facade.LogEnabled) Log("ShowLeaderboardUI");
                // Example: "My Song (Live)" becomes "leaderboard_my_song__live_"; unlike the key
                // in PostStageScore2Leaderboard, apostrophes are kept.
                string key = "leaderboard_" + stageName.ToLower().Replace(' ','_').Replace('(','_').Replace(')','_');
                // The out argument reuses stageName, which holds the leaderboard ID after a hit.
                if (!stageBoard.TryGetValue(key, out stageName))
                {
                    Log("not find stageboardid :" + key);
                    return;
                }
                return;
        }
    }
    private void Login()
    {
        // With no network the state stays None and Authenticate is not called.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Log("Login NotReachable");
            return;
        }
        Log("Login");
        // Set before Authenticate so that LoginCallback can overwrite it.
        connectState = ConnectState.Connecting;
        try
        {
            UnityEngine.Social.localUser.Authenticate(LoginCallback);
        }
        catch (Exception e)
        {
            // Exceptions from Authenticate are logged and not rethrown.
            Debug.LogError(e);
        }
    }
    private void LoginCallback(bool success)
    {
        Log("login success:" + success.ToString());
        // Failure returns to None, so the next leaderboard tap tries to log in again.
        connectState = success ? ConnectState.Login : ConnectState.None;
        if (success)
        {
            dataHandleTaskList.Add(new DataHandleTask() { finish = null, paramArray = null, type = DataHandleTaskType.Load });
        }
        // The shortcut coroutine starts whether or not login succeeded.
        StartCoroutine(TaskCreateShortCut());
    }

    IEnumerator TaskCreateShortCut()
    {
        // Waits one frame, then until Facade is inited and in the menu scene.
        yield return null;
        while (!Facade.Instance.inited || Facade.Instance.gameState != Facade.GameState.MenuScene)
        {
            yield return null;
        }
        Facade.Instance.CreateShortCut();
        Debug.Log("TaskCreateShortCut Finished");
    }

    void Log(string msg)
    {
        Debug.Log("[DNBGameCenter] " + msg);
    }
    void LoadLeaderboardID(string xml, StageConfig stageConfig)
    {
        if (Facade.LogEnabled) Log("Call LoadLeaderboardID");
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver the parser does not fetch external resources the XML refers to.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        // Each <string name="key">id</string> element becomes one entry, name to inner text.
        XmlNodeList list = xmlDoc.GetElementsByTagName("string");

        stageBoard = new Dictionary<string, string>();
        for (int i = 0; i != list.Count; i++)
        {
            XmlElement element = list.Item(i) as XmlElement;
            // Dictionary.Add throws on a repeated name, which stops the parse and leaves
            // stageBoard partly filled.
            stageBoard.Add(element.GetAttribute("name"), element.InnerText);
            if (Facade.LogEnabled) Log("Name : " + element.GetAttribute("name"));
            if (Facade.LogEnabled) Log("ID:" + element.InnerText);
        }
    }

    void PostStageScore2Leaderboard(int stageID,string stageName,int score)
    {
        if (Facade.LogEnabled) Log("PostStageScore2Leaderboard :" + stageName + "   score:" + score);
        try
        {
            // Scores are reported only for an authenticated local user; otherwise only a log line
            // is written.
            if (UnityEngine.Social.localUser.authenticated)
            {
                Log("ReportScore");
                // Example: "Don't Stop (Live)" becomes "leaderboard_dont_stop__live_".
                string key = "leaderboard_" + stageName.ToLower().Replace(' ', '_').Replace("'","").Replace('(', '_').Replace(')', '_');
                if (!stageBoard.TryGetValue(key, out stageName))
                {
                    if (Facade.LogEnabled) Log("not find stageboardid :" + key);
                    return;
                }

                // stageName now holds the leaderboard ID, and the callback only logs the result.
                UnityEngine.Social.ReportScore(score, stageName, success => {
                    if (Facade.LogEnabled)
                    Log("PostStageScore2Leaderboard " + stageName + (success ? " Success" : " Fail"));
                });
            }
            else
            {
                if (Facade.LogEnabled) Log("PostStageScore2Leaderboard failed");
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }

    }

    private void jd(int a)
    {
        // Stage name "crown" yields the key "leaderboard_crown", the same key LoadCrownRank reads.
        PostStageScore2Leaderboard(0, "crown", a);
    }

}

/*
 * Measures frame rate over fixed real-time intervals and draws it with IMGUI. Between the
 * StartRecordFPS and EndRecordFPS events, it also collects each reading for a timestamped text
 * file.
 */
using UnityEngine;
using System.Text;
using System;

public class ShowFPS : MonoBehaviour
{
    public float f_UpdateInterval = 0.5f;

    StringBuilder sb = new StringBuilder();
    float f_LastInterval;
    int i_Frames = 0;

    float f_Fps;
    // Use this for initialization
    void Start()
    {
        // Reserves room up front so appending readings rarely reallocates.
        sb.Capacity = 10000;
        DontDestroyOnLoad(this.gameObject);
        f_LastInterval = Time.realtimeSinceStartup;
        i_Frames = 0;

        fontStyle = new GUIStyle();
        fontStyle.alignment = TextAnchor.MiddleRight;
        fontStyle.fontSize = 50;
        fontStyle.normal.textColor = Color.white;
        EventHandler.RegisterEvent("StartRecordFPS", StartRecord);
        EventHandler.RegisterEvent("EndRecordFPS", EndRecord);
    }
    public bool record;
    GUIStyle fontStyle;
    string fpsStr;
    private void OnGUI()
    {

        // fpsStr stays null until the first interval ends.
        GUILayout.Label(fpsStr, fontStyle);
        return;

    }
    void Update()
    {
        ++i_Frames;
        if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
        {
            // Frames divided by real elapsed time: 30 frames over 0.52 s give 57.69;
            // realtimeSinceStartup ignores timeScale.
            f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
            i_Frames = 0;
            f_LastInterval = Time.realtimeSinceStartup;
            fpsStr = f_Fps.ToString("f2");
            if (record)
            {
                sb.Append(fpsStr).Append('\n');
            }
        }
    }


    void StartRecord()
    {
        record = true;
        // Clears earlier readings so each file holds one recording.
        sb.Clear();
    }
    void EndRecord()
    {
        record = false;
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Fps"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Fps");
        }
        // Second-level timestamps in the name keep the files from one session apart.
        string path = Application.persistentDataPath + "/Fps/" + DateTime.Now.ToString("yyyy_MM_dd-HH_mm_ss")+".txt";
        Debug.Log(path);
        System.IO.File.WriteAllText(path, sb.ToString());
        sb.Clear();
    }
}

/// <summary>
/// Defines two plain data records for song play and user action logs, plus an invisible UI element.
/// Report's constructor stamps the local time, the device identifier and a fixed bitrate, and takes
/// the song, list, durations, count and error code from the caller. Report2 has only field
/// defaults. Empty4Raycast draws no geometry but keeps a rect that UI raycasts can hit.
/// </summary>
public class Report
{
    public int from_source;     // 播放来源: 0-下载 1-在线 2-缓存 3-随心听
    public string user_id;
    public string song_id;
    public string song_list_id;
    public string timestamp;   // "2019-05-27 15:50:34" //日志时间
    public string bitrate;
    public int device_type = 3;
    public int is_online;
    public int duration_of_play;
    public int song_duration;
    public int play_count;
    public int is_share;
    public int song_from;
    public int function_type;
    public string entrance = "3";
    public string ip = "-";
    public string device_id = "-";
    public string city_code = "-";
    public int stay_duration;
    public string errcode = "-";
    public string ua = "-";
    public string AB = "-";
    /// <summary>
    /// The error parameter defaults to "00", so a Report built without one never keeps the field's
    /// "-" default.
    /// </summary>
    public Report(string songId, string songList, int duration, int duration_play, int playCount, string error = "00")
    {
        var dt = System.DateTime.Now;
        dt = dt.ToLocalTime();
        // HH uses a 24-hour clock, so 3:50:34 pm becomes "15:50:34".
        timestamp = dt.ToString("yyyy-MM-dd HH:mm:ss");
        // Every report from the same device carries the same user_id.
        user_id = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        song_id = songId;
        song_list_id = songList;
        bitrate = "MP3-128K-FTD";
        duration_of_play = duration_play;
        song_duration = duration;
        play_count = playCount;
        errcode = error;
    }
}

public class Report2
{
    public int from_source = 1; // 播放来源: 0-下载 1-在线 2-缓存 3-随心听
    public string device_id = "_";
    public int action; // 0-跳过 1-喜欢 2-歌词 3-下载 4-分享
    public string ip = "_";
    public string user_id = "";
    public string object_id = "";
    public int object_type = 1; // 1 song|2 radio program|3 singer|4 singer song|5 playlist| 6 album|7 column|8 podcast|9 station|10 banner
    public string timestamp = ""; // "2019-05-27 15:50:34" //日志时间
    public int device_type = 3; // 设备平台（0：iOS, 1: Android, 2: PC, 3: 小程序, 4: H5);
    public string entrance;
    public string bitrate;
    public string city_code;
    public string ua;
    public string AB;
}
public class Empty4Raycast : UnityEngine.UI.MaskableGraphic
{
    protected Empty4Raycast()
    {
        // Setting this to false makes Graphic build the mesh through the VertexHelper overload
        // below.
        useLegacyMeshGeneration = false;
    }
    protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper toFill)
    {
        // Clearing leaves zero vertices, so nothing renders.
        toFill.Clear();
    }
}

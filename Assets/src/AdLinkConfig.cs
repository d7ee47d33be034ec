/// <summary>
/// Plain data filled by JsonUtility from the remote config, so field names must match the JSON
/// keys.
/// </summary>
public class AdLinkConfig
{
    //客户端
    public int openInHome; //0 跳转开关
    public int openInResult; //1 跳转开关
    public string appUrl;//2跳转链接
    public string appId; //id
    public string sourceUrl; //4 视频地址
    public string sourceName; //5 视频名称
    public string sourceHomeUrl; //6 视频地址
    public string sourceHomeName; //7 视频名称
    public string sourceType;
}

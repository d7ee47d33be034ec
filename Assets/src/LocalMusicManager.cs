/*
 * Lists the device's DIY music clips as clip buttons and starts a DIY stage from the chosen clip.
 * InitLocalMusicList asks Facade to rescan local clips. It rebuilds the list only when the clip
 * names differ from those recorded in currentShowDiyClipDic. loadmusic checks the selection
 * through Facade, then loads the clip and closes the panel. ClosePanel logs two back events before
 * returning to the clip panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// 本机音乐列表界面管理类
/// </summary>
public class LocalMusicManager : MonoBehaviour {
    public List<GameObject> bingos = new List<GameObject>();
    public Transform clipparent;
    public GameObject nosongs;

    // Use this for initialization
    void Start () {
       
    }

    public void LoadStage()
    {
     
    }

    /// <summary>
    /// Copy of the names and paths last rendered. Only its keys are compared, so a changed path
    /// under the same name does not trigger a rebuild.
    /// </summary>
    Dictionary<string, string> currentShowDiyClipDic = new Dictionary<string, string>();
    public void InitLocalMusicList()
    {
        Facade.Instance.DIYGetLocalClip();

        Dictionary<string, string> diyClippathDic = Facade.Instance.DiyClippath;

        if (diyClippathDic.Count == 0) {
            nosongs.SetActive(true);
        }

        //更新音乐列表
        bool shouldRefresh = false;
        // For example, shown {a, b} and found {a, c} have equal counts, but c is missing, so the
        // list is rebuilt.
        if (diyClippathDic.Count == currentShowDiyClipDic.Count) {

            foreach (var diyClipName in diyClippathDic.Keys) {

                if (!currentShowDiyClipDic.ContainsKey(diyClipName)) {
                    shouldRefresh = true;
                    break;

                }
            }
        } else {

            shouldRefresh = true;
        }

        if (shouldRefresh) {
            RefreshMusicList(diyClippathDic);
        } 
    }

    void RefreshMusicList(Dictionary<string, string> diyClippathDic) {


        //清理列表项
        for (int i = 0; i < bingos.Count; i++) {

            // Destroys the row that owns each tracked object. DestroyImmediate removes it at once,
            // so the later clipparent.childCount no longer counts old rows.
            DestroyImmediate(bingos[i].transform.parent.gameObject);
            bingos[i] = null;
            bingos.RemoveAt(i);
            // After RemoveAt the next item moves into slot i, so stepping back keeps removing
            // index 0 until the list is empty.
            i--;
        }



        currentShowDiyClipDic.Clear();
        ClipButton clipButtonReferenceInstance = Facade.Instance.ResourcesLoad<ClipButton>("ClipB");

        ClipButton clipButtonInstance = null;

        int j = 0;
        foreach (var item in diyClippathDic) {

            currentShowDiyClipDic.Add(item.Key,item.Value);

            // The loaded template itself is edited before each Instantiate. Every clone copies the
            // current name and an id counting up from 0 in dictionary order.
            clipButtonReferenceInstance.clipname.text = item.Key;
            clipButtonReferenceInstance.id = j;
            j++;

            clipButtonInstance = Instantiate<ClipButton>(clipButtonReferenceInstance, clipparent);
            // After each add, the content height grows by 200 for every child beyond 13. With 15
            // children it becomes 2710 + 200 * 2 = 3110.
            bingos.Add(clipButtonInstance.bingo);
            (clipparent as RectTransform).sizeDelta = new Vector2(1080, 2710 + 200 * (clipparent.childCount - 13));
            nosongs.SetActive(false);
        }
    }

    public void BingoChangge() {
    }

    //点击关闭按钮
    public void ClosePanel()
    {
        string et = PushEventButton.PushEventType.click_upload_back.ToString();
        Dictionary<string, string> dic2 = new Dictionary<string, string>();
        dic2.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(et, dic2);

        string et1 = PushEventButton.PushEventType.click_generateloading_back.ToString();
        Dictionary<string, string> dic3 = new Dictionary<string, string>();
        dic3.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(et1, dic3);

        gameObject.SetActive(false);
        Facade.Instance.OpenPanelCloseClipPanel();
    }


    public bool IsDisplay() {
        return gameObject.activeSelf;
    }

    //点击加载关卡按钮
    public void loadmusic()
    {
        // Logged before the checks below, so the event is sent even when no clip is selected or
        // the path lookup fails.
        string et = PushEventButton.PushEventType.click_upload_generate.ToString();
        Dictionary<string, string> dic2 = new Dictionary<string, string>();
        dic2.Add("u", Facade.Instance.GetUserInfo);
        dic2.Add("count", (-Facade.Instance.playerData.DIYID).ToString());//负数id代表自定义关卡
        PushEventButton.PushEvent(et, dic2);

        if (Facade.Instance.CurrentDIYClipName == "")
        {
            Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetTextFixArabic("selectsong_popup"), false, true,3);
            return;
        }

        string clipName = Facade.Instance.CurrentDIYClipName;
        string path = Facade.Instance.DIYGetCLIPpathByName(clipName);
        if (string.IsNullOrEmpty(path))
        {
            Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetTextFixArabic("bad_mp3"), false, true,3);
            return;
        }

        Facade.Instance.DIYLoadLocalClip(path);

        Facade.Instance.CloseLocalMusicPanel();
    }
    // Update is called once per frame
    void Update () {
   
	}
}

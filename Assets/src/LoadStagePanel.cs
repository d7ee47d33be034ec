/*
 * Runs the stage-loading overlay. Show resets the label, hides the quit button and tips, logs a
 * loading event for non-DIY stages and activates the panel. The loader then reports percentages
 * through UpdateLoadingProgressText. Update reveals the quit button after five seconds. The quit
 * and cancel handlers hide the panel before handing control back to Facade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 场景加载面板
/// </summary>
public class LoadStagePanel : MonoBehaviour {
    [SerializeField]
    private Text loadingText;
    [SerializeField]
    private GameObject quitButton;//中断场景加载按钮
    [SerializeField]
    private GameObject tipsLabel;
    /// <summary>
    /// Reset to 0 by Show and advanced only in Update, so it counts seconds since the panel was
    /// last shown.
    /// </summary>
    float timeCount4CancelLoadButton = 0;//5秒后显示加载中断按钮
    [SerializeField]
    private RectTransform[] tips;//tips

    /// <summary>
    /// Slots used by ShowTips: the first tip it places goes to the first entry, the second tip to
    /// the second.
    /// </summary>
    Vector2[] tipsPosition = new Vector2[2] { new Vector2(0, 328f), new Vector2(0, -37f) };

    /// <summary>
    /// Stored by Show so that the quit handler can send the non-DIY back event with the same stage
    /// id.
    /// </summary>
    bool diy;
    int stageID;

    public void Show(bool diy, int stageID)
    {
        this.diy = diy;
        this.stageID = stageID;

        if (!diy)
        {
            string et = PushEventButton.PushEventType.show_normalloading.ToString();
            Dictionary<string, string> dic2 = new Dictionary<string, string>();
            dic2.Add("u", Facade.Instance.GetUserInfo);
            dic2.Add("sid", stageID.ToString());
            PushEventButton.PushEvent(et, dic2);
        }

        tipsLabel.SetActive(false);
        cahceProgress = 0;
        cahcetext = SimpleLocalization.Instance.GetTextFixArabic("Loading...");
        loadingText.text = cahcetext;
        quitButton.SetActive(false);//加载按钮不显示
        timeCount4CancelLoadButton = 0;

        foreach (var item in tips)
        {
            item.gameObject.SetActive(false);
        }


        gameObject.SetActive(true);
    }

    public void ShowTips()
    {
        // The counter advances only when the drawn tip is still inactive, so draws repeat until
        // two different tips are shown.
        for (int i = 0; i < 2;) {

            int index = UnityEngine.Random.Range(0, tips.Length);

            if (!tips[index].gameObject.activeSelf) {

                tips[index].gameObject.SetActive(true);
                tips[index].localPosition = tipsPosition[i];
                i++;
            }
        }
        tipsLabel.SetActive(true);
    }
    public void HideQuitButton()
    {
        quitButton.SetActive(false);
    }


    public void OnClickQuitButton()
    {
        gameObject.SetActive(false);//关闭加载面板
        Facade.Instance.OpenPanelCloseClipPanel();

        string et = PushEventButton.PushEventType.Back.ToString();
        Dictionary<string, string> dic2 = new Dictionary<string, string>();
        // The page tag uses Facade's loadingStageID, not the stageID stored by Show.
        dic2.Add("p", "load_" + Facade.Instance.loadingStageID);
       PushEventButton.PushEvent(et,dic2);

        if (!diy)
        {
            string et1 = PushEventButton.PushEventType.click_normalloading_back.ToString();
            Dictionary<string, string> dic3 = new Dictionary<string, string>();
            dic3.Add("u", Facade.Instance.GetUserInfo);
            dic3.Add("sid", stageID.ToString());
            PushEventButton.PushEvent(et1, dic3);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }



    public void ShowQuitButton()
    {
        quitButton.SetActive(true);
    }
    public void CancelLoad()
    {
        gameObject.SetActive(false);
        Facade.Instance.CancelLoad();
    }

    void Update()
    {
        timeCount4CancelLoadButton += Time.deltaTime;

        // The timer is not reset when the button appears, so a button hidden by HideQuitButton
        // after the five seconds is shown again on the next frame.
        if(quitButton.activeSelf == false)
        {
            if(timeCount4CancelLoadButton > 5)
            {
                ShowQuitButton();
            }
        }
    }

    int cahceProgress = 0;
    string cahcetext;


    public void UpdateLoadingProgressText(int progress)
    {
        if (progress != cahceProgress)
        {
            // For example, progress 37 gives the cached localized loading text followed by " 37%".
            // A repeat of the same value skips rebuilding the string.
            loadingText.text = cahcetext + " " + progress.ToString()+"%";
            cahceProgress = progress;
        }
    }
}

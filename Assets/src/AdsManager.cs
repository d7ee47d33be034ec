/*
 * Drives rewarded and interstitial ads through BuAdSDK and reports each step as an analytics
 * event. A show call records the requesting button and ad id, resets the per-show flags and mutes
 * background music; SDK callbacks then set didClick, didGiven and didShowSuccess and count
 * completed shows. Closing is deferred through Facade's action queue, where music is unmuted and,
 * for rewarded ads, the inspector callbacks whose id matches nowRewardADID are fired. In the
 * editor, and when playerData.GGGM is 1, a rewarded show is simulated by calling open, given and
 * close directly. OnShowADFinish is raised when a flow closes or a rewarded show throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

public class AdsManager : MonoBehaviour
{
    //callback for interstitial
    [Serializable]
    public class InterstitialCallback
    {
        public string id;
        public UnityEvent onDidClose;
        public UnityEvent onDidShow;
        public UnityEvent onDidClick;
    }

    //callback for video ad
    [Serializable]
    public class RewardCallback
    {
        public string id;
        public UnityEvent onDidClose;
        public UnityEvent onDidOpen;
        public UnityEvent onDidClick;
        public UnityEvent onDidGiven;
        public UnityEvent onDidAbandon;
    }
    [SerializeField]
    private InterstitialCallback[] m_InterstitialArray;
    /// <summary>
    /// Searched in order on every rewarded close, and only the first entry with a matching id
    /// fires; with no match, no configured event runs.
    /// </summary>
    [SerializeField]
    private RewardCallback[] m_RewardArray;
    public static AdsManager Instance;
    public bool inited = false;
    /// <summary>
    /// Reset to false by each show call; set to true by the open, show and close callbacks.
    /// </summary>
    public bool didShowSuccess = false;

    public PushEventButton.AdButton nowADButton;
    public bool didClick;
    /// <summary>
    /// Both are reset by ShowRewardAd and combined at close into the outcome code for the analytics
    /// event.
    /// </summary>
    public bool didGiven;
    public string addStr4Button;
    public string nowRewardADID;
    public string nowInsADID;
    /// <summary>
    /// Count closes since this component was created; milestone events are sent only on exactly the
    /// 5th and the 10th close.
    /// </summary>
    public int ShowRewardAdCount;
    public int ShowInsertAdCount;

    /// <summary>
    /// True from a show call until its close callback or until CallByADClose.
    /// </summary>
    public bool playing;

    /// <summary>
    /// Returns true in the editor and false with no network. Otherwise it asks the SDK and, if no
    /// ad is ready, starts a load so that a later check can succeed. An SDK exception is logged and
    /// counts as not ready.
    /// </summary>
    public bool IsRewardReady()
    {
        if (Application.isEditor)
        {
            return true;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        Debug.Log("[AdsManager]CallIsReady");
        bool res = false;
        try {
            res = BuAdSDK.instance.IsRewardReady();
            if (!res) {
                BuAdSDK.instance.LoadRewardAD();
            }
        } catch (Exception e) {
              Debug.LogError("isRewardReady Error:" + e.Message);
        }
        return res;
    }

    /// <summary>
    /// All per-show state is reset before any branch, so the callbacks that follow, including the
    /// simulated ones, see this request's button, id and flags.
    /// </summary>
    public void ShowRewardAd(string cpCustomId, PushEventButton.AdButton adButton, string addStr4Button)
    {
        didShowSuccess = false;
        Debug.Log("[AdsManager]ShowRewardAd");
        playing = true;
        nowADButton = adButton;
        nowRewardADID = cpCustomId;
        didClick = false;
        didGiven = false;
        this.addStr4Button = addStr4Button;
        // Simulated reward: music is not muted and no SDK call is made, yet the full close path
        // still runs, including the reward callbacks.
        if (Facade.Instance.playerData.GGGM == 1)
        {
            ActionForSdkRewardDidOpen();
            ActionForSdkRewardDidGiven();
            ActionForSdkRewardDidClose();
            return;
        }

        if (Application.isEditor)
        {
            Debug.Log("ShowRewardAd");
            PushEventButton.PushEvent4AD(nowADButton, addStr4Button, "byEditor");
            ActionForSdkRewardDidOpen();
            ActionForSdkRewardDidGiven();
            ActionForSdkRewardDidClose();
            return;
        }

        try
        {
            // Music is muted before the SDK call; the deferred close action or CallByADClose turns
            // it back on.
            Facade.Instance.BGMMute = true;
            Facade.Instance.TryListenBGMMute = true;
            BuAdSDK.instance.ShowRewardAd();
            PushEventButton.PushEvent(PushEventButton.PushEventType.AD_show_call.ToString(), null);
        }
        catch (Exception e)
        {
            // A throwing SDK call is reported as ADS_SHOW_ERROR and ends the flow at once through
            // OnShowADFinish, without any close callbacks.
            Debug.Log("[AdsManager]CallError :" + e.Message);
            PushEventButton.PushEvent(PushEventButton.PushEventType.ADS_SHOW_ERROR.ToString(), new Dictionary<string, string> {
                {"info",e.Message}
            });
            CallByADClose();
			EventHandler.ExecuteEvent("OnShowADFinish");
        }
    }

    /// <summary>
    /// Same checks as IsRewardReady, but it never starts a load.
    /// </summary>
    public bool IsInterstitialReady(string cpPlaceId)
    {
        if (Application.isEditor)
        {
            return true;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return BuAdSDK.instance.IsIntersitialReady();
    }

    public void ShowIntersitialAd(string cpPlaceId) 
    {
        didShowSuccess = false;
        // In the editor this returns before playing or muting is set, so no close callback is
        // needed to restore them.
        if (Application.isEditor)
        {
            Debug.Log("[AdsManager]ShowIntersitialAd:Editor");
            return;
        }
        playing = true;
        Facade.Instance.BGMMute = true;
        Facade.Instance.TryListenBGMMute = true;
        // With RemovePopAds set, a removead_error event is sent and the show still goes ahead.
        if (Facade.Instance.RemovePopAds) {
            PushEventButton.PushEvent(PushEventButton.PushEventType.removead_error.ToString(),null);
        }
        if (Application.isEditor)
        {
            Debug.Log("[AdsManager]ShowIntersitialAd");
            return;
        }
        Debug.Log("[AdsManager]ShowIntersitialAd");
        nowInsADID = cpPlaceId;
        BuAdSDK.instance.ShowInterstialAd();
    }


    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (!inited)
        {
            inited = true;
        }
    }

    public float timeCount4DisbaleBlockUIRaycastPanel = -1;
    /// <summary>
    /// 激励视频开始播放且加载成功
    /// </summary>
    public void ActionForSdkRewardDidOpen()
    {
        didShowSuccess = true;
        PushEventButton.PushEvent(PushEventButton.PushEventType.AD_show_success.ToString(), null);
    }

    /// <summary>
    /// 激励视频被点击
    /// </summary>
    public void ActionForSdkRewardDidClick()
    {
        didClick = true;
        PushEventButton.PushEvent(PushEventButton.PushEventType.AD_click.ToString(), null);
        PushEventButton.PushEvent(PushEventButton.PushEventType.adv_click.ToString(), new Dictionary<string, string> {
                {"u",Facade.Instance.GetUserInfo},
                {"NowRewardID",nowRewardADID},
        });
    }

    /// <summary>
    /// 激励视频被关闭
    /// </summary>
    public void ActionForSdkRewardDidClose()
    {
        Debug.Log("[[kiwi]]ActionForSdkRewardDidClose");
        didShowSuccess = true;
        timeCount4DisbaleBlockUIRaycastPanel = -1;
        // The daily reward counter goes up on every close, whether or not the reward was given.
        Facade.Instance.RewardCount4DayAdd1();
        ShowRewardAdCount++;
        if (ShowRewardAdCount == 5)
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.AD5.ToString(),
                new Dictionary<string, string> {
                    {"u",Facade.Instance.GetUserInfo},
                }
                );
        }
        if (ShowRewardAdCount == 10)
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.AD10.ToString(),
                new Dictionary<string, string> {
                    {"u",Facade.Instance.GetUserInfo},
                }
                );
        }
        playing = false;
        Facade.Instance.actionQueue.PushAction(DelayOnDidCloseAction);
        Facade.Instance.HideMessagePanel();
        PushEventButton.PushEvent(PushEventButton.PushEventType.AD_show_close.ToString(), null);
    }

    /// <summary>
    /// Restores playing and the music without firing callbacks or OnShowADFinish.
    /// </summary>
    public void OnOpenAdsFailed()
    {
        Debug.Log("[AdsManager]OnOpenAdsFailed");
        CallByADClose();
    }

    public void CallByADClose() {
        playing = false;
        Facade.Instance.BGMMute = false;
        Facade.Instance.TryListenBGMMute = false;
    }

    /// <summary>
    /// Runs from the action queue after a rewarded close and returns true, as the interstitial
    /// close action does.
    /// </summary>
    private bool DelayOnDidCloseAction(float f)
    {
        Debug.Log("[[kiwi]]DelayOnDidCloseAction");
        Facade.Instance.BGMMute = false;
        Facade.Instance.TryListenBGMMute = false;
        Debug.Log("[[kiwi]]===> actionForSdkRewardDidClose Callback at: " + nowRewardADID);
        foreach (RewardCallback rc in m_RewardArray)
        {
            if (rc.id.Equals(nowRewardADID))
            {
                rc.onDidClose.Invoke();
                break;
            }
        }
        Facade.Instance.HideMessagePanel();

        // Outcome code: 411 when rewarded and clicked, 410 when rewarded only, and 422 otherwise,
        // which includes a click with no reward.
        var str = "";
        if (didGiven && didClick)
        {
            str = "411";
        }
        else if (didGiven)
        {
            str = "410";
        }
        else {
            str = "422";
        }

        PushEventButton.PushEvent4AD(nowADButton, addStr4Button, str);

        // Exactly one of onDidGiven and onDidAbandon fires, and always after onDidClose.
        if (didGiven)
        {
            foreach (RewardCallback rc in m_RewardArray)
            {
                if (rc.id.Equals(nowRewardADID))
                {
                    rc.onDidGiven.Invoke();
                    break;
                }
            }
        }
        else
        {
            foreach (RewardCallback rc in m_RewardArray)
            {
                if (rc.id.Equals(nowRewardADID))
                {
                    rc.onDidAbandon.Invoke();
                    break;
                }
            }
        }
		EventHandler.ExecuteEvent("OnShowADFinish");
        return true;
    }

    /// <summary>
    /// 激励视频给与奖励
    /// </summary>
    public void ActionForSdkRewardDidGiven()
    {
        PushEventButton.PushEvent(PushEventButton.PushEventType.ADV_GIVEN_NEW.ToString(), new Dictionary<string, string> {
            {"u",Facade.Instance.GetUserInfo},
            {"NowRewardID",nowRewardADID},
        });
        didGiven = true;
        Facade.Instance.HideMessagePanel();
    }

    /// <summary>
    /// 激励视频加载失败
    /// </summary>
    /// <param name="msg">失败原因</param>
    void ActionForRewardLoadFail(string msg)
    {
        Debug.Log("[AdsManager]===> actionForRewardLoadFail Callback at: " + ", fail reason: " + msg);
        PushEventButton.PushEvent(PushEventButton.PushEventType.AD_request_fail.ToString(), new Dictionary<string, string> {
            {"r",msg},
            {"l",Application.systemLanguage.ToString()}
        });
    }

    /// <summary>
    /// 激励视频加载成功
    /// </summary>
    void ActionForRewardLoadSuccess()
    {
        Debug.Log("[AdsManager]===> " + "  Callback at: ");
        PushEventButton.PushEvent(PushEventButton.PushEventType.AD_request_success.ToString(), null);
    }

    /// <summary>
    /// 插屏加载失败
    /// </summary>
    /// <param name="id">广告id</param>
    /// <param name="msg">失败原因</param>
    void ActionForIntsLoadFail(string id, string msg)
    {
        Debug.Log("[AdsManager]===> actionForIntsLoadFail Callback at: " + msg);
        PushEventButton.PushEvent(PushEventButton.PushEventType.ADInsert_request_fail.ToString(), new Dictionary<string, string> {
            {"r",msg},
            {"l",Application.systemLanguage.ToString()}
        });
    }

    /// <summary>
    /// 插屏加载成功
    /// </summary>
    /// <param name="id">广告id</param>
    void ActionForIntsLoadSuccess(string id)
    {
        Debug.Log("[AdsManager]===> actionForIntsLoadSuccess Callback at: ");
        PushEventButton.PushEvent(PushEventButton.PushEventType.ADInsert_request_success.ToString(), null);
    }

    /// <summary>
    /// 插屏展示
    /// </summary>
    public void ActionForInterstitialDidShow()
    {
        didShowSuccess = true;
        Debug.Log("[AdsManager]===> actionForInterstitialDidShow Callback at: " + nowInsADID);
        PushEventButton.PushEvent(PushEventButton.PushEventType.ADInsert_show.ToString(), null);
        PushEventButton.PushEvent("207", "410", "510", PushEventButton.PushEventType.ADInsert.ToString());
    }

    /// <summary>
    /// 插屏点击
    /// </summary>
    public void ActionForInterstitialDidClick()
    {
        PushEventButton.PushEvent(PushEventButton.PushEventType.ADInsert_click.ToString(), null);
        PushEventButton.PushEvent(PushEventButton.PushEventType.adi_click.ToString(), new Dictionary<string, string> {
                {"u",Facade.Instance.GetUserInfo},
        });
    }

    /// <summary>
    /// 插屏被关闭
    /// </summary>
    public void ActionForInterstitialDidClose()
    {
        didShowSuccess = true;
        playing = false;
        Debug.Log("[AdsManager]===> actionForInterstitialDidClose Callback at: " + nowInsADID);
        Facade.Instance.actionQueue.PushAction((f)=> {
            Debug.Log("[AdsManager]actionForInterstitialDidClose");
            Facade.Instance.BGMMute = false;
            Facade.Instance.TryListenBGMMute = false;
			EventHandler.ExecuteEvent("OnShowADFinish");
            return true;
        });
        ShowInsertAdCount++;
        if (ShowInsertAdCount == 5)
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.ADInsert5.ToString(),
                new Dictionary<string, string> {
                    {"u",Facade.Instance.GetUserInfo},
                }
                );
        }
        if (ShowInsertAdCount == 10)
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.ADInsert10.ToString(),
                new Dictionary<string, string> {
                    {"u",Facade.Instance.GetUserInfo},
                }
                );
        }
    }
}

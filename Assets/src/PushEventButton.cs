/*
 * Sends analytics events. A button-bound instance reports its own click, and static helpers build
 * string dictionaries for ad, clip-request, level, open-game and other events. Every path ends in
 * the static PushEvent(string, dictionary), which makes sure a user key "u" is present and
 * optionally logs the whole event. It then forwards the event to Umeng, or, before Umeng is
 * initialised, appends the name and parameters to two queues on UmengSetup. Enum member names
 * become event names and parameter values through ToString, so renaming a member changes what is
 * reported.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Collections.Generic;
using System;


public class PushEventButton : MonoBehaviour {

    /// <summary>
    /// When an instance reports a click these values are cast to int, so the number, not the member
    /// name, reaches the "ad" parameter, and changing a value changes the report.
    /// </summary>
    public enum AdType {
        ad520 = 520,
        ad501 = 501,
        ad502 = 502,
        ad503 = 503,
        ad504_ = 0x1f8,
        ad505_ = 0x1f9,
        ad000 = 0
    }


    /// <summary>
    /// Member names become the event name in PushEvent4AD, optionally followed by a caller-supplied
    /// suffix.
    /// </summary>
    public enum AdButton {
        NONE,
        AD201_520,
        AD201_504_,
        AD202_520,
        AD202_505_,
        AD2040_520,
        AD2041_520,
        AD2042_520,
        AD205_,
        AD206_520,
        AD207_520,
        AD207_2REVIVE,
        AD207_506,
        ADInsert207,
        ADLottery,
        ADLotteryTriple,
        AD_SIGN_DOUBLE,  //送体力双倍奖励
        AD_UNLOCK_STAGE,
        AD_207Unlock,
        ad_upload_btn,
        pk_triple,
    }

    /// <summary>
    /// Each constant's value is its own name.
    /// </summary>
    public class ClipRequsetTrigger {
        public const string OTHER = "OTHER";
        public const string PLAY = "PLAY";
        public const string TP = "TP";
        public const string TL = "TL";
        public const string NEXT = "NEXT";
        public const string PKPreLoad = "PKPreLoad";
        public const string PK = "PK";
        public const string TL207 = "TL207";
    }

    /// <summary>
    /// Names here are sent as-is through ToString as event names, except that AD is sent as
    /// "ADClick" when a button instance reports it.
    /// </summary>
    public enum PushEventType {
        TryPlay = 0,
        Store,
        Setting,
        Play,
        NewPlay,
        Unlock,
        AD,
        Energy,
        Diamond,
        Receive,
        CoinRevive,
        DiamondRevive,
        Revive,
        Share,
        ADInsert,
        Rank,
        RankCrown,
        Achievements,
        Share_207,
        CD_click,
        MusicAdjustment,
        FirebaseSetup,
        StageConfigFailed,
        StageConfig,
        StageConfigTimeOut,
        ClipRequest,
        ClipRequsetSuccess,
        ClipRequestFailed,
        Show_208,
        Show_207,
        Show_206,
        Finish,
        Show_200,
        Back_200,
        Show_210,
        Click_210,
        Show_lottery_triple_50D,
        Show_lottery_triple_10H,
        Show_lottery_triple_20H,
        Show_lottery_triple_10R,
        Click_lottery_triple_50D,
        Click_lottery_triple_10H,
        Click_lottery_triple_20H,
        Click_lottery_triple_10R,
        ADInsert5,
        ADInsert10,
        AD5,
        AD10,
        new_pushpop_loginreward,
        new_pushpop_heart,
        new_pushclick_heart,
        new_pushclick_loginreward,
        pushpop_loginreward,
        pushpop_heart,
        Back,
        Show_DiamondRevive,
        pushclick_heart,
        pushclick_loginreward,
        UniversalPush,
        Unlock_Skin,
        TL,
        RemoveAds,

        Show_201_VIP,
        Click_201_VIP,
        Click_201_NoVIP,
        Show_202_VIP,
        Click_202_VIP,
        Subscription_success,
        AD_buttonclick,
        AD_request,
        AD_request_success,
        AD_request_fail,
        AD_show_success,
        AD_show_close,
        AD_show_fail,
        AD_show_call,
        AD_click,
        AD_callback_fail,
        ADInsert_request,
        ADInsert_request_success,
        ADInsert_request_fail,
        ADInsert_show,
        ADInsert_click,


        ClickDailyReward,
        ClickDailyRewardFail,
        ShowDailyReward,
        NetTimeFailed,
        UpdateStageUIFailed,
        GetStageFailed,
        BeatPointIndexError,

        lottery_config,
        lottert_config_failed,
        lottery_day_config,
        lottery_day_config_faild,
        lottery,
        clicklottery,
        MenuLotteryIcon,
        ShowLotteryPanel,
        ClickLottery_Fialed,

        IAPInited,
        IAPInitFailed,

        Rec_TryPlay,
        Rec_TL,
        Rec_Unlock,
        Rec_Play,

        ad_mysong,
        map_startbtn,

        show_infinite,
        click_infinite,

        ad_upload_btn,
        show_upload_page,
        click_upload_back,
        click_upload_generate,

        DoubleRewards,
        TripleRewards,
        DoubleRewardsShow,
        TripleRewardsShow,
        removead_error,
        ADS_SHOW_ERROR,

        ADInsert_call,
        ADInsertTAB,
        ADInsert_call_fail,
        adinsert_shouldshow,
        ad_shouldshow,

        ad_buttonshow,
        SHOW_207_POPUP_BTN_,
        CLICK_207_POPUP_BTN_,

        Show_207_2InfiniteRevive,
        Click_207_2InfiniteRevive,
        Show_207_2RemoveAd,
        Click_207_2RemoveAd,

        no_sound_detected,

        Show_203_VIP,             // 203 VIP按钮曝光
        Click_203_VIP,            // 203 VIP按钮点击
        Show_201_2_VIP,           // 201 VIP按钮曝光
        Click_201_2_VIP,          // 201 VIP按钮点击
        Show_VIP_BTN,             // VIP其他三个入口按钮曝光
        Click_VIP_BTN,            // VIP其他三个入口按钮点击
        Click_208_kakao,          // 208社交按钮
        Click_208_line,
        Click_208_Facebook,

        Collect,
        CollectCancel,

        Show_209,
        Show_OldUserPanel,
        Show_UpdatePanel,

        Click_Pause_Continue,
        Click_Pause_Quit,
        Show_Pause,

        Click_207Unlock,

        del_mysong,
        notification_status,

        show_mapchoose,
        click_mapchoose_start,
        click_mapchoose_back,

        show_generateloading,
        click_generateloading_back,

        show_normalchoose,
        click_normalchoose_back,
        click_normalchoose_start,

        show_endlessdetail,
        click_endlessdetail_start,
        click_endlessdetail_back,
        show_normalloading,
        click_normalloading_back,

        amount_diamond,

        click_pktab,              // 点击PK 按钮
        show_pktab,               // 展示PK按钮
        click_pktab_match,        // 点击开始匹配

        show_pkend,               // 展示 PK结算
        click_pkend_triple,       // 点击三倍领取
        click_pkend_rematch,      // 点击继续匹配
        click_pkend_back,         // 点击返回
        click_pkend_share,        // 点击分享

        show_pkendback,           // 展示 PK退出
        click_pkendback_quit,     // 点击退出
        click_pkendback_rematch,  // 点击返回

        show_pkneterror,          // 展示 网络错误
        click_pkneterror_ok,      // 点击 ok

        show_lotteryreceive,      // 展示 幸运转盘领取
        click_lotteryreceive_receive, // 点击 领取
        click_lotteryreceive_ad, //   领取点击广告

        show_welcomeback,         // 展示 回归
        click_welcomeback_receive,// 点击领取
        click_welcomeback_ad,     // 点击广告

        click_206_back,           // 点击放弃
        click_taptoplay,          // 无灰色圆触摸开始
        show_unlockpopup,         // 展示 解锁22，23
        click_unlockpopup_unlock, // 点击解锁
        show_diamondnotenough,    // 展示钻石解锁弹出框
        click_diamondnotenough_unlock, // 点击钻石解锁

        Show_207_2VIP,           // 207_2弹窗 VIP按钮曝光
        Click_207_2VIP,          // 207_2弹窗 VIP按钮点击

        Show_VIP,             // 其他位置的VIP按钮曝光
        Click_VIP,

        show_ranksingle_title,
        click_ranksingle_mode_normal,
        click_ranksingle_mode_endless,
        click_ranksingle_date_daily,
        click_ranksingle_date_weekly,
        click_ranksingle_date_lifetime,
        click_ranksingle_invite,

        Channel,
        click_zsVIP_success,
        click_adVIP_watch,
        click_adVIP_success,
        click_201_VIP_GN,
        popup_201_VIP,
        show_VIP_GN,
        show_201_adtransfer,
        click_close,
        click_201_adtransfer,
        show_207_adtransfer,
        click_207_adtransfer,

        ADV_request,
        ADV_request_success,
        ADV_load_success,
        ADV_load_fail,
        ADV_shouldshow,
        ADV_show_success,
        ADV_given,

        ADI_request_success,
        ADI_load_success,
        ADI_load_fail,
        ADI_shouldshow,
        ADI_show_success,

        ADI_request,
        ADV_GIVEN_NEW,

        btn_main_cnselected,   // 按钮
        btn_main_selected,     // 按钮
        adunlock,
        adv_click,
        adi_click,
        diamondunlock,
    }


    /// <summary>
    /// Inspector fields that shape the click event: ad and adAdd form the "ad" value, panel the
    /// optional "p" value, and eventType the event name.
    /// </summary>
    public AdType ad;
    public PushEventType eventType;
    public string panel = "";
    public string panelAdd = "";
    public string adAdd = "";

    void Start () {

        // Requires a Button on the same GameObject; each click then runs the instance PushEvent
        // below.
        GetComponent<Button>().onClick.AddListener(this.PushEvent);
    }

    #region 打点

    /// <summary> 独立广告打点 </summary>
    /// <param name="button">  具体按钮 （经过整理）</param>
    /// <param name="addStr4Button"> 按钮的额外添加 </param>
    /// <param name="result"> 结果 1 成功 0 失败 </param>
    public static void PushEvent4AD(AdButton button, string addStr4Button, string result) {
        // dict holds only u and r, and every payload below is built from it or a copy of it.
        string userInfo = Facade.Instance.GetUserInfo;
        Dictionary<string, string> dict = new Dictionary<string, string> {
            { "u", userInfo },
            { "r",result}
        };
        // The event name is the button name plus the suffix, e.g. AD201_520 with "_x" gives
        // "AD201_520_x".
        string p = button.ToString() + addStr4Button;
        // For AD_UNLOCK_STAGE the suffix goes into an "sid" parameter instead: with "12" the event
        // is "AD_UNLOCK_STAGE" carrying sid 12. Clearing addStr4Button also keeps the suffix out
        // of the AD_buttonclick "p" below.
        if (button == AdButton.AD_UNLOCK_STAGE) {
            // A copy is used so dict stays free of "sid" for the AD event sent afterwards.
            Dictionary<string, string> newDict = new Dictionary<string, string>(dict);
            newDict.Add("sid", addStr4Button);
            addStr4Button = "";
            p = button.ToString();
            PushEvent(p, newDict);
        } else {
            PushEvent(p, dict);
        }


        // ADInsert207 reports only the event above. Every other button also sends an AD event
        // carrying the same p and result, then an AD_buttonclick event whose only given key is p,
        // to which PushEvent adds u.
        if (button != AdButton.ADInsert207) {
            Dictionary<string, string> dict2 = new Dictionary<string, string>(dict);
            dict2.Add("p", p);
            PushEvent(PushEventType.AD.ToString(), dict2);

            // This p is rebuilt from the button name and the possibly cleared suffix, so for most
            // buttons it equals p above and for AD_UNLOCK_STAGE it is the bare name.
            string buttonclick = PushEventType.AD_buttonclick.ToString();
            Dictionary<string, string> dic3 = new Dictionary<string, string> {
                { "p", button.ToString()+addStr4Button }
            };
            PushEvent(buttonclick, dic3);
        }
    }

    /// <summary>
    /// Maps Unity's reachability to the label sent as "net"; ERROR is returned only for a value
    /// outside the three listed.
    /// </summary>
    private static string GetNetState() {
        switch (Application.internetReachability) {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return "3g/4g";
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return "wifi";
            case NetworkReachability.NotReachable:
                return "NULL";
            default:
                return "ERROR";
        }
    }

    /// <summary>
    /// The three clip-request events share stageID, the trigger as p, the system language and the
    /// network label. Success and failure add the caller's time, and failure also adds msg as info.
    /// </summary>
    public static void PushEventClipRequsetSuccess(int stageID, string trigger, int time) {
        string eventStr = PushEventType.ClipRequsetSuccess.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("stageID", stageID.ToString());
        dict.Add("p", trigger);
        dict.Add("lan", Application.systemLanguage.ToString());
        dict.Add("net", GetNetState());
        dict.Add("time", time.ToString());
        PushEvent(eventStr, dict);
    }

    public static void PushEventClipRequsetFailed(int stageID, string trigger, string msg, int time) {
        string eventStr = PushEventType.ClipRequestFailed.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("stageID", stageID.ToString());
        dict.Add("p", trigger);
        dict.Add("lan", Application.systemLanguage.ToString());
        dict.Add("net", GetNetState());
        dict.Add("time", time.ToString());
        dict.Add("info", msg);
        PushEvent(eventStr, dict);
    }

    public static void PushEventClipRequest(int stageID, string trigger) {
        string eventStr = PushEventType.ClipRequest.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("stageID", stageID.ToString());
        dict.Add("p", trigger);
        dict.Add("lan", Application.systemLanguage.ToString());
        dict.Add("net", GetNetState());
        PushEvent(eventStr, dict);
    }

    // 输入参数 结果是 字典的顺序跟 代码的顺序一致
    public static void PushEvent(string eventStr, Dictionary<string, string> dict = null) {
        // A null dictionary becomes one holding only the user. A given one is modified in place,
        // so the caller's dictionary gains "u" if it lacked it, and a "u" already present is kept
        // unchanged.
        if (dict == null) {
            dict = new Dictionary<string, string> {
                { "u", Facade.Instance.GetUserInfo }
            };
        } else {
            if (!dict.ContainsKey("u")) {
                dict.Add("u", Facade.Instance.GetUserInfo);
            }
        }
        try {
            // Logging builds one string holding the event name and a Key:Value line per entry, in
            // the dictionary's enumeration order.
            if (Facade.PushEventLogEnabled) {
                string p = eventStr;
                foreach (var kv in dict) {
                    p = p + "\n" + kv.Key + ":" + kv.Value;
                }
                Debug.LogWarning("[PushEvent] " + p);
            }
            // Before Umeng is initialised the event is queued rather than sent. parList and
            // eventNameList are appended together so their indexes stay paired.
            if (UmengSetup.init) {
                Umeng.Analytics.Event(eventStr, dict);
            } else {
                UmengSetup.parList.Add(dict);
                UmengSetup.eventNameList.Add(eventStr);
            }
        }
        catch (Exception e) {
            // Any exception from logging, sending or queuing is logged and swallowed, so reporting
            // never throws into the caller.
            Debug.Log("[PushEvent] PushEventError:" + e);
        }
    }

    /// <summary>
    /// Mind the argument order: the event name is the last parameter, type, while p, a and ad
    /// become parameters.
    /// </summary>
    public static void PushEvent(string p, string a, string ad, string type) {
        string userInfo = Facade.Instance.GetUserInfo;
        Dictionary<string, string> dict = new Dictionary<string, string> {
            { "p", p },
            { "a", a },
            { "u", userInfo },
            { "ad", ad }
        };
        // u is already present, so PushEvent leaves it as set here.
        PushEvent(type, dict);
    }

    public static void PushUserLevel(int old, int lv) {
        string userInfo = Facade.Instance.GetUserInfo;
        // o2n joins the old and new level with a dash, e.g. old 3 and lv 4 give "3-4".
        Dictionary<string, string> dic = new Dictionary<string, string> {
            { "u", userInfo },
            { "l", lv.ToString() },
            { "o2n", old.ToString() + "-" + lv.ToString() }
        };
        string eventStr = "Level";
        PushEvent(eventStr, dic);
    }

    //打点 TopPlay 表示点击
    public static void PushEvent4TopPlayButton(int stageID) {
        // Sends a fixed "TopPlay" event with the stage ID as p.
        string userInfo = Facade.Instance.GetUserInfo;
        Dictionary<string, string> dic = new Dictionary<string, string> {
            { "u", userInfo },
            { "p", stageID.ToString() }
        };
        PushEvent("TopPlay", dic);
    }

    //游戏开始
    /// <param name="opentype"> 1 代表首次打开  2 代表返回游戏 </param>
    public static void PushOpenGameEvent(string opentype) {
        // d reports the player's Diamond value divided by 100.
        string userInfo = Facade.Instance.GetUserInfo;
        Dictionary<string, string> dic = new Dictionary<string, string>
        {
            {"o",opentype },
            {"u",userInfo },
            {"d", (Facade.Instance.playerData.Diamond / 100).ToString()},
        };
        PushEvent("Open", dic);
    }

    /// <summary>
    /// Bound to the button click in Start; a is always "1".
    /// </summary>
    public void PushEvent() {
        string userInfo = Facade.Instance.GetUserInfo;
        Dictionary<string, string> dict = new Dictionary<string, string>();

        // p is left out entirely when panel is null or empty, rather than sent empty.
        if (!string.IsNullOrEmpty(panel)) {
            dict.Add("p", panel);
        }
        dict.Add("a", "1");
        dict.Add("u", userInfo);
        // ad is the enum's numeric value followed by adAdd, e.g. ad501 with adAdd "_b" gives
        // "501_b".
        dict.Add("ad", ((int)ad).ToString() + this.adAdd);

        // Every type is sent under its own name except AD, which is renamed to ADClick.
        string eventType = this.eventType != PushEventType.AD ? this.eventType.ToString() : "ADClick";
        PushEvent(eventType, dict);
    }
    #endregion
}

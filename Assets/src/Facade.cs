/*
 * Acts as a central hub: other code reaches managers, configs and player data through the static
 * Instance, and most methods change playerData first and then refresh the matching uiManager
 * element. Currency and unlock helpers (DiamondUP, ReviveUP, UnlockStage) keep saved values and UI
 * in step and log analytics events that carry the user type from GetUserInfo. The daily lottery
 * flow runs from LotteryTimeReset, which clears the draw count once per calendar day, through
 * ShowLotteryPanel and Lottery, which pick odds from a seven-day cycle, to GetGift, which maps a
 * roll to one of eight prizes. Reward fly animations go through actionQueue so they play one after
 * another.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using Random = UnityEngine.Random;
using System.Linq;
using Debug = UnityEngine.Debug;
using System.Globalization;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;

public partial class Facade : MonoBehaviour
{

    public AudioClip Localclip;
    public NewVersionData newVersionData;

    /// <summary>
    /// Both log switches start enabled until their properties are set, and the properties also copy
    /// the value into playerData.
    /// </summary>
    private static bool _logEnabled = true;
    private static bool _PushEventLogEnabled = true;

    [SerializeField] private LayerMask allLayer;
    [SerializeField] private LayerMask uiLayer;

    /// <summary>
    /// Parses with the invariant culture, so "1.5" reads as 1.5 whatever the device locale; a
    /// string that is not a number, such as "abc", yields 0 through the FormatException handler.
    /// </summary>
    public static float StringToFloat(string text)
    {
        try
        {
            return (float)Convert.ToDouble(text, CultureInfo.InvariantCulture);

        }
        catch (FormatException e)
        {
            return 0;
        }
    }

    /// <summary>
    /// Uses the invariant culture so the text always has '.' as the decimal mark and can be read
    /// back by StringToFloat.
    /// </summary>
    public static string FloatToString(float value)
    {
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Editor context-menu helper that logs the JSON form of a NewVersionData whose version field
    /// is set.
    /// </summary>
    [ContextMenu("1111")]
    public void NewVersionDataTest()
    {
        NewVersionData data = new NewVersionData();
        data.version = "1.7.2";
        Debug.Log(JsonUtility.ToJson(data));
    }

    /// <summary>
    /// The setter writes through Instance.playerData, so Instance must already be assigned before
    /// any code sets it; the saved form is 1 for true and 0 for false.
    /// </summary>
    public static bool LogEnabled
    {
        get { return _logEnabled; }
        set
        {
            _logEnabled = value;
            Instance.playerData.LogEnabled = value ? 1 : 0;
        }
    }

    /// <summary>
    /// Same pattern as LogEnabled: static flag plus a 1/0 copy in playerData, which needs Instance
    /// to be set.
    /// </summary>
    public static bool PushEventLogEnabled
    {
        get { return _PushEventLogEnabled; }
        set
        {
            _PushEventLogEnabled = value;
            Instance.playerData.PushEventLogEnabled = value ? 1 : 0;
        }
    }

    public static Facade Instance { get; private set; }

    public UnityEvent onSetupFinish;

    private GameObject mFirebaseGo;


    private NativeShare mNativeShare;

    /// <summary>
    /// One NativeShare is created on first use and reused; each call sets the win flag, title and
    /// text, attaches icon.png from StreamingAssets, then starts the share.
    /// </summary>
    public void DoNativeShare(string title, string text,bool iswin)
    {
        if (mNativeShare == null)
        {
            mNativeShare = new NativeShare();
        }

        mNativeShare.SetWin(iswin);
        mNativeShare.SetTitle(title);
        mNativeShare.SetText(text);
        mNativeShare.AddFile(Application.streamingAssetsPath + "/icon.png", null);
        mNativeShare.Share();
    }

    public bool inited { get; private set; }
    public bool newVersionFind = false;

    public Coroutine mCoroutineCreatePoint;

    private Camera _mainCamera;
    private bool mainCameraInited;

    private List<ActionQueue> syncActionQueque = new List<ActionQueue>();
    /// <summary>
    /// Camera.main is queried only on the first read; the flag rather than a null check guards the
    /// cache, so a null result is also kept and not looked up again.
    /// </summary>
    public Camera cacheMainCamera
    {
        get
        {
            if (!mainCameraInited)
            {
                _mainCamera = Camera.main;
                mainCameraInited = true;
            }
            return _mainCamera;
        }
    }

    /// <summary>
    /// The new queue is kept in syncActionQueque as well as returned, so the caller and this class
    /// share the same instance.
    /// </summary>
    public ActionQueue AddNewActionQueque()
    {
        ActionQueue actionQueque = new ActionQueue();
        syncActionQueque.Add(actionQueque);
        return actionQueque;
    }

    [SerializeField]
    public UIManager uiManager;
    [SerializeField]
    public PlayerData playerData;
    [SerializeField]
    private StageManager stageManager;
    [SerializeField]
    private PoolManager poolManager;
    [SerializeField]
    public SettingManager settingManager;
    [SerializeField]
    private EnergyReply energyReply;
    [SerializeField]
    public SkinConfig skinConfig;
    [SerializeField]
    public DNBResourceManager resourceManager;

    [SerializeField]
    private SignInManager signInManager;

    public void SetPushConfig(PushConfig newconfig)
    {
        pushConfig = newconfig;
    }

    [SerializeField]
    public StageConfig stageConfig;
    [SerializeField]
    private LotteryConfig lotteryConfig;
    [SerializeField]
    private LotteryCycleConfig lotteryCycleConfig;

    [SerializeField]
    public InsAdConfig insAdConfig;

    [SerializeField]
    public PushConfig pushConfig;

    public StageManager GetStageManager
    {
        get { return stageManager; }
    }

    public void SetInsAdConfig(InsAdConfig newconfig)
    {
        insAdConfig = newconfig;
    }

    public void SetStageConfig(StageConfig newConfig)
    {
        stageConfig = newConfig;
    }

    public PoolManager PoolManager
    {
        get { return poolManager; }
    }

    /// <summary>
    /// Returns stage ids in stageList order.
    /// </summary>
    public List<int> GetStageSceneNameList()
    {
        List<int> list = new List<int>();
        foreach (Stage stage in stageConfig.stageList)
        {
            list.Add(stage.id);
        }
        return list;
    }

    /// <summary>
    /// A stage counts as ready only if it is configured, its music is either already loaded or
    /// present as a local asset, and its stage file is available.
    /// </summary>
    public bool StageIsReady(int stageID)
    {
        if (!stageConfig.stagedic.ContainsKey(stageID)) return false;
        if (!stageConfig.stagedic.ContainsKey(stageID)) return false;
        // GetClip is called with false, so this checks the cached non-DIY clip before falling back
        // to the local asset check.
        if (resourceManager.GetClip(stageConfig[stageID].clipName, false)==null && !resourceManager.HasLocalClipAsset( stageConfig[stageID].clipName)) return false;
        string stage = stageConfig[stageID].diyStageFileName;
        // These stage file names are accepted without asking the resource manager whether a load
        // file exists.
        if (stage == "stage_3" || stage == "stage_3_0816" || stage == "stage_12" || stage == "stage_12_0816" || stage == "stage_51" || stage == "stage_28_0816") return true;
        if (stage == "stage_999") return true;
        return resourceManager.HasStageLoadFile(stage);
    }

    public void SetLotteryConfig(LotteryConfig newLotteryConfig)
    {
        lotteryConfig = newLotteryConfig;
    }

    public void SetLotteryCycleConfig(LotteryCycleConfig newlotteryCycleConfig)
    {
        lotteryCycleConfig = newlotteryCycleConfig;
    }

    public int GetLotteryCount1Day()
    {
        return playerData.LotteryCounr1Day;
    }

    /// <summary>
    /// Closes the panel only after three draws have been used today; earlier calls leave it open.
    /// </summary>
    public void CloseLotteryPanel()
    {
        if (playerData.LotteryCounr1Day >= 3)
        {
                uiManager.lotteryPanel.close();
        }
    }

    /// <summary>
    /// Loads the odds for the next draw: count 0 uses firsttime, 1 uses secondtime, 2 and 3 use
    /// thirdtime, any other count changes nothing. SignInCount % 7 picks the day in a seven-entry
    /// cycle, e.g. SignInCount 9 selects daylist[2].
    /// </summary>
    public void InitGifts()
    {
        switch (playerData.LotteryCounr1Day)
        {
            case 0:
                ChanggeLotteryPercent(lotteryCycleConfig.daylist[playerData.SignInCount % 7].firsttime);
                break;
            case 1:
                ChanggeLotteryPercent(lotteryCycleConfig.daylist[playerData.SignInCount % 7].secondtime);
                break;
            case 2:
                ChanggeLotteryPercent(lotteryCycleConfig.daylist[playerData.SignInCount % 7].thirdtime);
                break;
            case 3:
                ChanggeLotteryPercent(lotteryCycleConfig.daylist[playerData.SignInCount % 7].thirdtime);
                break;
        }
    }

    public void OpenLotteryAndRotate()
    {
        uiManager.lotteryPanel.Rotaty();
    }

    /// <summary>
    /// Sets the odds for the current draw index and starts the matching spin; it does not increase
    /// the draw count, which LotteryCountUp does, and at three or more draws nothing happens.
    /// </summary>
    public void Lottery()
    {
        switch (playerData.LotteryCounr1Day)
        {
            case 0:
                ChanggeLotteryPercent(lotteryCycleConfig.daylist[playerData.SignInCount % 7].firsttime);
                uiManager.lotteryPanel.FirstLottery();
                break;
            case 1:
                ChanggeLotteryPercent(lotteryCycleConfig.daylist[playerData.SignInCount % 7].secondtime);
                uiManager.lotteryPanel.SecondLottery();
                break;
            case 2:
                ChanggeLotteryPercent(lotteryCycleConfig.daylist[playerData.SignInCount % 7].thirdtime);
                uiManager.lotteryPanel.ThirdLottery();
                break;
        }
    }

    public int GetSignInCount()
    {
        return playerData.SignInCount;
    }

    /// <summary>
    /// Logs the event, swaps lottery2Panel for the main panel, hides the win marker and resets the
    /// wheel rotation before showing draws, so a reopened panel starts upright.
    /// </summary>
    public void ShowLotteryPanel(bool open = false)
    {
        string eventName = PushEventButton.PushEventType.ShowLotteryPanel.ToString();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("u", GetUserInfo);
        PushEventButton.PushEvent(eventName, dic);
        uiManager.lottery2Panel.SetActive(false);
        uiManager.lotteryPanel.gameObject.SetActive(true);
        uiManager.lotteryPanel.Bingo.SetActive(false);
        uiManager.lotteryPanel.giftparents.rotation = Quaternion.identity;
        if (playerData.LotteryCounr1Day <= 2)
        {
            // After more than seven sign-ins the int overload of ShowLotteries is used, otherwise
            // the string overload, so the panel gets the same count in a different form.
            if (playerData.SignInCount>7)
            {
                uiManager.lotteryPanel.ShowLotteries(playerData.LotteryCounr1Day);
            }
            else
            {
                uiManager.lotteryPanel.ShowLotteries(playerData.LotteryCounr1Day.ToString());
            }
        }
        else
        {
            uiManager.lotteryPanel.NoLotteryCount();
        }
        uiManager.lotteryPanel.ShowLotteryPanelUI();
      
    }

    public void ShowLotteryMusic(bool show)
    {
       
    }

    /// <summary>
    /// The secondary panel is shown first; the main panel closes only when today's three draws are
    /// used.
    /// </summary>
    public void closeLotterry()
    {
        uiManager.lottery2Panel.SetActive(true);
        CloseLotteryPanel();
        
    }

    public void ChanggeLotteryPercent(int number)
    {
        uiManager.lotteryPanel.IniteLottery(lotteryConfig, number);
    }

    /// <summary>
    /// Reads the first-draw value for today's day in the seven-day cycle without changing any
    /// state; the next two methods do the same for the second and third draws.
    /// </summary>
    public int SetLotteryFirstDayCycle()
    {
        return lotteryCycleConfig.daylist[playerData.SignInCount % 7].firsttime;
    }

    public int SetLotterySecondDayCycle()
    {
        return lotteryCycleConfig.daylist[playerData.SignInCount % 7].secondtime;
    }

    public int SetLotteryThirdDayCycle()
    {
        return lotteryCycleConfig.daylist[playerData.SignInCount % 7].thirdtime;
    }

    public void LotteryCountUp()
    {
        playerData.LotteryCounr1Day++;
    }

    /// <summary>
    /// Direct index into lotterieslist; the id must be a valid list position.
    /// </summary>
    public Lottery Gift(int id)
    {
        return lotteryConfig.lotterieslist[id];
    }

    public void ShowGiftPanel(Lottery lottery)
    {
        uiManager.getGiftPanel.gameObject.SetActive(true);
        uiManager.getGiftPanel.Show(lottery);
    }

    /// <summary>
    /// Resets daily lottery and notice flags once per calendar day; LotteryTime holds DateTime
    /// ticks as text, so long.Parse needs a numeric string.
    /// </summary>
    public void LotteryTimeReset()
    {
        DateTime OpenLotteryTime = new DateTime(long.Parse(playerData.LotteryTime));

        // On the first launch the stored time is treated as now, so no reset happens on that day.
        if (IsFirstOpenGame)
        {
            OpenLotteryTime = DateTime.Now;
        }

        DateTime nowDateTime = DateTime.Now;
        // The reset also waits for NetTime to report a sync, so it is skipped until then and
        // retried on a later call.
        if (OpenLotteryTime.Date < nowDateTime.Date && NetTime.Instance.Sync)
        {
            if (playerData.LotteryCounr1Day != 0)
            {
                playerData.LotteryCounr1Day = 0;
            }
            if (playerData.LottertRed != 1)
            {
                playerData.LottertRed = 1;
            }
            if (playerData.Welcome != 0)
            {
                playerData.Welcome = 0;
            }
            if (playerData.UniversalPush != 0)
            {
                playerData.UniversalPush = 0;
            }
            // Storing today's ticks makes later calls on the same day fail the date test, so each
            // flag below is cleared at most once per day.
            playerData.LotteryTime = nowDateTime.Ticks.ToString();

            if (GetSignInCount() > 7)
            {
                ShowLotteryPanel(true);
            }
            if(playerData.VIPRenewal!=0){
                playerData.VIPRenewal=0;
            }

            // SelectRed is cleared and the event raised only when it was set, so listeners hear
            // only a real change.
            if (playerData.SelectRed != 0)
            {
                playerData.SelectRed = 0;
                EventHandler.ExecuteEvent("SelectRed");
            }
        }
    }

    [SerializeField]
    private OldUserComebackPanel oldUserComebackPanel;

    /// <summary>
    /// The panel prefab is loaded from Resources on first use and kept for later calls.
    /// </summary>
    public void ShowOldUserComeBackPanel()
    {
        if (oldUserComebackPanel == null)
        {
            oldUserComebackPanel = Instantiate(Resources.Load<OldUserComebackPanel>("pfb_OldUserComeBackPanel"));
        }

        List<UnlockStageParam> Params = new List<UnlockStageParam>();
        // Walks stages in config order and unlocks at most three locked stages that are bought or
        // unlocked by ad, collecting their details for the panel; with none locked the panel gets
        // an empty array.
        for (int i = 0; i != stageConfig.stageList.Count; i++)
        {
            Stage stage = stageConfig.stageList[i];
            if (stage.unlockType == Stage.UnlockType.Buy ||
                            stage.unlockType == Stage.UnlockType.AD)
            {
                if (!stage.unlocked)
                {
                    Params.Add(new UnlockStageParam() { author = stage.author, id = stage.id, sprite = stage.stageimage, stageName = stage.stageName });
                    UnlockStage(stage.id);
                    if (Params.Count >= 3)
                    {
                        break;
                    }
                }
            }
        }
        oldUserComebackPanel.Show(Params.ToArray());
        // Counts how many times the comeback reward was shown.
        playerData.OldUserBack += 1;
    }

    /// <summary>
    /// Each close grants 750 diamonds and 15 energy.
    /// </summary>
    public void CloseOldComebackPanel()
    {
        oldUserComebackPanel.gameObject.SetActive(false);
        DiamondUP(750);
        EnergyUP(15);
    }

    /// <summary>
    /// If the current day of year differs from targetdate, the daily data is reset now; then
    /// DayDataReset is scheduled for targetdate, e.g. at 22:59:59 with a target of 23:59:59 the
    /// Invoke delay is 3600 seconds.
    /// </summary>
    public void DayReset()
    {
        nowDateTime = DateTime.Now;
        if (nowDateTime.DayOfYear != targetdate.DayOfYear)
        {
            DayDataReset();
        }
        TimeSpan a = targetdate - nowDateTime;
        Invoke("DayDataReset",(float)a.TotalSeconds);
    }

    DateTime nowDateTime;
    DateTime targetdate;
    /// <summary>
    /// Clears the daily VIP popup count and moves targetdate to 23:59:59 of the current day, which
    /// DayReset uses for its next comparison and schedule.
    /// </summary>
    public void DayDataReset()
    {
        playerData.PopVIPPanel1Day = 0;
        targetdate = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,23,59,59);
    }

    /// <summary>
    /// Only runs when ShouldShowVIPPanel is 1; users whose install date is today ("30") also need
    /// more than one game open, other users see the panel at once.
    /// </summary>
    public void PopVIPPanel()
    {
        if(playerData.ShouldShowVIPPanel==1){
            if (GetUserInfo == "30")
            {
                if (playerData.OpenGameCount > 1)
                {
                    ShowVipPanel(true, 0, "");
                }
            }
            else
            {
                ShowVipPanel(true, 0, "");
            }
        }
    }

    public Lottery GMLottery(int id)
    {
        return lotteryConfig.lotterieslist[id];
    }

    public void GMTOLottery(int id)
    {
        uiManager.lotteryPanel.RotateLottery(0,id);
    }

    /// <summary>
    /// lotterieslist is read in blocks of eight per draw number: number 1 covers indices 0–7,
    /// number 2 covers 8–15. The first entry whose minpercent..maxpercent range, both ends
    /// included, holds t is returned, e.g. t 42 with number 2 checks entries 8 to 15; null if none
    /// match.
    /// </summary>
    public Lottery GetGift(int t,int number)
    {
        for (int i = 0; i < 8; i++)
        {
            Lottery lottery = lotteryConfig.lotterieslist[i + (8 * (number - 1))];
            if (t <= lottery.maxpercent && t >= lottery.minpercent)
            {
                return lottery;
            }
        }
        return null;
    }

    public StageController stageController
    {
        get { return stageManager.stageController; }
    }

    /// <summary>
    /// Saves the language name, applies it, switches the settings panel from the language list back
    /// to the choices view and updates the current-language label key and text.
    /// </summary>
    public void ChangeLanguage(SystemLanguage language, GameObject toggle = null)
    {
        playerData.Language = language.ToString();
        SimpleLocalization.Instance.SetLanguage(language);

        uiManager.stageMenuPanel.settingPanel.transform.Find("Bg/Language").gameObject.SetActive(false);
        uiManager.stageMenuPanel.settingPanel.transform.Find("Bg/Chooses").gameObject.SetActive(true);
        settingManager.NowLanguage.gameObject.GetComponent<LocalizationText>().key = language.ToString();
        settingManager.NowLanguage.text =SimpleLocalization.Instance.GetTextFixArabic( language.ToString());
    }

    [SerializeField]
    private GameObject backgroundLightGO;

    [SerializeField]
    public AudioSource backgroundAudioSource;


    [SerializeField]
    public AudioSource tryListenSource;

    /// <summary>
    /// 当前体力
    /// </summary>
    public int Energy { get { return playerData.Energy; } }

    [SerializeField]
    private GameObject logoGO;

    private ItemGetData currentItemGetData;
    private int insAdShowInterval;
    public GameState gameState;

    /// <summary>
    /// 用户类型
    /// 
    /// 没有注明
    /// 目前开启的类型
    /// 30 老用户
    /// 31 新用户
    /// </summary>
    public int UserType
    {
        // Reads install time from saved ticks in playerData and returns 30 when it falls on
        // today's date, otherwise 31.
        get
        {
            DateTime InstallTime = new DateTime(long.Parse(playerData.InstallTime));
            DateTime nowDateTime = System.DateTime.Now;

            if (InstallTime.DayOfYear != nowDateTime.DayOfYear || InstallTime.Year != nowDateTime.Year)
            {
                return 31;
            }
            else
            {
                return 30;
            }

        }
    }

    public event System.Action lateUpdateOnceAction;

    public RectTransform AnimElementRect
    {
        get { return uiManager.animElementPanel.transform as RectTransform; ; }
    }

    /// <summary>
    /// The count rises before listeners run, so isFirstPurchase is already false inside them.
    /// </summary>
    public void OnPurchaseSuccess()
    {
        ++playerData.PurchaseCount;
        if (purchaseSuccessEvents != null)
            purchaseSuccessEvents();

    }

    private event System.Action purchaseSuccessEvents;

    /// <summary>
    /// Queues every configured stage in the static preload list, then starts preloading.
    /// </summary>
    public void LoadClipTest()
    {
        foreach (var t in stageConfig.stagedic)
        {
            DNBResourceManager.preLoadStageList.Add(t.Value);
        }
        resourceManager.PreLoadClip();
    }

    public void AddPurchaseSuccessListerer(System.Action e)
    {
        purchaseSuccessEvents += e;
    }
    /// <summary>
    /// DIY stages load by their path, others by clip name; the flag tells the resource manager
    /// which lookup to use.
    /// </summary>
    public AudioClip GetClipByStageID(int id,bool diy)
    {
        return resourceManager.GetClip(diy ? stageConfig[id].path : stageConfig[id].clipName, diy);
    }

    public string GetClipAssetNameByID(int id)
    {
        return stageConfig[id].clipName;
    }

    public AudioClip GetLastPlayBGMClip()
    {
        return GetClipByStageID(GetLastMusicID(), false);
    }

    public void RemovePurchaseSuccessListerer(System.Action e)
    {
        purchaseSuccessEvents -= e;
    }

    /// <summary>
    /// When the clip is not cached, an async preload starts through MusicHelper or the resource
    /// manager depending on IsTmeMusic, with no callbacks.
    /// </summary>
    public void PlayStageByAd(int id, bool rec)
    {
        if (resourceManager.GetClip(stageConfig[id].clipName, false) == null)
        {
            if (IsTmeMusic(id))
            {
                MusicHelper.Instance.LoadClipResAsyn(stageConfig[id].clipName, null, null, null, LoadActionMode.None, "PKPreLoad", false);
            }
            else
            {
                resourceManager.LoadClipResAsyn(stageConfig[id].clipName, null, null, null, LoadActionMode.None, "PKPreLoad", false);
            }
        }
        // The stage id and rec flag are stored in static AdsEvent fields before the reward ad is
        // requested, so the ad result handler can read them.
        AdsEvent.freePlayID = id;
        AdsEvent.tryPlayRec = rec;
        EventHandler.ExecuteEvent<string,PushEventButton.AdButton,string>("ShowRewardAD", "r_free_play", PushEventButton.AdButton.AD201_504_,id.ToString());
    }

    public bool isFirstPurchase
    {
        get { return playerData.PurchaseCount == 0; }
    }

    public Vector3 PlayerItemPanelDiamondPos
    {
        get { return this.uiManager.playerItemPanelDiamondPos; }
    }

    public Transform PlayerItemPanelDiamondImageTransf
    {
        get { return uiManager.playerItemPanelDiamondImageTransf; }
    }

    public Transform PlayerItemPanelReviveImageTransf
    {
        get { return uiManager.playerItemPanelReviveTrans; }
    }

    public Transform PlayerItemPanelEnergyImageTransf
    {
        get { return uiManager.playerItemPanelEnergyTransf; }
    }

    /// <summary>
    /// Must be called before GivenDoubleItem, which doubles the value stored here.
    /// </summary>
    public void PushItemGetData4DoubleReward(ItemGetData data)
    {
        currentItemGetData = data;
    }

    public Vector3 GetStageControllerPoint()
    {
        return stageManager.stageController.position;
    }

    /// <summary>
    /// Only sets a flag for the menu scene: the panel is allowed if today's day of year differs
    /// from the install day, it was not shown today, the user has not praised yet and it was shown
    /// fewer than three times.
    /// </summary>
    public void TryShowPraisePanel()
    {
        int today = DateTime.Now.DayOfYear;
        if (InstallTime.DayOfYear != today && playerData.ShowPraisePanelDay != today && playerData.Praised == 0 && playerData.ShowPraisePanelCount < 3)
        {
            showPraisePanelOnMenuSceneLoaded = true;
        }
    }

    /// <summary>
    /// Fills the item bar with the saved diamond, revive, crown and cup totals.
    /// </summary>
    void InitPlayerItemPanel()
    {
        uiManager.UpdatePlayerItemPanelDiamondText(playerData.Diamond);
        UpdateResurrectionAndUI(playerData.Resurrection);
        uiManager.UpdatePlayerItemPanelCrownText(GetAllCrown());
        uiManager.playerItemPanel.UpdateCupText(GetAllCup());
    }
    /// <summary>
    /// Crown total is summed from each stage's gotCrownNum.
    /// </summary>
    public int GetAllCrown()
    {
        int tempCrown = 0;
        foreach (var tempStage in this.stageConfig.stageList)
        {
            tempCrown += tempStage.gotCrownNum;
        }
        return tempCrown;
    }
    /// <summary>
    /// Cup total is summed from playerData by each stage's id text.
    /// </summary>
    public int GetAllCup()
    {
        int tempCup = 0;
        foreach (var tempStage in this.stageConfig.stageList)
        {
            tempCup += playerData.GetCup(tempStage.id.ToString());
        }
        return tempCup;
    }

    public int GetCrown(int stageID)
    {
        return playerData.GetCrown(stageID.ToString());
    }

    public int GetProgress(int stageID)
    {
        return playerData.GetStageProgress(stageID.ToString());
    }

    public int GetCup(int stageID)
    {
        return playerData.GetCup(stageID.ToString());
    }

    public int GetDiamond(int stageID)
    {
        return playerData.GetStageTopDiamond(stageID.ToString());
    }

    /// <summary>
    /// Returns -1 at 10 or more energy; otherwise replyInterval times (15 - energy). The cast
    /// applies to replyInterval alone, so any fraction is dropped first, e.g. 300.5 with energy 4
    /// gives 300 * 11 = 3300.
    /// </summary>
    public int GetPushNotificationDelay
    {
        get
        {
            int tempEnergy = playerData.Energy;
            if (tempEnergy >= 10)
                return -1;
            return (int)energyReply.replyInterval * (15 - tempEnergy);
        }
    }

    /// <summary>
    /// If the saved id has no stage, the id falls back to 999 and is saved before playing.
    /// </summary>
    public void PlayLastMusic()
    {
		int lastPlayID = playerData.LastMusicID;
        Stage tempLevelScene = stageConfig[playerData.LastMusicID];
        if (tempLevelScene == null)
        {
            playerData.LastMusicID = 999;
            tempLevelScene = stageConfig[playerData.LastMusicID];
        }
        ChangeBGMPlayState(tempLevelScene.id, true);
    }

    public DateTime InstallTime { get; private set; }
    private DateTime _finalSignInTime;
    /// <summary>
    /// The setter also saves the time as tick text in playerData.
    /// </summary>
    public DateTime finalSignInTime
    {
        get { return _finalSignInTime; }
        set
        {
            _finalSignInTime = value;
            playerData.FinalSignDateTime = value.Ticks.ToString();
        }
    }

    /// <summary>
    /// Refunds one energy only when the heart has expired and energy paid for this play, then
    /// returns to the menu.
    /// </summary>
    public void OnStageSceneClickBackAndNoPlay()
    {
        if (HeartIsExpiration)
        {
            if (useEnergyPlay)
                EnergyUP(1);

        }
        Stage2MenuScene();
    }



    /// <summary>
    /// Returns "30" when the install date equals today's date (day of year and year), otherwise
    /// "31"; IsNewUser is true exactly in the "30" case.
    /// </summary>
    public string GetUserInfo
    {

        get
        {
            DateTime InstallTime = this.InstallTime;
            DateTime nowDateTime = System.DateTime.Now;
            /// 旧用户
            string userInfo = "30";
            //首次安装时间年月日 和 当前时间年月日 没有匹配就算新用户
            if (InstallTime.DayOfYear != nowDateTime.DayOfYear || InstallTime.Year != nowDateTime.Year)
            {
                userInfo = "31";
            }
            return userInfo;
        }

    }

    public bool IsNewUser
    {
        get
        {
            DateTime nowDateTime = System.DateTime.Now;
            return this.InstallTime.DayOfYear == nowDateTime.DayOfYear && this.InstallTime.Year == nowDateTime.Year;
        }
    }

    public int allUnlockStageCount { get { return stageConfig.UnlockCount(playerData); } }

    public Sprite GetSprite(string key)
    {
        return resourceManager.GetSprite(key);
    }

    public Sprite GetStageSprite(string key)
    {
        return resourceManager.GetStageIconSprite(key);
    }

    /// <summary>
    /// A price equal to the balance counts as affordable.
    /// </summary>
    public bool CheckBuyWithDiamond(int price)
    {
        return playerData.Diamond >= price;
    }

    public void UpdateReviveNum(int value)
    {
        playerData.Resurrection = value;
        uiManager.UpdateStoreAndPlayerItemPanelReviveCoinsText(playerData.Resurrection);
    }

    /// <summary>
    /// Goes through UpdateReviveNum so the save and both revive texts update together.
    /// </summary>
    public void ReviveUP(int value)
    {
        UpdateReviveNum(playerData.Resurrection + value);
    }

    public void DiamondUP(int value)
    {
        playerData.Diamond += value;
        uiManager.UpdatePlayerItemPanelDiamondText(playerData.Diamond);
    }

    /// <summary>
    /// Unlocks every given stage, shows them in one panel and logs the event with the level that
    /// caused it.
    /// </summary>
    public void UnlockStageAndShowUnlockPanel(UnlockStageParam[] param, int levelID)
    {
        foreach (var p in param)
        {
            UnlockStage(p.id);
        }

        uiManager.ShowUnlockStagePanel(param);
        string eventName = PushEventButton.PushEventType.Show_208.ToString();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("u", GetUserInfo);
        dic.Add("LevelID", levelID.ToString());
        PushEventButton.PushEvent(eventName, dic);
    }

    /// <summary>
    /// Shows stages 3, 12 and 51 without unlocking them here; outside the Menu scene the home panel
    /// is deferred by setting callShowHomePanel.
    /// </summary>
    public void ShowUnlockPanelCallByFirstPlayLitterStar()
    {
        UnlockStageParam[] stageParams= new UnlockStageParam[3]{
            new UnlockStageParam{author=stageConfig[3].author,id=3,sprite=stageConfig[3].stageimage,stageName=stageConfig[3].stageName},
            new UnlockStageParam{author=stageConfig[12].author,id=12,sprite=stageConfig[12].stageimage,stageName=stageConfig[12].stageName},
            new UnlockStageParam{author=stageConfig[51].author,id=51,sprite=stageConfig[51].stageimage,stageName=stageConfig[51].stageName}
        };


        uiManager.ShowUnlockStagePanel(stageParams);
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            ShowHomePanel();
        }
        else
        {
            callShowHomePanel = true;
        }
    }

    bool callShowHomePanel;

    /// <summary>
    /// Saves the unlock and updates the stage menu; the two completion events are sent on every
    /// call made while their condition holds, not only on the call that completes it.
    /// </summary>
    public void UnlockStage(int id)
    {
        playerData.SetStageUnlocked(id.ToString(), 1);
        uiManager.stageMenuPanel.UnlockStageUI(id);
        if (stageConfig[id].unlockType == Stage.UnlockType.Buy)
        {
            if (stageConfig.CheckUnlockAllDiamondsStage(playerData))
            {
                string eventName = "UnlockAllPaidStage";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("u", GetUserInfo);
                PushEventButton.PushEvent(eventName, dic);
            }
        }

        if (stageConfig.AllUnlockExVIP())
        {
            string eventName = "UnlockAll";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("u", GetUserInfo);
            PushEventButton.PushEvent(eventName, dic);
        }
    }

    /// <summary>
    /// Same save and UI update as UnlockStage without analytics, for restoring save data.
    /// </summary>
    public void UnlockStageBySaveDataLoad(int id)
    {
        playerData.SetStageUnlocked(id.ToString(), 1);
        uiManager.stageMenuPanel.UnlockStageUI(id);
    }

    float _menuSceneClipStartTime;
    float _menuSceneClipEndTime;
    public void PlayFlower()
    {
        uiManager.UIFlower.SetActive(true);
        StartCoroutine(CloseFlower());

    }

    /// <summary>
    /// Waits one second of scaled game time, one frame per yield, before hiding the flower, so a
    /// lower timeScale keeps it visible longer.
    /// </summary>
    private IEnumerator CloseFlower()
    {
        float startTime = UnityEngine.Time.time;
        while ((UnityEngine.Time.time - startTime) < 1f)
        {
            yield return -1;
        }
        uiManager.UIFlower.SetActive(false);
    }


    public void HideStageUnlockPanel()
    {
        uiManager.HideUnlockStagePanel();
    }

    public void ShowMessagePanel(string msg, bool showCloseButton, bool toast, float keepTime = 3.0f)
    {
        uiManager.ShowMessageCanvas(msg, showCloseButton, toast, keepTime);
    }

    public void ShowMessageIconToastPanel(string msg, Sprite icon, float keepTime = 5.0f)
    {
        uiManager.messagePanel.ShowIconToast(msg, icon, keepTime);
    }

    public Festival festival;

    public float MusicDelay
    {
        get { return playerData.MusicDelay; }
        set { playerData.MusicDelay = value; }
    }

    Vector3[] dotStarScale;

    int tryListenerBGMID;
    int backgroundPlayBGMID;
    List<string> onlyDownList = new List<string>();

    /// <summary>
    /// Stages unlocked by ad are preferred over stages bought with diamonds; returns null when all
    /// are unlocked.
    /// </summary>
    public Stage GetLockADOrDiamondStage()
    {
        foreach (var s in stageConfig.stageList)
        {
            if (s.unlockType == Stage.UnlockType.AD && s.unlocked == false)
            {
                return s;
            }
        }

        foreach (var s in stageConfig.stageList)
        {
            if (s.unlockType == Stage.UnlockType.Buy && s.unlocked == false)
            {
                return s;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds NowStageID in stageList and returns the id of the next unlocked stage after it, or
    /// simply the next stage for VIP players; e.g. ids [1,5,7] with 5 locked and 7 unlocked give 7
    /// from stage 1. When NowStageID is missing or last, the result is -1.
    /// </summary>
    public int GetNextStageID()
    {
        int nowStage = NowStageID;

        int count = 0;

        int max = stageConfig.stageList.Count;
        for (count = 0; count != max; ++count)
        {
            if (stageConfig.stageList[count].id == nowStage)
                break;
        }

        int next = -1;
        for (int i = count + 1; i < max; i++)
        {
            if (playerData.GetStageUnlocked(stageConfig.stageList[i].id.ToString()) == 1 || playerData.VIP == 1)
            {
                next = stageConfig.stageList[i].id;
                break;
            }
        }

        return next;
    }

    public int TopPlayBtnNum()
    {
        return playerData.TopPlayBtn;
    }

    bool logoPlaying;

    /// <summary>
    /// Plays the last played stage, logs it and counts top-button presses.
    /// </summary>
    public void OnClickTopPlayBtn()
    {
        int id = GetLastMusicID();
        OnMenuSceneClickPlay(id, true, "PLAY");

        PushEventButton.PushEvent4TopPlayButton(id);
        playerData.TopPlayBtn++;
    }

    public bool BGM
    {
        get { return playerData.BGM == 1; }
        set { playerData.BGM = value ? 1 : 0; }
    }

    public void HideMessagePanel()
    {
        uiManager.HideMessageCanvas();
    }


    /// <summary>
    /// Uses the value from PushItemGetData4DoubleReward, so that must have been called first.
    /// </summary>
    public void GivenDoubleItem(Transform startTransf, Transform targetTransf)
    {
        OnDidGive_FreeDiamonds(startTransf, targetTransf, 2 * currentItemGetData.value);
    }

    /// <summary>
    /// typeid 0 gives 10 energy, 1 gives 100 diamonds, 2 gives 2 revives; other values give
    /// nothing.
    /// </summary>
    public void OnDidGiven_GNAdToGift()
    {
        switch (uiManager.GNADToGiftPanel.typeid)
        {
            case 0:
                OnDidGive_FreeEnergy(uiManager.GNADToGiftPanel.receive.transform, this.PlayerItemPanelEnergyImageTransf, 10);
                break;
            case 1:
                OnDidGive_FreeDiamonds(GNADToGiftPanel.receivetransform, this.PlayerItemPanelDiamondImageTransf, 100);
                break;
            case 2:
                OnDidGive_FreeRevive(GNADToGiftPanel.receivetransform, this.PlayerItemPanelReviveImageTransf, 2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both world positions are turned into screen points with the main camera and then into local
    /// points of the animation panel, and the fly node is queued on actionQueue so it plays after
    /// earlier animations.
    /// </summary>
    public void OnDidGive_FreeDiamonds(Transform startTransf, Transform targetTransf, int diamond)
    {
        Camera cam = Camera.main;

        Vector2 point = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(cam, targetTransf.position), cam, out point);
        Vector2 targetPoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(cam, startTransf.position), cam, out targetPoint);

        actionQueue.PushNode(uiManager.animElementPanel.GetFlyDiamondNode(point, targetPoint, diamond, targetTransf));
    }

    bool _GameOverPopButtonWhileDateInited = false;
    DateTime _GameOverPopButtonWhileDate;

    bool _ChallengeFailedTimeInited = false;
    DateTime _ChallengeFailedTime;

    public string CurrentDIYClipName;

    public string InsID;
    DateTime preShowInsDateTime;
    int showInsTime;
    [HideInInspector]
    public bool oldUserComeBack;

    bool useEnergyPlay;
    StageLoadWithText.LoadType stageLoadType;
    string currentLoadStage;
    public int NowStageID;
    public int DIYStageID;

    private AdLoadPanel adLoadPanel;
    public List<SystemLanguage> alllanguages;

    int checkcount = 0;
    public int Multiple = 0;
    int t = 0;

    public Button dyybn;

    NotificationTest notiftcation;

    public bool stopMenuBGMPlay4WelcomePanel;

    bool firstLoaded = false;

    /// <summary>
    /// Flags for panels to show once the menu scene loads; TryShowPraisePanel sets the praise flag.
    /// </summary>
    public bool showPraisePanelOnMenuSceneLoaded;
    public bool showSignPanelOnMenuSceneLoaded;
    public bool showWelcomeBackPanelOnMenuSceneLoaded;
    public bool showLotteryPanel10nMenuSceneLoaded;
    bool welcomePanelInPopoutList;
    bool languageInited = false;

    public int OpenLanguageChangge = 0;
    public int count4Stage2Menu = 0;

    public bool menuSceneLoaded;
    public UnityEvent onMenuSceneLoaded;
    public UnityEvent onStageSceneLoaded;

    [HideInInspector]
    public bool callShowInsAD = false;
    public bool isShowAdPanel;
    /// <summary>
    /// actionQueue orders reward animations; popoutQueue is a separate queue so popups are ordered
    /// apart from them.
    /// </summary>
    public ActionQueue actionQueue = new ActionQueue();
    public ActionQueue popoutQueue = new ActionQueue();
    public int focuscount;

    int id;
    public bool messagePanelInited;
    public int currentBingoid;
    public int lastBingoid;
    public bool showSettingRed4UpdateHint;
    UpdateHintPanel updateHintPanel;
    public System.DateTime lastinsadtime;
    public int PlayToInsAd;
    public Dictionary<string,string>DiyClippath = new Dictionary<string, string>();
    public List<Stage>LocalPointlist;
    public string nowinsID;
    private ComboEffects comboEffects;
    [HideInInspector]
    public int unlockWithADTargetStageID;
    [HideInInspector]
    public bool unlockStageWithADInGameOverPanel;
    public float orthographicSize;

    bool shortcut = false;

    public List<GameObject> Skins;
    public List<GameObject> BuyStages;

    public string DIYClipName;
    public ClipType ClipType;
    public int DIYCid;

    bool b4OpenGameCount;
    DateTime outFocusTime;
}

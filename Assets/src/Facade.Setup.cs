/*
 * Drives the game from launch to the menu. Awake keeps a single persistent instance, started only
 * from the Setup scene, and fills in missing player-data defaults. Start then runs TaskSetup,
 * which waits on localization, the logo and the resource manager before building managers and
 * handing off to LoadMenu. LoadMenu holds the Menu scene until it is loaded and a minimum time has
 * passed, then queues the first-run guide or the stage menu and prepares daily sign-in and
 * notifications. Pop-ups go through popoutQueue actions that take a delta time and return true
 * when done; gameState and menuSceneLoaded decide when they may show. Other members pace
 * interstitial ads, handle rewarded-ad unlocks, compare versions for an update prompt and schedule
 * the daily reward reminder by channel.
 */
using LocalNotification = NotifierHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public partial class Facade : MonoBehaviour
{
    public void ShowUpdateHintPane(string panel)
    {
        // Without fetched version data there is nothing to compare, so no prompt and no event.
        if (newVersionData == null || newVersionData.version == "")
        {
            return;
        }
        
        bool _updateHint = false;
        // Both versions are split on dots and carriage returns, and empty pieces are dropped.
        // Every remaining piece must parse as an int, or int.Parse throws.
        string[] minversion = newVersionData.minversion.Split(new char[] { '\r', '.' }, StringSplitOptions.RemoveEmptyEntries);
        string[] current = Application.version.Split(new char[] { '\r', '.' }, StringSplitOptions.RemoveEmptyEntries);
        // Compares piece by piece from the left, and the first unequal piece decides. For example,
        // minversion 1.2.3 against current 1.2.0 differs at the third piece (3 > 0), so the hint
        // is set. Against current 1.3 the second piece is lower, so the loop stops with no hint.
        // When all shared pieces are equal, a longer minversion (1.2.1 against 1.2) sets the hint.
        // A longer current version does not.
        for (int i = 0; i < minversion.Length || i < current.Length; i++)
        {
            if (i < minversion.Length && i < current.Length)
            {
                int min = int.Parse(minversion[i]);
                int cur = int.Parse(current[i]);
                if (min > cur)
                {
                    _updateHint = true;
                    break;
                }
                else if (min == cur)
                {
                    continue;
                }
                else
                {
                    break;
                }
            }
            else
            {
                if (minversion.Length > current.Length)
                {
                    _updateHint = true;
                    break;
                }
            }
        }

        if (!_updateHint)
        {
            return;
        }

        // The panel is created on first use and reused for later prompts.
        if (updateHintPanel == null)
        {
            updateHintPanel = Instantiate(Resources.Load<UpdateHintPanel>("pfb_UpdateHintPanel"));
        }

        // Uses reflection to read a string field on newVersionData whose name is exactly the
        // current language enum name. The note text therefore follows the active language, and
        // that field must exist.
        string notestring = (string)newVersionData.GetType().GetField(SimpleLocalization.Instance.Language.ToString()).GetValue((object)newVersionData);

        updateHintPanel.Show(notestring);
        PushEventButton.PushEvent(
        PushEventButton.PushEventType.Show_UpdatePanel.ToString(),
        new Dictionary<string, string>
        {
            { "p", panel }
        });
    }

    public void TryShowInsAD()
    {
        // A first-open session counts plays only, against FirstAdiCount. In that branch
        // lastinsadtime is not updated, and OpenGameCount is incremented instead.
        if (IsFirstOpenGame)
        {
            if(PlayToInsAd > playerData.FirstAdiCount)
            {
                PushEventButton.PushEvent(PushEventButton.PushEventType.ADI_shouldshow.ToString(),
                new Dictionary<string, string> {
                    {"InsID", nowinsID}
                });
                playerData.OpenGameCount++;
                PlayToInsAd = 0;
                EventHandler.ExecuteEvent("ShowInsAD", "");
            }
        }
        else
        {
            // Shows the ad when either limit is passed. For example, with GameTime "90" and the
            // last ad 100 seconds ago, the elapsed time (100 s) is at least 90 s, so it shows even
            // with few plays. GameTime must parse as an int.
            if(DateTime.Now - lastinsadtime >= TimeSpan.FromSeconds(int.Parse(playerData.GameTime)) || PlayToInsAd > playerData.PlayCounttoIns)
            {
                PushEventButton.PushEvent(PushEventButton.PushEventType.ADI_shouldshow.ToString(),
                new Dictionary<string, string> {
                    {"InsID", nowinsID}
                });
                lastinsadtime = DateTime.Now;
                PlayToInsAd = 0;
                EventHandler.ExecuteEvent("ShowInsAD", "");
            }
        }
    }

    private IEnumerator TaskSetup()
    {
        // Each wait below yields one frame at a time, so the setup steps run in a fixed order
        // spread across frames.
        Debug.Log("开始初始化SimpleLocalization");
        while (!SimpleLocalization.Instance.IsLoad)
        {
            yield return null;
        }
        // languageInited and messagePanelInited are set as soon as their part is ready, before the
        // later waits.
        languageInited = true;
        Debug.Log("SimpleLocalization载入成功");
        
        SimpleLocalization.Instance.AddListener(LocalizationCacheText.OnLanguageChange);
        LocalizationCacheText.OnLanguageChange(SimpleLocalization.Instance.Language);
        
        resourceManager = gameObject.AddComponent<DNBResourceManager>();
        // Starts the asynchronous load here. Completion is awaited later via isLoading, so the
        // steps in between overlap with loading.
        resourceManager.LoadAsyn(playerData);

        uiManager = Instantiate(ResourcesLoad<UIManager>("pfb_UIManager"));
        DontDestroyOnLoad(uiManager);
        uiManager.PreInit();
        messagePanelInited = true;

        // Waits for the logo animation started in Start. startTime is taken after this wait, so
        // LoadMenu's minimum delay counts from the end of the logo.
        while (logoPlaying)
        {
            yield return null;
        }
        
        DontDestroyOnLoad(playerData.gameObject);

        float startTime = Time.time;
        // The stored expiration values must be numeric strings, or long.Parse throws and the
        // coroutine stops here.
        ExpirationTime4Ad = long.Parse(playerData.ExpirationTime4Ad);
        ExpirationTime4Heart = long.Parse(playerData.ExpirationTime4Heart);
        ExpirationTime4Revive = long.Parse(playerData.ExpirationTime4Revive);

        if (playerData.SelectedSkin == "Shining  Dot")
        {
            playerData.SetSkin(playerData.SelectedSkin ,1);
        }
        
        // Runs on every launch, regardless of the selected skin.
        playerData.SetSkin("shuimo",1);

        // An empty LastSkin is first filled from SelectedSkin. SelectedSkin is then always
        // restored from LastSkin.
        if (playerData.LastSkin == "") playerData.LastSkin = playerData.SelectedSkin;
        playerData.SelectedSkin = playerData.LastSkin;

        StageManager.stageColorConfig = ResourcesLoad<StageColorConfig>("StageColorConfig");

        backgroundLightGO = new GameObject("Light");
        backgroundLightGO.layer = LayerMask.NameToLayer("StageUI");
        StageManager.backgroundlight = backgroundLightGO.AddComponent<SpriteRenderer>();
        StageManager.backgroundlight.sprite = ResourcesLoad<Sprite>("Light");
        // Scales with the camera size. At the default size of 5 the scale is 1, and at 6 it is
        // 1.2.
        StageManager.backgroundlight.transform.localScale = new Vector3(orthographicSize / 5f,orthographicSize / 5f,1);
        // Parented to the camera with z = 10 and sortingOrder -100, so it moves with the view and
        // draws behind other sprites.
        StageManager.backgroundlight.transform.SetParent(cacheMainCamera.transform);
        StageManager.backgroundlight.transform.localPosition = new Vector3(0f,0f,10f);
        StageManager.backgroundlight.sortingOrder = -100;
        DontDestroyOnLoad(cacheMainCamera.transform);


        skinConfig = ResourcesLoad<SkinConfig>("SkinConfig");
        uiManager.Init(playerData, skinConfig.dataList);

        poolManager = new GameObject("PoolManager").AddComponent<PoolManager>();
        DontDestroyOnLoad(poolManager.gameObject);
        
        settingManager = uiManager.stageMenuPanel.settingPanel.GetComponent<SettingManager>();
        StageManager.tabColorConfig = ResourcesLoad<TabColors>("TabColors");

        SelectSkinAndChangeUI(skinConfig.GetSkinDataByName(playerData.LastSkin).newid);
        
        Application.targetFrameRate = 60;
        uiManager.LoadPanel.SetActive(true);
        
        uiManager.stageMenuPanel.gameObject.SetActive(false);
        uiManager.HidePlayerItemPanel();
        CloseHomePartcilSysytem();

        notiftcation = gameObject.AddComponent<NotificationTest>();
        notiftcation.playerData = playerData;

        energyReply = playerData.gameObject.AddComponent<EnergyReply>();
        energyReply.Init();
        
        Debug.Log("开始等待resourceManager载入完毕");
        // Everything after this loop runs only after the resource manager reports it has finished
        // loading, including the stage menu setup and the stageConfig lookups.
        while (resourceManager.isLoading)
        {
            yield return null;
        }
        
        Debug.Log("resourceManager载入完");

        uiManager.InitStageMenuHomePanel(playerData, stageConfig);

        InitGifts();

        ChangeBGColor(stageConfig[playerData.LastMusicID].id);
        
        uiManager.stageMenuPanel.ChanggeTabColorFollowSceneColor(stageConfig[playerData.LastMusicID].StartColor);

        // The combo effects are reparented under this object, scaled 1.5 by 1.5 and attached to
        // the camera, so they are enlarged and follow the view.
        var comboUIParent = new GameObject();
        comboUIParent.transform.parent = cacheMainCamera.transform;
        comboUIParent.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        comboEffects = Instantiate(ResourcesLoad<ComboEffects>("pfb_ComboEffects"), cacheMainCamera.transform);
        comboEffects.transform.SetParent(comboUIParent.transform, false);

        playerData.Count4Ins = 0;
        
        Vibration.Init();
        // The lambda reads playerData.Vibrate each time it is called, so a settings change takes
        // effect without calling Init again.
        Vibration.enabled = () => playerData.Vibrate == 1 ? true : false;

        //推送事件：开通知
        if (playerData.NotfiState == 0)
        {
            // Guarded by NotfiState, so the notification-permission status is reported only once
            // per install.
            PushEventButton.PushEvent(
                PushEventButton.PushEventType.notification_status.ToString(),
                new Dictionary<string, string>
                {
                    {"s", (NotificationPermission() ? "1" : "0") }
                });
            playerData.NotfiState = 1;
        }

        // Integer division reports the diamond count in hundreds. For example, 250 diamonds gives
        // "2".
        PushEventButton.PushEvent(
            PushEventButton.PushEventType.amount_diamond.ToString(),
            new Dictionary<string, string>
            {
                {"u", GetUserInfo},
                {"amount", (playerData.Diamond/100).ToString()}
            });

        // Subscribed only after all setup above, so OnSceneLoaded does not run for scenes loaded
        // before this point.
        SceneManager.sceneLoaded += OnSceneLoaded;

        Debug.Log("开始载入场景");
        StartCoroutine(LoadMenu(startTime));
    }

    public bool ModeSelectAB
    {
        get
        {
            return playerData.ModeSelectAB == 1;
        }
    }

    void RegisterEvents()
    {
        // These handlers write values that the game raises through EventHandler into playerData,
        // keyed by the stage id as a string.
        EventHandler.RegisterEvent<int, int, int, int>("UpdateProgressAndCrownAndCup",
               (_id, _progress, _crown, _cup) =>
               {
                   playerData.SetCrown(_id.ToString()
                       , _crown);
                   playerData.SetStageProgress(_id.ToString(), _progress);

               });

        EventHandler.RegisterEvent<int, int>("UpdateStageTopDiamondUI",
             (_id, _diamond) =>
             {
               playerData.SetStageTopDiamond(_id.ToString()
                   , _diamond);
             });
    }

    /// <summary>
    /// Runs after a rewarded ad completes. It relies on unlockWithADTargetStageID and
    /// unlockStageWithADInGameOverPanel having been set before the ad was shown.
    /// </summary>
    public void OnDidGive_UnlockWithADStage()
    {
        PushEventButton.PushEvent(
            PushEventButton.PushEventType.adunlock.ToString(),
            new Dictionary<string, string>
            {
                {"u", Instance.GetUserInfo},
                { "StageID", unlockWithADTargetStageID.ToString()},
            });
        UnlockStage(unlockWithADTargetStageID);
        // An unlock from the game-over panel hides that panel and reopens map selection for the
        // stage. An unlock from anywhere else starts the stage from the menu.
        if (unlockStageWithADInGameOverPanel)
        {
            uiManager.gameOverPanel.gameObject.SetActive(false);
            DIYChooseMapPanelshow(
               unlockWithADTargetStageID,
               "NEXT",
               true,
               stageConfig[unlockWithADTargetStageID].mix,
               diy: false,
               0,
            stageConfig[unlockWithADTargetStageID].difficulty);
        }
        else
        {
            OnMenuSceneClickPlay(unlockWithADTargetStageID,false,"UnlockStageAD");
        }
    }
    
    public Stage Lastmusicstage()
    {
        return GetStageByID(playerData.LastMusicID);
    }

    /// <summary>
    /// Returns false and starts loading when the stage has no image yet. Callers get true only once
    /// the image is present.
    /// </summary>
    public bool NoImgaeToGetImage(int id)
    {
        if (GetStageByID(id).stageimage == null)
        {
            TryLoadStageImage(id);
            return false;
        }

        return true;
    }

    public Sprite GetPlayerImage() => resourceManager.GetPlayerImage(playerData.PlayerImage);

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so index 0 to 6 is picked.
    /// </summary>
    public Sprite RandomPlayerImage() => resourceManager.GetPlayerImage(UnityEngine.Random.Range(0, 7));

    public Sprite GetPlayerImage(string name) => resourceManager.GetPlayerImage(name);


    void Awake()
    {
        // Evaluated only for the access to NetTime.Instance; the string result is discarded.
        NetTime.Instance.Sync.ToString();
        inited = false;
        // Any later copy of this object destroys itself. It returns before Instance is set, so its
        // Start does nothing.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        // Launching any other scene reloads Setup. Instance stays null here, so this copy's Start
        // skips setup and the copy created in Setup takes over.
        if(SceneManager.GetActiveScene().name != "Setup")
        {
            SceneManager.LoadScene("Setup");
            return;
        }
        
        var matchScreenHigh = 1920;
        if (Screen.height > matchScreenHigh)
        {
            // Above 1920 pixels of height, the camera size grows with the screen. For example, a
            // 2400-pixel height gives about 6.0.
            orthographicSize = Screen.height / 399.99997f;
        }
        else
        {
            orthographicSize = 5f;
        }
        Camera.main.orthographicSize = orthographicSize;
        playerData = new GameObject("PlayerData").AddComponent<PlayerData>();
        _logEnabled = playerData.LogEnabled == 1;
        _PushEventLogEnabled = playerData.PushEventLogEnabled == 1;

        playerData.ChinaStage = "";
        
        playerData.OpenGameCount++;

        if (playerData.PlayerName == "")
        {
            // The suffix is 100000 plus a value from 100 to 99998, which gives six digits. For
            // example, a roll of 4321 yields "U104321".
            playerData.PlayerName = "U" +
                                    (100000 + Random.Range(100, 99999)).ToString();
        }
   
        if (playerData.PlayerImage == -1)
        {
            playerData.PlayerImage = Random.Range(0, 7);
        }
        
        if (playerData.VIPAllTime == "")
        {
            playerData.VIPAllTime = "0";
        }

        playerData.ModeSelectAB = 0;

        // The install time is stored as DateTime ticks in a string. The first launch records the
        // current time, and every later launch reads it back.
        string t = playerData.InstallTime;
        if (t == "")
        {
            t = DateTime.Now.Ticks.ToString();
            playerData.InstallTime = t;
        }

        InstallTime = new DateTime(long.Parse(t));
        playerData.Endless = 1;
        playerData.FBEndless = 1;
        if (playerData.ChallengeFailedTime == "0")
        {
            // An unset value becomes the day before installation, a date earlier than any day the
            // game has run.
            ChallengeFailedTime = InstallTime.AddDays(-1);
            Debug.Log("ChallengeFailedTime:" + ChallengeFailedTime + "InstallTime.AddDays(-1):" + InstallTime.AddDays(-1));
        }

        if (playerData.GameOverPopButtonWhileDate == "")
        {
            GameOverPopButtonWhileDate = InstallTime.AddDays(-1);
        }

        if(playerData.OldUserInsIntervalTime == 0)
        {
            // Random.Range(0, 2) returns 0 or 1, so each new player gets 90 or 120 with equal
            // odds.
            var tmp = UnityEngine.Random.Range(0, 2);
            Debug.Log(tmp);
            playerData.OldUserInsIntervalTime = tmp == 0 ? 90 : 120;
        }

        if(playerData.InsMaxTimeEnabled == -1)
        {
            // Picks from 1 to 10, so 7 of the 10 values (4 to 10) enable the flag.
            var tmp = UnityEngine.Random.Range(1, 11);
            playerData.InsMaxTimeEnabled = tmp > 3 ? 1 : 0;
        }

        CheckVID(NewVersion());
        // A stored language name must match a SystemLanguage member, or Enum.Parse throws. An
        // empty value falls back to the device language.
        SimpleLocalization.setupLanguage = playerData.Language == "" ? Application.systemLanguage :
               (SystemLanguage)Enum.Parse(typeof(SystemLanguage), playerData.Language);

        // Instance is assigned only after every check and default above. Start relies on it to
        // pick the single object that runs setup.
        Instance = this;
        DontDestroyOnLoad(gameObject);
        RegisterEvents();
    }

    void Start()
    {
        if (Instance == this)
        {
            CheckNet();
            CheckUpgradeAndDown();
            StartCoroutine(TaskPlayLogoAnimation());
            StartCoroutine(TaskSetup());
        }
    }

    public void CreateShortCut()
    {
        Debug.Log("CreateShortCut" + shortcut);
        // Requests the shortcut at most once per time the flag is set, and never in the editor.
        // LoadMenu sets the flag on the first open of the game.
        if (shortcut && !Application.isEditor)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("creatShortCut");
            shortcut = false;
        }
    }
    

    private IEnumerator LoadMenu(float startTime)
    {
        Debug.Log("LoadMenu");
        if (playerData.OpenGameCount == 1)
        {
            if(LogEnabled)Debug.Log(" Set shortcut True");
            shortcut = true;
        }

        onSetupFinish?.Invoke();

        NowStageID = -1;

        // Unity stops progress near 0.9 while activation is held. Activation therefore waits for
        // both a full load and at least 3.6 seconds since startTime.
        AsyncOperation sceneAsysnc = SceneManager.LoadSceneAsync("Menu");
        sceneAsysnc.allowSceneActivation = false;
        while (sceneAsysnc.progress < 0.89999f || Time.time - startTime < 3.6f)
            yield return null;

        // Read before activation, and used for every first-run decision below.
        bool firstOpenGame = playerData.OpenGameCount == 1;
        sceneAsysnc.allowSceneActivation = true;
        yield return new WaitUntil(() => sceneAsysnc.isDone);
        
        InitPlayerItemPanel();
        
        if (!firstOpenGame)
            uiManager.ShowPlayerItemPanelAndHideReviveItem();
        
        isShowAdPanel = false;
        if(AdLinkHelper.instance != null && !firstOpenGame)
        {
            Debug.Log("Start Show Video ..........");
            isShowAdPanel = AdLinkHelper.instance.StartShow();
        }

        bool showGuidePanel = false;
        if (firstOpenGame)
        {
            Channel();
            PushEventButton.PushEvent(PushEventButton.PushEventType.Channel.ToString(),
                new Dictionary<string, string> { { "Channel", playerData.Channel } });
            showGuidePanel = true;
            var show = false;
            GameObject guidePanel = null;
            // On its first call the action creates the guide and reports not done. It then reports
            // done only when the game is idle, the menu scene is loaded and the guide has been
            // hidden.
            popoutQueue.PushAction((deltaTime) =>
            {
                if (!show)
                {
                    guidePanel = Instantiate(ResourcesLoad<GameObject>("pfb_GuidePanel"));
                    DontDestroyOnLoad(guidePanel);
                    show = true;
                    return false;
                }
                else
                {
                    return (gameState == GameState.Idle) && menuSceneLoaded &&
                           !guidePanel.activeSelf;
                }
            });
        }
        else
        {
            ShowStageMenuPanelCallByInit();

        }
        uiManager.LoadPanel.SetActive(false);
        // A FinalLogTime of "0" marks a player with no recorded login. Otherwise a gap of 8 or
        // more whole days, with OldUserBack still 0, marks a returning player. For example, a last
        // login 10 days ago gives Days = 10.
        if (playerData.FinalLogTime == "0")
        {
            UpdateFinalLoginTime();
        }
        else
        {
            if ((DateTime.Now - new DateTime(long.Parse(playerData.FinalLogTime))).Days >= 8 && playerData.OldUserBack == 0)
            {
                oldUserComeBack = true;
            }
        }
        
        if (playerData.FocusTimes == "")
            playerData.FocusTimes = DateTime.Now.Ticks.ToString();

        if (playerData.PauseTimes == "")
            playerData.PauseTimes = DateTime.Now.Ticks.ToString();

        b4OpenGameCount = true;
        PushEventButton.PushEvent("Show_201", new Dictionary<string, string> {
            {"u",GetUserInfo}
        });
        PushEventButton.PushOpenGameEvent("12"); 

        inited = true;

        Instantiate(Instance.ResourcesLoad<GameObject>("IAP Listener"));
        
        // A different day of the year from the last login resets the per-day counters and adds one
        // to DayCount.
        if (new DateTime(long.Parse(playerData.FinalLogTime)).DayOfYear != DateTime.Now.DayOfYear)
        {
            if (LogEnabled) Debug.Log("[AdsManager]reset reward count");
            playerData.DayCount += 1;
            playerData.RewardCount4Day = 0;
            playerData.ShouldShowVIPPanel = 1;
            playerData.TabInsCount = 0;
        }

        if (playerData.FinalSignDateTime == "")
        {
            // An unset sign-in time becomes two days before installation, well before any day the
            // game has run.
            finalSignInTime = InstallTime.AddDays(-2);
        }
        else
        {
            _finalSignInTime = new DateTime(long.Parse(playerData.FinalSignDateTime));
        }
        
        signInManager = Instantiate(ResourcesLoad<SignInManager>("pfb_DailyRewardCanvas"));
        DontDestroyOnLoad(signInManager.gameObject);
        // The sign-in manager is given getter and setter delegates, so it reads and writes the
        // sign-in count and the last sign-in time through this object instead of holding its own
        // copies.
        signInManager.Init(() => playerData.SignInCount,
                   (int a) =>
                   {
                       playerData.SignInCount = a;
                   }, () => finalSignInTime,
               (DateTime a) =>
               {
                   finalSignInTime = a;
               });

        

        resourceManager.PreLoadClip();
        backgroundAudioSource.mute = !(playerData.BGM == 1);

        notiftcation.EnergyPushLogic(true,DateTime.Now);

        // Unset timestamps become two days before installation, stored as ticks like the other
        // times.
        if (playerData.FinalWelcomeDiamondDateTime == "")
        {
            playerData.FinalWelcomeDiamondDateTime =
                (InstallTime.AddDays(-2)).Ticks.ToString();
        }

        if (playerData.FinalSignPushDateTime == "")
        {
            playerData.FinalSignPushDateTime =
                (InstallTime.AddDays(-2)).Ticks.ToString();
        }

        if (playerData.LotteryTime == "")
        {
            playerData.LotteryTime = DateTime.Now.Ticks.ToString();
        }

        notiftcation.DailyRewardLogic(true,DateTime.Now,showGuidePanel);

        //加载界面
        adLoadPanel = Instantiate(ResourcesLoad<AdLoadPanel>("pfb_AdLoadPanel"));
        adLoadPanel.Init();
    }

    public void ShowRatePanel()
    {
        uiManager.ShowPraisePanel();
    }

    public void GMLanguage()
    {
        if (alllanguages.Count == 0)
        {
            // Collects the languages once from the first 15 language buttons in the settings
            // panel.
            for (int i = 0; i < 15; i++)
            {
                var ee = settingManager.LanguagesPanel.transform.GetChild(0).GetChild(i).GetChild(0)
                    .GetComponent<LanguageChangeButton>().language;
                alllanguages.Add(ee);
            }
        }
        
        // Each press moves to the next language and wraps after 15. For example, t = 16 selects
        // index 1.
        t++;
        int k = t % 15;
        this.ChangeLanguage(alllanguages[k]);
    }
    
    public void AddPopoutDailyRewardPanel()
    {
        // With network time already synced, the panel shows at once. Otherwise the decision waits
        // for the time request to finish.
        if (NetTime.Instance.Sync)
        {
            signInManager.Show();
        }
        else
        {
            NetTime.Instance.onRequestFinish += (bool r, bool sync) =>
            {
                if (sync)
                {
                    // When the game is busy or the panel can't show yet,
                    // showSignPanelOnMenuSceneLoaded defers the panel until the menu scene loads.
                    if (gameState == GameState.Idle)
                    {
                        if (SignPanelShowAble())
                        {
                            showSignPanelOnMenuSceneLoaded = false;
                            uiManager.lotteryPanel.gameObject.SetActive(false);
                            signInManager.Show();
                        }
                        else
                        {
                            showSignPanelOnMenuSceneLoaded = true;
                        }
                    }
                    else
                    {
                        showSignPanelOnMenuSceneLoaded = true;
                    }
                }
                else
                {
                    // On failure only an event is sent, and the r flag from the request picks
                    // which of two reason strings is reported.
                    PushEventButton.PushEvent(
                    PushEventButton.PushEventType.ClickDailyRewardFail.ToString(),
                    new Dictionary<string, string> {
                    {"r", r ? "用户改时间了" : "获取失败"}
                    });
                }
            };
        }
    }
    
    public void AddPopoutWelcomePanel()
    {
        // The flag keeps at most one welcome action in the queue. The action clears the flag
        // itself when it finishes.
        if (welcomePanelInPopoutList)
        {
            return;
        }
        if(LogEnabled)  Debug.Log("AddPopoutWelcomePanel");
        bool show = false;
        welcomePanelInPopoutList = true;
        // Waits until the menu is loaded and the game is idle, then shows the panel, and reports
        // done once the daily panel is no longer open. If the panel has already been seen, nothing
        // opens, so the action finishes on the next check.
        popoutQueue.PushAction((deltaTime) =>
        {
            if (!show)
            {
                if (menuSceneLoaded&&gameState == GameState.Idle)
                {
                    ShowWelcomeBackPanel();
                    show = true;
                    Debug.Log("[Popout] WelcomePanel Open");
                }
                return false;
            }
            else
            {
                if (!uiManager.unlockWithADDailyPanel.Opened())
                {
                    welcomePanelInPopoutList = false;
                    Debug.Log("[Popout] WelcomePanel Close");
                    return true;
                }
                return false;
            }
        });
    }
    

    public void ShowWelcomeBackPanel()
    {
        
        // The Welcome flag makes this a one-time panel. Setting UniversalPush to 1 also switches
        // which branch DailyRewardPush takes.
        if (playerData.Welcome == 0)
        {
            uiManager.unlockWithADDailyPanel.Show();
            Instance.playerData.FinalWelcomeDiamondDateTime =
                DateTime.Now.Ticks.ToString();
            playerData.Welcome = 1;
            playerData.UniversalPush = 1;
        }
        
    }

    void OnGUI()
    {
        // A debug button for cycling languages, drawn only when OpenLanguageChangge is 1.
        if (OpenLanguageChangge == 1)
        {

            if (GUI.Button(new Rect(800, 100, 200, 100), "语言"))
            {
                GMLanguage();
            }
        }
    }

    public void FetchWriteStoragePermissions()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("myRequestPersmission");
    }

    public bool IsInstallDay
    {
        get
        {
            // Compares only the day of the year, not the year.
            if (InstallTime.DayOfYear == DateTime.Now.DayOfYear)
            {
                return true;
            }

            return false;
        }
    }

    public void DailyRewardPush()
    {
        string[] fetchRewardPushtime = null;
        string[] fetchRewardPush = null;
        // Expects channel A, B or C. The message text is split on the full-width comma, and only
        // the first "HH:MM" entry of the time list is used. For example, "20:00" gives hour 20 and
        // minute 0.
        switch (playerData.Channel)
        {
            case "A":
                fetchRewardPush = pushConfig.PushA.Split(new char[] { '，' });
                fetchRewardPushtime = pushConfig.pushtimeA.Split(new char[] { ',' })[0].Split(new char[] { ':' });
                break;
            case "B":
                fetchRewardPush = pushConfig.PushB.Split(new char[] { '，' });
                fetchRewardPushtime = pushConfig.pushtimeB.Split(new char[] { ',' })[0].Split(new char[] { ':' });
                break;
            case "C":
                fetchRewardPush = pushConfig.PushC.Split(new char[] { '，' });
                fetchRewardPushtime = pushConfig.pushtimeC.Split(new char[] { ',' })[0].Split(new char[] { ':' });
                break;
        }

        DateTime now = DateTime.Now;
        DateTime finalsignpushdateTime = new DateTime(now.Year, now.Month, now.Day,
                int.Parse(fetchRewardPushtime[0]), int.Parse(fetchRewardPushtime[1]), 0);
        TimeSpan timeSpan = TimeSpan.FromSeconds(0);

        if (new DateTime(long.Parse(playerData.FinalSignPushDateTime)).DayOfYear == now.DayOfYear ||
            new DateTime(long.Parse(playerData.FinalSignPushDateTime)).Hour >= int.Parse(fetchRewardPushtime[0]))
        {
            timeSpan = new DateTime(now.Year, now.Month, now.Day) + TimeSpan.FromDays(1) +
                       TimeSpan.FromHours(int.Parse(fetchRewardPushtime[0])) - now;
        }
        else
        {
            timeSpan = finalsignpushdateTime - now;
        }

        // Sets the delay for every case. Not on the install day, at 18:30 with a push time of
        // 20:00 the delay is 1 h 30 min. At 21:00 it is 20:00 minus 21:00 plus one day, which is
        // 23 h. On the install day, an install before 14:00 targets today's push time, and a later
        // install targets tomorrow's.
        if (IsInstallDay)
        {
            if (InstallTime.Hour < 14)
            {
                timeSpan = finalsignpushdateTime - now;
            }
            else
            {
                timeSpan = finalsignpushdateTime + TimeSpan.FromDays(1) - now;
            }
        }
        else
        {
            if (now.Hour < int.Parse(fetchRewardPushtime[0]))
            {
                timeSpan = finalsignpushdateTime - now;
            }
            else
            {
                timeSpan = finalsignpushdateTime - now + TimeSpan.FromDays(1);
            }
        }

        // The message needs at least two parts after splitting. Both pairs of variables take the
        // same two parts.
        string _body = fetchRewardPush[0];
        string _text = fetchRewardPush[1];
        string _ibody = fetchRewardPush[0];
        string _itext = fetchRewardPush[1];

        if (playerData.UniversalPush == 0)
        {
            if (IsInstallDay)
            {
                if (InstallTime.Hour < 14)
                {
                    // Notification id 16 is used for every reminder scheduled below, and the
                    // repeating ones repeat every day.
                    LocalNotification.SendRepeatingNotification("AndroidCallback",
                        "Reward", 16, timeSpan, TimeSpan.FromDays(1), _ibody, _itext,
                        new Color32(1, 1, 1, 1), false, false, false, "bigicon", null,
                        "default");
                }
                else
                {

                    // Keeps this one-off reminder to no more than a day or so ahead.
                    if (timeSpan.Days > 1)
                    {
                        timeSpan -= TimeSpan.FromDays(1);
                    }

                    LocalNotification.SendNotification("AndroidCallback",
                        "Reward", 16, timeSpan, _ibody, _itext,
                        new Color32(1, 1, 1, 1), false, false, false, "bigicon", "boing",
                        "default");

                    // Before today's push hour, the repeating reminder starts today instead of
                    // from the later delay.
                    if (now.Hour < int.Parse(fetchRewardPushtime[0]))
                    {
                        timeSpan = new DateTime(now.Year, now.Month, now.Day) +
                                   TimeSpan.FromHours(int.Parse(fetchRewardPushtime[0])) - now;
                    }

                    LocalNotification.SendRepeatingNotification("AndroidCallback",
                        "Reward", 16, timeSpan, TimeSpan.FromDays(1), _ibody, _itext,
                        new Color32(1, 1, 1, 1), false, false, false, "bigicon", null,
                        "default");
                }
            }
            else
            {
                // Clears ids 16 and 15 before scheduling, so the daily reminder is not stacked on
                // an earlier one.
                LocalNotification.CancelNotification(16);
                LocalNotification.CancelNotification(15);
                LocalNotification.SendRepeatingNotification("AndroidCallback", "Reward", 16, timeSpan,
                    TimeSpan.FromDays(1), _ibody, _itext,
                    new Color32(1, 1, 1, 1), false, false, false, "bigicon", null, "default");
            }
        }

        if (playerData.UniversalPush == 1)
        {
            // Once the welcome panel has been seen, a time before today's push hour gets a one-off
            // "Music" reminder. The exception is an install after 14:00 on the install day, which
            // gets the daily repeating reminder.
            if (now.Hour < int.Parse(fetchRewardPushtime[0]))
            {
                timeSpan = finalsignpushdateTime - now;
                if (IsInstallDay)
                {
                    if (InstallTime.Hour < 14)
                    {
                        timeSpan = finalsignpushdateTime - now;
                        LocalNotification.SendNotification("AndroidCallback",
                            "Music", 16, timeSpan, _body, _text,
                            new Color32(1, 1, 1, 1), false, false, false, "bigicon", null,
                            "default");
                    }
                    else
                    {
                        timeSpan = finalsignpushdateTime - now;
                        LocalNotification.SendRepeatingNotification("AndroidCallback",
                            "Reward", 16, timeSpan, TimeSpan.FromDays(1), _ibody, _itext,
                            new Color32(1, 1, 1, 1), false, false, false, "bigicon", null,
                            "default");
                    }
                }
                else
                {
                    LocalNotification.SendNotification("AndroidCallback",
                        "Music", 16, timeSpan, _body, _text,
                        new Color32(1, 1, 1, 1), false, false, false, "bigicon", null,
                        "default");
                }
            }
            else
            {
                // At or after the push hour, ids 16 and 15 are cleared and a daily repeating
                // reminder is set, as in the branch above.
                LocalNotification.CancelNotification(16);
                LocalNotification.CancelNotification(15);
                LocalNotification.SendRepeatingNotification("AndroidCallback", "Reward", 16, timeSpan,
                    TimeSpan.FromDays(1), _ibody, _itext,
                    new Color32(1, 1, 1, 1), false, false, false, "bigicon", null, "default");
            }
        }

    }

}

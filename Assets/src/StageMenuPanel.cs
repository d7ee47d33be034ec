/*
 * Drives the menu's bottom tab bar and the panels behind it. Start wires one Toggle per tab:
 * selecting a tab enlarges it and its icon, shows its panel through Facade, and stores that
 * panel's show and close calls in openAction and closeAction, which OnEnable and OnDisable replay
 * when this object is switched on or off. InitHomePanel must run before LastMusic, UpdateLastMusic
 * or UnlockStageUI are used, because it sets stageConfig and creates newHomePanel. It also
 * registers the Subscription and CancelSubscription handlers, which unlock or relock VIP, diamond
 * and ad stages and VIP skins. Update quits the app on a double Escape press.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class StageMenuPanel : MonoBehaviour
{
    public StageConfig stageConfig;


    [Header("ChildrenPanel")]
    
    public StorePanel storePanel;
    public GameObject settingPanel;
    public MissionManager missionManager;
    /// <summary>
    /// Reads through newHomePanel, so it cannot be used before InitHomePanel.
    /// </summary>
    public Text LastMusic{
        get => newHomePanel.LastMusicText;
    }

    public GameObject hometab;
    public GameObject Storetab;
    public GameObject Settingtab;
    public GameObject StoretabRed;
    public GameObject musicListTab;
    public GameObject pkTab;
    public GameObject pkRed;

    public HomePanelStageButtonPool newHomePanel;
    public PKPanel pkPanel;
    public GameObject musicListRed;
    public Action openAction;
    public Action closeAction;

    public GameObject settingDot;

    public bool newVersion;

    /// <summary>
    /// Serialnumber is empty when the table had -1, giving just the name; otherwise the label reads
    /// like "12. Name". A stage without an image shows the default sprite.
    /// </summary>
    public void UpdateLastMusic(Stage stage)
    {

        if (stage.Serialnumber == "")
        {
            LastMusic.text = stage.stageName;
        }
        else
        {
            LastMusic.text = stage.Serialnumber + ". " + stage.stageName;
        }
        newHomePanel.CDMusicImage.sprite =stage.stageimage==null? StageButtonUI.defaultStageSprite : stage.stageimage;
    }


    /// <summary>
    /// Colorid indexes the color config list and must be in range; all five tabs get the same
    /// background sprite.
    /// </summary>
    public  void ChanggeTabColorFollowSceneColor(int Colorid)
    {
        var newColorSprite = StageManager.stageColorConfig.dataList[Colorid].NowTapBG;
        hometab.GetComponent<Image>().sprite = newColorSprite;
        Storetab.GetComponent<Image>().sprite = newColorSprite;
        Settingtab.GetComponent<Image>().sprite = newColorSprite;
        musicListTab.GetComponent<Image>().sprite = newColorSprite;
        pkTab.GetComponent<Image>().sprite = newColorSprite;
    }

    /// <summary>
    /// Replays the last selected tab's show call. On the first enable Start has not run yet, so the
    /// action is still null unless it was set from outside.
    /// </summary>
    public void OnEnable()
    {
        if (openAction != null)
        {
            openAction();
        }
    }

    void OnDisable()
    {
        if (closeAction != null)
        {
            closeAction();
        }
    }

	// Use this for initialization
	void Start () {
        // The dot can come from a flag already set on Facade or from a later NewVersion event.
        if (Facade.Instance.showSettingRed4UpdateHint)
        {
            settingDot.SetActive(true);
            newVersion = true;
        }

        EventHandler.RegisterEvent<NewVersionData>("NewVersion", _newVersionData =>
        {
            settingDot.SetActive(true);
            newVersion = true;
        });

        // Each tab's icon is its first child.
        var hometabIcon = hometab.transform.GetChild(0).gameObject;
        var StoretabIcon = Storetab.transform.GetChild(0).gameObject;
        var SettingtabIcon = Settingtab.transform.GetChild(0).gameObject;
        var musicListTabIcon = musicListTab.transform.GetChild(0).gameObject;
        var pkIcon = pkTab.transform.GetChild(0).gameObject;


        var hometabIconImage = hometabIcon.GetComponent<Image>();
        // Loaded once here and reused on every home selection; the other tabs load their selected
        // sprite on each selection.
        var hometabIconImageSprite = Facade.Instance.GetSprite("icon_Bottom bar_home@2x");

        var missionTab = transform.Find("TabCanvas/Tabs/MissionsTab").GetComponent<Toggle>();
        // Reads the missionManager field when fired, so it uses the instance found in
        // InitHomePanel.
        missionTab.onValueChanged.AddListener((b) =>
        {
            missionManager.gameObject.SetActive(b);
        });

        var pktabToggle = transform.Find("TabCanvas/Tabs/PKTab").GetComponent<Toggle>();
        // A selected tab grows to 165×187 with a 200×200 icon, and a deselected one returns to
        // 140×155 with 188×188; every tab below uses the same sizes.
        pktabToggle.onValueChanged.AddListener((b) =>
        {
            
            if (b)
            {
                UpdateTabInsCount();
                pkIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("spr_tab_pk_selected");

                pkTab.GetComponent<RectTransform>().sizeDelta = new Vector2(165,187);
                pkIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(200,200);
                Facade.Instance.ShowPKPanel();
                // The pair is replaced only on selection; deselection leaves it unchanged.
                openAction = Facade.Instance.ShowPKPanel;
                closeAction = Facade.Instance.ClosePKPanel;
                var dic = new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } };
                var pushType = PushEventButton.PushEventType.click_pktab.ToString();
                PushEventButton.PushEvent(pushType, dic);

            }
            else
            {
                pkIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("spr_tab_pk_normal");


                pkTab.GetComponent<RectTransform>().sizeDelta = new Vector2(140, 155);
                pkIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 188);
                Facade.Instance.ClosePKPanel();
            }
        });

        var hometabToggle = transform.Find("TabCanvas/Tabs/HomeTab").GetComponent<Toggle>();
        hometabToggle.onValueChanged.AddListener((b) =>
        {
            
            if (b)
            {
                UpdateTabInsCount();
                hometabIconImage.sprite = hometabIconImageSprite;
                
                hometab.GetComponent<RectTransform>().sizeDelta = new Vector2(165,187);
                hometabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(200,200);
                Facade.Instance.ShowHomePanel();
                openAction = Facade.Instance.ShowHomePanel;
                closeAction = Facade.Instance.CloseHomePanel;
                var datas = new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } };
                PushEventButton.PushEvent("Show_201", datas);

                var pushtype = PushEventButton.PushEventType.ad_shouldshow.ToString();
                var data = new Dictionary<string, string>() { { "p", "home_diamond" } };
                PushEventButton.PushEvent(pushtype, data);

                var pushtype2 = PushEventButton.PushEventType.ad_buttonshow.ToString();
                var data2 = new Dictionary<string, string>() { { "p", "home_diamond" } };
                PushEventButton.PushEvent(pushtype2, data2);

            }
            else
            {
                hometabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_home02@2x");
                hometab.GetComponent<RectTransform>().sizeDelta = new Vector2(140,155);
                hometabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(188,188);
                Facade.Instance.CloseHomePanel();
            }
        });

        var storetabToggle = transform.Find("TabCanvas/Tabs/StoreTab").GetComponent<Toggle>();
        storetabToggle.onValueChanged.AddListener((b) =>
        {
            
            if (b)
            {
                UpdateTabInsCount();

                StoretabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_store@2x");
                Storetab.GetComponent<RectTransform>().sizeDelta = new Vector2(165,187);
                StoretabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(200,200);
                Facade.Instance.ShowStorePanel();
                openAction = Facade.Instance.ShowStorePanel;
                closeAction = Facade.Instance.CloseStorePanel;
                // Opening the store clears the saved store badge flag.
                Facade.Instance.playerData.StoreTabRed = 0;
                var datas = new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } };
                PushEventButton.PushEvent("Show_202", datas);

                var pushtype = PushEventButton.PushEventType.ad_shouldshow.ToString();
                var data = new Dictionary<string, string>() { { "p", "skin_diamond" } };
                PushEventButton.PushEvent(pushtype, data);

                var pushtype2 = PushEventButton.PushEventType.ad_buttonshow.ToString();
                var data2 = new Dictionary<string, string>() { { "p", "skin_diamond" } };
                PushEventButton.PushEvent(pushtype2, data2);

            }
            else
            {
                StoretabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_store02@2x");
                Storetab.GetComponent<RectTransform>().sizeDelta = new Vector2(140,155);
                StoretabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(188,188);
                Facade.Instance.CloseStorePanel();
            }
        });

        var settingtabToggle = transform.Find("TabCanvas/Tabs/SettingsTab").GetComponent<Toggle>();
        settingtabToggle.onValueChanged.AddListener((b) =>
        {
            
            if (b)
            {
                UpdateTabInsCount();
                // Opening settings clears the new-version dot.
                newVersion = false;
                settingDot.SetActive(newVersion);
                SettingtabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_setting@2x");
                Settingtab.GetComponent<RectTransform>().sizeDelta = new Vector2(165,187);
                SettingtabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(200,200);
                Facade.Instance.ShowSettingPanel();
                openAction = Facade.Instance.ShowSettingPanel;
                closeAction = Facade.Instance.CloseSettingPanel;
                var datas = new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } };
                PushEventButton.PushEvent("Show_203", datas);

            }
            else
            {
                SettingtabIcon.GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_Bottom bar_setting02@2x");
                Settingtab.GetComponent<RectTransform>().sizeDelta = new Vector2(140,155);
                SettingtabIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(188,188);
                Facade.Instance.CloseSettingPanel();
            }
        });


        // Once the listeners are wired, home is the default pair for OnEnable and OnDisable.
        openAction = Facade.Instance.ShowHomePanel;
        closeAction = Facade.Instance.CloseHomePanel;
    }

    /// <summary>
    /// Only hides the store badge object; the saved flag is cleared when the store tab opens.
    /// </summary>
    public void StoretabRedenabled()
    {
        StoretabRed.SetActive(false);
    }

    /// <summary>
    /// The id must exist, because the indexer returns null for an unknown id.
    /// </summary>
    public int GetStageDiamondNum(int id)
    {
        return stageConfig[id].diamondMaxNum;
    }

    

    /// <summary>
    /// Runs on each tab selection. A SwitchTab of 0 stops everything; otherwise an interstitial is
    /// tried under the "tab" id. When the user info is "31" or this is not the first open,
    /// TabInsCount rises, and from the third such switch on every switch pushes the tab
    /// interstitial events, since nothing here resets the counter.
    /// </summary>
    public void UpdateTabInsCount()
    {
        if (Facade.Instance.playerData.SwitchTab == 0)
        {
            return;
        }
        Facade.Instance.nowinsID = "tab";
        Facade.Instance.TryShowInsAD();
        if (Facade.Instance.GetUserInfo == "31" || Facade.Instance.IsFirstOpenGame == false)
        {
            Facade.Instance.playerData.TabInsCount++;
            if (Facade.Instance.playerData.TabInsCount >= 3)
            {
                PushEventButton.PushEvent(PushEventButton.PushEventType.ADInsertTAB.ToString(), null);
                var createDic = new Dictionary<string, string>() { { "ins", "tabIns" }, };
                PushEventButton.PushEvent(PushEventButton.PushEventType.adinsert_shouldshow.ToString(), createDic);
                AdsManager.Instance.IsInterstitialReady("tabIns");
            }
        }
    }

    /// <summary>
    /// Unity calls OnApplicationQuit before OnDisable on exit, so clearing both actions means
    /// shutdown closes no panel.
    /// </summary>
    private void OnApplicationQuit()
    {
        closeAction = null;
        openAction = null;
    }


    /// <summary>
    /// VIP stages are skipped. Only the in-memory flag and the home panel button change here;
    /// nothing is saved.
    /// </summary>
    public void UnlockStageUI(int id)
    {
        if (stageConfig[id].unlockType == Stage.UnlockType.VIP) return;
        stageConfig[id].unlocked = true;
        newHomePanel.UnlockStage(id);
    }


    /// <summary>
    /// Creates the store panel from its prefab and keeps it across scene loads; each call makes a
    /// new copy.
    /// </summary>
    public void InitStorePanel()
    {
        storePanel = Instantiate(Facade.Instance.ResourcesLoad<StorePanel>("pfb_StorePanelRoot"));
        DontDestroyOnLoad(storePanel.gameObject);

    }
    
    
    /// <summary>
    /// Same pattern for the settings panel: a new instance on each call, kept across scene loads.
    /// </summary>
    public void InitSettingPanel() {
        settingPanel = Instantiate(Facade.Instance.ResourcesLoad<GameObject>("pfb_SettingPanel"));
        DontDestroyOnLoad(settingPanel);
    }

    /// <summary>
    /// Created on the first call and reused after; the PK badge object is handed over once, at
    /// creation.
    /// </summary>
    public PKPanel GetPKPanel()
    {
        if(pkPanel == null)
        {
            pkPanel = Instantiate(Facade.Instance.ResourcesLoad<PKPanel>("pfb_PKPanel"));
            DontDestroyOnLoad(pkPanel.gameObject);
            pkPanel.red = pkRed;
        }
        return pkPanel;
    }


    public void InitHomePanel(PlayerData playerData, StageConfig stageConfig)
    {
        this.stageConfig = stageConfig;

        newHomePanel = Instantiate(Facade.Instance.ResourcesLoad<HomePanelStageButtonPool>("pfb_NewHomePanel"));
        newHomePanel.Init(stageConfig);

        DontDestroyOnLoad(newHomePanel);



        // Unlocks and saves every VIP stage, but unlocks Buy and AD stages in memory only, so
        // their saved flags still show which were really bought. Skins marked isvipunlock are
        // saved with value 2.
        EventHandler.RegisterEvent("Subscription", () =>
        {
            foreach (var stage in stageConfig.stagedic)
                    {
                        if (stage.Value.unlockType == Stage.UnlockType.VIP)
                        {
                            stage.Value.unlocked = true;
                            Facade.Instance.playerData.SetStageUnlocked(stage.Value.id.ToString(), 1);
                            newHomePanel.UnlockVIPStage(stage.Value.id);
                        }
                        else if(stage.Value.unlockType == Stage.UnlockType.Buy || stage.Value.unlockType == Stage.UnlockType.AD)
                        {
                            if (!stage.Value.unlocked)
                            {
                                stage.Value.unlocked = true;
                                newHomePanel.UnlockStage(stage.Value.id);
                            }
                        }
                    }

                    foreach (var data in Facade.Instance.skinConfig.dataList)
                    {
                        if (data.isvipunlock)
                        {
                            playerData.SetSkin(data.name, 2);
                            Facade.Instance.UnlockSkinSuccessGN(data.newid + "");
                        }
                    }
        });

        // Reverses Subscription: VIP stages are saved as locked. Buy and AD stages whose saved
        // flag is 0 lock again, while saved purchases stay open. Skins saved as 2, the value
        // Subscription writes, go back to 0.
        EventHandler.RegisterEvent("CancelSubscription", () =>
        {

                    foreach (var stage in stageConfig.stagedic)
                    {
                        if (stage.Value.unlockType == Stage.UnlockType.VIP)
                        {
                            Facade.Instance.playerData.SetStageUnlocked(stage.Value.id.ToString(), 0);
                            stage.Value.unlocked = false;
                            newHomePanel.ResetVIPStage(stage.Value.id);
                        }
                        else if (stage.Value.unlockType == Stage.UnlockType.Buy
                            && Facade.Instance.playerData.GetStageUnlocked(stage.Value.id.ToString()) == 0)
                        {
                            stage.Value.unlocked = false;
                            newHomePanel.ResetDiamondStage(stage.Value.id);
                        }
                        else if (stage.Value.unlockType == Stage.UnlockType.AD
                                 && Facade.Instance.playerData.GetStageUnlocked(stage.Value.id.ToString()) == 0)
                            {
                            stage.Value.unlocked = false;
                                newHomePanel.ResetADStage(stage.Value.id);
                        }
                    }

                    foreach (var data in Facade.Instance.skinConfig.dataList)
                    {
                        if (playerData.GetSkin(data.name) == 2)
                        {
                            playerData.SetSkin(data.name, 0);
                            data.isvipunlock = false;
                            Facade.Instance.LockSkinByVIP_GN(data.newid + "");
                        }
                    }
                    // If the last played stage is now locked, the last music and its playback fall
                    // back to id 999.
                    if (Facade.Instance.playerData.GetStageUnlocked(Facade.Instance.playerData.LastMusicID.ToString()) == 0)
                    {
                        Facade.Instance.UpdateLastMusic(999);
                        Facade.Instance.ChangeBGMPlayState(999, true);
                    }

                    Facade.Instance.CancelVIPUIRefresh();

        });

        newHomePanel.CD.GetComponent<Button>().onClick.AddListener(() =>
        {
            Facade.Instance.OnClickTopPlayBtn();
        });

        // An unknown last id falls back to 999 before it is used as a lookup key.
        if (!stageConfig.HasStageID(playerData.LastMusicID))
        {
            playerData.LastMusicID = 999;
        }

        // The last-music label is filled only for the Game clip type.
        if(Facade.Instance.ClipType == ClipType.Game)
        {
            UpdateLastMusic(stageConfig[playerData.LastMusicID]);
        }

        // Found by child path, so MissionsPanel must stay a direct child of this object.
        missionManager = transform.Find("MissionsPanel").GetComponent<MissionManager>();
        missionManager.Init(playerData);
    }

    /// <summary>
    /// Time of the last Escape press that did not quit.
    /// </summary>
    private float finalClikTime = 0;
    // Update is called once per frame
    void Update() {
        // A second Escape within 0.5 s sends the exit reports and quits. Example: presses at 10.0
        // and 10.3 quit, while 10.0 then 10.7 only restarts the window at 10.7 and shows the hint
        // again.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            float time = Time.time;

            if (time - finalClikTime < 0.5f)
            {
                Debug.Log("Quit");
                Facade.Instance.UpdateFinalLoginTime();
                Facade.Instance.CallPushEnergyLogic();
                Facade.Instance.DailyRewardPush();
                Facade.Instance.DailyRewardPush2();
                if (MusicHelper.Instance != null)
                {
                    MusicHelper.Instance.OnReportApplicationQuit();
                }
                Application.Quit();
            }
            else
            {
                finalClikTime = time;
                Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetTextFixArabic("Double click to quit"), false, true, 3f);
            }
        }
    }
}

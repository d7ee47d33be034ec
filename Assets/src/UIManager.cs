/*
 * Builds and keeps the game's persistent UI panels and routes show, hide and update calls to them.
 * PreInit and then Init instantiate panel prefabs through Facade.Instance.ResourcesLoad, and most
 * of them are marked DontDestroyOnLoad so they survive scene changes. The other methods depend on
 * those fields already being filled, so PreInit and Init must run before any of them. Several
 * panels are created only on first use: the rank window, the praise panel and the unlock tips
 * panel. Counter updates push the same value to several displays so the buy dialog, store and item
 * bar stay in step.
 */
using System;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Init from a child named "Root" of this object's transform; it stays null if no such
    /// child exists.
    /// </summary>
    private Transform root;
    public GameOverPanel gameOverPanel;
    public GameObject stagePlayerListenerPanel;
    /// <summary>
    /// Replaced in PreInit by a fresh instance of "pfb_LoadPanel", so any value assigned in the
    /// Inspector is overwritten.
    /// </summary>
    public GameObject LoadPanel;
    public GameObject loadDIYSategPanel;
    public LoadStagePanel loadStagePanel;
    public PlayerItemPanel playerItemPanel;
    public StagePlayerPanel stagePlayerPanel;
    public PKStagePanel pkStagePlayerPanel;
    public PKMessagePanel pkMessagePanel;
    public StageTransitionAnim stageTransitionAnimPanel;
    public PausePanel pausePanel;
    public RevivePanel revivePanel;
    public GameObject continueWherePlayerInputPanel;
    public StartByWaitPlayerInputPanel startByWaitPlayerInputPanel;
    public StartByTimeCountPanel startByTimeCountPanel;
    public StageMenuPanel stageMenuPanel;
    public DIYChooseMapPanel DIYChooseMapPanel;
    /// <summary>
    /// Private and filled only on demand by GetUnlockWithADTipsPanel, so callers must go through
    /// that method, not read the field.
    /// </summary>
    private UnlockWithADTipsPanel unlockWithADtipsPanel;
    public GNADToGiftPanel GNADToGiftPanel;
    public WelcomeBackPanel welcomeBackPanel;
    public UnlockWithAdDailyPanel unlockWithADDailyPanel;
    public GameObject infiniteRevivePopupPanel;
    public GameObject removeAdpopupPanel;
    /// <summary>
    /// Overwritten in Init with stageMenuPanel.storePanel, so the store shown is the one inside the
    /// instantiated menu root.
    /// </summary>
    [SerializeField]
    private StorePanel storePanel;
    public CongratulationPanel congratulationPanel;
    [SerializeField]
    private DoubleRewardPanel doubleRewardPanel;
    [SerializeField]
    private UnlockStagePanel unlockStagePanel;
    public BuyPlayerItemManger BuyPlayerItem;
    public GameObject UIFlower;
    public GameObject Stars;
    public GameObject StarsRain;
    public GameObject baoxiang;
    public GameObject StartsEndless;
    public GameObject VIPGetPanelGN;
    public GameObject PlayerSkin1;
    public GameObject PlayerSkin2;
    public GameObject ADSetup;
    public GameObject UmengSetup;
    public GameObject stageUpdateCanvasPanel;
    public LotteryPanel lotteryPanel;
    public GetGiftPanel getGiftPanel;
    public GameObject lottery2Panel;
    public VIPPanelGN VIPPanel;
    public VIPSuccessPanel VIPGETPanel;
    public VIPPanelGN VIPPanelGN;
    public BlockRaycastPanel allRaycastBlockCanvas;
    public MessagePanel messagePanel;
    public AnimElementPanel animElementPanel;
    public LocalMusicManager loadmusic;

    /// <summary>
    /// Handler for the "ShowStageRankByName" event registered in Init. The song name "crowns" or
    /// "crown" selects the crown ranking and ignores songId; any other name opens the normal
    /// ranking for songId. songName must not be null, because Equals is called on it.
    /// </summary>
    private void OnEventShowRankPanel(int songId, string songName)
    {
        if (songName.Equals("crowns") || songName.Equals("crown"))
        {
            ShowRankPanel(RankType.CROWN);
            return;
        }
        ShowRankPanel(RankType.NORMAL, songId);
    }

    /// <summary>
    /// Lazily creates the rank window if the field is empty, then opens it for the given type. Both
    /// branches hide the stage menu and item bar while the window is open, and the close callback
    /// reactivates both.
    /// </summary>
    public void ShowRankPanel(RankType type, int songId = 0)
    {
        // The serialized rankPanel is used as it is when it is already set; otherwise it is loaded
        // and cloned once and then reused.
        if(rankPanel == null)
        {
            rankPanel = UnityEngine.Object.Instantiate<RankWndPanel>(Facade.Instance.ResourcesLoad<RankWndPanel>("pfb_RankWndPanel"));
        }

        if (type == RankType.CROWN)
        {
            stageMenuPanel.gameObject.SetActive(false);
            playerItemPanel.gameObject.SetActive(false);
            rankPanel.OpenWnd(type, "", "", "", null, () =>
            {
                stageMenuPanel.gameObject.SetActive(true);
                playerItemPanel.gameObject.SetActive(true);
            });
        }
        else
        {
            // If no stage has this id, nothing opens and the menu and item bar stay visible,
            // although the window was still created above.
            Stage stage = Facade.Instance.GetStageByID(songId);
            if (stage != null)
            {
                stageMenuPanel.gameObject.SetActive(false);
                playerItemPanel.gameObject.SetActive(false);
                // Falls back to the shared default stage sprite when the stage has no image of its
                // own.
                Sprite sprite = StageButtonUI.defaultStageSprite;
                if(stage.stageimage != null)
                {
                    sprite = stage.stageimage;
                }
                rankPanel.OpenWnd(type, stage.id.ToString(), stage.stageName, stage.author, sprite, () =>
                {
                    stageMenuPanel.gameObject.SetActive(true);
                    playerItemPanel.gameObject.SetActive(true);
                });
            }
        }
    }

    /// <summary>
    /// Safe to call before the window exists; it only calls CloseWnd when rankPanel has been
    /// assigned or created.
    /// </summary>
    public void CloseRankPanel()
    {
        if (rankPanel != null)
        {
            rankPanel.CloseWnd();
        }
    }

    /// <summary>
    /// Starts as the prefab reference from the Inspector. On the first ShowPraisePanel it is
    /// replaced by a scene clone.
    /// </summary>
    [SerializeField]
    private PraisePanel praisePanel;
    
    /// <summary>
    /// Marks that praisePanel already points at the clone. Without it, each show would clone the
    /// previous clone again.
    /// </summary>
    private bool praisePanelInited;
    public void ShowPraisePanel()
    {
        if (!praisePanelInited)
        {
            praisePanel = UnityEngine.Object.Instantiate<PraisePanel>(praisePanel);
            praisePanelInited = true;
        }
        praisePanel.Show();
    }

    /// <summary>
    /// 赞赏面板是否显示中
    /// </summary>
    /// <returns></returns>
    public bool PraisePanelIsDisplay()
    {
        // The flag is checked first, so IsDisplay is never called on the uninstantiated prefab;
        // before the first show the result is false.
        return praisePanelInited && praisePanel.IsDisplay();
    }

    #region System

    [SerializeField]
    private RankWndPanel rankPanel;

    #endregion

    /// <summary>
    /// Lazily loads the tips panel with Resources.Load and clones it on first call, then returns
    /// the same instance afterwards.
    /// </summary>
    public UnlockWithADTipsPanel GetUnlockWithADTipsPanel()
    {
        if (unlockWithADtipsPanel == null)
        {
            unlockWithADtipsPanel =
                Instantiate<UnlockWithADTipsPanel>(
                    Resources.Load<UnlockWithADTipsPanel>("pfb_UnlockWithADTipsPanel"));
        }

        return unlockWithADtipsPanel;
    }

    public void ShowLoadStagePanel()
    {
        // Passes true and -3000 in the same parameter positions that
        // SetupPanelOnMenuScene2StageScene fills with diy and stageID.
        loadStagePanel.Show(true, -3000);
    }

    public void HideLoadStagePanel()
    {
        loadStagePanel.Hide();
    }

    public void HideLoadStageBackButton()
    {
        loadStagePanel.HideQuitButton();
    }

    public void UpdateLoadStagePanel(int progress)
    {
        loadStagePanel.UpdateLoadingProgressText(progress);
    }

    public void ShowLoadStagePanelQuitButton()
    {
        loadStagePanel.ShowQuitButton();
    }

    /// <summary>
    /// These three read-only positions come from marker transforms on the instantiated buy panel,
    /// so they are valid only after Init.
    /// </summary>
    public Vector3 GetBuyPanelFreeDiamondPos => BuyPlayerItem.freeDiamondPos.position;
    public Vector3 GetBuyPanelFreeEnergyPos => BuyPlayerItem.freeEnergyPos.position;
    public Vector3 GetBuyPanelFreeRevivePos => BuyPlayerItem.freeRevivePos.position;

    #region 文字提示框

    /// <summary>
    /// 显示提示文本
    /// </summary>
    /// <param name="text"></param>
    /// <param name="showCloseButton">是否显示关闭按钮,true表示手动关闭，false表示自动关闭</param>
    public void ShowMessageCanvas(string text, bool showCloseButton, bool toast, float keepTime = 3f)
    {
        if (toast)
        {
            messagePanel.ShowToast(text, keepTime);
        }
        else
        {
            messagePanel.Show(text, showCloseButton);
        }
    }

    public void HideMessageCanvas()
    {
        // Hides by deactivating the panel's GameObject directly, which also ends a toast that is
        // still running. messagePanel is created in PreInit.
        messagePanel.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Shortcuts to anchor points on the item bar, used as targets or sources for item animations.
    /// </summary>
    public Vector3 playerItemPanelDiamondPos => playerItemPanel.diamondTextPosition;

    public Transform playerItemPanelDiamondImageTransf => playerItemPanel.diamondImageTransf;

    public Transform playerItemPanelReviveTrans => playerItemPanel.reviveTransf;

    public Transform playerItemPanelEnergyTransf => playerItemPanel.energyTransf;

    #region BuyPanel and FreeReward

    /// <summary>
    /// Used while the revive countdown runs. ContinuePlay is subscribed to the buy panel's close
    /// action before the countdown is paused and the dialog opened, so closing the dialog resumes
    /// the countdown.
    /// </summary>
    public void ShowBuyEnergyPanelAndStopRevivePanelTimeCount()
    {
        BuyPlayerItem.onCloseAction += revivePanel.ContinuePlay;
        revivePanel.Pause();
        BuyPlayerItem.ShowBuyEnergyPanel();
    }

    public void ShowBuyRevivePanelAndStopRevivePanelTimeCount()
    {
        BuyPlayerItem.onCloseAction += revivePanel.ContinuePlay;
        revivePanel.Pause();
        BuyPlayerItem.ShowBuyRevivePanel();
    }

    public void ShowBuyDiamondPanelAndStopRevivePanelTimeCount()
    {
        BuyPlayerItem.onCloseAction += revivePanel.ContinuePlay;
        revivePanel.Pause();
        BuyPlayerItem.ShowBuyDiamondPanel();
    }

    /// <summary>
    /// Outside the revive flow, opening a buy dialog also shows the item bar with its crown entry
    /// hidden.
    /// </summary>
    public void ShowBuyEnergyPanel()
    {
        BuyPlayerItem.ShowBuyEnergyPanel();
        ShowPlayerItemPanelAndHideCrownItem();
    }

    public void ShowBuyRevivePanel()
    {
        BuyPlayerItem.ShowBuyRevivePanel();
        ShowPlayerItemPanelAndHideCrownItem();
    }

    public void ShowBuyDiamondPanel()
    {
        BuyPlayerItem.ShowBuyDiamondPanel();
        ShowPlayerItemPanelAndHideCrownItem();
    }

    /// <summary>
    /// After closing, the item bar is brought back with the revive entry hidden only while the game
    /// state is Game. In other states the bar is left as it is.
    /// </summary>
    public void CloseBuyItemPanel()
    {
        BuyPlayerItem.CloseBuyItemPanel();
        if (Facade.Instance.gameState == Facade.GameState.Game)
        {
            ShowPlayerItemPanelAndHideReviveItem();
        }
    }

    #endregion

    /// <summary>
    /// Hides the revive prompt and item bar and shows the panel that waits for player input to
    /// continue.
    /// </summary>
    public void ResetPanelOnRevive()
    {
        revivePanel.gameObject.SetActive(false);
        HidePlayerItemPanel();
        continueWherePlayerInputPanel.SetActive(true);
    }

    /// <summary>
    /// Builds one animation node for the heart icon that shows energy being spent. The icon moves
    /// from the item bar's energy position one world unit straight down over 0.5 seconds. A
    /// one-second color action fades its alpha from 1 to 0 while keeping it white. disableOnAnimEnd
    /// and endAction are passed only to the move action.
    /// </summary>
    public ActionQueue.Node GetEnergyDeductNode(bool disableOnAnimEnd, Action endAction)
    {
        MoveAction moveAction = new MoveAction();
        var energyPos = playerItemPanel.energyPosition;
        moveAction.Init(animElementPanel.heart4Deduct.transform, 0.5f, energyPos, energyPos - Vector3.up * 1, disableOnAnimEnd, endAction);

        Gradient gradient = new Gradient();
        // Two alpha keys: fully opaque at time 0 and fully transparent at time 1. The color keys
        // keep the tint white so only alpha changes.
        gradient.alphaKeys = new GradientAlphaKey[2]
        {
            new GradientAlphaKey(1, 0),
            new GradientAlphaKey(0, 1)
        };
        gradient.colorKeys = new GradientColorKey[2]
        {
            new GradientColorKey(Color.white, 0),
            new GradientColorKey(Color.white, 1)
        };
        ImageColorAction colorAction = new ImageColorAction(animElementPanel.heart4Deduct, gradient, 1f, 0);

        // Both actions' Update delegates are pushed into the same node, so the move and the fade
        // belong to one queue step.
        return new ActionQueue.Node().PushAction(moveAction.Update).PushAction(colorAction.Update);
    }

    /// <summary>
    /// Besides showing the reward, this also turns off the home screen particle system through the
    /// Facade.
    /// </summary>
    public void ShowCongratulationPanel(ItemGetData data, bool showRewardAdButton, Action closeAction)
    {
        congratulationPanel.Show(data, showRewardAdButton, closeAction);
        // CloseHomeParticleSystem
        Facade.Instance.CloseHomePartcilSysytem();
    }

    public void ShowDoubleRewardPanel(ItemGetData data)
    {
        doubleRewardPanel.Show(data);
    }

    /// <summary>
    /// Panel layout for leaving the menu for a stage: the load panel opens with the DIY flag and
    /// stage id, and menu, item bar, game over, revive, the in-stage canvas and the input listener
    /// are all hidden.
    /// </summary>
    public void SetupPanelOnMenuScene2StageScene(bool diy, int stageID)
    {
        loadStagePanel.Show(diy, stageID);
        stageMenuPanel.gameObject.SetActive(false);
        HidePlayerItemPanel();
        gameOverPanel.gameObject.SetActive(false);
        revivePanel.gameObject.SetActive(false);
        stageUpdateCanvasPanel.SetActive(false);
        stagePlayerListenerPanel.SetActive(false);
    }

    /// <summary>
    /// Unlike the menu-to-stage setup, this keeps the in-stage canvas visible, does not touch the
    /// stage menu and does not open the load panel.
    /// </summary>
    public void OnRestartStage()
    {
        HidePlayerItemPanel();
        gameOverPanel.gameObject.SetActive(false);
        revivePanel.gameObject.SetActive(false);
        stagePlayerListenerPanel.SetActive(false);
        stageUpdateCanvasPanel.SetActive(true);
    }

    /// <summary>
    /// Uses activeInHierarchy, so it is false when the item bar or any of its parents is inactive.
    /// </summary>
    public bool PlayerItemPanelActiveInHierarchy => playerItemPanel.gameObject.activeInHierarchy;


    public void ShowPlayerItemPanelAndHideCrownItem()
    {
        playerItemPanel.ShowAndHidCrownItem();
    }

    public void HidePlayerItemPanel()
    {
        playerItemPanel.gameObject.SetActive(false);
    }

    public void ShowPlayerItemPanelAndHideReviveItem()
    {
        playerItemPanel.ShowAndHdieReviveItem();
    }

    /// <summary>
    /// Pushes one revive count to the buy dialog, the store and the item bar so all three show the
    /// same number. storePanel is set only in Init, so this must run after it.
    /// </summary>
    public void UpdateStoreAndPlayerItemPanelReviveCoinsText(int value)
    {
        BuyPlayerItem.UpdateCurrentReviveNum(value);
        storePanel.UpdateReviveConisText(value);
        playerItemPanel.UpdateReviveText(value);
    }

    public void UpdatelastMusic(Stage stage)
    {
        stageMenuPanel.UpdateLastMusic(stage);
    }


    /// <summary>
    /// Does the same as UpdateEnergyText: it updates the buy dialog's energy count and the item bar
    /// text.
    /// </summary>
    public void UpdatePlayerItemPanelEnergyTextAndHideTimeCount(int value)
    {
        BuyPlayerItem.UpdateCurrentEnergyNum(value);

        playerItemPanel.UpdateEnergyText(value);
    }

    public void UpdateEnergyText(int value)
    {
        BuyPlayerItem.UpdateCurrentEnergyNum(value);

        playerItemPanel.UpdateEnergyText(value);
    }

    /// <summary>
    /// The diamond count goes to both the buy dialog and the item bar; crown counts below go only
    /// to the item bar.
    /// </summary>
    public void UpdatePlayerItemPanelDiamondText(int value)
    {
        BuyPlayerItem.UpdateCurrentDiamondNum(value);
        playerItemPanel.UpdateDiamondText(value);
    }

    public void UpdatePlayerItemPanelCrownText(int value)
    {
        playerItemPanel.UpdateCrownText(value);
    }

    public void ShowUnlockStagePanel(UnlockStageParam[] param)
    {
        unlockStagePanel.Show(param);
    }

    public void CloseUIFlower()
    {
        UIFlower.SetActive(false);
    }

    public void HideUnlockStagePanel()
    {
        unlockStagePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks activeSelf, so it reports the panel's own flag even if a parent is inactive.
    /// </summary>
    public bool UnlockStagePanelIsDisplay()
    {
        return unlockStagePanel.gameObject.activeSelf;
    }

    //關卡進度增加
    public void MissionUP(string missionName, int value)
    {
        stageMenuPanel.missionManager.ProssageUP(missionName, value);
    }

    /// <summary>
    /// Creates the panels needed before full initialization: the load screen, the message panel and
    /// the full-screen raycast blocker. All three persist across scenes.
    /// </summary>
    public void PreInit()
    {
        LoadPanel = UnityEngine.Object.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("pfb_LoadPanel"));
        DontDestroyOnLoad(LoadPanel);
        messagePanel = UnityEngine.Object.Instantiate<MessagePanel>(Facade.Instance.ResourcesLoad<MessagePanel>("pfb_MessagePanel"));
        DontDestroyOnLoad(messagePanel);
        allRaycastBlockCanvas =
            UnityEngine.Object.Instantiate<BlockRaycastPanel>(
                Facade.Instance.ResourcesLoad<BlockRaycastPanel>("pfb_AllRaycastBlock"));
        // The blocker is closed right after creation, so input is not blocked until some caller
        // opens it.
        allRaycastBlockCanvas.Close();
        DontDestroyOnLoad(allRaycastBlockCanvas);
    }


    /// <summary>
    /// Registers the rank event, then instantiates every remaining panel prefab. Each call creates
    /// new copies and registers the handler again, so calling Init a second time duplicates the
    /// panels and the event subscription.
    /// </summary>
    public void Init(PlayerData playerData, SkinConfig.Data[] dataList)
    {
        EventHandler.RegisterEvent<int, string>("ShowStageRankByName", OnEventShowRankPanel);
        root = transform.Find("Root");
        gameOverPanel = UnityEngine.Object.Instantiate<GameOverPanel>(Facade.Instance.ResourcesLoad<GameOverPanel>("pfb_GameOverPanel"));
        // The game over panel gets its popup button setup from the player data before it is ever
        // shown.
        gameOverPanel.LoadPopButtonConfig(playerData.NewEndPopButtonConfig);
        DontDestroyOnLoad(gameOverPanel);
        stagePlayerListenerPanel =
            UnityEngine.Object.Instantiate<GameObject>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_StageControllerInputListener"));
        DontDestroyOnLoad(stagePlayerListenerPanel);
        stageUpdateCanvasPanel =
            UnityEngine.Object.Instantiate<GameObject>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_StagePanelUpdateCanvas"));
        DontDestroyOnLoad(stageUpdateCanvasPanel);
        // The stage state panel and the transition animation are not separate prefabs; they are
        // looked up by child name inside the update canvas. Renaming those children makes Find
        // return null and GetComponent throw.
        stagePlayerPanel = stageUpdateCanvasPanel.transform.Find("StageStatePanel").GetComponent<StagePlayerPanel>();
        pkStagePlayerPanel =
            UnityEngine.Object.Instantiate<PKStagePanel>(
                Facade.Instance.ResourcesLoad<PKStagePanel>("pfb_PKStagePanelUpdateCanvas"));
        DontDestroyOnLoad(pkStagePlayerPanel.gameObject);
        pkMessagePanel =
            UnityEngine.Object.Instantiate<PKMessagePanel>(
                Facade.Instance.ResourcesLoad<PKMessagePanel>("pfb_PKMessagePanel"));
        DontDestroyOnLoad(pkMessagePanel.gameObject);
        stageTransitionAnimPanel =
            stageUpdateCanvasPanel.transform.Find("StageTransitionPanel").GetComponent<StageTransitionAnim>();
        pausePanel =
            UnityEngine.Object.Instantiate<PausePanel>(Facade.Instance.ResourcesLoad<PausePanel>("pfb_StagePanelPausePanel"));
        DontDestroyOnLoad(pausePanel);
        startByWaitPlayerInputPanel =
            UnityEngine.Object.Instantiate<StartByWaitPlayerInputPanel>(
                Facade.Instance.ResourcesLoad<StartByWaitPlayerInputPanel>("pfb_StartByWaitPlayerInputPanel"));
        DontDestroyOnLoad(startByWaitPlayerInputPanel);
        startByTimeCountPanel =
            UnityEngine.Object.Instantiate<StartByTimeCountPanel>(
                Facade.Instance.ResourcesLoad<StartByTimeCountPanel>("pfb_StartByTimeCountPanel"));
        DontDestroyOnLoad(startByTimeCountPanel);
        ADSetup = UnityEngine.Object.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("BuAdSDK"));
        // Instantiate appends "(Clone)" to the object name. This rename restores the prefab's name
        // on the instance.
        ADSetup.name = "BuAdSDK";
        DontDestroyOnLoad(ADSetup);
        UmengSetup = UnityEngine.Object.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("UmengSetup"));
        DontDestroyOnLoad(UmengSetup);
        revivePanel =
            UnityEngine.Object.Instantiate<RevivePanel>(
                Facade.Instance.ResourcesLoad<RevivePanel>("pfb_StagePanelRevivePanel"));
        DontDestroyOnLoad(revivePanel);
        continueWherePlayerInputPanel =
            UnityEngine.Object.Instantiate<GameObject>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_ContinueWherePlayerInputPanel"));
        DontDestroyOnLoad(continueWherePlayerInputPanel);
        stageMenuPanel =
            UnityEngine.Object.Instantiate<StageMenuPanel>(
                Facade.Instance.ResourcesLoad<StageMenuPanel>("pfb_StageMenuPanelRoot"));
        DontDestroyOnLoad(stageMenuPanel.gameObject);
        // The store and settings panels are initialized inside the menu root first, because
        // storePanel is read from it on the next line and then given the player's skin data.
        stageMenuPanel.InitStorePanel();
        stageMenuPanel.InitSettingPanel();
        storePanel = stageMenuPanel.storePanel;
        storePanel.InitShowSkinButton(playerData, dataList);
        welcomeBackPanel =
            UnityEngine.Object.Instantiate<WelcomeBackPanel>(
                Facade.Instance.ResourcesLoad<WelcomeBackPanel>("pfb_Welcome Back Panel"));
        DontDestroyOnLoad(welcomeBackPanel.gameObject);
        unlockWithADDailyPanel =
            UnityEngine.Object.Instantiate<UnlockWithAdDailyPanel>(
                Facade.Instance.ResourcesLoad<UnlockWithAdDailyPanel>("pfb_UnlockWitchADStageDaily"));
        DontDestroyOnLoad(unlockWithADDailyPanel.gameObject);
        loadDIYSategPanel =
            UnityEngine.Object.Instantiate<GameObject>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_LoadDIYStagePanel"));
        DontDestroyOnLoad(loadDIYSategPanel);
        playerItemPanel =
            UnityEngine.Object.Instantiate<PlayerItemPanel>(
                Facade.Instance.ResourcesLoad<PlayerItemPanel>("pfb_NewPlayerItemPanel"));
        DontDestroyOnLoad(playerItemPanel.gameObject);
        DIYChooseMapPanel =
            UnityEngine.Object.Instantiate<DIYChooseMapPanel>(
                Facade.Instance.ResourcesLoad<DIYChooseMapPanel>("pfb_DIYChooseMapPanel"));
        DontDestroyOnLoad(DIYChooseMapPanel);
        loadmusic =
            UnityEngine.Object.Instantiate<LocalMusicManager>(
                Facade.Instance.ResourcesLoad<LocalMusicManager>("pfb_LocalMusic"));
        DontDestroyOnLoad(loadmusic);
        BuyPlayerItem =
            UnityEngine.Object.Instantiate<BuyPlayerItemManger>(
                Facade.Instance.ResourcesLoad<BuyPlayerItemManger>("pfb_BuyPlayerItemPanel"));
        DontDestroyOnLoad(BuyPlayerItem.gameObject);
        congratulationPanel =
            UnityEngine.Object.Instantiate<CongratulationPanel>(
                Facade.Instance.ResourcesLoad<CongratulationPanel>("pfb_CongratulationPanel"));
        DontDestroyOnLoad(congratulationPanel);
        unlockStagePanel =
            UnityEngine.Object.Instantiate<UnlockStagePanel>(
                Facade.Instance.ResourcesLoad<UnlockStagePanel>("pfb_UnlockStagePanel"));
        DontDestroyOnLoad(unlockStagePanel);
        doubleRewardPanel =
            UnityEngine.Object.Instantiate<DoubleRewardPanel>(
                Facade.Instance.ResourcesLoad<DoubleRewardPanel>("pfb_DoubleRewardPanel"));
        DontDestroyOnLoad(doubleRewardPanel);
        // Moves the double reward panel to the end of its sibling order, after the panels created
        // before it.
        doubleRewardPanel.transform.SetAsLastSibling();
        loadStagePanel =
            UnityEngine.Object.Instantiate<LoadStagePanel>(
                Facade.Instance.ResourcesLoad<LoadStagePanel>("pfb_LoadStagePanel"));
        DontDestroyOnLoad(loadStagePanel);
        // The effect objects below are created as children of the cached main camera rather than
        // marked DontDestroyOnLoad, so they follow that camera and share its lifetime.
        Transform cameraTransform = Facade.Instance.cacheMainCamera.transform;
        UIFlower = UnityEngine.Object.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("UIflower"),
            cameraTransform);
        // UIFlower starts hidden and Stars starts shown. The endless stars, star rain and baoxiang
        // objects keep whatever active state their prefabs have.
        UIFlower.SetActive(false);
        Stars = UnityEngine.Object.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("pfb_star"),
            cameraTransform);
        Stars.SetActive(true);
        StartsEndless =
            UnityEngine.Object.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("pfb_endlessStar"),
                cameraTransform);
        StarsRain =
            UnityEngine.Object.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("StarRainold"),
                cameraTransform);
        baoxiang =
            UnityEngine.Object.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("baoxiang"),
                cameraTransform);
        VIPPanelGN =
            UnityEngine.Object.Instantiate<VIPPanelGN>(Facade.Instance.ResourcesLoad<VIPPanelGN>("pfb_VIPPanelGN"));
        DontDestroyOnLoad(VIPPanelGN);
        VIPGetPanelGN =
            UnityEngine.Object.Instantiate<GameObject>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_VIPGETPanelGN"));
        DontDestroyOnLoad(VIPGetPanelGN);
        VIPGETPanel =
            UnityEngine.Object.Instantiate<VIPSuccessPanel>(
                Facade.Instance.ResourcesLoad<VIPSuccessPanel>("pfb_VIPGETPanel"));
        DontDestroyOnLoad(VIPGETPanel);
        animElementPanel =
            UnityEngine.Object.Instantiate<AnimElementPanel>(
                Facade.Instance.ResourcesLoad<AnimElementPanel>("pfb_AnimElementPanel"));
        DontDestroyOnLoad(animElementPanel);
        GNADToGiftPanel =
            UnityEngine.Object.Instantiate<GNADToGiftPanel>(
                Facade.Instance.ResourcesLoad<GNADToGiftPanel>("pfb_GNADToGiftPanel"));
        DontDestroyOnLoad(GNADToGiftPanel);
        lotteryPanel =
            UnityEngine.Object.Instantiate<LotteryPanel>(
                Facade.Instance.ResourcesLoad<LotteryPanel>("pfb_Lottery_Panel"));
        DontDestroyOnLoad(lotteryPanel);
        lottery2Panel =
            UnityEngine.Object.Instantiate<GameObject>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_Lottery2_Panel"));
        DontDestroyOnLoad(lottery2Panel);
        getGiftPanel =
            UnityEngine.Object.Instantiate<GetGiftPanel>(Facade.Instance.ResourcesLoad<GetGiftPanel>("pfb_GetGift Panel"));
        DontDestroyOnLoad(getGiftPanel);
        infiniteRevivePopupPanel =
            UnityEngine.Object.Instantiate<GameObject>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_1HourInfiniteRevivePopupPanel"));
        DontDestroyOnLoad(infiniteRevivePopupPanel);
        removeAdpopupPanel =
            UnityEngine.Object.Instantiate<GameObject>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_RemoveAdPopupPanel"));
        DontDestroyOnLoad(removeAdpopupPanel);
        // This canvas is instantiated but not stored or marked DontDestroyOnLoad, so the manager
        // holds no reference to it.
        UnityEngine.Object.Instantiate<GameObject>(Facade.Instance.ResourcesLoad<GameObject>("pfb_EndlessCanvas"));
    }


    /// <summary>
    /// Forwards home panel setup to the stage menu created in Init, so it must be called after
    /// Init.
    /// </summary>
    public void InitStageMenuHomePanel(PlayerData playerData, StageConfig stageConfig)
    {
        stageMenuPanel.InitHomePanel(playerData, stageConfig);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Networking;

using DynamoDBv2 = Amazon.DynamoDBv2;
using LocalNotification = NotifierHelper;

public partial class Facade : MonoBehaviour
{

    #region 每日奖励推送2
    public void DailyRewardPush2()
    {
        string[] timearray = null;
        string[] notificationarray = null;
        switch (playerData.Channel)
        {
            case "A":
                notificationarray = pushConfig.PushA.Split('，');
                timearray = pushConfig.pushtimeA.Split(',')[1].Split(':');
                break;
            case "B":
                notificationarray = pushConfig.PushB.Split('，');
                timearray = pushConfig.pushtimeB.Split(',')[1].Split(':');
                break;
            case "C":
                notificationarray = pushConfig.PushC.Split('，');
                timearray = pushConfig.pushtimeC.Split(',')[1].Split(':');
                break;
        }
        var timenow = DateTime.Now;
        DateTime pushtime = new DateTime(timenow.Year, timenow.Month, timenow.Day, int.Parse(timearray[0]), int.Parse(timearray[1]), 0);
        TimeSpan pushsurplustime = TimeSpan.FromSeconds(0);
        var SignTime = new DateTime(long.Parse(playerData.FinalSignPushDateTime));
        if (SignTime.DayOfYear == timenow.DayOfYear || SignTime.Hour >= int.Parse(timearray[0]))
        {
            pushsurplustime = new DateTime(timenow.Year, timenow.Month, timenow.Day) + TimeSpan.FromDays(1) + TimeSpan.FromHours(int.Parse(timearray[0])) - timenow;
        }
        else
        {
            pushsurplustime = pushtime - timenow;
        }
        if (IsInstallDay)
        {
            if (InstallTime.Hour < 14)
            {
                pushsurplustime = pushtime - timenow;
            }
            else
            {
                pushsurplustime = pushtime + TimeSpan.FromDays(1) - timenow;
            }

        }
        else
        {
            if (timenow.Hour < int.Parse(timearray[0]))
            {
                pushsurplustime = pushtime - timenow;
            }
            else
            {
                pushsurplustime = pushtime - timenow + TimeSpan.FromDays(1);
            }
        }
        var title = notificationarray[0];
        var longdescript = notificationarray[1];
        var title2 = notificationarray[0];
        var longdescript2 = notificationarray[1];
        if (playerData.UniversalPush == 0)
        {
            if (IsInstallDay)
            {
                if (InstallTime.Hour < 14)
                {
                    LocalNotification.SendRepeatingNotification("AndroidCallback", "Reward", 16, pushsurplustime, TimeSpan.FromDays(1), title2, longdescript2, new UnityEngine.Color32(1, 1, 1, 1),
                 false, false, false, "bigicon", null, "default",
                new LocalNotification.Action[] { });
                }
                else
                {
                    if (pushsurplustime.Days > 1)
                    {
                        pushsurplustime = pushsurplustime - TimeSpan.FromDays(1);
                    }
                    LocalNotification.SendNotification("AndroidCallback", "Reward", 16, pushsurplustime, title2, longdescript2, new UnityEngine.Color32(1, 1, 1, 1),
                    false, false, false, "bigicon", "boing", "default",
                    new LocalNotification.Action[] { });
                    if (timenow.Hour < int.Parse(timearray[0]))
                    {
                        pushsurplustime = new DateTime(timenow.Year, timenow.Month, timenow.Day) + TimeSpan.FromHours(int.Parse(timearray[0])) - timenow;
                    }
                    LocalNotification.SendRepeatingNotification("AndroidCallback", "Reward", 16, pushsurplustime, TimeSpan.FromDays(1), title2, longdescript2, new UnityEngine.Color32(1, 1, 1, 1),
                 false, false, false, "bigicon", null, "default",
                new LocalNotification.Action[] { });
                }
            }
            else
            {
                LocalNotification.CancelNotification(16);
                LocalNotification.CancelNotification(15);
                LocalNotification.SendRepeatingNotification("AndroidCallback", "Reward", 16, pushsurplustime, TimeSpan.FromDays(1), title2, longdescript2, new UnityEngine.Color32(1, 1, 1, 1),
             false, false, false, "bigicon", null, "default",
            new LocalNotification.Action[] { });
            }
        }
        if (playerData.UniversalPush == 1)
        {
            if (timenow.Hour < int.Parse(timearray[0]))
            {
                pushsurplustime = pushtime - timenow;
                if (IsInstallDay)
                {
                    if (InstallTime.Hour >= 14)
                    {
                        pushsurplustime = pushtime - timenow;
                        LocalNotification.SendRepeatingNotification("AndroidCallback", "Reward", 16, pushsurplustime, TimeSpan.FromDays(1), title2, longdescript2, new UnityEngine.Color32(1, 1, 1, 1),
                     false, false, false, "bigicon", null, "default",
                    new LocalNotification.Action[] { });
                    }
                    else
                    {
                        pushsurplustime = pushtime - timenow;
                        LocalNotification.SendNotification("AndroidCallback", "Music", 16, pushsurplustime, title, longdescript, new UnityEngine.Color32(1, 1, 1, 1),
                        false, false, false, "bigicon", null, "default",
                        new LocalNotification.Action[] { });
                    }
                }
                else
                {
                    LocalNotification.SendNotification("AndroidCallback", "Music", 16, pushsurplustime, title, longdescript, new UnityEngine.Color32(1, 1, 1, 1),
                 false, false, false, "bigicon", null, "default",
                new LocalNotification.Action[] { });

                }
            }
            else
            {
                LocalNotification.CancelNotification(16);
                LocalNotification.CancelNotification(15);
                LocalNotification.SendRepeatingNotification("AndroidCallback", "Reward", 16, pushsurplustime, TimeSpan.FromDays(1), title2, longdescript2, new UnityEngine.Color32(1, 1, 1, 1),
         false, false, false, "bigicon", null, "default",
        new LocalNotification.Action[] { });
            }

        }
    }
    #endregion
    public bool stageSceneLoaded { get; set; }
    #region 打开关卡菜单界面
    public void ShowStageMenuPanelCallByInit()
    {
        ShowPlayerItemPanel();
        uiManager.stageMenuPanel.gameObject.SetActive(true);
        uiManager.stageMenuPanel.newHomePanel.gameObject.SetActive(true);
        uiManager.stageMenuPanel.newHomePanel.DelayCallOnScrollRectValueChange();
        StartCoroutine(CheckVIPTIme());

    }
    #endregion
    #region 获取玩家选中的皮肤
    public GameObject GetPlayerSelectedSkinPfb()
    {
        return skinConfig.GetSkinDataByName(playerData.SelectedSkin).pfb;
    }
    #endregion
    #region 设置关卡管理器
    public void SetStageManager(StageManager sm)
    {
        stageManager = sm;
    }
    #endregion
    #region 关卡加载完成回调
    /// <summary>
    /// 关卡加载完成回调
    /// </summary>
    public void OnGameSceneLoadFinish()
    {
        menuSceneLoaded = false;
        StopMenuSceneBGM();
        CloseHomePartcilSysytem();
        uiManager.HideLoadStagePanel();
        if (StageManager.pkMode)
        {
            uiManager.stagePlayerPanel.scoreText.gameObject.SetActive(false);
            uiManager.pkStagePlayerPanel.gameObject.SetActive(true);
            uiManager.stagePlayerListenerPanel.GetComponent<StageControllerInputListener>().pauseButton.SetActive(false);
            uiManager.pkStagePlayerPanel.UpdateScore(1, 0);
            StageManager.rival = new GameObject("Rival").AddComponent<Rival>();
        }
        else
        {
            uiManager.stagePlayerPanel.scoreText.gameObject.SetActive(true);
            uiManager.pkStagePlayerPanel.gameObject.SetActive(false);
            uiManager.stagePlayerListenerPanel.GetComponent<StageControllerInputListener>().pauseButton.SetActive(true);
        }

        if (onStageSceneLoaded != null)
        {
            onStageSceneLoaded.Invoke();
        }
        CameraShowAllLayer();
        DisableFirebaseGO();
    }
    #endregion
    #region 场景加载完成事件
    /// <summary>
    /// 场景加载完成事件
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (gameState == GameState.Play)
        {
            return;       //如果是关卡场景则不做任何处理
        }
        if (gameState == GameState.MainMenu)
        {
            TryListenBGMMute = false;
            BGMMute = false;
            ActiveFirebaseGO();
            Instance.ResetStars();
            menuSceneLoaded = true;
            System.GC.Collect();
            uiManager.StarsRain.SetActive(true);
            if (!stopMenuBGMPlay4WelcomePanel)
            {
                if (firstLoaded)
                {
                    PlayLastMusic();
                }
                else
                {
                    ChangeBGMPlayState(playerData.LastMusicID, true);
                }
            }
            firstLoaded = false;
            stageSceneLoaded = false;
            if (onMenuSceneLoaded != null)
            {
                onMenuSceneLoaded.Invoke();
            }

            if (callShowHomePanel)
            {
                callShowHomePanel = false;
                ShowHomePanel();
            }

            if (playerData.BackMain == 1)
            {
                nowinsID = "main";
                TryShowInsAD();
            }


            if (callShowInsAD)
            {
                callShowInsAD = false;
            }

            if (oldUserComeBack)
            {
                Instance.ShowOldUserComeBackPanel();
                Instance.oldUserComeBack = false;
                return;
            }

            bool showPanel = showPraisePanelOnMenuSceneLoaded;
            showPraisePanelOnMenuSceneLoaded = false;
            if (showPanel && !uiManager.UnlockStagePanelIsDisplay())
            {
                playerData.ShowPraisePanelCount++;
                playerData.ShowPraisePanelDay = System.DateTime.Now.DayOfYear;
                uiManager.ShowPraisePanel();
            }

            if (showSignPanelOnMenuSceneLoaded && SignPanelShowAble())
            {
                showSignPanelOnMenuSceneLoaded = false;
                AddPopoutDailyRewardPanel();             //打开登录签到面板
            }

            if (showLotteryPanel10nMenuSceneLoaded && LotteryPanelShowAble())
            {
                showLotteryPanel10nMenuSceneLoaded = false;
                ShowLotteryPanel();
            }

            if (showWelcomeBackPanelOnMenuSceneLoaded && WelcomeBackPanelShowAble())
            {
                showWelcomeBackPanelOnMenuSceneLoaded = false;
                AddPopoutWelcomePanel();
            }

            return;
        }
    }
    #endregion
    #region 欢迎回归弹窗判断
    /// <summary>
    /// 欢迎回归弹窗判断
    /// </summary>
    public bool WelcomeBackPanelShowAble()
    {

        if (oldUserComebackPanel != null && oldUserComebackPanel.gameObject.activeSelf)
            return false;
        if (!uiManager.UnlockStagePanelIsDisplay()
           && !uiManager.PraisePanelIsDisplay()
           && !signInManager.IsDisplay()
           && !uiManager.lotteryPanel.IsDisplay()
           && !uiManager.VIPPanelGN.gameObject.activeSelf
           && !uiManager.DIYChooseMapPanel.gameObject.activeSelf
           && !uiManager.loadmusic.gameObject.activeSelf
           && !uiManager.loadDIYSategPanel.activeSelf
           && !isShowAdPanel)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region 抽奖弹窗判断
    /// <summary>
    /// 抽奖弹窗判断
    /// </summary>
    public bool LotteryPanelShowAble()
    {
        if (oldUserComebackPanel != null && oldUserComebackPanel.gameObject.activeSelf)
            return false;
        if (!uiManager.UnlockStagePanelIsDisplay()
           && !uiManager.PraisePanelIsDisplay()
           && !signInManager.IsDisplay()
           && !uiManager.VIPPanelGN.gameObject.activeSelf
           && !uiManager.DIYChooseMapPanel.gameObject.activeSelf
           && !uiManager.loadmusic.gameObject.activeSelf
           && !uiManager.loadDIYSategPanel.activeSelf
           && !isShowAdPanel)
        {
            return true;
        }
        return false;
    }
    #endregion
    public bool VIPPanelGNShowAble()
    {
        if (oldUserComebackPanel != null && oldUserComebackPanel.gameObject.activeSelf)
            return false;
        if (!uiManager.UnlockStagePanelIsDisplay() && !uiManager.PraisePanelIsDisplay() && !uiManager.loadmusic.IsDisplay() && !uiManager.loadDIYSategPanel.activeSelf && !uiManager.DIYChooseMapPanel.gameObject.activeSelf && !signInManager.IsDisplay())
        {
            return true;
        }
        return false;
    }
    #region 登录弹窗判断
    /// <summary>
    /// 登录弹窗判断
    /// </summary>
    public bool SignPanelShowAble()
    {
        if (oldUserComebackPanel != null && oldUserComebackPanel.gameObject.activeSelf)
            return false;
        if (!uiManager.UnlockStagePanelIsDisplay() && !uiManager.PraisePanelIsDisplay() && !uiManager.VIPPanelGN.gameObject.activeSelf && !uiManager.VIPPanelGN.gameObject.activeSelf && !uiManager.VIPGetPanelGN.activeSelf && !uiManager.DIYChooseMapPanel.IsDisplay() && !uiManager.loadmusic.IsDisplay() && !uiManager.loadDIYSategPanel.activeSelf && !isShowAdPanel)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region VIP弹窗判断
    /// <summary>
    /// VIP弹窗判断
    /// </summary>
    public bool VIPPanelShowAble()
    {
        if (oldUserComebackPanel != null && oldUserComebackPanel.gameObject.activeSelf)
            return false;
        if (!uiManager.UnlockStagePanelIsDisplay() && !uiManager.PraisePanelIsDisplay() && !uiManager.loadmusic.IsDisplay() && !uiManager.loadDIYSategPanel.activeSelf && !uiManager.DIYChooseMapPanel.gameObject.activeSelf && !isShowAdPanel)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region 表扬面板单击事件
    public void OnClickPraisePanelRate()
    {
        playerData.Praised = 1;
        Application.OpenURL("https://a.app.qq.com/o/simple.jsp?pkgname=com.tencent.tmgp.dotnbeat.dotbeat");
    }
    #endregion
    #region 尝试解锁关卡（通过皇冠）
    public void TryUnlockStageWithCrown(int crowns)
    {
        int allcrown = crowns;
        var list = stageConfig.stageList;
        List<UnlockStageParam> stageInfo = new List<UnlockStageParam>();
        foreach (var stage in list)                                   //检索可解锁的关卡
        {
            if (stage.unlockType == Stage.UnlockType.Crown && playerData.GetStageUnlocked(stage.id.ToString()) == 0)
            {
                if (stage.unlockCrownNum <= allcrown)
                {
                    stageInfo.Add(new UnlockStageParam()
                    {
                        id = stage.id,
                        stageName = stage.stageName,
                        author = stage.author,
                        sprite = stage.stageimage
                    });
                }
            }
        }
        if (stageInfo.Count != 0)
        {
            int oldLv = stageConfig[stageInfo[0].id].lv;
            UnlockStageAndShowUnlockPanel(stageInfo.ToArray(), oldLv);
            foreach (var stage in stageConfig.GetStageByLv(oldLv + 1))
            {
                DNBResourceManager.preLoadStageList.Add(stage);
            }
            resourceManager.PreLoadClip();
            //玩家关卡等级提示
            string psid = "levelup";
            Dictionary<string, string> td = new Dictionary<string, string>();
            td.Add("u", GetUserInfo);
            td.Add("l", oldLv.ToString());
            PushEventButton.PushEvent(psid, td);
        }
    }
    #endregion
    #region 上报追踪事件
    public void TTTrack()
    {
        AndroidJavaClass UP = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UP.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("TTTRACK");


    }
    #endregion
    #region 尝试解锁关卡
    public void TryUnlockStageWithCrown()
    {

        int allcrown = GetAllCrown();
        var list = stageConfig.stageList;
        List<UnlockStageParam> stageInfo = new List<UnlockStageParam>();
        foreach (var stage in list)                                   //检索可解锁的关卡
        {
            if (stage.unlockType == Stage.UnlockType.Crown && playerData.GetStageUnlocked(stage.id.ToString()) == 0)
            {
                if (stage.unlockCrownNum <= allcrown)
                {
                    stageInfo.Add(new UnlockStageParam()
                    {
                        id = stage.id,
                        stageName = stage.stageName,
                        author = stage.author,
                        sprite = stage.stageimage
                    });
                }
            }
        }
        if (stageInfo.Count != 0)
        {
            int oldLv = stageConfig[stageInfo[0].id].lv;
            UnlockStageAndShowUnlockPanel(stageInfo.ToArray(), oldLv);
            foreach (var stage in stageConfig.GetStageByLv(oldLv + 1))
            {
                DNBResourceManager.preLoadStageList.Add(stage);
            }
            resourceManager.PreLoadClip();
            //玩家关卡等级提示
            string psid = "levelup";
            Dictionary<string, string> td = new Dictionary<string, string>();
            td.Add("u", GetUserInfo);
            td.Add("l", oldLv.ToString());
            PushEventButton.PushEvent(psid, td);
        }
    }
    #endregion
    #region 尝试用钻石购买关卡
    public void TryBuyStageWithDiamond(int stageID, bool rec = false)
    {
        var data = stageConfig[stageID];
        if (playerData.Diamond >= data.unlockDiamondNum)
        {
            UpdatePlayerDiamond(playerData.Diamond - data.unlockDiamondNum);                //更新玩家钻石数量
            UnlockStage(stageID);                   //解锁关卡
            poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Lock", false));
            PushEventButton.PushEvent(stageID.ToString(), "410", "", "UnlockMusic");
            if (rec)
            {
                string pushtype = PushEventButton.PushEventType.Rec_Unlock.ToString();
                Dictionary<string, string> pushdata = new Dictionary<string, string>();
                pushdata.Add("u", (string)Instance.GetUserInfo);
                pushdata.Add("sid", stageID.ToString());
                PushEventButton.PushEvent(pushtype, pushdata);
            }
            string unlockID = PushEventButton.PushEventType.diamondunlock.ToString();
            Dictionary<string, string> data1 = new Dictionary<string, string>();
            data1.Add("u", (string)Instance.GetUserInfo);
            data1.Add("unlockid", stageID.ToString());
            PushEventButton.PushEvent(unlockID, data1);
            //如果本地已有音频则不进行任何操作，否则异步加载音频文件
            if (resourceManager.GetClip(data.clipName) == null)
            {

                if (IsTmeMusic(stageID))
                {
                    MusicHelper.Instance.LoadClipResAsyn(data.clipName, null, null, null);
                }
                else
                {
                    resourceManager.LoadClipResAsyn(data.clipName, null, null, null);
                }
            }
        }
        else
        {
            ShowBuyDiamondPanel();                      //如果钻石不够则打开购买钻石面板
        }
    }
    #endregion
    #region VIP
    public bool IsVIP()
    {
        return playerData.VIP == 1;
    }
    public void CancelVIP()
    {
        if (!IsVIP()) return;
        EventHandler.ExecuteEvent("CancelSubscription");           //发送监听事件
        return;
    }
    public void CancelVIPUIRefresh()
    {
        if (playerData.VIP == 1)
        {
            playerData.Energy = playerData.VIPEnergys;
            if (playerData.Resurrection >= 70)
            {
                playerData.Resurrection -= 70;
            }
            else
            {
                playerData.Resurrection = 0;
            }
        }
        if (playerData.VIPOverTime == "")
        {
            playerData.VIPOverTime = DateTime.Now.Ticks.ToString();
        }
        TimeSpan TimeDifference = new DateTime(long.Parse(playerData.VIPOverTime)) - DateTime.Now;
        double totalDays = TimeDifference.TotalDays;
        totalDays = totalDays > 0 ? -totalDays : totalDays;
        totalDays = totalDays - double.Parse(playerData.VIPAllTime) - 9;
        OnBuyHeartDayFinish((int)totalDays);
        UpdateResurrectionAndUI(playerData.Resurrection);
        playerData.VIP = 0;
        playerData.SelectedSkin = "Shining  Dot";
        ResetSelectSkinUI();
        if (skinConfig.GetSkinDataByName(playerData.SelectedSkin).buyType == SkinConfig.SkinBuyType.Money)
        {
            SelectSkinAndChangeUI(0);
        }

        playerData.VIPRemoveAds = 0;
        if (HeartIsExpiration)
        {
            UpdateEnergyUIAndSetEnergyReply(playerData.Energy);
        }
        else
        {
            uiManager.playerItemPanel.ActiveEnergyUnlimitedIcon();
        }
        if (VIPHelper.instance != null && VIPHelper.instance.timecount.gameObject != null)
        {
            VIPHelper.instance.timecount.gameObject.SetActive(false);
            if (VIPHelper.instance.transform.childCount > 1)
            {
                VIPHelper.instance.transform.GetChild(0).gameObject.SetActive(true);
                VIPHelper.instance.transform.GetChild(0).GetComponent<Text>().text = SimpleLocalization.Instance.GetTextFixArabic("free_vip_membership");
            }
            if (!settingManager.gameObject.activeSelf)
            {
                (VIPHelper.instance.transform as RectTransform).anchoredPosition3D = new Vector3(-439, -25, 0);
            }
        }

    }
    public IEnumerator CheckVIPTIme()
    {
        yield return new WaitForSeconds(1f);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (playerData.VIPOverTime == "")
            {
                playerData.VIPOverTime = DateTime.Now.Ticks.ToString();
            }
            ShowMessagePanel(SimpleLocalization.Instance.GetText("vip_neterror"), false, true, 3);
            CancelVIP();

        }
        else
        {
            if (NetTime.Instance.Sync)
            {
                if (playerData.Nettime == "")
                {
                    playerData.Nettime = NetTime.Instance.netnowtime.Ticks.ToString();
                }
                if (playerData.VIPOverTime == "")
                {
                    playerData.VIPOverTime = DateTime.Now.Ticks.ToString();
                }
                TimeSpan TimeDifference = DateTime.Now - new DateTime(long.Parse(playerData.VIPOverTime));
                double totalDays = TimeDifference.TotalDays;
                int index = totalDays < 0 ? 1 : 0;
                totalDays = totalDays < 0 ? -totalDays : 0;
                playerData.VIPAllTime = totalDays.ToString();
                if (index == 1)
                {
                    uiManager.playerItemPanel.ActiveEnergyUnlimitedIcon();
                }
                else
                {
                    CancelVIP();
                }
                if (playerData.VIPOverTime == "")
                {
                    playerData.VIPOverTime = DateTime.Now.Ticks.ToString();
                }
                var date = new DateTime(long.Parse(playerData.VIPOverTime));
                if (date < DateTime.Now)
                {
                    if (playerData.OldVIP == 1)
                    {
                        CancelVIP();
                        playerData.VIPAllTime = "0";
                        if (playerData.VIPRenewal == 0)
                        {
                            if (VIPPanelGNShowAble() && gameState == GameState.MainMenu)
                            {
                                uiManager.VIPPanelGN.Show(playerData.ADTOVIP);
                                //启动pop界面在游戏里的第0天  会花费一次
                                playerData.VIPRenewal = 1;
                                string pushtype = PushEventButton.PushEventType.popup_201_VIP.ToString();
                                Dictionary<string, string> pushdata = new Dictionary<string, string>();
                                pushdata.Add("u", (string)Instance.GetUserInfo);
                                PushEventButton.PushEvent(pushtype, pushdata);
                            }
                        }
                    }
                }
                if (date > DateTime.Now && playerData.VIP == 0 && playerData.OldVIP == 1)
                {
                    SignVIP(1);
                }
            }
            else
            {
                ShowMessagePanel(SimpleLocalization.Instance.GetText("vip_timeerror"), false, true, 3);
                CancelVIP();
            }
            yield break;
        }
    }
    public void SignVIP(int type)
    {
        playerData.VIP = 1;
        playerData.OldVIP = 1;
        playerData.VIPEnergys = playerData.Energy;
        uiManager.VIPGetPanelGN.gameObject.SetActive(true);

        playerData.VIPRemoveAds = 1;
        uiManager.playerItemPanel.ActiveEnergyUnlimitedIcon();
        foreach (var skin in skinConfig.dataList)
        {
            if (playerData.GetSkin(skin.name) == 0)
            {
                skin.isvipunlock = true;
            }
        }
        EventHandler.ExecuteEvent("Subscription");
        if (playerData.VIPOverTime == "")
        {
            playerData.VIPOverTime = DateTime.Now.Ticks.ToString();
        }
        var now = DateTime.Now.Ticks;
        var time = long.Parse(playerData.VIPOverTime);

        switch (type)
        {
            case 0:
                if (playerData.VIPAllTime == "")
                {
                    playerData.VIPAllTime = "0";
                }
                else
                {
                    playerData.VIPAllTime = (double.Parse(playerData.VIPAllTime) + 1).ToString();
                }
                playerData.VIPOverTime = (DateTime.Now.Ticks + TimeSpan.FromHours(24 * double.Parse(playerData.VIPAllTime)).Ticks).ToString();//签署vip自动完成
                GetItem(new ItemGetData() { type = ItemType.InfHeart, value = 1 }, true, false);
                break;
            case 1:
                GetItemGN(new ItemGetDataGN() { type = ItemType.InfHeart, value = double.Parse(playerData.VIPAllTime) }, true, false);
                break;
        }
        if (VIPHelper.instance != null)
        {
            VIPHelper.instance.timecount.gameObject.SetActive(true);
            if (!settingManager.gameObject.activeSelf)
            {
                (VIPHelper.instance.transform as RectTransform).anchoredPosition3D = new Vector3(-439, 0, 0);
            }
        }

        if (VIPHelper.instance != null) VIPHelper.instance.UpdateVIPTime();
        uiManager.VIPPanelGN.gameObject.SetActive(false);
        uiManager.playerItemPanel.gameObject.SetActive(true);
    }
    public void ShowVIPGETPanel()
    {
        playerData.VIP = 1;
        playerData.VIPEnergys = playerData.Energy;
        uiManager.VIPGETPanel.gameObject.SetActive(true);
        uiManager.VIPPanel.gameObject.SetActive(false);
        playerData.VIPRemoveAds = 1;
        ReviveUP(70);

        uiManager.playerItemPanel.ActiveEnergyUnlimitedIcon();
        EventHandler.ExecuteEvent("Subscription");
        UnlockSkinSuccess("10");
        string pushtype = PushEventButton.PushEventType.Subscription_success.ToString();
        Dictionary<string, string> pushdata = new Dictionary<string, string>();
        pushdata.Add("u", (string)Instance.GetUserInfo);
        PushEventButton.PushEvent(pushtype, pushdata);
    }
    #endregion
    public void ShowVipPanel(bool ison, int flag, string btnName)
    {
        if (playerData.VIP == 1) return;        //如果玩家是VIP玩家但 时间到了掉线下线时，不用打开vip首充面板
        uiManager.VIPPanelGN.Show(playerData.ADTOVIP);
        if (ison)
        {
            playerData.PopVIPPanel1Day++;
            if (playerData.PopVIPPanel1Day >= 3)
            {
                playerData.ShouldShowVIPPanel = 0;
            }
        }
    }

    private void UpdatePlayerDiamond(int value)
    {
        playerData.Diamond = value;
        uiManager.UpdatePlayerItemPanelDiamondText(playerData.Diamond);
    }


    #region 关闭皇冠图案获得界面
    public void CloseVipGetPanel()
    {
        uiManager.VIPGETPanel.gameObject.SetActive(false);
        uiManager.playerItemPanel.gameObject.SetActive(gameState == GameState.MainMenu ? true : false);
    }
    #endregion
    private void Update()
    {
        actionQueue.Update();
        popoutQueue.Update();
        for (int i = 0; i != syncActionQueque.Count; ++i)
        {
            syncActionQueque[i].Update();
            if (syncActionQueque[i].finished == true)
            {
                syncActionQueque.RemoveAt(i);
                --i;
            }
        }
        if (AdsManager.Instance.playing)
        {
#if UNITY_IOS
            if (!tryListenSource.mute)
            tryListenSource.mute = true;
            if (!backgroundAudioSource.mute)
            backgroundAudioSource.mute = true;
#endif
            return;
        }
        if (tryListenSource.isPlaying)
        {
            if (tryListenSource.time > _menuSceneClipEndTime)
            {
                tryListenSource.volume = 0.0f;
                tryListenSource.time = _menuSceneClipStartTime;
            }
            else if (_menuSceneClipEndTime - tryListenSource.time < 3)
            {
                tryListenSource.volume = (_menuSceneClipEndTime - tryListenSource.time) / 3;
            }
            else if (tryListenSource.time - _menuSceneClipStartTime < 0.8)
            {
                tryListenSource.volume = (tryListenSource.time - _menuSceneClipStartTime) / 0.8f;
            }
            else if (tryListenSource.volume != 1)
            {
                tryListenSource.volume = 1;
            }
        }
        else if (backgroundAudioSource.isPlaying)
        {
            if (backgroundAudioSource.time > _menuSceneClipEndTime)
            {
                backgroundAudioSource.volume = 0.0f;
                backgroundAudioSource.time = _menuSceneClipStartTime;
            }
            else if (_menuSceneClipEndTime - backgroundAudioSource.time < 3)
            {
                backgroundAudioSource.volume = (_menuSceneClipEndTime - backgroundAudioSource.time) / 3;
            }
            else if (backgroundAudioSource.time - _menuSceneClipStartTime < 0.8)
            {
                backgroundAudioSource.volume = (backgroundAudioSource.time - _menuSceneClipStartTime) / 0.8f;
            }
            else if (backgroundAudioSource.volume != 1)
            {
                backgroundAudioSource.volume = 1;
            }
        }

    }
    #region 是否拥有写入权限

    public bool CheckPermission(string permission)
    {
        AndroidJavaClass UP = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UP.GetStatic<AndroidJavaObject>("currentActivity");
        return currentActivity.Call<bool>("CheckPeimission", permission);
    }
    public void RequestPermission(string Permission)
    {
        AndroidJavaClass UP = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UP.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("RequestPersmission", Permission);
    }
    public bool NotificationPermission()
    {
        AndroidJavaClass UP = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UP.GetStatic<AndroidJavaObject>("currentActivity");
        return currentActivity.Call<bool>("NotificationPermission");
    }
    public bool GetWriteStoragePermission()
    {
        AndroidJavaClass UP = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UP.GetStatic<AndroidJavaObject>("currentActivity");
        return currentActivity.Call<bool>("GetPermission");
    }

    public void DIYGetLocalClip()
    {
        DiyClippath.Clear();
        List<string> clippathlist = new List<string>();
        clippathlist = DIYGetClip();
        for (int i = 0; i < clippathlist.Count; i++)
        {
            string path = Path.GetFileNameWithoutExtension(clippathlist[i]);
            if (!DiyClippath.ContainsKey(path))
            {
                DiyClippath.Add(path, clippathlist[i]);
            }
        }
    }
    #endregion
    public void RemoveDiyMusic(string clipName)
    {
    }
    public void DIYShowLocalClipList()
    {
        string pushtype = PushEventButton.PushEventType.show_upload_page.ToString();
        Dictionary<string, string> pushdata = new Dictionary<string, string>();
        pushdata.Add("u", (string)Instance.GetUserInfo);
        PushEventButton.PushEvent(pushtype, pushdata);
        FetchWriteStoragePermissions();
        uiManager.loadmusic.gameObject.SetActive(true);
        uiManager.loadmusic.InitLocalMusicList();
        CLosePanelShowClipPanel();
    }
    public void BingoChangge()
    {
        uiManager.loadmusic.bingos[lastBingoid].SetActive(false);
        uiManager.loadmusic.bingos[currentBingoid].SetActive(true);
    }
    public void CLosePanelShowClipPanel()
    {
        uiManager.stageMenuPanel.gameObject.SetActive(false);
        uiManager.playerItemPanel.gameObject.SetActive(false);
    }
    public void OpenPanelCloseClipPanel()
    {
        uiManager.stageMenuPanel.gameObject.SetActive(true);
        uiManager.playerItemPanel.gameObject.SetActive(true);
    }
}

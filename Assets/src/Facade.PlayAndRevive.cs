/*
 * Runs a round's lifecycle through Facade: timed purchases, hit and miss effects, death and
 * revive, the game-over results, and the buttons that launch or unlock stages. Flow goes through
 * the shared actionQueue, where each queued step runs on later calls until it returns true, so
 * results wait for effects and popups to finish. Progress, cups, diamonds, crowns and scores are
 * compared with playerData and written back, and UI updates and analytics or rank events are
 * raised through EventHandler and PushEventButton. Energy is spent only while the unlimited-heart
 * period has expired, and an energy-deduct animation plays before the map panel opens.
 */
using ArabicSupport;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 此类作为Controller可提供所有功能接口。
/// </summary>
public partial class Facade : MonoBehaviour
{
    /// <summary>
    /// Inspector context-menu action that sets the heart expiration to a fixed early tick value,
    /// well before DateTime.Now.
    /// </summary>
    [ContextMenu("ResetExpirationTime4Heart")]
    public void ResetExpirationTime4Heart()
    {
        ExpirationTime4Heart = new DateTime(2000, 1, 1).Ticks;
    }

    /// <summary>
    /// Inspector context-menu action that sets the revive expiration to the same fixed early tick
    /// value as the heart reset.
    /// </summary>
    [ContextMenu("ResetExpirationTime4Revive")]
    public void ResetExpirationTime4Revive()
    {
        ExpirationTime4Revive = new DateTime(2000, 1, 1).Ticks;
    }

    /// <summary>
    /// Extends unlimited revive by addtick ticks, counting from the later of the stored expiry and
    /// now, so unused time carries over and lapsed time is not refunded. Example: stored expiry
    /// three hours ahead plus one day gives now + 27 hours, while a stored expiry in the past plus
    /// one day gives now + 24 hours. The new value goes to both playerData (as a tick string) and
    /// ExpirationTime4Revive, and the revive icons are shown.
    /// </summary>
    public void UpdateExpirationTime4Revive(long addtick)
    {
        long nowtick = DateTime.Now.Ticks;
        // long.Parse throws FormatException if the saved string is empty or not numeric, so
        // playerData must always hold a tick count here.
        long runningtick = long.Parse(playerData.ExpirationTime4Revive);
        if (runningtick < nowtick) runningtick = nowtick;
        playerData.ExpirationTime4Revive = (runningtick + addtick).ToString();
        ExpirationTime4Revive = runningtick + addtick;
        Debug.Log("Revive:" + new DateTime(runningtick + addtick));
        uiManager.playerItemPanel.ActiveReviveUnlimitedIcon();
        uiManager.BuyPlayerItem.ShowReviveUnlimited(true);
    }

    /// <summary>
    /// Same carry-over rule as the revive timer, applied to the ad expiration, but without any UI
    /// refresh.
    /// </summary>
    public void UpdateExpirationTime4Ad(long addtick)
    {
        long nowtick = DateTime.Now.Ticks;
        long runningtick = long.Parse(playerData.ExpirationTime4Ad);
        if (runningtick < nowtick) runningtick = nowtick;
        playerData.ExpirationTime4Ad = (runningtick + addtick).ToString();
        ExpirationTime4Ad = runningtick + addtick;
        Debug.Log("Ad:" + new DateTime(runningtick + addtick));
    }

    /// <summary>
    /// 传入一个time 可购买道具包设置过期时间
    /// </summary>
    /// <param name="addts"></param>
    public void UpdateItemPackageExpirationTime(TimeSpan addts)
    {
        // A single TimeSpan is turned into ticks once, and the heart, revive and ad timers each
        // get the same extension from their own current expiry.
        long addtick = addts.Ticks;
        UpdateExpirationTime4Heart(addtick);
        UpdateExpirationTime4Revive(addtick);
        UpdateExpirationTime4Ad(addtick);
    }

    /// <summary>
    /// Picks the perfect-hit effect pool. Normal mode, or any mode before the stage is finished
    /// (isFinish &lt; 1), uses the regular pool. Only a finished run outside Normal mode uses the
    /// endless pool. When init is true, no effect plays.
    /// </summary>
    public void PlayLineStageHitLineEffectPerfect(Vector2 position, Color color, bool init)
    {
        if (init) return;

        if (StageManager.gameMode == GameMode.Normal || stageManager.isFinish < 1)
        {
            poolManager.hitLinePrefectEffectPool.Allocate().PlayEffect(position, color);
        }
        else
        {
            poolManager.hitLinePrefectEffectEndlessPool.Allocate().PlayEffect(position, color);
        }
    }

    public GotScoreHit ShowLineStageMissHint(Vector3 position)
    {
        // Takes a pooled score hint and shows the localized miss text at position; the hint is
        // returned so the caller can keep handling it.
        return poolManager.gotScoreHitPool.Allocate().Show(position, LocalizationCacheText.Miss);
    }

    public void UpdateRivalScoreUI(int value)
    {
        // Slot 1 of the PK panel holds the rival's score.
        uiManager.pkStagePlayerPanel.UpdateScore(1, value);
    }

    public void PlayerDie(bool revive)
    {
        stageManager.PlayerDie(revive);
    }

    /// <summary>
    /// Handles a death in three phases. Right away it plays the die sound, plays the boom effect at
    /// the player, hides the skin, notifies the rival in PK mode and reports play time. After a
    /// one-second delay it waits for the boom to end, then opens either the revive panel or the
    /// game-over panel.
    /// </summary>
    public void OnPlayerDie(StageController controller, bool canRevive)
    {
        poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Die", false));
        LineStageBoomEffect boom = poolManager.lineStageBoomPool.Allocate();
        boom.PlayEffect(controller.position);
        controller.skinGO.SetActive(false);

        if (StageManager.pkMode)
        {
            StageManager.rival.OnPlayerDie();
        }

        // clipTimeCount is truncated to an int before it is reported with the stage's total time.
        int playTime = (int)stageManager.clipTimeCount;
        int totalTime = stageManager.mStage.playTotalTime;
        EventHandler.ExecuteEvent("OnReportPlayMusic", NowStageID, totalTime, playTime);

        // The delay step comes first, so the next lambda only starts checking one second after the
        // death.
        actionQueue.PushAction(new DelayAction(1f).Update).PushAction(
            (float timeDelta) =>
            {
                // Returning false keeps this step pending on later updates until the pooled boom
                // effect has deactivated itself, so the panels never cover a running explosion.
                if (boom.gameObject.activeSelf)
                {
                    return false;
                }

                if (canRevive)
                {
                    Instance.ShowRevivePanel();
                }
                else
                {
                    Instance.ShowGameOverPanel();
                    // Only the game-over branch restarts the rotation; a revive keeps the current
                    // stage state.
                    stageManager.RotateRestart();
                }
                return true;
            });
    }

    /// <summary>
    /// Compares a remote version id with Application.version and raises "NewVersion" when it is
    /// higher. Parts are split on '.' and '\r' and compared numerically left to right: the first
    /// larger part wins and the first smaller part stops the search. Example: "1.2.10" against
    /// "1.2.9" finds the update at the third part. An empty id clears newVersionData.version and
    /// leaves VID2 unchanged.
    /// </summary>
    public void CheckVID(string vid)
    {
        if (vid == "")
        {
            newVersionData.version = "";
            return;
        }

        try
        {
            // newVersionData and VID2 are replaced before any parsing, so they keep the new id
            // even if a non-numeric part later makes int.Parse throw and the catch below only logs
            // it.
            NewVersionData data = new NewVersionData();
            data.version = vid;
            data.minversion = Application.version;
            playerData.VID2 = vid;
            newVersionData = data;

            char[] separators = new char[] { '\r', '.' };
            bool find = false;

            if (Application.version != data.version)
            {
                string[] newVersion = data.version.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                string[] appVersion = Application.version.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                //比较新版本号是否高于当前版本
                for (int i = 0; i < newVersion.Length || i < appVersion.Length; i++)
                {
                    if (i < newVersion.Length && i < appVersion.Length)
                    {
                        int newPart = int.Parse(newVersion[i]);
                        int appPart = int.Parse(appVersion[i]);
                        if (newPart > appPart)
                        {
                            find = true;
                            break;
                        }
                        if (newPart < appPart)
                        {
                            break;
                        }
                    }
                    else if (newVersion.Length > appVersion.Length)
                    {
                        find = true;
                        break;
                    }
                }

                if (find)
                {
                    find = false;
                    string[] minVersion = data.minversion.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                    // If the minimum version differs from the running version, the loop below uses
                    // the same part-by-part test to ask whether the minimum is ahead of the app.
                    // If they are equal, the update is reported directly.
                    if (newVersionData.minversion != Application.version)
                    {
                        for (int i = 0; i < minVersion.Length || i < appVersion.Length; i++)
                        {
                            if (i < minVersion.Length && i < appVersion.Length)
                            {
                                int minPart = int.Parse(minVersion[i]);
                                int appPart = int.Parse(appVersion[i]);
                                if (minPart > appPart)
                                {
                                    find = true;
                                    break;
                                }
                            }
                            else if (minVersion.Length > appVersion.Length)
                            {
                                find = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        find = true;
                    }

                    if (find)
                    {
                        // newVersionFind is set only when the event fires, so it stays as it was
                        // for ids that are not newer.
                        newVersionFind = true;
                        EventHandler.ExecuteEvent("NewVersion", data);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    public void TryLoadStageImage(int id)
    {
        resourceManager.LoadStageImage(id);
    }

    #region Serlizer To PlayerData

    /// <summary>
    /// Converts the tick string in playerData to a DateTime on first read and caches it behind a
    /// flag. The setter writes the tick string and the cache together, so later reads never parse
    /// again.
    /// </summary>
    public DateTime GameOverPopButtonWhileDate
    {
        get
        {
            if (!_GameOverPopButtonWhileDateInited)
            {
                _GameOverPopButtonWhileDateInited = true;
                _GameOverPopButtonWhileDate = new DateTime(long.Parse(playerData.GameOverPopButtonWhileDate));
            }
            return _GameOverPopButtonWhileDate;
        }
        set
        {
            playerData.GameOverPopButtonWhileDate = value.Ticks.ToString();
            _GameOverPopButtonWhileDate = value;
        }
    }

    /// <summary>
    /// Cached like GameOverPopButtonWhileDate. ShowGameOverPanel uses it as the day stamp for the
    /// daily failure counter.
    /// </summary>
    public DateTime ChallengeFailedTime
    {
        get
        {
            if (!_ChallengeFailedTimeInited)
            {
                _ChallengeFailedTimeInited = true;
                _ChallengeFailedTime = new DateTime(long.Parse(playerData.ChallengeFailedTime));
            }
            return _ChallengeFailedTime;
        }
        set
        {
            playerData.ChallengeFailedTime = value.Ticks.ToString();
            _ChallengeFailedTime = value;
        }
    }

    /// <summary>
    /// Unlike the two dates, this reads and writes playerData directly without caching. In
    /// ShowGameOverPanel, -1 means the infinite-revive offer was already shown and stops counting
    /// until the day changes.
    /// </summary>
    public int ChallengeFailed4Day
    {
        get
        {
            return playerData.ChallengeFailed4Day;
        }
        set
        {
            playerData.ChallengeFailed4Day = value;
        }
    }

    #endregion

    /// <summary>
    /// Resets camera rotation, zoom to the stored orthographicSize, and the first child's scale to
    /// 1.
    /// </summary>
    public void CameraRestart()
    {
        _mainCamera.transform.eulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
        _mainCamera.orthographicSize = orthographicSize;
        _mainCamera.transform.GetChild(0).transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void CloseInfiniteRevivePopupPanel()
    {
        uiManager.infiniteRevivePopupPanel.SetActive(false);
    }

    public void CloseRemoveAdPopupPanel()
    {
        uiManager.removeAdpopupPanel.SetActive(false);
    }

    /// <summary>
    /// Closes a normal or PK round and queues its results. The steps run in this order: UI teardown
    /// and an interstitial attempt; a one-frame wait; an optional wait for a promotion popup; then
    /// the reward step, which saves records and shows gameOverPanel. PK rounds queue only the
    /// waiting-for-opponent panel and return early, so none of the reward or save logic runs for
    /// them.
    /// </summary>
    public void ShowGameOverPanel()
    {
        ActiveFirebaseGO();

        Debug.Log("ShowGameOverPanel -> id:" + NowStageID + " -> pk:" + StageManager.pkMode + " -> Mode:" + StageManager.gameMode);

        // The first-play flag is read, then cleared at once, so only the first game-over of a
        // session triggers the first-play unlock panel queued at the end.
        bool firstPlay = StageManager.firstPlay;
        StageManager.firstPlay = false;

        string stageIDStr = NowStageID.ToString();

        // VIP counts as unlocked. Only unlocked stages save top diamonds, top score and crown
        // progress below.
        bool unlocked = playerData.GetStageUnlocked(stageIDStr) == 1 || playerData.VIP == 1;

        // A finished Game clip on a stage that stageConfig marks as locked sets count4Stage2Menu
        // to 3.
        if (ClipType == ClipType.Game && stageManager.isFinish >= 1 && !stageConfig[NowStageID].unlocked)
        {
            count4Stage2Menu = 3;
        }

        uiManager.stagePlayerPanel.gameObject.SetActive(false);
        uiManager.pkStagePlayerPanel.gameObject.SetActive(false);

        stageManager.audioSource.Stop();
        uiManager.HidePlayerItemPanel();//隐藏复活面板的数量

        //检查插屏是否可用.
        nowinsID = "207";
        TryShowInsAD();

        //增加关闭无限复活或广告逻辑
        DateTime now = DateTime.Now;
        bool perfect = stageManager.isFinish > 0;
        CameraHideStageLayer();

        // This step returns false once and true next time, so everything queued after it is held
        // back by one update.
        bool stopAction = true;
        actionQueue.PushAction(
            (float _) =>
            {
                if (stopAction)
                {
                    stopAction = false;
                    return false;
                }
                return true;
            });

        if (!StageManager.pkMode)
        {
            if (IsVIP())
            {
                //无限复活逻辑
                if (!perfect)
                {
                    // The counter resets only when the stored failure time is earlier than now and
                    // falls on a different day of the year, so failures are counted per calendar
                    // day.
                    if (ChallengeFailedTime < now)
                    {
                        if (ChallengeFailedTime.DayOfYear != now.DayOfYear)
                        {
                            ChallengeFailedTime = now;
                            ChallengeFailed4Day = 0;
                        }
                    }
                    // The -1 sentinel freezes counting after the offer has been made, so the popup
                    // appears at most once per day.
                    if (ChallengeFailed4Day != -1)
                    {
                        ChallengeFailed4Day++;
                    }
                }

                // On the fifth failed, revivable run of the day, VIP players get the
                // infinite-revive offer. Example: a counter of 4 becomes 5 above, passes this test
                // and is then set to -1.
                if (ChallengeFailed4Day >= 5 && stageManager.CanRevive && !perfect)
                {
                    ChallengeFailed4Day = -1;
                    GameObject infiniteRevivePopupPanel = uiManager.infiniteRevivePopupPanel;
                    PushEventButton.PushEvent(PushEventButton.PushEventType.Show_207_2InfiniteRevive.ToString());
                    bool open = false;
                    //判断出界面没有显示后再弹窗
                    actionQueue.PushAction(
                        (float _) =>
                        {
                            if (open)
                            {
                                return !infiniteRevivePopupPanel.activeSelf;
                            }
                            else
                            {
                                open = true;
                                return false;
                            }
                        });
                }
            }
            else if (playerData.CloseInsCount4Day >= 3)
            {
                playerData.CloseInsCount4Day = -1;
                PushEventButton.PushEvent(PushEventButton.PushEventType.Show_207_2RemoveAd.ToString());
                GameObject removeAdPopupPanel = uiManager.removeAdpopupPanel;
                bool open = false;
                //判断出界面没有显示后再弹窗
                actionQueue.PushAction(
                    (float _) =>
                    {
                        if (open)
                        {
                            return !removeAdPopupPanel.activeSelf;
                        }
                        else
                        {
                            open = true;
                            return false;
                        }
                    });
            }
        }
        else
        {
            actionQueue.PushAction(
                (float _) =>
                {
                    // PK results depend on the rival's score, so the panel shows both scores and
                    // waits for the other players instead of running the reward logic below.
                    uiManager.stageMenuPanel.pkPanel.ShowPanel_GameOverWaitOtherPlayers(stageManager.score, StageManager.rival.score);
                    return true;
                });
            return;
        }

        // Set in the results step when a new crown is earned. It queues the crown-based unlock
        // check after the panel is shown.
        bool tryUnlockStage = false;

        actionQueue.PushAction(
            (float _) =>
            {
                uiManager.ShowPlayerItemPanelAndHideCrownItem();
                uiManager.UpdatePlayerItemPanelEnergyTextAndHideTimeCount(playerData.Energy);

                int diamond = stageManager.diamond;

                //更新关卡至最高星星数
                if (StageManager.gameMode == GameMode.Normal)
                {
                    // In Normal mode, the saved cup count only ever goes up, and the cup total
                    // shown in the UI is refreshed when it does.
                    if (playerData.GetCup(stageIDStr) < stageManager.gotCupCount)
                    {
                        playerData.SetCup(stageIDStr, stageManager.gotCupCount);
                        uiManager.playerItemPanel.UpdateCupText(GetAllCup());
                    }
                }

                //尝试更新关卡至最高钻石数量.
                int stageTopDiamond = playerData.GetStageTopDiamond(stageIDStr);
                // A fresh list is made each game over, so indexes from an earlier round are not
                // carried into this panel.
                stageManager.rewardDiamondIndex = new List<int>();
                // Each diamond threshold between the old best (exclusive) and this run (inclusive)
                // pays its reward once. Example: targets {5,10,20}, old best 4, diamond 12 →
                // rewards 0 and 1 are added and 20 is skipped.
                if (stageTopDiamond < diamond)
                {
                    for (int i = 0; i != StageManager.targetDiamond.Length; i++)
                    {
                        if (stageTopDiamond < StageManager.targetDiamond[i] && StageManager.targetDiamond[i] <= diamond)
                        {
                            stageManager.finalRewardDiamond += StageManager.rewardDiamond[i];
                            stageManager.rewardDiamondIndex.Add(i);
                        }
                    }
                    if (unlocked)
                    {
                        EventHandler.ExecuteEvent("UpdateStageTopDiamondUI", NowStageID, stageManager.diamond);
                    }
                }
                // A new star means at least one threshold reward has been added to
                // finalRewardDiamond.
                bool newStar = stageManager.finalRewardDiamond != 0;

                //尝试更新最高分数
                int crown = stageManager.crown;

                if (crown >= 2)
                {
                    TryShowPraisePanel();
                }

                // The previous best is captured before saving, so the panel can show both the old
                // best and the new score.
                int topScore = stageManager.topScore;
                if (stageManager.score > stageManager.topScore)
                {
                    //更新并保存最高分数
                    if (unlocked && !GMController.stageAutoMode)
                    {
                        // The saved top score uses normalScore when it is non-zero and the full
                        // score otherwise. The full score is passed as the second value.
                        UpdateAndSaveTopScore(NowStageID, stageManager.normalScore == 0 ? stageManager.score : stageManager.normalScore, stageManager.score);
                    }
                }
                //提交最高将分数
                int tTopScore = playerData.GetTopScore(NowStageID.ToString());
                int tEdlessScore = playerData.GetEndlessScore(NowStageID.ToString());

                // Scores go to the rank only when the stage has a non-zero top score or endless
                // score and the run was a real Game clip, not auto mode. The value sent is the
                // normal top score.
                if ((tTopScore > tEdlessScore ? tTopScore : tEdlessScore) != 0)
                {
                    if (!GMController.stageAutoMode && ClipType == ClipType.Game)
                    {
                        EventHandler.ExecuteEvent("SendStageScore2Rank", NowStageID, stageConfig[NowStageID].stageName, tTopScore);
                    }
                }

                // Progress as a whole percentage, truncated; for example, 0.997 becomes 99, so
                // only a full 1.0 counts as 100 for the Finish event.
                int progress = (int)(stageManager.stageProgressValue * 100f);

                //更新未上传钻石
                UpdatePlayerDiamond(playerData.Diamond + stageManager.diamond);

                //更新能量btn info
                if (stageManager.isFinish > 0)
                {
                    if (Energy < 15)
                    {
                        EnergyUP(1);
                    }
                }
                else
                {
                    poolManager.audioSourcePool.Allocate().PlayOnce(resourceManager.GetClip("Failed"));

                    if (playerData.Energy < 1)
                    {
                        PushEventButton.PushEvent("", "", "", "Heart0");
                    }
                }

                //更新皇冠进度
                bool beatCrownRecord = false;
                int cup = playerData.GetCrown(stageIDStr);

                if (unlocked)
                {
                    int newCountGot = GetAllCrown();
                    int beatChallengeCount = cup;

                    // A better crown result raises the total by the difference. Example: total 10,
                    // stored 1, this run 3 → 12, which is reported as the user-level change and
                    // shown in the UI.
                    if (crown > cup) //新得皇冠
                    {
                        beatChallengeCount = crown;
                        int oldBeatChallengeCount = GetAllCrown();
                        newCountGot = GetAllCrown() + crown - cup;
                        uiManager.UpdatePlayerItemPanelCrownText(newCountGot);

                        PushEventButton.PushUserLevel(oldBeatChallengeCount, newCountGot);
                        tryUnlockStage = true;
                        EventHandler.ExecuteEvent("CrownUP");
                    }

                    //存档变了 关卡数据需要更新
                    int p = progress > playerData.GetStageProgress(stageIDStr) ? progress : playerData.GetStageProgress(stageIDStr);
                    EventHandler.ExecuteEvent("UpdateProgressAndCrownAndCup", NowStageID, p, beatChallengeCount, GetCup(NowStageID));

                    //上传到服务器
                    EventHandler.ExecuteEvent("PostCrown2Rank", newCountGot);
                }

                string userinfo = Instance.GetUserInfo;

                PushEventButton.PushEvent(PushEventButton.PushEventType.Show_207.ToString(), new Dictionary<string, string>() { { "u", userinfo }, { "d", newStar ? "1" : "0" }, { "sid", NowStageID.ToString() } });

                if (progress == 100)
                {
                    PushEventButton.PushEvent(PushEventButton.PushEventType.Finish.ToString(), new Dictionary<string, string>() { { "stageID", NowStageID.ToString() }, { "u", userinfo } });
                }

                int previousTopPerfect = playerData.GetStageBestPerfect(NowStageID.ToString());
                if (stageManager.playerPerfect > previousTopPerfect)
                {
                    playerData.SetStageBestPerfect(NowStageID.ToString(), stageManager.playerPerfect);
                }

                // The last argument is the number of diamond targets shown: 4 for Game stages
                // whose diamondMaxNum is 20, 3 for other Game stages, and 0 for DIY clips, which
                // also show their own clip name.
                uiManager.gameOverPanel.Show(previousTopPerfect, stageManager.beatCount, stageManager.playerPerfect, playerData.GetStageBestPerfect(NowStageID.ToString()), stageManager.isFinish, ClipType == ClipType.Game ? stageConfig[NowStageID].stageName : CurrentDIYClipName, stageManager.gotCupCount, crown, diamond, stageManager.rewardDiamondIndex, stageManager.score, topScore, stageManager.stageProgressValue, stageConfig[NowStageID].diamondMaxNum, ClipType == ClipType.Game ? newStar : false, beatCrownRecord, stageManager.finalRewardDiamond, (ClipType == ClipType.Game ? (stageConfig[NowStageID].diamondMaxNum == 20 ? 4 : 3) : 0));

                //解锁下一关
                if (tryUnlockStage || firstPlay)
                {
                    actionQueue.PushAction(
                    (float dt) =>
                    {
                        if (firstPlay)
                        {
                            ShowUnlockPanelCallByFirstPlayLitterStar();
                        }
                        else
                        {
                            TryUnlockStageWithCrown();
                        }

                        return true;
                    });
                }
                return true;
            }
        );
    }

    public bool IsFirstOpenGame
    {
        get
        {
            // True only on the game's very first launch, when the open count is exactly 1.
            return playerData.OpenGameCount == 1;
        }
    }

    public void RewardCount4DayAdd1()
    {
        playerData.RewardCount4Day++;
    }

    public bool CanPlayRewardAd
    {
        get
        {
            return true;
        }
    }

    public bool CanPlayInsAd
    {
        get
        {
            // An interstitial may play only when the ad period has expired and pop-up ads have not
            // been removed.
            return AdIsExpiration && !RemovePopAds;
        }
    }

    public void PK_Main2Match()
    {
        uiManager.HidePlayerItemPanel();
        uiManager.stageMenuPanel.gameObject.SetActive(false);
    }

    public void PK_Match2Main()
    {
        uiManager.ShowPlayerItemPanelAndHideReviveItem();
        uiManager.stageMenuPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// If the stage's clip is already loaded, finishAction runs at once on the calling path.
    /// Otherwise the clip loads in the background through MusicHelper or resourceManager, chosen by
    /// the stage-id checks, and finishAction or failedAction is called when loading ends.
    /// </summary>
    public void PreLoadClip4PKMode(int stageID, Action finishAction, Action<string> failedAction)
    {
        if(resourceManager.GetClip(stageConfig[stageID].clipName)!=null)
        {
            finishAction();
        }
        else
        {
            if (IsTmeMusic(stageID) && !IsOnlyDown(stageID+""))
            {
                MusicHelper.Instance.LoadClipResAsyn(stageConfig[stageID].clipName, null, finishAction, failedAction, LoadActionMode.None, "PKPreLoad");
            }
            else
            {
                resourceManager.LoadClipResAsyn(stageConfig[stageID].clipName, null, finishAction, failedAction, LoadActionMode.None, "PKPreLoad");
            }
        }
    }

    public void ShowBuyEnergyPanel()
    {
        // GNADToGiftPanel tabs: 0 for energy, 1 for diamonds, 2 for revives, as passed by the
        // three methods here.
        uiManager.GNADToGiftPanel.Show(0);
    }

    public void ShowBuyDiamondPanel()
    {
        uiManager.GNADToGiftPanel.Show(1);
    }

    public void ShowBuyRevivePanel()
    {
        uiManager.GNADToGiftPanel.Show(2);
    }

    public void ShowBuyEnergyPanelAndStopRevivePanelTimeCount()
    {
        uiManager.ShowBuyEnergyPanelAndStopRevivePanelTimeCount();

    }

    public void ShowBuyRevivePanelAndStopRevivePanelTimeCount()
    {
        uiManager.ShowBuyRevivePanelAndStopRevivePanelTimeCount();

    }

    public void ShowPlayerItemPanel()
    {
        // The menu shows the item panel without the revive item; in any other game state, the
        // crown item is hidden instead.
        if (gameState == GameState.Menu)
        {
            uiManager.ShowPlayerItemPanelAndHideReviveItem();
        }
        else
        {
            uiManager.ShowPlayerItemPanelAndHideCrownItem();
        }
    }

    public void ClosePlayerItemPanel()
    {
        uiManager.HidePlayerItemPanel();

    }

    public void CloseBuyItemPanel()
    {
        uiManager.CloseBuyItemPanel();

    }

    public void ChangeStars4EndlessMode()
    {
        uiManager.StartsEndless.SetActive(true);
        uiManager.Stars.SetActive(false);
        EventHandler.ExecuteEvent("ShowCupProgress");

    }

    public void ResetStars()
    {
        uiManager.StartsEndless.SetActive(false);
        uiManager.Stars.SetActive(true);
    }

    public void CloseRevivePanel()
    {
        uiManager.revivePanel.gameObject.SetActive(false);

        Debug.Log("Close");

    }

    public bool TryShowIns(string insID)
    {
        return false;
    }

    /// <summary>
    /// Sets up the revive choice. The reward button shows when the player has stored resurrections,
    /// an active unlimited-revive period, or a ready reward ad; otherwise only the diamond button
    /// shows. The hint text can add a progress goal, and the music is lowered to half volume while
    /// the panel is open.
    /// </summary>
    public void ShowRevivePanel()
    {
        bool showIns = playerData.RevivePanelShowIns != 0;

        stageManager.audioSource.volume = 0.5f;
        RevivePanel revivePanel = uiManager.revivePanel;
        revivePanel.showSmallContinueButton = true;

        Debug.Log(CanPlayRewardAd + "  " + AdsManager.Instance.IsRewardReady() + playerData.Resurrection + " " + ReviveIsExpiration);

        if (playerData.Resurrection > 0 || !ReviveIsExpiration || (CanPlayRewardAd && AdsManager.Instance.IsRewardReady()))
        {
            revivePanel.continueByRewardButton.SetActive(true);
            revivePanel.continueByDiamondButton.SetActive(false);
            revivePanel.continueButton.SetActive(false);

            PushEventButton.PushEvent(PushEventButton.PushEventType.ad_shouldshow.ToString(), new Dictionary<string, string>() { { "p", "revive" } });
            PushEventButton.PushEvent(PushEventButton.PushEventType.ad_buttonshow.ToString(), new Dictionary<string, string>() { { "p", "revive" } });

        }
        else
        {
            revivePanel.continueByRewardButton.SetActive(false);
            revivePanel.continueByDiamondButton.SetActive(true);
            revivePanel.continueButton.SetActive(false);

            PushEventButton.PushEvent(PushEventButton.PushEventType.ad_shouldshow.ToString(), new Dictionary<string, string>() { { "p", "revive" } });
        }

        int progress = (int)(stageManager.stageProgressValue * 100f);
        revivePanel.progressText.text = progress.ToString() + "%";
        revivePanel.gameObject.SetActive(true);

        float topProgress = playerData.GetStageProgress(NowStageID.ToString());

        if (StageManager.gameMode == GameMode.Normal)
        {
            // Normal mode always shows only the plain checkpoint question, without any progress
            // goal.
            revivePanel.hintText.text = SimpleLocalization.Instance.GetTextFixArabic("Continue from the last checkpoint?");
        }
        else if (topProgress > progress && topProgress - progress < 15)
        {
            string hintText = string.Format(SimpleLocalization.Instance.GetText("Need {0}% more to get New Best!"), topProgress - progress);
            // The formatted string gets ArabicFixer before the newline and the second line are
            // joined. GetTextFixArabic fixes the second line itself.
            revivePanel.hintText.text = ((SimpleLocalization.Instance.Language == SystemLanguage.Arabic) ? (ArabicFixer.Fix(hintText)) : hintText) + "\n" + SimpleLocalization.Instance.GetTextFixArabic("Continue from the last checkpoint?");
        }
        else if (progress > 80)
        {
            string hintText = string.Format(SimpleLocalization.Instance.GetText("Need {0}% more to get 100% achievemnet"), 100 - progress);
            revivePanel.hintText.text = ((SimpleLocalization.Instance.Language == SystemLanguage.Arabic) ? (ArabicFixer.Fix(hintText)) : hintText) + "\n" + SimpleLocalization.Instance.GetTextFixArabic("Continue from the last checkpoint?");
        }
        else
        {
            revivePanel.hintText.text = SimpleLocalization.Instance.GetTextFixArabic("Continue from the last checkpoint?");
        }

        PushEventButton.PushEvent(PushEventButton.PushEventType.Show_206.ToString(), new Dictionary<string, string>() { { "u", Instance.GetUserInfo }, { "sid", NowStageID.ToString() }, { "wt", playerData.ReviveWaitTime0425.ToString() } });

        uiManager.ShowPlayerItemPanelAndHideCrownItem();
        uiManager.UpdatePlayerItemPanelEnergyTextAndHideTimeCount(playerData.Energy);
    }


    public void ShowPausePanelAndPasue()
    {
        // Pausing is ignored while the stage is waiting for its end animation.
        if (stageManager.waitEndAnim) return;
        uiManager.pausePanel.gameObject.SetActive(true);
        uiManager.pausePanel.progressText.text = (int)(stageManager.stageProgressValue * 100) + "%";
        stageManager.Pasue();
    }

    /// <summary>
    /// StorePanel.skinAdTarget must be set beforehand. Its parent's "Name" child holds the
    /// LocalizationText key, which skinConfig maps to the skin's newid. The target is cleared
    /// afterwards, so one ad unlocks one skin.
    /// </summary>
    public void BuySkinByAd()
    {
        string skinNameKey = StorePanel.skinAdTarget.transform.parent.transform.Find("Name").GetComponent<LocalizationText>().key;
        string skinID = skinConfig.GetSkinDataByName(skinNameKey).newid.ToString();
        StorePanel.skinAdTarget.SetActive(false);
        UnlockSkinSuccess(skinID);
        StorePanel.skinAdTarget = null;
    }

    public void GetScore(int value, Vector3 position, Quaternion rotation, ScoreHintType scoreHintType)
    {
        // The panel shows the stage score plus value, or value alone when no stageManager exists.
        if (stageManager != null)
            UpdateStagePanelScore(stageManager.score + value);
        else
            UpdateStagePanelScore(value);

        uiManager.stagePlayerPanel.scoreAnim.Play();

        switch (scoreHintType)
        {
            case ScoreHintType.Miss:
            case ScoreHintType.Riping:
                // Miss and Riping hints show the combo count, with a minimum of "1" below 2. The
                // last argument is -1 when the z rotation is above 100 degrees and 1 otherwise.
                poolManager.perfectHintAnimPool.Allocate().PlayAnim(position, rotation, ((stageManager.combo < 2) ? "1" : ((int)stageManager.combo).ToString()), rotation.eulerAngles.z > 100 ? -1 : 1);
                break;
            default:
                break;
        }
    }

    public void OnEatDiamond(Vector3 pos)
    {
        stageManager.diamond += 1;
    }

    /// <summary>
    /// Returns false and opens the energy shop when energy is needed, below 1, and no
    /// unlimited-heart period is active. Otherwise it returns true and opens the map panel: after
    /// deducting one energy and playing the deduct animation (useHeart 1), or at once (useHeart 0)
    /// when energy is not checked or hearts are unlimited.
    /// </summary>
    public bool OnMenuSceneClickPlay(int stageid, bool checkEnergy, string clipRequsetTrigger)
    {
        ClipType = ClipType.Game;
        useEnergyPlay = checkEnergy;

        ClipType = ClipType.Game;

        //无体力
        if (checkEnergy && playerData.Energy < 1 && HeartIsExpiration)
        {
            ShowBuyEnergyPanel();
            return false;
        }
        else
        {
            if (checkEnergy && HeartIsExpiration)
            {
                // Raycasts are blocked from the deduction until the animation callback opens the
                // map panel, so a second tap cannot spend another energy.
                ShowBlockUIRaycastPanel();
                EnergyUP(-1);

                actionQueue.PushNode(uiManager.GetEnergyDeductNode(true, delegate
                {
                    OnMenuSceneClickPlayShowChooseMapPanel(stageid, clipRequsetTrigger, true, stageConfig[stageid].mix, 1, stageConfig[stageid].difficulty);
                    DisableBlockUIRaycastPanel();
                }));

                SetNowBGColor(stageid);//拿到关卡色 背景 粒子 主题色
            }
            else
            {

                OnMenuSceneClickPlayShowChooseMapPanel(stageid, clipRequsetTrigger, true, stageConfig[stageid].mix, 0, stageConfig[stageid].difficulty);
            }
        }
        return true;
    }

    public void OnMenuSceneClickPlayShowChooseMapPanel(int _stageID, String clipRequesetTrigger, bool showToggleEndless, bool showMix, int useHeart,bool difficulty)
    {
        uiManager.stageMenuPanel.gameObject.SetActive(false);
        uiManager.playerItemPanel.gameObject.SetActive(false);
        // NowStageID is set before the choose-map panel opens, so the rest of the round uses this
        // stage.
        NowStageID = _stageID;
        DIYChooseMapPanelshow(_stageID, clipRequesetTrigger, showToggleEndless, showMix, false, useHeart,difficulty);
    }

    public void ActiveFirebaseGO()
    {
        // Activation uses the mFirebaseGo reference cached by DisableFirebaseGO; if that method
        // never found the object, nothing is activated.
        GameObject.Find("Firebase Services");
        if (mFirebaseGo != null)
            mFirebaseGo.SetActive(true);
    }

    public void DisableFirebaseGO()
    {
        mFirebaseGo = GameObject.Find("Firebase Services");
        if (mFirebaseGo != null)
            mFirebaseGo.SetActive(false);
    }

    /// <summary>
    /// Buys the stage with diamonds when the balance covers unlockDiamondNum, unlocks it, then
    /// starts a stage with the same energy rules as the next-stage button. The stage it opens is
    /// PopButtonADStage.stageID. A balance that is too low opens the unlock-with-ad tips panel
    /// instead.
    /// </summary>
    public void OnGameStageTryUnlcokDiamondStage(int stageID)
    {
        Stage stage = stageConfig[stageID];
        if (playerData.Diamond >= stage.unlockDiamondNum)
        {
            UpdatePlayerDiamond(playerData.Diamond - stage.unlockDiamondNum);
            UnlockStage(stageID);
            ActiveFirebaseGO();

            // Three outcomes: energy is taken with an animation when hearts are not unlimited; the
            // map panel opens at once under unlimited hearts; and with no energy left, the map
            // panel still opens, with useHeart 0.
            if (playerData.Energy >= 1 || !HeartIsExpiration)
            {
                if (HeartIsExpiration)
                {
                    ShowBlockUIRaycastPanel();
                    UpdateEnergyUIAndSetEnergyReply(playerData.Energy - 1);

                    actionQueue.PushNode(uiManager.GetEnergyDeductNode(true, delegate
                    {
                        uiManager.gameOverPanel.gameObject.SetActive(false);
                        DIYChooseMapPanelshow(PopButtonADStage.stageID, "NEXT", true, stageConfig[PopButtonADStage.stageID].mix, false, 1, stageConfig[PopButtonADStage.stageID].difficulty);
                        DisableBlockUIRaycastPanel();
                    }));
                }
                else
                {
                    uiManager.gameOverPanel.gameObject.SetActive(false);
                    DIYChooseMapPanelshow(PopButtonADStage.stageID, "NEXT", true, stageConfig[PopButtonADStage.stageID].mix, false, 0, stageConfig[PopButtonADStage.stageID].difficulty);
                }
            }
            else
            {
                uiManager.gameOverPanel.gameObject.SetActive(false);
                DIYChooseMapPanelshow(PopButtonADStage.stageID, "NEXT", true, stageConfig[PopButtonADStage.stageID].mix, false, 0, stageConfig[PopButtonADStage.stageID].difficulty);
            }
        }
        else
        {
            uiManager.GetUnlockWithADTipsPanel().Show(stageID, true);
        }
    }

    /// <summary>
    /// Runs only while gameOverPanel is active, so a reward callback that arrives after leaving the
    /// results screen unlocks nothing.
    /// </summary>
    public void OnGameStageUnlockADStage()
    {
        if (!uiManager.gameOverPanel.gameObject.activeSelf)
        {
            return;
        }

        UnlockStage(PopButtonADStage.stageID);
        ActiveFirebaseGO();

        // Unlike the next-stage button, running out of energy here does not stop the just-unlocked
        // stage from opening; it opens with useHeart 0.
        if (playerData.Energy >= 1 || !HeartIsExpiration)
        {
            if (HeartIsExpiration)
            {
                ShowBlockUIRaycastPanel();
                UpdateEnergyUIAndSetEnergyReply(playerData.Energy - 1);

                actionQueue.PushNode(uiManager.GetEnergyDeductNode(true, delegate
                {
                    uiManager.gameOverPanel.gameObject.SetActive(false);
                    DIYChooseMapPanelshow(PopButtonADStage.stageID, "NEXT", true, stageConfig[PopButtonADStage.stageID].mix, false, 1, stageConfig[PopButtonADStage.stageID].difficulty);
                    DisableBlockUIRaycastPanel();
                }));
            }
            else
            {
                uiManager.gameOverPanel.gameObject.SetActive(false);
                DIYChooseMapPanelshow(PopButtonADStage.stageID, "NEXT", true, stageConfig[PopButtonADStage.stageID].mix, false, 0, stageConfig[PopButtonADStage.stageID].difficulty);
            }
        }
        else
        {
            uiManager.gameOverPanel.gameObject.SetActive(false);
            DIYChooseMapPanelshow(PopButtonADStage.stageID, "NEXT", true, stageConfig[PopButtonADStage.stageID].mix, false, 0, stageConfig[PopButtonADStage.stageID].difficulty);
        }
    }

    public bool OnGameStageClickNextStage(int stageID)
    {
        // The ink-wash color theme is applied or removed before any energy check, so it changes
        // even when the energy shop opens instead.
        if (GetStageByID(stageID).chinesestyle)
        {
            ChanggeShuimoColor();
        }
        else
        {
            CancelShuimoColor();
        }
        // Energy of at least 1 or an active unlimited-heart period allows play. Only the first
        // case spends energy, using the same blocked-UI deduction animation as the menu play
        // button.
        if (playerData.Energy >= 1 || !HeartIsExpiration)
        {
            ActiveFirebaseGO();

            if (HeartIsExpiration)
            {
                ShowBlockUIRaycastPanel();
                UpdateEnergyUIAndSetEnergyReply(playerData.Energy - 1);

                actionQueue.PushNode(uiManager.GetEnergyDeductNode(true, delegate
                {
                    uiManager.gameOverPanel.gameObject.SetActive(false);
                    DIYChooseMapPanelshow(stageID, "NEXT", true, stageConfig[stageID].mix, false, 1, stageConfig[stageID].difficulty);
                    DisableBlockUIRaycastPanel();
                }));
            }
            else
            {
                uiManager.gameOverPanel.gameObject.SetActive(false);
                DIYChooseMapPanelshow(stageID, "NEXT", true, stageConfig[stageID].mix, false, 0, stageConfig[stageID].difficulty);
            }
        }
        else
        {
            // Without energy, the results panel stays open, the energy shop opens, and false tells
            // the caller the stage did not start.
            ShowBuyEnergyPanel();
            return false;
        }
        return true;
    }
}

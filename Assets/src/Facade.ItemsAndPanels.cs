/*
 * Part of the Facade MonoBehaviour that grants rewards and keeps the player data and HUD panels up
 * to date. It also drives menu and try-listen music, runs the revive flows and tracks the
 * unlimited heart, revive and ad expiry times. Rewards pass through GetItem or GetItemGN, which
 * change the balances first and may then show a congratulation panel. A revive runs from
 * OnClickReviveAtRevivePanel through ReviveAfterPlayAnim, often via a queued energy-deduction
 * animation node, and ends in Revive. Try-listening runs through ChangeBGMPlayState, which either
 * plays a cached clip through PlayMenuSceneBGM or loads it asynchronously first. Shared state is
 * playerData, NowTryListenerBGMID and the expiry tick values, which are compared with
 * DateTime.Now.Ticks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public partial class Facade : MonoBehaviour
{
    /// <summary>
    /// Projects the start and target world positions to screen points with the main camera, then
    /// into local points of animElementPanel's RectTransform, and queues a fly-revive animation
    /// node on actionQueue. The factory takes the end point first and the start point second.
    /// </summary>
    public void OnDidGive_FreeRevive(Transform start, Transform target, int reviveCount)
    {
        Camera camra = Camera.main;
        Vector2 endAnchoredPosition3D = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(camra, target.position), camra, out endAnchoredPosition3D);

        Vector2 startAnchoredPosition3D = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(camra, start.position), camra, out startAnchoredPosition3D);

        actionQueue.PushNode(uiManager.animElementPanel.GetFlyReviveNode(endAnchoredPosition3D, startAnchoredPosition3D, reviveCount, target));
    }

    /// <summary>
    /// Works like OnDidGive_FreeRevive but queues a fly-energy node carrying count. The end
    /// (target) point is again passed before the start point.
    /// </summary>
    public void OnDidGive_FreeEnergy(Transform start, Transform target, int count)
    {
        Camera camra = Camera.main;
        Vector2 endAnchoredPosition3D = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(camra, target.position), camra, out endAnchoredPosition3D);

        Vector2 startAnchoredPosition3D = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiManager.animElementPanel.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(camra, start.position), camra, out startAnchoredPosition3D);

        actionQueue.PushNode(uiManager.animElementPanel.GetFlyEnergyNode(endAnchoredPosition3D, startAnchoredPosition3D, count, target));
    }
    public void OnDidGive_FreeVIP()
    {
        // Counts rewarded-ad watches toward VIP. Starting from 0, the first three calls raise
        // ADTOVIP to 1, 2 and 3 and show the progress panel, and the fourth call reaches this
        // branch, grants VIP through SignVIP(0) and resets the counter to 0.
        if (playerData.ADTOVIP >= 3)
        {
            SignVIP(0);
            playerData.ADTOVIP = 0;
        }
        else
        {
            playerData.ADTOVIP++;
            uiManager.VIPPanelGN.Show(playerData.ADTOVIP);
        }
        // The analytics event is pushed in both branches, with the user info under key "u".
        var click_adVIP_watch = PushEventButton.PushEventType.click_adVIP_watch.ToString();
        Dictionary<string, string> dic_adVIP_watch = new Dictionary<string, string>();
        dic_adVIP_watch.Add("u", GetUserInfo);
        PushEventButton.PushEvent(click_adVIP_watch, dic_adVIP_watch);
    }

    #region ItemGotGN 激活gn版的itemget
    /// <summary>
    /// Applies a reward described by ItemGetDataGN. Every type except InfHeart casts the value to
    /// int. InfHeart passes the raw value to OnBuyHeartDayFinishGN. A type without a case changes
    /// no balance but can still show the panel.
    /// </summary>
    public void GetItemGN(ItemGetDataGN data, bool showPanel, bool showRewardAdButton,Action closeAction = null)
    {
        switch (data.type)
        {
            case ItemType.Diamond:
                DiamondUP((int)data.value);
                break;
            case ItemType.Energy:
                EnergyUP((int)data.value);
                break;
            case ItemType.Revive:
                // UpdateReviveNum takes an absolute count, so the reward is added to the current
                // Resurrection value first.
                UpdateReviveNum(playerData.Resurrection + (int)data.value);
                break;
            case ItemType.InfRevive:
                OnBuyInfinteReviveFinish((int)data.value);
                break;
            case ItemType.InfHeart:
                OnBuyHeartDayFinishGN(data.value);
                break;
            case ItemType.RemoveAD:
                RemovePopAds = true;
                break;
        }

        // VIP players never see the congratulation panel, but the reward above has already been
        // applied.
        if (playerData.VIP == 1)
        {
            showPanel = false;
        }
        // The panel and currentItemGetData use the plain ItemGetData form, so the value is
        // truncated to int here as well.
        ItemGetData d = new ItemGetData();
        d.type = data.type;
        d.value = (int)data.value;

        // InfHeart rewards never open the panel in this variant, even when showPanel is true.
        if (showPanel && d.type != ItemType.InfHeart)
        {
            uiManager.ShowCongratulationPanel(d, showRewardAdButton, closeAction);
        }
        // Stored even when no panel is shown, so currentItemGetData always holds the last granted
        // reward.
        currentItemGetData = d;
    }
    #endregion

    /// <summary>
    /// Same flow as GetItemGN for int-valued ItemGetData, except that an InfHeart reward here can
    /// show the panel and goes to OnBuyHeartDayFinish.
    /// </summary>
    public void GetItem(ItemGetData data, bool showPanel, bool showRewardAdButton, Action closeAction = null)
    {
        switch (data.type)
        {
            case ItemType.Diamond:
                DiamondUP(data.value);
                break;
            case ItemType.Energy:
                EnergyUP(data.value);
                break;
            case ItemType.Revive:
                UpdateReviveNum(playerData.Resurrection + data.value);
                break;
            case ItemType.InfRevive:
                OnBuyInfinteReviveFinish(data.value);
                break;
            case ItemType.InfHeart:
                OnBuyHeartDayFinish(data.value);
                break;
            case ItemType.RemoveAD:
                RemovePopAds = true;
                break;
        }

        if (playerData.VIP == 1)
        {
            showPanel = false;
        }
        if (showPanel)
        {
            uiManager.ShowCongratulationPanel(data, showRewardAdButton, closeAction);
        }
        currentItemGetData = data;
    }

    //--------------------------数据相关接口---------------------------///
    public void SaveMissionGotState(string missionName)
    {
        // A mission is marked as claimed by storing 1 under its name.
        playerData.SetMissionGot(missionName, 1);
    }
    public void SetSelectSkin(string name)
    {
        // Both fields are written, so the last used skin and the selected skin stay the same after
        // a selection.
        playerData.LastSkin = name;
        playerData.SelectedSkin = name;
    }
    public int StartColorByLastMusic()
    {
        // Indexes stageConfig with the saved LastMusicID without a null check.
        return stageConfig[playerData.LastMusicID].StartColor;
    }
    public string GetSeleSkin()
    {
        return playerData.SelectedSkin;
    }
    public int SkinId(string Name)
    {
        return skinConfig.GetSkinDataByName(Name).newid;
    }
    public int Skinnum(string Name)
    {
        return skinConfig.GetSkinDataByName(Name).num;
    }

    public SkinConfig.Data GetSkin(int newid)
    {
        return skinConfig.GetSkinDateByID(newid);
    }
    public void SetNowBGColor(int _stageID)
    {
        // Negative stage ids leave NowBGColor unchanged; UpdateLastMusic passes its id through
        // here, so a negative id changes no color.
        if (_stageID < 0) return;
        int colorIndex = this.stageConfig[_stageID].StartColor;
        playerData.NowBGColor = colorIndex;
    }
    public int GetNowBGColor()
    {
        return playerData.NowBGColor;
    }
    public int GetLastMusicID()
    {
        return playerData.LastMusicID;
    }
    public void EnergyUP(int value)
    {
        // Takes a delta and turns it into an absolute value; negative deltas deduct energy, as
        // ReviveAfterPlayAnim does with -1.
        UpdateEnergyUIAndSetEnergyReply(playerData.Energy + value);
    }
    //选择皮肤界面,更换选中皮肤
    public void SelectSkinAndChangeUI(int id)
    {
        // Walks every skin entry. The entry whose newid matches gets the "Equipped" look and
        // becomes the selected skin, and every other entry is reset to "Equip". The else branch
        // indexes Facade.Instance.Skins with the same i, so Skins must be at least as long as
        // dataList and in the same order.
        for (int i = 0; i < skinConfig.dataList.Length; i++)
        {
            if (skinConfig.dataList[i].newid == id) //目标皮肤,改为使用中
            {
                var equipped = skinConfig.dataList[i].transform.Find("Having/Equipped");
                var img = equipped.GetComponent<Image>();
                var lable = equipped.GetChild(0).GetComponent<Text>();
                img.sprite = Facade.Instance.GetSprite("Rectangle 8");
                // The LocalizationText key is changed together with the text, so a later
                // relocalization keeps the matching label.
                equipped.GetChild(0).GetComponent<LocalizationText>().key = "Equipped";
                lable.text = SimpleLocalization.Instance.GetTextFixArabic("Equipped");
                lable.color = new Color32(236, 231, 238, 255); //白紫色
                // The selected skin is saved by the LocalizationText key of the entry's "Name"
                // child, not by newid.
                Facade.Instance.SetSelectSkin(skinConfig.dataList[i].transform.Find("Name").GetComponent<LocalizationText>().key);
                // The equipped entry's toggle is disabled so it cannot be chosen again; the other
                // entries re-enable theirs below.
                equipped.GetComponent<Toggle>().enabled = false;
            }
            else
            {
                var equipped = Facade.Instance.Skins[i].transform.Find("Having/Equipped");
                var img = equipped.GetComponent<Image>();
                var lable = equipped.GetChild(0).GetComponent<Text>();
                img.sprite = Facade.Instance.GetSprite("icon_btn_bg");
                equipped.GetChild(0).GetComponent<LocalizationText>().key = "Equip";
                lable.text = SimpleLocalization.Instance.GetTextFixArabic("Equip");
                lable.color = new Color32(19, 16, 78, 255); //蓝紫色
                equipped.GetComponent<Toggle>().enabled = true;

            }
        }
    }
    /// <summary>
    /// Sets energy to an absolute value and manages the regeneration timer, but only while
    /// unlimited energy is not active (HeartIsExpiration). Below 15 the countdown is shown. If the
    /// stored energy was still at or above 15, the timer starts fresh; otherwise it continues. For
    /// example, 15 to 14 starts the timer, 14 to 13 continues it, and 13 to 20 hides the countdown
    /// and stops it.
    /// </summary>
    public void UpdateEnergyUIAndSetEnergyReply(int value)
    {
        if (HeartIsExpiration)
        {
            if (value < 15)
            {
                uiManager.playerItemPanel.ShowTimeCount4Energy(energyReply.GetRemainTime());
                // playerData.Energy still holds the previous value here, which is how a drop from
                // the cap is told apart from a further drop.
                if (playerData.Energy >= 15)
                {
                    energyReply.StartReply();
                }
                else
                {
                    energyReply.ContinueReply();
                }
            }
            else
            {
                uiManager.playerItemPanel.HideTimeCount4Energy();
                energyReply.StopReply();
            }
        }
        // Must stay after the timer checks above, because they read the old energy.
        playerData.Energy = value;
        uiManager.UpdateEnergyText(value);
    }

    /// <summary>
    /// The normal top score is written unconditionally, and the endless score only when it is
    /// nonzero. stageManager.topScore takes the larger of the two, e.g. value 120 and endlessScore
    /// 300 gives 300.
    /// </summary>
    public void UpdateAndSaveTopScore(int stageID, int value, int endlessScore)
    {
        playerData.SetTopScore(stageID.ToString(), value);
        if (endlessScore != 0)
        {
            playerData.SetEndlessScore(stageID.ToString(), endlessScore);
        }
        stageManager.topScore = value >endlessScore?value:endlessScore;
    }

    public void UpdateEnergyReplyTimeCountUI()
    {
        // Refreshes only the countdown label from energyReply; it does not touch the timer.
        uiManager.playerItemPanel.ShowTimeCount4Energy(energyReply.GetRemainTime());
    }

    public void UpdateResurrectionAndUI(int value)
    {
        // Writes the absolute revive count and refreshes both the store and player item panel
        // labels.
        playerData.Resurrection = value;
        uiManager.UpdateStoreAndPlayerItemPanelReviveCoinsText(value);
    }
    public void MissionProssageUP(string missionName, int value)
    {
        // Stores progress under the mission name, then lets the UI update the matching mission
        // entry.
        playerData.SetMissionProssage(missionName, value);
        uiManager.MissionUP(missionName, value);
    }
    public void ShowDoubleRewardPanel(ItemGetData data)//双倍领取奖品接口方法
    {
        uiManager.ShowDoubleRewardPanel(data);
    }
    public void ShowHomePanel()
    {
        uiManager.stageMenuPanel.newHomePanel.gameObject.SetActive(true);
    }
    public void CloseHomePanel()
    {
        uiManager.stageMenuPanel.newHomePanel.gameObject.SetActive(false);
    }
    public void ShowStorePanel()
    {
        // The star-rain effect is switched off before the store opens, as it is for settings;
        // OpenHomePartcilSysytem turns it back on.
        CloseHomePartcilSysytem();
        uiManager.stageMenuPanel.gameObject.SetActive(true);
        uiManager.stageMenuPanel.storePanel.gameObject.SetActive(true);
        // The player item panel is activated together with the store.
        uiManager.playerItemPanel.gameObject.SetActive(true);
    }
    public void CloseStorePanel()
    {
        uiManager.stageMenuPanel.storePanel.gameObject.SetActive(false);
    }

    public void ShowSettingPanel()
    {
        CloseHomePartcilSysytem();
        uiManager.stageMenuPanel.settingPanel.gameObject.SetActive(true);
    }
    public void CloseLocalMusicPanel()
    {
        uiManager.loadmusic.gameObject.SetActive(false);
    }
    public void ShowPKPanel()
    {
        // Opens the PK panel's main view with the VIP flag, player image and name, and passes
        // false as the last argument.
        uiManager.stageMenuPanel.GetPKPanel().ShowPanel_Main((playerData.VIP == 1),Facade.Instance.GetPlayerImage(), playerData.PlayerName, false);
    }
    public void ClosePKPanel()
    {
        uiManager.stageMenuPanel.GetPKPanel().Close();
    }
    /// <summary>
    /// Raised by CloseSettingPanel after the settings panel is hidden.
    /// </summary>
    public event Action onCloseSettingAction;
    /// <summary>
    /// 关闭主界面的设置面板
    /// </summary>
    public void CloseSettingPanel()
    {
        uiManager.stageMenuPanel.settingPanel.gameObject.SetActive(false);
        if (onCloseSettingAction != null)
        {
            onCloseSettingAction();
        }
    }
    public void OpenHomePartcilSysytem()
    {
        // Returns quietly when uiManager is not set, and only re-enables the star rain while the
        // game is in the Normal (menu) state.
        if (uiManager == null) { return; }
        if (gameState == GameState.Normal) uiManager.StarsRain.SetActive(true);
        Debug.Log(1);
    }

    public void CloseHomePartcilSysytem()
    {
        uiManager.StarsRain.SetActive(false);
    }

    /// <summary>
    /// Write-only. Stage audio mirrors the value directly. The menu background source is muted on
    /// true, but on false it is unmuted only when the BGM preference is on, so unmuting never
    /// overrides a player who turned music off.
    /// </summary>
    public bool BGMMute
    {
        set
        {
            if (stageManager != null)
            {
                stageManager.audioSource.mute = value;
            }

            if (value)
            {
                backgroundAudioSource.mute = true;
            }
            else
            {
                if (BGM)
                {
                    backgroundAudioSource.mute = false;
                }
                else
                {
                    backgroundAudioSource.mute = true;
                }
            }
        }
    }

    public bool TryListenBGMMute
    {
        set
        {
            // The try-listen source is muted separately and ignores the BGM preference.
            tryListenSource.mute = value;
        }
    }

    public void StopMenuSceneBGM()
    {
        // Acts only in the menu (Normal) state.
        if (gameState != GameState.Normal)
        {
            return;
        }
        backgroundAudioSource.Stop();
        // When a try-listen preview is playing, listeners are told it stopped (id 0, false) before
        // the source is stopped.
        if (tryListenSource.isPlaying)
        {
            EventHandler.ExecuteEvent<int, bool>("OnSwitchOrStopTryPlayMusic", 0, false);
        }
        tryListenSource.Stop();
    }

    public void PlayMenuSceneBGM()
    {
        // Resumes the current background clip without restarting it, and only in the menu state
        // when a clip is assigned.
        if (gameState == GameState.Normal && backgroundAudioSource.clip != null)
        {
            if (!backgroundAudioSource.isPlaying)
            {
                backgroundAudioSource.Play();
            }
        }
    }
    /// <summary>
    /// Plays a clip either as menu background music or as a try-listen preview, starting at
    /// startTime. A null clip falls back to the clip of the last played stage.
    /// </summary>
    public void PlayMenuSceneBGM(AudioClip clip, float startTime, float endTime, bool background)
    {
        if (gameState != GameState.Normal)
        {
            return;
        }
        if (backgroundAudioSource == null)
        {
            return;
        }
        if (clip == null)
        {
            Stage last_stage = stageConfig[playerData.LastMusicID];
            // When the saved last music has no stage config, the last music is reset to stage 999
            // and looked up again; 999 is also the fallback stage in GetSceneStartColor.
            if (last_stage == null)
            {
                UpdateLastMusic(999);
                last_stage = stageConfig[playerData.LastMusicID];
            }
            clip = resourceManager.GetClip(last_stage.clipName, false);
        }

        // Background music is stopped up front, so even a failed clip lookup leaves the menu
        // silent.
        backgroundAudioSource.Stop();
        // The listen window is kept in fields; startTime is applied to whichever source plays
        // below.
        _menuSceneClipStartTime = startTime;
        _menuSceneClipEndTime = endTime;
        if (clip != null)
        {
            if (background)
            {
                tryListenSource.Stop();
                // Background playback starts at volume 0 from the window start; nothing in this
                // method raises the volume.
                backgroundAudioSource.volume = 0;
                backgroundAudioSource.clip = clip;

                backgroundAudioSource.time = _menuSceneClipStartTime;
                backgroundAudioSource.Play();
            }
            else
            {
                backgroundAudioSource.Stop();
                // Preview playback stops the background source and uses tryListenSource at volume
                // 0. The event carries NowTryListenerBGMID, which ChangeBGMPlayState sets before
                // calling here.
                tryListenSource.volume = 0;
                tryListenSource.clip = clip;
                tryListenSource.time = _menuSceneClipStartTime;
                tryListenSource.Play();
                EventHandler.ExecuteEvent<int, bool>("OnSwitchOrStopTryPlayMusic", NowTryListenerBGMID, true);
            }
        }
    }

    public bool StageTransitionFinish
    {
        get
        {
            return stageManager.stageTransitionFinish;
        }
    }

    public bool StageManagerEnabled()
    {
        // False when no stage manager exists or it is disabled.
        return stageManager != null && stageManager.enabled;
    }
    public void UpdateStagePanelScore(int newScore)
    {
        
        // In PK mode the score goes to slot 0 of the PK panel; otherwise the single-player label
        // is recolored, black on Chinese-style stages and white elsewhere.
        if (StageManager.pkMode)
        {
            uiManager.pkStagePlayerPanel.UpdateScore(0, newScore);
        }
        else
        {
            StagePlayerPanel playerPanel = uiManager.stagePlayerPanel;
            if (NowStage().chinesestyle)
            {
                playerPanel.scoreText.color = Color.black;
            }
            else
            {
                playerPanel.scoreText.color = Color.white;
            }
            playerPanel.scoreText.text = newScore.ToString();
        }
        // The score is also pushed back into stageManager when one exists, so
        // UpdateStagePlayerPanel can redraw it later.
        if (stageManager != null)
        {
            stageManager.score = newScore;
        }
    }

    public void UpdateStagePanelProgress(int progress)
    {
        uiManager.stagePlayerPanel.UpdateProgress(progress);
    }

    /// <summary>
    /// Redraws the panel from stageManager's own score and progress, so stageManager must be set.
    /// Progress is a fraction scaled to a percentage and truncated, e.g. 0.456 becomes 45.
    /// </summary>
    public void UpdateStagePlayerPanel()
    {
        int score = stageManager.score;
        if (StageManager.pkMode)
        {
            uiManager.pkStagePlayerPanel.UpdateScore(0, score);
        }
        else
        {
            StagePlayerPanel playerPanel = uiManager.stagePlayerPanel;
            if (NowStage().chinesestyle)
            {
                playerPanel.scoreText.color = Color.black;
            }
            else
            {
                playerPanel.scoreText.color = Color.white;
            }
            playerPanel.scoreText.text = score.ToString();
        }
        uiManager.stagePlayerPanel.UpdateProgress((int)(stageManager.stageProgressValue * 100));
    }

    public void ResetPkStagePlayerPanel()
    {
        uiManager.pkStagePlayerPanel.Init();
    }

    public void PKModePlayerDie(int index)
    {
        uiManager.pkStagePlayerPanel.PlayerDie(index);
    }

    public int GetSceneStartColor(int id)
    {
        // The null check runs before the negative-id check, so a negative id returns NowBGColor
        // only when stageConfig yields a stage for it. Otherwise stage 999's start color is used.
        if (stageConfig[id] != null)
        {
            if (id < 0) return Instance.playerData.NowBGColor;

            return stageConfig[id].StartColor;
        }
        return stageConfig[999].StartColor;
    }

    public Stage NowStage()
    {
        // -1 means no stage is chosen yet; the saved last music is then adopted and written back
        // into NowStageID.
        if (NowStageID == -1)
        {
            NowStageID = playerData.LastMusicID;
        }
        return GetStageByID(NowStageID);
    }
    
    public void UpdateStageCombo(int value)
    {
        // Combos are tracked only during play. Every nonzero multiple of 5 moves to the next stage
        // color unless the stage is Chinese-style. Every nonzero combo value counts one more
        // perfect, e.g. value 10 changes the color and adds one perfect, while 0 (combo broken)
        // does neither.
        if (gameState==GameState.Play)
        {
            stageManager.combo = value;
            if (stageManager.combo !=0&& stageManager.combo % 5 == 0 && !GetStageByID(NowStageID).chinesestyle)
            {
                stageManager.Update2NextStageColor();
            }

            if (value != 0)
            {
                stageManager.tmpPlayerPerfect++;
                stageManager.playerPerfect++;
            }
        }
    }
    public void CloseStar()
    {
        uiManager.Stars.SetActive(false);
    }

    public void UpdateLastMusic(int id)
    {
        if (id >= 0)
        {
            // The stage is remembered as last music only when it is unlocked, or the player is VIP
            // outside PK mode. Locked stages leave LastMusicID, the CD loader and the UI
            // unchanged.
            if (playerData.GetStageUnlocked(id.ToString()) == 1 || (playerData.VIP == 1 && !StageManager.pkMode))
            {
                playerData.LastMusicID = id;
                if (CDImageLoad.instance != null)
                {
                    CDImageLoad.instance.enabled = true;
                    CDImageLoad.instance.laststage = stageConfig[id];
                }
                uiManager.UpdatelastMusic(stageConfig[id]);
            }
        }
        // Runs even when the id was rejected above, so the background color follows the requested
        // stage; negative ids are ignored inside SetNowBGColor.
        SetNowBGColor(id);
    }

    public string LastMusicName
    {
        get
        {
            return stageConfig[playerData.LastMusicID].stageName;
        }
    }

    public void StartPlay()
    {
        // Both play counters are raised before the stage starts; Revive raises them again on each
        // revive.
        playerData.PlayCount++;
        playerData.Count4Ins++;
        // Starting a stage also saves it as last music, subject to the unlock rules in
        // UpdateLastMusic.
        UpdateLastMusic(NowStageID);
        uiManager.stagePlayerPanel.gameObject.SetActive(true);
        stageManager.StartPlay();
    }

    public void Continue()
    {
        // Only continues during play, and marks the stage scene as loaded before handing over to
        // stageManager.
        if (gameState == GameState.Play)
        {
            Facade.Instance.stageSceneLoaded = true;
            stageManager.Continue();
        }
    }

    public void HandleStageInput(Vector2 pos)
    {
        // Input is forwarded only while a stage manager exists; the position is not passed on.
        if (stageManager != null)
        {
            stageManager.HandleInput();
        }
    }

    public void HandleStageInputEnd()
    {
        if (stageManager != null)
        {
            stageManager.HandleInputEnd();
        }
    }
    
    public bool OnClickReviveAtRevivePanelWithDiamond()
    {
        // A diamond revive costs 200. The same amount is deducted in
        // ReviveAfterPlayAnimWithDiamond, so the two numbers must match.
        if (playerData.Diamond >= 200)
        {
            ReviveAfterPlayAnimWithDiamond();
            return true;
        }
        else
        {
            uiManager.ShowBuyDiamondPanelAndStopRevivePanelTimeCount();
            return false;
        }
    }

    public bool ShowReviveByDiamondButtonAtRevivePanel()
    {
        
        // Shows the diamond-revive button instead of the rewarded-ad button, restarts the revive
        // panel and logs the stage, user and wait time. It always returns true.
        uiManager.revivePanel.continueByDiamondButton.gameObject.SetActive(true);
        uiManager.revivePanel.continueByRewardButton.gameObject.SetActive(false);
        uiManager.revivePanel.RePlay();
        var click_adDiamond = PushEventButton.PushEventType.Show_DiamondRevive.ToString();
        Dictionary<string, string> dic_adDiamond = new Dictionary<string, string>();
        dic_adDiamond.Add("p", NowStageID.ToString());
        dic_adDiamond.Add("u", GetUserInfo);
        dic_adDiamond.Add("wt", playerData.ReviveWaitTime0425.ToString());
        PushEventButton.PushEvent(click_adDiamond, dic_adDiamond);
        return true;
    }

    public void ReviveAfterPlayAnimWithDiamond()
    {
        // Deducts 200 diamonds and pauses the revive panel. Revive(false) is used in every branch,
        // so no revive item is consumed.
        UpdatePlayerDiamond(playerData.Diamond - 200);
        uiManager.revivePanel.Pause(); //暂停游戏
        if (HeartIsExpiration)
        {
            // With energy regeneration active and at least one energy, a unit is deducted and the
            // deduction animation runs before reviving. Input is blocked meanwhile, and Revive
            // lifts the block.
            if (playerData.Energy >= 1)
            {
                ShowBlockUIRaycastPanel();
                UpdateEnergyUIAndSetEnergyReply(playerData.Energy - 1);

                actionQueue.PushNode(uiManager.GetEnergyDeductNode(true, () => { Revive(false); }));
            }
            else
            {
                // Without energy to deduct, a node is queued whose action revives and returns true
                // on its first call.
                actionQueue.PushNode(new ActionQueue.Node().PushAction((float deltatime) =>
                {
                    Revive(false);
                    return true;
                }
                    ));
            }
        }
        else
        {
            // While unlimited energy is active no energy is taken; the revive is still queued, not
            // run at once.
            actionQueue.PushNode(new ActionQueue.Node().PushAction((float deltatime) =>
            {
                Revive(false);
                return true;
            }
            ));
        }

    }

    /// <summary>
    /// Ordinary revive after the revive panel. When unlimited energy is not active, one energy is
    /// taken and Revive runs when the deduction animation finishes; otherwise Revive runs at once.
    /// OnClickReviveAtRevivePanel checks beforehand that the energy exists.
    /// </summary>
    public void ReviveAfterPlayAnim()
    {
        if (LogEnabled)
        {
            Debug.Log("ReviveAfterPlayAnim");
        }
        uiManager.revivePanel.Pause(); //暂停游戏
        if (HeartIsExpiration)
        {
            ShowBlockUIRaycastPanel();
            EnergyUP(-1);
            actionQueue.PushNode(uiManager.GetEnergyDeductNode(true, () => { Revive(); }));
        }
        else
        {
            Revive();
        }
    }

    public void Revive(bool withRevive = true)
    {
        if (LogEnabled)
        {
            Debug.Log("Revive:" + withRevive);
        }
        // A revive item is consumed only when withRevive is true and unlimited revive has expired.
        if (withRevive && ReviveIsExpiration)
        {
            UpdateResurrectionAndUI(playerData.Resurrection - 1);
        }
        // Lifts the raycast block set by the revive callers before the stage resumes.
        DisableBlockUIRaycastPanel();
        stageManager.Revive();
        uiManager.ResetPanelOnRevive();
        playerData.PlayerReviveCount++;
        playerData.PlayCount++;
        playerData.Count4Ins++;
    }

    /// <summary>
    /// Id of the stage being previewed in the menu; -1 means no preview. Only this class can set
    /// it.
    /// </summary>
    public int NowTryListenerBGMID
    {
        get
        {
            return tryListenerBGMID;
        }
        private set
        {
            tryListenerBGMID = value;
        }
    }
    public bool IsTmeMusic(int id)
    {
        // Both bounds are exclusive: 200 and 300 give false, 201 and 299 give true.
        return id > 200 && id < 300;
    }

    public bool IsOnlyDown(string id)
    {
        return onlyDownList.Contains(id);
    }
    /// <summary>
    /// Toggles the menu preview for stage id. A different id notifies the old preview that it
    /// stopped, records the new selection (or -1 for background), and plays the clip or loads it
    /// first. Calling with the current preview id switches back to the last music as background.
    /// </summary>
    public void ChangeBGMPlayState(int id, bool background)
    {
        Stage stage = stageConfig[id];
        if (stage == null)
        {
            Debug.LogError("Stage Config Error " + id);
        }
        if (id != NowTryListenerBGMID)
        {
            if (NowTryListenerBGMID != -1)
            {
                EventHandler.ExecuteEvent<int, bool>("OnTryListenerStateChanage", NowTryListenerBGMID, false);
            }
            if (!background)
            {
                // The selection is recorded before loading starts, so the completion callbacks can
                // tell whether it is still wanted.
                NowTryListenerBGMID = id;
            }
            else
            {
                NowTryListenerBGMID = -1;
            }
            var tmeClip = resourceManager.GetClip(stage.clipName, false);
            if (tmeClip != null)
            {
                PlayMenuSceneBGM(tmeClip, stageConfig[id].StartListenTime, stageConfig[id].EndListenTime, background);
                if (!background)
                {
                    EventHandler.ExecuteEvent<int, bool>("OnTryListenerStateChanage", id, true);
                }
            }
            else
            {
                // While loading, menu music is stopped and the stage's isLoading and
                // loadingProgress fields are updated by the callbacks.
                StopMenuSceneBGM();
                stage.isLoading = true;
                stage.loadingProgress = 0;
                // Ids 201 to 299 load through MusicHelper, all others through resourceManager;
                // both branches use the same callbacks.
                if (IsTmeMusic(id))
                {
                    MusicHelper.Instance.LoadClipResAsyn(
                        stage.clipName,
                        (float x) =>
                        {
                            stage.loadingProgress = x;
                        },
                        () =>
                        {
                            stage.isLoading = false;
                            if (gameState == GameState.Normal)
                            {
                                // A late load plays only if the player is still in the menu and
                                // the stage is still the selected preview, or if background music
                                // was requested and no preview is active.
                                if (NowTryListenerBGMID == id || (background && NowTryListenerBGMID == -1))
                                {
                                    PlayMenuSceneBGM(resourceManager.GetClip(stage.clipName, false), stageConfig[id].StartListenTime, stageConfig[id].EndListenTime, background);
                                    if (!background)
                                    {
                                        EventHandler.ExecuteEvent<int, bool>("OnTryListenerStateChanage", id, true);
                                    }
                                    Debug.Log("下载成功 开始播放");
                                }
                                else
                                {
                                    Debug.Log("下载成功但是当前不在试听这首歌了");

                                }
                            }
                            else
                            {
                                Debug.Log("下载成功但是当前不在menu界面");

                            }

                        },
                        (string error) =>
                        {
                            stage.isLoading = false;
                            Debug.Log("下载失败");
                            if (gameState == GameState.Normal)
                            {
                                // On failure in the menu, a 5-second no-network toast is shown and
                                // a failed preview falls back to the last music as background.
                                ShowMessageIconToastPanel(
                                         SimpleLocalization.Instance.GetTextFixArabic("Net-connection\u00A0failed,\u00A0please\u00A0try\u00A0later."),
                                         GetSprite("spr_no_network"), 5f);
                                // The fallback runs only if this stage is still the selected
                                // preview, so a failure after the player moved on changes nothing.
                                if (NowTryListenerBGMID == id && !background)
                                {
                                    ChangeBGMPlayState(GetLastMusicID(), true);
                                }
                            }
                        },
                        LoadActionMode.TryListen,
                        "TL",
                        false
                    );
                }
                else
                {
                    resourceManager.LoadClipResAsyn(
                        stage.clipName,
                        (float x) =>
                        {
                            stage.loadingProgress = x;
                        },
                        () =>
                        {
                            stage.isLoading = false;
                            if (gameState == GameState.Normal)
                            {
                                // Same stale-result guard as the MusicHelper branch.
                                if (NowTryListenerBGMID == id || (background && NowTryListenerBGMID == -1))
                                {
                                    PlayMenuSceneBGM(resourceManager.GetClip(stage.clipName, false), stageConfig[id].StartListenTime, stageConfig[id].EndListenTime, background);
                                    if (!background)
                                    {
                                        EventHandler.ExecuteEvent<int, bool>("OnTryListenerStateChanage", id, true);
                                    }
                                    Debug.Log("下载成功 开始播放");
                                }
                                else
                                {
                                    Debug.Log("下载成功但是当前不在试听这首歌了");

                                }
                            }
                            else
                            {
                                Debug.Log("下载成功但是当前不在menu界面");

                            }

                        },
                        (string error) =>
                        {

                            // Load failures clear the loading flag even outside the menu, so the
                            // stage is not left marked as loading.
                            stage.isLoading = false;
                            Debug.Log("下载失败");
                            if (gameState == GameState.Normal)
                            {
                                ShowMessageIconToastPanel(
                                         SimpleLocalization.Instance.GetTextFixArabic("Net-connection\u00A0failed,\u00A0please\u00A0try\u00A0later."),
                                         GetSprite("spr_no_network"), 5f);
                                if (NowTryListenerBGMID == id && !background)
                                {
                                    ChangeBGMPlayState(GetLastMusicID(), true);
                                }
                            }
                        },
                        LoadActionMode.TryListen,
                        "TL",
                        false
                    );
                }
            }
        }
        else
        {
            // 正在播放该BGM 则关闭
            PlayMenuSceneBGM(resourceManager.GetClip(stageConfig[playerData.LastMusicID].clipName, false)
                , stageConfig[playerData.LastMusicID].StartListenTime, stageConfig[playerData.LastMusicID].EndListenTime, true);
            // Cleared after the background switch; that call passes background true, so it raises
            // no preview event itself.
            NowTryListenerBGMID = -1;
            if (stage != null)
            {
                EventHandler.ExecuteEvent<int, bool>("OnTryListenerStateChanage", id, false);
            }
        }
    }

    public bool OnClickReviveAtRevivePanel()
    {
        // A revive needs a revive item unless unlimited revive is active, and one energy unless
        // unlimited energy is active. For example, 0 items with revive expired opens the revive
        // shop, and 2 items with 0 energy and heart expired opens the energy shop. It returns true
        // only when the revive starts.
        if (playerData.Resurrection != 0 || !ReviveIsExpiration)
        {
            if (playerData.Energy >= 1 || !HeartIsExpiration)
            {
                ReviveAfterPlayAnim();
                return true;
            }
            else
            {
                ShowBuyEnergyPanelAndStopRevivePanelTimeCount();
                return false;
            }
        }
        else
        {
            ShowBuyRevivePanelAndStopRevivePanelTimeCount();
            return false;
        }
    }

    public GameObjectPool GetFlyDiamondPool()
    {
        return uiManager.animElementPanel.flyDiamondPool;
    }

    public void ShowStageTransitionPanel()
    {
        uiManager.stageTransitionAnimPanel.gameObject.SetActive(true);
    }

    public void OnStageTransitionFinish()
    {
        Debug.Log("OnStageTransitionFinish");
    }

    public void PlayLineStageHitLineEffect(Vector2 position, float l_r, Color color)
    {
        // Chinese-style stages use the ink-style pool. A negative l_r turns the effect to 135
        // degrees and any other value to -45, the opposite diagonal.
        if (GetStageByID(NowStageID).chinesestyle)
        {
            var effect = poolManager.hitLineEffectPool_shuimo.Allocate();
            effect.transform.rotation = l_r<0 ?  Quaternion.Euler(0, 0, 135): Quaternion.Euler(0, 0, -45);
            effect.PlayEffect(position, color);
            return;
        }
        var effect2 = poolManager.hitLineEffectPool.Allocate();
        effect2.transform.rotation = l_r < 0 ? Quaternion.Euler(0, 0, 135) : Quaternion.Euler(0, 0, -45);
        effect2.PlayEffect(position, color);
    }

    /// <summary>
    /// Expiry values are DateTime tick counts, read publicly but set only inside Facade.
    /// </summary>
    public long VIPOverTime
    {
        get;
        private set;
    }
    public long ExpirationTime4Heart
    {
        get;
        private set;
    }
    public long ExpirationTime4Revive
    {
        get;
        private set;
    }
    public long ExpirationTime4Ad
    {
        get;
        private set;
    }
    public bool HeartIsExpiration
    {
        get
        {
            // VIP players never count as expired, so energy stays unlimited for them.
            if (IsVIP())
            {
                return false;
            }
            return DateTime.Now.Ticks > ExpirationTime4Heart;
        }
    }
    /// <summary>
    /// Returns true when unlimited energy has expired, leaving h, m and s untouched. Otherwise it
    /// fills the remaining time; hours come from TotalHours, so 1 day 2 h 5 min 3 s gives h = 26, m
    /// = 5, s = 3. Unlike HeartIsExpiration, VIP is not considered.
    /// </summary>
    public bool GetHeartExpirationTimeCount(ref int h, ref int m, ref int s)
    {

        long dnow = DateTime.Now.Ticks;
        bool flag = dnow > ExpirationTime4Heart;
        if (!flag)
        {
            TimeSpan ts = System.TimeSpan.FromTicks((ExpirationTime4Heart - dnow));

            h = (int)ts.TotalHours;
            m = ts.Minutes;
            s = ts.Seconds;
        }
        return flag;
    }
    public bool ReviveIsExpiration
    {
        get
        {
            return DateTime.Now.Ticks > ExpirationTime4Revive;
        }
    }
    /// <summary>
    /// Same countdown as the heart version, for unlimited revive.
    /// </summary>
    public bool GetReviveExpirationTimeCount(ref int h, ref int m, ref int s)
    {

        long dnow = DateTime.Now.Ticks;
        bool flag = dnow > ExpirationTime4Revive;
        if (!flag)
        {
            TimeSpan ts = System.TimeSpan.FromTicks((ExpirationTime4Revive - dnow));

            h = (int)ts.TotalHours;
            m = ts.Minutes;
            s = ts.Seconds;
        }
        return flag;
    }
    public bool AdIsExpiration
    {
        get
        {
            // True once the stored ad expiry tick is in the past.
            return DateTime.Now.Ticks > ExpirationTime4Ad;
        }
    }

    /// <summary>
    /// Extends unlimited energy by addtick ticks from the later of now and the saved expiry. An
    /// expiry already past restarts from now, while an expiry 2 hours ahead plus 1 hour
    /// (36,000,000,000 ticks) ends 3 hours ahead. The result is stored as a string in playerData
    /// and as a long in the property.
    /// </summary>
    public void UpdateExpirationTime4Heart(long addtick)
    {
        long offlineCti = DateTime.Now.Ticks;
        // The saved expiry is a decimal tick string; long.Parse throws FormatException if it is
        // not numeric.
        long curExperid = long.Parse(playerData.ExpirationTime4Heart);
        if (curExperid < offlineCti)
        {
            curExperid = offlineCti;
        }
        playerData.ExpirationTime4Heart = (curExperid + addtick).ToString();
        ExpirationTime4Heart = (curExperid + addtick);
        // When network time is not synced, ResetExpirationTime4Heart runs right after the values
        // are stored.
        if (!NetTime.Instance.Sync)
        {
            ResetExpirationTime4Heart();
        }
        Debug.Log("Heart:" + new DateTime(ExpirationTime4Heart));
        uiManager.playerItemPanel.ActiveEnergyUnlimitedIcon();
        // Regeneration is stopped because energy is unlimited until the new expiry.
        energyReply.StopReply();
        uiManager.BuyPlayerItem.ShowEnergyUnlimited(true);
    }
}

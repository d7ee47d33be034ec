/*
 * Moves the game from the menu into a stage and back, and adds menu-side helpers to the shared
 * Facade partial class. Menu2StageScene records the requested stage and mode, then starts
 * LoadStageScene. That coroutine gets the music clip, then the stage file text, waits for the
 * start panel, loads the "Stage_667" scene and passes clip and text to StageLoadWithText.Load. A
 * failure or cancel in the clip phase, or one in a later phase while the request is still current,
 * ends in Stage2MenuScene. Stage2MenuScene sets loadingStageID to -1, so a load that is still
 * pending sees the mismatch and drops its result. The remaining methods handle restart with energy
 * cost, skin store row states, background colours for the chinesestyle look, sound playback and a
 * few Android activity calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using System;

public partial class Facade : MonoBehaviour
{
    /// <summary>
    /// The coroutine compares gameState and loadingStageID with its own stage id after its waits,
    /// so both must be set before it starts. diy makes the config path, not clipName, the clip key.
    /// pk goes to StageManager.pkMode and later picks the countdown start panel over the
    /// wait-for-input panel.
    /// </summary>
    public void Menu2StageScene(int stageid, string clipRequsetTrigger, StageLoadWithText.LoadType type, GameMode gameMode, bool diy, bool pk)
    {
        StopMenuSceneBGM();
        stageLoadType = type;
        loadingStageID = stageid;
        gameState = GameState.Play;
        StageManager.gameMode = gameMode;
        uiManager.SetupPanelOnMenuScene2StageScene(diy, stageid);
        CloseHomePartcilSysytem();

        StartCoroutine(LoadStageScene(stageid, clipRequsetTrigger, type, diy, pk));
    }

    /// <summary>
    /// Gathers the diyStageFileName of every configured stage, in dictionary enumeration order and
    /// without removing duplicates, and passes the whole list to resourceManager in one call.
    /// </summary>
    public void TestStageFileLoad()
    {
        List<string> filePathList = new List<string>();
        foreach (KeyValuePair<int, Stage> kv in stageConfig.stagedic)
        {
            filePathList.Add(kv.Value.diyStageFileName);
        }
        resourceManager.TestLoadStageLoadFileAsyn(filePathList);
    }

    /// <summary>
    /// Runs in three phases: clip, then stage file, then scene. The local flags isDone and isFinish
    /// are set by loader callbacks and polled once per frame. isFinish starts true, so a clip that
    /// is already loaded goes straight to the stage file phase.
    /// </summary>
    IEnumerator LoadStageScene(int stageid, string clipRequsetTrigger, StageLoadWithText.LoadType type, bool diy, bool pk)
    {
        // Counts every load attempt, including ones that later fail or are cancelled.
        PlayToInsAd++;
        adLoadPanel.ClearAudioState();
        // Used below to keep the loading display up for at least 2 seconds.
        float startLoadTime = Time.time;
        StageManager.pkMode = pk;
        // The camera draws only uiLayer while loading. Inside this file, the full mask comes back
        // only through CameraShowAllLayer in RestartStage.
        CameraHideStageLayer();
        stageSceneLoaded = false;
        // Holds clipName even for diy loads, whose request key is path. CancelLoad passes this
        // value to the resource manager to fire and remove the pending action.
        currentLoadStage = stageConfig[stageid].clipName;
        // Set from the clip failure callback. The value "cancel" comes from CancelLoad and skips
        // the 3-second wait before returning to the menu.
        string failMsg = "";
        bool isFinish = true;
        string failedLog = "";
        // A non-null clip is already available. Only when it is null is a download started and
        // waited for.
        if (resourceManager.GetClip(diy ? stageConfig[stageid].path : stageConfig[stageid].clipName, diy) == null)
        {
            // The tips are shown only when no local copy of the clip asset exists either.
            if (!resourceManager.HasLocalClipAsset(stageConfig[stageid].clipName))
            {
                uiManager.loadStagePanel.ShowTips();
            }
            bool isDone = false;
            // Each progress callback adds Time.deltaTime to this counter.
            float timeCount4ShowQuitButton = 0;

            // MusicHelper loads the clip when IsTmeMusic is true and IsOnlyDown, given the id as a
            // string, is false. Otherwise resourceManager loads it. Both get the same progress,
            // success and failure callbacks.
            if (IsTmeMusic(stageid) && !IsOnlyDown(stageid + ""))
            {
                // Progress x is turned into a whole percentage by truncation, for example 0.376
                // becomes 37.
                MusicHelper.Instance.LoadClipResAsyn(diy ? stageConfig[stageid].path : stageConfig[stageid].clipName, (float x) =>
                { uiManager.UpdateLoadStagePanel((int)(x * 100));timeCount4ShowQuitButton += Time.deltaTime; }, () => { isDone = true; isFinish = true; },
    (string x) =>
    {
        // On failure the stage file phase is skipped because isFinish is false. When the play was
        // paid with energy, one energy is given back.
        failMsg = x;
        isDone = true;
        isFinish = false;
        failedLog = SimpleLocalization.Instance.GetTextFixArabic("Net-connection\u00a0failed,\u00a0please\u00a0try\u00a0later.");
        if (useEnergyPlay)
        {
            EnergyUP(1);
        }
    }, LoadActionMode.StageLoad, clipRequsetTrigger, diy);
            }
            else
            {
                // Same callbacks as the MusicHelper branch. Only the loader differs.
                resourceManager.LoadClipResAsyn(diy ? stageConfig[stageid].path : stageConfig[stageid].clipName, (float x) =>
                    { uiManager.UpdateLoadStagePanel((int)(x * 100));timeCount4ShowQuitButton += Time.deltaTime; }, () => { isDone = true; isFinish = true; },
        (string x) =>
        {
            failMsg = x;
            isDone = true;
            isFinish = false;
            failedLog = SimpleLocalization.Instance.GetTextFixArabic("Net-connection\u00a0failed,\u00a0please\u00a0try\u00a0later.");
            if (useEnergyPlay)
            {
                EnergyUP(1);
            }
        }, LoadActionMode.StageLoad, clipRequsetTrigger, diy);
            }

            // No timeout here: the loop ends only when the loader calls its success or failure
            // callback.
            while (!isDone)
            {
                yield return null;
            }
        }
        string stageLoadFileResult = "";
        if (isFinish)
        {
            // Cleared so that only a successful stage file result sets it back to true.
            isFinish = false;

            string stageFileName = stageConfig[stageid].diyStageFileName;
            // An empty string means the stage file is not cached yet and must be fetched.
            stageLoadFileResult = resourceManager.GetStageLoadFile(stageFileName);
            if (stageLoadFileResult == "")
            {//有可能音乐加载失败了之后缓存了stageFile
                bool isDone = false;
                // The success callback gets the file text and the failure callback gets an error
                // text, and both go into stageLoadFileResult. The value "cancel" is checked
                // further down.
                resourceManager.LoadStageLoadFileAsyn(stageFileName,
                (string a) => { isFinish = true; isDone = true; stageLoadFileResult = a; },
                (string a) => { isFinish = false; stageLoadFileResult = a; isDone = true; },
                diy);
                while (!isDone)
                {
                    yield return null;
                }
            }

            // If the player went back to the menu or started another stage during the waits, the
            // result is dropped here and no scene change or message follows.
            if (gameState == GameState.Play && loadingStageID == stageid)
            {
                if (isFinish)
                {
                    stageSceneLoaded = true;
                    uiManager.HideLoadStageBackButton();

                    // NowStageID is set only once the stage file is ready.
                    NowStageID = stageid;
                    uiManager.startByWaitPlayerInputPanel.StartPrepare();
                    // Stages marked chinesestyle force the "shuimo" skin. CancelShuimoColor later
                    // switches back to LastSkin.
                    if (GetStageByID(stageid).chinesestyle)
                    {
                        playerData.SelectedSkin = "shuimo";
                    }
                    // Waits until the start panel reports both linePrepare and snakePrepare as
                    // true.
                    while (!uiManager.startByWaitPlayerInputPanel.linePrepare || !uiManager.startByWaitPlayerInputPanel.snakePrepare)
                    {
                        yield return null;
                    }
                    // If Stage_667 is already active, its root objects are destroyed immediately
                    // instead of reloading the scene. Otherwise LoadScene replaces the active
                    // scene.
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Stage_667")
                    {
                        GameObject[] gms = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
                        foreach (GameObject gm in gms)
                        {
                            DestroyImmediate(gm);
                        }
                    }
                    else
                    {
                        UnityEngine.SceneManagement.SceneManager.LoadScene("Stage_667");
                    }

                    // LoadScene takes effect on a later frame, so this waits until the active
                    // scene is no longer "Menu". When Stage_667 was already active, the loop exits
                    // at once.
                    while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu")
                    {
                        yield return null;
                    }
                    // Calls LoadAudioData once per frame until it returns true, hiding the
                    // countdown panel each time.
                    AudioClip preclip = Instance.GetClipByStageID(stageid, diy);
                    while (!preclip.LoadAudioData())
                    {
                        uiManager.startByTimeCountPanel.gameObject.SetActive(false);
                        yield return null;
                    }
                    // One extra frame passes before the stage is built.
                    yield return null;
                    // The clip is looked up again with the same diy-dependent key used above. The
                    // returned handle is polled for completion and error.
                    StageLoadWithText.LoadHandle handle = StageLoadWithText.Load(stageFileName, stageLoadFileResult,
                        type, resourceManager.GetClip(diy ? stageConfig[stageid].path : stageConfig[stageid].clipName, diy), stageid, pk);
                    // Keeps loading visible for at least 2 seconds from startLoadTime. For
                    // example, a load that ends at 0.8 s waits another 1.2 s. The start panels are
                    // closed on every frame meanwhile.
                    while (!handle.isDone||Time.time-startLoadTime<2)
                    {
                        uiManager.startByTimeCountPanel.gameObject.SetActive(false);
                        uiManager.startByWaitPlayerInputPanel.Close();
                        yield return null;
                    }
                    // An empty error means success. pk stages start with the countdown panel, and
                    // the others wait for player input using the requested load type.
                    if (string.IsNullOrEmpty(handle.error))
                    {
                        uiManager.HideLoadStagePanel();
                        uiManager.stageUpdateCanvasPanel.SetActive(true);
                        ChangeBGColor(stageid);
                        if(!pk)
                        {
                            uiManager.startByWaitPlayerInputPanel.Show(null, type);
                        }
                        else
                        {
                            uiManager.startByTimeCountPanel.gameObject.SetActive(true);
                            uiManager.startByTimeCountPanel.StartTimeCount();
                        }
                        OnGameSceneLoadFinish();
                    }
                    else
                    {

                        // On a build error a localized message shows for 3 seconds, then the game
                        // returns to the menu.
                        ShowMessagePanel(SimpleLocalization.Instance.GetTextFixArabic("stage_load_failed"), false, true, 3f);
                        uiManager.HideLoadStageBackButton();
                        yield return new WaitForSeconds(3f);
                        Stage2MenuScene();
                        uiManager.HideLoadStagePanel();
                        yield break;
                    }
                }
                else
                {

                    // "cancel" means a user cancel, so no message or wait. Otherwise the message
                    // is shown for 5 seconds while the coroutine waits 3 before leaving.
                    if (stageLoadFileResult != "cancel")
                    {
                        ShowMessagePanel(stageLoadFileResult, false, true, 5f);
                        yield return new WaitForSeconds(3f);
                    }
                    Stage2MenuScene();
                    uiManager.HideLoadStagePanel();
                }

            }
        }
        else
        {

            // Clip phase failure: waits 3 seconds unless cancelled, then returns to the menu.
            if (failMsg != "cancel")
            {
                yield return new WaitForSeconds(3f);
            }
            Stage2MenuScene();
            uiManager.HideLoadStagePanel();
            yield break;
        }

    }
    /// <summary>
    /// Sets the mask only when it differs. The camera switches between two masks: allLayer for play
    /// and uiLayer for loading and the menu.
    /// </summary>
    public void CameraShowAllLayer()
    {
        if (cacheMainCamera.cullingMask != allLayer)
        {
            cacheMainCamera.cullingMask = allLayer;

        }
    }
    public void CameraHideStageLayer()
    {
        if (cacheMainCamera.cullingMask != uiLayer)
        {
            cacheMainCamera.cullingMask = uiLayer;
        }
    }
    /// <summary>
    /// Fires the pending failure action with "cancel", which LoadStageScene takes as a silent
    /// return to the menu. It then removes the StageLoad action and sets currentLoadStage to "".
    /// </summary>
    public void CancelLoad()
    {
        if (currentLoadStage != null)
        {
            resourceManager.CallLoadFailedAction(currentLoadStage, "cancel");
            resourceManager.RemoveLoadAction(currentLoadStage, LoadActionMode.StageLoad);
            currentLoadStage = "";
        }
    }
    public void ShowBlockUIRaycastPanel()
    {
        uiManager.allRaycastBlockCanvas.Show();
    }
    public void DisableBlockUIRaycastPanel()
    {
        uiManager.allRaycastBlockCanvas.Close();
    }
    /// <summary>
    /// Indexes the colour config with the player's NowBGColor and returns its background colour.
    /// </summary>
    public Color BGColor()
    {
        return StageManager.stageColorConfig.dataList[playerData.NowBGColor].background;
    }

    /// <summary>
    /// A restart is allowed with at least one energy, or at any energy level while
    /// HeartIsExpiration is false. Otherwise the buy panel opens and false is returned. Raycasts
    /// are blocked first so taps cannot land while the restart runs.
    /// </summary>
    public bool TryRestartStage()
    {
        if (playerData.Energy >= 1 || !HeartIsExpiration)
        {
            ShowBlockUIRaycastPanel();
            RestartStageAfterAnim();
            return true;
        }
        else
        {
            ShowBuyEnergyPanel();
            DisableBlockUIRaycastPanel();
            return false;
        }
    }

    /// <summary>
    /// Set by Menu2StageScene and reset to -1 by Stage2MenuScene. LoadStageScene compares it with
    /// its own id.
    /// </summary>
    public int loadingStageID
    {
        get;
        private set;
    }
    public Stage GetStageByID(int id)
    {
        return stageConfig[id];

    }

    /// <summary>
    /// Returns each Stage's own id field, not the dictionary key, in enumeration order.
    /// </summary>
    public List<int> GetStageIDList()
    {
        List<int> ids = new List<int>();
        foreach (KeyValuePair<int, Stage> kv in stageConfig.stagedic)
        {
            ids.Add(kv.Value.id);
        }
        return ids;
    }
    /// <summary>
    /// When HeartIsExpiration is true, one energy is spent and two nodes are queued: the deduct
    /// animation that calls RestartStage, then a node that unblocks raycasts. Otherwise the restart
    /// is immediate and free.
    /// </summary>
    public void RestartStageAfterAnim()
    {
        if (HeartIsExpiration)
        {
            ShowBlockUIRaycastPanel();
            EnergyUP(-1);
            actionQueue.PushNode(uiManager.GetEnergyDeductNode(true, RestartStage));
            actionQueue.PushNode(new ActionQueue.Node().PushAction(_ => { DisableBlockUIRaycastPanel(); return true; }));
        }
        else
        {
            RestartStage();
        }
    }
    /// <summary>
    /// In pk mode, or when ModeSelectAB is false, the last load type is reused with no choice.
    /// Otherwise the player picks Line or Snake, plus Mix when the stage allows it. The method ends
    /// by unblocking raycasts and restoring the full camera mask.
    /// </summary>
    private void RestartStage()
    {
        gameState = GameState.Play;
        uiManager.OnRestartStage();
        stageManager.RestartStage();

        if (StageManager.pkMode || !ModeSelectAB)
        {
            uiManager.startByWaitPlayerInputPanel.Show(null, uiManager.startByWaitPlayerInputPanel._loadType);
        }
        else
        {
            Stage stage = stageConfig[NowStageID];
            if (stage.mix)
            {
                uiManager.startByWaitPlayerInputPanel.Show(new StageLoadWithText.LoadType[] { StageLoadWithText.LoadType.Line, StageLoadWithText.LoadType.Mix, StageLoadWithText.LoadType.Snake }, uiManager.startByWaitPlayerInputPanel._loadType);
            }
            else
            {
                uiManager.startByWaitPlayerInputPanel.Show(new StageLoadWithText.LoadType[] { StageLoadWithText.LoadType.Line, StageLoadWithText.LoadType.Snake }, uiManager.startByWaitPlayerInputPanel._loadType);
            }
        }
        DisableBlockUIRaycastPanel();
        CameraShowAllLayer();
    }
    /// <summary>
    /// Clears both NowStageID and loadingStageID to -1, which makes any pending LoadStageScene drop
    /// its result. Only the first call, counted by checkcount, triggers CheckUpgradeAndDown.
    /// </summary>
    public void Stage2MenuScene()
    {
        uiManager.HideLoadStagePanel();
        if (checkcount == 0)
        {
            CheckUpgradeAndDown();
            checkcount++;
        }
        //消除点击音乐图标在再次点击音乐图标不弹出框概率性问题
        actionQueue.PushTime(10000f);

        gameState = GameState.Menu;
        uiManager.pkStagePlayerPanel.gameObject.SetActive(false);
        uiManager.stageMenuPanel.gameObject.SetActive(true);

        uiManager.gameOverPanel.gameObject.SetActive(false);
        uiManager.startByWaitPlayerInputPanel.Close();
        uiManager.startByTimeCountPanel.gameObject.SetActive(false);

        uiManager.stageUpdateCanvasPanel.SetActive(false);
        uiManager.ShowPlayerItemPanelAndHideReviveItem();
        uiManager.pausePanel.gameObject.SetActive(false);
        if (stageManager != null)
        {
            stageManager.OnStage2Menu();
        }
        NowStageID = -1;
        loadingStageID = -1;

        // Switches First to Game on leaving a stage. ChangeBGColor applies the shuimo look only
        // under ClipType.Game.
        if(ClipType == ClipType.First)
        {
            ClipType = ClipType.Game;
        }
        // When Menu is already active, no scene-loaded event fires, so OnSceneLoaded is called
        // directly.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Menu")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
            count4Stage2Menu++;
            CameraHideStageLayer();//解决某个奇怪的bug,在loadscene Menu之前先不渲染一下ui camera
        }
        else
        {
            OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
        }
        // Menu colours come from the StartColor of the last played stage, LastMusicID, not the
        // stage just left.
        cacheMainCamera.backgroundColor = StageManager.stageColorConfig.dataList[stageConfig[playerData.LastMusicID].StartColor].background;
        backgroundLightGO.GetComponent<SpriteRenderer>().color = StageManager.stageColorConfig.dataList[stageConfig[playerData.LastMusicID].StartColor].light;
        uiManager.stageMenuPanel.ChanggeTabColorFollowSceneColor(stageConfig[playerData.LastMusicID].StartColor);
        CloseHomePartcilSysytem();
        uiManager.UIFlower.SetActive(false);
        StageManager.firstPlay = false;
        CancelShuimoColor();
    }
    /// <summary>
    /// Stores skin state 0. The store row is child num + 4, so num 2 maps to child 6. All four
    /// state nodes are hidden, then NoHaving is shown for Money skins or Free for Free and Ad
    /// skins. Other buy types leave them all hidden. The equip button gets the unequipped look with
    /// localized "Equip".
    /// </summary>
    public void LockSkinByVIP_GN(string ID)
    {
        string ItemName = GetSkin(int.Parse(ID)).name;
        playerData.SetSkin(ItemName, 0);
        Transform skinparent = uiManager.stageMenuPanel.storePanel.skinParentNode.GetChild(GetSkin(int.Parse(ID)).num + 4);
        skinparent.Find("Having").gameObject.SetActive(false);
        skinparent.Find("Free").gameObject.SetActive(false);
        skinparent.Find("Money").gameObject.SetActive(false);
        skinparent.Find("NoHaving").gameObject.SetActive(false);
        switch (GetSkin(int.Parse(ID)).buyType)
        {
            case SkinConfig.SkinBuyType.Money:
                skinparent.Find("NoHaving").gameObject.SetActive(true);
                break;
            case SkinConfig.SkinBuyType.Free:
            case SkinConfig.SkinBuyType.Ad:
                skinparent.Find("Free").gameObject.SetActive(true);
                break;
        }
        skinparent.Find("Having/Equipped").GetComponent<Image>().sprite = Instance.GetSprite("icon_btn_bg");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().text = SimpleLocalization.Instance.GetTextFixArabic("Equip");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().color = new Color(19f / 255, 16f / 255, 78f / 255);

    }
    /// <summary>
    /// Also stores state 0, but shows both NoHaving and Money whatever the buy type, and sets an
    /// unlocalized "Equip".
    /// </summary>
    public void LockSkinByVIP(string ID)
    {
        string ItemName = GetSkin(int.Parse(ID)).name;
        playerData.SetSkin(ItemName, 0);
        Transform skinparent = uiManager.stageMenuPanel.storePanel.skinParentNode.GetChild(GetSkin(int.Parse(ID)).num + 4);
        skinparent.Find("Having").gameObject.SetActive(false);
        skinparent.Find("NoHaving").gameObject.SetActive(true);
        skinparent.Find("Free").gameObject.SetActive(false);
        skinparent.Find("Money").gameObject.SetActive(true);
        skinparent.Find("Having/Equipped").GetComponent<Image>().sprite = Instance.GetSprite("icon_btn_bg");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().text = "Equip";
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().color = new Color(19f / 255, 16f / 255, 78f / 255);

    }
    /// <summary>
    /// Child 4 is the row for a skin with num 0 under the +4 offset. It is shown as owned and
    /// equipped.
    /// </summary>
    public void ResetSelectSkinUI()
    {
        Transform skinparent = uiManager.stageMenuPanel.storePanel.skinParentNode.GetChild(4);
        skinparent.Find("Having").gameObject.SetActive(true);
        skinparent.Find("NoHaving").gameObject.SetActive(false);
        skinparent.Find("Free").gameObject.SetActive(false);
        skinparent.Find("Money").gameObject.SetActive(false);
        skinparent.Find("Having/Equipped").GetComponent<Image>().sprite = Instance.GetSprite("Rectangle 8");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().text = SimpleLocalization.Instance.GetTextFixArabic("Equipped");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().color = new Color(236f / 255, 231f / 255, 238f / 255);
    }
    /// <summary>
    /// State 1 is stored even for VIP players, but VIP players get no row update and no Unlock_Skin
    /// event.
    /// </summary>
    public void UnlockSkinSuccess(string ID)
    {
        string ItemName = GetSkin(int.Parse(ID)).name;
        playerData.SetSkin(ItemName, 1);
        if (IsVIP())
        {
            return;
        }

        Transform skinparent = uiManager.stageMenuPanel.storePanel.skinParentNode.GetChild(GetSkin(int.Parse(ID)).num + 4);
        skinparent.Find("Having").gameObject.SetActive(true);
        skinparent.Find("NoHaving").gameObject.SetActive(false);
        skinparent.Find("Free").gameObject.SetActive(false);
        skinparent.Find("Money").gameObject.SetActive(false);
        skinparent.Find("NewSkin").gameObject.SetActive(false);
        skinparent.Find("Having/Equipped").GetComponent<Image>().sprite = Instance.GetSprite("icon_btn_bg");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().text = SimpleLocalization.Instance.GetTextFixArabic("Equip");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().color = new Color(19f / 255, 16f / 255, 78f / 255);

        string eventType = PushEventButton.PushEventType.Unlock_Skin.ToString();
        Dictionary<string, string> pars = new Dictionary<string, string>();
        pars.Add("Skin", ID);

        PushEventButton.PushEvent(eventType, pars);
    }
    /// <summary>
    /// Stores state 2 and has no VIP check. The row update and event match UnlockSkinSuccess.
    /// </summary>
    public void UnlockSkinSuccessGN(string ID)
    {
        string ItemName = GetSkin(int.Parse(ID)).name;
        playerData.SetSkin(ItemName, 2);

        Transform skinparent = uiManager.stageMenuPanel.storePanel.skinParentNode.GetChild(GetSkin(int.Parse(ID)).num + 4);
        skinparent.Find("Having").gameObject.SetActive(true);
        skinparent.Find("NoHaving").gameObject.SetActive(false);
        skinparent.Find("Free").gameObject.SetActive(false);
        skinparent.Find("Money").gameObject.SetActive(false);
        skinparent.Find("NewSkin").gameObject.SetActive(false);
        skinparent.Find("Having/Equipped").GetComponent<Image>().sprite = Instance.GetSprite("icon_btn_bg");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().text = SimpleLocalization.Instance.GetTextFixArabic("Equip");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().color = new Color(19f / 255, 16f / 255, 78f / 255);

        string eventType = PushEventButton.PushEventType.Unlock_Skin.ToString();
        Dictionary<string, string> pars = new Dictionary<string, string>();
        pars.Add("Skin", ID);

        PushEventButton.PushEvent(eventType, pars);
    }

    /// <summary>
    /// Gives the same row as UnlockSkinSuccess, but sends no event and uses unlocalized text.
    /// </summary>
    public void UnlockSkinBySaveData(string ID)
    {
        string ItemName = GetSkin(int.Parse(ID)).name;
        playerData.SetSkin(ItemName, 1);
        Transform skinparent = uiManager.stageMenuPanel.storePanel.skinParentNode.GetChild(GetSkin(int.Parse(ID)).num + 4);
        skinparent.Find("Having").gameObject.SetActive(true);

        skinparent.Find("NoHaving").gameObject.SetActive(false);
        skinparent.Find("Free").gameObject.SetActive(false);
        skinparent.Find("Money").gameObject.SetActive(false);

        skinparent.Find("NewSkin").gameObject.SetActive(false);
        skinparent.Find("Having/Equipped").GetComponent<Image>().sprite = Instance.GetSprite("icon_btn_bg");
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().text = "Equip";
        skinparent.Find("Having/Equipped/Text").GetComponent<Text>().color = new Color(19f / 255, 16f / 255, 78f / 255);
    }
    /// <summary>
    /// Applies the shuimo look: white background and light, the shuimo_light sprite, hidden stars
    /// and black score text. It also forces the shuimo skin.
    /// </summary>
    public void ChanggeShuimoColor()
    {
        cacheMainCamera.backgroundColor = Color.white;
        StageManager.backgroundlight.color = Color.white;
        StageManager.backgroundlight.sprite = resourceManager.GetSprite("shuimo_light");
        playerData.SelectedSkin = "shuimo";
        uiManager.Stars.SetActive(false);
        uiManager.stagePlayerPanel.scoreText.color = Color.black;
        uiManager.stageMenuPanel.ChanggeTabColorFollowSceneColor(stageConfig[playerData.LastMusicID].StartColor);
    }
    /// <summary>
    /// Restores colours from LastMusicID. If the current skin is "shuimo", it selects LastSkin
    /// again through its newid. It ends by raising "TapBGSize".
    /// </summary>
    public void CancelShuimoColor()
    {
        cacheMainCamera.backgroundColor = StageManager.stageColorConfig.dataList[stageConfig[playerData.LastMusicID].StartColor].background;
        StageManager.backgroundlight.color = StageManager.stageColorConfig.dataList[stageConfig[playerData.LastMusicID].StartColor].light;
        StageManager.backgroundlight.sprite = resourceManager.GetSprite("Light");
        uiManager.Stars.SetActive(true);
        if (playerData.SelectedSkin == "shuimo")
        {
            playerData.SelectedSkin = playerData.LastSkin;
            SelectSkinAndChangeUI(skinConfig.GetSkinDataByName(playerData.LastSkin).newid);
        }

        uiManager.stagePlayerPanel.scoreText.color = Color.white;
        uiManager.stageMenuPanel.ChanggeTabColorFollowSceneColor(stageConfig[playerData.LastMusicID].StartColor);
        EventHandler.ExecuteEvent("TapBGSize");
    }
    /// <summary>
    /// A negative id falls back to LastMusicID. The shuimo look needs all three conditions: a
    /// chinesestyle stage, Play state and ClipType.Game. Unlike ChanggeShuimoColor, it leaves score
    /// text and tab colours as they are.
    /// </summary>
    public void ChangeBGColor(int id)
    {
        if (id < 0)
        {
            id = playerData.LastMusicID;
        }
        if (GetStageByID(id).chinesestyle && gameState == GameState.Play && ClipType == ClipType.Game)
        {
            cacheMainCamera.backgroundColor = Color.white;
            StageManager.backgroundlight.color = Color.white;
            StageManager.backgroundlight.sprite = resourceManager.GetSprite("shuimo_light");
            playerData.SelectedSkin = "shuimo";
            uiManager.Stars.SetActive(false);
        }
        else
        {
            cacheMainCamera.backgroundColor = StageManager.stageColorConfig.dataList[stageConfig[id].StartColor].background;
            StageManager.backgroundlight.color = StageManager.stageColorConfig.dataList[stageConfig[id].StartColor].light;
            StageManager.backgroundlight.sprite = resourceManager.GetSprite("Light");
            uiManager.Stars.SetActive(true);
        }

    }

    /// <summary>
    /// Thin wrapper over Resources.Load, which returns null when the path has no asset of type T.
    /// </summary>
    public T ResourcesLoad<T>(string path) where T : UnityEngine.Object { return Resources.Load<T>(path); }

    /// <summary>
    /// Adds one resurrection, then revives through the animation path when at least one energy is
    /// left, or calls Revive(true) otherwise. It then logs a Revive event with stage id, "ad" and
    /// the wait time.
    /// </summary>
    public void OnReviveByRewardAdFinish()
    {



        if (LogEnabled)
            Debug.Log("OnReviveByRewardAdFinish");
        UpdateResurrectionAndUI(playerData.Resurrection + 1);
        if (playerData.Energy >= 1)
        {
            ReviveAfterPlayAnim();
        }
        else
        {
            Revive(true);
        }

        string eventButton = PushEventButton.PushEventType.Revive.ToString();
        Dictionary<string, string> pars = new Dictionary<string, string>();
        pars.Add("sid", NowStageID + "");
        pars.Add("rt", "ad");
        pars.Add("wt", playerData.ReviveWaitTime0425 + "");
        PushEventButton.PushEvent(eventButton, pars);
    }
    public void OnDidGive_DIY()
    {
        DIYShowLocalClipList();


    }
    /// <summary>
    /// Pauses the revive panel. The skip button is shown only when a reward ad is ready.
    /// </summary>
    public void OnClickReviveByRewardAdButton()
    {

        uiManager.revivePanel.Pause();
        if (AdsManager.Instance.IsRewardReady())
        {
            uiManager.revivePanel.skipButton.gameObject.SetActive(true);


        }

    }


    /// <summary>
    /// endlessEffect chooses which pool supplies the touch animation.
    /// </summary>
    public void ShowSnakeTouchAnim(Vector3 position, bool endlessEffect)
    {
        if (endlessEffect)
        {
            poolManager.snakeTouchAnimEndlessPool.Allocate().PlayAnim(position);
        }
        else
        {
            //regular效果太强了
            poolManager.snakeTouchAnimPool.Allocate().PlayAnim(position);
        }

    }

    /// <summary>
    /// Under VIP the getter always returns true and the setter always stores 1, ignoring value.
    /// </summary>
    public bool RemovePopAds
    {
        get
        {
            if (playerData.VIP == 1)
            {
                return true;
            }
            else
            {
                return playerData.RemovePopAds == 1;
            }
        }
        set
        {
            Debug.Log("Remove");
            if (playerData.VIP == 1)
            {
                playerData.RemovePopAds = 1;

            }
            else playerData.RemovePopAds = (value ? 1 : 0);
        }
    }
    /// <summary>
    /// Any non-zero Sound value counts as on.
    /// </summary>
    public bool SoundEffect
    {
        get { return playerData.Sound != 0; }
        set { playerData.Sound = value ? 1 : 0; }
    }
    /// <summary>
    /// Uses Unity's object truth test, so a destroyed manager or panel is skipped.
    /// </summary>
    public void SetStagePlayerListenerPanel(bool active)
    {
        if (uiManager && uiManager.stagePlayerListenerPanel)
        {
            uiManager.stagePlayerListenerPanel.SetActive(active);
        }
    }

    public bool StorePanelActive()
    {
        if (uiManager.stageMenuPanel.storePanel.gameObject.activeSelf)
            return true;
        else
            return false;

    }

    public bool IsShowStorePanel()
    {
        if (uiManager.BuyPlayerItem.transform.Find("Panel").gameObject.activeSelf)
            return true;
        else
            return false;
    }
    public GameObject SkinUI(int id)
    {
        return skinConfig.dataList[id].uiPfb;
    }


    /// <summary>
    /// Plays only while SoundEffect is on, on an audio source taken from the pool.
    /// </summary>
    public void PlaySound(AudioClip audioClip)
    {
        if (SoundEffect)
        {
            poolManager.audioSourcePool.Allocate().PlayOnce(audioClip);
        }

    }
    /// <summary>
    /// Multiple is 3 only during the ReceiveReward call and is set back to 1 right after.
    /// </summary>
    public void LottertyTripleReward()
    {
        Multiple = 3;
        uiManager.getGiftPanel.ReceiveReward(Multiple);
        Multiple = 1;
    }
    /// <param name="name">资源名</param>
    /// <param name="checkSoundEffect">true:仅在音效开启时播放，false:总是播放</param>
    public void PlaySound(string name, bool checkSoundEffect)
    {

        // A missing clip logs a warning but is still passed to PlayOnce as null.
        if (!checkSoundEffect || SoundEffect)
        {
            AudioClip cp = resourceManager.GetClip(name, false);
            if (cp == null)
            {
                Debug.LogWarning("尝试播放不存在的clip：" + name);
            }
            poolManager.audioSourcePool.Allocate().PlayOnce(cp);
        }

    }
    public void TryShowAD(String cpCustomId, PushEventButton.AdButton adButton, string addStr4Button)
    {
    }



    /// <summary>
    /// An empty Channel means none is assigned yet. Random.Range(0, 3) returns 0, 1 or 2, so A, B
    /// and C are equally likely. The choice is stored in playerData, so later calls return the same
    /// value.
    /// </summary>
    public string Channel()
    {
        if (playerData.Channel != "")
            return playerData.Channel;

        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                {

                    playerData.Channel = "A";
                    break;
                }
            case 1:
                {
                    playerData.Channel = "B";
                    break;
                }
            case 2:
                {
                    playerData.Channel = "C";
                    break;
                }
        }
        return playerData.Channel;
    }

    /// <summary>
    /// Waits for languageInited, then until 3 seconds have passed since start, with the language
    /// wait counting toward them, and resourceManager is no longer loading. It then destroys the
    /// logo and raises the update hint if newVersionFind is set.
    /// </summary>
    IEnumerator TaskPlayLogoAnimation()
    {
        float startTime = Time.time;
        logoPlaying = true;

        WaitUntil waitUntil = new WaitUntil(() => languageInited);
        yield return waitUntil;

        float playTime = 3;
        while (Time.time - startTime < playTime || resourceManager.isLoading)
        {
            yield return null;
        }

        Destroy(logoGO);

        if (newVersionFind)
        {
            showSettingRed4UpdateHint = true;
        }

        logoPlaying = false;
    }

    /// <summary>
    /// Calls NewVersion on the current Android activity with the app version and returns its
    /// string. This works only on Android.
    /// </summary>
    public string NewVersion()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("NewVersion", Application.version);
    }
    /// <summary>
    /// Calls CheckUpgrade on the current Android activity.
    /// </summary>
    public void CheckUpgradeAndDown()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("CheckUpgrade");
    }
    /// <summary>
    /// Sends BetaClass 0 when on carrier data, and 1 in every other case, including Wi-Fi and no
    /// connection.
    /// </summary>
    public void CheckNet()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            jo.Call("BetaClass", 0);
            return;
        }
        jo.Call("BetaClass", 1);
    }


}

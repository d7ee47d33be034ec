/*
 * Drives importing device songs into DIY stages, app focus handling, daily counter resets and
 * purchase callbacks on the shared Facade. A song path goes from DIYLoadLocalClip into the DIYClip
 * coroutine. DIYClip loads the clip or reuses a cached one and hands it to
 * ExampleController.CreatePoint. When generation reports a file name, DIYClip raises AddDIYStage
 * and opens the map panel. While StopImportMusic is registered, StopCreatePoint can cancel that
 * generation. OnApplicationFocus pairs each focus loss with the next gain: the loss records
 * outFocusTime and FinalLogTime, and the gain reads them to decide on PK errors, daily resets and
 * open counts.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public partial class Facade: MonoBehaviour
{
    public enum GameState
    {
        Menu,
        Play,
        // The code reads the menu state under these names too.
        Normal = Menu, Idle = Menu, MainMenu = Menu, MenuScene = Menu, Game = Menu
    }

    /// <summary>
    /// Asks the current Android activity to run newclip, reads listcount, then fetches each entry
    /// with getMusic by index, keeping that order; a count of zero gives an empty list.
    /// </summary>
    public List<string> DIYGetClip()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("newclip");
        int count = jo.CallStatic<int>("listcount");
        var allpath = new List<string>();
        for (int i = 0; i < count; i++)
        {
            string result = jo.CallStatic<string>("getMusic", i);
            allpath.Add(result);
        }

        return allpath;
    }
    /// <summary>
    /// Opens the loading panel before starting DIYClip, so it stays visible while the clip loads
    /// and stages generate.
    /// </summary>
    public void DIYLoadLocalClip(string mp3File)
    {

        LoadDIYStagePanelEnable(true);
        LoadDIYStagePanel.Instance.Show(LoadingType.DIYIMPORT);
        StartCoroutine(DIYClip(mp3File));

    }

    /// <summary>
    /// Shared failure path for DIYClip: hides the loading panel, shows loadmusic again so the
    /// player can retry, and shows the localized bad_mp3 message for 3 seconds.
    /// </summary>
    public void ImportMusicError()
    {
        Instance.LoadDIYStagePanelEnable(false);
        Instance.uiManager.loadmusic.gameObject.SetActive(true);
        Instance.ShowMessagePanel(SimpleLocalization.Instance.GetTextFixArabic("bad_mp3"), false, true, 3f);
    }

    public System.Collections.IEnumerator DIYClip(string fileNameDir)
    {
        LoadDIYStagePanel.Instance.Show(LoadingType.DIYIMPORT);

        string AndroidfilePath = "file://" + fileNameDir;
        string clipname = System.IO.Path.GetFileNameWithoutExtension(fileNameDir);
        // A non-null clip from the resource manager means this path was imported before, so the
        // else branch skips the request and sends the cached clip straight to generation.
        if (resourceManager.GetClip(fileNameDir, true) == null)
        {
            UnityWebRequest wr = null;
            try
            {
                Debug.Log("Debug Log Music " + AndroidfilePath);
                wr = UnityWebRequestMultimedia.GetAudioClip(AndroidfilePath, AudioType.MPEG);
            }
            catch (Exception e)
            {
                wr = null;
                Debug.Log(" Load Music Error " + e.Message);
            }

            if (wr == null)
            {
                Instance.ImportMusicError();
                yield break;
            }

            yield return wr.SendWebRequest();
            if (wr.error != null)
            {
                Debug.Log(" Load Music Error " + wr.error);
                Instance.ImportMusicError();
                yield break;
            }
            if (wr.isNetworkError)
            {
                Debug.Log(" Load Music Error Network Error" + wr.isNetworkError.ToString());
                Instance.ImportMusicError();
                yield break;
            }

            // Downloads of 102400 bytes or fewer count as a failed import even when the request
            // reports no error.
            if (wr.downloadedBytes <= 102400)
            {
                Instance.ImportMusicError();
                yield break;
            }

            AudioClip Localclip = null;
            try
            {
                Localclip = DownloadHandlerAudioClip.GetContent(wr);
            }
            catch (Exception e)
            {
                Debug.Log("DownloadHandlerAudioClip.GetContent is wrong:" + e);
                Localclip = null;
            }

            if (Localclip == null)
            {
                Debug.Log("Down Load Clip == null");

                Instance.ImportMusicError();
                yield break;
            }
            // Caches the clip under its full path, which is the key the check above looks up the
            // next time the same file is imported.
            resourceManager.AddClipToAssets(fileNameDir, Localclip, true);

            DIYClipName = clipname;
            // Registered before generation starts so a StopImportMusic event can cancel it; the
            // completion callback unregisters it again.
            EventHandler.RegisterEvent("StopImportMusic", StopCreatePoint);
            Debug.Log("Register Event StopCreatePoint");
            yield return mCoroutineCreatePoint = StartCoroutine(ExampleController.Instance.CreatePoint(Localclip, clipname, (string fileName) =>
            {
                // The third argument is the clip length in seconds divided by 20 and truncated,
                // e.g. a 185-second clip gives 9.
                EventHandler.ExecuteEvent<int, string, int, string, string>("AddDIYStage", playerData.DIYID, DIYClipName, (int)(Localclip.length / 20), fileNameDir, fileName);
                LoadDIYStagePanelEnable(false);
                ClipType = ClipType.DIY;

                uiManager.DIYChooseMapPanel.Show(DIYStageID, "PLAY", false, false, true, 0, stageConfig[DIYStageID].difficulty);

                EventHandler.UnregisterEvent("StopImportMusic", StopCreatePoint);

            }));
        }
        else
        {
            DIYClipName = clipname;

            EventHandler.RegisterEvent("StopImportMusic", StopCreatePoint);
            Debug.Log("1111 Register Event StopCreatePoint");
            var clip = resourceManager.GetClip(fileNameDir, true);

            yield return mCoroutineCreatePoint = StartCoroutine(ExampleController.Instance.CreatePoint(clip, clipname, (string fileName) =>
            {
                EventHandler.ExecuteEvent<int, string, int, string, string>("AddDIYStage", playerData.DIYID, DIYClipName, (int)(clip.length / 20), fileNameDir, fileName);
                LoadDIYStagePanelEnable(false);
                ClipType = ClipType.DIY;

                uiManager.DIYChooseMapPanel.Show(DIYStageID, "PLAY", false, false, true, 0, stageConfig[DIYStageID].difficulty);
                EventHandler.UnregisterEvent("StopImportMusic", StopCreatePoint);
            }));
        }





    }
    /// <summary>
    /// Handler for StopImportMusic: stops the stored generation coroutine and tells
    /// ExampleController to stop generating; with no stored coroutine it only logs.
    /// </summary>
    public void StopCreatePoint()
    {
        Debug.Log("Execute Event StopCreatePoint");
        if (mCoroutineCreatePoint != null)
        {
            Debug.Log("Stop Event StopCreatePoint");
            StopCoroutine(mCoroutineCreatePoint);
            mCoroutineCreatePoint = null;
            ExampleController.Instance.StopGenerate();
        }
    }
    public void DIYChooseMapPanelshow(int _stageID, string clipTrigger, bool showToggleEndless, bool showMix, bool diy, int useHeart, bool difficulty)
    {
        uiManager.HidePlayerItemPanel();
        uiManager.DIYChooseMapPanel.Show(_stageID, clipTrigger, showToggleEndless, showMix, diy, useHeart, difficulty);
    }

    public int GetDIYStageidByName(string name)
    {
        return stageConfig.GetDIYSategByName(name).id;
    }

    /// <summary>
    /// Rebuilds DIY stages from the files saved under _assets/DIYClip into the stageConfig
    /// argument, which hides the field of the same name.
    /// </summary>
    public void DIYGetClipPoint(StageConfig stageConfig)
    {
        LocalPointlist = new List<Stage>();
        if (LogEnabled)
            Debug.LogWarning(Application.persistentDataPath);

        string WriteTxtPath = Application.persistentDataPath + "/_assets/DIYClip";
        bool IsExist = System.IO.Directory.Exists(WriteTxtPath);
        if (IsExist)
        {
            string[] files = System.IO.Directory.GetFiles(WriteTxtPath);
            for (int i = 0; i < files.Length; i++)
            {
                // File names are split on underscores. The first two parts are parsed as integers
                // and the parts from the third on are rejoined as the song name, e.g. 12_3_my_song
                // gives 12, 3 and my_song. Each name needs at least three parts and two numeric
                // leading parts.
                string[] t = System.IO.Path.GetFileNameWithoutExtension(files[i]).Split('_');
                string name = t[2];
                if (t.Length > 3)
                {
                    for (int k = 3; k < t.Length; k++)
                    {
                        name = name + '_' + t[k];
                    }
                }
                // The stage file name always gets a .txt extension, whatever the saved file's
                // extension is, and the audio path comes from the name lookup.
                stageConfig.AddDIYStage(name,int.Parse(t[0]), int.Parse(t[1]), DIYGetCLIPpathByName(name), System.IO.Path.GetFileNameWithoutExtension(files[i])+ ".txt", 0);



            }

        }
    }
    public string DIYGetCLIPpathByName(string name)
    {
        // Refreshes DiyClippath before the lookup; on a miss, TryGetValue sets path to null, and
        // that is what callers receive.
        DIYGetLocalClip();
        string path = "";
        var suc = DiyClippath.TryGetValue(name, out path);


        return path;
    }
    public void LoadDIYStagePanelEnable(bool on)
    {
        // Only showing the panel sends the show_generateloading push event with the user info
        // under key u; both show and hide reset the progress to 0.
        if (on)
        {
            string eventType = PushEventButton.PushEventType.show_generateloading.ToString();
            var paramDic = new Dictionary<string, string>();
            paramDic.Add("u", Instance.GetUserInfo);
            PushEventButton.PushEvent(eventType, paramDic);
        }

        uiManager.loadDIYSategPanel.SetActive(on);
        LoadDIYStagePanel.Instance.UpdateProcess(0);
    }

    /// <summary>
    /// True only when the stage exists and both its audio file at stage.path and its stage text
    /// file under _assets/DIYClip are on disk.
    /// </summary>
    public bool CheckStageFileExist(int stageId, int type)
    {
        var stage = stageConfig[stageId];
        if (stage != null)
        {
            string myDirectory = Application.persistentDataPath + "/_assets/DIYClip";
            string texPath = myDirectory + "/" + stage.diyStageFileName;
            Debug.Log(string.Format("text {0} mp3 {1}", texPath, stage.path));
            if (System.IO.File.Exists(stage.path) && System.IO.File.Exists(texPath))
                return true;
            else
                return false;
        }
        return false;
    }

    void LateUpdate()
    {
        // Runs the queued action once in LateUpdate and then clears it, so each assignment fires a
        // single time after that frame's Update calls.
        if (lateUpdateOnceAction != null)
        {
            lateUpdateOnceAction();
            lateUpdateOnceAction = null;
        }
    }

    public void SaveScrollPos()
    {
        if (!inited)
            return;
        if (uiManager != null && uiManager.stageMenuPanel != null)
        {
            playerData.AllPagePos = uiManager.stageMenuPanel.newHomePanel.childMusicListPanel.GetAllPagePos();
        }
    }

    void OnApplicationFocus(bool focus)
    {

        #region PK模式 在断网情况下 断开PK连接
        // On regaining focus in PK mode, the network error panel (which also pauses the stage) is
        // shown when more than 30 seconds have passed since outFocusTime, which was set on the
        // last focus loss.
        if (focus)
        {
            DayReset();
            if (StageManager.pkMode && stageManager != null && stageManager.enabled)
            {
                var span = DateTime.Now - outFocusTime;
                if (span.TotalSeconds > 30)
                    Instance.ShowPKNetErrorPanel();
            }

            ++focuscount;
            Facade.Instance.BGMMute = false;
            Facade.Instance.TryListenBGMMute = false;
            AdsManager.Instance.playing = false;
        }
        if (!focus)// 记录时间戳
        {
            if (NetTime.Instance.Sync)
                playerData.Nettime = DateTime.Now.Ticks.ToString();

            outFocusTime = DateTime.Now;

            SaveScrollPos();
        }
        #endregion
        // The steps below need initialized player data; the steps above run even before that.
        if (!inited)
            return;
        // Saving FinalLogTime on focus loss lets the next focus gain tell whether the day changed
        // while the app was away.
        if (!focus)
        {
            UpdateFinalLoginTime();
        }//失去焦点时更新
        else
        {

            // Only the day of year of the stored and current times is compared; when they differ,
            // DayCount goes up and the per-day reward, VIP and TabIns counters are reset.
            if (new DateTime(long.Parse(playerData.FinalLogTime)).DayOfYear != DateTime.Now.DayOfYear)
            {
                if (LogEnabled)
                    Debug.Log("[AdsManager]reset reward count");
                playerData.DayCount++;
                playerData.RewardCount4Day = 0;
                playerData.PopVIPPanel1Day = 0;
                playerData.ShouldShowVIPPanel = 1;
                playerData.TabInsCount = 0;


            }
            else
            {
                if (LogEnabled)
                    Debug.Log("[FinalLogTime]：" + new DateTime(long.Parse(playerData.FinalLogTime)));
            }
        }
        Debug.Log("OnApplicationFocus:" + focus);
        // Losing focus mid-play pauses the stage unless it is waiting on its end animation or
        // running in PK mode, where the 30-second check above covers absence instead.
        if (gameState == GameState.Play && stageManager != null && stageManager.inited)
        {
            if (!focus)
            {
                if (stageManager.enabled && !stageManager.waitEndAnim && !StageManager.pkMode)
                {
                    ShowPausePanelAndPasue();
                }
            }
        }
        if (LogEnabled)
            Debug.Log("CheckFinalLogTime");
        if (focus)
        {
            if (b4OpenGameCount)
            {
                // outFocusTime still holds the last focus loss here, so when b4OpenGameCount is
                // set, a return after more than 5 minutes counts as a new game open.
                if ((DateTime.Now - outFocusTime).TotalMinutes > 5)
                {
                    playerData.OpenGameCount += 1;
                    var ttt = System.DateTime.Now;
                    Debug.Log("Save FinalLogTime:" + ttt);


                }
            }
        }


        if (LogEnabled)
            Debug.Log("OnApplicationFocusFinish");
    }

    public void UpdateFinalLoginTime()
    {
        // Stored as tick text, which OnApplicationFocus parses back with long.Parse.
        playerData.FinalLogTime = DateTime.Now.Ticks.ToString();
        if (LogEnabled)
        {
            Debug.Log("[FinalLogTime]：" + new DateTime(long.Parse(playerData.FinalLogTime)));
        }
    }

    public void ShowPKNetErrorPanel()
    {
        uiManager.pkMessagePanel.ShowNetError();
        stageManager.Pasue();
    }

    public void CallPushEnergyLogic()
    {
        notiftcation.EnergyPushLogic(false, DateTime.Now);
    }

    // 测试用 GM工具 解锁全部
    public void GMFuncUnlockAllStage()
    {
        foreach (var item in stageConfig.stageList)
        {
            Facade.Instance.playerData.SetStageUnlocked(item.id.ToString(), 1);
        }
        ShowMessagePanel("已经解锁全部歌曲 请重启", false, true, 3);
    }
    // 测试用 GM工具 得到皇冠
    public void GMFuncGetCrown(int count)
    {
        ShowMessagePanel("已经更新皇冠数: " + count + " 请重启", false, true, 3);
        // Gives 3 crowns to each non-Buy stage, unlocking it if needed, while more than 3 remain;
        // the next such stage gets the remainder and the method returns. E.g. count 7 gives 3, 3
        // and 1.
        foreach (var item in stageConfig.stageList)
        {
            if (item.unlockType != Stage.UnlockType.Buy)
            {
                if (!item.unlocked)
                    Facade.Instance.playerData.SetStageUnlocked(item.id.ToString(), 1);
                if (count > 3)
                {
                    Facade.Instance.playerData.SetCrown(item.id.ToString(), 3);
                    count -= 3;
                }
                else
                {
                    Facade.Instance.playerData.SetCrown(item.id.ToString(), count);
                    return;
                }
            }
        }


    }
    /// <summary>
    /// The purchase callbacks below only pass the bought amount, days or hours on to the matching
    /// BuyPlayerItem handler.
    /// </summary>
    public void OnBuyHeartFinish(int count)
    {
        uiManager.BuyPlayerItem.OnBuyEnergyFinish(count);
    }
    // 买无限心天数
    public void OnBuyHeartDayFinish(int day)
    {
        uiManager.BuyPlayerItem.OnBuyEnergyDayFinsih(day);
    }
    // 买无限心天数
    public void OnBuyHeartDayFinishGN(double day)
    {
        uiManager.BuyPlayerItem.OnBuyEnergyDayFinsihGN(day);
    }

    public void OnBuyDiamondFinish(int count)
    {
        uiManager.BuyPlayerItem.OnBuDiamondFinish(count);
    }

    public void OnBuyInfinteReviveFinish(float h)
    {
        uiManager.BuyPlayerItem.OnBuyInfinteReviveFinish(h);
    }

    public void OnBuyReviveFinish(int cout)
    {
        uiManager.BuyPlayerItem.OnBuyReviveFinish(cout);
    }
}

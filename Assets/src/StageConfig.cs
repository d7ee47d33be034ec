/*
 * Parses a tab-separated stage table into Stage objects and merges it with saved progress read
 * from and written to PlayerData. Row 0 holds the version, rows 1–7 the daily picks, row 8 the hot
 * ids, row 9 extra china ids, and each row from 12 on one stage; rows 10 and 11 are not read. The
 * constructor fills stageList with non-VIP stages and stagedic with every id, then unlocks crown
 * stages from the total crown count and queues levels for preloading. It also registers two events
 * that edit comma lists in PlayerData. The other members look up or count stages, or add and
 * remove DIY stages, which must stay in step between stagedic and diystageList.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
public class StageConfig
{

    public List<Stage> stageList;
    public string[] dailyHotStage;
    /// <summary>
    /// First tab-separated cell of row 0; it is only logged.
    /// </summary>
    private string versions;

    /// <summary>
    /// Holds every table stage, VIP ones included, plus DIY stages added later; ids must be unique
    /// because Dictionary.Add throws on a repeat.
    /// </summary>
    public Dictionary<int, Stage> stagedic = new Dictionary<int, Stage>();
    /// <summary>
    /// DIY stages only; AddDIYStage and DeletDIYStage keep it in step with stagedic.
    /// </summary>
    public List<Stage> diystageList = new List<Stage>();

    public List<int> hotIDList = new List<int>();

    /// <summary>
    /// Ids from the saved collect string that exist in stagedic, in the order they appear in that
    /// string.
    /// </summary>
    public List<int> collectList4Init = new List<int>();
    public List<int> chinalist4Init = new List<int>();

    private PlayerData _playerData;

    /// <summary>
    /// Needs at least ten rows, and each stage row needs at least twenty cells, or the indexing
    /// below throws.
    /// </summary>
    public StageConfig(string dataText, PlayerData playerData)
    {
        Debug.Log("StageConfig 初始化");
        _playerData = playerData;
        stageList = new List<Stage>();
        string[] datas = dataText.Split('\n');
        versions = datas[0].Split('\t')[0];
        Debug.Log("当前版本" + versions);

        var language = SimpleLocalization.Instance.Language;
        var languageStr = language.ToString();
        dailyHotStage = new string[7];
        var index = 0;
        // Each of rows 1–7 gives one daily entry: cell 0 is the default text and later cells are
        // "language:text" pairs. Example: for language English and cells "A", "French:B",
        // "English:C" the entry is "C"; with no match it stays "A".
        for (int i = 1; i < 8; i++)
        {
            var datasDataItem = datas[i].Split(new[] { '\t', '\r' });
            var isFinded = false;
            for (int j = 1; j!= datasDataItem.Length; j++)
            {
                if (datasDataItem[j] != "")
                {
                    var languageSplit = datasDataItem[j].Split(':');
                    if (languageSplit[0] == languageStr)
                    {
                        dailyHotStage[index] = languageSplit[1];
                        isFinded = true;
                        break;
                    }
                }
            }
            if (!isFinded)
            {
                dailyHotStage[index] = datasDataItem[0];
            }
            index++;
        }

        // Every cell of row 9, empty ones included, is appended to the saved china list with a
        // leading comma; the parse at the end drops empty and non-numeric parts.
        var chinaSplits = datas[9].Split(new[] { '\t', '\r' });




        foreach (var chinasplit in chinaSplits)
        {
            playerData.ChinaStage += "," + chinasplit;
        }

        List<Stage> VIPList = new List<Stage>();
        int crownCount = 0;
        // Stage rows start at 12; a row whose first cell is empty is skipped.
        for (int i = 12; i < datas.Length; i++)
        {
            var split = datas[i].Split(new[] { '\t', '\r' });
            if (split[0] != "")
            {
                Stage aStage = new Stage();
                aStage.id = int.Parse(split[0]);
                if (Facade.LogEnabled) Debug.Log(datas[i]);
                aStage.StartListenTime = Facade.StringToFloat(split[9]);
                aStage.EndListenTime = Facade.StringToFloat(split[10]);

                if (split[1] == "-1") aStage.Serialnumber = "";
                else aStage.Serialnumber = split[1];
                aStage.stageName = split[2];
                aStage.author = split[3];
                
                aStage.diamondMaxNum = int.Parse(split[4]);               

                // Column 5 picks the unlock rule; any other value leaves the Stage defaults.
                switch (split[5])
                {
                    case "0":
                        aStage.unlockType = Stage.UnlockType.Crown;
                        aStage.unlockCrownNum = int.Parse(split[6]);
                        aStage.unlocked = playerData.GetStageUnlocked(split[0]) == 1;
                        break;
                    case "1":
                        aStage.unlockType = Stage.UnlockType.Buy;
                        aStage.unlockDiamondNum = int.Parse(split[7]);
                        // Unlocked when saved as 1 or when the player is VIP; the saved flag is
                        // not changed here.
                        aStage.unlocked = !(playerData.GetStageUnlocked(split[0]) != 1 && playerData.VIP != 1);
                        break;
                    case "2":
                        aStage.unlockType = Stage.UnlockType.Free;
                        aStage.unlocked = true;
                        // Free stages are always saved as unlocked, so counts based on the saved
                        // flag include them.
                        playerData.SetStageUnlocked(aStage.id.ToString(),1);
                        break;
                    case "3":
                        aStage.unlockType = Stage.UnlockType.VIP;
                        aStage.unlocked = playerData.VIP == 1;
                        // Copies the current VIP value into the saved flag.
                        playerData.SetStageUnlocked(split[0], playerData.VIP);
                        break;
                    case "4":
                        aStage.unlockType = Stage.UnlockType.AD;
                        aStage.unlocked = playerData.GetStageUnlocked(split[0]) == 1;
                        break;
                }
                aStage.StartColor = int.Parse(split[8]);
                aStage.stageimage = Facade.Instance.GetStageSprite("spr_Stage_" + aStage.id);
                aStage.lv = int.Parse(split[11]);
                aStage.clipName = split[12];

                aStage.playTotalTime = int.Parse(split[16]);
                // Columns 17 and 18 are milliseconds: 2500 becomes 2.5 seconds.
                aStage.playStartTime = int.Parse(split[17]) / 1000f;
                aStage.playEndTime = int.Parse(split[18]) / 1000f;

                aStage.chinesestyle = split[19] == "1";
                aStage.mix = split[14] == "1";
                aStage.diyStageFileName = split[13];
                aStage.difficulty = split[15] == "1";
                aStage.gotCrownNum = playerData.GetCrown(split[0]);
                // Sums crowns over every parsed stage, VIP ones included; the total drives the
                // crown unlocks below.
                crownCount += aStage.gotCrownNum;
                // VIP stages stay out of stageList, so level lookups, UnlockCount and the diamond
                // check ignore them, while stagedic still has them.
                if (aStage.unlockType != Stage.UnlockType.VIP)
                {
                    stageList.Add(aStage);
                }
                else
                {
                    VIPList.Add(aStage);
                }
                stagedic.Add(aStage.id, aStage);

                playerData.GetTopScore(aStage.id.ToString());                

                // Caps a saved diamond record at the stage's current maximum: a record of 12 with
                // a maximum of 10 is rewritten as 10.
                if (playerData.GetStageTopDiamond(aStage.id.ToString()) > aStage.diamondMaxNum) {
                    playerData.SetStageTopDiamond(aStage.id.ToString(), aStage.diamondMaxNum);
                }
            }
        }

        int maxLv = 1;

        // A crown stage unlocks and is saved as unlocked once the total crown count reaches its
        // threshold; maxLv tracks the highest level among those, starting at 1.
        foreach (var stage in stageList)
        {
            if (stage.unlockType == Stage.UnlockType.Crown && crownCount >= stage.unlockCrownNum)
            {
                if (stage.lv >= maxLv)
                {
                    maxLv = stage.lv;
                }
                playerData.SetStageUnlocked(stage.id.ToString(), 1);
                stage.unlocked = true;
            }
        }

        // Queues levels 2 through maxLv+1; with maxLv 3 that is levels 2, 3 and 4. GetStageByLv
        // reads stageList, so VIP stages are never queued.
        for (int i = 2; i <= maxLv+1; i++)
        {
            DNBResourceManager.preLoadStageList.AddRange(GetStageByLv(i));
        }

        Debug.Log("预加载数量 " + DNBResourceManager.preLoadStageList.Count);

        // Adding prepends ",id" without checking for a repeat. The regex removes ",id" only when a
        // comma or the end follows, so removing 12 from ",123,12,5" gives ",123,5", and every
        // match is removed.
        EventHandler.RegisterEvent<int, bool>("ChangeCollectState", (_id, _collect) => {
            if (_collect) {
                playerData.CollectList = "," + _id + playerData.CollectList;
            }
            else {
                playerData.CollectList = Regex.Replace(playerData.CollectList, "," + _id + "(?=,|$)", "");
            }
        });

        // Same add and remove scheme, applied to the china list.
        EventHandler.RegisterEvent<int, bool>("ChinaStage", (_id, _collect) => {
            if (_collect) {
                playerData.ChinaStage = "," + _id + playerData.ChinaStage;
            }
            else {
                playerData.ChinaStage = Regex.Replace(playerData.ChinaStage, "," + _id + "(?=,|$)", "");
            }
        });


        //热门歌单
        string[] hots = datas[8].Split(new[] { '\t', '\r' });
        // Hot ids that do not parse or are not in stagedic are skipped; the rest are recorded and
        // marked recommend.
        int hotID = -1;
        Stage targetHotStage = null;
        foreach (var item in hots)
        {
            if (int.TryParse(item, out hotID) && stagedic.TryGetValue(hotID, out targetHotStage))
            {
                hotIDList.Add(hotID);
                targetHotStage.recommend = true;
            }
        }

        // The scan below reads stagedic after this call, so any stages the call adds are counted.
        Facade.Instance.DIYGetClipPoint(this);
        // Moves the DIY id below each stage id met at or under the running value. Example: DIYID
        // 100 with ids 99 then 50 in enumeration order gives 99, then 98, then 49; the result
        // depends on dictionary enumeration order.
        var maxId = playerData.DIYID-1;
        foreach (var stage in stagedic)
        {
            if (stage.Value.id <= maxId)
            {
                maxId = stage.Value.id - 1;
            }
        }

        playerData.DIYID = maxId;

        // RemoveEmptyEntries drops the empty part before the leading comma; ids not in stagedic
        // are skipped.
        var collectsSplits = playerData.CollectList.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        int collectst = -1;
        Stage collectStage = null;
        foreach (var item in collectsSplits)
        {
            if (int.TryParse(item, out collectst) && stagedic.TryGetValue(collectst, out collectStage))
            {
                collectList4Init.Add(collectst);
                collectStage.collect = true;
            }
        }



        // Same parse for the china list, which now includes the cells appended from row 9.
        var chinesesplits = playerData.ChinaStage.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        int chinesest = -1;
        Stage chineseStage = null;
        foreach (var item in chinesesplits)
        {
            if (int.TryParse(item, out chinesest) && stagedic.TryGetValue(chinesest, out chineseStage))
            {
                chinalist4Init.Add(chinesest);
                chineseStage.china = true;
            }
        }



    }

    public bool HasStageID(int id) {
        return stagedic.ContainsKey(id);
    }


    /// <summary>
    /// Returns null for an unknown id and reports a GetStageFailed event carrying the id as "sid";
    /// callers must handle null.
    /// </summary>
    public Stage this[int value]
    {
        get
        {
            Stage stage = null;
            if (stagedic.TryGetValue(value, out stage))
            {
                return stage;
            }
            else
            {
                string pushEventStr = PushEventButton.PushEventType.GetStageFailed.ToString();
                var datas = new Dictionary<string, string>();
                datas.Add("sid", value.ToString());
                PushEventButton.PushEvent(pushEventStr, datas);
                return null;
            }
        }
    }

    /// <summary>
    /// Sums the saved unlock values of non-VIP stages; it is a count only while each saved value is
    /// 0 or 1.
    /// </summary>
    public int UnlockCount(PlayerData playerData)
    {
        int count = 0;
        foreach (var stage in stageList)
        {
            count += playerData.GetStageUnlocked(stage.id.ToString());
        }
        return count;
    }

    /// <summary>
    /// Reads the saved flag, not unlocked, so a Buy stage that is open only through VIP counts as
    /// locked and makes the result false.
    /// </summary>
    public bool CheckUnlockAllDiamondsStage(PlayerData playerData)
    {
        foreach (var stage in stageList)
        {
            if(stage.unlockType == Stage.UnlockType.Buy && playerData.GetStageUnlocked(stage.id.ToString()) == 0)
            {
                return false;
            }
        }
        return true;
    }

    public List<Stage> GetStageByLv(int lv)
    {
        List<Stage> result = new List<Stage>();
        foreach (var stage in stageList)
        {
            if(stage.lv == lv)
            {
                result.Add(stage);
            }
        }
        return result;
    }

    /// <summary>
    /// An id already in stagedic is ignored without notice. DIY stages never enter stageList, so
    /// level lookups and unlock counts skip them.
    /// </summary>
    public void AddDIYStage(string stageName,int stageID,int diamond,string path,string diyFileName,int startcolor = 0)
    {
        Debug.Log("out put stage path " + path);
        if (!stagedic.ContainsKey(stageID))
        {
            Debug.Log("new stage out put stage path " + path);
            var diyStage = new Stage();
            diyStage.unlockType = Stage.UnlockType.DIY;
            diyStage.author = "";
            diyStage.id = stageID;
            diyStage.stageName = stageName;
            diyStage.diamondMaxNum = diamond;
            diyStage.path = path;
            diyStage.diyStageFileName = diyFileName;
            diyStage.StartColor = startcolor;

            stagedic.Add(diyStage.id, diyStage);
            diystageList.Add(diyStage);
        }
    }

    /// <summary>
    /// Removes the id from both collections; the file and music cleanup run only when stagedic held
    /// the stage.
    /// </summary>
    public void DeletDIYStage(int _id)
    {

        Stage stage = null;
        if (stagedic.TryGetValue(_id, out stage))
        {
            stagedic.Remove(_id);
        }
        for (int i = 0; i != diystageList.Count; i++)
        {
            if (diystageList[i].id == _id)
            {
                diystageList.RemoveAt(i);
                break;
            }
        }

        if (stage == null)
        {
            return;
        }

        // The file name is rebuilt from id, diamond maximum and name: 7, 30 and "Song" give
        // "7_30_Song.txt" under _assets/DIYClip.
        string DiyPath = Application.persistentDataPath + "/_assets/DIYClip/" + stage.id + "_" + stage.diamondMaxNum + "_" + stage.stageName + ".txt";
        if (System.IO.File.Exists(DiyPath))
        {
            System.IO.File.Delete(DiyPath);
        }
        Facade.Instance.RemoveDiyMusic(stage.stageName);
    }


    /// <summary>
    /// Returns the first DIY stage with exactly this name, or null.
    /// </summary>
    public Stage GetDIYSategByName(string name)
    {
        Stage temp = null;
        foreach (var item in diystageList)
        {
            if (item.stageName == name)
            {
                temp = item;
                return temp;
            }
        }
        return temp;
    }

    /// <summary>
    /// Scans stagedic, so DIY stages count too; true only when every non-VIP entry has unlocked
    /// set.
    /// </summary>
    public bool AllUnlockExVIP()
    {
        foreach (var stage in stagedic)
        {
            if (stage.Value.unlockType!=Stage.UnlockType.VIP&& !stage.Value.unlocked)
            {
                return false;
            }
        }
        return true;
    }
}

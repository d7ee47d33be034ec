/*
 * Serializable data for one song stage: display names, audio clip, unlock rule and cost, crown and
 * diamond counts, listening window and load state.
 */
using LitJson;
using System;
using UnityEngine;

[Serializable]
public class Stage
{
    public bool unlocked;

    public int lv;

    /// <summary>
    /// A constant, so it is shared by all stages and not serialized.
    /// </summary>
    public const int crownMaxNum = 3;

    public string stageName; //歌名

    public string author; //歌手

    public string clipName; //文件名

    public string sceneData = "";

    public int gotCrownNum;

    public int diamondMaxNum;

    public float StartListenTime = 0; //听力模式的开始时间。

    public float EndListenTime; //听力模式的结束时间。

    public UnlockType unlockType;

    [Header(" Unlock By Crown")]
    public int unlockCrownNum; //解锁时需花费的皇冠数。

    [Header(" Unlcok By Buy")]
    public int unlockDiamondNum; //解锁时需花费的钻石数。

    public bool isLoading;

    public float loadingProgress;


    public bool collect;

    public bool china;

    public string Serialnumber;

    public int id;

    public int StartColor;

    public bool recommend;

    public bool mix;

    public bool difficulty;

    public string path;

    public Sprite stageimage;

    // 加载 中文关卡用的名字
    public string diyStageFileName;

    public bool stageButtonUIInited;

    public int playTotalTime;
    public float playStartTime;
    public float playEndTime;
    public bool chinesestyle = false;

    /// <summary>
    /// Each new Stage registers its own handler, which updates gotCrownNum when an
    /// UpdateProgressAndCrownAndCup event carries its id; progress and cup are ignored here.
    /// </summary>
    public Stage()
    {
        // The delegate reads id when the event fires, not when the constructor runs, so an id
        // assigned after construction still matches.
        EventHandler.RegisterEvent("UpdateProgressAndCrownAndCup", delegate (int _id, int _progress, int _crown, int _cup)
        {
            if (_id == id)
            {
                gotCrownNum = _crown;
            }
        });
    }

    public enum UnlockType
    {
        Crown,//通过皇冠数解锁。
        Buy,//通过金币数购买解锁。
        Free,//免费下载 没有颜色
        VIP,
        AD,
        DIY
    }
}

/*
 * Root of the home screen's stage list (prefab pfb_NewHomePanel). Init creates the static pools
 * that MusicListPanel draws its rows and group headers from while scrolling, builds the "all" page
 * (today's hot stage on top, then the catalogue stages grouped by level under a header showing
 * the crowns the level needs) and hands it to childMusicListPanel. Rows are laid out as
 * MusicListPanel lays out its other tabs: tops 270 apart, each row stageButtonHeight tall. A
 * recycled row stays active but moves out of sight, as MusicListPanel moves a row it replaces.
 * The try-listen state raised as "OnTryListenerStateChanage" reaches every row of that stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomePanelStageButtonPool : MonoBehaviour
{
    /// <summary>
    /// One row of a list tab: its place in the content and the button showing it, if any.
    /// Everything else reads through to the stage, so every row of one stage agrees.
    /// </summary>
    public class StageElement
    {
        public Stage stage;
        public float top;
        public float buttom;
        public bool inited;
        public StageButtonUI stageButtonUI;

        public StageElement(Stage stage)
        {
            this.stage = stage;
        }

        public int id { get { return stage.id; } }
        public string stageName { get { return stage.stageName; } }
        public string author { get { return stage.author; } }
        public string Serialnumber { get { return stage.Serialnumber; } }
        public int diamondMaxNum { get { return stage.diamondMaxNum; } }
        public int unlockCrownNum { get { return stage.unlockCrownNum; } }
        public int unlockDiamondNum { get { return stage.unlockDiamondNum; } }
        public Stage.UnlockType unlockType { get { return stage.unlockType; } }
        public bool unlocked { get { return stage.unlocked; } }
        public bool collect { get { return stage.collect; } set { stage.collect = value; } }
        public bool chinesestyle { get { return stage.chinesestyle; } }
        public bool difficulty { get { return stage.difficulty; } }
        public bool isLoading { get { return stage.isLoading; } }
        public float loadingProgress { get { return stage.loadingProgress; } }
        public Sprite stageSprite { get { return stage.stageimage; } }
    }

    public static float stageButtonHeight = 250f;

    public static PureObjectPool<StageGroupUI> groupPool;
    public static PureObjectPool<StageButtonDIY> diyUIPool;
    public static PureObjectPool<StageButtonUnlockedUI> unlockedUIPool;
    public static PureObjectPool<StageButtonUnlockedUI> unlockedVIPUIPool;
    public static PureObjectPool<StageButtonUnlockByVIPUI> unlockedByVIPPool;
    public static PureObjectPool<StageButtonUnlockByCrownUI> unlockByCrownUIPool;
    public static PureObjectPool<StageButtonUnlockByDiamondUI> unlockByDiamondUIPool;
    public static PureObjectPool<StageButtonUnlockByAD> unlockedByADPool;

    public Text LastMusicText;
    public Image CDMusicImage;
    public GameObject CD;
    public MusicListPanel childMusicListPanel;

    [SerializeField] StageGroupUI groupPrefab;
    [SerializeField] StageButtonDIY diyPrefab;
    [SerializeField] StageButtonUnlockedUI unlockedPrefab;
    [SerializeField] StageButtonUnlockedUI unlockedVIPPrefab;
    [SerializeField] StageButtonUnlockByVIPUI unlockByVIPPrefab;
    [SerializeField] StageButtonUnlockByCrownUI unlockByCrownPrefab;
    [SerializeField] StageButtonUnlockByDiamondUI unlockByDiamondPrefab;
    [SerializeField] StageButtonUnlockByAD unlockByADPrefab;

    // The row pitch MusicListPanel uses for its other tabs.
    const float rowStep = 270f;
    const float groupHeaderHeight = 100f;
    const float groupPadding = 20f;
    const float groupGap = 30f;
    // Where MusicListPanel parks a row it takes away.
    static readonly Vector3 hiddenPosition = new Vector3(2000, 0);

    // Every pooled stage button, so the try-listen state can reach the ones in use.
    readonly List<StageButtonUI> pooledButtons = new List<StageButtonUI>();

    public void Init(StageConfig stageConfig)
    {
        StageButtonUI.InitStaticMember();
        Transform content = childMusicListPanel.sr.content;

        groupPool = new PureObjectPool<StageGroupUI>(pool =>
        {
            StageGroupUI group = Instantiate(groupPrefab, content);
            // Headers are the boxes behind the rows.
            group.transform.SetAsFirstSibling();
            group.OnSpawn();
            return group;
        }, (pool, group) =>
        {
            group.OnRecyle();
            group.transform.localPosition = hiddenPosition;
        });
        diyUIPool = CreateButtonPool(diyPrefab, content);
        unlockedUIPool = CreateButtonPool(unlockedPrefab, content);
        unlockedVIPUIPool = CreateButtonPool(unlockedVIPPrefab, content);
        unlockedByVIPPool = CreateButtonPool(unlockByVIPPrefab, content);
        unlockByCrownUIPool = CreateButtonPool(unlockByCrownPrefab, content);
        unlockByDiamondUIPool = CreateButtonPool(unlockByDiamondPrefab, content);
        unlockedByADPool = CreateButtonPool(unlockByADPrefab, content);

        BuildAllPage(stageConfig, content);
        childMusicListPanel.Init(stageConfig);

        EventHandler.RegisterEvent<int, bool>("OnTryListenerStateChanage", OnTryListenerStateChanage);
    }

    void OnDestroy()
    {
        EventHandler.UnregisterEvent<int, bool>("OnTryListenerStateChanage", OnTryListenerStateChanage);
    }

    PureObjectPool<T> CreateButtonPool<T>(T prefab, Transform content) where T : StageButtonUI
    {
        return new PureObjectPool<T>(pool =>
        {
            T button = Instantiate(prefab, content);
            button.OnSpawn();
            pooledButtons.Add(button);
            return button;
        }, (pool, button) =>
        {
            button.OnRecyle();
            button.transform.localPosition = hiddenPosition;
        });
    }

    /// <summary>
    /// Fills childMusicListPanel's all page: allList (hot stage first), the level groups and the
    /// content size, with the DIY entry and the more-songs entry below the last row.
    /// </summary>
    void BuildAllPage(StageConfig stageConfig, Transform content)
    {
        MusicListPanel panel = childMusicListPanel;
        List<StageElement> allList = new List<StageElement>();
        List<GroupScrollElement> groupList = new List<GroupScrollElement>();
        float pos = panel._offset;

        StageElement hot = new StageElement(GetTodayHotStage(stageConfig));
        hot.top = pos;
        hot.buttom = pos - stageButtonHeight;
        allList.Add(hot);
        pos -= rowStep;

        GroupScrollElement group = null;
        int groupLv = 0;
        foreach (Stage stage in stageConfig.stageList)
        {
            if (group == null || stage.lv != groupLv)
            {
                if (group != null)
                {
                    pos = CloseGroup(group, pos);
                }
                group = new GroupScrollElement();
                group.top = pos;
                groupLv = stage.lv;
                groupList.Add(group);
                pos -= groupHeaderHeight;
            }
            // The header shows the fewest crowns that open a stage of the level.
            if (stage.unlockType == Stage.UnlockType.Crown && (group.id == 0 || stage.unlockCrownNum < group.id))
            {
                group.id = stage.unlockCrownNum;
            }
            StageElement element = new StageElement(stage);
            element.top = pos;
            element.buttom = pos - stageButtonHeight;
            allList.Add(element);
            pos -= rowStep;
        }
        if (group != null)
        {
            pos = CloseGroup(group, pos);
        }

        panel.allPageDIY.transform.localPosition = new Vector3(24f, pos);
        panel.allPageMoreSong.transform.localPosition = new Vector3(24f, pos - rowStep);
        panel.allList = allList;
        panel.groupElementList = groupList;
        // Room for the two entries below the list, as ResetContentSize leaves on the other tabs.
        panel.allPageSize = new Vector2(panel.sr.content.sizeDelta.x, -pos + stageButtonHeight * 2.5f);
        panel.sr.content.sizeDelta = panel.allPageSize;

        CreateHotButton(hot, content);
    }

    /// <summary>
    /// Ends a group a little below its last row (the one above pos) and gives the top of the next.
    /// </summary>
    float CloseGroup(GroupScrollElement group, float pos)
    {
        group.buttom = pos + rowStep - stageButtonHeight - groupPadding;
        return group.buttom - groupGap;
    }

    /// <summary>
    /// Lines 1-7 of the stage config name one hot stage a weekday, Monday first, by id or name;
    /// the first catalogue stage stands in when the day's entry names none.
    /// </summary>
    Stage GetTodayHotStage(StageConfig stageConfig)
    {
        string hotKey = stageConfig.dailyHotStage[((int)DateTime.Now.DayOfWeek + 6) % 7];
        foreach (Stage stage in stageConfig.stageList)
        {
            if (stage.id.ToString() == hotKey || stage.stageName == hotKey)
            {
                return stage;
            }
        }
        return stageConfig.stageList[0];
    }

    /// <summary>
    /// The hot row has its own button (the Hot prefabs MusicListPanel also swaps in); rec keeps
    /// MusicListPanel from recycling it, and it only hides when another tab is shown.
    /// </summary>
    void CreateHotButton(StageElement hot, Transform content)
    {
        StageButtonUI prefab;
        if (hot.unlocked)
        {
            prefab = Facade.Instance.ResourcesLoad<StageButtonUnlockedUI>("pfb_StageButtonUnlockedHot");
        }
        else if (hot.unlockType == Stage.UnlockType.Buy)
        {
            prefab = Facade.Instance.ResourcesLoad<StageButtonUnlockByDiamondUI>("pfb_StageButtonUnlcokByDiamondHot");
        }
        else if (hot.unlockType == Stage.UnlockType.AD)
        {
            prefab = Facade.Instance.ResourcesLoad<StageButtonUnlockByAD>("pfb_StageButtonUnlcokByADHot");
        }
        else
        {
            prefab = Facade.Instance.ResourcesLoad<StageButtonUnlockByCrownUIHot>("pfb_StageButtonUnlcokByCrownHot");
        }
        StageButtonUI button = Instantiate(prefab, content);
        button.rec = true;
        button.OnSpawn();
        button.InitUI(hot, content, new Vector2(24f, hot.top), "a");
    }

    void OnTryListenerStateChanage(int id, bool playing)
    {
        foreach (StageButtonUI button in pooledButtons)
        {
            if (button.myStageElement != null && button.myStageElement.id == id)
            {
                button.ChangePlayStateUI(playing);
            }
        }
        StageElement hot = childMusicListPanel.allList[0];
        if (hot.id == id)
        {
            hot.stageButtonUI.ChangePlayStateUI(playing);
        }
    }

    /// <summary>
    /// Lays the rows out a frame after the panel is shown, once its view has its size.
    /// </summary>
    public void DelayCallOnScrollRectValueChange()
    {
        StartCoroutine(CallOnScrollRectValueChangeNextFrame());
    }

    IEnumerator CallOnScrollRectValueChangeNextFrame()
    {
        yield return null;
        childMusicListPanel.OnScrollRectValueChange(Vector2.zero);
    }

    public void UnlockStage(int id)
    {
        childMusicListPanel.UnlockStage(id);
    }

    public void UnlockVIPStage(int id)
    {
        childMusicListPanel.UnlockVIPStage(id);
    }

    public void ResetVIPStage(int id)
    {
        childMusicListPanel.ResetVIPStage(id);
    }

    public void ResetDiamondStage(int id)
    {
        childMusicListPanel.ResetDiamondStage(id);
    }

    public void ResetADStage(int id)
    {
        childMusicListPanel.ResetADStage(id);
    }
}

/*
 * Shows the menu's song list in several tabs (all, collected, recommended, VIP, DIY, China) over
 * one shared scroll content, giving a button only to entries near the visible band. Init builds
 * the tab lists from the StageConfig, gives each entry a fixed top and bottom y, restores the all
 * tab's saved scroll offset, and registers handlers that add, remove or reorder entries as DIY
 * stages, collections and China marks change. Each scroll change runs OnScrollRectValueChange,
 * which takes buttons from the HomePanelStageButtonPool pools for entries entering the band and
 * returns those well outside it. The Change2* toggle handlers return the old tab's buttons, switch
 * selected, restore that tab's offset from posDict and size the content. The Unlock and Reset
 * methods swap a shown button for one of another unlock state in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MusicListPanel : MonoBehaviour
{
    public HomePanelStageButtonPool homePanel;

    /// <summary>
    /// Its height sets the visible band: OnScrollRectValueChange treats content y from 0 down to
    /// minus this height, shifted by the scroll offset, as on screen.
    /// </summary>
    [SerializeField]
    private RectTransform viewRectNode;
    /// <summary>
    /// Parent of the list buttons; its anchoredPosition is the scroll offset that posDict saves per
    /// tab, and ResetContentSize sets its sizeDelta.
    /// </summary>
    [SerializeField]
    private RectTransform contentNode;

    /// <summary>
    /// Shown only on the collected tab, 270 below the last collected entry's top, or at _offset
    /// when that tab is empty.
    /// </summary>
    [SerializeField]
    private RectTransform addMusic;
    /// <summary>
    /// Shared by the VIP and China tabs and placed like addMusic, with 10 more below the last
    /// entry.
    /// </summary>
    [SerializeField]
    private RectTransform moreSong;
    [SerializeField]
    private RectTransform diyGO;

    private StageConfig stageConfig;

    /// <summary>
    /// Text of the current tab; OnEnable reaches that tab's Toggle through it, so each tab text
    /// must carry a Toggle component.
    /// </summary>
    [SerializeField]
    private Text selectedText;

    [SerializeField]
    private Text collectText;
    [SerializeField]
    private Text allText;
    [SerializeField]
    private Text recommendText;
    [SerializeField]
    private Text vipText;
    [SerializeField]
    private Text diyText;
    [SerializeField]
    private Text chinaText;
    public ScrollRect sr;
    public ScrollRect tabSr;
    public Color selectedColor;
    public Color normalColor;

    /// <summary>
    /// One list per tab. Each entry keeps its own top, bottom and button, so a stage listed in two
    /// tabs has separate positions in each.
    /// </summary>
    private List<HomePanelStageButtonPool.StageElement> collectStageList;
    private List<HomePanelStageButtonPool.StageElement> vipStageList;
    private List<HomePanelStageButtonPool.StageElement> diyStageList;
    private List<HomePanelStageButtonPool.StageElement> recommendList;
    /// <summary>
    /// The list shown now; handlers compare it by reference with the tab lists to learn which tab
    /// is open.
    /// </summary>
    private List<HomePanelStageButtonPool.StageElement> selected;
    private List<HomePanelStageButtonPool.StageElement> chinaList;
    /// <summary>
    /// Init does not build this list; it is used as set on the component. Its first entry's button
    /// is instantiated and destroyed directly by UnlockStage, ResetADStage and ResetDiamondStage,
    /// not pooled, so the list must not be empty.
    /// </summary>
    public List<HomePanelStageButtonPool.StageElement> allList;
    /// <summary>
    /// Group rows of the all tab, shown and returned by UpdateGroup and returned together by
    /// ResetStageElement.
    /// </summary>
    public List<GroupScrollElement> groupElementList;
    public GameObject freeDiamond;
    /// <summary>
    /// Fixed content size of the all tab; ResetContentSize uses it instead of measuring the list.
    /// </summary>
    public Vector2 allPageSize;
    public GameObject allPageDIY;
    public GameObject allPageMoreSong;
    public GameObject TabSelectRed;
    public GameObject TapBg;
    public Toggle mySong;
    /// <summary>
    /// Set when a DIY stage is added; the next OnEnable switches to the DIY tab through mySong and
    /// clears it.
    /// </summary>
    bool autoChange2MySong = false;
    /// <summary>
    /// Gives the all tab's scroll offset as "x,y", the form Init parses back from
    /// playerData.AllPagePos. While another tab is shown, contentNode holds that tab's offset, so
    /// the value saved in posDict is used instead.
    /// </summary>
    public string GetAllPagePos()
    {
        Vector2 v = Vector2.zero;
        if (selected != allList)
        {
            v = posDict[allList];
        }
        else
        {
            v = contentNode.anchoredPosition;
        }
        return v.x + "," + v.y;
    }
    public void UpdateTabCount()
	{
        Facade.Instance.uiManager.stageMenuPanel.UpdateTabInsCount();
	}

    /// <summary>
    /// True while the China tab is selected; UpdateRed keeps the tab's red dot hidden then.
    /// </summary>
    bool selectopen = false;

    public AudioClip changeClip;

    /// <summary>
    /// Short tab code ("a", "f", "v", "ms", "china", "s") passed to each button's InitUI and
    /// appended to the Show_209 event name.
    /// </summary>
    public string panelName = "";


    /// <summary>
    /// Y of the first entry's top in each tab list, and of addMusic or moreSong when their tab is
    /// empty.
    /// </summary>
    public int _offset;
    /// <summary>
    /// Needs one call before the panel is used: posDict.Add throws if the same list is added twice,
    /// and the event handlers registered here are not removed in this method.
    /// </summary>
    public void Init(StageConfig stageConfig)
    {
        this.stageConfig = stageConfig;
        collectStageList = new List<HomePanelStageButtonPool.StageElement>();
        vipStageList = new List<HomePanelStageButtonPool.StageElement>();
        recommendList = new List<HomePanelStageButtonPool.StageElement>();
        diyStageList = new List<HomePanelStageButtonPool.StageElement>();
        chinaList = new List<HomePanelStageButtonPool.StageElement>();
        // The VIP list takes every stage in stagedic whose unlock type is VIP, in the dictionary's
        // enumeration order.
        foreach (Stage stage in stageConfig.stagedic.Values)
        {

            if (stage.unlockType == Stage.UnlockType.VIP)
            {
                vipStageList.Add(new HomePanelStageButtonPool.StageElement(stage));
            }
        }
        foreach (int id in stageConfig.collectList4Init)
        {
            collectStageList.Add(new HomePanelStageButtonPool.StageElement(stageConfig[id]));
        }
        foreach (Stage stage in stageConfig.diystageList)
        {
            diyStageList.Add(new HomePanelStageButtonPool.StageElement(stage));
        }
        foreach (int id in stageConfig.chinalist4Init)
        {
            chinaList.Add(new HomePanelStageButtonPool.StageElement(stageConfig[id]));
        }

        // Only the hot list skips ids for which stageConfig returns null; the collected and China
        // ids are used unchecked.
        foreach (int id in stageConfig.hotIDList)
        {
            Stage stage = stageConfig[id];
            if (stage == null) continue;
            recommendList.Add(new HomePanelStageButtonPool.StageElement(stage));
        }

        selected = allList;
        selectedText = allText;
        panelName = "a";
        // The first DIY entry's top lies one button height below _offset, lower than in the other
        // lists.
        ComputeStageElementPos(diyStageList, -HomePanelStageButtonPool.stageButtonHeight);
        ComputeStageElementPos(collectStageList, 0f);
        ComputeStageElementPos(recommendList, 0f);
        ComputeStageElementPos(vipStageList, 0f);
        ComputeStageElementPos(chinaList, 0f);
        // Every tab starts at offset (0, 0); Vector2 is a value type, so each dictionary entry is
        // separate.
        var sptr = new Vector2(0, 0);
        posDict.Add(allList, sptr);
        posDict.Add(collectStageList, sptr);
        posDict.Add(vipStageList, sptr);
        posDict.Add(recommendList, sptr);
        posDict.Add(diyStageList, sptr);
        posDict.Add(chinaList, sptr);
        // The saved value must hold two comma-separated parts, as GetAllPagePos writes it.
        var pos = Facade.Instance.playerData.AllPagePos.Split(',');
        Debug.LogWarning(Facade.Instance.playerData.AllPagePos);
        contentNode.anchoredPosition = new Vector2(Facade.StringToFloat(pos[0]), Facade.StringToFloat(pos[1]));
        Debug.LogWarning("SetPos:" + contentNode.anchoredPosition);
        // Lays out the buttons visible at the restored offset and stores that offset for allList
        // in posDict.
        OnScrollRectValueChange(Vector2.zero);

        // Adds a DIY stage to the config and the DIY list; a duplicate id is logged and ignored.
        // When the DIY tab is shown, its buttons are returned before the list changes and laid out
        // again after, because positions are recomputed. The content is resized even while the
        // panel is inactive, but laid out only while it is active. The flag and the red dot make
        // the next OnEnable open the DIY tab.
        EventHandler.RegisterEvent<int, string, int, string, string>("AddDIYStage", (_id, _stageName, _diamond, _path, _diyFileName) =>
        {

            if (stageConfig.stagedic.ContainsKey(_id))
            {
                Debug.LogError("DIY ID Error"); return;
            }
            stageConfig.AddDIYStage(_stageName, _id, _diamond, _path, _diyFileName);
            if (gameObject.activeSelf && selected == diyStageList)
            {
                ResetStageElement(diyStageList);
            }
            diyStageList.Add(new HomePanelStageButtonPool.StageElement(stageConfig[_id]));
            ComputeStageElementPos(diyStageList, -HomePanelStageButtonPool.stageButtonHeight);
            if (selected == diyStageList)
            {
                ResetContentSize(HomePanelStageButtonPool.stageButtonHeight * 2);
                if (gameObject.activeSelf)
                {
                    OnScrollRectValueChange(Vector2.zero);
                }
            }
            autoChange2MySong = true;
            Facade.Instance.uiManager.stageMenuPanel.musicListRed.SetActive(true);
        });
        // Removes a DIY stage from the DIY list and, if collected, from the collected list, moving
        // addMusic under the new last entry. The config entry is deleted last because
        // stageConfig[_id].collect is read until then. Buttons of the shown list are returned
        // before the removal and laid out after, only while the panel is active.
        EventHandler.RegisterEvent<int>("DelectDIYStage", (_id) =>
        {
            if (gameObject.activeSelf)
            {
                if (selected == diyStageList || (selected == collectStageList && stageConfig[_id].collect))
                {
                    ResetStageElement(selected);
                }
            }

            // Only the first entry with the id is removed; an id not in the list leaves it
            // unchanged.
            for (int i = 0; i != diyStageList.Count; i++)
            {
                if (diyStageList[i].id == _id)
                {
                    diyStageList.RemoveAt(i);
                    break;
                }
            }
            ComputeStageElementPos(diyStageList, -HomePanelStageButtonPool.stageButtonHeight);
            if (stageConfig[_id].collect)
            {
                for (int i = 0; i != collectStageList.Count; i++)
                {
                    if (collectStageList[i].id == _id)
                    {
                        collectStageList.RemoveAt(i);
                        break;
                    }
                }
                ComputeStageElementPos(collectStageList, 0f);
                if (collectStageList.Count != 0)
                {
                    // 270 below the last entry's top, the same step ComputeStageElementPos uses
                    // between entries.
                    addMusic.localPosition = new Vector2(0, collectStageList[collectStageList.Count - 1].top - 270);

                }
                else
                {
                    addMusic.localPosition = new Vector3(24, _offset);
                }
            }
            if (gameObject.activeSelf)
            {
                if (selected == diyStageList || (selected == collectStageList && stageConfig[_id].collect))
                {
                    ResetContentSize(HomePanelStageButtonPool.stageButtonHeight * 2);
                    OnScrollRectValueChange(Vector2.zero);
                }
            }
            stageConfig.DeletDIYStage(_id);
            Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetTextFixArabic("remove_song"),false,true);
        });
        // Adds a stage to the China list at the front or drops its first match. moreSong is moved
        // only while the China tab is selected, since the VIP tab places it too.
        EventHandler.RegisterEvent<int, bool>("ChinaStage", (_id, _china) =>
        {
            if (gameObject.activeSelf && selected == chinaList)
            {
                ResetStageElement(chinaList);
            }
            if (_china)
            {
                chinaList.Insert(0, new HomePanelStageButtonPool.StageElement(stageConfig[_id]));
            }
            else
            {
                for (int i = 0; i != chinaList.Count; i++)
                {
                    if (chinaList[i].id == _id)
                    {
                        chinaList.RemoveAt(i);
                        break;
                    }
                }
            }
            ComputeStageElementPos(chinaList, 0f);
            if (selected == chinaList && chinaList.Count != 0)
            {
                moreSong.anchoredPosition = new Vector2(24, chinaList[chinaList.Count - 1].top - 270 - 10);
            }
            else if (selected == chinaList)
            {
                moreSong.anchoredPosition = new Vector3(24, _offset);
            }
            if (gameObject.activeSelf && selected == chinaList)
            {
                ResetContentSize(HomePanelStageButtonPool.stageButtonHeight * 2);
                OnScrollRectValueChange(Vector2.zero);
            }
        });
        // Same pattern for the collected list: newly collected stages go first, and addMusic is
        // moved whichever tab is shown.
        EventHandler.RegisterEvent<int, bool>("ChangeCollectState", (_id, _collect) =>
        {
            if (gameObject.activeSelf && selected == collectStageList)
            {
                ResetStageElement(collectStageList);
            }
            if (_collect)
            {
                collectStageList.Insert(0, new HomePanelStageButtonPool.StageElement(stageConfig[_id]));
            }
            else
            {
                for (int i = 0; i != collectStageList.Count; i++)
                {
                    if (collectStageList[i].id == _id)
                    {
                        collectStageList.RemoveAt(i);
                        break;
                    }
                }
            }
            ComputeStageElementPos(collectStageList, 0f);
            if (collectStageList.Count != 0)
            {
                addMusic.localPosition = new Vector2(0, collectStageList[collectStageList.Count - 1].top - 270);

            }
            else
            {
                addMusic.localPosition = new Vector3(24, _offset);
            }
            if (gameObject.activeSelf && selected == collectStageList)
            {
                ResetContentSize(HomePanelStageButtonPool.stageButtonHeight * 2);
                OnScrollRectValueChange(Vector2.zero);
            }
        });
        // Tints the tab background with the colour picked for the last played music at alpha 0.7;
        // ChangeBGSize later sets the same colour at full alpha.
        TapBg.transform.GetComponent<Image>().color = new Color(StageManager.tabColorConfig.dataList[Facade.Instance.StartColorByLastMusic()].color.r,
            StageManager.tabColorConfig.dataList[Facade.Instance.StartColorByLastMusic()].color.g,
            StageManager.tabColorConfig.dataList[Facade.Instance.StartColorByLastMusic()].color.b, 0.7f);

		// The SelectRed and TapBGSize events run UpdateRed and ChangeBGSize again.
		EventHandler.RegisterEvent("SelectRed",UpdateRed);
		EventHandler.RegisterEvent("TapBGSize", ChangeBGSize);
		TabSelectRed.SetActive(Facade.Instance.playerData.SelectRed == 0);
	}
	public void ChangeBGSize()
	{
		// Width follows the China tab text's CurrentLength times 1.6; height is fixed at 147.
		TapBg.transform.GetComponent<RectTransform>().sizeDelta =new Vector2 ( chinaText.GetComponent<LocalizationText>().CurrentLength * 1.6f,147);
		TapBg.GetComponent<Image>().color = StageManager.tabColorConfig.dataList[Facade.Instance.StartColorByLastMusic()].color;

	}
	public void UpdateRed()
    {
        if (selectopen)
        {
            TabSelectRed.SetActive(false);
        }
        else
        {
			TabSelectRed.SetActive(Facade.Instance.playerData.SelectRed == 0);
		}
    }
    void OnEnable()
    {
        // Turning off the current tab's toggle and turning on mySong leave the switch to the
        // toggles' handlers; if the DIY tab is already selected only the layout is refreshed. The
        // tab strip is then scrolled to its right end.
        if (autoChange2MySong)
        {
            if (selected != diyStageList)
            {
                selectedText.GetComponent<Toggle>().isOn = false;
                mySong.isOn = true;
            }
            else
            {
                OnScrollRectValueChange(Vector2.zero);
            }
            tabSr.horizontalNormalizedPosition = 1;
            autoChange2MySong = false;
        }
    }

    /// <summary>
    /// Shows or returns the all tab's group rows. maskButtom is the lower y (minus the view height)
    /// and maskTop the upper (0), which is why the caller passes its own maskTop first. A row is
    /// out when its top is below the lower bound or its bottom above the upper; unlike stage
    /// buttons there is no extra margin.
    /// </summary>
    public void UpdateGroup(float contentY, float maskButtom, float maskTop)
    {
        for (int i = 0; i != groupElementList.Count; i++)
        {
            GroupScrollElement element = groupElementList[i];
            if (element.top + contentY < maskButtom || element.buttom + contentY > maskTop)
            {
                if (element.inited)
                {
                    HomePanelStageButtonPool.groupPool.Recycle(element.ui);
                }
            }
            else
            {
                if (!element.inited)
                {
                    HomePanelStageButtonPool.groupPool.Allocate().Init(element);
                }
            }
        }
    }
    /// <summary>
    /// Gives each entry, in list order, a top and a bottom one button height below it, stepping 270
    /// per entry from _offset + startPos. With _offset -20 and startPos 0, the tops are -20, -290
    /// and -560. The step does not depend on the button height.
    /// </summary>
    private void ComputeStageElementPos(List<HomePanelStageButtonPool.StageElement> list, float startPos)
    {
        float pos = _offset + startPos;
        float offset = 270f;
        for (int i = 0; i != list.Count; i++)
        {
            HomePanelStageButtonPool.StageElement element = list[i];
            element.top = pos;
            element.buttom = pos - HomePanelStageButtonPool.stageButtonHeight;
            pos -= offset;
        }
    }

    public void OnScrollRectValueChange(Vector2 v2)
    {
        OnScrollRectValueChange(selected, v2);
    }
    /// <summary>
    /// Last scroll offset of each tab list, keyed by list instance, written on every layout and
    /// read back when the tab is selected again.
    /// </summary>
    public Dictionary<List<HomePanelStageButtonPool.StageElement>, Vector2> posDict =
        new Dictionary<List<HomePanelStageButtonPool.StageElement>, Vector2>();
    /// <summary>
    /// Keeps buttons only for entries near the visible band. An entry spans top+contentY to
    /// buttom+contentY and is in view when that overlaps [-view height, 0]. With a view height of
    /// 1000 and contentY 500, an entry with top -1700 sits at -1200: out of view but within the 300
    /// margin, so its button is kept. With top -1900 it sits at -1400 and its button is returned.
    /// Buttons with rec set are never returned here.
    /// </summary>
    public void OnScrollRectValueChange(List<HomePanelStageButtonPool.StageElement> list, Vector2 v2)
    {
        posDict[list] = contentNode.anchoredPosition;
        float contentY = contentNode.anchoredPosition.y;

        float maskButtom = 0f;
        float maskTop = maskButtom - viewRectNode.sizeDelta.y;

        // A button is returned only 300 beyond the band, so small scrolls at the edge do not
        // return and retake the same button.
        float expendViewSize = 300f;

        for (int i = 0; i != list.Count; i++)
        {
            HomePanelStageButtonPool.StageElement element = list[i];
            if (element.top + contentY < maskTop || element.buttom + contentY > maskButtom)
            {
                if (element.inited && !element.stageButtonUI.rec)
                {
                    if (element.top + contentY < maskTop - expendViewSize || element.buttom + contentY > maskButtom + expendViewSize)
                    {
                        // The pool is chosen from the unlock type as on allocation below, so each
                        // button goes back to the pool it came from; DIY is tested before the
                        // unlocked flag.
                        element.inited = false;
                        if (element.unlockType == Stage.UnlockType.DIY)
                        {
                            HomePanelStageButtonPool.diyUIPool.Recycle(element.stageButtonUI as StageButtonDIY);
                        }
                        else if (element.unlocked)
                        {
                            if (element.unlockType == Stage.UnlockType.VIP)
                            {
                                HomePanelStageButtonPool.unlockedVIPUIPool.Recycle(element.stageButtonUI as StageButtonUnlockedUI);
                            }
                            else
                            {
                                HomePanelStageButtonPool.unlockedUIPool.Recycle(element.stageButtonUI as StageButtonUnlockedUI);
                            }
                        }
                        else if (element.unlockType == Stage.UnlockType.VIP)
                        {
                            HomePanelStageButtonPool.unlockedByVIPPool.Recycle(element.stageButtonUI as StageButtonUnlockByVIPUI);
                        }
                        else if (element.unlockType == Stage.UnlockType.Crown)
                        {
                            HomePanelStageButtonPool.unlockByCrownUIPool.Recycle(element.stageButtonUI as StageButtonUnlockByCrownUI);
                        }
                        else if (element.unlockType == Stage.UnlockType.Buy)
                        {
                            HomePanelStageButtonPool.unlockByDiamondUIPool.Recycle(element.stageButtonUI as StageButtonUnlockByDiamondUI);
                        }
                        else if (element.unlockType == Stage.UnlockType.AD)
                        {
                            HomePanelStageButtonPool.unlockedByADPool.Recycle(element.stageButtonUI as StageButtonUnlockByAD);
                        }
                    }
                }
            }
            else
            {
                if (!element.inited)
                {
                    // Unlocked stages get the plain unlocked button, or the VIP-styled one for VIP
                    // stages; locked ones get a button for their unlock type. Each is placed at x
                    // 24 and the entry's top under contentNode.
                    StageButtonUI stageButtonUI = null;
                    if (element.unlockType == Stage.UnlockType.DIY)
                    {
                        stageButtonUI = HomePanelStageButtonPool.diyUIPool.Allocate();
                    }
                    else if (element.unlocked)
                    {
                        if (element.unlockType == Stage.UnlockType.VIP)
                        {
                            stageButtonUI = HomePanelStageButtonPool.unlockedVIPUIPool.Allocate();
                        }
                        else
                        {
                            stageButtonUI = HomePanelStageButtonPool.unlockedUIPool.Allocate();
                        }
                    }
                    else if (element.unlockType == Stage.UnlockType.VIP)
                    {
                        stageButtonUI = HomePanelStageButtonPool.unlockedByVIPPool.Allocate();
                    }
                    else if (element.unlockType == Stage.UnlockType.Buy)
                    {
                        stageButtonUI = HomePanelStageButtonPool.unlockByDiamondUIPool.Allocate();
                    }
                    else if (element.unlockType == Stage.UnlockType.Crown)
                    {
                        stageButtonUI = HomePanelStageButtonPool.unlockByCrownUIPool.Allocate();
                    }
                    else if (element.unlockType == Stage.UnlockType.AD)
                    {
                        stageButtonUI = HomePanelStageButtonPool.unlockedByADPool.Allocate();
                    }
                    stageButtonUI.InitUI(element, contentNode, new Vector2(24f, element.top), panelName);
                }
            }
        }

        // The all tab also lays out its group rows and reactivates its first entry's button, which
        // ResetStageElement hides when the tab is left.
        if (list == allList)
        {
            UpdateGroup(contentY, maskTop, maskButtom);
            if (!allList[0].stageButtonUI.gameObject.activeSelf)
            { allList[0].stageButtonUI.gameObject.SetActive(true); }
        }

    }

    /// <summary>
    /// Toggle handler for the collected tab. With false, as the tab is left, it only recolours the
    /// tab text and hides addMusic. With true it returns the previous tab's buttons first, because
    /// ResetStageElement needs the old list, then switches, restores and sizes the content and
    /// places addMusic.
    /// </summary>
    public void Change2Collect(bool b)
    {
		UpdateRed();


		collectText.color = b ? selectedColor : normalColor;
        addMusic.gameObject.SetActive(b);
        if (b)
        {
            sr.StopMovement();
            panelName = "f";
            // Analytics event named Show_209_<panelName>, with the user info under "u".
            string strcode = PushEventButton.PushEventType.Show_209 + "_" + panelName;
            Dictionary<string, string> curDic = new Dictionary<string, string>();
            curDic.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(strcode, curDic);
            Facade.Instance.PlaySound(changeClip);
            ResetStageElement(selected);
            selected = collectStageList;
            selectedText = collectText;

            // posDict holds this tab's offset from its last layout; a negative y is raised to 0,
            // the top of the list.
            Vector2 vv = posDict[selected];
            if (vv.y < 0)
                vv.y = 0;
            contentNode.anchoredPosition = vv;
            ResetContentSize(HomePanelStageButtonPool.stageButtonHeight * 2);
            if (selected.Count != 0)
            {
                addMusic.localPosition = new Vector2(24, selected[selected.Count - 1].top - 270);

            }
            else
            {
                addMusic.localPosition = new Vector3(24, _offset);
            }
            OnScrollRectValueChange(Vector2.zero);
        }
    }

    /// <summary>
    /// Same steps for the VIP tab, with moreSong shown below its list.
    /// </summary>
    public void Change2VIP(bool b)
    {
		UpdateRed();

		moreSong.gameObject.SetActive(b);

        vipText.color =  b ? selectedColor:normalColor;
        if (b)
        {
            sr.StopMovement();
            panelName = "v";
            string strcode = PushEventButton.PushEventType.Show_209 + "_" + panelName;
            Dictionary<string, string> curDic = new Dictionary<string, string>();
            curDic.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(strcode, curDic);
            Facade.Instance.PlaySound(changeClip);
            ResetStageElement(selected);
            selected = vipStageList;
            selectedText = vipText;

            Vector2 vv = posDict[selected];
            if (vv.y < 0)
                vv.y = 0;
            contentNode.anchoredPosition = vv;
            ResetContentSize(HomePanelStageButtonPool.stageButtonHeight * 2);
            if (selected.Count != 0)
            {
                moreSong.anchoredPosition = new Vector2(24, selected[selected.Count - 1].top - 270 - 10);

            }
            else
            {
                moreSong.anchoredPosition = new Vector3(24, _offset);
            }
            OnScrollRectValueChange(Vector2.zero);
        }
    }
    /// <summary>
    /// Same steps for the DIY tab; diyGO is shown with it and no button is placed after the list.
    /// </summary>
    public void Change2DIY(bool b)
    {
		UpdateRed();

		diyGO.gameObject.SetActive(b);
        diyText.color = b ? selectedColor : normalColor;
        if (b)
        {
            sr.StopMovement();
            panelName = "ms";
            string strcode = PushEventButton.PushEventType.Show_209 + "_" + panelName;
            Dictionary<string, string> curDic = new Dictionary<string, string>();
            curDic.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(strcode, curDic);
            Facade.Instance.PlaySound(changeClip);
            ResetStageElement(selected);
            selected = diyStageList;
            selectedText = diyText;

            Vector2 vv = posDict[selected];
            if (vv.y < 0)
                vv.y = 0;
            contentNode.anchoredPosition = vv;
            ResetContentSize(HomePanelStageButtonPool.stageButtonHeight * 2);
            OnScrollRectValueChange(Vector2.zero);
        }
    }
    /// <summary>
    /// Selecting the China tab marks its red dot as seen (SelectRed = 1) and sends
    /// btn_main_cnselected before the Show_209 event; selectopen tells UpdateRed the tab is open.
    /// </summary>
    public void Changge2China(bool b)
    {
        selectopen = b;
        if (b)
        {
			Facade.Instance.playerData.SelectRed = 1;
			TabSelectRed.SetActive(false);
		}
		moreSong.gameObject.SetActive(b);
        chinaText.color = b ? selectedColor : normalColor;
        if (b)
        {
            string strcode = PushEventButton.PushEventType.btn_main_cnselected.ToString();
            Dictionary<string, string> curDic = new Dictionary<string, string>();
            curDic.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(strcode, curDic);
            sr.StopMovement();
            panelName = "china";
            string strcode1 = PushEventButton.PushEventType.Show_209 + "_" + panelName;
            Dictionary<string, string> curDic1 = new Dictionary<string, string>();
            curDic1.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(strcode1, curDic1);
            Facade.Instance.PlaySound(changeClip);
            ResetStageElement(selected);
            selected = chinaList;
            selectedText = chinaText;

            Vector2 vv = posDict[selected];
            if (vv.y < 0)
                vv.y = 0;
            contentNode.anchoredPosition = vv;
            ResetContentSize(HomePanelStageButtonPool.stageButtonHeight * 2);
            if (selected.Count != 0)
            {
                moreSong.anchoredPosition = new Vector2(24, selected[selected.Count - 1].top - 270 - 10);

            }
            else
            {
                moreSong.anchoredPosition = new Vector3(24, _offset);
            }
            OnScrollRectValueChange(Vector2.zero);
        }
    }
    /// <summary>
    /// Also sends btn_main_selected. This tab does not call UpdateRed, sizes the content with one
    /// button height of slack instead of two, and does so before restoring the offset.
    /// </summary>
    public void Change2Recommend(bool b)
    {
        recommendText.color =  b ? selectedColor : normalColor;
        if (b)
        {
            string strcode = PushEventButton.PushEventType.btn_main_selected.ToString();
            Dictionary<string, string> curDic = new Dictionary<string, string>();
            curDic.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(strcode, curDic);
            sr.StopMovement();
            panelName = "s";
            string strcode1 = PushEventButton.PushEventType.Show_209 + "_" + panelName;
            Dictionary<string, string> curDic1 = new Dictionary<string, string>();
            curDic1.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(strcode1, curDic1);
            Facade.Instance.PlaySound(changeClip);
            ResetStageElement(selected);
            selected = recommendList;
            selectedText = recommendText;
            ResetContentSize(HomePanelStageButtonPool.stageButtonHeight ); 
            Vector2 vv = posDict[selected];
            if (vv.y < 0)
                vv.y = 0;
            contentNode.anchoredPosition = vv;
            OnScrollRectValueChange(Vector2.zero);
        }
    }

    /// <summary>
    /// Shows the all tab's DIY, more-song and free-diamond extras and restores its saved offset
    /// without raising a negative y; its size is the fixed allPageSize.
    /// </summary>
    public void Chnage2All(bool b)
    {
		UpdateRed();

		allPageDIY.SetActive(b);
        allPageMoreSong.SetActive(b);
        freeDiamond.SetActive(b);
        allText.color = b ? selectedColor : normalColor;
        if (b)
        {
            sr.StopMovement();
            panelName = "a";
            string strcode1 = PushEventButton.PushEventType.Show_209 + "_" + panelName;
            Dictionary<string, string> curDic1 = new Dictionary<string, string>();
            curDic1.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(strcode1, curDic1);
            Facade.Instance.PlaySound(changeClip);
            ResetStageElement(selected);
            selected = allList;
            selectedText = allText;
            contentNode.anchoredPosition = posDict[selected];
            ResetContentSize(HomePanelStageButtonPool.stageButtonHeight);
            OnScrollRectValueChange(Vector2.zero);
        }
    }

    /// <summary>
    /// Returns each shown button of a list to its pool and clears inited, so the next layout
    /// allocates new ones. Buttons with rec set are only hidden and stay inited; for the all tab
    /// the group rows are returned too. A null list is ignored.
    /// </summary>
    public void ResetStageElement(List<HomePanelStageButtonPool.StageElement> list)
    {
        if (list == null) return;
        foreach (HomePanelStageButtonPool.StageElement element in list)
        {
            if (element.inited)
            {
                if (element.stageButtonUI.rec)
                {
                    element.stageButtonUI.gameObject.SetActive(false);
                    continue;
                }
                element.inited = false;
                if (element.unlockType == Stage.UnlockType.DIY)
                {
                    HomePanelStageButtonPool.diyUIPool.Recycle(element.stageButtonUI as StageButtonDIY);
                }
                else if (element.unlocked)
                {
                    if (element.unlockType == Stage.UnlockType.VIP)
                    {
                        HomePanelStageButtonPool.unlockedVIPUIPool.Recycle(element.stageButtonUI as StageButtonUnlockedUI);
                    }
                    else
                    {
                        HomePanelStageButtonPool.unlockedUIPool.Recycle(element.stageButtonUI as StageButtonUnlockedUI);
                    }
                }
                else if (element.unlockType == Stage.UnlockType.VIP)
                {
                    HomePanelStageButtonPool.unlockedByVIPPool.Recycle(element.stageButtonUI as StageButtonUnlockByVIPUI);
                }
                else if (element.unlockType == Stage.UnlockType.Crown)
                {
                    HomePanelStageButtonPool.unlockByCrownUIPool.Recycle(element.stageButtonUI as StageButtonUnlockByCrownUI);
                }
                else if (element.unlockType == Stage.UnlockType.Buy)
                {
                    HomePanelStageButtonPool.unlockByDiamondUIPool.Recycle(element.stageButtonUI as StageButtonUnlockByDiamondUI);
                }
                else if (element.unlockType == Stage.UnlockType.AD)
                {
                    HomePanelStageButtonPool.unlockedByADPool.Recycle(element.stageButtonUI as StageButtonUnlockByAD);
                }
            }
        }
        if (list == allList)
        {
            foreach (GroupScrollElement element in groupElementList)
            {
                if (element.inited)
                {
                    element.inited = false;
                    HomePanelStageButtonPool.groupPool.Recycle(element.ui);
                }
            }
        }
    }

    /// <summary>
    /// After an unlock, swaps each shown pooled button with this id in the selected list from its
    /// Crown, Buy or AD locked pool to an unlocked button at the same top. The old button is first
    /// moved to x 2000, off the view. If the stage is the all tab's first entry, that button is
    /// replaced by a new unlocked Hot instance at the old position and the old one destroyed; it
    /// stays hidden while another tab is shown.
    /// </summary>
    public void UnlockStage(int id)
    {
        if (selected == null) return;
        foreach (HomePanelStageButtonPool.StageElement element in selected)
        {
            if (element.id == id)
            {
                if (element.inited && !element.stageButtonUI.rec)
                {
                    element.stageButtonUI.transform.localPosition = new Vector3(2000,0);
                    if (element.unlockType == Stage.UnlockType.Crown)
                    {
                        HomePanelStageButtonPool.unlockByCrownUIPool.Recycle(element.stageButtonUI as StageButtonUnlockByCrownUI);
                    }
                    else if (element.unlockType == Stage.UnlockType.Buy)
                    {
                        HomePanelStageButtonPool.unlockByDiamondUIPool.Recycle(element.stageButtonUI as StageButtonUnlockByDiamondUI);
                    }
                    else if (element.unlockType == Stage.UnlockType.AD)
                    {
                        HomePanelStageButtonPool.unlockedByADPool.Recycle(element.stageButtonUI as StageButtonUnlockByAD);
                    }
                    HomePanelStageButtonPool.unlockedUIPool.Allocate().InitUI(element, contentNode, new Vector3(24f, element.top), panelName);
                }
            }
        }
        if(allList[0].id == id)
        {
            HomePanelStageButtonPool.StageElement element = allList[0];
            StageButtonUI tempStageButtonUI= element.stageButtonUI;
            element.stageButtonUI = GameObject.Instantiate<StageButtonUnlockedUI>(Facade.Instance.ResourcesLoad<StageButtonUnlockedUI>("pfb_StageButtonUnlockedHot"), contentNode);
            element.stageButtonUI.OnSpawn();
            element.stageButtonUI.InitUI(tempStageButtonUI.myStageElement, contentNode, tempStageButtonUI.transform.localPosition, panelName);
            GameObject.Destroy(tempStageButtonUI.gameObject);
            if (allList != selected)
            {
                element.stageButtonUI.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Swaps the first shown button with this id from locked VIP to unlocked VIP. If that button is
    /// not a locked VIP one, the method returns without searching further.
    /// </summary>
    public void UnlockVIPStage(int id)
    {
        if (selected == null) return;
        foreach (HomePanelStageButtonPool.StageElement element in selected)
        {
            if (element.id == id && element.inited)
            {
                if (!(element.stageButtonUI is StageButtonUnlockByVIPUI)) return;
                element.stageButtonUI.transform.localPosition = new Vector3(2000, 0);
                HomePanelStageButtonPool.unlockedByVIPPool.Recycle(element.stageButtonUI as StageButtonUnlockByVIPUI);
                HomePanelStageButtonPool.unlockedVIPUIPool.Allocate().InitUI(element, contentNode, new Vector3(24f, element.top), panelName);
                break;
            }
        }
    }
    /// <summary>
    /// The reverse of UnlockVIPStage: an unlocked button with this id goes back to a locked VIP
    /// one, and the search stops at the first shown entry with the id either way.
    /// </summary>
    public void ResetVIPStage(int id)
    {
        if (selected == null) return;
        foreach (HomePanelStageButtonPool.StageElement element in selected)
        {
            if (element.id == id && element.inited)
            {
                if (element.stageButtonUI is StageButtonUnlockedUI)
                {
                    element.stageButtonUI.transform.localPosition = new Vector3(2000, 0);
                    HomePanelStageButtonPool.unlockedVIPUIPool.Recycle(element.stageButtonUI as StageButtonUnlockedUI);
                    HomePanelStageButtonPool.unlockedByVIPPool.Allocate().InitUI(element, contentNode, new Vector3(24f, element.top), panelName);
                }
                break;
            }
        }
    }
    /// <summary>
    /// Reverse of UnlockStage for AD stages: each shown pooled unlocked button with the id becomes
    /// a locked AD button, and the all tab's first entry gets a new AD Hot instance.
    /// </summary>
    public void ResetADStage(int id)
    {
        if (selected == null) return;
        foreach (HomePanelStageButtonPool.StageElement element in selected)
        {
            if (element.inited && element.id == id && element.stageButtonUI is StageButtonUnlockedUI && !element.stageButtonUI.rec)
            {
                element.stageButtonUI.transform.localPosition = new Vector3(2000, 0);
                HomePanelStageButtonPool.unlockedUIPool.Recycle(element.stageButtonUI as StageButtonUnlockedUI);
                HomePanelStageButtonPool.unlockedByADPool.Allocate().InitUI(element, contentNode, new Vector3(24f, element.top), panelName);
            }
        }

        if (allList[0].id == id)
        {
            HomePanelStageButtonPool.StageElement element = allList[0];
            StageButtonUI tempStageButtonUI = element.stageButtonUI;
            element.stageButtonUI = GameObject.Instantiate<StageButtonUnlockByAD>(Facade.Instance.ResourcesLoad<StageButtonUnlockByAD>("pfb_StageButtonUnlcokByADHot"), contentNode);
            element.stageButtonUI.OnSpawn();
            element.stageButtonUI.InitUI(tempStageButtonUI.myStageElement, contentNode, tempStageButtonUI.transform.localPosition, panelName);
            GameObject.Destroy(tempStageButtonUI.gameObject);
            if (allList != selected)
            {
                element.stageButtonUI.gameObject.SetActive(false);
            }

        }
    }
    /// <summary>
    /// Same as ResetADStage for diamond-bought stages, using the diamond pool and Hot prefab.
    /// </summary>
    public void ResetDiamondStage(int id)
    {
        if (selected == null) return;
        foreach (HomePanelStageButtonPool.StageElement element in selected)
        {
            if (element.inited && element.id == id && element.stageButtonUI is StageButtonUnlockedUI && !element.stageButtonUI.rec)
            {
                element.stageButtonUI.transform.localPosition = new Vector3(2000, 0);
                HomePanelStageButtonPool.unlockedUIPool.Recycle(element.stageButtonUI as StageButtonUnlockedUI);
                HomePanelStageButtonPool.unlockByDiamondUIPool.Allocate().InitUI(element, contentNode, new Vector3(24f, element.top), panelName);
            }
        }
        if (allList[0].id == id)
        {
            HomePanelStageButtonPool.StageElement element = allList[0];
            StageButtonUI tempStageButtonUI = element.stageButtonUI;
            element.stageButtonUI=GameObject.Instantiate<StageButtonUnlockByDiamondUI>(Facade.Instance.ResourcesLoad<StageButtonUnlockByDiamondUI>("pfb_StageButtonUnlcokByDiamondHot"),contentNode);
            element.stageButtonUI.OnSpawn();
            element.stageButtonUI.InitUI(tempStageButtonUI.myStageElement, contentNode, tempStageButtonUI.transform.localPosition, panelName);
            GameObject.Destroy(tempStageButtonUI.gameObject);
            if (allList != selected)
            {
                element.stageButtonUI.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sizes the content past the last entry: height = -lastBottom + addHeight + half a button
    /// height. With a last bottom of -1100, a button height of 200 and addHeight 400, that is 1100
    /// + 400 + 100 = 1600. An empty list gets two button heights plus addHeight, and the width is
    /// kept. Callers run it after selected is switched, since it measures that list.
    /// </summary>
    public void ResetContentSize(float addHeight)
    {
        if (selected == allList)
        {
            contentNode.sizeDelta = allPageSize;
            return;
        }

        Vector2 v = Vector2.zero;
        if (selected.Count != 0)
        {
            v = new Vector2(contentNode.sizeDelta.x, -selected[selected.Count - 1].buttom + addHeight + HomePanelStageButtonPool.stageButtonHeight * 0.5f);
        }
        else
        {
            v = new Vector2(contentNode.sizeDelta.x, HomePanelStageButtonPool.stageButtonHeight * 2f + addHeight);
        }
        contentNode.sizeDelta = v;
    }

}

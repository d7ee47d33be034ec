/*
 * Runs the panel where the player picks a map type (line, snake or mix) for a stage and then
 * either starts it or leaves. Show must run first: it stores the stage ID, clip trigger, DIY flag
 * and heart cost that StartDIYPlay, BackToPanel and Stage2Menu read later. SetLine, SetSnake and
 * SetMix keep `type` and `pushtype` in step, and `type` is cast straight to
 * StageLoadWithText.LoadType when the stage scene loads. When playerData.ChooseMode is 0 and the
 * stage is not DIY, Show calls StartDIYPlay at once, so the panel is set up and then closed within
 * the same call. Analytics events go out at most steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DIYChooseMapPanel : MonoBehaviour
{
    public Button selectLine;
    public Button selectSnake;
    public Button StartPlay;
    public Button Back;
    /// <summary>
    /// 0 for line, 1 for snake, 2 for mix, set only by the three Set methods; the cast in
    /// StartDIYPlay relies on LoadType having the same order.
    /// </summary>
    public int type;
    /// <summary>
    /// Analytics label that the Set methods change together with `type`.
    /// </summary>
    public string pushtype="Line";
    public Image lineSprite;
    public Image SnakeSprite;
    public Image mixSprite;
    int stageID;
    public Toggle endlessMode;
    public GameObject endlessHintPanel;
    public GameObject diyTipsPanel;
    public GameObject difficultyNode;
    public GameObject menuClose;
    public GameObject stageClose;
	/// <summary>
	/// Set by Show; picks the DIY or normal branch in StartDIYPlay and BackToPanel.
	/// </summary>
	bool diy = false;
    public void Awake()
    {
        // EndlessToggle is raised before isOn is set, so any later check for EndlessToggle == 0,
        // such as the one in OnEndlessToggleChange, already sees a nonzero count.
        bool toggleValue = Facade.Instance.playerData.FBEndless == 1;
        if (toggleValue) Facade.Instance.playerData.EndlessToggle++;
        endlessMode.isOn = toggleValue;
    }

    string clipRequsetTrigger;
    /// <summary>
    /// Energy handed back through EnergyUP when the player leaves through BackToPanel or
    /// Stage2Menu; 0 means nothing is handed back.
    /// </summary>
    int useHeart;
    public void Show(int stageID, string clipRequsetTrigger, bool showToggleEndless, bool showMix, bool diy, int useHeart,bool difficulty)
    {
        // The stage's chinesestyle flag picks between the two colour calls before anything else on
        // the panel changes.
        if (Facade.Instance.GetStageByID(stageID).chinesestyle)
        {
            Facade.Instance.ChanggeShuimoColor();
        }
        else
        {
            Facade.Instance.CancelShuimoColor();
        }
        difficultyNode.SetActive(difficulty);
        // True when ChooseMode is 0; this gates the show events and the automatic start at the end
        // of Show.
        bool m = Facade.Instance.playerData.ChooseMode == 0;
        this.useHeart = useHeart;
        // The hint is closed on each Show, because StartDIYPlay picks its analytics event by
        // whether the hint is open.
        endlessHintPanel.SetActive(false);
		this.diy = diy;
        Facade.Instance.ChangeBGColor(stageID);
        if (diy)
        {
            if (m) PushEventButton.PushEvent(PushEventButton.PushEventType.show_mapchoose.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "type", pushtype} });
        }
        else
        {
            if (m) PushEventButton.PushEvent(PushEventButton.PushEventType.show_normalchoose.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", stageID.ToString() } });
        }
        gameObject.SetActive(true);
        // Stored before SetLine and the automatic start, because StartDIYPlay reads stageID and
        // the trigger.
        this.stageID = stageID;
        this.clipRequsetTrigger = clipRequsetTrigger;
        mixSprite.transform.parent.gameObject.SetActive(showMix);
        endlessMode.gameObject.SetActive(showToggleEndless);
        // The selection always resets to Line; in ChooseMode 0 for a non-DIY stage with mix shown
        // it switches to Mix, so an automatic start then loads type 2 rather than 0.
        SetLine();
        if (m && !diy)
        {
            if (showMix)
            {
                SetMix();
            }
        }
        diyTipsPanel.SetActive(diy);
        //menu close 关闭按钮
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            menuClose.SetActive(true);
            stageClose.SetActive(false);
        }
        else
        {
            stageClose.SetActive(true);
            menuClose.SetActive(false);
        }

        gameObject.SetActive(true);
        // Automatic start: StartDIYPlay hides the panel and loads the stage, so in this mode the
        // player never chooses a map.
        if (m && !diy)
        {
            StartDIYPlay();
        }
    }
    public void SetLine()
    {
        lineSprite.sprite = Facade.Instance.GetSprite("Select");
        mixSprite.sprite = Facade.Instance.GetSprite("Noselect");
        SnakeSprite.sprite = Facade.Instance.GetSprite("Noselect");
        // The selected option is drawn at 281 units square and the other two at 261.
        lineSprite.rectTransform.sizeDelta = new Vector2(281f, 281f);
        mixSprite.rectTransform.sizeDelta = new Vector2(261f, 261f);
        SnakeSprite.rectTransform.sizeDelta = new Vector2(261f, 261f);
        type = 0;
        pushtype = "Line";
    }
    public void SetSnake()
    {
        SnakeSprite.sprite = Facade.Instance.GetSprite("Select");
        lineSprite.sprite = Facade.Instance.GetSprite("Noselect");
        mixSprite.sprite = Facade.Instance.GetSprite("Noselect");
        SnakeSprite.rectTransform.sizeDelta = new Vector2(281f, 281f);
        mixSprite.rectTransform.sizeDelta = new Vector2(261f, 261f);
        lineSprite.rectTransform.sizeDelta = new Vector2(261f, 261f);
        type = 1;
        pushtype = "Snake";
    }

    public void SetMix()
    {
        type = 2;
        SnakeSprite.sprite = Facade.Instance.GetSprite("Noselect");
        lineSprite.sprite = Facade.Instance.GetSprite("Noselect");
        mixSprite.sprite = Facade.Instance.GetSprite("Select");
        SnakeSprite.rectTransform.sizeDelta = new Vector2(261f, 261f);
        mixSprite.rectTransform.sizeDelta = new Vector2(281f, 281f);
        lineSprite.rectTransform.sizeDelta = new Vector2(261f, 261f);
        pushtype = "Mix";
    }
    public bool IsDisplay()
    {
        // activeSelf reads only this object's own flag, not whether its parents are active.
        return gameObject.activeSelf;
    }

    public void OnEndlessToggleChange(bool b)
    {
        // Only switching the toggle on has an effect; switching it off does nothing.
        if (b)
        {
            // The hint appears only while the counter is 0: first switch-on shows it and sets the
            // counter to 1, and later switches skip it.
            if (Facade.Instance.playerData.EndlessToggle == 0)
            {
                endlessHintPanel.SetActive(true);
                PushEventButton.PushEvent(PushEventButton.PushEventType.show_endlessdetail.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", stageID.ToString() } });
            }
            Facade.Instance.playerData.EndlessToggle += 1;
        }
    }

    public void StartDIYPlay()
    {
        // DIY stages always start in Normal mode whatever the endless toggle says, and pass true
        // as the fifth argument where the normal path passes false.
        if (diy)
        {
			PushEventButton.PushEvent(PushEventButton.PushEventType.map_startbtn.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, {"type",pushtype.ToString() } });
            
            PushEventButton.PushEvent(PushEventButton.PushEventType.click_mapchoose_start.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, {"type",pushtype.ToString() } });
            // If there is no stage file for this stage and type, a localized message shows for 3
            // seconds and the panel stays open.
            if (Facade.Instance.CheckStageFileExist(stageID,type))
            {
                gameObject.SetActive(false);
                Facade.Instance.Menu2StageScene(stageID, clipRequsetTrigger, (StageLoadWithText.LoadType)type, GameMode.Normal, true, false);
            }
            else
            {
                string str = SimpleLocalization.Instance.GetTextFixArabic("mp3Originaldel");
                Facade.Instance.ShowMessagePanel(str, false, true, 3f);
            }
            return;
        }
        // A start pressed while the endless hint is still open is reported under its own event
        // name.
        if (!endlessHintPanel.activeSelf)
            PushEventButton.PushEvent(PushEventButton.PushEventType.click_normalchoose_start.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", stageID.ToString() }, { "endless", endlessMode.isOn ? "1" : "0" },{ "type", pushtype } });
        else
            PushEventButton.PushEvent(PushEventButton.PushEventType.click_endlessdetail_start.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", stageID.ToString() }, { "endless", endlessMode.isOn ? "1" : "0" }, { "type", pushtype } });
        gameObject.SetActive(false);
        // The endless toggle picks GameMode.Endless or GameMode.Normal.
        Facade.Instance.Menu2StageScene(stageID, clipRequsetTrigger, (StageLoadWithText.LoadType)type, endlessMode.isOn ? GameMode.Endless : GameMode.Normal, false, false);
    }

    public void BackToPanel()
    {
        // Leaving hands back the heart cost given to Show.
        if (useHeart != 0)
        {
            Facade.Instance.EnergyUP(useHeart);
        }
        // Reverts the background to the colour for LastMusicID, undoing ChangeBGColor(stageID)
        // from Show.
        Facade.Instance.ChangeBGColor(Facade.Instance.playerData.LastMusicID);
        if (diy)
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.click_mapchoose_back.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } });
        }
        else
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.click_normalchoose_back.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", stageID.ToString() } });
        }
        gameObject.SetActive(false);
        Facade.Instance.OpenPanelCloseClipPanel();
    }

    public void CloseEndlessDetail()
    {
        endlessHintPanel.SetActive(false);
        PushEventButton.PushEvent(PushEventButton.PushEventType.click_endlessdetail_back.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", stageID.ToString() } });
    }
    
    /// <summary>
    /// Like BackToPanel, but always sends the normal back event and loads the menu scene rather
    /// than going back to the clip panel.
    /// </summary>
    public void Stage2Menu()
    {
        if (useHeart != 0)
        {
            Facade.Instance.EnergyUP(useHeart);
        }
        Facade.Instance.ChangeBGColor(Facade.Instance.playerData.LastMusicID);
        PushEventButton.PushEvent(PushEventButton.PushEventType.click_normalchoose_back.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", stageID.ToString() } });
        gameObject.SetActive(false);
        Facade.Instance.Stage2MenuScene();
    }
}

/*
 * Pre-game panel that waits for a tap to start a stage and hosts one-time video guides. Show sets
 * colours, records the load type and resets the mode widgets; a click pushes an event and, when no
 * guide is on screen, closes the panel and starts play. StartPrepare must run before InitGuideLine
 * or InitGuideSnake, because it creates the players for guides not yet shown and the shared
 * RenderTexture they render into. ShowChangeModePanel stores a target mode, and ChangeMode later
 * reloads the stage with it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class StartByWaitPlayerInputPanel : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Set to false while a guide video is being prepared, and back to true by its prepareCompleted
    /// handler.
    /// </summary>
    public bool snakePrepare = true;
    public bool linePrepare = true;
    public VideoPlayer lineGuide;
    public VideoPlayer snakeGuide;
    public GameObject guideRoot;
    public GameObject touchGO;
    public RawImage guideImage;
    public VideoClip lineClip;
    public VideoClip snakeClip;
    /// <summary>
    /// Guards StartPrepare, so the players and the render texture are created once per panel
    /// instance.
    /// </summary>
    bool callPrepare = false;
    RenderTexture rt;
    GameObject nowGuide;
    /// <summary>
    /// Playback speed applied to both guide players when they are created.
    /// </summary>
    [Range(0, 2), SerializeField]
    float playSpeed = 0.6f;
    [SerializeField] GameObject[] stageTypeToggleList;
    [SerializeField] GameObject[] stageTypeButton;
    [SerializeField] Sprite[] offSprites;
    [SerializeField] Sprite[] onSprites;
    [SerializeField] Image fromStageSR;
    [SerializeField] Image targetStageSR;
    [SerializeField] Toggle endlessModeToogle;
    [SerializeField] GameObject endlessTip;
    [SerializeField] GameObject changeModePanel;

    public Image QuitButtonColor;
    public Image taptostart;
    public Text taptos;

    public void OnPointerClick(PointerEventData eventData)
    {
        string playenv = PushEventButton.PushEventType.click_taptoplay.ToString();
        Dictionary<string, string> obj = new Dictionary<string, string>();
        // Payload flags are "1" or "0" strings; mysong is "1" when the current stage ID is
        // negative.
        obj.Add("endless", StageManager.gameMode == GameMode.Endless ? "1" : "0");
        obj.Add("u", Facade.Instance.GetUserInfo);
        obj.Add("type", _loadType.ToString());
        obj.Add("mysong", Facade.Instance.NowStageID < 0 ? "1" : "0");
        PushEventButton.PushEvent(playenv, obj);

		// A tap while a guide video is showing only pushes the event and does not start play.
		if (!guideRoot.activeSelf) 
        {
			Close();
			Facade.Instance.StartPlay();
		}
	}

    /// <summary>
    /// Activates only the toggle at index and deactivates the rest; an index outside the array
    /// leaves all of them off.
    /// </summary>
    void SetToggle(int index)
    {
        for (int i = 0; i != stageTypeToggleList.Length; i++)
        {
            stageTypeToggleList[i].SetActive(i == index);
        }
    }
    public void Show(StageLoadWithText.LoadType[] typeList, StageLoadWithText.LoadType loadType)
    {
        // Chinese-style stages get black UI and a ChanggeShuimoColor call, which pairs with
        // CancelShuimoColor in OnClickQuit.
        if(Facade.Instance.NowStage().chinesestyle)
        {
            QuitButtonColor.color = Color.black;
            taptostart.color = Color.black;
            taptos.color = Color.black;

            Facade.Instance.ChanggeShuimoColor();
        }
        else
        {
            QuitButtonColor.color = Color.white;
            taptostart.color = Color.white;
            taptos.color = Color.white;
        }

        Debug.Log("ShowStartByWaitPlayerInputPanel");
        // Stored early because OnPointerClick, ShowChangeModePanel and ChangeMode all read
        // _loadType.
        _loadType = loadType;
        gameObject.SetActive(true);
        endlessTip.SetActive(false);

        foreach (var item in stageTypeButton)
        {
            item.SetActive(false);
        }
        if (typeList != null && !StageManager.firstPlay)
        {
            foreach (var item in typeList)
            {
                stageTypeButton[(int)item].SetActive(false);
            }
            endlessModeToogle.gameObject.SetActive(false);
            endlessModeToogle.isOn = StageManager.gameMode == GameMode.Endless;
            // Highlights the toggle that matches the current load type.
            SetToggle((int)loadType);
        }
        else
        {
            endlessModeToogle.gameObject.SetActive(false);
        }

        if (Facade.Instance.ClipType == ClipType.DIY)
        {
            endlessModeToogle.gameObject.SetActive(false);
        }
        changeModePanel.SetActive(false);
    }
    public void Close()
    {
        Debug.Log("CloseStartByWaitPlayerInputPanel");
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Works out which guide is active to find its clip, then clears the matching clip field so it
    /// is not reused. It destroys both the player object and the clip; with no active guide it only
    /// hides guideRoot.
    /// </summary>
    public void CloseGuide()
    {
        if (nowGuide != null)
        {
            VideoClip clip = null;
            if (lineGuide != null && nowGuide == lineGuide.gameObject)
            {
                clip = lineClip;
                lineClip = null;
            }
            else if (snakeGuide != null && nowGuide == snakeGuide.gameObject)
            {
                clip = snakeClip;
                snakeClip = null;
            }
            Destroy(nowGuide);
            Destroy(clip);
        }
        guideRoot.SetActive(false);
    }
    public void StartPrepare()
    {
        if (callPrepare)
            return;
        Debug.Log("StartPrepare");
        // A guide is prepared only while player data records it as 0; the Init methods set it to 1
        // once it plays.
        if (Facade.Instance.playerData.GuideLine == 0)
        {
            linePrepare = false;
            lineGuide = new GameObject("lineGuide").AddComponent<VideoPlayer>();
            lineGuide.playOnAwake = false;
            lineGuide.clip = lineClip;
            lineGuide.playbackSpeed = playSpeed;
            // Keeps the player alive across scene loads; CloseGuide is where it gets destroyed.
            DontDestroyOnLoad(lineGuide.gameObject);
            lineGuide.isLooping = true;
            // Prepare completes later, and lineprepareCompleted then flips linePrepare back to
            // true.
            lineGuide.waitForFirstFrame = false;
            lineGuide.prepareCompleted += lineprepareCompleted;
            lineGuide.Prepare();
        }
        if (Facade.Instance.playerData.GuideSnake == 0)
        {

            snakePrepare = false;
            snakeGuide = new GameObject("SnakeGuide").AddComponent<VideoPlayer>();
            snakeGuide.playOnAwake = false;
            snakeGuide.clip = snakeClip;
            snakeGuide.playbackSpeed = playSpeed;
            DontDestroyOnLoad(snakeGuide.gameObject);
            snakeGuide.isLooping = true;
            snakeGuide.waitForFirstFrame = false;
            snakeGuide.prepareCompleted += snakeprepareCompleted;
            snakeGuide.Prepare();

        }
        callPrepare = true;

        // One 700x1200 texture with a 16-bit depth buffer serves whichever guide is playing.
        rt = new RenderTexture(700, 1200, 16);
        guideImage.texture = rt;
    }

    void snakeprepareCompleted(VideoPlayer source)
    {
        snakePrepare = true;
    }

    void lineprepareCompleted(VideoPlayer source)
    {
        linePrepare = true;
    }

    /// <summary>
    /// Requires StartPrepare to have created snakeGuide while GuideSnake was 0. It marks the guide
    /// shown, hides the tap target, steps one frame and plays into the shared texture. Otherwise it
    /// shows the tap target and no guide.
    /// </summary>
    public void InitGuideSnake()
    {
        if (Facade.Instance.playerData.GuideSnake == 0)
        {
            touchGO.SetActive(false);
            Facade.Instance.playerData.GuideSnake = 1;
            snakeGuide.targetTexture = rt;
            snakeGuide.StepForward();
            snakeGuide.Play();
            guideRoot.SetActive(true);
            nowGuide = snakeGuide.gameObject;
        }
        else
        {
            touchGO.SetActive(true);
            guideRoot.SetActive(false);
        }


    }
    /// <summary>
    /// Same flow as InitGuideSnake for the line guide; guideRoot is hidden first and shown again
    /// only when the guide plays.
    /// </summary>
    public void InitGuideLine()
    {
        guideRoot.SetActive(false);
        if (Facade.Instance.playerData.GuideLine == 0)
        {
            touchGO.SetActive(false);
            lineGuide.targetTexture = rt;
            lineGuide.StepForward();
            lineGuide.Play();
            guideRoot.SetActive(true);
            nowGuide = lineGuide.gameObject;
            Facade.Instance.playerData.GuideLine = 1;
        }
        else
        {
            guideRoot.SetActive(false);
            touchGO.SetActive(true);
        }

    }

    public void OnClickQuit()
    {
        // Quitting sets callShowInsAD and, on a first play, clears firstPlay before showing the
        // unlock panel.
        Facade.Instance.callShowInsAD = true;
        if (StageManager.firstPlay)
        {
            StageManager.firstPlay = false;
            Facade.Instance.ShowUnlockPanelCallByFirstPlayLitterStar();
        }
        string backEnv = PushEventButton.PushEventType.Back.ToString();
        Dictionary<string, string> obj = new Dictionary<string, string>();
        // The payload p is "stage_" followed by the stage ID, for example stage_12.
        obj.Add("p", string.Concat("stage_", Facade.Instance.NowStageID.ToString()));
        PushEventButton.PushEvent(backEnv, obj);

        Facade.Instance.CancelShuimoColor();
    }

    public void ChangeEndlessMode(bool isOn)
    {
        StageManager.gameMode = isOn ? GameMode.Endless : GameMode.Normal;
        // The endless tip appears only the first time the toggle is switched on, tracked by
        // EndlessToggle rising from 0.
        if(isOn && Facade.Instance.playerData.EndlessToggle == 0)
        {
            Facade.Instance.playerData.EndlessToggle++;
            endlessTip.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the current mode's off sprite beside the chosen mode's on sprite; modeID indexes
    /// onSprites and is kept for ChangeMode.
    /// </summary>
    public void ShowChangeModePanel(int modeID)
    {
        fromStageSR.sprite = offSprites[(int)_loadType];
        targetStageSR.sprite = onSprites[modeID];
        changeModePanel.SetActive(true);
        changeModeID = modeID;
    }

    int changeModeID;
    public StageLoadWithText.LoadType _loadType;
    /// <summary>
    /// Applies the mode stored by ShowChangeModePanel, hides the panel and reloads the current
    /// stage with the toggle's game mode. Whether the stage ID is negative is passed as the fifth
    /// argument.
    /// </summary>
    public void ChangeMode()
    {
        _loadType = (StageLoadWithText.LoadType)changeModeID;
        gameObject.SetActive(false);
        Facade.Instance.Menu2StageScene(Facade.Instance.NowStageID, "ChangeMode", _loadType, endlessModeToogle.isOn ? GameMode.Endless : GameMode.Normal,
			Facade.Instance.NowStageID < 0 , false);
        SetToggle((int)_loadType);
    }
}

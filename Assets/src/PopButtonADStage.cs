/*
 * Popup for a locked stage that shows its name, author and cover, lets the player preview its
 * music and offers an unlock through a reward ad. Init fills in the view. Image and clip loads are
 * requested through the facade and the event system, and their results come back through events
 * registered while the object is enabled. The static stageID ties these callbacks to the stage on
 * show, and Update mirrors the loading state onto a progress canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopButtonADStage : MonoBehaviour
{
    public Text nameText;
    public Text authorText;
    public Image musicImage;

    public Image loadingImage;
    public Canvas loadingCanvas;

    public CanvasGroup canvasGroup;
    public Button unlockStageByAD;
    public Button unlockStageByDiamond;
    public Text diamondPriceText;
    public Button tryListenBtn;
    /// <summary>
    /// Static, so every instance shares it; each load callback compares its id with this and
    /// ignores other stages.
    /// </summary>
    public static int stageID = 0;
    public Image playStateImage;
    public bool playing = false;
    public bool loading = false;
    public AudioSource audioSource;
    private float loadProgress = 0;

    void Start()
    {

        // Both unlock buttons first call PushTime(10000) on the action queue and then do nothing
        // more while the unlock panel is already displayed.
        unlockStageByAD.onClick.AddListener(() => 
        {
            Facade.Instance.actionQueue.PushTime(10000);
            if (Facade.Instance.uiManager.UnlockStagePanelIsDisplay())
            {
                return;
            }
            // The reward ad is requested by event, with a placement name, a button kind and the
            // stage id as text.
            EventHandler.ExecuteEvent<string, PushEventButton.AdButton, string>("ShowRewardAD", "unlock_stage_207",PushEventButton.AdButton.AD_207Unlock, stageID.ToString());
            PushEventButton.PushEvent(PushEventButton.PushEventType.Click_207Unlock.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", stageID.ToString() }, {"t","ad" } });
        });

        unlockStageByDiamond.onClick.AddListener(() => 
        {
            Facade.Instance.actionQueue.PushTime(10000);
            if (Facade.Instance.uiManager.UnlockStagePanelIsDisplay())
            {
                return;
            }
            Facade.Instance.OnGameStageTryUnlcokDiamondStage(stageID);
            PushEventButton.PushEvent(PushEventButton.PushEventType.Click_207Unlock.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", stageID.ToString() }, { "d", "diamond" } });
        });
        // Toggles preview playback.
        tryListenBtn.onClick.AddListener(() => 
        {
            ChangePlayState(!playing);
        });
    }

    public void Init(int stageID, string stageName, string author, Sprite image,Stage.UnlockType type)
    {
        nameText.text = stageName;
        authorText.text = author;

        // With no cover yet, a load is requested and the default sprite is shown;
        // OnStageImageLoaded swaps in the real image when it arrives.
        if(image == null)
        {
            Facade.Instance.stageSceneLoaded = false;
            Facade.Instance.TryLoadStageImage(stageID);
            musicImage.sprite = StageButtonUI.defaultStageSprite;
        }
        else
        {
            musicImage.sprite = image;
        }

        PopButtonADStage.stageID = stageID;
        // Stops any preview left over from the previous stage.
        ChangePlayState(false);
        // Both unlock buttons start hidden, and only the ad button is shown, for Buy and AD unlock
        // types; Init never shows the diamond button.
        unlockStageByAD.gameObject.SetActive(false);
        unlockStageByDiamond.gameObject.SetActive(false);
        if(type == Stage.UnlockType.Buy || type == Stage.UnlockType.AD )
        {
            unlockStageByAD.gameObject.SetActive(true);
        }
        
    }
    /// <summary>
    /// Handlers are registered only while enabled, so loads that finish while the popup is hidden
    /// go unseen.
    /// </summary>
    void OnEnable()
    {
        
        EventHandler.RegisterEvent<int, float>("UpdateClipLoadProgress", UpdateClipLoadProgress);
        EventHandler.RegisterEvent<int>("OnLoadClipTaskSuccess", OnLoadClipTaskSuccess);
        EventHandler.RegisterEvent<int,string>("OnLoadClipTaskFailed", OnLoadClipTaskFailed);
        EventHandler.RegisterEvent<int>("OnStageImageLoaded", OnStageImageLoaded);
    }

    void OnDisable()
    {
        EventHandler.UnregisterEvent<int, float>("UpdateClipLoadProgress", UpdateClipLoadProgress);
        EventHandler.UnregisterEvent<int>("OnLoadClipTaskSuccess", OnLoadClipTaskSuccess);
        EventHandler.UnregisterEvent<int,string>("OnLoadClipTaskFailed", OnLoadClipTaskFailed);

        EventHandler.UnregisterEvent<int>("OnStageImageLoaded", OnStageImageLoaded);
    }
    
    void OnStageImageLoaded(int id)
    {
        if (PopButtonADStage.stageID == id)
        {
            musicImage.sprite = Facade.Instance.GetStageByID(id).stageimage;
        }
    }

    void UpdateClipLoadProgress(int id,float progress)
    {
        if (PopButtonADStage.stageID == id)
        {
            loadProgress = progress;
        }
    }
    /// <summary>
    /// Plays the loaded clip only if the player has not paused in the meantime.
    /// </summary>
    void OnLoadClipTaskSuccess(int id)
    {
        if(PopButtonADStage.stageID == id)
        {
            if (playing)
            {
                loading = false;
                audioSource.clip = Facade.Instance.GetClipByStageID(id, false);
                audioSource.Play();
            }
        }
    }

    public void OnLoadClipTaskFailed(int id,string msg)
    {
        if (PopButtonADStage.stageID == id)
        {
            ChangePlayState(false);
        }
    }

    void Update()
    {
        if (loading)
        {
            // The fill shrinks as loading advances: progress 0.25 gives a fill of 0.75.
            loadingImage.fillAmount = 1 - loadProgress;
            if (!loadingCanvas.enabled)
            {
                loadingCanvas.enabled = true;
            }
        }
        else
        {
            if (loadingCanvas.enabled)
            {
                loadingCanvas.enabled = false;
            }
        }


    }

    


    /// <summary>
    /// Starting playback plays a cached clip at once or, if none is loaded, shows the loading
    /// canvas and requests a load task, and the clip then starts from OnLoadClipTaskSuccess.
    /// Stopping resets the icon, hides the canvas and stops the audio.
    /// </summary>
    public void ChangePlayState(bool newState)
    {
        if (newState)
        {
            playing = true;
            playStateImage.sprite = StageButtonUI.pauseSprite;
            AudioClip clip = Facade.Instance.GetClipByStageID(stageID, false);
            if (clip == null)
            {
                loading = true;
                Facade.Instance.stageSceneLoaded = false;
                EventHandler.ExecuteEvent<int, string, LoadActionMode, string>("CreateLoadClipTask", stageID, Facade.Instance.GetClipAssetNameByID(stageID), LoadActionMode.Task, "TL207");
            }
            else
            {
                loading = false;
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
        else
        {
            playing = false;
            playStateImage.sprite = StageButtonUI.playSprite;
            loadingCanvas.enabled = false;
            loading = false;
            audioSource.Stop();
        }
    }
}

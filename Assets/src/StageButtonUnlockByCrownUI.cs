/*
 * Stage button for a stage unlocked by a crown count. OnSpawn hooks the unlock hint text to
 * GetUnlockHintText and the try button to PlayStageByAd. InitUI adds the serial number, diamond
 * count, play/pause state and festive background. Update and LateUpdate refresh the cover, spin it
 * during playback and drive the loading ring.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageButtonUnlockByCrownUI : StageButtonUI
{
    public Text getDiamondNumText;
    public LocalizationOverrideExpandText unlockNeedCrownText;
    public LocalizationTextV2 localizationTextV2;
    public Text stageIDText;
    public Button tryButton;
    public GameObject Festivials;
    public GameObject bg;

    bool crownplaying = false;
    private int id;
    public override void OnSpawn()
    {
        base.OnSpawn();
        // The hint text calls back with its format string when the language changes.
        unlockNeedCrownText.onLanguageChangeAction = GetUnlockHintText;
        if (tryButton != null)
        {
            tryButton.onClick.AddListener(() =>
            {
                Facade.Instance.PlayStageByAd(myStageElement.id, true);
            });
        }
    }


    public override void ChangePlayStateUI(bool playing)
    {
        base.ChangePlayStateUI(playing);
        playStateImage.sprite = playing ? pauseSprite : playSprite;
        // crownplaying drives the rotation in LateUpdate.
        crownplaying = playing;
        if (!playing)
        {
            musicImage.transform.eulerAngles = Vector3.zero;
        }
    }

    public override void InitUI(HomePanelStageButtonPool.StageElement stage, Transform parent, Vector2 pos, string panelName)
    {
        base.InitUI(stage, parent, pos, panelName);
        this.stageIDText.text = stage.Serialnumber;
        this.getDiamondNumText.text = stage.diamondMaxNum.ToString();
        this.localizationTextV2.Refresh();
        // Restores the pause icon if this stage's try-listen is already running when the button is
        // reused.
        if (Facade.Instance.NowTryListenerBGMID == stage.id && Facade.Instance.GetClipByStageID(stage.id, false) != null)
        {
            crownplaying = true;
            playStateImage.sprite = StageButtonUI.pauseSprite;
        }
        else
        {
            crownplaying = false;
            playStateImage.sprite = StageButtonUI.playSprite;
        }

        if (stage.chinesestyle)
        {
            bg.SetActive(false);
            Festivials.SetActive(true);
        }
        else
        {
            bg.SetActive(true);
            Festivials.SetActive(false);
        }

        musicImage.transform.localEulerAngles = Vector3.zero;
        id = stage.id;
    }
    private void Update()
    {
        // Uses the id cached in InitUI, not the possibly null myStageElement.
        if (Facade.Instance.NoImgaeToGetImage(id))
        {
            musicImage.sprite = Facade.Instance.GetStageByID(id).stageimage;
        }
        else
        {
            musicImage.sprite = Facade.Instance.GetStageSprite("spr_Stage_-1");
        }
    }
    /// <summary>
    /// x is a format string whose {0} receives the crown count: "Need {0}" with 30 gives "Need 30".
    /// Unbound buttons return "NULL".
    /// </summary>
    string GetUnlockHintText(string x)
    {
        if (myStageElement != null)
        {
            return string.Format(x, myStageElement.unlockCrownNum);
        }
        return "NULL";
    }

    private void LateUpdate()
    {
        if (_inited)
        {
            if (crownplaying)
                musicImage.transform.Rotate(Vector3.forward, Time.deltaTime * rotateSpeed);
            if (myStageElement.isLoading && Facade.Instance.NowTryListenerBGMID == myStageElement.id)
            {
                // Fill is 1 minus progress: 0.4 loaded leaves a 0.6 fill.
                loadingImage.fillAmount = 1 - myStageElement.loadingProgress;
                if (!loadingCanvas.enabled)
                    loadingCanvas.enabled = true;
            }
            else
            {
                if (loadingCanvas.enabled)
                    loadingCanvas.enabled = false;
            }
        }
    }
}

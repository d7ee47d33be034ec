/*
 * Stage button for a stage unlocked by a rewarded ad. Its button stores the target id on Facade
 * and raises ShowRewardAD. InitUI adds the diamond count, the play/pause icon from the current
 * try-listen state, and the festive or normal background. Update refreshes the cover image every
 * frame; LateUpdate spins the cover while playing and shows a loading ring while the try-listen
 * clip loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageButtonUnlockByAD : StageButtonUI
{
    public Button unlockWithADButton;
    private int id;

    public Text maxDiamondText;
    bool playing = false;

    public GameObject Festivial;
    public GameObject bg;
    public override void OnSpawn()
    {
        base.OnSpawn();
        unlockWithADButton.onClick.AddListener(() =>
        {
            // Ignores clicks while recycled, when myStageElement is null.
            if (!_inited)
                return;
            Facade.Instance.unlockWithADTargetStageID = myStageElement.id;
            EventHandler.ExecuteEvent("ShowRewardAD", "unlock_stage", PushEventButton.AdButton.AD_UNLOCK_STAGE, myStageElement.id.ToString());
        });
    }

    public override void InitUI(HomePanelStageButtonPool.StageElement newStage, Transform parent, Vector2 pos, string panelName)
    {
        base.InitUI(newStage, parent, pos, panelName);
        maxDiamondText.text = newStage.diamondMaxNum.ToString();
        // Shows pause only when this stage is the one being tried and its clip is already
        // available.
        if (Facade.Instance.NowTryListenerBGMID == newStage.id && Facade.Instance.GetClipByStageID(newStage.id, false) != null)
        {
            playing = true;
            playStateImage.sprite = StageButtonUI.pauseSprite;
        }
        else
        {
            playing = false;
            playStateImage.sprite = StageButtonUI.playSprite;
        }

        if (newStage.chinesestyle)
        {
            bg.SetActive(false);
            Festivial.SetActive(true);
        }
        else
        {
            bg.SetActive(true);
            Festivial.SetActive(false);
        }

        id = newStage.id;

        musicImage.transform.localEulerAngles = Vector3.zero;
    }
    private void Update()
    {
        // Reads the id cached in InitUI rather than myStageElement, which is null after recycle.
        if (Facade.Instance.NoImgaeToGetImage(id))
        {
            musicImage.sprite = Facade.Instance.GetStageByID(id).stageimage;
        }
        else
        {
            musicImage.sprite = Facade.Instance.GetStageSprite("spr_Stage_-1");
        }
    }
    public override void ChangePlayStateUI(bool playing)
    {
        base.ChangePlayStateUI(playing);
        playStateImage.sprite = playing ? StageButtonUI.pauseSprite : StageButtonUI.playSprite;
        this.playing = playing;
        if (!playing)
        {
            // Resets the cover's rotation when playback stops, so the spin does not leave it
            // tilted.
            musicImage.transform.eulerAngles = Vector3.zero;
        }
    }


    private void LateUpdate()
    {
        if (_inited)
        {
            if (playing)
                musicImage.transform.Rotate(Vector3.forward, Time.deltaTime * rotateSpeed);
            if (myStageElement.isLoading && Facade.Instance.NowTryListenerBGMID == myStageElement.id)
            {
                // Fill runs opposite to progress: at loadingProgress 0.25 the ring is 0.75 full.
                loadingImage.fillAmount = 1 - myStageElement.loadingProgress;
                // Checks first, so enabled is only written when it changes.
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

/*
 * Stage button for a stage unlocked with diamonds or a rewarded ad. The try button sets Facade's
 * ad target and raises ShowRewardAD. The buy button compares the player's diamonds with the price,
 * then either opens the ad tips panel or asks Facade to buy, passing rec. InitUI shows the price,
 * max diamonds, play state and background; Update and LateUpdate keep the cover, rotation and
 * loading ring current.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageButtonUnlockByDiamondUI : StageButtonUI
{
    public Text pricesText;
    public Button tryButton;
    public Button buyButton;
    public Text maxDiamondText;
    private int id;
    bool playing = false;

    public GameObject Festvial;
    public GameObject bg;
    public override void OnSpawn()
    {
        base.OnSpawn();
        tryButton.onClick.AddListener(() =>
        {

            // Ignores clicks unless the button is bound and the element still points back to this
            // instance. This rules out clicks on a recycled or reassigned button.
            if (myStageElement == null || myStageElement.stageButtonUI != this)
                return;
            Facade.Instance.unlockWithADTargetStageID = myStageElement.id;
            EventHandler.ExecuteEvent("ShowRewardAD", "unlock_stage", PushEventButton.AdButton.AD_UNLOCK_STAGE, myStageElement.id.ToString());
        });
        buyButton.onClick.AddListener(() =>
        {
            if (myStageElement == null || myStageElement.stageButtonUI != this)
                return;
            // Only strictly fewer diamonds blocks the purchase: with 50 diamonds a price of 50
            // buys, while 51 opens the tips panel.
            if (Facade.Instance.playerData.Diamond < myStageElement.unlockDiamondNum)
            {
                Facade.Instance.uiManager.GetUnlockWithADTipsPanel().Show(myStageElement.id, false);
            }
            else
            {
                Facade.Instance.TryBuyStageWithDiamond(myStageElement.id, rec);
            }
        });
    }

    public override void InitUI(HomePanelStageButtonPool.StageElement newStage, Transform parent, Vector2 pos, string panelName)
    {
        base.InitUI(newStage, parent, pos, panelName);
        pricesText.text = newStage.unlockDiamondNum.ToString();
        maxDiamondText.text = newStage.diamondMaxNum.ToString();
        // Pause icon only if this stage is being tried and its clip is loaded.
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
            Festvial.SetActive(true);
        }
        else
        {
            bg.SetActive(true);
            Festvial.SetActive(false);
        }


        musicImage.transform.localEulerAngles = Vector3.zero;
        id = newStage.id;
    }

    public override void ChangePlayStateUI(bool playing)
    {
        base.ChangePlayStateUI(playing);
        playStateImage.sprite = playing ? StageButtonUI.pauseSprite : StageButtonUI.playSprite;
        this.playing = playing;
        if (!playing)
        {
            // Resets the cover rotation once playback stops.
            musicImage.transform.eulerAngles = Vector3.zero;
        }
    }
    private void Update()
    {
        // Uses the cached id, not myStageElement, so this does not depend on the button being
        // bound.
        if (Facade.Instance.NoImgaeToGetImage(id))
        {
            musicImage.sprite = Facade.Instance.GetStageByID(id).stageimage;
        }
        else
        {
            musicImage.sprite = Facade.Instance.GetStageSprite("spr_Stage_-1");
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
                // Fill is 1 minus progress: at 0.3 loaded the ring is 0.7 full.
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

/*
 * Stage button for a VIP-only stage. Its button opens the VIP panel tagged with the stage id.
 * InitUI shows max diamonds, the play state and the festive or normal background. LateUpdate spins
 * the cover while playing and shows the loading ring while the try-listen clip loads; unlike the
 * other unlock buttons, it has no per-frame cover refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageButtonUnlockByVIPUI : StageButtonUI
{
    public Button subscriptionButton;

    public Text maxDiamondText;
    bool playing = false;

    public GameObject Festvial;
    public GameObject bg;
    public override void OnSpawn()
    {
        base.OnSpawn();
        subscriptionButton.onClick.AddListener(() =>
        {
            // The third argument is "m_" followed by the id, e.g. "m_42" for stage 42.
            Facade.Instance.ShowVipPanel(false, 4, "m_" + myStageElement.id);
        });
    }


    public override void InitUI(HomePanelStageButtonPool.StageElement newStage, Transform parent, Vector2 pos, string panelName)
    {
        base.InitUI(newStage, parent, pos, panelName);
        maxDiamondText.text = newStage.diamondMaxNum.ToString();
        // Pause icon only when this stage is being tried and its clip is available.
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
    }

    public override void ChangePlayStateUI(bool playing)
    {
        base.ChangePlayStateUI(playing);
        playStateImage.sprite = playing ? StageButtonUI.pauseSprite : StageButtonUI.playSprite;
        this.playing = playing;
        if (!playing)
        {
            musicImage.transform.eulerAngles = Vector3.zero;
        }
    }

    private void LateUpdate()
    {
        if (_inited)
        {
            // rotateSpeed is in degrees per second, so at -20 the cover turns 20 degrees clockwise
            // each second.
            if (playing)
                musicImage.transform.Rotate(Vector3.forward, Time.deltaTime * rotateSpeed);
            if (myStageElement.isLoading && Facade.Instance.NowTryListenerBGMID == myStageElement.id)
            {
                // Fill is 1 minus progress: 0.9 loaded leaves 0.1.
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

/*
 * Variant of the crown-unlock button with its own play flag and cached id. It repeats the
 * play-state, cover refresh and rotation logic after the base InitUI and ChangePlayStateUI have
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageButtonUnlockByCrownUIHot : StageButtonUnlockByCrownUI
{
    bool isplaying = false;
    private int id;
    public override void OnSpawn()
    {
        base.OnSpawn();
    }

    public override void InitUI(HomePanelStageButtonPool.StageElement newStage, Transform parent, Vector2 pos, string panelName)
    {
        // The base sets its own play state and icon first. The checks below repeat them on this
        // class's fields.
        base.InitUI(newStage, parent, pos, panelName);
        if (Facade.Instance.NowTryListenerBGMID == newStage.id && Facade.Instance.GetClipByStageID(newStage.id, false) != null)
        {
            isplaying = true;
            playStateImage.sprite = StageButtonUI.pauseSprite;
        }
        else
        {
            isplaying = false;
            playStateImage.sprite = StageButtonUI.playSprite;
        }

        // Cached for Update, which reads it every frame.
        id = newStage.id;
        musicImage.transform.localEulerAngles = Vector3.zero;
    }
    private void Update()
    {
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
        isplaying = playing;
        if (!playing)
        {
            // Puts the cover upright again when playback stops.
            musicImage.transform.eulerAngles = Vector3.zero;
        }
    }
    private void LateUpdate()
    {
        if (_inited)
        {
            if (isplaying)
                musicImage.transform.Rotate(Vector3.forward, Time.deltaTime * rotateSpeed);
            // The ring shows only while this stage is loading and is the current try-listen
            // target. Fill is 1 minus progress, so 0.8 loaded gives 0.2.
            if (myStageElement.isLoading && Facade.Instance.NowTryListenerBGMID == myStageElement.id)
            {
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

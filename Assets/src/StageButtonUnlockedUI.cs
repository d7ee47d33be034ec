/*
 * Drives one unlocked stage entry in the home list. OnSpawn wires the play, rank and favourite
 * buttons, InitUI fills the entry for a given stage element, and Update animates the record spin
 * and loading ring each frame. Button handlers send analytics through PushEventButton and hand the
 * real work to Facade or to named EventHandler events. Favourite state lives on
 * myStageElement.collect and is broadcast as ChangeCollectState, so every entry showing the same
 * stage id updates its icon. Crowns and cups share one slot, and the cup row replaces the crown
 * row once any cup is earned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageButtonUnlockedUI : StageButtonUI
{
    public Button playButton;

    public Empty4Raycast tryListenRaycast;

    public Transform line;

    public Transform line2;

    public GameObject crownsParentNode;

    public GameObject cupParentNode;

    public Image[] crownImageArray;

    public Image[] cupImageArray;

    public Text progressText;

    public Text gotDiamondsText;

    public Transform diamondIcon;
    public Transform rank;
    public Text stageIDText;
    public Image stageIDImage;
    public Image collectImage;
    public Button collectButton;

    public GameObject Festivial;
    public GameObject bg;

    /// <summary>
    /// Mirrors whether this entry's preview is playing; Update reads it to spin musicImage, and
    /// InitUI and ChangePlayStateUI set it.
    /// </summary>
    bool playing = false;

    public override void OnSpawn()
    {
        base.OnSpawn();
        // Captured by the play closure and refreshed from myStageElement on every click, so an
        // entry reused for another stage reports the current id rather than the one it had at
        // spawn time.
        int nowPlayID = -1;
        playButton.onClick.AddListener(() =>
        {
            nowPlayID = myStageElement.id;
            // Analytics are sent only when Facade accepts the play request; a refused click sends
            // nothing.
            if (Facade.Instance.OnMenuSceneClickPlay(nowPlayID, true, "PLAY"))
            {
                string eventType;
                // rec chooses between the Rec_Play and NewPlay event names.
                if (!rec)
                    eventType = PushEventButton.PushEventType.NewPlay.ToString();
                else
                    eventType = PushEventButton.PushEventType.Rec_Play.ToString();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("sid", nowPlayID.ToString());
                dic.Add("p", panelName);
                dic.Add("u", Facade.Instance.GetUserInfo);
                // Joins the id and the current language, e.g. stage 205 gives "205_" followed by
                // the language name.
                dic.Add("sid_lan", nowPlayID.ToString() + "_" + SimpleLocalization.Instance.Language.ToString());
                PushEventButton.PushEvent(eventType, dic);
                // Ids 201 through 211 inclusive also fire a per-stage event with no parameters,
                // e.g. id 205 sends NewPlay_205.
                if (nowPlayID <= 211 && nowPlayID >= 201)
                {
                    PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString() + "_" + nowPlayID, null);
                }
            }
        });
        rank.GetComponent<Button>().onClick.AddListener(() =>
        {
            string eventType = PushEventButton.PushEventType.Rank.ToString();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("u", Facade.Instance.GetUserInfo);
            // The p value is the fixed prefix 201_ followed by the stage id, e.g. 201_37.
            dic.Add("p", "201_" + myStageElement.id);
            PushEventButton.PushEvent(eventType, dic);
            EventHandler.ExecuteEvent<int, string>("ShowStageRankByName", myStageElement.id, myStageElement.stageName);
        });

        collectButton.onClick.AddListener(() =>
        {
            // The toggle happens before the event name is chosen, so the name reflects the new
            // state: turning on sends Collect, turning off sends CollectCancel.
            myStageElement.collect = !myStageElement.collect;
            string eventType = myStageElement.collect ? PushEventButton.PushEventType.Collect.ToString() : PushEventButton.PushEventType.CollectCancel.ToString();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("u", Facade.Instance.GetUserInfo);
            dic.Add("sid", myStageElement.id.ToString());
            dic.Add("p", panelName);
            PushEventButton.PushEvent(eventType, dic);

            Facade.Instance.ShowMessagePanel(myStageElement.collect ? SimpleLocalization.Instance.GetTextFixArabic("add_success") : SimpleLocalization.Instance.GetTextFixArabic("add_cancel"), false, true, 3f);
            // Broadcast rather than set locally, so this entry and any other entry bound to the
            // same id refresh through the listener below.
            EventHandler.ExecuteEvent<int, bool>("ChangeCollectState", myStageElement.id, myStageElement.collect);
        });
        // _inited skips entries not yet filled by InitUI, and the id check skips entries showing
        // other stages.
        EventHandler.RegisterEvent<int, bool>("ChangeCollectState", (_id, _collect) =>
         {
             if (_inited && myStageElement.id == _id)
             {
                 collectImage.sprite = _collect ? StageButtonUI.collectSprite : StageButtonUI.normalCollectSprite;
             }
         });
    }

    public override void InitUI(HomePanelStageButtonPool.StageElement newStage, Transform parent, Vector2 pos, string panelName)
    {
        base.InitUI(newStage, parent, pos, panelName);
        // The rank button starts hidden on every InitUI.
        rank.gameObject.SetActive(false);
        // chinesestyle swaps the normal background for the Festivial object; exactly one of the
        // two is active.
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

        bool flag = true;
        playStateImage.enabled = flag;
        tryListenRaycast.raycastTarget = flag;
        if (flag)
        {
            // The pause sprite appears only when this stage is the current preview and its clip is
            // available; otherwise the entry shows play, so a reused entry never keeps an old
            // pause icon.
            if (Facade.Instance.NowTryListenerBGMID == newStage.id && Facade.Instance.GetClipByStageID(newStage.id, false) != null)
            {
                playing = true;
                playStateImage.sprite = pauseSprite;
            }
            else
            {
                playing = false;
                playStateImage.sprite = playSprite;
            }

        }
        // An empty Serialnumber hides both the number badge image and its text.
        if (newStage.Serialnumber != "")
        {

            stageIDText.text = newStage.Serialnumber;
            stageIDImage.enabled = true;
            stageIDText.enabled = true;
        }
        else
        {
            stageIDImage.enabled = false;
            stageIDText.enabled = false;
        }
        // Resets the rotation so a reused entry doesn't keep the previous record angle.
        musicImage.transform.eulerAngles = Vector3.zero;
        UpdateProgressAndCrownUIAndCup(Facade.Instance.GetProgress(newStage.id),
            Facade.Instance.GetCrown(newStage.id), Facade.Instance.GetCup(newStage.id));
        UpdateGotDiamondNumUI(Facade.Instance.GetDiamond(newStage.id));
        collectImage.sprite = myStageElement.collect ? StageButtonUI.collectSprite : StageButtonUI.normalCollectSprite;
    }

    void UpdateGotCrownNumUI(int num)
    {
        for (int i = 0; i != crownImageArray.Length; ++i)
        {
            // The first num icons use the earned sprite, e.g. num 2 with three images gives
            // earned, earned, normal; num at or above the length marks all, zero or less marks
            // none.
            crownImageArray[i].sprite = i < num ? gotCrownSprite : normalCrownSprite;
        }
    }

    void UpdateGotCupNumUI(int num)
    {
        for (int i = 0; i != cupImageArray.Length; ++i)
        {
            cupImageArray[i].sprite = i < num ? gotCupSprite : normalCupSprite;
        }
    }

    void UpdateProgressTextUI(int value)
    {
        progressText.text = value + "%";
    }

    public void UpdateGotDiamondNumUI(int num)
    {
    }


    public override void ChangePlayStateUI(bool playing)
    {
        base.ChangePlayStateUI(playing);
        // Sprite and the local flag follow the base handler; stopping also resets the record angle
        // so it rests upright.
        playStateImage.sprite = playing ? pauseSprite : playSprite;
        this.playing = playing;
        if (!playing)
        {
            musicImage.transform.eulerAngles = Vector3.zero;
        }
    }


    void Update()
    {
        if (!_inited)
        {
            return;
        }
        if (playing)
        {
            // Rotation is scaled by frame time, so rotateSpeed is in degrees per second.
            musicImage.transform.Rotate(Vector3.forward, Time.deltaTime * rotateSpeed);
        }
        // The ring shows only while this stage is loading and is the current preview; fillAmount
        // counts down, e.g. progress 0.25 gives 0.75. The enabled checks avoid setting the canvas
        // every frame.
        if (myStageElement.isLoading && myStageElement.id == Facade.Instance.NowTryListenerBGMID)
        {
            loadingImage.fillAmount = 1 - myStageElement.loadingProgress;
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

    public void UpdateProgressAndCrownUIAndCup(int progress, int crown, int cup)
    {
        // Any cup count above zero hides the crowns entirely, e.g. crown 3 and cup 1 shows one
        // earned cup and no crowns.
        if (cup > 0)
        {
            UpdateGotCupNumUI(cup);
            crownsParentNode.SetActive(false);
            cupParentNode.SetActive(true);
        }
        else
        {
            UpdateGotCrownNumUI(crown);
            crownsParentNode.SetActive(true);
            cupParentNode.SetActive(false);
        }
    }
}

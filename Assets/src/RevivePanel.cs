/*
 * Runs the revive countdown shown after a failed run. Update counts timeCount down from the
 * player's configured wait time and, once it drops below zero, hides the panel and shows the
 * game-over panel. The coin and diamond continue buttons and the skip button each report analytics
 * through PushEventButton, including the wait time and the remaining seconds. Enabling the panel
 * resets the countdown and hides the skip and small continue buttons. The first running Update
 * afterwards reveals the skip button and, if showSmallContinueButton is set, slides the small
 * continue button in. Pause, ContinuePlay and RePlay let other code freeze, resume or restart the
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

public class RevivePanel : MonoBehaviour {
    public Text hintText;
    public Text progressText;
    public Text timeCountText;
    public GameObject continueButton;
    public GameObject continueButtonSmall;

    public GameObject continueByRewardButton;

    public GameObject continueByDiamondButton;
    public Button skipButton;

    public Image progressImage;

    /// <summary>
    /// Reads ReviveWaitTime0425 on each call rather than once, so a later change to the player data
    /// also changes the full countdown length and the fill ratio.
    /// </summary>
    private Func<float> time;

    float timeCount;

    bool stop = false;

    public bool showSmallContinueButton = false;

    /// <summary>
    /// Drives the slide-in of the small continue button; timeCount4SmallContinueAnim is its elapsed
    /// time, capped at smallContinueAnimTime.
    /// </summary>
    bool playSmallContinueAnim = false;
    public float smallContinueAnimTime = 1f;

    float timeCount4SmallContinueAnim = 0;


    /// <summary>
    /// Restarts the count from the full wait time, unlike ContinuePlay, which resumes from wherever
    /// Pause left it.
    /// </summary>
    public void RePlay() {
        stop = false;
        timeCount = time();
    }

    public void ContinuePlay() {
        stop = false;
    }

    public void Pause() {
        stop = true;
    }

    void Awake() {
        PlayerData playerData = Facade.Instance.playerData;	
		// A stored wait time of 0 is replaced by 3 seconds, so time() is not zero when it divides
		// the fill amount in Update.
		if (playerData.ReviveWaitTime0425 == 0)
			playerData.ReviveWaitTime0425 = 3;
        time = () => {
            return playerData.ReviveWaitTime0425;
        };

    }

    /// <summary>
    /// Runs on every activation, so each showing of the panel starts a fresh count and relies on
    /// Update to reveal the skip button again.
    /// </summary>
    void OnEnable() {
        timeCount = time();
        skipButton.gameObject.SetActive(false);
        continueButtonSmall.gameObject.SetActive(false);
        stop = false;
        playSmallContinueAnim = false;
    }

    // Use this for initialization
    public void Start() {
        continueButton.GetComponent<Button>().onClick.AddListener(OnClickContinueButton);
        continueButtonSmall.GetComponent<Button>().onClick.AddListener(OnClickContinueButton);
        // The Revive event is sent only when the diamond revive succeeds, while DiamondRevive is
        // always sent, with a set to "1" or "0".
        continueByDiamondButton.GetComponent<Button>().onClick.AddListener(delegate () {

            bool isDiamondRevive = Facade.Instance.OnClickReviveAtRevivePanelWithDiamond();
            if (isDiamondRevive) {
                string type = PushEventButton.PushEventType.Revive.ToString();
                PushEventButton.PushEvent(type, new System.Collections.Generic.Dictionary<string, string>
               {
              {"sid", Facade.Instance.NowStageID.ToString() },
              {"rt","diamond" },
              {"wt", time().ToString()},
              {"tc", ((int)timeCount).ToString()}
               });
            }
            
            string eventStr = PushEventButton.PushEventType.DiamondRevive.ToString();
            Dictionary<string, string> dict = new Dictionary<string, string> {
            { "p", "206"},
            { "a", isDiamondRevive ? "1" : "0" },
            { "id",Facade.Instance.NowStageID.ToString()},
            { "u",Facade.Instance.GetUserInfo},
            { "wt", time().ToString()},
            { "tc", ((int)timeCount).ToString()}
           };
            PushEventButton.PushEvent(eventStr, dict);
        });

        // Skipping closes the panel and goes straight to game over, reporting the remaining whole
        // seconds as tc.
        skipButton.onClick.AddListener(() => {
            this.gameObject.SetActive(false);
            Facade.Instance.ShowGameOverPanel();
            string p = PushEventButton.PushEventType.click_206_back.ToString();
            Dictionary<string, string> dict4run = new Dictionary<string, string> {
                { "u", Facade.Instance.GetUserInfo},     { "tc", ((int)timeCount).ToString()},
            };
            PushEventButton.PushEvent( p ,dict4run);
        });
    }

    /// <summary>
    /// Reports the same way as the diamond button, but with rt "coin" and CoinRevive as the event
    /// that is always sent.
    /// </summary>
    void OnClickContinueButton() {
        bool isScrewClickButton = Facade.Instance.OnClickReviveAtRevivePanel();

        if (isScrewClickButton) {
            string type = PushEventButton.PushEventType.Revive.ToString();
            var dic = new System.Collections.Generic.Dictionary<string, string>
            {
              {"sid", Facade.Instance.NowStageID.ToString() },
              {"rt","coin" },
              {"wt", time().ToString()},
              {"tc", ((int)timeCount).ToString()}
            };

            PushEventButton.PushEvent(type, dic);
        }

        string eventStr = PushEventButton.PushEventType.CoinRevive.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string> {
            { "p", "206" },
            { "a", isScrewClickButton ? "1" : "0"},
            { "id",Facade.Instance.NowStageID.ToString()},
            { "u",Facade.Instance.GetUserInfo},
            { "wt", time().ToString()},
            { "tc", ((int)timeCount).ToString()}
        };
        PushEventButton.PushEvent(eventStr, dict);
    }
    // Update is called once per frame
    void Update() {
        // The countdown and the button animation both freeze while the panel is paused or an ad is
        // playing.
        if (stop || AdsManager.Instance.playing) {
            return;
        }
        timeCount -= Time.deltaTime;
        if (timeCount < 0) {
            this.gameObject.SetActive(false);
            Facade.Instance.ShowGameOverPanel();
        } else {
            // The fill is the fraction of the wait time left and the label truncates, e.g. a
            // 3-second wait with 1.5 seconds left gives fill 0.5 and text "1".
            progressImage.fillAmount = timeCount / time();
            timeCountText.text = ((int)timeCount).ToString();
        }

        if (playSmallContinueAnim) {
            timeCount4SmallContinueAnim += Time.deltaTime;
            if (timeCount4SmallContinueAnim > smallContinueAnimTime) {
                timeCount4SmallContinueAnim = smallContinueAnimTime;
                playSmallContinueAnim = false;
            }
            // x moves linearly from 709.19 to 484; with smallContinueAnimTime 1, after 0.5 seconds
            // it is about 596.6.
            continueButtonSmall.transform.localPosition = new Vector2(Mathf.Lerp(709.19f, 484f, timeCount4SmallContinueAnim / smallContinueAnimTime), continueButtonSmall.transform.localPosition.y);
        }

        // OnEnable hides the skip button, so this runs on the first unfrozen frame after
        // activation. It resets the small button to its start x, starts its slide, shows it only
        // if showSmallContinueButton is set, and reveals the skip button.
        if (!skipButton.gameObject.activeSelf) {
            playSmallContinueAnim = true;
            continueButtonSmall.transform.localPosition = new Vector3(709.19f, continueButtonSmall.transform.localPosition.y);
            continueButtonSmall.SetActive(showSmallContinueButton);
            timeCount4SmallContinueAnim = 0;
            skipButton.gameObject.SetActive(true);
        }

    }
}

/*
 * Shows an overlay while a rewarded or interstitial ad is requested and displayed, then hides it
 * when the ad is confirmed, the countdown runs out or the finish event fires. Init hides the
 * panel, keeps it across scene loads and subscribes it to "ShowRewardAD", "ShowInsAD" and
 * "OnShowADFinish". Show and ShowInsAd reset a 3-second countdown. LateUpdate runs that countdown,
 * polls AdsManager on a schedule and then does one of three things: retries a rewarded ad that was
 * not ready, waits for didShowSuccess, or gives up with a network toast.
 */
using System;
using UnityEngine;

public class AdLoadPanel : MonoBehaviour
{
    // Fields
    private bool callSuccess;
    private string _cpCustomId;
    private PushEventButton.AdButton _adButton;
    private string _addStr4Button;
    public GameObject loadAnimGO;
    /// <summary>
    /// Seconds left in the current wait. Show, ShowInsAd and a successful retry reset it to 3, and
    /// LateUpdate subtracts frame time.
    /// </summary>
    public float timeCount = 3f;
    /// <summary>
    /// Value that timeCount must drop below before LateUpdate polls again. Lowering it after each
    /// poll spaces the polls out.
    /// </summary>
    private float checkTime = 5f;
    private bool ins;
    public int AudioPlayMusic;
    /// <summary>
    /// True once an ad call has been made, so LateUpdate waits for the show to be confirmed rather
    /// than for the ad to become ready.
    /// </summary>
    private bool waitShow;
    private bool waitClose;

    // Methods
    public void BeginShow()
    {
    }

    public void ClearAudioState()
    {
    }

    public void EndShow()
    {
    }

    public void Init()
    {
        base.gameObject.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
        // Both reward and interstitial requests arrive through the event bus, so callers never
        // hold a reference to this panel.
        EventHandler.RegisterEvent<string, PushEventButton.AdButton, string>("ShowRewardAD", new Action<string, PushEventButton.AdButton, string>(this.Show));
        EventHandler.RegisterEvent<string>("ShowInsAD", new Action<string>(this.ShowInsAd));
        EventHandler.RegisterEvent("OnShowADFinish", new Action(this.Close));
    }

    public void ShowInsAd(string id)
    {
        BeginShow();
        waitClose = false;
        base.gameObject.SetActive(true);
        this.loadAnimGO.SetActive(false);
        AdsManager.Instance.ShowIntersitialAd(id);
        callSuccess = true;
        timeCount = 3f;
        waitShow = true;
        ins = true;
        // Interstitials skip readiness checks and poll didShowSuccess every 0.2 s from timeCount
        // 2.8 until it goes below zero.
        checkTime = timeCount - 0.2f;
    }

    public void Show(string cpCustomId, PushEventButton.AdButton adButton, string addStr4Button)
    {
        BeginShow();
        waitClose = false;
        ins = false;
        waitShow = false;
        Debug.Log("Show");
        callSuccess = false;
        _cpCustomId = cpCustomId;
        _adButton = adButton;
        _addStr4Button = addStr4Button;
        base.gameObject.SetActive(true);
        timeCount = 3f;
        // If no rewarded ad is ready yet, the first retry poll happens after one second, when
        // timeCount falls below 2.
        checkTime = timeCount - 1f;
        loadAnimGO.SetActive(false);
        if (AdsManager.Instance.IsRewardReady())
        {
            AdsManager.Instance.ShowRewardAd(_cpCustomId, _adButton, _addStr4Button);
            callSuccess = true;
            waitShow = true;
            checkTime = timeCount - 0.2f;
        }
    }

    public void Close()
    {
        Debug.Log("Close");
        EndShow();
        base.gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        timeCount -= Time.deltaTime;
        // Rewarded ads only: the loading animation appears once half a second passes without the
        // panel closing.
        if (!loadAnimGO.activeSelf && timeCount < 2.5f && !ins)
        {
            loadAnimGO.SetActive(true);
        }

        if (waitShow)
        {
            if (timeCount < 0f)
            {
                Close();
                AdsManager.Instance.OnOpenAdsFailed();
                if (Facade.LogEnabled)
                {
                    Debug.Log("[AdsManager] did show failed & close");
                }
                return;
            }
            // Worked example: after ShowRewardAd, checkTime is 2.8, so polls happen at 2.8, 2.6,
            // 2.4 and so on. A negative timeCount reports failure to AdsManager before closing.
            if (timeCount < checkTime)
            {
                if (AdsManager.Instance.didShowSuccess)
                {
                    Close();
                    if (Facade.LogEnabled)
                    {
                        Debug.Log("[AdsManager] did show & close");
                    }
                    return;
                }
                else
                {
                    if (Facade.LogEnabled)
                    {
                        Debug.Log("[AdsManager] wait Ads Show");
                    }
                    checkTime -= 0.2f;
                }
            }
        }
        else
        {
            if (timeCount < 0f)
            {
                // The toast appears only when no ad call was made during the whole window.
                if (!callSuccess)
                {
                    Facade.Instance.ShowMessageIconToastPanel(SimpleLocalization.Instance.GetTextFixArabic("Net-connection\u00A0failed,\u00A0please\u00A0try\u00A0later."), Facade.Instance.GetSprite("spr_no_network"), 5f);
                }
                Close();
                return;
            }
            if (!callSuccess && timeCount < checkTime)
            {
                // Worked example: with checkTime 2 the retries fall at timeCount below 2 and below
                // 1. A lower threshold would already be caught by the timeout above.
                checkTime--;
                if (AdsManager.Instance.IsRewardReady())
                {
                    callSuccess = true;
                    AdsManager.Instance.ShowRewardAd(_cpCustomId, _adButton, _addStr4Button);
                    waitShow = true;
                    timeCount = 3f;
                    // A successful retry restarts the 3-second window and hands control to the
                    // waitShow branch.
                    checkTime = timeCount - 0.3f;
                }
                else if (Facade.LogEnabled)
                {
                    Debug.LogWarning("[AdLoadPanel]:fail");
                }
            }
        }
    }
}

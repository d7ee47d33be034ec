/*
 * Loading panel for the DIY stage flow, reachable through a static Instance. Show sets which
 * elements are visible for the entering or stage-select mode and resets the progress text.
 * UpdateProcess writes a localized loading label with an optional percentage. BackMenuPanel
 * reports a click event, returns to the local clip list, stops the music import when the panel was
 * opened for stage select, and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadDIYStagePanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened panel wins, and Instance is null until one has
    /// awakened.
    /// </summary>
    private static LoadDIYStagePanel _Instance;
	public static LoadDIYStagePanel Instance { get { return _Instance; } }
    /// <summary>
    /// Mode from the last Show call; BackMenuPanel checks it.
    /// </summary>
    private LoadingType mOpenType = LoadingType.NONE;

    public Text mProcessText;
    public GameObject mMusicAnim;
    public GameObject mTextTips;
    public GameObject mBackBtn;
    private string mTextLoading;

    private void Awake()
    {
        _Instance = this;
    }

    public void Show(LoadingType type)
    {
        mOpenType = type;
        // Cached so UpdateProcess can reuse the localized label.
        mTextLoading = SimpleLocalization.Instance.GetTextFixArabic("Loading...");
        // Types other than the two handled here only record the mode and label and leave
        // visibility as it was.
        if (type == LoadingType.DIYENTER)
        {
            if (mMusicAnim != null)
            {
                mMusicAnim.SetActive(true);
            }
            if (mProcessText != null)
            {
                mProcessText.gameObject.SetActive(true);
            }
            if (mTextTips != null)
            {
                mTextTips.gameObject.SetActive(false);
            }
            if (mBackBtn != null)
            {
                mBackBtn.SetActive(false);
            }
            UpdateProcess(0);
        }
        else if (type == LoadingType.DIYSTAGESELECT)
        {
            if (mMusicAnim != null)
            {
                mMusicAnim.SetActive(true);
            }
            if (mProcessText != null)
            {
                mProcessText.gameObject.SetActive(false);
            }
            if (mTextTips != null)
            {
                mTextTips.gameObject.SetActive(true);
            }
            if (mBackBtn != null)
            {
                mBackBtn.gameObject.SetActive(true);
            }
            // In stage-select mode the progress text stays hidden after this call; a later
            // positive value activates it again.
            UpdateProcess(0);
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    //返回音游铺子界面
    public void BackMenuPanel()
    {
        var type = PushEventButton.PushEventType.click_generateloading_back.ToString();
        var dict = new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } };
        PushEventButton.PushEvent(type, dict);
        Facade.Instance.DIYShowLocalClipList();
        // Only stage-select mode stops the music import; entering mode just closes.
        if (mOpenType != LoadingType.DIYENTER)
        {
            if (mOpenType == LoadingType.DIYSTAGESELECT)
            {
                EventHandler.ExecuteEvent("StopImportMusic");
            }
        }
        gameObject.SetActive(false);
    }
    public void UpdateProcess(int value)
    {
        if (mProcessText != null)
        {
            // Zero or negative shows the bare label without changing visibility; 45 shows the
            // label, a space and 45%.
            if (value > 0)
            {
                mProcessText.gameObject.SetActive(true);
                mProcessText.text = mTextLoading + " " + value + "%";
            }
            else
            {
                mProcessText.text = mTextLoading;
            }
        }
    }
}

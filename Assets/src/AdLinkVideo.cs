/*
 * Plays the result-screen promo video from the file downloaded by AdLinkHelper and hides itself
 * when it can't. The render texture and player are set up once, on Awake or on the first ShowVideo
 * call. ShowVideo reads the helper's shared config, so it needs InitConfig to have finished
 * parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class AdLinkVideo : MonoBehaviour
{
    public RawImage AdRawImage;
    private System.Action mOnClose;
    private VideoPlayer mVideoPlayer;
    private RenderTexture mRenderTexure;
    private AdLinkConfig mConfig;
    private bool isInit = false;

    public void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        // Guarded by isInit, so repeat calls keep the same texture and player.
        if (!isInit)
        {
            mRenderTexure = new RenderTexture(600, 800, 16);
            this.mVideoPlayer = gameObject.GetComponent<VideoPlayer>();
            if (this.mVideoPlayer == null)
            {
                this.mVideoPlayer = gameObject.AddComponent<VideoPlayer>();
            }
            mVideoPlayer.targetTexture = mRenderTexure;
            AdRawImage.texture = mRenderTexure;
            isInit = true;
        }
    }

    public void ShowVideo()
    {
        Initialize();
        // Cleared first, so a failed check leaves OnClickLink without a link to open.
        mConfig = null;
        bool isShow = false;
        if (AdLinkHelper.instance != null && AdLinkHelper.instance.mConfig != null && AdLinkHelper.instance.mConfig.openInResult > 0)
        {
            mConfig = AdLinkHelper.instance.mConfig;
            string localVideoUrl = Application.persistentDataPath + "/adlink/" + mConfig.sourceName;
            // Needs openInResult above 0 and the sourceName file on disk; the show event still
            // reports sourceHomeName as ADID.
            if (File.Exists(localVideoUrl) && mConfig.openInResult > 0)
            {
                if (mVideoPlayer != null)
                {
                    mVideoPlayer.url = localVideoUrl;
                    mVideoPlayer.Play();
                    isShow = true;
                    string etype2 = PushEventButton.PushEventType.show_207_adtransfer.ToString();
                    Dictionary<string, string> dict2 = new Dictionary<string, string>();
                    dict2.Add("u", Facade.Instance.GetUserInfo);
                    dict2.Add("AppID", mConfig.appId);
                    dict2.Add("ADID", mConfig.sourceHomeName);
                    PushEventButton.PushEvent(etype2, dict2);
                }
            }
         
        }
        // The object stays active only when playback started; otherwise it is hidden.
        gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Opens the link only for a config kept by the last ShowVideo call.
    /// </summary>
    public void OnClickLink()
    {
        if (mConfig == null)
        {
            return;
        }
        Application.OpenURL(mConfig.appUrl);
        string etype = PushEventButton.PushEventType.click_207_adtransfer.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("u", Facade.Instance.GetUserInfo);

        dict.Add("AppID", mConfig.appId);
        dict.Add("ADID", mConfig.sourceHomeName);

        PushEventButton.PushEvent(etype, dict);
    }

}

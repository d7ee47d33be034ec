/*
 * Plays a promo video into a RawImage through a RenderTexture and reports show, open and close
 * events with the user, app id and home video name. StartShow stores the config and close callback
 * and starts playback, either from a given VideoPlayer or from a file path. OnClickOpen opens the
 * store link, and OnClickClose destroys the panel and then runs the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;

public class AdLinkPanel : MonoBehaviour
{
    public RawImage AdRawImage;
    public RectTransform FrameView;
    private AdLinkConfig mConfig;
    private System.Action mOnClose;
    private VideoPlayer mVideoPlayer;
    private RenderTexture mRenderTexure;

    public void Awake()
    {
        // Must come first: it creates the RenderTexture that the player and image are bound to
        // just below.
        ResetSize();
        this.mVideoPlayer = gameObject.GetComponent<VideoPlayer>();
        if (this.mVideoPlayer == null)
        {
            this.mVideoPlayer = gameObject.AddComponent<VideoPlayer>();
        }
        mVideoPlayer.targetTexture = mRenderTexure;
        AdRawImage.texture = mRenderTexure;
    }

    public void ResetSize()
    {
        float width = FrameView.rect.width;
        // Height is 1.25 times the current width; for example, width 560 gives 700.
        float height = width * 1.25f;

        Debug.Log("width "+width+ "height   "+height);
        // The x of -40 is relative to the anchors, not an absolute width.
        FrameView.sizeDelta= new Vector2(-40f, height);
        mRenderTexure = new RenderTexture(600, 800, 16);
    }

    public void StartShow(AdLinkConfig config,VideoPlayer player, System.Action closeAction)
    {
        mConfig = config;
        mOnClose = closeAction;
        // Replaces the player found in Awake, so the texture is bound to it again here.
        this.mVideoPlayer = player;
        mVideoPlayer.targetTexture = mRenderTexure;
        AdRawImage.texture = mRenderTexure;
        mVideoPlayer.Play();

        string etype = PushEventButton.PushEventType.show_201_adtransfer.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("u", Facade.Instance.GetUserInfo);

        dict.Add("AppID", mConfig.appId);
        dict.Add("ADID", mConfig.sourceHomeName);

        PushEventButton.PushEvent(etype, dict);
    }

    public void StartShow(AdLinkConfig config, string url, System.Action closeAction)
    {
        mConfig = config;
        mOnClose = closeAction;
        // Playback runs through _StartShow, which sets the path as the player's URL.
        StartCoroutine(_StartShow(url));

        string etype = PushEventButton.PushEventType.show_201_adtransfer.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("u", Facade.Instance.GetUserInfo);

        dict.Add("AppID", mConfig.appId);
        dict.Add("ADID", mConfig.sourceHomeName);

        PushEventButton.PushEvent(etype, dict);
    }
    public void OnClickClose()
    {
        string etype = PushEventButton.PushEventType.click_close.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("u", Facade.Instance.GetUserInfo);

        dict.Add("AppID", mConfig.appId);
        dict.Add("ADID", mConfig.sourceHomeName);

        PushEventButton.PushEvent(etype, dict);
        // Destroy takes effect at the end of the frame, so the callback below still runs.
        Destroy(gameObject);
        if (mOnClose != null)
        {
            mOnClose();
        }
    }
    public void OnClickOpen()
    {
        if (mConfig != null)
        {
            Application.OpenURL(mConfig.appUrl);
        }
        string etype = PushEventButton.PushEventType.click_201_adtransfer.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("u", Facade.Instance.GetUserInfo);

        dict.Add("AppID", mConfig.appId);
        dict.Add("ADID", mConfig.sourceHomeName);

        PushEventButton.PushEvent(etype, dict);
    }
    /// <summary>
    /// Never waits: it sets the URL and plays at once, and does nothing without a player.
    /// </summary>
    public IEnumerator _StartShow(string url)
    {
        if (mVideoPlayer != null)
        {
            mVideoPlayer.url = url;
            mVideoPlayer.Play();
        }
        yield break;
    }

    private void OnDestroy()
    {
        if (mRenderTexure != null)
        {
            if (mVideoPlayer != null && mVideoPlayer.targetTexture == mRenderTexure)
            {
                mVideoPlayer.targetTexture = null;
            }
            mRenderTexure.Release();
            Destroy(mRenderTexure);
            mRenderTexure = null;
        }
    }
}

/*
 * Loads and caches the game's resources: sprite atlases and a clip asset in Awake, then config
 * text, audio clips, stage point files and stage images once LoadAsyn has set the storage root.
 * Each config is read from a cached copy under persistent data or from streaming assets. Stage,
 * push and ad configs are then compared against a CDN copy and rewritten when it differs, and each
 * parsed result is handed to Facade. Clip requests are grouped per asset name in
 * loadActionGroupDict so that one coroutine serves every caller, and loadCount tracks the running
 * work behind isLoading. Clip and image downloads pause while Facade reports the stage scene as
 * loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.U2D;

/// <summary>
/// Coroutines run on this component. rootPath and playerData stay unset until LoadAsyn runs, so the
/// config, clip and stage file paths all depend on LoadAsyn being called first.
/// </summary>
public class DNBResourceManager : MonoBehaviour
{
  private SpriteAtlas spriteAtlas;
  private SpriteAtlas stageIconSpriteAtlas;
  private SpriteAtlas playerImageAtlas;
  private List<string> cancelList = new List<string>();
  private Dictionary<string, string> stageLoadFileDict = new Dictionary<string, string>();
  private string rootPath = "";
  /// <summary>
  /// Replaced by the test file name inside TaskGetStageConfig when playerData.TestMode is 1. The
  /// same name is used for the cached copy, the streaming assets copy and the CDN request.
  /// </summary>
  private string stageConfigFileName = "stage_config_android_200408_ZENVARO.txt";
  public string PushConfigName = "PushConfig.txt";
  public string InsAdConfigName = "InsAdConfig.txt";
  /// <summary>
  /// Raised at the start and lowered at the end of each config coroutine and each clip coroutine;
  /// isLoading reads it as busy while it is nonzero.
  /// </summary>
  private int loadCount = 0;
  [SerializeField]
  public ClipAssets clipAsset;
  private int curStagePreloadIndex = 0;
  /// <summary>
  /// Keyed by clip asset name. An entry exists from the first LoadClipResAsyn call for that asset
  /// until its TaskLoadClipAsyn coroutine ends, so its presence means a load is in flight.
  /// PreLoadClip starts only when this dictionary is empty.
  /// </summary>
  private Dictionary<string, LoadActionGroup> loadActionGroupDict = new Dictionary<string, LoadActionGroup>();
  /// <summary>
  /// Cached wait objects let the coroutines below yield the same delay repeatedly without building
  /// a new one each time.
  /// </summary>
  private WaitForSeconds waitHalfSeconds = new WaitForSeconds(0.5f);
  private WaitForSeconds wait3Seconds = new WaitForSeconds(3f);
  private PushConfig pushconfig;
  private InsAdConfig insadconfig;
  private StageConfig stageConifg;
  private LotteryConfig lotteryConfig;
  private LotteryCycleConfig lotteryCycleConfig;
  private PlayerData playerData;

  /// <summary>
  /// Builds the sprite name from the index, for example 3 gives "spr_player_3". The atlas is loaded
  /// in Awake.
  /// </summary>
  public Sprite GetPlayerImage(int index)
  {
    return playerImageAtlas.GetSprite("spr_player_" + index);
  }

  public Sprite GetPlayerImage(string name)
  {
    return playerImageAtlas.GetSprite(name);
  }

  /// <summary>
  /// Returns an empty string both for a missing key and for a stored empty value, so callers cannot
  /// tell the two apart.
  /// </summary>
  public string GetStageLoadFile(string fileName)
  {
    string result = "";
    if (stageLoadFileDict.TryGetValue(fileName, out result))
    {
      return result;
    }
    return "";
  }

  /// <summary>
  /// The diy flag is passed straight through to ClipAssets. Clips loaded by TaskLoadClipAsyn are
  /// stored with false for bundles and true for local DIY audio.
  /// </summary>
  public AudioClip GetClip(string clipName, bool diy = false)
  {
    return clipAsset.GetClip(clipName, diy);
  }

  public void AddClipToAssets(string name, AudioClip audioClip, bool diy)
  {
    clipAsset.AddClip(name, audioClip, diy);
  }

  public bool isLoading { get { return loadCount != 0; } }

  /// <summary>
  /// Loads the three atlases and the clip asset from Resources, then subscribes to
  /// "CreateLoadClipTask". The handler sends ids that Facade marks as Tme music to MusicHelper and
  /// all other ids to this class's own loader. Either way, progress, success and failure are
  /// re-raised as events carrying the task id.
  /// </summary>
  private void Awake()
  {
    Debug.Log("载入MySpriteAtlas");
    spriteAtlas = Resources.Load<SpriteAtlas>("MySpriteAtlas");
    stageIconSpriteAtlas = Resources.Load<SpriteAtlas>("StageIcon");
    playerImageAtlas = Resources.Load<SpriteAtlas>("PlayerImage");

    Debug.Log("载入New Clip Assets");
    // Replaces whatever ClipAssets was assigned to the serialized field in the inspector.
    clipAsset = Resources.Load<ClipAssets>("New Clip Assets");
    EventHandler.RegisterEvent<int, string, LoadActionMode, string>("CreateLoadClipTask", (_id, _assetName, _mode, _trigger) =>
    {
      if (Facade.Instance.IsTmeMusic(_id))
      {
        MusicHelper.Instance.LoadClipResAsyn(_assetName, (a) =>
          {
            EventHandler.ExecuteEvent("UpdateClipLoadProgress", _id, a);
          }, () =>
          {
            EventHandler.ExecuteEvent("OnLoadClipTaskSuccess", _id);
          }, (a) =>
          {
            EventHandler.ExecuteEvent("OnLoadClipTaskFailed", _id, a);
          }, _mode, _trigger, false);
      }
      else
      {
        // The requester's LoadActionMode is the key here, so a later task with the same asset and
        // mode replaces the event callbacks registered by an earlier one.
        LoadClipResAsyn(_assetName, (a) =>
        {
          EventHandler.ExecuteEvent("UpdateClipLoadProgress", _id, a);
        }, () =>
        {
          EventHandler.ExecuteEvent("OnLoadClipTaskSuccess", _id);
        }, (a) =>
        {
          EventHandler.ExecuteEvent("OnLoadClipTaskFailed", _id, a);
        }, _mode, _trigger, false);
      }
    });
  }

  /// <summary>
  /// Sets the storage root and player data that every later path and config step uses, and creates
  /// the clip and image cache folders. It also fills the static beat point sprites and starts the
  /// config chain. The "/_stages" folder is created later, only when a stage file is first
  /// downloaded.
  /// </summary>
  public void LoadAsyn(PlayerData playerData)
  {
    rootPath = Application.persistentDataPath + "/_assets";
    this.playerData = playerData;
    if (!Directory.Exists(clipPath))
    {
      Directory.CreateDirectory(clipPath);
      Debug.Log("创建路径");
    }

    if (!Directory.Exists(imagePath))
    {
      Directory.CreateDirectory(imagePath);
    }

    SnakeBeatPoint.spr_normal = Resources.Load<Sprite>("spr_snake-stage_dot");
    // The endless sprites are stored in the order dot2, dot1, dot3, dot4, and indexes into this
    // array follow that order.
    SnakeBeatPoint.spr_endless = new Sprite[] { Resources.Load<Sprite>("spr_snake-stage_dot2"), Resources.Load<Sprite>("spr_snake-stage_dot1"), Resources.Load<Sprite>("spr_snake-stage_dot3"), Resources.Load<Sprite>("spr_snake-stage_dot4") };

    Debug.Log("获取storageRoot");
    StartCoroutine(TaskGetStorageReference());
  }
  public DownLoaderEnum down;
  /// <summary>
  /// Derived from rootPath on every read, for example persistentDataPath + "/_assets/_clips".
  /// </summary>
  private string clipPath { get { return rootPath + "/_clips"; } }
  /// <summary>
  /// Checks only that the file exists. A cached bundle that fails to load is deleted later by
  /// TaskLoadClipAsyn.
  /// </summary>
  public bool HasLocalClipAsset(string assetName)
  {
    return File.Exists(clipPath + "/" + assetName);
  }
  private string stagePath { get { return rootPath + "/_stages"; } }
  private string imagePath { get { return rootPath + "/img"; } }
  private string StagePointCDNPath = "https://assets.example/Android/StagePoint/";
  private string ConfigCDNPath = "https://assets.example/Android/Config/";
  private string CDNPath = "https://assets.example/Android/Clip/";
  private string ImageCDNPath = "https://assets.example/Android/Image/";
  /// <summary>
  /// Waits one frame, then starts the five config coroutines side by side. Each child raises
  /// loadCount before its own first yield, and StartCoroutine runs a child up to that yield at
  /// once. The decrement at the end therefore never lets isLoading drop to false while the configs
  /// are still loading.
  /// </summary>
  private IEnumerator TaskGetStorageReference()
  {
    loadCount++;
    yield return null;
    StartCoroutine(TaskGetStageConfig());
    StartCoroutine(TaskGetLotteryConfig());
    StartCoroutine(TaskGetLotteryDayCycleConfig());
    StartCoroutine(TaskGetInsAdConfig());
    StartCoroutine(TaskGetPushConfig());
    loadCount--;
  }
  public HttpDownload download = new HttpDownload();
  private void GetDownLoadUrl(String fileName,Action<string,string> finish)
  {
    if (finish != null)
    {
      finish("finish", "");
    }
  }
  public string hmclippath = "";
  /// <summary>
  /// Runs each listed stage file through the normal stage file loader one after another and only
  /// logs whether it could be fetched and parsed.
  /// </summary>
  public void TestLoadStageLoadFileAsyn(List<string> assetList)
  {
    StartCoroutine(TaskTestLoadStageLoadFileAsyn(assetList));
  }

  private IEnumerator TaskTestLoadStageLoadFileAsyn(List<string> assetList)
  {
    Debug.LogWarning("StageLoadFile TestStart");
    foreach (string asset in assetList)
    {
      Debug.LogWarning("StageLoadFile Start => " + asset);
      yield return StartCoroutine(TaskLoadStageLoadFileAsyn(asset, (content) =>
      {
        Debug.LogWarning("StageLoadFile Success => " + asset);
        // These starting values are passed by reference into the parser; the test only looks at
        // whether a result came back.
        float beatInterval = 1.5f;
        float BPM = 1.5f;
        float BGMOffset = 1.5f;
        List<StageLoadWithText.StageParam> stageParams = new List<StageLoadWithText.StageParam>();
        var stageLoadData = StageLoadWithText.LoadTimePointConfig(asset, content, ref BPM, ref beatInterval, ref BGMOffset, StageLoadWithText.LoadType.Line, ref stageParams);
        if (stageLoadData != null)
        {
          Debug.LogWarning("StageLoadFile Load Success => " + asset);
        }
        else
        {
          Debug.LogError("StageLoadFile Load Failed => " + asset);
        }
      }, (content) =>
      {
        Debug.LogError("StageLoadFile Failed => " + asset + " => " + content);
      }, false));
    }
    Debug.LogWarning("StageLoadFile TestFinish");
  }

  /// <summary>
  /// Reads the cached stage config from rootPath, or the bundled copy from streaming assets if no
  /// cached copy exists. It may then refresh the text from the config CDN. Finally it builds
  /// StageConfig from the resulting text and registers it with Facade.
  /// </summary>
  private IEnumerator TaskGetStageConfig()
  {
    loadCount++;
    string dataText = "";
    if (playerData.TestMode == 1)
    {
      stageConfigFileName = "stage_config_test.txt";
    }
    string configPath = rootPath + "/" + stageConfigFileName;
    if (!File.Exists(configPath))
    {
      Debug.Log("path not exist:" + configPath);
      configPath = Application.streamingAssetsPath + "/" + stageConfigFileName;
    }
    else
    {
      configPath = "file://" + configPath;
    }
    WWW www = new WWW(configPath);
    yield return www;
    dataText = www.text;

    bool backgroundLoadStageConfig = false;
    // A refresh is tried only when the local read reported no error, test mode is on, or the text
    // came back empty. The device must also have some network reachability.
    if (string.IsNullOrEmpty(www.error) || playerData.TestMode == 1 || string.IsNullOrEmpty(dataText))
    {
      if (Application.internetReachability != NetworkReachability.NotReachable)
      {

        // Limit in seconds of summed frame time: 3 normally, 10000 in test mode.
        int timeOut = playerData.TestMode == 1 ? 10000 : 3;

        for (float timeCount = 0; !www.isDone && timeCount < timeOut; timeCount += Time.deltaTime)
        {
          yield return null;
        }
        // This request is awaited first; only if it reports done is the config fetched again below
        // for the text actually used.
        var onlineCheck = new WWW(ConfigCDNPath + stageConfigFileName);
        yield return onlineCheck;

        if (onlineCheck.isDone)
        {
          var getStageConfigFileWWW = new WWW(ConfigCDNPath + stageConfigFileName);
          yield return getStageConfigFileWWW;
          if (string.IsNullOrEmpty(getStageConfigFileWWW.error))
          {
            string content = getStageConfigFileWWW.text;
            string info = PushEventButton.PushEventType.StageConfig.ToString();
            Dictionary<string, string> details = new Dictionary<string, string>
            {
              {"r","1"}
            };
            PushEventButton.PushEvent(info, details);
            // Walks both texts character by character. Outside test mode, reaching a newline at
            // the same index in both before any difference counts as up to date, so only the first
            // line is compared. For example, local "v1\nA" against remote "v1\nB" stops at index 2
            // as current, while "v1" against "v2" differs at index 1 and is saved. A shorter local
            // text, or test mode, saves the remote text straight away. An empty remote text skips
            // the loop.
            for (int i = 0; i != content.Length; i++)
            {
              if (playerData.TestMode != 1 && i < dataText.Length && (content[i] == '\n' && dataText[i] == '\n'))
              {
                Debug.Log("当前stage_config为最新版本");
                break;
              }

              if (playerData.TestMode == 1 || i >= dataText.Length || (content[i] != dataText[i]))
              {
                Debug.Log("找到新版本的stage_config");
                dataText = content;
                string savePath = rootPath + "/" + stageConfigFileName;
                File.WriteAllText(savePath, dataText);
                if (Facade.LogEnabled)
                {
                  Debug.Log("保存路径：" + savePath);
                }
                break;
              }
            }
          }
        }
        else if (!www.isDone)
        {
          backgroundLoadStageConfig = true;
        }
      }
    }

    {
      // Built from whatever dataText holds at this point: the refreshed CDN text, the cached text
      // or the bundled text. It is registered before any background download.
      stageConifg = new StageConfig(dataText, playerData);
      Facade.Instance.SetStageConfig(stageConifg);

      if (backgroundLoadStageConfig)
      {
        yield return new WaitUntil(() => { return www.isDone; });
        if (www.isDone)
        {
          var checkdownload = new WWW(ConfigCDNPath + stageConfigFileName);
          yield return checkdownload;
          if (string.IsNullOrEmpty(checkdownload.error))
          {
            string savePath = rootPath + "/" + stageConfigFileName;
            string dataTexts = checkdownload.text;
            // The background copy is written on a worker thread, so the file write stays off the
            // main thread. Only the next launch reads it, because stageConifg is not rebuilt from
            // it.
            new Thread(new ThreadStart(() =>
            {
              File.WriteAllText(savePath, dataTexts);
            })).Start();
          }
        }
      }
    }
    loadCount--;
  }

  /// <summary>
  /// Same flow as TaskGetStageConfig, applied to the push config. Test mode changes the public
  /// PushConfigName for the rest of the session. The analytics event sent after a CDN fetch uses
  /// the StageConfig event type here as well.
  /// </summary>
  private IEnumerator TaskGetPushConfig()
  {
    loadCount++;
    string dataText = "";
    if (playerData.TestMode == 1)
    {
      PushConfigName = "PushConfigtest.txt";
    }
    string configPath = rootPath + "/" + PushConfigName;
    if (!File.Exists(configPath))
    {
      Debug.Log("path not exist:" + configPath);
      configPath = Application.streamingAssetsPath + "/" + PushConfigName;
    }
    else
    {
      configPath = "file://" + configPath;
    }
    WWW www = new WWW(configPath);
    yield return www;
    dataText = www.text;

    bool backgroundLoadStageConfig = false;
    if (string.IsNullOrEmpty(www.error) || playerData.TestMode == 1 || string.IsNullOrEmpty(dataText))
    {
      if (Application.internetReachability != NetworkReachability.NotReachable)
      {

        int timeOut = playerData.TestMode == 1 ? 10000 : 3;

        for (float timeCount = 0; !www.isDone && timeCount < timeOut; timeCount += Time.deltaTime)
        {
          yield return null;
        }
        var onlineCheck = new WWW(ConfigCDNPath + PushConfigName);
        yield return onlineCheck;

        if (onlineCheck.isDone)
        {
          var getStageConfigFileWWW = new WWW(ConfigCDNPath + PushConfigName);
          yield return getStageConfigFileWWW;
          if (string.IsNullOrEmpty(getStageConfigFileWWW.error))
          {
            string content = getStageConfigFileWWW.text;
            string info = PushEventButton.PushEventType.StageConfig.ToString();
            Dictionary<string, string> details = new Dictionary<string, string>
            {
              {"r","1"}
            };
            PushEventButton.PushEvent(info, details);
            for (int i = 0; i != content.Length; i++)
            {
              if (playerData.TestMode != 1 && i < dataText.Length && (content[i] == '\n' && dataText[i] == '\n'))
              {
                Debug.Log("当前insad_config为最新版本");
                break;
              }

              if (playerData.TestMode == 1 || i >= dataText.Length || (content[i] != dataText[i]))
              {
                Debug.Log("找到新版本的insad_config");
                dataText = content;
                string savePath = rootPath + "/" + PushConfigName;
                File.WriteAllText(savePath, dataText);
                if (Facade.LogEnabled)
                {
                  Debug.Log("保存路径：" + savePath);
                }
                break;
              }
            }
          }
        }
        else if (!www.isDone)
        {
          backgroundLoadStageConfig = true;
        }
      }
    }

    {
      pushconfig = new PushConfig(dataText, playerData);
      Facade.Instance.SetPushConfig(pushconfig);

      if (backgroundLoadStageConfig)
      {
        yield return new WaitUntil(() => { return www.isDone; });
        if (www.isDone)
        {
          var checkdownload = new WWW(ConfigCDNPath + PushConfigName);
          yield return checkdownload;
          if (string.IsNullOrEmpty(checkdownload.error))
          {
            string savePath = rootPath + "/" + PushConfigName;
            string dataTexts = checkdownload.text;
            new Thread(new ThreadStart(() =>
            {
              File.WriteAllText(savePath, dataTexts);
            })).Start();
          }
        }
      }
    }
    loadCount--;
  }

  /// <summary>
  /// Same flow as TaskGetStageConfig for the interstitial ad config. The test mode branch assigns
  /// the file name it already has.
  /// </summary>
  private IEnumerator TaskGetInsAdConfig()
  {
    loadCount++;
    string dataText = "";
    if (playerData.TestMode == 1)
    {
      InsAdConfigName = "InsAdConfig.txt";
    }
    string configPath = rootPath + "/" + InsAdConfigName;
    if (!File.Exists(configPath))
    {
      Debug.Log("path not exist:" + configPath);
      configPath = Application.streamingAssetsPath + "/" + InsAdConfigName;
    }
    else
    {
      configPath = "file://" + configPath;
    }
    WWW www = new WWW(configPath);
    yield return www;
    dataText = www.text;

    bool backgroundLoadStageConfig = false;
    if (string.IsNullOrEmpty(www.error) || playerData.TestMode == 1 || string.IsNullOrEmpty(dataText))
    {
      if (Application.internetReachability != NetworkReachability.NotReachable)
      {

        int timeOut = playerData.TestMode == 1 ? 10000 : 3;

        for (float timeCount = 0; !www.isDone && timeCount < timeOut; timeCount += Time.deltaTime)
        {
          yield return null;
        }
        var onlineCheck = new WWW(ConfigCDNPath + InsAdConfigName);
        yield return onlineCheck;

        if (onlineCheck.isDone)
        {
          var getStageConfigFileWWW = new WWW(ConfigCDNPath + InsAdConfigName);
          yield return getStageConfigFileWWW;
          if (string.IsNullOrEmpty(getStageConfigFileWWW.error))
          {
            string content = getStageConfigFileWWW.text;
            string info = PushEventButton.PushEventType.StageConfig.ToString();
            Dictionary<string, string> details = new Dictionary<string, string>
            {
              {"r","1"}
            };
            PushEventButton.PushEvent(info, details);
            for (int i = 0; i != content.Length; i++)
            {
              if (playerData.TestMode != 1 && i < dataText.Length && (content[i] == '\n' && dataText[i] == '\n'))
              {
                Debug.Log("当前insad_config为最新版本");
                break;
              }

              if (playerData.TestMode == 1 || i >= dataText.Length || (content[i] != dataText[i]))
              {
                Debug.Log("找到新版本的insad_config");
                dataText = content;
                string savePath = rootPath + "/" + InsAdConfigName;
                File.WriteAllText(savePath, dataText);
                if (Facade.LogEnabled)
                {
                  Debug.Log("保存路径：" + savePath);
                }
                break;
              }
            }
          }
        }
        else if (!www.isDone)
        {
          backgroundLoadStageConfig = true;
        }
      }
    }

    {
      insadconfig = new InsAdConfig(dataText, playerData);
      Facade.Instance.SetInsAdConfig(insadconfig);

      if (backgroundLoadStageConfig)
      {
        yield return new WaitUntil(() => { return www.isDone; });
        if (www.isDone)
        {
          var checkdownload = new WWW(ConfigCDNPath + InsAdConfigName);
          yield return checkdownload;
          if (string.IsNullOrEmpty(checkdownload.error))
          {
            string savePath = rootPath + "/" + InsAdConfigName;
            string dataTexts = checkdownload.text;
            new Thread(new ThreadStart(() =>
            {
              File.WriteAllText(savePath, dataTexts);
            })).Start();
          }
        }
      }
    }
    loadCount--;
  }

/// <summary>
/// Unlike the three configs above, it has no CDN refresh. It reads from persistentDataPath itself,
/// not rootPath, and parses the text even if the request reported an error.
/// </summary>
private IEnumerator TaskGetLotteryConfig()
{
	loadCount++;

	string configPath = Application.persistentDataPath + "/lottery_config_0516.txt";
	if (!File.Exists(configPath))
	{
	  Debug.Log("path not exist:" + configPath);
	  configPath = Application.streamingAssetsPath + "/lottery_config_0516.txt";
	}
	else
	{
	  configPath = "file://" + configPath;
	}
	WWW www = new WWW(configPath);
	yield return www;


	string dataText = www.text;
	lotteryConfig = new LotteryConfig(dataText, playerData);
	Facade.Instance.SetLotteryConfig(lotteryConfig);
	loadCount--;
}

	/// <summary>
	/// Same local-or-bundled read as the lottery config, with no CDN refresh; the parsed cycle
	/// config is registered with Facade.
	/// </summary>
	private IEnumerator TaskGetLotteryDayCycleConfig()
	{
	  loadCount++;

	  string configPath = Application.persistentDataPath + "/lottery_dayCycle_config.txt";
	  if (!File.Exists(configPath))
	  {
	    Debug.Log("path not exist:" + configPath);
	    configPath = Application.streamingAssetsPath + "/lottery_dayCycle_config.txt";
	  }
	  else
	  {
	    configPath = "file://" + configPath;
	  }
	  WWW www = new WWW(configPath);
	  yield return www;


	  string dataText = www.text;
	  lotteryCycleConfig = new LotteryCycleConfig(dataText, playerData);
	  Facade.Instance.SetLotteryCycleConfig(lotteryCycleConfig);
	  loadCount--;
	}

	/// <summary>
	/// Calls the finish callback for every mode registered for the asset. It uses the dictionary
	/// indexer, so the asset must still have an entry; otherwise the indexer throws
	/// KeyNotFoundException.
	/// </summary>
	public void CallLoadFinishAction(string assetName)
  {
    foreach (var content in loadActionGroupDict[assetName].loadActionDict)
    {
      content.Value.CallFinishEvent();
    }
  }

  /// <summary>
  /// Same rule as CallLoadFinishAction: passes the message to every mode's failure callback and
  /// needs a live entry for the asset.
  /// </summary>
  public void CallLoadFailedAction(string assetName, string msg)
  {
    foreach (var content in loadActionGroupDict[assetName].loadActionDict)
    {
      content.Value.CallFailedEvent(msg);
    }
  }

  /// <summary>
  /// Forwards a progress value to every mode's progress callback. It is called from the download
  /// handler's progress callback.
  /// </summary>
  public void CallLoadProgressAction(string assetName, float progress)
  {
    foreach (var content in loadActionGroupDict[assetName].loadActionDict)
    {
      content.Value.CallProgressEvent(progress);
    }
  }

  /// <summary>
  /// Removes only the callbacks of one mode. The load itself keeps running, and an unknown asset
  /// name is ignored.
  /// </summary>
  public void RemoveLoadAction(string assetName, LoadActionMode mode)
  {
    if (loadActionGroupDict.TryGetValue(assetName, out LoadActionGroup actionGroup))
    {
      actionGroup.loadActionDict.Remove(mode);
    }
  }

  /// <summary>
  /// 请求载入本地的音频文件 如果有
  /// </summary>
  public void LoadClipResAsyn(string assetName, Action<float> progressAction, Action finishAction, Action<string> failedAction, LoadActionMode mode = LoadActionMode.None, string clipRequsetTrigger = "", bool diy = false)
  {
    // True only for the first request of an asset, which is the only call that starts a coroutine.
    // The trigger and diy values of later calls are ignored.
    bool mark = false;
    LoadActionGroup loadActionGroup = null;
    if (!loadActionGroupDict.TryGetValue(assetName, out loadActionGroup))
    {
      loadActionGroup = new LoadActionGroup();
      loadActionGroupDict.Add(assetName, loadActionGroup);
      mark = true;
    }

    LoadAction loadAction = null;
    // One LoadAction per mode. A second request with the same mode reuses it, so its callbacks
    // replace the earlier ones rather than being added to them.
    if (!loadActionGroup.loadActionDict.TryGetValue(mode, out loadAction))
    {
      loadAction = new LoadAction();
      loadActionGroup.loadActionDict.Add(mode, loadAction);
    }
    // A null callback leaves any earlier one in place. PreLoadClip relies on this by passing null
    // for all three.
    if (failedAction != null)
    {
      loadAction.failedEvent = failedAction;
    }
    if (finishAction != null)
    {
      loadAction.finishEvent = finishAction;
    }
    if (progressAction != null)
    {
      loadAction.progressEvent = progressAction;
    }
    // For example, a call with mode None followed by one with another mode for the same asset
    // starts one coroutine, and both modes are notified when it ends.
    if (mark)
    {
      StartCoroutine(TaskLoadClipAsyn(assetName, clipRequsetTrigger, diy));
    }
  }

  /// <summary>
  /// w 如果找不到 返回-1
  /// </summary>
  private int GetClipStageIDByClipAssetName(string assetName)
  {
    // Linear scan of stageConifg.stageList that returns the first stage whose clip name matches.
    // It needs the stage config to be loaded. string.Compare here uses the current culture, not
    // ordinal comparison.
    foreach (var item in stageConifg.stageList)
    {
      if (string.Compare(assetName, item.clipName) == 0)
      {
        return item.id;
      }
    }
    return -1;
  }

  /// <summary>
  /// Static, so every instance shares it. It is consumed from the front, and stages that are
  /// skipped are removed for good.
  /// </summary>
  public static List<Stage> preLoadStageList = new List<Stage>();

  public void PreLoadClip()
  {
    // Runs only while no clip load is in flight. It drops stages from the front until it finds one
    // whose clip is not in memory, not loading and not cached on disk. It then starts a single
    // silent load tagged "OTHER" and stops. TaskLoadClipAsyn calls this again after a successful
    // load on a LAN connection, so the list is worked through one clip at a time.
    if (0 == loadActionGroupDict.Count)
    {
      while (0 != preLoadStageList.Count)
      {
        Stage item = preLoadStageList[0];
        preLoadStageList.RemoveAt(0);
        if (GetClip(item.clipName, false) == null && !loadActionGroupDict.ContainsKey(item.clipName) && !File.Exists(clipPath + "/" + item.clipName))
        {
          if (Facade.LogEnabled)
          {
            Debug.Log("预加载" + item.clipName);
          }
          LoadClipResAsyn(item.clipName, null, null, null, LoadActionMode.None, "OTHER", false);
          break;
        }
      }
    }
    else if (Facade.LogEnabled)
    {
      Debug.Log("当前已经在载入了");
    }
  }

  public void LoadStageLoadFileAsyn(string assetName, Action<string> loadSuccess, Action<string> loadFail, bool diy)
  {
    StartCoroutine(TaskLoadStageLoadFileAsyn(assetName, loadSuccess, loadFail, diy));
  }

  public bool HasStageLoadFile(string assetName)
  {
    return File.Exists(stagePath + "/" + assetName);
  }
  /// <summary>
  /// DIY stage files come only from the DIYClip folder under persistent data. Other files are tried
  /// from the "/_stages" cache, then from streaming assets under "/stage/", then from the stage
  /// point CDN. On the CDN path the callback waits up to 15 seconds of game time. Exactly one of
  /// the two callbacks is called on each path. A cached file is reported on the coroutine's first
  /// step, which is before LoadStageLoadFileAsyn returns.
  /// </summary>
  private IEnumerator TaskLoadStageLoadFileAsyn(string assetName, Action<string> loadSuccess, Action<string> loadFail, bool diy)
  {
    string path = stagePath + "/" + assetName;
    if (diy)
    {
      path = Application.persistentDataPath + "/_assets/DIYClip/" + assetName;
    }
    if (File.Exists(path))
    {
      loadSuccess(File.ReadAllText(path));
    }
    else
    {

      if (!diy)
      {
        string localPath = Application.streamingAssetsPath + "/stage/" + assetName;
        var localFileWWW = new WWW(localPath);
        yield return localFileWWW;
        if (string.IsNullOrEmpty(localFileWWW.error))
        {
          loadSuccess(localFileWWW.text);
          yield break;
        }
        var getStageConfigFileWWW = new WWW(StagePointCDNPath + assetName);
        float timeNow = Time.time;
        while ((Time.time - timeNow) < 15)
        {
          if (getStageConfigFileWWW.isDone)
          {
            break;
          }
          yield return null;
        }
        if (getStageConfigFileWWW.isDone)
        {
          if (!string.IsNullOrEmpty(getStageConfigFileWWW.error))
          {
            // diy is always false inside this branch, so the localized "tmeerror" text is the
            // message passed to loadFail.
            loadFail(diy ? getStageConfigFileWWW.error : SimpleLocalization.Instance.GetTextFixArabic("tmeerror"));
          }
          else
          {
            // The downloaded bytes are saved to the cache first and then decoded with the ASCII
            // encoding for the callback.
            byte[] bytearray = getStageConfigFileWWW.bytes;
            if (!Directory.Exists(stagePath))
            {
              Directory.CreateDirectory(stagePath);
            }
            File.WriteAllBytes(path, bytearray);
            loadSuccess(System.Text.Encoding.ASCII.GetString(bytearray));
          }
        }
        else
        {
          loadFail(SimpleLocalization.Instance.GetTextFixArabic("tmeerror"));
        }
      }
      else
      {
        loadFail(SimpleLocalization.Instance.GetTextFixArabic("tmeerror"));
      }
    }
  }
  /// <summary>
  /// Queue of stage ids waiting for images. Index 0 is the one loading now.
  /// </summary>
  private List<int> stageImageLoadList = new List<int>();
  public void LoadStageImage(int stageID)
  {
    // Negative ids and ids already queued are ignored.
    if (stageID < 0 || stageImageLoadList.Contains(stageID))
      return;
    // Once three ids are queued, a new id is inserted right behind the running one. For example,
    // [5,7,9] plus 12 gives [5,12,7,9], so the newest request jumps ahead of older waiting ones.
    if (stageImageLoadList.Count < 3)
      stageImageLoadList.Add(stageID);
    else
      stageImageLoadList.Insert(1, stageID);
    // A coroutine is started only when the queue was idle. Otherwise TaskLoadStageImage picks the
    // next head when it finishes.
    if (stageImageLoadList.Count == 1)
      StartCoroutine(TaskLoadStageImage(stageID));
  }

  /// <summary>
  /// Loads the stage image bundle from the image cache, or downloads it from the image CDN and
  /// saves it first. It waits until Facade's stage scene flag is clear, then stores the sprite on
  /// the stage and raises "OnStageImageLoaded". Afterwards it removes this id from the queue and
  /// starts the next head after another wait for the scene flag.
  /// </summary>
  public IEnumerator TaskLoadStageImage(int stageID)
  {
    if (stageID < 0)
    {
      yield break;
    }
    string path = imagePath + "/spr_stage_" + stageID;
    if (!Directory.Exists(imagePath))
    {
      Directory.CreateDirectory(imagePath);
    }
    if (File.Exists(path))
    {
      var request = AssetBundle.LoadFromFileAsync(path);
      yield return request;
      Sprite bgSprite = request.assetBundle.LoadAsset<Sprite>("spr_stage_" + stageID);

      while (Facade.Instance.stageSceneLoaded)
      {
        yield return null;
      }
      stageConifg[stageID].stageimage = bgSprite;
      EventHandler.ExecuteEvent("OnStageImageLoaded", stageID);
    }
    else
    {
      var www = new WWW(ImageCDNPath + "spr_stage_" + stageID);
      yield return www;
      // If the download fails, nothing is stored and no event fires, but the id still leaves the
      // queue below.
      if (www.isDone && string.IsNullOrEmpty(www.error))
      {
        byte[] bytearray = www.bytes;
        File.WriteAllBytes(path, bytearray);
        var request = AssetBundle.LoadFromFileAsync(path);
        yield return request;
        if (Facade.LogEnabled)
        {
          Debug.LogWarning("[ResourceManager]TaskLoadStageImage LoadAB" + stageID);
        }
        Sprite bgSprite = request.assetBundle.LoadAsset<Sprite>("spr_Stage_" + stageID);

        while (Facade.Instance.stageSceneLoaded)
        {
          yield return null;
        }
        if (Facade.LogEnabled)
        {
          Debug.LogWarning("[ResourceManager]LoadStageImage LoadSprite" + stageID);
        }
        stageConifg[stageID].stageimage = bgSprite;
        EventHandler.ExecuteEvent("OnStageImageLoaded", stageID);
      }
    }
    // Dequeue happens whether or not an image was found, so one failed id does not stall the
    // queue.
    stageImageLoadList.Remove(stageID);
    if (stageImageLoadList.Count > 0)
    {
      while (Facade.Instance.stageSceneLoaded)
      {
        yield return null;
      }
      StartCoroutine(TaskLoadStageImage(stageImageLoadList[0]));
    }
  }

  private const long maxAllowedSize = 1024 * 1024;
  /// <summary>
  /// Loads a clip into clipAsset and notifies every registered mode. A non-DIY asset is loaded from
  /// a cached bundle in the clip folder; a bundle with no AudioClip is deleted and downloaded
  /// again. A DIY asset name is a full file path, read as MPEG audio through
  /// UnityWebRequestMultimedia. A DIY file that does not exist fails at once without any download.
  /// </summary>
  private IEnumerator TaskLoadClipAsyn(string assetName, string clipRequsetTrigger, bool diy)
  {
    UnityEngine.Debug.Log("开启载入clip协程");
    loadCount++;
    string localPath = clipPath + "/" + assetName;
    if (diy)
    {
      localPath = assetName;
    }
    bool isFinish = false;
    if (File.Exists(localPath) && !diy)
    {
      AssetBundleCreateRequest request = null;
      request = AssetBundle.LoadFromFileAsync(localPath);
      yield return request;

      // A bundle that opens but has no AudioClip counts as corrupt.
      if (request.assetBundle != null && request.assetBundle.LoadAllAssets<AudioClip>().Length > 0)
      {
        AudioClip clip = request.assetBundle.LoadAllAssets<AudioClip>()[0];
        clipAsset.AddClip(assetName, clip, false);
        if (Facade.LogEnabled)
        {
          Debug.Log("[ResourceManager] 载入本地资源成功:" + localPath);
        }
        isFinish = true;
        CallLoadFinishAction(assetName);
      }
      else
      {
        Debug.Log("[ResourceManager] 载入本地资源失败请检查:" + localPath);
        File.Delete(localPath);
      }
    }
    else if (File.Exists(localPath))
    {
        UnityWebRequest unityWebRequest = null;
        var fileName = "file://" + localPath;
        unityWebRequest = UnityWebRequestMultimedia.GetAudioClip(fileName, AudioType.MPEG);
        yield return unityWebRequest.SendWebRequest();
        if (unityWebRequest.isNetworkError)
        {
            CallLoadFailedAction(assetName, SimpleLocalization.Instance.GetTextFixArabic("mp3Originaldel"));
          }
          else
          {
            AudioClip audioClip = DownloadHandlerAudioClip.GetContent(unityWebRequest);
            // The decoded DIY clip is also kept on Facade and stored in clipAsset with the diy
            // flag set.
            Facade.Instance.Localclip = audioClip;
            clipAsset.AddClip(assetName, audioClip, true);
            CallLoadFinishAction(assetName);
            isFinish = true;
        }
        unityWebRequest.Dispose();
        unityWebRequest = null;
      }
    else if (diy)
    {
      CallLoadFailedAction(assetName, SimpleLocalization.Instance.GetTextFixArabic("mp3Originaldel"));
    }

    // The download path runs only for non-DIY assets that were not loaded from the cache.
    if (!isFinish && !diy)
    {
      DateTime clipRequsetStartTime = DateTime.Now;

      int currentStageId = GetClipStageIDByClipAssetName(assetName);
      LoadActionGroup actionGroup = loadActionGroupDict[assetName];
      string clipFilePath = clipPath + "/" + assetName;
      // _DownloadHandler writes to the cached clip path and exposes DownedLength. The Range header
      // then asks the server for the bytes from that offset to the end, for example DownedLength
      // 40000 gives "bytes=40000-".
      _DownloadHandler downloadHandler = new _DownloadHandler(clipFilePath);
      downloadHandler.RegisteProgressBack((float f) =>
      {
        CallLoadProgressAction(assetName, f);
      });

      UnityWebRequest unityWebRequest = null;

      unityWebRequest = UnityWebRequest.Get(CDNPath + assetName);
      unityWebRequest.chunkedTransfer = true;
      unityWebRequest.disposeDownloadHandlerOnDispose = true;
      unityWebRequest.SetRequestHeader("Range", "bytes=" + downloadHandler.DownedLength + "-");
      unityWebRequest.downloadHandler = downloadHandler;
      unityWebRequest.SendWebRequest();

      // bAbort marks a live request that still needs aborting and disposing. bReturn marks a
      // download paused because the stage scene is loaded. bTimeout ends the wait.
      bool bAbort = true;
      bool bReturn = false;
      bool bTimeout = false;
      float m_nDeltaTime = 0;
      // Timeout of 50 seconds of summed frame time. Time only counts while the download is neither
      // paused nor resuming, so time spent in the stage scene is excluded.
      float m_nTimeout = 50;
      do
      {

        yield return null;
        if (bReturn)
        {
          // Resumes once the stage scene is gone, with a new handler and request. The new Range
          // header starts from the handler's new DownedLength.
          if (!Facade.Instance.stageSceneLoaded)
          {
            bReturn = false;
            downloadHandler = new _DownloadHandler(clipFilePath);
            downloadHandler.RegisteProgressBack((float f) =>
            {
              CallLoadProgressAction(assetName, f);
              Debug.Log("[hemaclip]" + assetName + ":" + ((int)(f * 100f)).ToString());
            });
            unityWebRequest = UnityWebRequest.Get(CDNPath + assetName);
            unityWebRequest.chunkedTransfer = true;
            unityWebRequest.disposeDownloadHandlerOnDispose = true;
            unityWebRequest.SetRequestHeader("Range", "bytes=" + downloadHandler.DownedLength + "-");
            unityWebRequest.downloadHandler = downloadHandler;
            unityWebRequest.SendWebRequest();
            bAbort = true;
          }
        }
        else if (Facade.Instance.stageSceneLoaded)
        {
          //中断
          bReturn = true;
          // Pausing aborts the request, disposes it, then disposes the handler, with half-second
          // waits between the steps. It happens only once per pause, because bAbort stays false
          // until the download resumes.
          if (bAbort)
          {
            unityWebRequest.Abort();
            yield return waitHalfSeconds;
            unityWebRequest.Dispose();
            yield return waitHalfSeconds;
            downloadHandler.OnDispose();
            yield return waitHalfSeconds;
          }
          bAbort = false;
        }
        else
        {
          m_nDeltaTime += Time.deltaTime;
        }

        if (m_nDeltaTime > m_nTimeout)
        {
          bTimeout = true;
        }
      } while (!bTimeout && (bReturn || !unityWebRequest.isDone));

      // A timeout gives a fixed timeout message; otherwise the request's own error is used. An
      // empty result is treated as success.
      string downloadFailedMessage = bTimeout ? "下载超时" : bTimeout ? unityWebRequest.error : unityWebRequest.error;
      // Clean-up runs only if the request was not already torn down by a pause.
      if (bAbort)
      {
        unityWebRequest.Abort();
        yield return waitHalfSeconds;

        unityWebRequest.Dispose();
        yield return waitHalfSeconds;
        downloadHandler.OnDispose();
        yield return waitHalfSeconds;
      }
      if (string.IsNullOrEmpty(downloadFailedMessage))
      {
        if (Facade.LogEnabled)
        {
          Debug.Log("[ResourceManager]下载成功:" + assetName);
        }
        // The finished download is opened as an AssetBundle. Its first AudioClip is stored, and
        // the time since the request started is reported in whole seconds.
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(clipFilePath);

        yield return request;

        if (request.assetBundle != null)
        {
          AudioClip clip = request.assetBundle.LoadAllAssets<AudioClip>()[0];
          clipAsset.AddClip(assetName, clip, false);
          CallLoadFinishAction(assetName);
          PushEventButton.PushEventClipRequsetSuccess(currentStageId, clipRequsetTrigger, (int)(DateTime.Now - clipRequsetStartTime).TotalSeconds);

          isFinish = true;
        }
        else
        {
          Debug.Log("[ResourceManager]  loadFile.assetBundle  Failed:" + assetName);
          PushEventButton.PushEventClipRequsetFailed(currentStageId, clipRequsetTrigger, "loadFile.assetBundle Failed", (int)(DateTime.Now - clipRequsetStartTime).TotalSeconds);
          // The same localized toast and failure message are used for a bundle that will not open
          // and for a failed download.
          string errstr = SimpleLocalization.Instance.GetTextFixArabic("Net-connection\u00A0failed,\u00A0please\u00A0try\u00A0later.");
          Facade.Instance.ShowMessageIconToastPanel(errstr, Facade.Instance.GetSprite("spr_no_network"), 5f);
          CallLoadFailedAction(assetName, errstr);
        }
      }
      else
      {
        Debug.Log("[ResourceManager] 下载失败:" + assetName);
        PushEventButton.PushEventClipRequsetFailed(currentStageId, clipRequsetTrigger, "取到url但:" + downloadFailedMessage, (int)(DateTime.Now - clipRequsetStartTime).TotalSeconds);
        string errstr = SimpleLocalization.Instance.GetTextFixArabic("Net-connection\u00A0failed,\u00A0please\u00A0try\u00A0later.");
        Facade.Instance.ShowMessageIconToastPanel(errstr, Facade.Instance.GetSprite("spr_no_network"), 5f);
        CallLoadFailedAction(assetName, errstr);
      }
      clipFilePath = null;
      downloadHandler = null;
      unityWebRequest = null;
      downloadFailedMessage = null;
    }
    // The group entry is removed whatever the outcome, so a later request for the same asset
    // starts a fresh coroutine. After three seconds and a wait for the stage scene to close, the
    // next preload is chained, but only after a success, with nothing else loading, over a LAN
    // connection.
    loadCount--;
    loadActionGroupDict.Remove(assetName);
    yield return wait3Seconds;
    while (Facade.Instance.stageSceneLoaded) yield return null;
    yield return null;
    if (isFinish && loadActionGroupDict.Count == 0 && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
    {
      PreLoadClip();
    }
  }

  /// <summary>
  /// Looks the key up in the main atlas loaded in Awake. A missing sprite is logged as a warning,
  /// and null is returned.
  /// </summary>
  public Sprite GetSprite(string key)
  {
    Sprite sprite = spriteAtlas.GetSprite(key);
    if (sprite == null)
    {
      Debug.LogWarning("[ERROR]没从图集找到 " + key);
    }
    return sprite;
  }

  /// <summary>
  /// Same lookup against the stage icon atlas; a missing sprite is logged and returned as null.
  /// </summary>
  public Sprite GetStageIconSprite(string key)
  {
    Sprite sprite = stageIconSpriteAtlas.GetSprite(key);
    if (sprite == null)
    {
      Debug.LogWarning("[ERROR]没从StageIcon图集找到 " + key);
    }
    return sprite;
  }
}

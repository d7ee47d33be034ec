/*
 * Runs one music-synced stage: it owns the song clock (clipTimeCount), an AudioSource whose pitch
 * follows stageSpeed, and an ordered array of StageController segments that take turns being
 * active. InitStageManager builds the crown time points and the cup and crown ID maps, and must
 * run before Initialize, which reads mStage. Initialize attaches skins and audio and leaves the
 * component disabled until StartPlay enables it. Update then waits out the start delay, starts the
 * audio at the matching offset, advances the clock by speed-scaled time and hands each frame to
 * the active controller, moving to the next one once its start time passes. Deaths go through
 * PlayerDie to the Facade, while Revive, ResetStage4Endless and RestartStage rewind the clock,
 * controllers and pickups.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public class StageManager : MonoBehaviour {
    /// <summary>
    /// When set, StartPlay starts a rival, the start uses the countdown panel, revives and revive
    /// points are turned off, and Update checks the network every 20 frames.
    /// </summary>
    public static bool pkMode = false;
    /// <summary>
    /// Lets PlayEndAnim play the end animation even when gameMode is not Normal.
    /// </summary>
    public static bool firstPlay = false;

    //Player
    public static Rival rival;
    /// <summary>
    /// Normal mode uses crown-based progress and the end animation, and other modes take the
    /// endless path in PlayEndAnim.
    /// </summary>
    public static GameMode gameMode = GameMode.Normal;
    /// <summary>
    /// Copied from GMController.stageAutoMode in Awake and passed to every controller OnUpdate
    /// call.
    /// </summary>
    public bool auto;
    [SerializeField]
    private StageController _localStageController;
    // The currently playing stage. It will be updated with passing of the time.
    public StageController stageController
    {
        get { return _localStageController; }
        private set { _localStageController = value; }
    }

    //Stage Color
    public StageManager.StageColorIndexAndTime[] stageColorList = new StageManager.StageColorIndexAndTime[]{
            new StageManager.StageColorIndexAndTime{index = 0,time = 0}
    };

    //Stage Movement
    [HideInInspector]
    public AudioSource audioSource;
    /// <summary>
    /// Seconds Update waits before the clock starts moving. Awake adds the Facade music delay to
    /// it, and Initialize adds it to offsetTime.
    /// </summary>
    public float delayTime;
    /// <summary>
    /// Clock seconds that pass before the music's zero point. clipLengh includes it, and Update
    /// works out where the audio starts from offsetTime minus the clock.
    /// </summary>
    public float offsetTime;
    /// <summary>
    /// A negative value means the start is not scheduled yet, so the next Update schedules it.
    /// Revive and the restart paths set it to -1 to rerun the start sequence.
    /// </summary>
    public float startMoveTime;
    /// <summary>
    /// False while waiting for the start. While it is false, Update never advances the clock and
    /// input is not forwarded.
    /// </summary>
    private bool moving = false;
    /// <summary>
    /// Multiplier applied both to the frame delta and to the audio pitch. It is static, so every
    /// StageManager shares it.
    /// </summary>
    public static float stageSpeed = 1f;
    /// <summary>
    /// The speed that stageSpeed is moving toward, at once or over 8 seconds, depending on
    /// UpdateStageSpeed.
    /// </summary>
    public static float  stageTargetSpeed = 1f;
    public static StageColorConfig stageColorConfig;
    public static TabColors tabColorConfig;
    public int nextStageColorIndex;
    public int nowStageColorIndex;
    public int score = 0;
    public int normalScore = 0;
    public int combo = 0;
    public int topScore = 0;
    /// <summary>
    /// Crowns collected since the last ClearTmpCrownAndCup. ResetCrownOnRevive takes them back off
    /// crown.
    /// </summary>
    private int tmpCrown = 0;
    public int crown = 0;
    [SerializeField]
    public int tmpPlayerPerfect = 0;
    [SerializeField]
    public int playerPerfect = 0;
    /// <summary>
    /// Cups collected since the last clear. ResetCupOnRevive takes them back off gotCupCount.
    /// </summary>
    private int tmpCup = 0;
    public int gotCupCount = 0;

    public bool inited = false;
    public int diamond = 0;
    public int finalRewardDiamond = 0;
    public List<Vector2> RotateTime = new List<Vector2>();
    public List<int> rewardDiamondIndex;
    /// <summary>
    /// Value is the cup's order across all controllers, starting at 0, assigned in
    /// InitStageManager. GetCup and ResetCupOnRevive swap 1 and 2 before raising events, and
    /// ResetStage4Endless picks which cups show in each round from it.
    /// </summary>
    private Dictionary<GameObject,int> cupIDMap = new Dictionary<GameObject, int>();
    /// <summary>
    /// Value is the crown's order across all controllers, used as the ID in OnGotCrown events.
    /// </summary>
    private Dictionary<Crown,int> crownIDMap = new Dictionary<Crown, int>();
    private List<Transform> crownTransfList = new List<Transform>();
    /// <summary>
    /// Index 0 holds 0, followed by the crown times from the first controller's LineRecord.
    /// UpdateProgress reads up to index 3, treating each pair of neighbours as one third of the
    /// bar.
    /// </summary>
    private List<float> crownTimePoint = new List<float>();

    public StageController[] controllers;
    public int xzfdirecation = 1;
    public float vage = -0.5f;
    public List<float> RotateStartTime;
    private int rotatecount = 1;
    public float clipLengh = 0;
    public float clipTimeCount = 0;
    /// <summary>
    /// Scratch buffer for Update2NextStageColor. It holds at most 20 candidate color indices.
    /// </summary>
    int[] rangeArray=new int[20];

    public float size =5;
    public int speedUpIndex = 2;
    public int nowControllerIndex;

    public bool waitEndAnim = false;
    public static EndAnim endAnim = null;
    public int reviveCount = 0;

    public static readonly int[] targetDiamond = new int[] { 3, 7, 15, 20 };
    public static readonly int[] rewardDiamond = new int[] { 6, 14, 30, 40 };

    //Cam Move
    public Camera mainCamera;

    public Transform light;

    public static SpriteRenderer backgroundlight;

    public bool speedUpdate = false;
    public float speedUpdateStartTime=0;
    public float speedUpdateStartValue=0;
    private static Transform startButton = null;
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened StageManager.
    /// </summary>
    public static StageManager Instance = null;

    private static ColorTransitionAnim colorTransitionAnim;
    public Stage mStage;

    /// <summary>
    /// reviveSpeed, reviveTargetSpeed and reviveSpeedUpIndex snapshot the speed state at revive
    /// points during endless rounds, and Revive restores the target speed and index from them.
    /// </summary>
    private float reviveSpeed;
    private float reviveTargetSpeed;
    public int reviveSpeedUpIndex;
    /// <summary>
    /// Set by ResetStage4Endless. Update does nothing while it is true.
    /// </summary>
    public bool waitEndlessAnim;

    public List<GameObject> gotCupList = new List<GameObject>();
    public List<Crown> gotCrownList = new List<Crown>();
    public bool stageTransitionFinish
    {
        // True once the active controller has left its transition state. It needs a non-null
        // stageController.
        get{ return !stageController.transition;}
    }
    public int beatCount
    {
        get
        {
            // Sum of beats over all controllers, whether or not they have been played.
            int count = 0;
            foreach (StageController controller in controllers)
            {
                count += controller.beatCount;
            }
            return count;
        }
    }
    /// <summary>
    /// Levels the camera rotation back to zero. Revive calls it after rewinding.
    /// </summary>
    public void RestartScene()
    {
        mainCamera.transform.eulerAngles = new Vector3(0, 0, 0);
     
    }

    public float stageProgressValue
    {
        get
        {
            // Fraction of the clip played, capped at 1. For example, 30 s into a 60 s clipLengh
            // gives 0.5.
            float progress = clipTimeCount / clipLengh;
            if (progress > 1f)
            {
                return 1f;
            }
            return progress;
        }
    }

    /// <summary>
    /// With smooth set, Update blends stageSpeed from its current value to newSpeed over 8 seconds.
    /// Otherwise pitch and both speeds change at once and any running blend is cancelled.
    /// </summary>
    public void UpdateStageSpeed(float newSpeed,bool smooth)
    {
        stageTargetSpeed = newSpeed;
        if (smooth)
        {
            // For example, a smooth change from 1.0 to 1.2 leaves stageSpeed at 1.1 four seconds
            // later.
            speedUpdateStartValue = stageSpeed;
            speedUpdateStartTime = Time.time;
            speedUpdate = true;
        }else
        {
            speedUpdate = false;
            if (audioSource.pitch!=newSpeed)
            {
                audioSource.pitch = newSpeed;
            }
            stageSpeed = stageTargetSpeed = newSpeed;
        }
    }

    /// <summary>
    /// Enabling the component starts Update ticking, and OnEnable shows the listener panel.
    /// </summary>
    public void StartPlay()
    {
       
        Facade.Instance.stageSceneLoaded = true;
        CheckMuteState();
        if (pkMode)
        {
            rival.Init(controllers,this);
            rival.StartPlay();
        }
        enabled = true;
        if (startButton != null)
        {
            startButton.gameObject.SetActive(false);
        }
    }


    public void CheckMuteState()
    {
        
    }


    /// <summary>
    /// Closes the color transition when the clip type is Game, hides the start button and every
    /// object tagged Stage, then pushes a show event that carries the user info.
    /// </summary>
    public void OnStage2Menu()
    {
        
        if (Facade.Instance.ClipType == ClipType.Game)
        {
            if (colorTransitionAnim == null)
            {
                colorTransitionAnim = Instantiate(Facade.Instance.ResourcesLoad<ColorTransitionAnim>("pfb_ColorTransitionAnim"), mainCamera.transform, false);
            }
            colorTransitionAnim.Close();
        }
        if (startButton != null)
        {
            startButton.gameObject.SetActive(false);
        }
        foreach (var tmp in GameObject.FindGameObjectsWithTag("Stage"))
        {
            tmp.SetActive(false);
        }
        string _event = "Show_201";
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("u",Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(_event , _data);
       

    }

    /// <summary>
    /// Resets round and revive counters and adds the Facade music delay to delayTime. This runs
    /// before InitStageManager and Initialize use them.
    /// </summary>
    void Awake () {
        Instance = this; 
        isFinish = 0;
        auto = GMController.stageAutoMode;
        reviveCount= 0;
        mainCamera = Camera.main;
        if (Facade.Instance!=null)
        {
            delayTime += Facade.Instance.MusicDelay;
            Facade.Instance.ResetStars();
        }
    }

    /// <summary>
    /// Must run before Initialize, which reads mStage. Calling it twice would add duplicate keys to
    /// the ID maps, and Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void InitStageManager(int stageID)
    {
        Debug.Log("Init Stage Manager :" + stageID);
        int controllerStarID = 0;
        mStage = Facade.Instance.stageConfig[stageID];
        LineRecord record = controllers[0].GetComponent<LineRecord>();
        // Gives the first progress segment a start at clock zero.
        crownTimePoint.Add(0f);//占位
        foreach (var item in record.timePointConfigList)
        {
            if (item.crown)
            {
                crownTimePoint.Add(item.time);
            }
        }
    
        foreach (StageController controller in controllers)
        {
            // Controllers get sequential IDs in array order.
            controller.Initialize(controllerStarID++);
            if (controller.cupList != null)
            {
                foreach (GameObject cup in controller.cupList)
                {
                    // Using the current Count as the value numbers cups 0, 1, 2 and so on, in
                    // order of visit.
                    cupIDMap.Add(cup,cupIDMap.Count);
                }
            }
            if (controller.crowns != null)
            {
                foreach (Crown crown in controller.crowns)
                {
                    crownIDMap.Add(crown,crownIDMap.Count);
                    crownTransfList.Add(crown.transform);
                }
            }
          

        }

        if (colorTransitionAnim == null)
        {
            colorTransitionAnim = Instantiate(Facade.Instance.ResourcesLoad<ColorTransitionAnim>("pfb_ColorTransitionAnim"), mainCamera.transform, false);
        }

        colorTransitionAnim.Open();

        // The transition animation calls ChangeStageColor while it blends colors.
        colorTransitionAnim.changeColorAction = ChangeStageColor;

        if (startButton == null)
        {
            startButton = Instantiate(Facade.Instance.ResourcesLoad<Transform>("pfb_lineStartPoint"));
            // The start button survives scene loads and its static reference is reused by later
            // stages.
            DontDestroyOnLoad(startButton.gameObject);
        }
        if (controllers[nowControllerIndex] is BreakLineStageController)
        {
            startButton.gameObject.SetActive(true);
        }
        else
        {
            startButton.gameObject.SetActive(false);
        }

        // Both indices start equal, so ChangeStageColorCallByInit shows the stage's start color
        // without a blend.
        nowStageColorIndex =  nextStageColorIndex = Facade.Instance.GetSceneStartColor(Facade.Instance.NowStageID);


        if (endAnim == null)
        {
            endAnim = Instantiate(Facade.Instance.ResourcesLoad<EndAnim>("pfb_EndAnim"));
            DontDestroyOnLoad(endAnim.gameObject);
        }
        endAnim.stageManager = this;
        endAnim.gameObject.SetActive(false);

        clipTimeCount = 0f;
        StagePlayerPanel.cacheProgress = -10000;
        UpdateProgress();

    }

    /// <summary>
    /// Blend factor 1 gives the target color in full.
    /// </summary>
    public void ChangeStageColorCallByInit()
    {
        ChangeStageColor(nowStageColorIndex,nextStageColorIndex,1);
    }

    /// <summary>
    /// Pushing the clock past clipLengh pins stageProgressValue at 1. Disabling the component and
    /// nulling stageController stop Update, UpdateController and input from touching the finished
    /// controller.
    /// </summary>
    public void OnEndAnimPlayEnd()
    {
        clipTimeCount = clipLengh + 100;
        stageController.OnStageFinish();
        waitEndAnim = false;
        isFinish++;
        stageController.skinGO.SetActive(false);
        enabled = false;
        Facade.Instance.ShowGameOverPanel();
        stageController = null;
    }
    /// <summary>
    /// In Normal mode or on first play, spawns the end animation 15 units above the given position
    /// and sets waitEndAnim so Update carries the controller along with it. Otherwise it raises
    /// PlayEndlssAnim with ResetStage4Endless as the callback, the next round number and the target
    /// speed.
    /// </summary>
    public void PlayEndAnim(Vector3 position)
    {
        if (gameMode == GameMode.Normal || firstPlay)
        {
            if (endAnim == null)
            {
                endAnim = Instantiate(Facade.Instance.ResourcesLoad<EndAnim>("pfb_EndAnim"));
            }
            endAnim.stageManager = this;
            endAnim.gameObject.SetActive(false);
            endAnim.transform.position = position + Vector3.up * 15;
            endAnim.gameObject.SetActive(true);
            endAnim.StartPlay();
            waitEndAnim = true;
        }
        else
        {
            EventHandler.ExecuteEvent("PlayEndlssAnim",(Action)ResetStage4Endless,isFinish+1,stageTargetSpeed);
        }
    }

    /// <summary>
    /// Picks a random color index different from the current one. Stage IDs 15 to 18 choose from
    /// index 5 up to the config's count, and other stages choose from 0 to 4. For example, with
    /// current index 2 the candidates are {0, 1, 3, 4}.
    /// </summary>
    public void Update2NextStageColor()
    {
        int max = 0;
        int start = 0;
        int id = Facade.Instance.NowStageID;
        if (id == 15 || id == 16 || id == 17 || id == 18)
        {
            start = 5;
            max = StageManager.stageColorConfig.dataList.Count;
        }
        else
        {
            start = 0;
            max = 5;
        }
        int rangeCount = 0;
        for (int i = start; i < max; i++)
        {
            if (i != nowStageColorIndex)
            {
                rangeArray[rangeCount] = i;
                rangeCount++;
            }
        }
        nextStageColorIndex = rangeArray[UnityEngine.Random.Range(0, rangeCount)];
        // The animation gets the old index before nowStageColorIndex moves to the new one.
        colorTransitionAnim.PlayAnim(nowStageColorIndex, nextStageColorIndex, StageManager.stageSpeed);
        nowStageColorIndex = nextStageColorIndex;

    }

    /// <summary>
    /// Lerps four colors between two config entries, where f = 0 gives the start and f = 1 the
    /// target. Camera background and light are set only outside chinesestyle stages, and only
    /// BreakLineStageController controllers receive the blended color.
    /// </summary>
    public void ChangeStageColor(int startIndex, int targetIndex, float f)
    {
        StageColorConfig.Data startColor = stageColorConfig.dataList[startIndex];
        StageColorConfig.Data targetColor = stageColorConfig.dataList[targetIndex];
        StageColorConfig.Data currentColor = new StageColorConfig.Data();
        currentColor.background = Color.Lerp(startColor.background, targetColor.background, f);
        currentColor.light = Color.Lerp(startColor.light, targetColor.light, f);
        currentColor.lineComboPointColor = Color.Lerp(startColor.lineComboPointColor, targetColor.lineComboPointColor, f);
        currentColor.lineNormalPointColor = Color.Lerp(startColor.lineNormalPointColor, targetColor.lineNormalPointColor, f);
        if (Facade.Instance.NowStage().chinesestyle)
        {
            Facade.Instance.ChanggeShuimoColor();
        }
        else
        {
            mainCamera.backgroundColor = currentColor.background;

            backgroundlight.color = currentColor.light;

        }
        foreach (var controller in controllers)
        {
            if ((controller is BreakLineStageController))
            {
                controller.OnStageColorChange(currentColor);
            }
        }
    }

    /// <summary>
    /// Needs InitStageManager to have set mStage. It ends with the component disabled, so nothing
    /// moves until StartPlay or Continue enables it.
    /// </summary>
    public void Initialize(GameObject skinPfb, AudioClip clip)
    {
        Debug.Log("StageManager Initialize："+ Facade.Instance.NowStageID);
        if (!pkMode)
        {
            Facade.Instance.uiManager.startByWaitPlayerInputPanel.gameObject.SetActive(true);
        }
        else {
            Facade.Instance.uiManager.startByTimeCountPanel.gameObject.SetActive(true);
            Facade.Instance.uiManager.startByTimeCountPanel.StartTimeCount();

        }
        if (controllers[0] is BreakLineStageController)
        {
            Facade.Instance.uiManager.startByWaitPlayerInputPanel.InitGuideLine();
        }
        else
        {
            Facade.Instance.uiManager.startByWaitPlayerInputPanel.InitGuideSnake();

        }

        startMoveTime = -1f;
        score = 0;
        normalScore = 0;
        Facade.Instance.UpdateStageCombo(0);
        clipTimeCount = 0;
        diamond = 0;
        // Shifts the clock's music zero by the start delay.
        offsetTime += delayTime;
        foreach (StageController controller in controllers)
        {
            controller.skinGO = GameObject.Instantiate(skinPfb, controller.transform, false);
        }
        Active(controllers[nowControllerIndex]);
        if (controllers[nowControllerIndex] is BreakLineStageController)
        {
            if (startButton == null)
            {
                startButton = Instantiate(Facade.Instance.ResourcesLoad<Transform>("pfb_lineStartPoint"));
                DontDestroyOnLoad(startButton.gameObject);
            }
            startButton.position = controllers[nowControllerIndex].position;
            startButton.gameObject.SetActive(true);
        }
        else
        {
            startButton.gameObject.SetActive(false);
        }
        // A new AudioSource is added on each call.
        audioSource = gameObject.AddComponent<AudioSource>();
        UpdateStageSpeed(1f, false);
        audioSource.clip = clip;
        moving = false;
        // For example, a 120 s clip with offsetTime 1.5 gives clipLengh 121.5. Stages that pass
        // IsTmeMusic use the playStartTime to playEndTime window instead.
        clipLengh = audioSource.clip.length + offsetTime;
        if (Facade.Instance.IsTmeMusic(mStage.id))
        {
            clipLengh = (mStage.playEndTime - mStage.playStartTime) + offsetTime;
        }
        enabled = false;

        Facade.Instance.UpdateStagePlayerPanel();

        if (pkMode)
        {
            Facade.Instance.ResetPkStagePlayerPanel();
        }

        EventHandler.ExecuteEvent("ShowCrownProgress");

		//时间加速下标
        speedUpIndex = 2;
        reviveTargetSpeed = 1;
        reviveSpeedUpIndex = 2;
        reviveSpeed = 1;


    }

    /// <summary>
    /// Each of the three crown segments fills one third of the progress bar.
    /// </summary>
    const float k1_3 = 1f / 3f;
    /// <summary>
    /// Normal mode maps the clock onto crown segments per round. In round 0, crown points [0, 20,
    /// 40, 60] at clock 30 give count 1 and progress 1/3 + (10/20)/3 = 0.5. Non-Game clips outside
    /// pk mode use the same mapping and fade the volume out, and other cases use the plain clip
    /// fraction.
    /// </summary>
    private void UpdateProgress()
    {
        float progress = 0;
        if (gameMode == GameMode.Normal)
        {
            if (isFinish == 0)
            {
                
                int count = 0;
                for (int i = 0; i != crownTimePoint.Count; i++)
                {
                    if (clipTimeCount >= crownTimePoint[i])
                    {
                        count = i;
                    }
                }
                if (count < 3)
                {
                    if (Facade.Instance.ClipType == ClipType.Game) {
                        progress = k1_3 * count + (clipTimeCount - crownTimePoint[count]) / (crownTimePoint[count + 1] - crownTimePoint[count]) * k1_3;
                    }
                }
                else
                {
                    progress = 1f;
                }
            }
            else if (isFinish == 1)
            {
                // Second round: the first third fills up to crown point 1, then the span from
                // crown point 1 to crown point 3 fills the second third.
                if (clipTimeCount < crownTimePoint[1])
                {
                    progress = (clipTimeCount / crownTimePoint[1] * k1_3);
                }
                else
                {
                    progress = (clipTimeCount - crownTimePoint[1]) / (crownTimePoint[3]- crownTimePoint[1]) * k1_3 + k1_3;
                }
            }
            else if (isFinish == 2 && clipTimeCount < crownTimePoint[2])
            {
                // Third round: the bar starts at two thirds and fills the last third up to crown
                // point 2.
                progress = clipTimeCount / crownTimePoint[2] * k1_3 + k1_3 * 2;
            }
            else
            {
                progress = 1;
            }
        }
		else if (Facade.Instance.ClipType != ClipType.Game&&!pkMode)
        {
            int count = 0;
            for (int i = 0; i != crownTimePoint.Count; i++)
            {
                if (clipTimeCount >= crownTimePoint[i])
                {
                    count = i;
                }
            }
            if (count < 3)
            {
                progress = k1_3 * count + (clipTimeCount - crownTimePoint[count]) / (crownTimePoint[count + 1] - crownTimePoint[count]) * k1_3;
            }
            else
            {
                progress = 1f;
            }
            
            // Volume fades linearly over the last 2 seconds, so 1 s left gives volume 0.5.
            float timeLeft = clipLengh - clipTimeCount;
            if (clipLengh > 0)
            {
                if (timeLeft < 2 && audioSource != null)
                {
                    audioSource.volume = timeLeft / 2;
                }
            }
        }
        else {
            progress = stageProgressValue;
        }
        // Posted as a whole percent, with the fraction truncated.
        Facade.Instance.UpdateStagePanelProgress((int)(progress * 100));
    }



    /// <summary>
    /// Order each frame: optional network check, speed blend, start sequence, then clock advance,
    /// progress and controller update. The start sequence returns early, so the clock only advances
    /// on frames after moving becomes true.
    /// </summary>
    void Update()
    {
        // When there is no network, shows the error panel and skips the whole frame.
        if (pkMode && Time.frameCount % 20 == 0)
        {
            if(Application.internetReachability == NetworkReachability.NotReachable) {
                Facade.Instance.ShowPKNetErrorPanel();
                return;
            }
        }

        if (waitEndlessAnim)
        {
            return;
        }
        if (speedUpdate)
        {
            if (Time.time - speedUpdateStartTime < 8f)
            {
                stageSpeed = Mathf.Lerp(speedUpdateStartValue, stageTargetSpeed, (Time.time - speedUpdateStartTime) / 8f);
            }
            else {
                stageSpeed = stageTargetSpeed;
                speedUpdate = false;
            }
            audioSource.pitch = stageSpeed;
        }



        // Game time runs at stageSpeed, so 0.016 s at speed 1.2 advances the clock by 0.0192 s.
        float deltaTime = Time.deltaTime * stageSpeed;

        if (!moving)
        {
            // The first frame schedules the start. After that, timeCount4StartMove grows by scaled
            // time, so the wait is delayTime measured in stage time.
            if (startMoveTime < 0)
            {
                startMoveTime = Time.time + delayTime;
                timeCount4StartMove = Time.time;
            }
            else
            {
                timeCount4StartMove += deltaTime;
            }
            if (timeCount4StartMove > startMoveTime)
            {
                moving = true;
                // The overshoot past the start moment is used to work out where the audio should
                // be.
                deltaTime = timeCount4StartMove - startMoveTime;

                // Clock seconds still left before the music's zero. If positive, playback is
                // delayed, divided by speed to get real seconds: offset 1.5, clock 0.2 and speed
                // 1.25 give a 1.04 s delay. If not, the audio seeks forward by the overshoot.
                float offsetTimeLeft = offsetTime - (clipTimeCount + deltaTime);

                if (offsetTimeLeft > 0)
                {
                    audioSource.time = 0;
                    if (Facade.Instance.IsTmeMusic(mStage.id))
                    {
                        audioSource.time = mStage.playStartTime;
                    }
                    audioSource.volume = 1;
                    audioSource.PlayDelayed(offsetTimeLeft / stageSpeed);
                }
                else
                {
                    if (Facade.Instance.IsTmeMusic(mStage.id))
                    {
                        audioSource.time = mStage.playStartTime - offsetTimeLeft;
                    }
                    else {
                        audioSource.time = -offsetTimeLeft;
                    }
                    audioSource.volume = 1;
                    audioSource.Play();
                }
            }
            return;
        }


        clipTimeCount += deltaTime;

        UpdateProgress();

        if (waitEndAnim)
        {
          
            // Keeps the controller attached to the end animation while it plays.
            stageController.transform.position = endAnim.playerParent.position;
            stageController.OnTransition(deltaTime, clipTimeCount);
        }
        else
        {
            UpdateController(deltaTime);

        }

    }

    /// <summary>
    /// When the clock crosses the next controller's start, the frame is split. The current
    /// controller runs only up to the boundary, then the next one is activated and gets the rest
    /// through recursion. For example, delta 0.05 with clock 10.03 and next start 10.0 gives 0.02
    /// before the boundary and 0.03 after.
    /// </summary>
    void UpdateController(float deltaTime)
    {
        if (stageController!=null)
        {
            if (nowControllerIndex+1!=controllers.Length)
            {
                if (controllers[nowControllerIndex +1].startTimePoint < clipTimeCount)
                {
                    bool died = false;
                    float tmpDeltaTime = deltaTime - (clipTimeCount - controllers[nowControllerIndex +1].startTimePoint);
                    if (stageController.transition)
                    {
                        stageController.OnTransition(deltaTime, clipTimeCount);
                    }
                    else
                    {
                        died = stageController.OnUpdate(tmpDeltaTime, clipTimeCount, auto);
                    }
                    // Revive points are not tracked in pk mode.
                    int revivePointIndex = pkMode ? -1 : stageController.UpdateRevivePoint();
                    // The speed snapshot is taken only in endless rounds, when isFinish is greater
                    // than 0.
                    if (revivePointIndex != -1 && isFinish > 0)
                    {
                        reviveSpeed = stageSpeed;
                        reviveTargetSpeed = stageTargetSpeed;
                        reviveSpeedUpIndex = speedUpIndex;
                    }
                    if (died)
                    {
                        PlayerDie(CanRevive);
                    }
                    else
                    {
                        // The finished controller is closed before the next one becomes active, so
                        // only one controller is live at a time.
                        stageController.OnStageFinish();
                        Active(controllers[++nowControllerIndex]);
                        UpdateController(deltaTime - tmpDeltaTime);
                    }
                    return;
                }

            }
            bool playerDied = false;
            if (stageController.transition)
            {
                stageController.OnTransition(deltaTime, clipTimeCount);
            }
            else
            {
                // Returns true when the player died during this step. A controller in transition
                // is never asked, so it cannot die.
                playerDied = stageController.OnUpdate(deltaTime, clipTimeCount, auto);
                int revivePointIndex = pkMode ? -1 : stageController.UpdateRevivePoint();
                if (revivePointIndex!=-1&&isFinish>0)
                {
                    reviveSpeed = stageSpeed;
                    reviveTargetSpeed = stageTargetSpeed;
                    reviveSpeedUpIndex = speedUpIndex;
                }
            }
            if (playerDied)
            {
                PlayerDie(CanRevive);
            }
        }
    }


    


    /// <summary>
    /// Nulling stageController and disabling the component halt Update and input until Revive or a
    /// restart activates a controller again.
    /// </summary>
    public void PlayerDie(bool revive)
    {
        Facade.Instance.OnPlayerDie(controllers[nowControllerIndex],revive);
        stageController = null;
        enabled = false;
    }

    /// <summary>
    /// True once every rotate point has been consumed and the clock has passed the restart
    /// position's start time plus offsetTime. It needs RotateStartTime to be non-empty and the
    /// active controller to have a ReStartPos.
    /// </summary>
    public bool ShouldRestart
    {
        get
        {
            if (RotateStartTime.Count != 0 && controllers[nowControllerIndex].ReStartPos != null)
            {
                if (clipTimeCount > controllers[nowControllerIndex].ReStartPos.StartTime + offsetTime && number == controllers[nowControllerIndex].rotatePoints.Length)
                {
                    return true;
                }
            }
            return false
                ;
        }
    }
    /// <summary>
    /// Number of SceneRotate calls made, which is also the index of the next rotate point.
    /// RotateRestart resets it.
    /// </summary>
    int number = 0;
    /// <summary>
    /// True when a rotate point is still left and the clock has reached its start time plus
    /// offsetTime.
    /// </summary>
    public bool CanRotate
    {
        get
        {
            if (RotateStartTime.Count != 0)
            {
                if (number < controllers[nowControllerIndex].rotatePoints.Length)
                {
                    if (clipTimeCount >= controllers[nowControllerIndex].rotatePoints[number].StartTime + offsetTime)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
    }

    /// <summary>
    /// Never in pk mode. Otherwise true once the clock passes the first revive trigger of the first
    /// controller that has any, or during any endless round.
    /// </summary>
    public bool CanRevive
    {
        get
        {
            if (pkMode)
            {
                return false;
            }
            int revivedControllerIndex = -1;
            for (int i = 0; i != controllers.Length; i++)
            {
                if (controllers[i].reviveTriggerTimePoint.Length!=0)
                {
                    revivedControllerIndex = i;
                    break;
                }
            }

            if (revivedControllerIndex!=-1&&clipTimeCount >= controllers[revivedControllerIndex].reviveTriggerTimePoint[0])
            {
                return true;
            }
            if (isFinish>0)
            {
                return true;
            }
            return false;
        }
    }


    /// <summary>
    /// Shows every crown in gotCrownList again, raises OnGotCrown with false for each, and removes
    /// the crowns counted since the last clear from crown.
    /// </summary>
    private void ResetCrownOnRevive()
    {
        if (gameMode == GameMode.Normal)
        {
            foreach (var crown in gotCrownList)
            {
                crown.gameObject.SetActive(true);
                crown.Change(true);

                EventHandler.ExecuteEvent("OnGotCrown",crownIDMap[crown],false);
            }
        }
        else
        {
            foreach (var crown in gotCrownList)
            {
                crown.gameObject.SetActive(true);
                crown.Change(true);

                EventHandler.ExecuteEvent("OnGotCrown", crownIDMap[crown], false);
            }
        }
        crown -= tmpCrown;
        tmpCrown = 0;
    }

    private void ResetCupOnRevive()
    {
        foreach (var cup in gotCupList)
        {
            // The 1/2 swap matches GetCup, so the "lost" event names the same cup type as the
            // "got" event did.
            int cupType = cupIDMap[cup];
            if (cupType == 2)
            {
                cupType = 1;
            }
            else if(cupType == 1)
            {
                cupType = 2;
            }
            EventHandler.ExecuteEvent("OnGotCup", cupType, false);
            cup.SetActive(true);
        }
        gotCupCount -= tmpCup;
        tmpCup = 0;
    }

    /// <summary>
    /// Searches controllers from last to first for a revive trigger the clock has passed, matched
    /// to that controller's targetReviveIndex. That controller resumes from the matching revive
    /// time, and later controllers that had already started are reset. With no match, play restarts
    /// at controller 0 and clock 0.
    /// </summary>
    public void Revive()
    {
        playerPerfect -= tmpPlayerPerfect;
        tmpPlayerPerfect = 0;
        // Keeps the camera's current orthographic size.
        size = mainCamera.orthographicSize;
        reviveCount++;
        Facade.Instance.UpdateStageCombo(0);
        moving = false;
        startMoveTime = -1;
        nowControllerIndex = -1;
		 //如果是时间回溯 设置速度
        float newTime = 0;
		
        // stageSpeed and pitch drop to 1 while the target holds the snapshot. Continue applies the
        // target when the two differ.
        UpdateStageSpeed(1f,false);
        stageTargetSpeed = reviveTargetSpeed;
        speedUpIndex = reviveSpeedUpIndex;

        for (int i = controllers.Length-1; i >-1; i--)
        {
            for (int j = controllers[i].reviveTriggerTimePoint.Length - 1; j>-1; j--)
            {
                // Only j equal to targetReviveIndex - 1 can match. With targetReviveIndex 2,
                // trigger 1 qualifies once the clock is past it.
                if (clipTimeCount>controllers[i].reviveTriggerTimePoint[j]&&controllers[i].targetReviveIndex-1==j)
                {
                    controllers[i].OnRevive(j);
                    nowControllerIndex = i;
                    newTime = controllers[i].reviveTimePoints[j];
                    break;
                }
            }
            if (nowControllerIndex==i)
            {
                for (int j = i+1; j < controllers.Length; j++)
                {
                    if (clipTimeCount > controllers[j].startTimePoint)
                    {
                        controllers[j].OnRevive(-1);
                    }
                }
              
                break;
            }
        }
        if (nowControllerIndex == -1)
        {
            nowControllerIndex = 0;
            controllers[0].OnRevive(-1);
            newTime = 0;
        }
        clipTimeCount = newTime;


        // Stopping the audio with moving false and startMoveTime -1 makes Update rerun the start
        // sequence from the rewound clock.
        audioSource.Stop();
        Active(controllers[nowControllerIndex]);
        UpdateProgress();
        RestartScene();
        ResetCrownOnRevive();
        ResetCupOnRevive();
    }

    /// <summary>
    /// Clears rotate progress so CanRotate begins again from the first rotate point.
    /// </summary>
    public void RotateRestart()
    {
        number = 0;
        StartAngle = 0;
        angle = 45;
        dtime = 0;
        shouldrotate = false;
    }
    /// <summary>
    /// Starts the next endless round. The first round converts controllers to endless and stores
    /// the normal score. Cups with ID 0 or 2 show in round 1 and cups with ID 1 in round 2, while
    /// later rounds show none. Diamonds and crowns are hidden.
    /// </summary>
    public void ResetStage4Endless()
    {
        isFinish++;
        if (isFinish==1)
        {
            foreach (var controller in controllers)
            {
                controller.Change2Endless(true);
            }
            Facade.Instance.ChangeStars4EndlessMode();
            normalScore = score;

        }
        reviveCount = 0;
        startMoveTime = -1;
        clipTimeCount = 0;
        audioSource.Stop();
        nowControllerIndex = 0; 
        tmpPlayerPerfect = 0;
        ClearTmpCrownAndCup();
        for (int i = controllers.Length-1; i != -1; i--)
        {
            controllers[i].ResetTmpScore();
            controllers[i].OnRevive(-1);
            if (isFinish!=0)
            {
                if (controllers[i].diamonds != null)
                {
                    foreach (var item in controllers[i].diamonds)
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (controllers[i].diamonds != null)
                {
                    foreach (var item in controllers[i].diamonds)
                    {
                        item.gameObject.SetActive(true);
                    }
                }
            }
            if (controllers[i].cupList != null)
            {
                foreach (GameObject item in controllers[i].cupList)
                {
                    if (isFinish==1)
                    {
                        if (cupIDMap[item] == 0 || cupIDMap[item] == 2)
                        {
                            item.SetActive(true);
                        }
                        else
                        {
                            item.SetActive(false);
                        }
                    }
                    else if(isFinish == 2)
                    {
                        if (cupIDMap[item] == 1)
                        {
                            item.SetActive(true);
                        }
                        else
                        {
                            item.SetActive(false);
                        }
                    }
                    else
                    {
                        item.SetActive(false);
                    }
                }
            }
            if (controllers[i].crowns != null)
            {
                foreach (Crown item in controllers[i].crowns)
                {
                    item.gameObject.SetActive(false);
                }
            }
            if (controllers[i].revivePointTips!=null)
            {
                foreach (RevivePointTips item in controllers[i].revivePointTips)
                {
                    item.ShowDot();
                }
            }
        }
        moving = false;
        endAnim.gameObject.SetActive(false);



        if (isFinish>0)
        {
            // Each round adds 0.2 to the speed at once, so rounds run at 1.2, 1.4 and so on from a
            // starting target of 1.
            UpdateStageSpeed(stageTargetSpeed + 0.2f, false);
            reviveSpeed = stageSpeed;
            reviveTargetSpeed = stageTargetSpeed;
        }


        speedUpIndex = 0 ;
        reviveSpeedUpIndex = 0;
        // Update stays idle until waitEndlessAnim is cleared.
        waitEndlessAnim = true;

        if (Facade.Instance.NowStage().chinesestyle)
        {
            Facade.Instance.uiManager.StartsEndless.SetActive(false);
        }
        else
        {
            Facade.Instance.uiManager.StartsEndless.SetActive(true);
        }
        Active(controllers[nowControllerIndex]);
    }


    /// <summary>
    /// Fully resets to round 0 in Normal mode: speed 1, scores, pickups, crowns and diamonds shown,
    /// cups hidden and controllers reset back from the current one.
    /// </summary>
    public void RestartStage()
    {
        Facade.Instance.PlayToInsAd++;

        reviveSpeed = 1;
        reviveTargetSpeed = 1;
        speedUpIndex = 2;
        reviveSpeedUpIndex = 2;

        normalScore = 0;
        gotCupCount = 0;
        UpdateStageSpeed(1f,false); 

        EventHandler.ExecuteEvent("ShowCrownProgress");
        RotateRestart();
        isFinish = 0;
        Facade.Instance.ResetStars();
        foreach (var controller in controllers)
        {
            controller.Change2Endless(false);
        }
        Facade.Instance.UpdateStageCombo(0);
        moving = false;
      
        reviveCount = 0;
        startMoveTime = -1;
        clipTimeCount = 0;
        tmpPlayerPerfect = 0;
        playerPerfect = 0;
        ClearTmpCrownAndCup();
        finalRewardDiamond = 0;
        audioSource.Stop();
        // Only controllers up to the current one have been played, so only those are reset.
        for (int i = nowControllerIndex; i != -1; i--)
        {
            controllers[i].OnRevive(-1);
            
        }



        for (int i = 0; i != controllers.Length; i++)
        {
            if (controllers[i].diamonds != null)
            {
                foreach (var item in controllers[i].diamonds)
                {
                    item.gameObject.SetActive(true);
                }
            }
            if (controllers[i].cupList != null)
            {
                foreach (GameObject item in controllers[i].cupList)
                {
                    item.SetActive(false);
                }
            }
            if (controllers[i].crowns != null)
            {
                foreach (Crown item in controllers[i].crowns)
                {
                    item.gameObject.SetActive(true);
                }
            }
            if (controllers[i].revivePointTips != null)
            {
                foreach (RevivePointTips item in controllers[i].revivePointTips)
                {
                    item.ShowDot();
                }
            }
        }
        Facade.Instance.UpdateStagePanelProgress(0);
        diamond = 0;
        Facade.Instance.UpdateStagePanelScore(0);
        crown = 0;
        nowControllerIndex = 0;
        Active(controllers[nowControllerIndex]);

        if (controllers[nowControllerIndex] is BreakLineStageController)
        {
            if (startButton != null)
            {
                startButton.position = controllers[nowControllerIndex].position;
            }
            if (startButton != null)
            {
                startButton.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Editor context-menu action that wipes every PlayerPrefs key.
    /// </summary>
    [ContextMenu("DeleteAllSaveData")]
    public void DeleteAllSaveData()
    {
        PlayerPrefs.DeleteAll();
    }


    /// <summary>
    /// Pause, death and finish all disable the component, so each of them hides the listener panel
    /// and ends FPS recording.
    /// </summary>
    private void OnDisable()
    {
        if (Facade.Instance)
        {
            Facade.Instance.SetStagePlayerListenerPanel(false);
            EventHandler.ExecuteEvent("EndRecordFPS");
        }
    }

    /// <summary>
    /// Fires on every enable, including StartPlay and Continue.
    /// </summary>
    private void OnEnable()
    {
        if (Facade.Instance)
        {
            Facade.Instance.SetStagePlayerListenerPanel(true);
            EventHandler.ExecuteEvent("StartRecordFPS");
        }
    }


    /// <summary>
    /// Records the input time, and forwards the press only while the clock is running and a
    /// controller is active.
    /// </summary>
    public void HandleInput()
    {

        finalInput = Time.time;
        if (stageController!=null&&moving)
        {
            stageController.HandleInput();
        }
    }
    public void HandleInputEnd()
    {
        if (stageController != null && moving)
        {
            stageController.HandleInputEnd();
        }
    }

    /// <summary>
    /// Start-sequence clock: begins at Time.time and advances by scaled time until it passes
    /// startMoveTime.
    /// </summary>
    float timeCount4StartMove;
    /// <summary>
    /// The controller gets its manager reference before OnActive, which receives the current clock
    /// so it can place itself, and then the camera follows.
    /// </summary>
    public void Active(StageController sc)
    {
        stageController = sc;
        stageController.stageManager = this;
        stageController.OnActive(clipTimeCount);
        stageController.UpdateCamera();
    }


    /// <summary>
    /// Puts the active controller into transition. Update then calls OnTransition instead of
    /// OnUpdate until the controller clears the flag.
    /// </summary>
    public void StartTransition()
    {
        stageController.transition = true;
        Facade.Instance.ShowStageTransitionPanel();
    }



    public float StartAngle=0;

    float dtime = 0;

    public bool shouldrotate = false;


    /// <summary>
    /// Consumes one rotate point and picks a random direction. Random.Range(0, 2) yields 0 or 1,
    /// mapped to -1 or 1.
    /// </summary>
    public void SceneRotate(int t, float time)
    {
        number++;
        xzfdirecation = UnityEngine.Random.Range(0, 2);
        xzfdirecation = (xzfdirecation == 1 ? 1 : -1);
        times = time;
        endtime = Time.time + time;
        shouldrotate = true;
    }



    float times;
    float endtime;
    float angle = 45;




    /// <summary>
    /// Counts the cup both in the total and in the since-revive tally, so a revive can take it
    /// back. It swaps types 1 and 2 before raising OnGotCup.
    /// </summary>
    public void GetCup(Cup cup)
    {
        gotCupCount++;
        tmpCup++;
        gotCupList.Add(cup.gameObject);
        int cupType = (cupIDMap[cup.gameObject]);
        if (cupType == 2)
        {
            cupType = 1;
        }
        else if (cupType == 1)
        {
            cupType = 2;
        }
        EventHandler.ExecuteEvent("OnGotCup",cupType,true);
    }

    /// <summary>
    /// Counts the crown in both tallies and remembers it so ResetCrownOnRevive can show it again.
    /// </summary>
    public void GetCrown(Crown target)
    {
        
        crown++;
        tmpCrown++;
        gotCrownList.Add(target);
        EventHandler.ExecuteEvent("OnGotCrown", crownIDMap[target],true);
    }

    /// <summary>
    /// Drops the since-revive tallies and lists, so later revives no longer restore the pickups
    /// collected so far.
    /// </summary>
    public void ClearTmpCrownAndCup()
    {
        tmpCrown = 0;
        tmpCup = 0;
        gotCrownList.Clear();
        gotCupList.Clear();
    }

    /// <summary>
    /// Disabling stops Update. The audio is paused only once the clock has started, since before
    /// that it has not begun playing.
    /// </summary>
    public void Pasue()
    {

        Debug.Log("Pasue: " + Facade.Instance.NowStageID + " : "+ inited);

        enabled = false;
        if (clipTimeCount>0)
        {
            audioSource.Pause();
        }
    }

    /// <summary>
    /// Reapplies a pending target speed at once, then resumes the audio if the clock had started.
    /// </summary>
    public void Continue()
    {
        Debug.Log("Continue: " + Facade.Instance.NowStageID + " : " + inited);

        enabled = true;
        CheckMuteState();
        if (stageTargetSpeed!=stageSpeed)
        {
            UpdateStageSpeed(stageTargetSpeed, false);
        }
        if (clipTimeCount > 0)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Pairs a stage color index with a time. The default list holds one entry at index 0, time 0.
    /// </summary>
    [Serializable]
    public struct StageColorIndexAndTime
    {
        public int index;
        public float time;
    }

    private float finalInput;

    /// <summary>
    /// Round counter: 0 is the first run, and each end animation or endless reset adds one. Awake
    /// and RestartStage set it back to 0, and progress, cups, revives and speed snapshots all
    /// branch on it.
    /// </summary>
    public int isFinish = 0;

}

/*
 * Abstract base for stage controllers. Initialize links crowns, diamonds, rotate points and the
 * restart marker back to the controller, and spawns a cup at each crown. OnActive re-enables
 * crowns and re-shows the skin one frame later. OnUpdate and OnTransition tick diamonds and
 * crowns. ScoreUp scales points by stage speed and adds them to tmpScore, which UpdateRevivePoint
 * clears at each checkpoint and OnRevive subtracts from the shown score. Subclasses supply input
 * handling, camera following and the recorded position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class StageController : MonoBehaviour
{
    protected static Diamond s_pfbDiamond = null;
    protected static Crown s_pfbCrown = null;
    protected static GameObject s_pfbTransitionDoor = null;
    protected static GameObject s_pfbTap = null;
    protected Transform transitionDoor;
    /// <summary>
    /// Clip times of scheduled taps, walked by inputIndex in auto mode; OnRevive resets inputIndex
    /// to 0.
    /// </summary>
    public float[] inputTimePoints;
    protected float timeCount4Transition = 0f;
    protected const float delayEndAnimTime = 2f;
    [SerializeField]
    protected bool endAnimIsPlaying = false;
    public bool finalController = false;
    [SerializeField]
    private bool m_Transition = false;

    /// <summary>
    /// 配置文件中的时间点,第一个点为第0秒
    /// </summary>
    public float startTimePoint;

    public abstract int beatCount { get; }

    /// <summary>
    /// 起始点
    /// 在unity 2d平台，这是个不错的选择，将unity坐标Z设置为0就可以了
    /// </summary>
    public Vector2 position;
    public Crown[] crowns;
    public Diamond[] diamonds;
    public RotatePoint[] rotatePoints;
    public GameObject[] cupList;
    public ReStart ReStartPos;

    [HideInInspector]
    public GameObject skinGO;
    protected int inputIndex;

    public GameObject[] tabArray;

    [HideInInspector]
    public StageManager stageManager;

    public int controllerIndex;
    public Vector2[] revivePosition;
    /// <summary>
    /// 复活点触发位置的y值
    /// </summary>
    public Vector2[] reviveTriggerPoint;

    public float[] reviveTriggerTimePoint;
    public RevivePointTips[] revivePointTips;
    public float[] reviveTimePoints;

    [SerializeField]
    protected int tmpScore = 0;
    [SerializeField]
    public int targetReviveIndex = 0;

    public abstract void HandleInput();

    public abstract Vector2 recordPosition { get; }

    public abstract void UpdateCamera();

    public virtual void OnActive(float clipTimeCount)
    {
        transition = false;
        if (crowns != null)
        {
            foreach (var i in crowns)
            {
                i.enabled = true;
            }
        }
        endAnimIsPlaying = false;
        if (skinGO != null)
        {
            skinGO.SetActive(false);
            // The skin is deactivated and then reactivated on the next frame by TaskActivePlayer.
            StartCoroutine(TaskActivePlayer());
        }

    }

    IEnumerator TaskActivePlayer()
    {
        yield return null;
        skinGO.SetActive(true);
    }

    public virtual void OnStageColorChange(StageColorConfig.Data data)
    {

    }

    public virtual void HandleInputEnd()
    {

    }

    public virtual bool OnUpdate(float deltaTime, float clipTime = 0f, bool auto = false)
    {
        if (diamonds != null)
        {
            foreach (var i in diamonds)
            {
                i.OnUpdate();
            }
        }
        if (crowns != null)
        {
            foreach (var i in crowns)
            {
                i.OnUpdate();
            }
        }
        return false;
    }

    public virtual void OnTransition(float deltaTime, float clipTime)
    {
        timeCount4Transition += deltaTime;
        if (diamonds != null)
        {
            foreach (var i in diamonds)
            {
                i.OnUpdate();
            }
        }
        if (crowns != null)
        {
            foreach (var i in crowns)
            {
                i.OnUpdate();
            }
        }
    }

    /// <summary>
    /// Every assignment restarts timeCount4Transition, even when the value is unchanged, so timings
    /// inside OnTransition count from the last set.
    /// </summary>
    public bool transition
    {
        get { return m_Transition; }
        set
        {
            m_Transition = value;
            timeCount4Transition = 0;
        }
    }

    public virtual void Change2Endless(bool b)
    {

    }

    /// <summary>
    /// 复活
    /// </summary>
    /// <param name="index"></param>
    public virtual void OnRevive(int index)
    {
        transition = false;
        skinGO.SetActive(true);
        if (tabArray != null)
        {
            foreach (var i in tabArray)
            {
                if (!i.activeSelf) i.SetActive(true);
            }
        }
        // Removes points gained since the last checkpoint from the displayed score.
        Facade.Instance.UpdateStagePanelScore(stageManager.score - tmpScore);
        // A restart (-1) targets the first trigger again. Reviving at checkpoint n targets n+1.
        if (index == -1)
        {
            targetReviveIndex = 0;
        }
        else
        {//复活
            targetReviveIndex = index + 1;
        }
        inputIndex = 0;
        tmpScore = 0;
    }

    public void ResetTmpScore()
    {
        tmpScore = 0;
    }

    public virtual void OnStageFinish()
    {
        transition = false;
        if (crowns != null)
        {
            foreach (var i in crowns)
            {
                i.enabled = false;
            }
        }
        Facade.Instance.OnStageTransitionFinish();
    }

    public virtual int UpdateRevivePoint()
    {
        // Passes at most one checkpoint per call, once clip time reaches its trigger time. It
        // hides the checkpoint's tip, clears the per-checkpoint tallies and returns the index
        // passed, or -1 if none was passed.
        if (targetReviveIndex != reviveTriggerPoint.Length && stageManager.clipTimeCount >= reviveTriggerTimePoint[targetReviveIndex])
        {
            revivePointTips[targetReviveIndex].HideDot();
            targetReviveIndex++;
            tmpScore = 0;
            stageManager.ClearTmpCrownAndCup();
            stageManager.tmpPlayerPerfect = 0;
            return targetReviveIndex - 1;
        }
        return -1;
    }

    public void ScoreUp(int value, Vector2 showPosition, Quaternion rotation, ScoreHintType type)
    {
        // The scaled value is truncated: 10 at speed 1.5 gives 15, and 10 at 0.75 gives 7.
        value = (int)(value * StageManager.stageTargetSpeed);
        Facade.Instance.GetScore(value, showPosition, rotation, type);
        tmpScore += value;
    }

    private GameObject pfbCup = null;

    public virtual void Initialize(int controllerIndex)
    {
        this.controllerIndex = controllerIndex;
        if (pfbCup == null)
        {
            pfbCup = Resources.Load<GameObject>("pfb_Cup"); ;
        }
        if (crowns != null)
        {
            // One cup per crown, in crown order. Crowns stay disabled until OnActive enables them.
            cupList = new GameObject[crowns.Length];
            var i = 0;
            foreach (var item in crowns)
            {
                cupList[i] = Instantiate(pfbCup, item.transform.position, Quaternion.identity);
                cupList[i].GetComponent<Cup>().sc = this;
                item.sc = this;
                item.enabled = false;
                i++;
            }
        }
        if (diamonds != null)
        {
            foreach (var item in diamonds)
            {
                item.sc = this;
            }
        }
        if (rotatePoints != null)
        {
            foreach (var item in rotatePoints)
            {
                item.sc = this;
            }
        }
        if (ReStartPos != null)
        {
            ReStartPos.sc = this;
        }
    }

    private static string tagRevive = "Revive";
}

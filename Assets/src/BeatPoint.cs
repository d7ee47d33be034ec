/*
 * Models one hittable segment on a line track: a bar sprite on the first child, plus a glow sprite
 * and an EdgeCollider2D on this object, all sized to the same length. Awake measures the bar and
 * loads the shared dot sprite, and Init then adds the dot, so Init must run after Awake.
 * OnHitPoint maps where the hit landed along the bar to a score band and updates the combo through
 * Facade. A standalone point then scores itself, while a point attached to a BeatPointGroup hands
 * the result to that group. OnRevive clears the finished state and restores the visuals.
 */
using UnityEngine;
using UnityEngine.Events;

public class BeatPoint : MonoBehaviour, IBeatPointFinder
{
    public int pointCount { get { return 1; } }

    /// <summary>
    /// Bar sprite; Awake, SetLen and SyncCollider rebind it to the first child's renderer.
    /// </summary>
    public SpriteRenderer sr;

    /// <summary>
    /// Exists only if m_hitDir was 1 when Init ran; every later use checks that same condition.
    /// </summary>
    public SpriteRenderer dotSr;

    public SpriteRenderer srGlow;

    public int HitDir
    {
        get { return m_hitDir; }
        // 1 selects the default color; any other value, such as the -1 a group sets, selects the
        // combo color.
        set
        {
            m_hitDir = value;
            sr.color = (value == 1) ? BeatPointConst.defaultColor : BeatPointConst.comboColor;
        }
    }


    /// <summary>
    /// Null for a standalone point; set by Attach2Group.
    /// </summary>
    public BeatPointGroup group { get; private set; }

    /// <summary>
    /// Index in the group's BeatPoint list, which skips non-BeatPoint children, so it can differ
    /// from the sibling index.
    /// </summary>
    public int groupID { get; private set; }

    public void UpdateColor(StageColorConfig.Data data)
    {
        sr.color = group == null ? data.lineNormalPointColor : data.lineComboPointColor;
        // A finished point keeps its translucent finished glow instead of reverting.
        if (finish)
        {
            srGlow.color = finishColor;
        }
    }

    private Color mCurrentColor;

    private Collider2D bpCollider;
    public Collider2D mCollider
    {
        get
        {
            // Looked up once, then cached.
            if (bpCollider == null)
            {
                bpCollider = GetComponent<Collider2D>();
            }
            return bpCollider;
        }
    }

    /// <summary>
    /// Builds a vertical edge through the local origin from the bar sprite's height, so set that
    /// size first; height 2 gives points (0, 1) and (0, -1).
    /// </summary>
    [ContextMenu("SyncCollider")]
    public void SyncCollider()
    {
        sr = transform.GetChild(0).GetComponent<SpriteRenderer>();
        var height = sr.size.y;

        GetComponent<EdgeCollider2D>().points = new Vector2[2] { new Vector2(0, height / 2),
                                                     new Vector2(0, -height / 2) };
    }


    /// <summary>
    /// 设置长度
    /// </summary>
    /// <param name="len"></param>
    public void SetLen(float len)
    {
        // Bar, glow and collider all stay centered on the origin, with the glow wider and slightly
        // taller than the bar.
        sr = transform.GetChild(0).GetComponent<SpriteRenderer>();

        #region 实线数据
        {
            sr.size = new Vector2(0.203125f, len);
        }
        #endregion


        #region 背景线条
        {
            srGlow = GetComponent<SpriteRenderer>();
            srGlow.size = new Vector2(0.375f, len + 0.154688f);
        }
        #endregion

        #region 碰撞盒子数据
        {
            GetComponent<EdgeCollider2D>().points = new Vector2[] { new Vector2(0, len / 2),
                                                                    new Vector2(0, -len / 2) };
        }
        #endregion
    }

    /// <summary>
    /// Bar height, read only in Awake; IsMiss and the hit percent depend on it, so later resizing
    /// leaves it unchanged.
    /// </summary>
    private float m_ly;

    [SerializeField] private int m_hitDir = 1;

    public bool finish;

    /// <summary>
    /// 默认颜色
    /// </summary>
    public Color defaultColor;

    public static readonly Color finishColor = new Vector4(1, 1, 1, 0.7f);

    /// <summary>
    /// Shared by all instances and loaded from Resources only once, guarded by the static inited
    /// flag.
    /// </summary>
    private static Sprite sprDotLine = null;

    public static bool inited = false;
    /// <summary>
    /// Passed as the delay argument of the vibration on perfect hits.
    /// </summary>
    public static int delay4Vibration = 1;

    /// <summary>
    /// 默认方向
    /// 1为正，-1为反
    /// </summary>
    public int playerDir;

    public UnityEvent onHitAction;


    /// <summary>
    /// 按钮
    /// </summary>
    public GameObject tapGo;


    private ScoreHintType mHitType = ScoreHintType.NORMAL;

    private void Awake()
    {
        // Measured from the inspector-assigned sr before it is rebound below, so sr must already
        // be set on the prefab.
        m_ly = sr.bounds.size.y;
        defaultColor = Color.white;
        srGlow = GetComponent<SpriteRenderer>();
        srGlow.color = defaultColor;
        sr = transform.GetChild(0).GetComponent<SpriteRenderer>();

        if (!inited)
        {
            sprDotLine = Resources.Load<Sprite>("spr_line_dot");
            inited = true;
        }
    }

    public void Init()
    {
        // Uses the sprite loaded in Awake; the dot is parented to the bar at its center at 0.68
        // scale.
        if (m_hitDir == 1)
        {
            dotSr = new GameObject().AddComponent<SpriteRenderer>();
            dotSr.sortingOrder = 2;
            dotSr.sprite = sprDotLine;
            dotSr.transform.parent = sr.transform;
            dotSr.transform.localPosition = Vector3.zero;
            dotSr.transform.localScale = new Vector3(0.68f, 0.68f, 1);
        }

    }

    public void OnRevive()
    {
        // Also resets the group's finish count, so a partly hit group starts over.
        finish = false;
        srGlow.color = defaultColor;
        sr.enabled = true;
        if (m_hitDir == 1)
        {
            dotSr.enabled = true;
        }
        if (group != null)
        {
            group.OnRevive();
        }
    }

    public void Attach2Group(BeatPointGroup group, int id)
    {
        this.group = group;
        groupID = id;
    }


    /// <summary>
    /// 检测脱靶逻辑
    /// </summary>
    /// <param name="blsc"></param>
    /// <param name="y"></param>
    /// <returns>
    /// true: miss，计miss
    /// false: 不计miss
    /// </returns>
    public bool IsMiss(BreakLineStageController blsc, float y)
    {
        // Counts as missed once y passes the bar's top edge (center plus half of m_ly) while the
        // point is unfinished.
        return y > transform.position.y + m_ly * 0.5f && !finish;
    }

    public BeatPoint[] FindBeatPoints()
    {
        return new BeatPoint[1] { this };
    }

    public bool OnHitPoint(BreakLineStageController blsc, float y, bool inited = false)
    {
        if (blsc == null)
        {
            return false;
        }

        // This path only shows a zero NORMAL score hint and leaves the point unfinished.
        if (inited == true)
        {
            blsc.ScoreUp(0,
                        new Vector3(
                            blsc.xOffset - blsc.l_r * blsc.pathLenX * 0.8f,
                            y + 0.3f,
                            0),
                        Quaternion.Euler(
                            0, 0, -4 * blsc.l_r),
                        ScoreHintType.NORMAL);
            return false;
        }
        //隐藏按钮
        if (tapGo != null)
        {
            tapGo.SetActive(false);
        }


        // Visuals are hidden before the finish check, so a repeated hit still hides them but
        // returns false.
        srGlow.color = finishColor;
        sr.enabled = false;
        if (m_hitDir == 1)
        {
            dotSr.enabled = false;
        }

        if (finish)
        {
            return false;
        }

        // Position of y along the bar, from 0 at the bottom to 1 at the top; center 0, m_ly 2 and
        // y 0.2 give (0.2 + 1) / 2 = 0.6, which is in the 10-point band.
        float percent = (y - (transform.position.y - m_ly * 0.5f)) / m_ly;

        int score = 0;
        mHitType = ScoreHintType.NORMAL;
        // Bands are symmetric around the center: 0.35 to 0.65 gives 10 and the next 0.05 on each
        // side gives 8, both PERFECT and raising the combo. The next 0.1 gives 6, then 4, and
        // anything else 2, each resetting the combo.
        if (percent >= 0.35d && percent <= 0.65d)
        {
            score = 10;
            mHitType = ScoreHintType.PERFECT;
            Facade.Instance.UpdateStageCombo(blsc.stageManager.combo + 1);
        }
        else if ((percent > 0.65f && percent <= 0.7f) ||
                 (percent < 0.35d && percent >= 0.3f))
        {
            score = 8;
            mHitType = ScoreHintType.PERFECT;
            Facade.Instance.UpdateStageCombo(blsc.stageManager.combo + 1);
        }
        else if ((percent > 0.7f && percent <= 0.8f) ||
                 (percent < 0.3f && percent >= 0.2f))
        {
            score = 6;
            Facade.Instance.UpdateStageCombo(0);
        }
        else if ((percent > 0.8f && percent <= 0.9f) ||
                 (percent < 0.2f && percent >= 0.1f))
        {
            score = 4;
            Facade.Instance.UpdateStageCombo(0);
        }
        else
        {
            score = 2;
            Facade.Instance.UpdateStageCombo(0);
        }

        if (score > 0)
        {
            Facade.Instance.PlayLineStageHitLineEffect(
                        blsc.position,
                        blsc.l_r,
                        sr.color);
        }

        bool hasBeatPointFinished = finish;

        // beatPointIndex advances only on a point's first hit.
        if (finish != true)
        {
            blsc.beatPointIndex++;
        }

        finish = true;
        if (group == null)
        {
            if (hasBeatPointFinished == true)
            {
                return false;
            }

            // Adds 2 per combo step after the first, capped at 20 steps; combo 5 turns 10 into 10
            // + 2 * 4 = 18, and combo 25 adds 40.
            score = blsc.stageManager.combo != 0 ?
                    score + 2 * (blsc.stageManager.combo > 20 ? 20 : blsc.stageManager.combo - 1) :
                    score;
            // While blsc.isMiss is set, the hit still finishes the point and plays effects but
            // adds no score.
            if (!blsc.isMiss)
            {
                blsc.ScoreUp(score,
                            new Vector3(
                                blsc.xOffset - blsc.l_r * blsc.pathLenX * 0.8f,
                                y + 0.3f,
                                0),
                            Quaternion.Euler(
                                0, 0, -4 * blsc.l_r),
                            mHitType);
            }

            if (mHitType == ScoreHintType.PERFECT)
            {
                if (Facade.Instance)
                {
                    // With NowStage().chinesestyle set, perfect hits use the normal hit effect
                    // instead of the perfect one.
                    if (Facade.Instance.NowStage().chinesestyle)
                    {
                        Facade.Instance.PlayLineStageHitLineEffect(
                        blsc.position,
                        blsc.l_r,
                        sr.color);
                    }
                    else
                    {
                        Facade.Instance.PlayLineStageHitLineEffectPerfect(
                        blsc.position,
                        sr.color,
                        false);
                    }
                }

                // Perfect hits also notify the skin and start a delayed vibration.
                EventHandler.ExecuteEvent(blsc.skinGO, "SkinPerfect");

                Vibration.VibrateDelay(15L, delay4Vibration);
            }
            else
            {
                if (Facade.Instance)
                {
                    Facade.Instance.PlayLineStageHitLineEffect(
                        blsc.position,
                        blsc.l_r,
                        sr.color);
                }

            }



            return true;
        }

        {
            Facade.Instance.PlayLineStageHitLineEffect(
                        blsc.position,
                        blsc.l_r,
                        sr.color);
            // Grouped points get no combo bonus; the group decides the return value and any score.
            return group.HandleChildHitEvent(blsc, score, groupID);
        }
    }


}

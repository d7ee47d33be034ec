/*
 * Drives a player that climbs a line stage at a constant vertical speed while moving back and
 * forth around the x coordinate xOffset. Each accepted tap starts a diagonal sprint toward that
 * line, a beat point hit there leads into a turn whose x follows turnXPath, and otherwise the
 * player moves straight up. OnUpdate, which also injects autoplay taps at their scheduled times,
 * calls UpdateStage; UpdateStage uses up taps, dispatches to MoveUp, MoveTurn or MoveSprint by
 * moveType, and then pins y to clip time. The movers share position, l_r, pathTimeCount,
 * beatPointIndex and one hit buffer, and they report Success, Miss, Fail or ChanageStage. OnRevive
 * rewinds this shared state to a revive point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BreakLineStageController : StageController
{
    /// <summary>
    /// Side sign that multiplies every x offset from xOffset; UpdateStage negates it on each
    /// accepted tap and MoveSprint multiplies it by the hit beat point's HitDir.
    /// </summary>
    public int l_r = -1;

    /// <summary>
    /// Set when a turn starts, after a fall and on revive; UpdateStage accepts a tap only while it
    /// is set and clears it when a sprint starts, so one turn allows at most one new sprint.
    /// </summary>
    public bool hitLine = true;

    /// <summary>
    /// Sprint direction with its x signed by l_r, rebuilt in MoveSprint just before casting along
    /// it.
    /// </summary>
    public Vector2 mSprintDirection = Vector2.zero;

    public float cameraDistace = 1.5f;

    /// <summary>
    /// Rebuilt in Initialize from beatPointsParent's children; beatPointIndex points at the next
    /// point that must be hit, in list order.
    /// </summary>
    public List<BeatPoint> beatPointList = new List<BeatPoint>();

    /// <summary>
    /// Selects which mover UpdateStage and OnTransition call each frame.
    /// </summary>
    public MoveType moveType = MoveType.Up;

    /// <summary>
    /// Per-revive-point state restored by OnRevive, indexed the same way as revivePosition.
    /// </summary>
    public int[] reviveDir;

    public MoveType[] reviveMoveType;

    public float[] revivePathTimeCount;

    /// <summary>
    /// The line's x: a sprint ends on crossing it, turns are laid out around it, and the camera
    /// stays on it.
    /// </summary>
    public float xOffset;

    /// <summary>
    /// When set, a sprint that finds no collider ahead turns instead of returning Fail.
    /// </summary>
    public bool invincible;

    /// <summary>
    /// Horizontal reach of a turn: x = turnXPath(t) * l_r * pathLenX + xOffset. This field and the
    /// ones below it are overwritten from moveParam in Initialize.
    /// </summary>
    public float pathLenX = 1.38f;

    public float sprintAngle = 15f;
    /// <summary>
    /// Seconds a turn lasts; pathTimeCount / pathRunTime is the input to turnXPath.
    /// </summary>
    public float pathRunTime = 0.5f;
    /// <summary>
    /// Vertical units per second, used by every mover and by the clip-time y in UpdateStage.
    /// </summary>
    public float upSpeed = 5f;
    public float sprintSpeed = 10f;
    [HeaderAttribute(" NewMoveParam")]
    public AnimationCurve turnXPath;

    /// <summary>
    /// Loaded once from Resources in Initialize and shared by all instances.
    /// </summary>
    public static LineStageMoveParams moveParam;

    public enum MoveType
    {
        Sprint,

        Turn,

        Up
    }

    [SerializeField]
    private LayerMask layerMask;

    /// <summary>
    /// One hit buffer shared by every cast; only element 0 is ever read, and the returned count
    /// tells whether it holds a hit.
    /// </summary>
    private RaycastHit2D[] tmpRaycastHit2D = new RaycastHit2D[5];

    /// <summary>
    /// Set in OnActive with y equal to 1, so a sprint gains upSpeed in y per second and x *
    /// sprintSpeed in x per second; l_r supplies the x sign.
    /// </summary>
    private Vector3 sprintDirection;

    private Transform cameraTransf;
    /// <summary>
    /// Taps not yet used: HandleInput adds one, UpdateStage removes one when it starts a sprint,
    /// and OnRevive clears them.
    /// </summary>
    public int inputCount = 0;

    public int beatPointIndex = 0;

    /// <summary>
    /// Seconds into the current turn; reset when a sprint starts and when a turn ends, and restored
    /// by OnRevive.
    /// </summary>
    public float pathTimeCount;
    /// <summary>
    /// Position after base.Initialize, used for revive index -1 and as the y origin in UpdateStage.
    /// </summary>
    private Vector2 startPosition;

    private int startlr;

    /// <summary>
    /// Camera x at the moment the final beat point was hit; OnTransition lerps from it.
    /// </summary>
    private float cameraStartTranisionX;

    public Transform beatPointsParent;

    /// <summary>
    /// Shared switch: when set, each accepted tap plays soundEffectClip.
    /// </summary>
    public static bool playSoundEffect = false;

    private Vector2 dir;
    /// <summary>
    /// Hit count from the latest cast in MoveUp or MoveTurn.
    /// </summary>
    public int mHitCount = 0;
    public BeatPoint mHitBeatPoint = null;

    /// <summary>
    /// Projects the player forward to x = xOffset. tTime is the gap to xOffset divided by the
    /// sprint's x rate, with the sign taken from -l_r, and y advances by upSpeed over tTime, which
    /// matches the sprint's y rate because sprintDirection.y is 1.
    /// </summary>
    public override Vector2 recordPosition
    {
        get
        {
            Vector2 tPosition = new Vector2();
            float tTime = (xOffset - position.x) / (sprintDirection.x * sprintSpeed * -l_r);
            tPosition.x = xOffset;
            tPosition.y = position.y + sprintDirection.y * upSpeed * (tTime);
            return tPosition;
        }
    }

    private int totalCount;
    public bool isMiss = false;
    /// <summary>
    /// After a miss, UpdateStage keeps moving the player for this many seconds and then freezes it.
    /// </summary>
    private float waitMissPlayMoveableTime = 0.5f;
    public float missStartTime = 0;
    /// <summary>
    /// False while a miss blink animation runs; once it is true and isMiss is set, UpdateStage
    /// returns true.
    /// </summary>
    private bool missPlayEnd = true;

    public AudioClip soundEffectClip;

    public override int beatCount
    {
        get { return beatPointList.Count; }
    }

    /// <summary>
    /// Base scores for non-perfect hits, drawn uniformly by index in ComputeScore: 8 comes up 4
    /// times in 8, 6 twice, and 4 and 2 once each.
    /// </summary>
    public static int[] randomScore = new int[]
    {
        8,
        8,
        8,
        8,
        6,
        6,
        4,
        2
    };

    public static Material s_lineStageMaterial;
    public static BeatPoint s_pfbBP = null;

    /// <summary>
    /// Copies tuning from moveParam over the inspector values and records the start position and
    /// side for revive. It then collects beat points from each child of beatPointsParent that has
    /// an IBeatPointFinder, in child order.
    /// </summary>
    public override void Initialize(int controllerIndex)
    {
        if (moveParam == null)
        {
            moveParam =
                Resources.Load<LineStageMoveParams>("default_line_stage_move_params")
                  as LineStageMoveParams;
        }
        turnXPath = moveParam.TurnXPath;
        turnXPath.Evaluate(1f);

        pathLenX = moveParam.PathLenX;
        sprintAngle = moveParam.SprintAngle;
        pathRunTime = moveParam.PathRunTime;
        upSpeed = moveParam.UpSpeed;
        sprintSpeed = moveParam.SprintSpeed;
        layerMask = moveParam.HitLayerMask;

        dir = Vector2.up;

        base.Initialize(controllerIndex);
        startPosition = position;
        startlr = l_r;

        // absolute
        transform.up = Vector3.up;
        this.isMiss = false;

        beatPointList = new List<BeatPoint>();
        int beatPointsParentCount =
            beatPointsParent ? beatPointsParent.childCount : 0;
        // Children without an IBeatPointFinder are skipped, and a null beatPointsParent gives an
        // empty list.
        for (int i = 0; i != beatPointsParentCount; ++i)
        {
            var beatPointFinder =
                beatPointsParent.GetChild(i).GetComponent<IBeatPointFinder>();
            if (beatPointFinder == null)
            {
                continue;
            }

            var foundBeatPoints = beatPointFinder.FindBeatPoints();
            for (int j = 0; j < foundBeatPoints.Length; ++j)
            {
                // Each found point receives OnHitPoint with y 0 and true before it is listed; Init
                // runs on all of them only after the list is complete.
                foundBeatPoints[j].OnHitPoint(this, 0, true);
                beatPointList.Add(foundBeatPoints[j]);
            }
        }

        beatPointIndex = 0;
        foreach (var bp in beatPointList)
        {
            bp.Init();
        }

        Physics2D.LinecastNonAlloc(
            transform.position, position, tmpRaycastHit2D);

        Physics2D.RaycastNonAlloc(
            transform.position, Vector3.left, tmpRaycastHit2D);

        MoveSprint(0.0f, true);
        MoveTurn(0.0f, true);
    }

    /// <summary>
    /// Returns the revive index just passed, or -1. Example: with targetReviveIndex 2, nothing
    /// happens until transform.position.y reaches reviveTriggerPoint[2].y. Then dot 2 is hidden
    /// and, if no miss is pending, the index moves to 3, tmpScore and the temporary crown and cup
    /// are cleared, and 2 is returned.
    /// </summary>
    public override int UpdateRevivePoint()
    {
        if (targetReviveIndex == reviveTriggerPoint.Length
          || transform.position.y < reviveTriggerPoint[targetReviveIndex].y)
        {
            return -1;
        }

        revivePointTips[targetReviveIndex].HideDot();

        int beatCount = beatPointList.Count;
        // A miss already taken, or one the current beat point reports at this y, withholds the
        // revive point; its dot stays hidden and the check repeats on later calls.
        if (isMiss
          || (beatCount != 0
              && beatCount > beatPointIndex
              && beatPointList[beatPointIndex].IsMiss(this, position.y)))
        {
            return -1;
        }
        else
        {
            ++targetReviveIndex;
            tmpScore = 0;
            stageManager.ClearTmpCrownAndCup();

            return targetReviveIndex - 1;
        }
    }

    public override void OnStageColorChange(StageColorConfig.Data data)
    {
        base.OnStageColorChange(data);
        foreach (var it in beatPointList)
        {
            it.UpdateColor(data);
        }
    }

    /// <summary>
    /// Moves straight up by deltaTime * upSpeed. A cast of exactly that length finds any
    /// StageTransition collider on the way; if one is found, the player snaps to the hit point, and
    /// the transition starts unless the current beat point would be missed at the new y.
    /// </summary>
    public MoveResult MoveUp(float deltaTime)
    {
        mHitCount =
            Physics2D.RaycastNonAlloc(
                transform.position,
                Vector2.up,
                tmpRaycastHit2D,
                deltaTime * upSpeed,
                layerMask);
        if (mHitCount > 0
            && tmpRaycastHit2D[0].collider.CompareTag("StageTransition"))
        {
            // check if is miss
            if (beatPointIndex < beatPointList.Count
              && beatPointList[beatPointIndex].IsMiss(
                  this,
                  position.y + deltaTime * upSpeed))
            {
                position = tmpRaycastHit2D[0].point;
                return MoveResult.Miss;
            }
            stageManager.StartTransition();
            position = tmpRaycastHit2D[0].point;
            return MoveResult.ChanageStage;
        }
        else
        {
            if (beatPointIndex < beatPointList.Count
              && beatPointList[beatPointIndex].IsMiss(
                  this,
                  position.y + deltaTime * upSpeed))
            {
                position.y += deltaTime * upSpeed;
                return MoveResult.Miss;
            }
            position.y += deltaTime * upSpeed;
            return MoveResult.Success;
        }
    }

    /// <summary>
    /// With IsNoUse set, returns Miss without touching any state. Otherwise it advances
    /// pathTimeCount and moves x along turnXPath while y rises at upSpeed; hitLine is set so a tap
    /// can start the next sprint in the middle of the turn.
    /// </summary>
    public MoveResult MoveTurn(float deltaTime, bool IsNoUse = false)
    {
        if (IsNoUse)
        {
            return MoveResult.Miss;
        }

        hitLine = true;
        moveType = MoveType.Turn;

        pathTimeCount += deltaTime;

        // The turn ends this frame, so deltaTime is split. Example: pathRunTime 0.5, pathTimeCount
        // 0.45 before the frame, deltaTime 0.1: over is 0.05, y rises for 0.05 on the turn, x
        // snaps to the curve's end, and MoveUp receives the other 0.05.
        if (pathTimeCount > pathRunTime)
        {
            // not overtake
            float over = (pathTimeCount - pathRunTime);
            float tDeltaTime = deltaTime - over;
            position.y += (upSpeed * tDeltaTime);
            position.x =
                turnXPath.Evaluate(1.0f) * l_r * pathLenX + this.xOffset;
            MoveResult result = MoveResult.Success;

            // check if is miss
            if (beatPointIndex < beatPointList.Count
              && beatPointList[beatPointIndex].IsMiss(this, position.y))
            {
                result = MoveResult.Miss;
            }

            // pathTimeCount still holds the total at this point, so the argument equals over; the
            // reset happens only afterward.
            var moveResult = MoveUp(pathTimeCount - pathRunTime);
            moveType = MoveType.Up;
            pathTimeCount = 0;
            // A linecast from the last drawn position to the new one catches a StageTransition
            // crossed during this step.
            mHitCount =
                Physics2D.LinecastNonAlloc(
                    transform.position,
                    position,
                    tmpRaycastHit2D,
                    layerMask);
            if (mHitCount > 0
              && tmpRaycastHit2D[0].collider.CompareTag("StageTransition"))
            {
                position = tmpRaycastHit2D[0].point;
                // A miss from either the end-of-turn check or MoveUp blocks the transition, but
                // the player still snaps to the hit point.
                if (MoveResult.Miss == result || MoveResult.Miss == moveResult)
                {
                    // check if is miss
                    return MoveResult.Miss;
                }
                stageManager.StartTransition();
                return MoveResult.ChanageStage;
            }
            else
            {
                if (MoveResult.Miss == result)
                {
                    return MoveResult.Miss;
                }
                return moveResult;
            }
        }
        else
        {
            position.y += upSpeed * deltaTime;
            // Mid-turn x comes from the normalised time. Example: pathTimeCount 0.25 of 0.5
            // evaluates the curve at 0.5, and a curve value c there puts x at xOffset + c * l_r *
            // pathLenX.
            position.x =
                turnXPath.Evaluate(pathTimeCount / pathRunTime) * l_r
                * pathLenX + this.xOffset;
            mHitCount =
                Physics2D.LinecastNonAlloc(
                    transform.position,
                    position,
                    tmpRaycastHit2D,
                    layerMask);
            if (mHitCount > 0
              && tmpRaycastHit2D[0].collider.CompareTag("StageTransition"))
            {
                position = tmpRaycastHit2D[0].point;

                // check if is miss
                if (beatPointIndex < beatPointList.Count
                  && beatPointList[beatPointIndex].IsMiss(this, position.y))
                {
                    // check if is miss
                    return MoveResult.Miss;
                }
                stageManager.StartTransition();
                return MoveResult.ChanageStage;
            }
            else
            {
                // check if is miss
                if (beatPointIndex < beatPointList.Count
                  && beatPointList[beatPointIndex].IsMiss(this, position.y))
                {
                    return MoveResult.Miss;
                }
                return MoveResult.Success;
            }
        }
    }

    /// <summary>
    /// Moves diagonally, x at sprintSpeed and y at upSpeed, until x would cross xOffset. At the
    /// crossing, a cast 10 units ahead decides the result: a StageTransition, the expected beat
    /// point, another beat point, any other collider, or nothing.
    /// </summary>
    private MoveResult MoveSprint(float deltaTime, bool IsNoUse = false)
    {
        if (IsNoUse)
        {
            return MoveResult.Miss;
        }

        var nextPosx = position.x
          + sprintDirection.x * sprintSpeed * deltaTime * l_r;
        // The crossing test depends on the side: with l_r negative the sprint ends when x drops
        // below xOffset, otherwise when x rises above it.
        if (l_r < 0 ? nextPosx < this.xOffset : nextPosx > this.xOffset)
        {
            // next x over path
            float time =
                (this.xOffset - position.x)
              / (sprintDirection.x * sprintSpeed * l_r);
            // time is the part of deltaTime needed to reach xOffset exactly; position is clamped
            // there, and the remainder deltaTime - time goes to the next mover.
            position.x =
                position.x + sprintDirection.x * sprintSpeed * time * l_r;
            position.y = position.y + sprintDirection.y * upSpeed * time;
            mSprintDirection.x = sprintDirection.x * l_r;
            mSprintDirection.y = sprintDirection.y;
            // The cast starts at the last drawn position, not the clamped one, and reaches 10
            // units along mSprintDirection.
            if (Physics2D.RaycastNonAlloc(
                  transform.position,
                  mSprintDirection,
                  tmpRaycastHit2D,
                  10.0f,
                  layerMask) > 0)
            {
                // goto turn state
                Collider2D collider = tmpRaycastHit2D[0].collider;
                if (collider.CompareTag("StageTransition"))
                {
                    // check if is miss
                    if (beatPointIndex < beatPointList.Count
                      && beatPointList[beatPointIndex].IsMiss(
                          this,
                          tmpRaycastHit2D[0].point.y))
                    {
                        // check if is miss
                        return MoveResult.Miss;
                    }
                    stageManager.StartTransition();
                    // The rest of the frame after reaching the line is spent moving up into the
                    // new stage.
                    MoveUp(deltaTime - time);
                    return MoveResult.ChanageStage;
                }
                else
                {
                    var beatPoint = collider.GetComponent<BeatPoint>();
                    if (beatPoint != null)
                    {
                        // If no expected point is left, or the hit point is already finished, the
                        // run ends with Fail.
                        if (beatPointIndex >= beatPointList.Count || beatPoint.finish)
                        {
                            return MoveResult.Fail;
                        }
                        // Expected point: record the hit, flip the side by HitDir, and continue
                        // into a turn with the remaining time. When the final controller hits its
                        // last point without a miss, the camera transition starts from the current
                        // camera x.
                        if (beatPoint == beatPointList[beatPointIndex])
                        {
                            beatPointList[beatPointIndex].OnHitPoint(
                                this, position.y, false);
                            l_r *= beatPoint.HitDir;

                            if (finalController
                              && beatPoint
                                == beatPointList[beatPointList.Count - 1]
                              && isMiss == false)
                            {
                                transition = true;
                                this.cameraStartTranisionX =
                                    this.cameraTransf.position.x;
                            }

                            return MoveTurn(deltaTime - time, false);
                        }
                        else
                        {
                            // A beat point other than the expected one counts as a miss only the
                            // first time: isMiss is set and the blink hint plays. The hit is still
                            // applied and the turn still follows.
                            if (this.isMiss == false)
                            {
                                this.isMiss = true;

                                var currentBeatPoint =
                                    beatPointList[beatPointIndex];
                                var currentBeatPointY =
                                    currentBeatPoint.transform.position.y;
                                var tex =
                                    Facade.Instance
                                      .ShowLineStageMissHint(
                                          new Vector3(
                                              xOffset - l_r * pathLenX,
                                              currentBeatPointY - 0.1876f))
                                      .textMesh;

                                missPlayEnd = false;
                                missStartTime = Time.time;

                                int colorIndex = 0;
                                float timeCount4Anim = 0.0f;
                                Color transparent = new Color(0, 0, 0, 0);
                                Color color = tex.color;

                                // Blink frames last interval seconds each: even indices show the
                                // beat point's sprite and the hint's colour, while odd indices
                                // hide the sprite and make the hint transparent.
                                bool[] colors = new bool[]
                                {
                                    true,
                                    false,
                                    true,
                                    false,
                                    true,
                                    false,
                                    true
                                };
                                Color[] colors2 = new Color[]
                                {
                                    color,
                                    transparent,
                                    color,
                                    transparent,
                                    color,
                                    transparent,
                                    color
                                };



                                int colorLen = colors.Length;
                                float interval = 0.15f;


                                // 隐藏player
                                if (this.tabArray != null) {
                                    foreach (var pathSign in this.tabArray) {
                                        pathSign.SetActive(false);
                                    }
                                }



                                // Runs each frame with dt until it returns true, and returns true
                                // at once if missPlayEnd is already set. colorIndex =
                                // floor(elapsed / interval): at 0.32 s it is 2, which is visible;
                                // from 1.05 s it reaches 7, the last frame (visible) is kept and
                                // missPlayEnd is set.
                                Facade.Instance.actionQueue.PushAction(
                                    (float dt) =>
                                    {
                                        if (missPlayEnd)
                                        {
                                            return true;
                                        }
                                        timeCount4Anim += dt;
                                        colorIndex = (int)(timeCount4Anim
                                            / interval);
                                        if (colorIndex >= colorLen)
                                        {
                                            currentBeatPoint.sr.enabled =
                                                colors[colorLen - 1];
                                            tex.color = colors2[colorLen - 1];
                                            missPlayEnd = true;
                                            return true;
                                        }
                                        currentBeatPoint.sr.enabled =
                                            colors[colorIndex];
                                        tex.color = colors2[colorIndex];
                                        return false;
                                    });
                            }

                            beatPoint.OnHitPoint(this, position.y, false);
                            l_r *= beatPoint.HitDir;

                            return MoveTurn(deltaTime - time, false);
                        }
                    }
                    else
                    {
                        // Any other collider still turns the player but reports Miss.
                        MoveTurn(deltaTime - time, false);
                        return MoveResult.Miss;
                    }
                }
            }
            else
            {
                // goto down
                if (invincible)
                {
                    MoveTurn(deltaTime - time, false);
                    return MoveResult.Success;
                }
                else
                {
                    // Nothing ahead and not invincible: the player is drawn at the line with
                    // hitLine set, and the run fails.
                    moveType = MoveType.Turn;
                    transform.position = position;
                    hitLine = true;
                    return MoveResult.Fail;
                }
            }
        }
        else
        {
            // Not yet at the line: a plain diagonal step, followed by a miss check at the new y.
            position.x =
                position.x + sprintDirection.x * sprintSpeed * deltaTime * l_r;
            position.y = position.y + sprintDirection.y * upSpeed * deltaTime;

            // check if is miss
            if (beatPointIndex < beatPointList.Count
              && beatPointList[beatPointIndex].IsMiss(this, position.y))
            {
                return MoveResult.Miss;
            }
            return MoveResult.Success;
        }
    }

    /// <summary>
    /// Caches the main camera, levels it, and builds sprintDirection: rotating right by sprintAngle
    /// and dividing by its y makes y equal 1. For 15 degrees, (cos 15, sin 15) ≈ (0.966, 0.259)
    /// becomes x ≈ 3.73, so a sprint covers about 3.73 * sprintSpeed in x per second. The layer
    /// mask is then replaced by the LineStage layer.
    /// </summary>
    public override void OnActive(float clipTimeCount)
    {
        base.OnActive(clipTimeCount);
        Camera mainCamera = Camera.main;
        if (mainCamera != null)
        {
            cameraTransf = mainCamera.transform;
            cameraTransf.localEulerAngles = new Vector3(0, 0, 0);
        }
        sprintDirection =
            Quaternion.Euler(0, 0, sprintAngle) * Vector3.right;
        sprintDirection.x /= sprintDirection.y;
        sprintDirection.y = 1;
        this.layerMask = LayerMask.GetMask("LineStage");

        isMiss = false;
    }

    /// <summary>
    /// Only counts the tap; UpdateStage decides when it can start a sprint.
    /// </summary>
    public override void HandleInput()
    {
        inputCount++;
    }

    /// <summary>
    /// Only the final controller moves during the transition. It keeps running the current mover (a
    /// sprint is not advanced), draws the player, and lerps camera x from cameraStartTranisionX
    /// toward the player by timeCount4Transition. Mathf.Lerp clamps that factor at 1, so the camera
    /// sits on the player from then on; once the factor passes 2, the end animation starts once.
    /// </summary>
    public override void OnTransition(float deltaTime, float clipTime)
    {
        base.OnTransition(deltaTime, clipTime);
        if (finalController)
        {
            if (!endAnimIsPlaying)
            {
                Vector3 pos;
                transform.up = Vector2.up;
                switch (moveType)
                {
                    case MoveType.Sprint:
                        break;

                    case MoveType.Turn:
                        MoveTurn(deltaTime, false);
                        break;

                    case MoveType.Up:
                        MoveUp(deltaTime);
                        break;

                    default:
                        break;
                }

                transform.position = position;

                pos = this.cameraTransf.position;
                pos.x =
                    Mathf.Lerp(
                        cameraStartTranisionX,
                        position.x,
                        timeCount4Transition);
                pos.y = position.y;
                this.cameraTransf.position = pos;
                if (timeCount4Transition > 2.0f)
                {
                    endAnimIsPlaying = true;
                    stageManager.PlayEndAnim(position);
                }
            }
        }
    }

    /// <summary>
    /// In auto mode, when the next scheduled input time falls inside this frame, the frame is split
    /// at that moment. Example: deltaTime 0.02, clipTime 10.00, input at 9.99: UpdateStage runs
    /// 0.01 up to the input, the tap is injected, then the other 0.01 runs. At most one scheduled
    /// input is handled per frame, and if the first part ends the run, the tap is not injected.
    /// </summary>
    public override bool OnUpdate(
      float deltaTime,
      float clipTime,
      bool auto)
    {
        base.OnUpdate(deltaTime, clipTime, auto);
        if (auto && inputIndex != inputTimePoints.Length
          && clipTime > inputTimePoints[inputIndex])
        {
            float tmpDeltaTime =
                deltaTime - clipTime + inputTimePoints[inputIndex];
            bool ret = UpdateStage(tmpDeltaTime, inputTimePoints[inputIndex]);
            if (ret)
            {
                return ret;
            }

            HandleInput();
            inputIndex++;
            return UpdateStage(deltaTime - tmpDeltaTime, clipTime);
        }
        else
        {
            return UpdateStage(deltaTime, clipTime);
        }
    }

    /// <summary>
    /// The base is 10 when perfect, otherwise a random randomScore entry. A nonzero combo adds
    /// (combo - 1) * 2, which stops growing at 40 once combo exceeds 20. Example: perfect with
    /// combo 5 gives 10 + 8 = 18; combo 25 gives 10 + 40 = 50.
    /// </summary>
    public int ComputeScore(int combo, bool perfect)
    {
        int score = perfect
                      ? 10 : BreakLineStageController.randomScore[
                             UnityEngine.Random.Range(
                                 0,
                                 BreakLineStageController.randomScore.Length)];
        if (combo == 0)
        {
            return score;
        }
        else
        {
            return score + (combo > 20 ? 20 : combo - 1) * 2;
        }
    }

    /// <summary>
    /// index must lie within beatPointList.
    /// </summary>
    public bool IsGroup(int index)
    {
        return beatPointList[index].group != null;
    }

    /// <summary>
    /// One step: take a pending tap, run the current mover, pin y to clip time, then handle a miss
    /// and decide whether the run is over. Returns true when it is: on Fail, on a stage change
    /// after a miss, or once a miss's blink has finished.
    /// </summary>
    private bool UpdateStage(float deltaTime, float nowClipTimeCount)
    {
        int totalCount = beatPointList.Count;
        MoveResult ret = MoveResult.Success;
        // Movement continues for waitMissPlayMoveableTime seconds after a miss, then stops while
        // the miss plays out.
        if (!this.isMiss
          || (Time.time - this.missStartTime) < waitMissPlayMoveableTime)
        {
            if (inputCount != 0)
            {
                // A tap is taken only once x is past xOffset on the side l_r points to and hitLine
                // is set; otherwise it stays counted for a later frame. Taking it flips l_r and
                // starts a sprint back toward the line.
                if ((l_r < 0
                      ? position.x < this.xOffset : position.x > this.xOffset)
                  && hitLine == true)
                {
                    inputCount--;
                    hitLine = false;
                    l_r = -l_r;

                    moveType = MoveType.Sprint;

                    pathTimeCount = 0;

                    if (playSoundEffect)
                    {
                        Facade.Instance.PlaySound(this.soundEffectClip);
                    }
                }
            }

            switch (moveType)
            {
                case MoveType.Up:
                    ret = MoveUp(deltaTime);
                    break;

                case MoveType.Turn:
                    ret = MoveTurn(deltaTime, false);
                    break;

                case MoveType.Sprint:
                    ret = MoveSprint(deltaTime, false);
                    break;

                default:
                    break;
            }

            // y is recomputed from clip time after the mover ran, so vertical progress stays
            // locked to the music whatever the mover did. Example: startTimePoint 2, clip time 4,
            // upSpeed 5 gives startPosition.y + 10.
            position.y =
                (nowClipTimeCount - startTimePoint) * upSpeed
                    + startPosition.y;

            // Turns the player to face along its movement since the last drawn position, before
            // drawing it.
            dir = this.position
              - new Vector2(this.transform.position.x, this.transform.position.y);
            transform.up = dir;
            transform.position = position;
        }

        // A miss with no beat point left is marked without the blink, since there is no current
        // point to flash.
        if (!isMiss && ret == MoveResult.Miss
          && beatPointIndex >= beatPointList.Count)
        {
            this.isMiss = true;
            missPlayEnd = true;
        }

        // First miss with a current beat point: the hint is shown on the far side of the line,
        // level with that point, tabArray objects are hidden, and the same 7-frame blink used in
        // MoveSprint is queued.
        if (!isMiss && ret == MoveResult.Miss)
        {
            this.isMiss = true;

            Debug.Log("Miss");

            var currentBeatPoint = beatPointList[beatPointIndex];
            var currentBeatPointY = currentBeatPoint.transform.position.y;
            var tex =
                Facade.Instance
                  .ShowLineStageMissHint(
                      new Vector3(
                          xOffset - l_r * pathLenX, currentBeatPointY - 0.1876f))
                  .textMesh;

            missPlayEnd = false;
            missStartTime = Time.time;

            int colorIndex = 0;
            float timeCount4Anim = 0.0f;
            Color transparent = new Color(0, 0, 0, 0);
            Color color = tex.color;

            bool[] colors = new bool[] {
                                true,
                                false,
                                true,
                                false,
                                true,
                                false,
                                true
                              };
            Color[] colors2 = new Color[] {
                                 color,
                                 transparent,
                                 color,
                                 transparent,
                                 color,
                                 transparent,
                                 color
                               };



            int colorLen = colors.Length;
            float interval = 0.15f;

            // 隐藏player
            if (this.tabArray != null) {
                foreach (var pathSign in this.tabArray) {
                    pathSign.SetActive(false);
                }
            }

            Facade.Instance.actionQueue.PushAction((float dt) =>
            {
                if (missPlayEnd)
                {
                    return true;
                }
                timeCount4Anim += dt;
                colorIndex = (int)(timeCount4Anim / interval);
                if (colorIndex >= colorLen)
                {
                    currentBeatPoint.sr.enabled = colors[colorLen - 1];
                    tex.color = colors2[colorLen - 1];
                    missPlayEnd = true;
                    return true;
                }
                currentBeatPoint.sr.enabled = colors[colorIndex];
                tex.color = colors2[colorIndex];
                return false;
            });
        }

        // Every Miss resets the combo and skips the current beat point, so the next check is
        // against the following one.
        if (MoveResult.Miss == ret)
        {
            Facade.Instance.UpdateStageCombo(0);

            ++beatPointIndex;
        }

        // The camera follows only while there is no miss; after a miss, the run ends once
        // missPlayEnd is true.
        if (!isMiss)
        {
            UpdateCamera();
        }
        else if (missPlayEnd)
        {
            return true;
        }

        if (ret == MoveResult.Fail)
        {
            missPlayEnd = true;
            return true;
        }
        else if (ret == MoveResult.ChanageStage)
        {
            if (isMiss)
            {
                missPlayEnd = true;
                return true;
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Camera x stays on xOffset and camera y on the player, at z -10.
    /// </summary>
    public override void UpdateCamera()
    {
        if (cameraTransf)
        {
            Vector3 pos = position;
            pos.z = -10;
            pos.x = this.xOffset;
            cameraTransf.position = pos;
        }
    }

    /// <summary>
    /// Rewinds to revive point index, or to the start state when index is -1, and clears queued
    /// taps and the miss flag.
    /// </summary>
    public override void OnRevive(int index)
    {
        inputCount = 0;
        base.OnRevive(index);
        isMiss = false;

        transform.up = Vector2.up;
        if (index != -1)
        {
            position = revivePosition[index];
            moveType = reviveMoveType[index];
            pathTimeCount = revivePathTimeCount[index];
            l_r = reviveDir[index];
        }
        else
        {
            position = startPosition;
            moveType = MoveType.Up;
            pathTimeCount = 0;
            l_r = startlr;
        }

        hitLine = true;

        // The next expected point is the first one above the revive y; if there is none, the index
        // equals the count and no point is expected.
        beatPointIndex = beatPointList.Count;
        for (int i = 0; i != beatPointList.Count; ++i)
        {
            if (position.y < beatPointList[i].transform.position.y)
            {
                beatPointIndex = i;
                break;
            }
        }

        // Only points from that index on are reset; the ones below keep their state.
        for (int i = beatPointIndex; i != beatPointList.Count; ++i)
        {
            beatPointList[i].OnRevive();
        }
        // If that point belongs to a group, the group's finishCount is set to the point's groupID
        // so group progress resumes from it.
        if (beatPointIndex < beatPointList.Count
          && beatPointList[beatPointIndex].group != null)
        {
            beatPointList[beatPointIndex].group.finishCount =
                beatPointList[beatPointIndex].groupID;
        }

        transform.position = position;
        UpdateCamera();
    }
}

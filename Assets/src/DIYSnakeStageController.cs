/*
 * Drives one snake-style stage section. The object moves along moveDir at moveSpeed, and each
 * input outside a transition mirrors its heading and claims the next unflagged SnakeBeatPoint for
 * scoring. A 2D raycast on the SnakeStage layer stops it at the first hit, or starts the stage
 * transition when the hit is tagged StageTransition. OnActive must run first, since it caches the
 * transform, camera and layer mask that Move and UpdateCamera use. Updates also drive a shared
 * line material's _Cutoff from clip progress, and OnRevive resets position, heading, beat flags
 * and the once-per-life final score.
 */
using UnityEngine;
using System;

public class DIYSnakeStageController : StageController
{
    public int[] reviveAngle;

    public Vector2 moveDir;
    public int angle;
    public float moveSpeed;
    LayerMask raycastLayerMask;

    Transform mTransf;

    Transform camTransf;

    public Vector3 cameraOffset = new Vector3(0, 0, -10);

    public SnakeBeatPoint[] pathPoints;

    public int inputCount;     //计算和最后落地点的偏差用

    private Vector2 startPosition;
    private int startAngle;

    public override int beatCount
    {
        get
        {
            return pathPoints.Length;
        }
    }

    public override Vector2 recordPosition
    {
        get
        {
            return position;
        }
    }

    public override void Change2Endless(bool b)
    {
        foreach (var p in pathPoints)
        {
            p.Change2Endless(b);
        }
    }

    public bool lookAtMoveDir;

    #region StageController 个体

    public override void Initialize(int controllerIndex)
    {
        base.Initialize(controllerIndex);
        lookAtMoveDir = true;
        startPosition = position;
        startAngle = angle;
        // The property ID and the line material are static, so they are looked up once and shared
        // by all controllers.
        if (!k_cutoffIDInit)
        {
            k_cutoffIDInit = true;
            k_cutoffID = Shader.PropertyToID("_Cutoff");
        }

        if (lineMaterial == null && Facade.Instance != null)
        {
            lineMaterial = Facade.Instance.ResourcesLoad<Material>("mat_SnakekStage_Line");
        }

        // Beat points alternate sprite index 0, 1, 0 and so on. The final controller's last point
        // gets 2 added, giving 2 or 3.
        bool lub = true;
        foreach (var v in pathPoints)
        {
            v.sprIndex = lub ? 0 : 1;
            lub = !lub;
        }

        if(finalController)
        {
            pathPoints[pathPoints.Length - 1].sprIndex += 2;
        }
    }

    private static Material lineMaterial;

    private static int k_cutoffID;
    private static bool k_cutoffIDInit;

    /// <summary>
    /// Euler(0, 0, angle) turns counterclockwise about Z, so angle 45 gives moveDir of about
    /// (-0.71, 0.71). The transform is rotated only while lookAtMoveDir is set.
    /// </summary>
    void UpdateMoveAngle(int newAngle)
    {
        angle = newAngle;
        Quaternion rotation = Quaternion.Euler(0, 0, angle);

        if(lookAtMoveDir && mTransf != null)
        {
            mTransf.rotation = rotation;
        }
        moveDir = rotation * Vector2.up;
  }

    /// <summary>
    /// Negating the angle mirrors the heading across the vertical axis: 30 becomes -30, so
    /// moveDir's x changes sign while y stays the same.
    /// </summary>
    public void Turn()
    {
        this.UpdateMoveAngle(-angle);
    }

    public float clipLen;
    private static GameObject s_pfbSnakeBeatPoint;

    public override void OnTransition(float deltaTime, float clipTime)
    {
        // Progress is the time since startTimePoint, less 0.2 s, as a fraction of clipLen. For
        // example, clipTime 5.2, startTimePoint 1 and clipLen 8 give 0.5.
        float prossage = (clipTime - 0.2f - startTimePoint) / clipLen;
        this.UpdateLineMaterial(prossage);
        base.OnTransition(deltaTime, clipTime);
        if (finalController)
        {
            // The final controller climbs straight up with the camera following. Once
            // timeCount4Transition exceeds 1, it starts the end animation, and does so only once.
            if(!endAnimIsPlaying)
            {
                this.MoveUP(deltaTime);
                this.mTransf.position = this.position;
                this.transform.up = Vector2.up;
                this.UpdateCamera();
                if(timeCount4Transition > 1f)
                {
                    endAnimIsPlaying = true;
                    this.stageManager.PlayEndAnim(this.position);
                }
            }
        }
    }

    public void MoveUP(float deltaTime)
    {
        float moveDistance = this.moveSpeed * deltaTime;
        this.position = this.position + Vector2.up * moveDistance;
    }

    public bool Move(float deltaTime)
    {
        float moveDistance = this.moveSpeed * deltaTime;
        Vector2 newPosition = this.position + this.moveDir * moveDistance;

        // hit2D holds one slot, so only the first hit is seen. A StageTransition hit snaps to the
        // hit point, scores and starts the transition, returning false. Any other hit snaps there
        // and returns true. With no hit the full step is taken and false is returned.
        int hitCount = Physics2D.RaycastNonAlloc(this.position, this.moveDir, this.hit2D, moveDistance, this.raycastLayerMask);
        if (hitCount != 0)
        {
            if (this.hit2D[0].transform.CompareTag("StageTransition"))
            {
                this.transition = true;
                this.CheckFinalScore();
                this.stageManager.StartTransition();
                newPosition = this.hit2D[0].point;
                this.position = newPosition;
                if (mTransf != null)
                {
                    mTransf.position = this.hit2D[0].point;
                }
                return false;
            }
            else
            {
                newPosition = this.hit2D[0].point;
                this.position = newPosition;
                if (mTransf != null)
                {
                    mTransf.position = this.position;
                }
                return true;
            }
        }
        else
        {
            this.position = newPosition;
            if (mTransf != null)
            {
                mTransf.position = this.position;
            }
            return false;
        }
    }

    public override void UpdateCamera()
    {
        // camTransf is set in OnActive, so this relies on OnActive having run with a main camera
        // present.
        Vector3 camPosition = this.transform.position;
        camPosition += this.cameraOffset;
        camTransf.position = camPosition;
    }

    public override void OnActive(float clipTimeCount)
    {
        base.OnActive(clipTimeCount);
        mTransf = this.transform;
        mTransf.position = this.position;
        UpdateMoveAngle(angle);
        Camera mainCam = Camera.main;
        if((bool)mainCam)
        {
            camTransf = mainCam.transform;
            camTransf.localEulerAngles = new Vector3(0, 0, 0);
        }
        inputCount = 0;
        raycastLayerMask = LayerMask.GetMask("SnakeStage");

        // Unlike in OnUpdate and OnTransition, progress here is not offset by 0.2 s.
        float prossage = (clipTimeCount - startTimePoint) / clipLen;
        this.UpdateLineMaterial(prossage);
    }

    public override void HandleInput()
    {
        if(transition)
        {
            return;
        }

        int length = pathPoints.Length;

        // Every accepted input counts, even when no beat point is left, and CheckFinalScore
        // compares this count with pathPoints.Length - 1.
        inputCount++;

        this.Turn();

        {
            int i = 0;
            SnakeBeatPoint spb;
            // The first point without its flag set is the one this input claims. Claiming the last
            // point triggers the final score and, for the final controller, the transition.
            for (; i != length; ++i)
            {
                spb = pathPoints[i];
                if (!spb.flag)
                {
                    spb.OnTigger();
                    if(finalController && i == length - 1)
                    {
                        transition = true;
                    }

                    if(i == length - 1)
                    {
                        CheckFinalScore();
                    }

                    spb.flag = true;

                    int distance = 0;
                    int score;
                    ScoreHintType hintType = ScoreHintType.NORMAL;
                    if (distance < 0.1f)
                    {
                        Facade.Instance.UpdateStageCombo(stageManager.combo + 1);
                        // stageManager.combo is capped at 20 here, so combo 5 gives 10 + 4 * 2 =
                        // 18, and from combo 20 upward the score stays 48.
                        score = 10 + ((stageManager.combo > 20 ? 20 : stageManager.combo) - 1) * 2;
                        Facade.Instance.ShowSnakeTouchAnim(this.position, stageManager.isFinish > 0);
                        EventHandler.ExecuteEvent(skinGO, "SkinPerfect");
                        hintType = ScoreHintType.PERFECT;
                    } else if (distance < 0.2f)
                    {
                        Facade.Instance.UpdateStageCombo(stageManager.combo + 1);
                        score = 8 + ((stageManager.combo > 20 ? 20 : stageManager.combo) - 1) * 2;
                        Facade.Instance.ShowSnakeTouchAnim(this.position, stageManager.isFinish > 0);
                        EventHandler.ExecuteEvent(skinGO, "SkinPerfect");
                        hintType = ScoreHintType.GREAT;
                    } else if(distance < 0.3f)
                    {
                        score = 6;
                        hintType = ScoreHintType.NOT_BAD;
                        Facade.Instance.UpdateStageCombo(0);
                    }
                    else if (distance < 0.4f)
                    {
                        score = 4;
                        Facade.Instance.UpdateStageCombo(0);
                    }
                    else
                    {
                        score = 2;
                        Facade.Instance.UpdateStageCombo(0);
                    }
                    // Perfect and great hits hide the beat point's sprite. OnRevive shows it again
                    // if the point lies above the revive position.
                    if (hintType == ScoreHintType.PERFECT || hintType == ScoreHintType.GREAT)
                    {
                        spb.sr.enabled = false;
                    }
                    this.ScoreUp(score, spb.position + moveDir, Quaternion.Euler(0, 0, 10f * (moveDir.x > 0 ? 1 : -1)), hintType);
                    return;
                }
            }
        }

        //check final jump
        if(finalController)
        {
            // Once every point is claimed, another input while above the last point's y ends the
            // section for the final controller.
            if(position.y > pathPoints[length -1].position.y)
            {
                transition = true;
                CheckFinalScore();
            }
        }
    }

    void UpdateLineMaterial(float prossage)
    {
        if(lineMaterial != null)
        {
            lineMaterial.SetFloat(k_cutoffID, prossage);
        }
    }

    public override bool OnUpdate(float deltaTime, float clipTime, bool auto)
    {
        float prossage = (clipTime - 0.2f - startTimePoint) / clipLen;
        this.UpdateLineMaterial(prossage);
        // In auto mode, a frame that passes the next input time is split: the part before it is
        // simulated, then the input is applied, then the rest. For example, deltaTime 0.02,
        // clipTime 10 and input time 9.995 give dt_1 = 0.015 and then 0.005. If the first part
        // returns true, the input is not taken.
        if (auto && inputIndex < inputTimePoints.Length && clipTime > inputTimePoints[inputIndex])
        {
            float dt_1 = deltaTime - clipTime + inputTimePoints[inputIndex];
            bool isEndUpdate = UpdateStage(dt_1);
            if(isEndUpdate)
            {
                return isEndUpdate;
            }

            this.HandleInput();

            inputIndex++;

            return UpdateStage(deltaTime - dt_1);
        }
        bool isEnd = UpdateStage(deltaTime);
        //check final fall
        if(finalController)
        {
            // Rising more than 0.2 above the last beat point starts the final controller's
            // transition.
            if(this.position.y - pathPoints[pathPoints.Length - 1].position.y > 0.2)
            {
                transition = true;
            }
        }
        return isEnd;
    }


    #endregion

    private void CheckFinalScore()
    {
        if (checkFinalScore)
        {
            Debug.LogWarning("CheckFinalScore");
            // Gives a full 100 when inputs equal pathPoints.Length - 1, otherwise 100 divided by
            // the difference. With 10 points and 7 inputs the difference is 2, giving 50. The flag
            // keeps this to one run until OnRevive resets it.
            int finalScore = inputCount == this.pathPoints.Length - 1 ? 100 : 100 / Mathf.Abs(inputCount - (this.pathPoints.Length - 1));

            checkFinalScore = false;
            Facade.Instance.UpdateStagePanelScore(this.stageManager.score + finalScore);
        }
    }

    private bool checkFinalScore = true;

    private RaycastHit2D[] hit2D = new RaycastHit2D[1];

    public bool UpdateStage(float deltaTime)
    {
        bool b = this.Move(deltaTime);
        this.UpdateCamera();
        return b;
    }

    public override void OnRevive(int index)
    {
        checkFinalScore = true;
        base.OnRevive(index);

        // Index -1 returns to the position and angle saved in Initialize. Otherwise revivePosition
        // and reviveAngle are read as parallel arrays at the same index.
        if (index == -1)
        {
            this.position = this.startPosition;
            UpdateMoveAngle(this.startAngle);
            inputCount = 0;
        }
        else
        {
            this.position = this.revivePosition[index];
            UpdateMoveAngle(this.reviveAngle[index]);
            inputCount = 0;
        }

        // All beat points become claimable again. Those above the revive position are shown, and
        // those at or below it are hidden.
        for (int i = 0; i != pathPoints.Length; ++i)
        {
            pathPoints[i].flag = false;

            if (pathPoints[i].transform.position.y > position.y)
            {
                if (!pathPoints[i].sr.enabled)
                {
                    pathPoints[i].sr.enabled = true;
                }
            }
            else
            {
                if (pathPoints[i].sr.enabled)
                {
                    pathPoints[i].sr.enabled = false;
                }
            }
        }

        this.transform.position = this.position;
        this.UpdateCamera();
    }

    private static Material s_snakePathMaterial;
    private static GameObject s_startPoint;
}

/*
 * Runs a stage where the player travels in a straight line and each tap mirrors its heading from
 * angle to -angle. Move raycasts each step against the "SnakeStage" layer. A hit on a
 * "StageTransition" collider starts the stage transition, and any other hit stops the player at
 * the hit point. A tap is scored by how close the player is to an untriggered path point, relative
 * to that point's radius. Reaching the last point, or passing it on the final controller, adds a
 * tap-count bonus once. Initialize records the start pose that OnRevive(-1) restores. OnActive
 * must run before movement, because it caches the transform, camera and layer mask.
 */
using UnityEngine;

public class SnakeStageController : StageController
{
    /// <summary>
    /// Revive headings, indexed in parallel with revivePosition from the base class.
    /// </summary>
    public int[] reviveAngle;//复活时的角度
    public Vector2 moveDir;//移动的方向,用来计算移动后的坐标,由angle计算得到
    public int angle;//移动的夹角，角度IN[0,360)
    public float moveSpeed;
    /// <summary>
    /// Set in OnActive; before that it is zero, so Move's raycast matches no layer.
    /// </summary>
    private LayerMask raycastLayerMask;


    private Transform mTransf;
    private Transform camTransf;
    public SnakeBeatPoint[] pathPoints;

    public int inputCount;
    public bool lookAtMoveDir;
    //初始位置
    private Vector2 startPosition;
    private int startAngle;
    /// <summary>
    /// One-slot buffer, so RaycastNonAlloc reports at most one hit per step.
    /// </summary>
    private RaycastHit2D[] hit2D = new RaycastHit2D[1];
    /// <summary>
    /// Divisor that turns elapsed clip time into line-material progress.
    /// </summary>
    public float clipLen;
    //材质中属性ID
    private static int k_cutoffID = 0;
    private static bool k_cutoffIDInit = false;
    private static Material lineMaterial = null;
    private static GameObject s_pfbSnakeBeatPoint = null;

    public static Material s_snakePathMaterial = null;

    private static GameObject s_startPoint = null;

    public static int[] randomPerfectScore = { 10, 8, 8 };
    public static int[] randomNormalScore = { 4, 4, 6, 2 };

    public Vector3 cameraOffset = new Vector3(0, 0, -10);

    /// <summary>
    /// Makes CheckFinalScore add its bonus only once until OnRevive sets this back to true.
    /// </summary>
    private bool checkFinalScore = true;
    public override int beatCount
    {
        get { return pathPoints.Length; }
    }

    public override Vector2 recordPosition
    {
        get { return position; }
    }

    public override void Change2Endless(bool b)
    {
        foreach (var item in pathPoints)
        {
            item.Change2Endless(b);
        }
    }

    /// <summary>
    /// 进入舞台物件初始化
    /// </summary>
    /// <param name="controllerIndex"></param>
    public override void Initialize(int controllerIndex)
    {
        base.Initialize(controllerIndex);
        lookAtMoveDir = true;

        // The serialized position and angle at initialization become the restart pose for
        // OnRevive(-1).
        startPosition = position;
        startAngle = angle;
        if (!k_cutoffIDInit)
        {
            k_cutoffIDInit = true;
            k_cutoffID = Shader.PropertyToID("_Cutoff");
        }
        if (lineMaterial == null && Facade.Instance != null)
        {
            lineMaterial = Facade.Instance.ResourcesLoad<Material>("mat_SnakekStage_Line");
        }

        // Path point sprites alternate 0,1,0,1…; on the final controller the last point gets 2
        // added, giving 2 or 3.
        var isNormal = true;
        foreach (var item in pathPoints)
        {
            item.sprIndex = isNormal ? 0 : 1;
            isNormal = !isNormal;
        }

        if (finalController)
        {
            pathPoints[pathPoints.Length - 1].sprIndex += 2;
        }
    }

    /// <summary>
    /// Stores the angle and rotates the cached transform only when lookAtMoveDir is set. It then
    /// derives moveDir by rotating up around Z: 45 gives about (-0.707, 0.707), and after Turn, -45
    /// gives about (0.707, 0.707).
    /// </summary>
    void UpdateMoveAngle(int newAngle)
    {
        angle = newAngle;
        var angleRotation = Quaternion.Euler(0, 0, angle);
        if (lookAtMoveDir)
        {
            if (mTransf != null)
            {
                mTransf.rotation = angleRotation;
            }
        }
        moveDir = angleRotation * Vector2.up;
    }

    public void Turn()
    {
        UpdateMoveAngle(-angle);
    }

    public override void OnTransition(float deltaTime, float clipTime)
    {
        // Progress lags clip time by 0.2 s: startTimePoint 10, clipLen 20 and clipTime 15.2 give
        // 0.25.
        var curClipProcess = (clipTime - 0.2f - startTimePoint) / clipLen;
        UpdateLineMaterial(curClipProcess);
        base.OnTransition(deltaTime, clipTime);
        // After the transition, the final controller climbs straight up with the camera following.
        // Once the timer that base.OnTransition accumulates passes 1 s, it starts the end
        // animation a single time.
        if (finalController && !endAnimIsPlaying)
        {
            MoveUP(deltaTime);
            mTransf.position = position;
            transform.up = Vector2.up;
            UpdateCamera();

            if (timeCount4Transition > 1.0f)
            {
                endAnimIsPlaying = true;
                stageManager.PlayEndAnim(position);
            }
        }
    }

    public void MoveUP(float deltaTime)
    {
        var length = moveSpeed * deltaTime;
        position += Vector2.up * length;
    }

    /// <summary>
    /// Returns true only when the step is blocked by a collider not tagged "StageTransition". A
    /// free step and a transition hit both return false. The ray length equals this frame's travel,
    /// so only obstacles within reach count.
    /// </summary>
    public bool Move(float deltaTime)
    {
        var length = moveSpeed * deltaTime;
        var newPos = position + moveDir * length;
        if (Physics2D.RaycastNonAlloc(position, moveDir, hit2D, length, raycastLayerMask) != 0)
        {
            //出Block
            if (hit2D[0].transform.CompareTag("StageTransition"))
            {
                // The player stops exactly on the transition boundary. The bonus is settled before
                // the stage manager is told to start the transition.
                newPos = hit2D[0].point;
                position = newPos;
                transition = true;
                CheckFinalScore();
                stageManager.StartTransition();
                if (mTransf != null)
                {
                    mTransf.position = hit2D[0].point;
                }

                return false;
            }
            else
            {
                // A wall clamps the player to the contact point; the true result is passed up
                // through UpdateStage and OnUpdate.
                newPos = hit2D[0].point;
                position = newPos;
                if (mTransf != null)
                {
                    mTransf.position = position;
                }
                return true;
            }
        }
        position = newPos;
        if (mTransf != null)
        {
            mTransf.position = position;
        }

        return false;

    }

    public override void UpdateCamera()
    {
        // The camera follows this transform plus cameraOffset, where the default z of -10 keeps it
        // in front of the 2D scene.
        var camPos = this.transform.position;

        camPos += cameraOffset;

        camTransf.position = camPos;
    }

    public override void OnActive(float clipTimeCount)
    {
        base.OnActive(clipTimeCount);

        mTransf = this.transform;
        mTransf.position = position;
        // Reapplies the current angle so rotation and moveDir match the freshly cached transform.
        UpdateMoveAngle(angle);

        var cam = Camera.main;
        if (cam)
        {
            camTransf = cam.transform;
            camTransf.localEulerAngles = new Vector3(0, 0, 0);
        }

        inputCount = 0;

        raycastLayerMask = LayerMask.GetMask("SnakeStage");


        // Unlike OnTransition and OnUpdate, no 0.2 s offset is subtracted here.
        var curClipProcess = (clipTimeCount - startTimePoint) / clipLen;
        UpdateLineMaterial(curClipProcess);
    }

    public int ComputeScore(int combo, bool perfect)
    {
        int score = 0;
        if (perfect)
        {
            // This random pick is overwritten by the combo formula on the next line. Combo 5 gives
            // 8+4*2=16, combo is capped at 20 for 46, and combo 0 gives 6.
            score = randomPerfectScore[UnityEngine.Random.Range(0, randomPerfectScore.Length)];
            score = 8 + ((combo > 20 ? 20 : combo) - 1) * 2;
        }
        else
        {
            score = randomNormalScore[UnityEngine.Random.Range(0, randomNormalScore.Length)];
        }
        return score;
    }

    public override void HandleInput()
    {
        if (transition)
        {
            return;
        }
        var pathPointsLen = pathPoints.Length;
        // Every tap counts and turns the heading before the hit test, so the player turns even
        // when no point is near.
        inputCount++;
        Turn();
        var sqrDis = 0f;
        foreach (var item in pathPoints)
        {
            sqrDis = (item.position - position).sqrMagnitude;
            // Compares squared distances against the point's sqrR to avoid a square root. Only the
            // first untriggered point in range is handled.
            if (!item.flag && sqrDis < item.sqrR)
            {
                item.OnTigger();
                if (finalController && item == pathPoints[pathPointsLen - 1])
                {
                    transition = true;
                }
                //最后结算总分
                if (item == pathPoints[pathPointsLen - 1])
                {
                    CheckFinalScore();
                }
                item.flag = true;
                // Distance as a fraction of the point's radius. For example, 0.3 units from a
                // point with r 1 gives 0.3, which lands in the NOT_BAD band for 6 points.
                var dis = Mathf.Sqrt(sqrDis) / item.r;

                var score = 0;
                var result = ScoreHintType.NORMAL;
                if (dis < 0.15f)
                {
                    Facade.Instance.UpdateStageCombo(stageManager.combo + 1);
                    // Combo is capped at 20: combo 3 gives 10+2*2=14, and combo 20 or more gives
                    // 48.
                    score = 10 + ((stageManager.combo > 20 ? 20 : stageManager.combo) - 1) * 2;

                    Facade.Instance.ShowSnakeTouchAnim(position, stageManager.isFinish > 0);
                    EventHandler.ExecuteEvent(skinGO, "SkinPerfect");
                    result = ScoreHintType.PERFECT;
                }
                else if (dis < 0.25f)
                {
                    Facade.Instance.UpdateStageCombo(stageManager.combo + 1);
                    score = 8 + ((stageManager.combo > 20 ? 20 : stageManager.combo) - 1) * 2;

                    Facade.Instance.ShowSnakeTouchAnim(position, stageManager.isFinish > 0);
                    EventHandler.ExecuteEvent(skinGO, "SkinPerfect");

                    result = ScoreHintType.GREAT;
                }
                else if (dis < 0.35f)
                {
                    score = 6;
                    result = ScoreHintType.NOT_BAD;
                    Facade.Instance.UpdateStageCombo(0);
                }
                else if (dis < 0.45f)
                {
                    score = 4;
                    Facade.Instance.UpdateStageCombo(0);
                }
                else
                {
                    score = 2;
                    Facade.Instance.UpdateStageCombo(0);
                }
                // NOT_BAD is the only result that leaves the point's sprite visible and skips the
                // vibration.
                if (result == ScoreHintType.NORMAL || result == ScoreHintType.GREAT || result == ScoreHintType.PERFECT)
                {
                    item.sr.enabled = false;
                    Vibration.Vibrate(15);
                }

                // The score popup appears one unit along the heading, tilted +10° when moving
                // right and -10° otherwise. The return limits each tap to one point.
                ScoreUp(score, item.position + moveDir, Quaternion.Euler(0, 0, 10 * (moveDir.x > 0 ? 1 : -1)), result);
                return;
            }
        }
        // A tap that matched no point still ends the final controller once the player is above the
        // last point.
        if (finalController && position.y > pathPoints[pathPointsLen - 1].position.y)
        {
            transition = true;
            //最后结算总分
            CheckFinalScore();
        }
    }

    void UpdateLineMaterial(float prossage)
    {
        if (lineMaterial != null)
        {
            lineMaterial.SetFloat(k_cutoffID, prossage);
        }
    }

    public override bool OnUpdate(float deltaTime, float clipTime = 0f, bool auto = false)
    {
        base.OnUpdate(deltaTime, clipTime, auto);
        var curClipProcess = (clipTime - 0.2f - startTimePoint) / clipLen;
        UpdateLineMaterial(curClipProcess);
        // In auto mode the frame is split at the scheduled input time. With deltaTime 0.02,
        // clipTime 5.01 and input 5.00, t is 0.01: move 0.01, tap, then move the other 0.01. If
        // the first part hits a wall, it returns before tapping and inputIndex does not advance.
        if (auto && inputIndex < inputTimePoints.Length && clipTime > inputTimePoints[inputIndex])
        {
            var t = deltaTime - clipTime + inputTimePoints[inputIndex];
            var result = UpdateStage(t);
            if (result) return result;
            HandleInput();
            inputIndex++;
            var r = UpdateStage(deltaTime - t);
            return r;
        }
        //自动结算
        var bResult = UpdateStage(deltaTime);
        if (finalController)
        {
            // The final controller also starts its transition 0.2 units past the last point, even
            // with no tap.
            if (position.y - pathPoints[pathPoints.Length - 1].position.y > 0.2f)
            {
                transition = true;
            }
        }
        return bResult;
    }


    private void CheckFinalScore()
    {
        if (checkFinalScore)
        {
            Debug.LogWarning("CheckFinalScore");
            // Compares taps with path points minus one, using integer division. An exact match
            // gives 100, three off gives 33, and more than 100 off gives 0. The result is added to
            // the current stage score.
            int rightRatio = inputCount == pathPoints.Length - 1 ? 100 : 100 / Mathf.Abs(inputCount - (pathPoints.Length - 1));
            checkFinalScore = false;
            Facade.Instance.UpdateStagePanelScore(stageManager.score + rightRatio);

        }
    }

    /// <summary>
    /// The same bonus formula as CheckFinalScore, without any side effects.
    /// </summary>
    public int GetFinalScore(int _inputCount)
    {
        if (_inputCount == pathPoints.Length - 1)
        {
            return 100;
        }
        return 100 / Mathf.Abs(_inputCount - (pathPoints.Length - 1));
    }

    public bool UpdateStage(float deltaTime)
    {
        var result = Move(deltaTime);
        UpdateCamera();
        return result;
    }

    public override void OnRevive(int index)
    {
        // Re-arms the one-time bonus before the base class subtracts the checkpoint's tmpScore.
        checkFinalScore = true;
        base.OnRevive(index);
        if (index == -1)
        {
            position = startPosition;
            UpdateMoveAngle(startAngle);
            inputCount = 0;
        }
        else
        {
            position = revivePosition[index];
            UpdateMoveAngle(reviveAngle[index]);
            inputCount = 0;
        }

        var pathPointsLen = pathPoints.Length;
        // Clears every trigger flag. Points above the revive y are shown again, and points at or
        // below it stay hidden.
        for (int i = 0; i != pathPointsLen; i++)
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
        transform.position = position;
        UpdateCamera();
    }

}

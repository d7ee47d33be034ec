/*
 * Moves a rhythm-game runner upward at a fixed speed along walls, arcing sideways on a fixed
 * parabola whenever a jump is buffered. OnUpdate drives Move2 once per frame, splitting the frame
 * at scripted input times in auto mode, then syncs the transform and the dead-zone camera. Move2
 * box-casts each step against raycastLayerMask to choose between landing, sliding up a wall,
 * falling off its top edge or ending the stage. After a landing or fall-off it recurses with the
 * leftover time. Initialize snapshots the start state that OnRevive restores, and GetStateByTime
 * predicts the same motion analytically from input times.
 */
using System.Collections.Generic;
using UnityEngine;

public class JumpStageController : StageController
{
    public override int beatCount => 0;
    /// <summary>
    /// Shared by all instances; the static jump-time helpers divide by it, so changing it changes
    /// the timing of every stage.
    /// </summary>
    public static float moveSpeed = 3.664f;

    public bool isGround = true;
    /// <summary>
    /// Parallel to revivePosition and reviveJumpPoints: OnRevive reads all three at the same index,
    /// so each needs an entry for every revive index used.
    /// </summary>
    public bool[] reviveIsGround;
    public Vector2[] reviveJumpPoints;
    /// <summary>
    /// When true, a buffered jump may start a new arc even mid-air; otherwise Move2 starts jumps
    /// only while not already jumping.
    /// </summary>
    public bool jumpAnywhere;

    public bool jumping;
    public Vector2 gravityDir;
    public Vector2 size;
    public LayerMask raycastLayerMask;
    public float turnSpeed = 450;
    public int deathLayer = 10;
    public int wallLayer = 12;

    [HeaderAttribute(" Camera")]
    public Vector3 cameraOffest = new Vector3(0, 1, -10);
    public float cameraXFollowEnableLValue = -1.3f;
    public float cameraXFollowEnableRValue = 2;

    public float targetAngle = 0;
    public Vector3 nowAngle;

    private Vector2 startPosition;
    private bool startIsGround;
    private Vector2 startJumpPoint;

    private float startJumpY;

    /// <summary>
    /// Single-slot buffer reused by every box cast, so only one hit is ever stored and read.
    /// </summary>
    private RaycastHit2D[] hit2D = new RaycastHit2D[1];


    /// <summary>
    /// Point on the character's gravity-side edge, half the box width along gravityDir from the
    /// centre.
    /// </summary>
    public override Vector2 recordPosition { get { return position + gravityDir * size.x * 0.5f; } }

    /// <summary>
    /// Only sets the buffer; Move2 acts on it on its next call, and it stays set until
    /// HandleInputEnd or OnRevive clears it.
    /// </summary>
    protected void Jump()
    {
        jumpBuffer = 1;
    }
    private bool CheckJumpBuffer()
    {
        if (jumpBuffer == 0) return false;
        return true;
    }
    public int finalHitLayer;
    private Collider2D finalHitTagret;
    public List<JumpBeatPoint> points;
    /// <summary>
    /// Snaps the transform to the simulated position, caches the main camera for UpdateCamera and
    /// resets the body rotation so jump turns start from zero.
    /// </summary>
    public override void OnActive(float clipTimeCount)
    {
        base.OnActive(clipTimeCount);

        this.transform.position = position;

        cameraTransf = Camera.main.transform;
        cameraTransf.localEulerAngles = new Vector3(0, 0, 75f);
        nowAngle = Vector3.zero;
        this.transform.localEulerAngles = nowAngle;
    }
    public override void HandleInput()
    {
        Jump();
    }


    public override void HandleInputEnd()
    {
        jumpBuffer = 0;
    }

    #region Physics

    /// <summary>
    /// Advances one time step and returns true once the stage has ended. Vertical speed is
    /// constant, and sideways position follows the arc while jumping. Recursive calls pass only the
    /// time left after a landing or fall-off, so one frame may contain several phases.
    /// </summary>
    public bool Move2(float deltaTime)
    {
        // Hides at most one active beat point per call: the first whose [l, r] range contains the
        // current height.
        if (points != null)
        {
            int pCount = points.Count;
            for (int i = 0; i != pCount; i++)
            {
                if (points[i].go.activeSelf && position.y >= points[i].l && position.y <= points[i].r)
                {
                    points[i].go.SetActive(false);
                    break;
                }
            }
        }
        Vector2 canPosition = position;
        canPosition.y += moveSpeed * deltaTime;
        if (jumping)
        {
            // Lateral offset from jumpPoint is GetParabolaY(dy - jumpHeight), where dy is the
            // height risen. It is about 0 at dy 0 and dy 1.376 and peaks at c = 0.688 when dy
            // equals jumpHeight, always pushed away from gravity.
            canPosition.x = jumpPoint.x + GetParabolaY(canPosition.y - jumpPoint.y - JumpStageController.jumpHeight) * -gravityDir.x;

            // The body spins at turnSpeed toward targetAngle and is clamped so it never passes it.
            float turnAngle = turnSpeed * deltaTime;
            nowAngle.z -= turnAngle;
            if (nowAngle.z < targetAngle)
            {
                nowAngle.z = targetAngle;
            }
            this.transform.localEulerAngles = nowAngle;
        }
        else
        {
            // On the ground the two GetParabolaY terms reduce to a * step², a small shift along
            // gravityDir. With a step of 3.664 * 0.016 ≈ 0.0586 this is about 0.005 units, so each
            // grounded step casts slightly into the wall.
            canPosition.x += GetParabolaY(deltaTime * moveSpeed) * -gravityDir.x - GetParabolaY(0) * -gravityDir.x;
        }
        Vector2 subt = canPosition - position;
        Vector2 subtDir = subt.normalized;
        if (!jumping || jumpAnywhere)
        {
            if (CheckJumpBuffer())
            {
                // Each jump lowers the target rotation by a half turn; jumping and isGround flip
                // together so the landing branch below handles the next standable hit.
                targetAngle -= 180;
                jumping = true;
                isGround = false;
                jumpPoint = position;
                // Recomputes this step's position on the new arc, which starts at the current
                // position.
                canPosition.x = jumpPoint.x + GetParabolaY(canPosition.y - jumpPoint.y - JumpStageController.jumpHeight) * -gravityDir.x;
                subt = canPosition - position;
                // Narrower box whose gravity-side face is pulled back by 10% of the width while
                // its outer face stays put, so the cast does not hit the wall being left; the hit
                // point below adds the offset back.
                Vector2 smallSize = size;
                smallSize.x *= 0.9f;
                if (Physics2D.BoxCastNonAlloc(position - (gravityDir * size.x * 0.05f), smallSize, 0, subt.normalized, hit2D, subt.magnitude, raycastLayerMask) != 0)
                {
                    Debug.Log("起跳过程碰到障碍" + position.x.ToString());
                    position = hit2D[0].centroid + (gravityDir * size.x * 0.05f);
                    OnStageEnd();
                    return true;
                }
                // Awards a GREAT score for the first unscored beat point whose range holds the
                // take-off height; flag stops a point scoring twice.
                if (points != null)
                {
                    int pCount = points.Count;
                    for (int i = 0; i != pCount; i++)
                    {
                        if (!points[i].flag && position.y >= points[i].l && position.y <= points[i].r)
                        {
                            points[i].flag = true;
                            Facade.Instance.GetScore(6, position, Quaternion.LookRotation(Vector3.forward, -gravityDir), ScoreHintType.GREAT);
                            break;
                        }
                    }
                }
                // Take-off steps return here without the full-size collision cast below.
                position = canPosition;
                return false;
            }
        }
        // Full-size cast along this step's motion; only the stored first hit is examined.
        if (Physics2D.BoxCastNonAlloc(position, size, 0, subtDir, hit2D, subt.magnitude, raycastLayerMask) != 0)
        {
            finalHitTagret = hit2D[0].collider;
            float angle = Vector2.Angle(hit2D[0].normal, gravityDir);
            int layer = hit2D[0].transform.gameObject.layer;
            // A normal within 10 degrees of opposite gravityDir means a face the character can
            // stand on; any other face, or anything on deathLayer, ends the stage.
            if (angle > 170 && layer != deathLayer)
            {
                if (!isGround)
                {
                    finalHitLayer = layer;
                    var collisionBounds = finalHitTagret.bounds;
                    // x is where the character's centre rests against that face: the bounds edge
                    // on the non-gravity side plus half the character width.
                    float x = collisionBounds.center.x + (collisionBounds.size.x * 0.5f) * -gravityDir.x + (size.x * 0.5f) * -gravityDir.x;
                    // y is the height at which the falling half of the arc reaches x, because
                    // GetParabolaX inverts GetParabolaY. With zero lateral offset GetParabolaX
                    // gives 0.688, so y = jumpPoint.y + 1.376, the end of a full jump.
                    float y = GetParabolaX(x * -gravityDir.x - jumpPoint.x * -gravityDir.x) + jumpPoint.y + jumpHeight;
                    // Landing happens only if that height is reached within this step; otherwise
                    // the character flies on past the face.
                    if (y <= canPosition.y)
                    {
                        isGround = true;
                        jumping = false;
                        nowAngle.z = targetAngle;
                        this.transform.localEulerAngles = nowAngle;
                        // Time already spent reaching y; the rest of deltaTime is simulated again
                        // from the landed state.
                        float usedTime = (y - position.y) / moveSpeed;
                        position.x = x;
                        position.y = y;
                        return Move2(deltaTime - usedTime);
                    }
                    else
                    {
                        position = canPosition;
                        return false;
                    }
                }
                else
                {
                    // Grounded contact: the character moves straight up along the wall. The
                    // narrowed box ignores the wall itself, but anything above ends the stage.
                    Vector2 smallSize = size;
                    smallSize.x *= 0.9f;
                    subtDir = new Vector2(0, 1);
                    subt = subtDir * deltaTime * moveSpeed;
                    canPosition = position + subt;
                    if (Physics2D.BoxCastNonAlloc(position - (gravityDir * size.x * 0.05f), smallSize, 0, subtDir, hit2D, moveSpeed * deltaTime, raycastLayerMask) != 0)
                    {
                        canPosition = hit2D[0].centroid + (gravityDir * size.x * 0.05f);
                        OnStageEnd();
                        position = canPosition;
                        return true;
                    }
                    canPosition = position + subt;
                    var collisionBounds = finalHitTagret.bounds;
                    // Height at which the character's centre clears the top edge of the wall it is
                    // sliding on.
                    float collisionTopPointHeight = collisionBounds.center.y + collisionBounds.size.y * 0.5f + size.y * 0.5f;
                    if (canPosition.y >= collisionTopPointHeight)
                    {
                        // Walking off the top becomes a fall. jumpPoint is placed so the current
                        // spot is the arc apex: dy - jumpHeight becomes 0, the offset equals c,
                        // and c equals jumpHeight, which puts x back on the wall face.
                        jumping = true;
                        isGround = false;
                        float usedTime = (collisionTopPointHeight - position.y) / moveSpeed;
                        position.y = collisionTopPointHeight;
                        jumpPoint.y = collisionTopPointHeight - jumpHeight;
                        jumpPoint.x = collisionBounds.center.x + (collisionBounds.size.x * 0.5f) * -gravityDir.x + JumpStageController.jumpHeight * gravityDir.x + (size.x * 0.5f) * -gravityDir.x;
                        // Disables the wall's collider so casts during the descent do not hit it
                        // again.
                        finalHitTagret.enabled = false;
                        finalHitTagret = null;
                        return Move2(deltaTime - usedTime);
                    }
                    else
                    {
                        position += subt;
                        return false;
                    }
                }
            }
            else
            {
                canPosition = hit2D[0].centroid;
                OnStageEnd();
                position = canPosition;
                return true;
            }
        }
        else
        {
            position = canPosition;
            return false;
        }
    }

    #endregion

    public bool NewMove(float deltaTime)
    {
        return Move2(deltaTime);
    }

    /// <summary>
    /// In auto mode with scripted inputs left, a frame that crosses the next input time is split
    /// there. For example, deltaTime 0.02, clipTime 10.01 and an input at 10.0 give 0.01 s before
    /// the press and 0.01 s after. Only one input is consumed per frame.
    /// </summary>
    public override bool OnUpdate(float deltaTime, float clipTime, bool auto)
    {
        bool end = false;
        if (auto && inputIndex != inputTimePoints.Length)
        {
            if (clipTime > inputTimePoints[inputIndex])
            {
                float spendTime = deltaTime - clipTime + inputTimePoints[inputIndex];
                end = Move2(spendTime);
                if (!end)
                {
                    // Press and release within the same frame, so the buffer is seen by exactly
                    // one Move2 call.
                    HandleInput();
                    end = Move2(deltaTime - spendTime);
                    HandleInputEnd();
                    // Skipped when the first half ended the stage, so the input stays pending.
                    ++inputIndex;
                }
                UpdateCamera();
                this.transform.position = position;
            }
            else
            {
                end = Move2(deltaTime);
                UpdateCamera();
                this.transform.position = position;

            }
        }
        else
        {
            end = Move2(deltaTime);
            UpdateCamera();
            this.transform.position = position;
        }
        return end;
    }



    public void OnStageEnd()
    {
        this.enabled = false;
    }

    private Transform cameraTransf;

    /// <summary>
    /// Height follows with a fixed offset. Horizontally the camera stays at cameraOffest.x while
    /// the character is between the L and R values and otherwise follows only the overshoot: x 2.5
    /// with R 2 shifts it by 0.5.
    /// </summary>
    public override void UpdateCamera()
    {
        Vector3 vector = cameraTransf.position;
        vector.y = position.y + cameraOffest.y;
        vector.z = cameraOffest.z;
        vector.x = 0;
        if (position.x > cameraXFollowEnableRValue)
        {
            vector.x = cameraOffest.x + (position.x - cameraXFollowEnableRValue);
        }
        else if (position.x < cameraXFollowEnableLValue)
        {
            vector.x = cameraOffest.x - (cameraXFollowEnableLValue - position.x);
        }
        else
        {
            vector.x = cameraOffest.x;
        }
        cameraTransf.position = vector;
    }

    public override void OnStageFinish()
    {
        base.OnStageFinish();
        OnStageEnd();
    }

    /// <summary>
    /// Time to rise 2 * jumpHeight at moveSpeed: 1.376 / 3.664 ≈ 0.3755 s; GetHalfJumpTime gives
    /// half that.
    /// </summary>
    public static float GetFullJumpTime()
    {
        float distance = JumpStageController.jumpHeight * 2;
        return distance / moveSpeed;
    }

    public static float GetHalfJumpTime()
    {
        float distance = JumpStageController.jumpHeight;
        return distance / moveSpeed;
    }

    public const float jump2WallEnemySpawnDistance = 0.528f;
    public const float a = -1.4534883f;
    public const float c = 0.688f;
    public const float jumpHeight = 0.688f;
    public const float halfJumpDis = 0.688f;

    /// <summary>
    /// Lateral offset at distance x from the apex: 0.688 at x 0 and about 0 at x ±0.688, since
    /// 0.688 / 1.4534883 ≈ 0.688².
    /// </summary>
    public static float GetParabolaY(float x)
    {
        return x * x * a + c;
    }

    /// <summary>
    /// Inverse of GetParabolaY, giving the non-negative distance from the apex; defined for y up to
    /// c.
    /// </summary>
    public static float GetParabolaX(float y)
    {
        return Mathf.Sqrt((c - y) / 1.4534883f);
    }

    /// <summary>
    /// Snapshot taken after base initialization so OnRevive(-1) can restore the start state.
    /// </summary>
    public override void Initialize(int controllerIndex)
    {
        base.Initialize(controllerIndex);
        startPosition = position;
        startJumpPoint = jumpPoint;
        startIsGround = isGround;
    }

    /// <summary>
    /// Index -1 restores the start snapshot and other indices the matching revive arrays. jumping
    /// is derived from isGround, and the buffer is cleared so an input held at revive does not jump
    /// at once.
    /// </summary>
    public override void OnRevive(int index)
    {
        base.OnRevive(index);
        if (index == -1)
        {
            position = startPosition;
            jumpPoint = startJumpPoint;
            isGround = startIsGround;
            jumping = !isGround;
        }
        else
        {
            position = revivePosition[index];
            jumpPoint = reviveJumpPoints[index];
            isGround = reviveIsGround[index];
            jumping = !isGround;
        }

        this.transform.position = position;
        UpdateCamera();
        jumpBuffer = 0;
    }
    [SerializeField] private int jumpBuffer = 0;
    [SerializeField] private Vector2 jumpPoint = Vector2.zero;
    /// <summary>
    /// Predicts the state at endtime without physics or collisions, treating ground as the wall's
    /// x. It steps from startTime to each input time up to endtime, then to endtime itself, and
    /// each input starts a new arc from wherever the character is.
    /// </summary>
    public static void GetStateByTime(float[] inputTime, float ground, Vector2 gravityDir, Vector2 position, bool isGround, float moveSpeed, Vector2 jumpPoint, float startTime, float endtime, out bool currentIsGround, out Vector2 currentJumpPoint, out Vector2 currentPosition)
    {
        // Starts at the first input strictly after startTime.
        int index = 0;
        for (index = 0; index != inputTime.Length; index++)
        {
            if (inputTime[index] > startTime)
            {
                break;
            }
        }
        while (startTime != endtime)
        {
            //下一输入点
            if (index != inputTime.Length && inputTime[index] <= endtime)
            {
                //当前自由落体剩余时间内到达地面
                if (!isGround)
                {
                    //自动角色刚刚完成起跳
                    if (GetParabolaX(jumpPoint.x - ground) / moveSpeed + GetHalfJumpTime() - (position.y - jumpPoint.y) / moveSpeed + startTime < inputTime[index])
                    {
                        // The landing time is the arc time from apex to the ground offset, plus
                        // half a jump, minus the time already climbed. If it falls before the
                        // input, the character has landed and jumps again from the ground, so
                        // isGround stays false.
                        position.y += (inputTime[index] - startTime) * moveSpeed;
                        position.x = ground + 0.16f * -gravityDir.x;
                        jumpPoint = position;
                    }
                    //自动角色即将起跳
                    else
                    {
                        // Still airborne at the input: the position is evaluated on the current
                        // arc and becomes the new jump start.
                        position.x = jumpPoint.x + GetParabolaY((inputTime[index] - startTime) * moveSpeed + (position.y - jumpPoint.y) - jumpHeight) * -gravityDir.x;
                        position.y += moveSpeed * (inputTime[index] - startTime);
                        jumpPoint = position;
                    }
                }
                else
                {
                    // A grounded input simply starts a jump from the current height.
                    position.y += moveSpeed * (inputTime[index] - startTime);
                    jumpPoint = position;
                    isGround = false;
                }
                // Consumes the input and advances the clock to it.
                startTime = inputTime[index++];
            }
            //琴声走完前回到地面
            else
            {
                //自由落体走完回到地面
                if (!isGround)
                {
                    if (GetParabolaX(jumpPoint.x - ground) / moveSpeed + GetHalfJumpTime() - (position.y - jumpPoint.y) / moveSpeed + startTime < endtime)
                    {
                        // Lands before endtime: the character ends grounded at the wall offset and
                        // jumpPoint is cleared to zero.
                        position.y += (endtime - startTime) * moveSpeed;
                        position.x = ground + 0.16f * -gravityDir.x;
                        jumpPoint = position;
                        Debug.Log(1);
                        isGround = true;
                        jumpPoint = new Vector2(0, 0);
                    }
                    else
                    {
                        position.x = jumpPoint.x + GetParabolaY((endtime - startTime) * moveSpeed + (position.y - jumpPoint.y) - jumpHeight) * -gravityDir.x;
                        position.y += moveSpeed * (endtime - startTime);
                        isGround = false;
                        Debug.Log(2);
                        Debug.Log(jumpPoint);
                        Debug.Log(position);

                    }
                }
                else
                {
                    // No inputs left and already grounded, so only the height advances.
                    position.y += (endtime - startTime) * moveSpeed;
                    isGround = true;

                }
                startTime = endtime;
            }
        }
        currentIsGround = isGround;
        currentPosition = position;
        currentJumpPoint = jumpPoint;
    }
}

/*
 * Builds a snake stage from a list of timed points. A worker thread walks a zigzag path and
 * computes revive, crown and diamond positions along with the vertex data for a wide path mesh and
 * a thin line mesh. A coroutine on the main thread then turns that data into Unity objects under
 * one "SNAKE_STAGE" root. GenerateAsyn creates a temporary host object whose StartTask starts the
 * coroutine. The coroutine polls the thread each frame, fills the controller, creates meshes, beat
 * points, revive tips, crowns and diamonds, and yields a frame between batches. The shared Data
 * object carries results from the thread to the main thread and then back to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
/**
 * 蛇关制作
 */
public class SnakeStageCreater : MonoBehaviour
{
    /// <summary>
    /// Result container owned by the caller. ComputeData fills every array off the main thread, and
    /// TaskGenerate reads them afterwards and sets finish and ssc when the stage objects exist.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Set only as the last step of ComputeData, so it stays false if the worker threw;
        /// TaskGenerate then destroys its host without building anything.
        /// </summary>
        public bool computeFinish;
        public bool finish;
        /// <summary>
        /// Position at each direction change, plus a closing point when the walk is cut at endTime;
        /// the start position is not included, so GenerateMesh and GenerateLine prepend it
        /// themselves.
        /// </summary>
        public Vector3[] snakePosition4Mesh;

        //revive
        public float[] reviveTimePoints;
        public Vector2[] diamondPosition;
        /// <summary>
        /// Position at each revive time point; reviveAngle holds the direction angle leaving that
        /// point, taken after any flip at the same time point.
        /// </summary>
        public Vector2[] revivePosition;
        /// <summary>
        /// For each revive, the most recent turning point at or before it, or the revive position
        /// itself when no turn happened yet; reviveTriggerTimePoint holds the matching time.
        /// </summary>
        public Vector2[] reviveTriggerPoint;
        public float[] reviveTriggerTimePoint;
        public int[] reviveAngle;
        public Vector2[] crownPosition;
        /// <summary>
        /// Times of the direction changes, in walk order.
        /// </summary>
        public float[] ipt;
        /// <summary>
        /// Always (-1.4, y), where y is the value passed to ComputeData.
        /// </summary>
        public Vector2 startPosition;
        
        /// <summary>
        /// Path mesh arrays with two vertices per path point: even indices on one side, odd indices
        /// on the other.
        /// </summary>
        public int[] path_triangles;
        public Vector3[] path_vertices;
        public Vector2[] path_uv;
        public Color[] path_color;
        /// <summary>
        /// The two outlines of the path mesh, used as the points of the two EdgeCollider2D
        /// components.
        /// </summary>
        public Vector2[] edges1;
        public Vector2[] edges2;
        /// <summary>
        /// Line mesh arrays with four vertices per drawn piece of the thin line.
        /// </summary>
        public int[] line_triangles;
        public Vector3[] line_vertices;
        public Vector2[] line_uv;
        public Color[] line_color;
        /// <summary>
        /// Position reached when the walk in ComputeData stops.
        /// </summary>
        public Vector2 endPosition;
        public SnakeStageController ssc;
    }

    /// <summary>
    /// Controller prefab, loaded from Resources on first use and then reused.
    /// </summary>
    static GameObject pfbSSC;

    /// <summary>
    /// Loaded once in CreateLineMesh and handed to SnakeStageController as well; its color is
    /// rewritten on every CreateLineMesh call to match the stage style.
    /// </summary>
    public static Material matLine;

    /// <summary>
    /// Reloaded on every CreatePathMesh call according to the stage style.
    /// </summary>
    static Material matPath;
    static Sprite snakeBeatPointHintSprite;

    /// <summary>
    /// Start marker prefab. Its SpriteRenderer color is set on the loaded prefab before each
    /// instantiation, so the copy inherits that color.
    /// </summary>
    static GameObject pfbStart;

    /// <summary>
    /// Only starts the coroutine, so this component must sit on an active GameObject; GenerateAsyn
    /// takes care of that.
    /// </summary>
    public void StartTask(Data data, float startTime, float endTime, List<LineRecord.TimePointConfig> timePointConfigList, float y, bool startController, bool finalController, GameObject pfbTransitionDoor, GameObject pfbCrown, GameObject pfbDiamond, GameObject pfbRevivePoint)
    {
        StartCoroutine(TaskGenerate(data, startTime, endTime, timePointConfigList, y, startController, finalController, pfbTransitionDoor, pfbCrown, pfbDiamond, pfbRevivePoint));
    }

    /// <summary>
    /// Main-thread half of the build. Unity objects are created only here, after the worker thread
    /// has finished with the pure math.
    /// </summary>
    IEnumerator TaskGenerate(Data data, float startTime, float endTime, List<LineRecord.TimePointConfig> timePointConfigList, float y, bool startController, bool finalController, GameObject pfbTransitionDoor, GameObject pfbCrown, GameObject pfbDiamond, GameObject pfbRevivePoint)
    {
        if (pfbSSC == null)
        {
            pfbSSC = Resources.Load<GameObject>("pfb_SSC");
        }
        // Created before the thread starts because the worker reads angle and moveSpeed from it.
        SnakeStageController ssc = Instantiate(pfbSSC).GetComponent<SnakeStageController>();
        ssc.finalController = finalController;


        // Exceptions are logged and swallowed, which leaves data.computeFinish false and sends the
        // coroutine down the abort path.
        Thread thread = new Thread(() =>
          {
              try
              {
                  ComputeData(data, ssc.angle, ssc.moveSpeed, startTime, endTime, timePointConfigList, y, startController, finalController);
              }
              catch (Exception e)
              {
                  Debug.LogException(e);
              }
          });
        thread.Start();

        // Join(0) returns at once, so the coroutine checks once per frame and the main thread
        // never blocks while the worker runs.
        while (!thread.Join(0))
        {
            yield return null;
        }
        if (!data.computeFinish)
        {
            Destroy(gameObject);
            yield break;
        }
        // Copies the computed timing and revive arrays into the controller before any visuals are
        // created.
        ssc.position = data.startPosition;
        ssc.transform.position = ssc.position;
        ssc.reviveTimePoints = data.reviveTimePoints;
        ssc.reviveTriggerTimePoint = data.reviveTriggerTimePoint;
        ssc.reviveAngle = data.reviveAngle;
        ssc.revivePosition = data.revivePosition;
        ssc.inputTimePoints = data.ipt;
        ssc.reviveTriggerPoint = data.reviveTriggerPoint;
        ssc.startTimePoint = startTime;
        // New root for every object this build creates; the path mesh goes on the root itself and
        // the line mesh on a child.
        Transform target = new GameObject("SNAKE_STAGE").transform;
        target.localPosition = Vector3.zero;
        CreatePathMesh(data, target.gameObject);
        // Each yield spreads the work over another frame.
        yield return null;
        CreateLineMesh(data, target);

        yield return null;
        if (startController)
        {

            if (pfbStart == null)
            {
                pfbStart = Resources.Load<GameObject>("pfb_SnakeStart");
            }
            
            // The marker is black for Chinese-style stages and white otherwise.
            if (Facade.Instance.NowStage().chinesestyle)
            {
                pfbStart.GetComponent<SpriteRenderer>().color = Color.black;
            }
            else
            {
                pfbStart.GetComponent<SpriteRenderer>().color = Color.white;
            }

            GameObject obj = GameObject.Instantiate(pfbStart);
            obj.transform.SetParent(target);
            obj.transform.position = data.startPosition;
        }

        // For a non-final stage the last point is pulled back toward the previous one by the
        // distance covered in 0.4 s, and a transition door is placed there. This needs at least
        // two points. Example: moveSpeed 5 moves the point 2 units back. The mesh data is already
        // built, so only later reads of the array see the change.
        if (!finalController)
        {
            Vector3 dir = data.snakePosition4Mesh[data.snakePosition4Mesh.Length - 2] - data.snakePosition4Mesh[data.snakePosition4Mesh.Length - 1];
            Vector3 pos = data.snakePosition4Mesh[data.snakePosition4Mesh.Length - 1] + dir.normalized * ssc.moveSpeed * 0.4000000059604645f;
            data.snakePosition4Mesh[data.snakePosition4Mesh.Length - 1] = pos;
            GameObject doorObj = GameObject.Instantiate<GameObject>(pfbTransitionDoor);
            doorObj.transform.SetParent(target);
            doorObj.transform.position = pos;
            // dir points backward along the last segment, so the door's up axis faces the
            // direction of travel.
            doorObj.transform.up = dir * -1f;
        }

        if (snakeBeatPointHintSprite == null)
        {
            snakeBeatPointHintSprite = Resources.Load<Sprite>("spr_snake-stage_dot");
        }

        yield return null;

        List<SnakeBeatPoint> beatPoints = new List<SnakeBeatPoint>();
        // One hint sprite object for each stored point except the last, named by its index.
        for (int i = 0; i != data.snakePosition4Mesh.Length - 1; ++i)
        {
            GameObject obj = new GameObject(i.ToString())
            {
                transform = {
                    parent = target,
                    position=data.snakePosition4Mesh[i]
                }
            };
            obj.AddComponent<SpriteRenderer>().sprite = snakeBeatPointHintSprite;
            SnakeBeatPoint sbp = obj.AddComponent<SnakeBeatPoint>();
            sbp.r = .875f;
            beatPoints.Add(sbp);


        }
        yield return null;
        ssc.pathPoints = beatPoints.ToArray();
        // The static reference always points at the controller from the most recently finished
        // build.
        stageController = ssc;
        yield return null;
        List<RevivePointTips> createdRevivePointTipsList = new List<RevivePointTips>();
        if (pfbRevivePoint != null)
        {
            // One tip per revive trigger. The three revive arrays indexed here are filled together
            // in ComputeData, so their lengths match.
            for (int i = 0; i != data.reviveTriggerPoint.Length; ++i)
            {

                GameObject rpObj = Instantiate(pfbRevivePoint);
                rpObj.name = "ReviveTrigger—" + i;
                rpObj.transform.SetParent(target);
                RevivePointTips rpTips = rpObj.GetComponent<RevivePointTips>();
                // The first argument is true when the trigger time differs from the revive time by
                // more than 0.1 s, that is, when the revive lies after its last turn rather than
                // on it.
                rpTips.Init(Mathf.Abs(data.reviveTriggerTimePoint[i] - data.reviveTimePoints[i]) > .1f, 0, data.reviveTriggerPoint[i], false);

                createdRevivePointTipsList.Add(rpTips);
            }
            ssc.revivePointTips = createdRevivePointTipsList.ToArray();
        }

        if (pfbCrown != null)
        {
            // The controller's crown and diamond arrays are left null when the matching prefab is
            // missing.
            ssc.crowns = new Crown[data.crownPosition.Length];
            for (int i = 0; i != data.crownPosition.Length; ++i)
            {
                ssc.crowns[i] = Instantiate(pfbCrown).GetComponent<Crown>();
                ssc.crowns[i].transform.parent = target;
                ssc.crowns[i].transform.position = data.crownPosition[i];
            }

            yield return null;
        }
        else
        {
            ssc.crowns = null;
        }
        if (pfbDiamond != null)
        {
            ssc.diamonds = new Diamond[data.diamondPosition.Length];
            for (int i = 0; i != data.diamondPosition.Length; ++i)
            {
                ssc.diamonds[i] = Instantiate(pfbDiamond).GetComponent<Diamond>();
                ssc.diamonds[i].transform.parent = target;
                ssc.diamonds[i].transform.position = data.diamondPosition[i];
            }
        }
        else
        {
            ssc.diamonds = null;
        }


        yield return null;
        // Playable length of the clip; non-final stages lose the 0.4 s that the door offset
        // removed. Example: startTime 10, endTime 25, non-final gives 14.6.
        ssc.clipLen = endTime - startTime - (finalController ? 0f : 0.4f);
        // Only the root's layer changes; children keep their own layers.
        target.gameObject.layer = LayerMask.NameToLayer("SnakeStage");
        data.finish = true;
        data.ssc = ssc;
        Debug.Log("Finish");
        // Destroys only the temporary host object; the stage root and the controller remain.
        Destroy(gameObject);
    }


    public static SnakeStageController stageController = null;

    /// <summary>
    /// Returns null until the first build finishes.
    /// </summary>
    public static SnakeStageController Snakecontroller()
    {
        return stageController;
    }

    #region 外部访问

    /// <summary>
    /// Entry point: every call creates its own host object, so several builds can run at the same
    /// time, each with its own Data.
    /// </summary>
    public static void GenerateAsyn(Data data, float startTime, float endTime, List<LineRecord.TimePointConfig> timePointConfigList, float y, bool startController, bool finalController, GameObject pfbTransitionDoor, GameObject pfbCrown, GameObject pfbDiamond, GameObject pfbRevivePoint)
    {
        new GameObject("SnakeStageCreater").AddComponent<SnakeStageCreater>().StartTask(data, startTime, endTime, timePointConfigList, y, startController, finalController, pfbTransitionDoor, pfbCrown, pfbDiamond, pfbRevivePoint);
    }
    #endregion

    /// <summary>
    /// Runs on the worker thread. It walks from startTime to endTime at moveSpeed, flips the
    /// direction angle's sign at every input point, records positions for revives, crowns and
    /// diamonds, then generates both meshes. The list must not be empty.
    /// </summary>
    private static void ComputeData(Data data, int angle, float moveSpeed, float startTime, float endTime, List<LineRecord.TimePointConfig> timePointConfigList, float y, bool startController, bool finalController)
    {
        // Copied so that appending the end point never changes the caller's list.
        timePointConfigList = new List<LineRecord.TimePointConfig>(timePointConfigList);
        Vector2 start = new Vector2(-1.4f, y);//蛇起始坐标
        data.startPosition = start;
        Vector2 dir = GetVectorByAngle(angle);//移动方向
        List<float> inputTimePoints = new List<float>();//标记蛇开始输入时间点
        List<float> reviveTimePoints = new List<float>(); //复活点时间点
        List<Vector2> diamondPositions = new List<Vector2>();
        List<Vector2> revivePositions = new List<Vector2>();
        List<int> reviveAngles = new List<int>();
        List<Vector2> reviveTriggerPoints = new List<Vector2>();
        List<Vector2> crownPositions = new List<Vector2>();
        List<float> reviveTriggerTimePoints = new List<float>();
        List<Vector3> snakePosition4Mesh = new List<Vector3>();//4一mesh的顶点

        // When endTime lies after the last configured point, an input point at endTime is appended
        // so the walk reaches it.
        if (endTime > timePointConfigList[timePointConfigList.Count - 1].time)
        {
            timePointConfigList.Add(new LineRecord.TimePointConfig()
            {
                time = endTime,
                input = true
            });
        }

        float lastTime = startTime;
        //从起始时间先快进
        int i = 0;
        // Skips every point at or before startTime; i stops at the first point strictly after it,
        // or at Count when there is none.
        for (; i != timePointConfigList.Count; ++i)
        {
            if (timePointConfigList[i].time > startTime)
            {
                break;
            }
        }
        Vector2 tempPos = start;
        for (int j = i; j != timePointConfigList.Count; ++j)
        {//结束
            // The first point past endTime only moves the walker up to endTime and records that
            // closing position; none of its flags are processed. Example: lastTime 12, endTime 13,
            // moveSpeed 5 moves 5 units.
            if (timePointConfigList[j].time > endTime)
            {
                Move(endTime - lastTime, moveSpeed, ref tempPos, dir);
                snakePosition4Mesh.Add(tempPos);
                break;
            }
            Move(timePointConfigList[j].time - lastTime, moveSpeed, ref tempPos, dir);

            lastTime = timePointConfigList[j].time;
            // Sign flip makes the zigzag, for example 45 to -45 to 45 degrees.
            if (timePointConfigList[j].input)
            {//切换方向
                snakePosition4Mesh.Add(tempPos);
                angle *= -1;
                dir = GetVectorByAngle(angle);

                inputTimePoints.Add(timePointConfigList[j].time);
            }
            // Checked after the input flip, so a revive on a turning point records the new
            // direction.
            if (timePointConfigList[j].revive)
            {
                reviveTimePoints.Add(timePointConfigList[j].time);
                revivePositions.Add(tempPos);

                reviveAngles.Add(angle);
                // Entries are only added here together with an input time, so inputTimePoints is
                // never empty in this branch.
                if (snakePosition4Mesh.Count != 0)
                {
                    reviveTriggerPoints.Add(snakePosition4Mesh[snakePosition4Mesh.Count - 1]);
                    reviveTriggerTimePoints.Add(inputTimePoints[inputTimePoints.Count - 1]);
                }
                else
                {
                    // No turn yet: the trigger sits on the revive itself with the same time, so
                    // RevivePointTips.Init later receives false.
                    reviveTriggerPoints.Add(tempPos);
                    reviveTriggerTimePoints.Add(timePointConfigList[j].time);
                }
            }
            if (timePointConfigList[j].crown)
            {
                crownPositions.Add(tempPos);
            }
            if (timePointConfigList[j].diamond)
            {
                diamondPositions.Add(tempPos);
            }
        }
        data.endPosition = tempPos;


        //传给setdata
        data.snakePosition4Mesh = snakePosition4Mesh.ToArray();
        data.reviveAngle = reviveAngles.ToArray();
        data.reviveTimePoints = reviveTimePoints.ToArray();
        data.revivePosition = revivePositions.ToArray();
        data.reviveTriggerPoint = reviveTriggerPoints.ToArray();
        data.diamondPosition = diamondPositions.ToArray();
        data.crownPosition = crownPositions.ToArray();
        data.ipt = inputTimePoints.ToArray();
        data.reviveTriggerTimePoint = reviveTriggerTimePoints.ToArray();
        // GenerateMesh reports the index where the path fade begins; GenerateLine uses it to place
        // the start of its own fade.
        int startFadeIndex = 0;
        // Both generators receive the list, not the array stored above, so later edits to the
        // array in TaskGenerate do not reach the meshes.
        GenerateMesh(data, startController, new Vector3(-1.4f, y), snakePosition4Mesh, finalController, ref startFadeIndex);
        GenerateLine(data, snakePosition4Mesh, new Vector3(-1.4f, y), finalController, startFadeIndex);
        data.computeFinish = true;
    }
    /// <summary>
    /// Allocates the crown array to the number of positions and instantiates one crown per position
    /// under target.
    /// </summary>
    private static void CreateCrown(StageController stageController, Vector2[] crownPosition, GameObject pfbCrown, Transform target)
    {
        stageController.crowns = new Crown[crownPosition.Length];
        for (int i = 0; i != crownPosition.Length; ++i)
        {
            stageController.crowns[i] = GameObject.Instantiate(pfbCrown).GetComponent<Crown>();
            stageController.crowns[i].transform.parent = target;
            stageController.crowns[i].transform.position = crownPosition[i];
        }
    }
    /// <summary>
    /// Same as CreateCrown, but for diamonds.
    /// </summary>
    private static void CreateDiamond(StageController stageController, Vector2[] diamondPosition, GameObject pfbDiamond, Transform target)
    {
        stageController.diamonds = new Diamond[diamondPosition.Length];
        for (int i = 0; i != diamondPosition.Length; ++i)
        {
            stageController.diamonds[i] = GameObject.Instantiate(pfbDiamond).GetComponent<Diamond>();
            stageController.diamonds[i].transform.parent = target;
            stageController.diamonds[i].transform.position = diamondPosition[i];
        }
    }
    /// <summary>
    /// Straight-line step. Example: moveSpeed 6, deltaTime 0.5 and direction (0,1) add 3 units
    /// upward.
    /// </summary>
    static void Move(float deltaTime, float moveSpeed, ref Vector2 position, Vector2 moveDir)
    {
        position += moveDir * (moveSpeed * deltaTime);
    }
    /// <summary>
    /// Builds a ribbon about 2.36 units wide around the path, with two vertices per point and
    /// mitred joints found by plane intersection. Vertex alpha fades over the last 28 units. Also
    /// stores both outlines for colliders and returns the fade start index through ret_fadeIndex.
    /// </summary>
    private static void GenerateMesh(Data data, bool startController, Vector3 startPosition, List<Vector3> snakePosition4Mesh, bool finalController, ref int ret_fadeIndex)
    {
        List<Vector3> snake = new List<Vector3>(snakePosition4Mesh);
        // Without a start controller, one extra point is prepended 1.5 units before the start, in
        // the reverse direction of the first segment, and its vertex pair gets alpha 0.
        snake.Insert(0, startPosition);
        if (!startController)
        {
            snake.Insert(0, (snake[0] - snake[1]).normalized * 1.5f + snake[0]);
        }

        float width = 1.18229166f;
        float fadeDis = 28;
        int fadeIndex = -1;
        float allDis = 0;
        // Sums segment lengths backward from the end until they reach 28. fadeIndex is the point
        // where that happens, and stays -1 when the whole path is shorter. Example: four points
        // with segments of 10 each, counted from the end, give fadeIndex 1.
        for (int i = snake.Count - 1; i - 1 > -1; --i)
        {
            float d = Vector3.Distance(snake[i], snake[i - 1]);
            if (allDis + d >= fadeDis)
            {
                fadeIndex = i;
                break;
            }
            else
            {
                allDis += d;
            }
        }
        ret_fadeIndex = fadeIndex;
        Vector3[] vertices = new Vector3[snake.Count * 2];
        // Two triangles, six indices, per segment quad.
        int[] triangles = new int[6 * (snake.Count - 1)];
        Vector2[] uvs = new Vector2[snake.Count * 2];

        Vector3[] v = new Vector3[2];

        float pathLen = 0;
        for (int i = 1; i != snake.Count; ++i)
        {
            pathLen += Vector3.Distance(snake[i], snake[i - 1]);
        }

        int t = 0;
        for (int i = 0; i != snake.Count - 1; ++i)
        {
            triangles[t++] = i * 2;
            triangles[t++] = i * 2 + 1;
            triangles[t++] = (i + 1) * 2;
            triangles[t++] = i * 2 + 1;
            triangles[t++] = (i + 1) * 2 + 1;
            triangles[t++] = (i + 1) * 2;
        }

        //color
        Color[] color = new Color[snake.Count * 2];
        int j = 0;
        Debug.Log("fadeIndex:" + fadeIndex);
        for (int i = 0; i != snake.Count; ++i)
        {
            // Points up to fadeIndex are opaque. Later points get alpha equal to their remaining
            // distance to the end divided by 28, which reaches 0 at the last point. Continuing the
            // example, point 2 gets 10/28, about 0.36.
            if (i <= fadeIndex)
            {
                if (startController || i > 0)
                {
                    color[j++] = new Color(1, 1, 1, 1f);
                    color[j++] = new Color(1, 1, 1, 1f);
                }
                else
                {
                    color[j++] = new Color(1, 1, 1, 0f);
                    color[j++] = new Color(1, 1, 1, 0f);
                }
            }
            else
            {
                float dist = 0f;
                for (int k = i; k + 1 != snake.Count; ++k)
                {
                    dist += Vector3.Distance(snake[k + 1], snake[k]);
                }
                color[j++] = new Color(1, 1, 1, dist / fadeDis);
                color[j++] = new Color(1, 1, 1, dist / fadeDis);
            }
        }

        // FromToRotation(up, right) turns the first segment by -90 degrees about z, giving the
        // side direction; for an upward segment that direction is +x.
        Vector3 side = (Quaternion.FromToRotation(Vector3.up, Vector3.right) * (snake[1] - snake[0])).normalized;
        v[0] = snake[0] + side * width;
        v[1] = snake[0] + side * -width;
        vertices[0] = v[0];
        vertices[1] = v[1];
        // uv.x is 0 or 1 across the ribbon; uv.y is the length travelled along the path divided by
        // the total path length.
        uvs[0] = Vector2.zero;
        uvs[1] = new Vector2(1, 0);

        int vertIndex = 2;
        float curLen = 0;
        for (int i = 0; i != snake.Count - 1; ++i)
        {
            // On a final stage, the last vertex pair rises straight up from the previous pair by
            // the segment's length instead of following the diagonal; GenerateLine does the same
            // to the line.
            if (finalController && i + 1 == snake.Count - 1)
            {
                curLen += Vector3.Distance(snake[i + 1], snake[i]);
                vertices[vertIndex] = v[0] + Vector3.up * Vector3.Distance(snake[i + 1], snake[i]);
                vertices[vertIndex + 1] = v[1] + Vector3.up * Vector3.Distance(snake[i + 1], snake[i]);
                uvs[vertIndex] = new Vector2(0, curLen / pathLen);
                uvs[vertIndex + 1] = new Vector2(1, curLen / pathLen);
                vertIndex += 2;
            }
            else
            {

                // The side vector is rotated through the turn. Each new edge vertex is where the
                // line from the previous edge vertex, along this segment, meets a plane through
                // the offset next point. That plane's normal is perpendicular to the next segment,
                // signed by the turn direction.
                Vector3 dir = (snake[i + 1] - snake[i]).normalized;
                curLen += Vector3.Distance(snake[i + 1], snake[i]);

                Vector3 nextDir;
                if (i + 2 < snake.Count)
                {
                    nextDir = (snake[i + 2] - snake[i + 1]).normalized;
                }
                else
                {
                    // The last segment has no next one, so nextDir equals dir and the straight
                    // case below applies.
                    nextDir = (snake[i + 1] - snake[i]).normalized;
                }
                side = Quaternion.FromToRotation(dir, nextDir) * side;
                int flag = Vector3.Dot(Vector3.Cross(dir, nextDir), Vector3.forward) > 0 ? 1 : -1;
                Vector3 normal = Vector3.Cross(Vector3.forward, nextDir).normalized * flag;
                // With no turn the plane is simply perpendicular to the segment.
                if (dir == nextDir)
                {
                    normal = -dir;
                }
                v[0] = GetIntersectWithLineAndPlane(v[0], dir, normal, snake[i + 1] + side.normalized * width);
                v[1] = GetIntersectWithLineAndPlane(v[1], dir, normal, snake[i + 1] + side.normalized * -width);

                vertices[vertIndex] = v[0];
                vertices[vertIndex + 1] = v[1];
                uvs[vertIndex] = new Vector2(0, curLen / pathLen);
                uvs[vertIndex + 1] = new Vector2(1, curLen / pathLen);

                vertIndex += 2;
            }
        }


        // Dropping z gives 2D collider points: even vertices form one outline, odd vertices the
        // other.
        Vector2[] edge1 = new Vector2[vertices.Length / 2];
        Vector2[] edge2 = new Vector2[vertices.Length / 2];
        for (int i = 0; i != snake.Count; ++i)
        {
            edge1[i] = vertices[i * 2];
            edge2[i] = vertices[i * 2 + 1];

        }
        data.edges1 = edge1;
        data.edges2 = edge2;

        data.path_color = color;
        data.path_uv = uvs;
        data.path_triangles = triangles;
        data.path_vertices = vertices;
    }
    /// <summary>
    /// Main thread only. It turns the precomputed arrays into a mesh on target, adds MeshFilter and
    /// MeshRenderer only when missing, and adds two edge colliders.
    /// </summary>
    private static void CreatePathMesh(Data data, GameObject target)
    {
        Mesh mesh = new Mesh();
        mesh.Clear();
        mesh.vertices = data.path_vertices;
        mesh.uv = data.path_uv;
        mesh.triangles = data.path_triangles;
        mesh.colors = data.path_color;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.RecalculateTangents();

        MeshFilter mf = target.GetComponent<MeshFilter>();
        if (mf == null)
        {
            mf = target.AddComponent<MeshFilter>();
        }
        mf.mesh = mesh;
        MeshRenderer mr = target.GetComponent<MeshRenderer>();
        if (mr == null)
        {
            mr = target.AddComponent<MeshRenderer>();
        }
        if (Facade.Instance.NowStage().chinesestyle)
        {
            matPath = Resources.Load<Material>("mat_SnakeStage_Path_shuimo");
        }
        else
        {
            matPath = Resources.Load<Material>("mat_SnakeStage_Path");
        }

        mr.material = matPath;

        // Two new colliders are added on every call; TaskGenerate passes a fresh root each time.
        EdgeCollider2D[] ecs = new EdgeCollider2D[2] { target.AddComponent<EdgeCollider2D>(), target.AddComponent<EdgeCollider2D>() };
        ecs[0].points = data.edges1;
        ecs[1].points = data.edges2;

    }


    /// <summary>
    /// Rotates up by angle degrees about z, so 90 gives (-1, 0) and 45 gives about (-0.707, 0.707).
    /// </summary>
    static Vector2 GetVectorByAngle(float angle)
    {
        return Quaternion.Euler(0, 0, angle) * Vector2.up;
    }

    #region 线的代码
    /// <summary>
    /// Builds a thin line along the path as separate pieces. Around each turn it leaves a gap of
    /// about twice 0.182 units: 0.182 is cut before the corner and another 0.182 after it. Each
    /// piece becomes a four-vertex quad.
    /// </summary>
    private static void GenerateLine(Data data, List<Vector3> snakePosition4Mesh, Vector3 startPosition, bool finalController, int startFadeOut)
    {
        List<Vector3> points = new List<Vector3>(snakePosition4Mesh);
        points.Insert(0, startPosition);
        if (finalController)
        {
            // On a final stage the last point is replaced by one straight above the previous point
            // at the same distance, matching the path mesh.
            points[points.Count - 1] = points[points.Count - 2] + Vector3.up * Vector3.Distance(points[points.Count - 2], points[points.Count - 1]);
        }
        float length = 0.18229166f;

        int i = 0;
        // Each segment longer than length gets a new point length before its far end, and that
        // corner point is pushed length along the next segment. i then jumps by two, so pairs
        // (0,1), (2,3) and so on become pieces. Example: (0,0),(0,1),(1,2) gives a piece ending at
        // (0,0.818) and the next starting near (0.129,1.129).
        while (i != (points.Count - 1))
        {
            if (Vector3.Distance(points[i], points[i + 1]) > length)
            {
                points.Insert(i + 1, points[i + 1] + (points[i] - points[i + 1]).normalized * length);

                //下一点和现在点偏移
                if (i + 3 != points.Count)
                {
                    points[i + 2] = points[i + 2] + (points[i + 3] - points[i + 2]).normalized * length;
                }

                i += 2;
            }
            else
            {
                ++i;
            }
        }

        float width = 0.010416667f;
        // Vertical span of the line, used to turn a vertex height into uv.x between 0 and 1.
        float maxy = points[points.Count - 1].y - points[0].y;

        int vertCount = points.Count * 2;
        int trianglesCount = points.Count / 2 * 6;

        Vector3[] vertices4Mesh = new Vector3[vertCount];//Meish的顶点
        int[] triangles4Mesh = new int[trianglesCount];
        Vector2[] uvs4Mesh = new Vector2[vertCount];

        i = 0;
        int curpos = 0;
        // FromToRotation(up, left) turns dir by +90 degrees about z, so each piece end gets one
        // vertex 0.0104 units to each side of the line.
        for (int j = 0; j + 1 < points.Count; j += 2)
        {
            Vector3 dir = points[j + 1] - points[j];
            dir.Normalize();
            vertices4Mesh[curpos++] = points[j] + Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir * width;
            uvs4Mesh[curpos - 1] = new Vector2((vertices4Mesh[curpos - 1].y - points[0].y) / maxy, 0.0f);
            vertices4Mesh[curpos++] = points[j] + Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir * (-width);
            uvs4Mesh[curpos - 1] = new Vector2((vertices4Mesh[curpos - 1].y - points[0].y) / maxy, 1f);
            vertices4Mesh[curpos++] = points[j + 1] + Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir * width;
            uvs4Mesh[curpos - 1] = new Vector2((vertices4Mesh[curpos - 1].y - points[0].y) / maxy, 0.0f);
            vertices4Mesh[curpos++] = points[j + 1] + Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir * (-width);
            uvs4Mesh[curpos - 1] = new Vector2((vertices4Mesh[curpos - 1].y - points[0].y) / maxy, 1f);

        }

        // Each of the last four vertices is set to the vertex two slots earlier plus extraY
        // upward. The assignments run in this order, so the later ones build on the vertices just
        // moved.
        if (finalController)
        {
            Debug.Log(finalController);
            float extraY = Vector3.Distance(vertices4Mesh[vertices4Mesh.Length - 3], vertices4Mesh[vertices4Mesh.Length - 3 - 2]);
            vertices4Mesh[vertices4Mesh.Length - 3] = vertices4Mesh[vertices4Mesh.Length - 3 - 2] + Vector3.up * extraY;
            vertices4Mesh[vertices4Mesh.Length - 4] = vertices4Mesh[vertices4Mesh.Length - 4 - 2] + Vector3.up * extraY;
            vertices4Mesh[vertices4Mesh.Length - 1] = vertices4Mesh[vertices4Mesh.Length - 1 - 2] + Vector3.up * extraY;
            vertices4Mesh[vertices4Mesh.Length - 2] = vertices4Mesh[vertices4Mesh.Length - 2 - 2] + Vector3.up * extraY;
        }


        i = 0;
        // Two triangles per piece over its four vertices.
        for (int j = 0; j != points.Count / 2; ++j)
        {
            triangles4Mesh[i++] = j * 2 * 2;
            triangles4Mesh[i++] = j * 2 * 2 + 2;
            triangles4Mesh[i++] = j * 2 * 2 + 1;

            triangles4Mesh[i++] = j * 2 * 2 + 3;
            triangles4Mesh[i++] = j * 2 * 2 + 1;
            triangles4Mesh[i++] = j * 2 * 2 + 2;
        }
        // A fresh list is passed because Computer4StageLine inserts the start position into it.
        Color[] line_color = Computer4StageLine(startFadeOut, vertices4Mesh, new List<Vector3>(snakePosition4Mesh), startPosition);

        data.line_color = line_color;
        data.line_triangles = triangles4Mesh;
        data.line_uv = uvs4Mesh;
        data.line_vertices = vertices4Mesh;

    }

    /// <summary>
    /// Main thread only. It puts the line mesh on a new child named "path_line"; the one cached
    /// material gets a black or white tint with alpha 0.17647 depending on the stage style.
    /// </summary>
    public static void CreateLineMesh(Data data, Transform target)
    {
        Mesh meshr = new Mesh
        {
            vertices = data.line_vertices,
            triangles = data.line_triangles,
            colors = data.line_color,
            uv = data.line_uv,
        };
        meshr.RecalculateNormals();
        meshr.RecalculateBounds();
        meshr.RecalculateTangents();

        MeshFilter mfl = new GameObject().AddComponent<MeshFilter>();
        mfl.name = "path_line";
        mfl.mesh = meshr;
        if (matLine == null)
        {
            matLine = Resources.Load<Material>("mat_SnakekStage_Line");
            SnakeStageController.s_snakePathMaterial = matLine;
        }
        if (Facade.Instance.NowStage().chinesestyle)
        {
            matLine.color = new Color(0, 0, 0, 0.17647f);
        }
        else
        {
            matLine.color = new Color(1, 1, 1, 0.17647f);
        }

        mfl.gameObject.AddComponent<MeshRenderer>().material = matLine;
        mfl.transform.SetParent(target.transform);

    }

    /// <summary>
    /// Encodes progress in vertex colors for four-vertex pieces separated by gaps of 2 × 0.182.
    /// Alpha is the distance along the line, gaps included, divided by the turning-point path
    /// length. Red stays 1 before piece startFadeOut and then falls linearly to 0 at alpha 1. The
    /// list argument is modified.
    /// </summary>
    public static Color[] Computer4StageLine(int startFadeOut, Vector3[] v, List<Vector3> snakePosition4Mesh, Vector3 startPosition)
    {
        snakePosition4Mesh.Insert(0, startPosition);
        Color[] colors = new Color[v.Length];
        float totalDistance = 0f;//路径长度
        for (int i = 0; i != snakePosition4Mesh.Count - 1; ++i)
        {
            totalDistance += Vector3.Distance(snakePosition4Mesh[i], snakePosition4Mesh[i + 1]);
        }

        float width = 0.18229166f;

        //开始渐出距离
        float startFadedis = startFadeOut * width * 2;
        for (int i = 0; i < startFadeOut; i++)
        {
            startFadedis += Vector3.Distance(v[i * 4], v[i * 4 + 2]);
        }
        float startFadeRate = startFadedis / totalDistance;
        Debug.Log(startFadeOut);
        for (int i = 0; i != v.Length / 4; ++i)
        {

            // Start distance of piece i: one gap per earlier piece plus the lengths of the earlier
            // pieces, measured from v[j*4] to v[j*4+2].
            float dis = i * width * 2;
            for (int j = 0; j != i; ++j)
            {
                dis += Vector3.Distance(v[j * 4], v[j * 4 + 2]);
            }
            colors[i * 4].a = (dis) / totalDistance;
            colors[i * 4 + 1].a = (dis) / totalDistance;

            dis = (i) * width * 2;
            for (int j = 0; j <= i; ++j)
            {
                dis += Vector3.Distance(v[j * 4], v[j * 4 + 2]);
            }

            colors[i * 4 + 2].a = (dis) / totalDistance;
            colors[i * 4 + 3].a = (dis) / totalDistance;
            // Example: startFadeRate 0.8 and alpha 0.9 give red 1 - 0.1/0.2 = 0.5.
            if (i >= startFadeOut)
            {
                colors[i * 4].r = 1 - (colors[i * 4].a - startFadeRate) / (1 - startFadeRate);
                colors[i * 4 + 2].r = 1 - (colors[i * 4 + 2].a - startFadeRate) / (1 - startFadeRate);
                colors[i * 4 + 1].r = 1 - (colors[i * 4 + 1].a - startFadeRate) / (1 - startFadeRate);
                colors[i * 4 + 3].r = 1 - (colors[i * 4 + 3].a - startFadeRate) / (1 - startFadeRate);
            }
            else
            {
                colors[i * 4].r = 1;
                colors[i * 4 + 2].r = 1;
                colors[i * 4 + 1].r = 1;
                colors[i * 4 + 3].r = 1;
            }
        }

        return colors;
    }

    /// <summary>
    /// Solves point + d·direction on the plane through planePoint with normal planeNormal. Example:
    /// point (0,0,0), direction (0,1,0), normal (0,-1,0) and planePoint (1,2,0) give d = 2 and the
    /// result (0,2,0).
    /// </summary>
    static Vector3 GetIntersectWithLineAndPlane(Vector3 point, Vector3 direct, Vector3 planeNormal, Vector3 planePoint)
    {
        float d = Vector3.Dot(planePoint - point, planeNormal) / Vector3.Dot(direct.normalized, planeNormal);
        return d * direct.normalized + point;
    }
    #endregion
}

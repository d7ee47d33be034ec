/*
 * Builds one vertical line stage from timed configuration entries by simulating a marker whose
 * height rises at upSpeed in every motion state, so height maps linearly to time. Generate walks
 * the entries in order and steps the marker through Move's up, sprint and turn states, recording a
 * centre-line hit point for each input entry and positions for revive, crown and diamond entries.
 * It then spawns beat points, which GenerateBeatPoints groups when close, gives each a player
 * direction, mirrors crowns and diamonds onto the side that direction implies, adds revive tips
 * and a transition door, and finally builds the connecting line mesh.
 */
using System.Collections.Generic;
using UnityEngine;
public class LineStageGenerate : MonoBehaviour
{
    /// <summary>
    /// Gap in seconds kept before endTime in a non-final stage: the simulation stops at endTime
    /// minus this, and the stage is rejected when the last input not later than endTime falls
    /// within this gap of it.
    /// </summary>
    public const float tranisitionOffsetTime = 0.4f;
    /// <summary>
    /// Added to each input time that Generate processes before its cutoff; the shifted values are
    /// written back into the caller's list, so they stay after the call.
    /// </summary>
    public static float s_lineOffset = 0.0f;
    /// <summary>
    /// Tint given to the sprite of each beat point that ends up inside a merged group.
    /// </summary>
    static Color comboBeatPointColor = new Color(1, 0, 0.8470589f, 1);
    /// <summary>
    /// 数据
    /// </summary>
    public class Data
    {
        public bool failed;
        public Vector2[] hitPoints;
        public Vector3[] mesh_ver;
        public Color[] mesh_color;
        public int[] mesh_trianglesNum;
        public Vector2[] mesh_uv;
        public Vector2 startPosition;
        public Vector2 endPosition;
        public Vector2[] crownPosition;
        public Vector2[] diamondPosition;
        public float[] itp;
        public float[] reviveTimePoints;
        public Vector2[] revivePosition;
        public BreakLineStageController.MoveType[] reviveMoveType;
        public int[] reviveDir;
        public float[] revivePathTimeCount;
        public float[] itps;
        public float[] beatLen;
        public bool[] merge;
    }

    /// <summary>
    /// Controller prefab, loaded from Resources on the first Generate call and reused afterwards.
    /// </summary>
    static GameObject pfbBLSC;
    /// <summary>
    /// Line material, reloaded by every GenerateMesh call according to the current stage's style.
    /// </summary>
    static Material matLine;
    /// <summary>
    /// 构建线条关卡
    /// </summary>
    /// <param name="startTime">开始时间</param>
    /// <param name="endTime">线结束时间</param>
    /// <param name="timePointConfigList">时间点配置列表</param>
    /// <param name="y">原点高度</param>
    /// <param name="finalController">是否是最后控制</param>
    /// <param name="mergeDis">合并距离</param>
    /// <param name="endY">结束时的位置节点</param>
    /// <returns></returns>
    public static BreakLineStageController Generate(float startTime, float endTime,List<LineRecord.TimePointConfig> timePointConfigList,float y,bool finalController, float mergeDis, GameObject pfbPointGO, GameObject pfbTransitionDoor, GameObject pfbDiamond, GameObject pfbCrown,ref float endY, GameObject pfbRevivePoint)
    {
        if (pfbBLSC == null)
        {
            pfbBLSC = Resources.Load<GameObject>("pfb_BLSC");
        }
        BreakLineStageController ret = Instantiate(pfbBLSC).GetComponent<BreakLineStageController>();
        // The controller's position field is set first and then copied to its transform, so both
        // agree on the origin height y.
        ret.position.y = y;
        ret.transform.position = ret.position;
        ret.finalController = finalController;
        ret.xOffset = 0;
        //设置原点时间
        ret.startTimePoint = startTime;
        // Centre line x: hit points sit on it, sprints end on reaching it and turns are measured
        // from it.
        float xIn = 0;
        // Motion parameters come from the prefab's controller, so tuning them on the prefab
        // changes the generated layout.
        float sprintSpeed = ret.sprintSpeed;
        float sprintAngle = ret.sprintAngle;
        float upSpeed = ret.upSpeed;
        float pathRunTime = ret.pathRunTime;
        AnimationCurve turnXPath = ret.turnXPath;
        float pathLenX = ret.pathLenX;
        // Multiplier applied to the sprint direction when the next sprint reaches the centre line;
        // set to -1 for a merged hit so the following turn goes the other way, then reset to 1 by
        // Move.
        int hitDir4HitLine = 1;

        List<Vector2> crownPosition = new List<Vector2>();
        List<Vector2> diamondPosition = new List<Vector2>();
        // Per diamond, the index of the hit point it belongs to: the hit recorded at the same
        // entry, or else the index the next hit will take, which may never be filled.
        List<int> diamondPointNumLink = new List<int>();
        List<float> inputTimePoints = new List<float>();
        List<float> reviveTimePoints = new List<float>();
        List<float> revivePathTimeCount = new List<float>();
        List<Vector2> revivePosition = new List<Vector2>();
        List<Vector2> reviveTriggerPoint = new List<Vector2>();
        // Per revive trigger, the index into linePositions of the hit point it follows, or -1 when
        // the revive came before any hit.
        List<int> reviveTriggerPointLink = new List<int>();
        List<BreakLineStageController.MoveType> reviveMoveType = new List<BreakLineStageController.MoveType>();
        List<int> reviveDir = new List<int>();
        List<float> reviveTriggerTimePoint = new List<float>();
        List<Vector2> linePositions = new List<Vector2>();
        //slope系数*朝向=正数
        Vector2 sprintDirection = Quaternion.Euler(0, 0, sprintAngle) * Vector3.right;
        // Scales the direction so its y component is 1. For example, 45 degrees gives (0.707,
        // 0.707), which becomes (1, 1), so sprint height rises at exactly upSpeed while x moves at
        // the x component times sprintSpeed.
        sprintDirection.x /= sprintDirection.y;
        sprintDirection.y = 1;

        float startPointTime = startTime; //当前原点
        // Index of the first entry at or after startTime; the simulation starts from it.
        int j = 0;
        for(;j != timePointConfigList.Count; j++)
        {
            if (timePointConfigList[j].time >= startTime)
            {
                break;
            }
        }
        // Time at which the simulation stops: one second past the last entry for the final stage,
        // otherwise recomputed below.
        float lastTime = finalController ? timePointConfigList[timePointConfigList.Count - 1].time + 1 : timePointConfigList[timePointConfigList.Count - 1].time;
        //如果不是最后一段剧情，那么靠记录去获取下一个时间点
        if (!finalController)
        {
            // Finds the last input entry not later than endTime; if there is none, lastTime keeps
            // the last entry's time.
            for (int i = j + 1; i < timePointConfigList.Count; i++)
            {
                if (timePointConfigList[i].input)
                {
                    if (timePointConfigList[i].time > endTime)
                        break;
                    lastTime = timePointConfigList[i].time;
                }
            }
            // Example: endTime 10 with the last input at 9.7 leaves 0.3, which is not more than
            // 0.4, so the stage is discarded and null returned. With the last input at 9.5, the
            // simulation instead runs to 9.6.
            if (endTime - lastTime <= tranisitionOffsetTime)
            {
                Debug.LogError("小于最小转换距离");
                Destroy(ret.gameObject);
                return null;
            }
            lastTime = endTime - tranisitionOffsetTime;
        }
        // Shifts input entries before lastTime by s_lineOffset; the list holds structs, so each
        // one is copied, changed and stored back.
        for(int i = j; i != timePointConfigList.Count; i++)
        {
            if (timePointConfigList[i].time >= lastTime)
            {
                break;
            }
            if (timePointConfigList[i].input)
            {
                var v = timePointConfigList[i];
                v.time += s_lineOffset;
                timePointConfigList[i] = v;
            }
        }

        // The marker starts rising straight up from the origin with l_r = -1, so the first input
        // flips it to 1.
        BreakLineStageController.MoveType moveDir = BreakLineStageController.MoveType.Up;
        bool finish = false;
        //运动状态数据
        
        Vector3 position = ret.position;
        int l_r = -1;
        float pathTimeCount = 0;
        int index = j;
        // Each pass advances the marker to the current entry's time, then records what that entry
        // marks; the loop ends through the break further down.
        do
        {
            float moveTime = timePointConfigList[index].time - startPointTime;
            // Move returns true whenever it changes state partway through the interval and leaves
            // the rest in moveTime, so looping until false spends the whole interval across state
            // changes.
            while (Move(ref moveTime, upSpeed, sprintSpeed, xIn, pathRunTime, turnXPath, pathLenX, sprintDirection, ref moveDir, 
                ref position, ref l_r, ref hitDir4HitLine, ref pathTimeCount))
            {
            }
            if (timePointConfigList[index].input)
            {
                Vector2 pos = new Vector2();
                // Time for the coming sprint, which runs in direction -l_r, to reach xIn from the
                // current x. Example: x -2, xIn 0, l_r -1 and sprint x speed 4 give 0.5, so the
                // hit point sits 0.5 times upSpeed above the marker, where that sprint will cross
                // the centre line.
                float detaTime = (xIn - position.x) / (sprintDirection.x * sprintSpeed * -l_r);
                pos.x = xIn;
                pos.y = position.y + sprintDirection.y * upSpeed * detaTime;
                linePositions.Add(pos);
                inputTimePoints.Add(timePointConfigList[index].time);
                // A hit close in time to a neighbouring input is flagged so its turn goes back
                // toward the side the sprint came from instead of continuing past the centre line.
                if (CheckMerge(timePointConfigList, index, upSpeed, mergeDis))
                {
                    hitDir4HitLine = -1;
                }
                // The new sprint heads away from the previous side, and turn timing restarts.
                l_r = -l_r;
                moveDir = BreakLineStageController.MoveType.Sprint;
                pathTimeCount = 0;
            }

            if (timePointConfigList[index].revive)
            {
                // A revive entry snapshots the position, motion state, direction and turn progress
                // at this time.
                reviveTimePoints.Add(timePointConfigList[index].time);
                revivePosition.Add(position);
                reviveMoveType.Add(moveDir);
                reviveDir.Add(l_r);
                revivePathTimeCount.Add(pathTimeCount);
                //存储上一个触发点的
                if (linePositions.Count == 0)
                {
                    reviveTriggerPoint.Add(position);
                    reviveTriggerTimePoint.Add(timePointConfigList[index].time);
                    reviveTriggerPointLink.Add(-1);
                }
                else
                {
                    reviveTriggerPoint.Add(linePositions[linePositions.Count - 1]);
                    // Height rises at upSpeed in every state, so the trigger time is recovered
                    // from height. Example: origin y 0, startTime 2, hit at y 15 and upSpeed 5
                    // give 5.
                    reviveTriggerTimePoint.Add(startTime + (reviveTriggerPoint[reviveTriggerPoint.Count - 1].y - y) / upSpeed);
                    reviveTriggerPointLink.Add(linePositions.Count - 1);

                }
            }

            if (timePointConfigList[index].crown)
            {
                crownPosition.Add(position);
            }
            if (timePointConfigList[index].diamond)
            {
                diamondPosition.Add(position);
                // A diamond on an input entry links to the hit just added; otherwise it links to
                // the index the next hit will take.
                diamondPointNumLink.Add((timePointConfigList[index].input ? inputTimePoints.Count - 1 : inputTimePoints.Count));
            }
            startPointTime = timePointConfigList[index].time;
            
            //去往定位时间点
            if (index + 1 == timePointConfigList.Count || timePointConfigList[index + 1].time > lastTime)
            {
                // Last entry before the cutoff: the marker runs on to lastTime, so the final
                // position, and with it endY and the line end, covers the full stage.
                float remainTime = lastTime - startPointTime;
                while (Move(ref remainTime, upSpeed, sprintSpeed, xIn, pathRunTime, turnXPath, pathLenX, sprintDirection, ref moveDir, 
                    ref position, ref l_r, ref hitDir4HitLine, ref pathTimeCount))
                {
                }
                break;
            }
            index++;

        } while (!finish);
        // Returned to the caller through endY as the stage's top height.
        endY = position.y;
        //关卡节点
        Transform tBS = new GameObject("LINE_STAGE").transform;
        // The new root takes the beat points, groups, tips, crowns, diamonds and door as children,
        // and later carries the line mesh itself.
        tBS.localPosition = Vector3.zero;
        ret.inputTimePoints = inputTimePoints.ToArray();
        ret.revivePathTimeCount = revivePathTimeCount.ToArray();
        ret.revivePosition = revivePosition.ToArray();
        ret.reviveMoveType = reviveMoveType.ToArray();
        ret.reviveTimePoints = reviveTimePoints.ToArray();
        ret.reviveDir = reviveDir.ToArray();
        ret.reviveTriggerPoint = reviveTriggerPoint.ToArray();
        ret.reviveTriggerTimePoint = reviveTriggerTimePoint.ToArray();
        if(!ret.finalController)
        {
            // Non-final stages get a transition door at the top of the path on the centre line,
            // since xOffset was set to 0 above.
            GameObject 转换机 = Instantiate(pfbTransitionDoor);
            转换机.transform.SetParent(tBS);
            转换机.layer = LayerMask.NameToLayer("LineStage");
            转换机.transform.position = new Vector3(ret.xOffset, position.y, 0);
            转换机.transform.localScale = new Vector3(1.5f, 1.5f, 0f);
        }

        //打击点
        List<BeatPoint> beatPointList = new List<BeatPoint>();
        // Spawns a beat point per hit under the root, merges close runs, and returns the vertex
        // list for the line mesh.
        var verticesSelf4Move = GenerateBeatPoints(linePositions, mergeDis, pfbPointGO, tBS, ret.position, xIn, position, beatPointList);
        // Player direction alternates starting at -1 and flips after each point whose HitDir is 1.
        // After the loop, hitDir holds the direction beyond the last point, used for diamonds with
        // no later hit.
        int hitDir = -1;
        for (int i = 0; i != beatPointList.Count; i++)
        {
            beatPointList[i].playerDir = hitDir;
            if (beatPointList[i].HitDir == 1)
            {
                hitDir = -hitDir;
            }
        }
        
        //复活点
        List<RevivePointTips> revivePointTips = new List<RevivePointTips>();
        // Revive tips are made only when a prefab is given; without one, ret.revivePointTips is
        // not assigned here.
        if (pfbRevivePoint != null)
        {
            //生成提示
            for (int i = 0; i != ret.reviveTriggerPoint.Length; i++)
            {
                //生成游戏物体
                GameObject goRP = Instantiate(pfbRevivePoint);
                goRP.name = "ReviveTrigger—" + i;
                goRP.transform.SetParent(tBS);
                bool valid = false;
                int dir = 0;
                Vector2 pos = ret.reviveTriggerPoint[i];
                //查询上一个节点
                if (reviveTriggerPointLink[i] != -1)
                {
                    // A trigger after a hit is valid and faces opposite to that hit's player
                    // direction.
                    valid = true;
                    dir = -beatPointList[reviveTriggerPointLink[i]].playerDir;
                }
                else
                {
                    // A trigger before any hit faces +1 and is moved onto the centre line.
                    dir = 1;
                    pos.x = xIn;
                }
                var rpt = goRP.GetComponent<RevivePointTips>();
                rpt.Init(valid, dir, pos, true);
                revivePointTips.Add(rpt);
            }
            ret.revivePointTips = revivePointTips.ToArray();
        }
        
        //皇冠
        if(pfbCrown != null)
        {
            //皇冠也进一步修正
            int indexCrown = crownPosition.Count - 1;
            // Crowns and beat points are walked together from the top down. Each beat point below
            // the current crown fixes that crown and moves on to the next crown down, so crowns
            // below every beat point keep their original x.
            if (indexCrown >= 0)
            {
                for (int i = beatPointList.Count - 1; i != -1; i--)
                {
                    if (beatPointList[i].transform.position.y < crownPosition[indexCrown].y)
                    {
                        // Uses the first beat point above the crown, or the top point when none
                        // lies above, and puts the crown on that point's side at its original
                        // distance from the centre. Example: xIn 0, crown x -1.2 and playerDir 1
                        // give x 1.2.
                        int indexPointWithDir = i;
                        if(i != beatPointList.Count -1)
                        {
                            indexPointWithDir++;
                        }
                        float age = Mathf.Abs(crownPosition[indexCrown].x - xIn);
                        var vv = crownPosition[indexCrown];
                        vv.x = xIn + beatPointList[indexPointWithDir].playerDir * age;
                        crownPosition[indexCrown] = vv;
                        indexCrown--;
                        if (indexCrown < 0)
                            break;
                    }
                }
                // Crowns are created only when at least one crown entry exists.
                CreateCrown(ret, crownPosition, pfbCrown, tBS);
            }
        }
        
        //钻石
        for (int i = 0; i != diamondPosition.Count; i++)
        {
            // Mirrors each diamond onto its linked hit's player side at the same distance from the
            // centre line, or uses the direction after the last hit when its link is past the end.
            // This runs even without a diamond prefab.
            float age = 0;
            if (diamondPosition[i].x < xIn)
            {
                age = xIn - diamondPosition[i].x;
            }
            else
            {
                age = diamondPosition[i].x - xIn;
            }
            int diamondDir = diamondPointNumLink[i] < beatPointList.Count ? beatPointList[diamondPointNumLink[i]].playerDir : hitDir;
            diamondPosition[i] = new Vector2(xIn + diamondDir * age, diamondPosition[i].y);
        }
        if (pfbDiamond != null)
        {
            
            CreateDiamond(ret, diamondPosition, pfbDiamond, tBS);
        }
        
        // Adds the line mesh components to the root itself.
        GenerateMesh(verticesSelf4Move, tBS.gameObject);
        
        ret.beatPointsParent = tBS;
        return ret;
    }
    

    /// <summary>
    /// 计算mesh数据
    /// </summary>
    /// <param name="halfWidth"></param>
    /// <param name="finalController"></param>
    /// <returns></returns>
    static void GetMeshData(Data data, float halfWidth, bool finalController)
    {

    }
    /// <summary>
    /// 生成线条
    /// </summary>
    /// <param name="points"></param>
    /// <param name="halfWidth"></param>
    /// <param name="finalController"></param>
    /// <returns></returns>
    static Mesh GenerateLine(List<Vector3> points, float halfWidth, bool finalController)
    {
        // Total height of the path; each vertex's u coordinate is its height above the first point
        // divided by this.
        float maxY = points[points.Count - 1].y - points[0].y;

        //计算mesh材料
        //mesh
        Mesh mesh = new Mesh();
        //顶点数
        int verLen = points.Count * 2;
        //三角形数量（= (顶点数/2) * 2 * 3）
        int triNum = points.Count / 2 * 6;
        // Points are consumed in pairs, each giving one quad of four vertices, so only the span
        // inside a pair is drawn and nothing joins one pair to the next.
        Vector3[] localPoints = new Vector3[verLen];
        int[] tris = new int[triNum];
        Vector2[] uvList = new Vector2[verLen];
        int ii = 0;
        for (int i = 0; i + 1 < points.Count; i = i + 2)
        {
            Vector3 dir = points[i + 1] - points[i];
            dir.Normalize();
            // Rotating up onto left is a 90-degree turn about z, so each offset is perpendicular
            // to the segment. The +halfWidth side gets v 0 and the -halfWidth side v 1.
            localPoints[ii++] = (points[i] + Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir * halfWidth);
            uvList[ii - 1] = new Vector2((localPoints[ii - 1].y - points[0].y) / maxY, 0);
            localPoints[ii++] = (points[i] + Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir * -halfWidth);
            uvList[ii - 1] = new Vector2((localPoints[ii - 1].y - points[0].y) / maxY, 1);
            localPoints[ii++] = (points[i + 1] + Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir * halfWidth);
            uvList[ii - 1] = new Vector2((localPoints[ii - 1].y - points[0].y) / maxY, 0);
            localPoints[ii++] = (points[i + 1] + Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir * -halfWidth);
            uvList[ii - 1] = new Vector2((localPoints[ii - 1].y - points[0].y) / maxY, 1);
        }

        if (finalController)
        {
            //以最后一个节点为基础，向上生成一段
            //最后一个节点与倒数第二个节点的距离
            float raydis = Vector3.Distance(localPoints[localPoints.Length - 3], localPoints[localPoints.Length - 3 - 2]);

            localPoints[localPoints.Length - 3] = localPoints[localPoints.Length - 3 - 2] + Vector3.up * raydis;
            localPoints[localPoints.Length - 4] = localPoints[localPoints.Length - 4 - 2] + Vector3.up * raydis;

        }
        ii = 0;
        // Each quad with base b = 4i is split into two triangles that share the diagonal from b+1
        // to b+2.
        for (int i = 0; i != points.Count / 2; i++)
        {
            tris[ii++] = (i * 2 * 2);
            tris[ii++] = (i * 2 * 2 + 2);
            tris[ii++] = (i * 2 * 2 + 1);

            tris[ii++] = (i * 2 * 2 + 3);
            tris[ii++] = (i * 2 * 2 + 1);
            tris[ii++] = (i * 2 * 2 + 2);

        }
        mesh.vertices = localPoints;
        mesh.triangles = tris;
        mesh.uv = uvList;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.RecalculateTangents();
        return mesh;
    }

    /// <summary>
    /// 生成mesh
    /// </summary>
    /// <param name="linePosition4Mesh"></param>
    /// <param name="target"></param>
    static void GenerateMesh(List<Vector3> linePosition4Mesh, GameObject target)
    {
        // An empty list gives no mesh and leaves target without renderer components.
        if (linePosition4Mesh == null || linePosition4Mesh.Count == 0)
        {
            return;
        }
        Mesh draw = null;

        float meshLength = 1.5f;

        // Two vertices are prepended so the first pair becomes a lead-in segment rising 1.5 units
        // to the start. Example: start (0, 4) gives the pairs ((0, 2.5), (0, 4.00015)) and ((0,
        // 4), first beat bottom).
        linePosition4Mesh.Insert(0, linePosition4Mesh[0]);
        linePosition4Mesh.Insert(0, linePosition4Mesh[0] + Vector3.down * 1.5f);
        linePosition4Mesh[1] = linePosition4Mesh[1] + Vector3.up * meshLength * 0.0001f;
        // A half width of 0.15 gives a strip 0.3 units wide.
        draw = GenerateLine(linePosition4Mesh, 0.15f, false);

        int len = draw.vertices.Length;

        // Colours start all zero and only alpha is set. It is 1 everywhere except the two vertices
        // at each end, which fades the lead-in bottom and the last segment's top to transparent.
        Color[] arrColor = new Color[len];
        for (int i = 0; i != len; i++)
        {
            arrColor[i].a = 1;
        }
        arrColor[0].a = 0;
        arrColor[1].a = 0;
        arrColor[len - 1].a = 0;
        arrColor[len - 0 - 2].a = 0;
        draw.colors = arrColor;
        target.AddComponent<MeshFilter>().mesh = draw;
        MeshRenderer meshRenderer4Mesh = target.AddComponent<MeshRenderer>();
        meshRenderer4Mesh.receiveShadows = false;
        // Material chosen by the current stage's chinesestyle flag.
        if (Facade.Instance.NowStage().chinesestyle)
        {
            matLine = Resources.Load<Material>("mat_default_lineStage_shuimo");
        }
        else
        {
            matLine = Resources.Load<Material>("mat_default_lineStage");
        }
        meshRenderer4Mesh.sharedMaterial = matLine;
    }

    /// <summary>
    /// 计算打击点数据
    /// </summary>
    /// <param name="mergeDis"></param>
    /// <param name="defaultLen"></param>
    static void ComputeBeatPoints(Data data, float mergeDis, float defaultLen)
    {
        data.merge = new bool[data.hitPoints.Length];
        data.beatLen = new float[data.hitPoints.Length];
        Vector2[] tmpVector = data.hitPoints;
        for (int i = 0; i != tmpVector.Length - 1; i++)
        {

        }
    }

    /// <summary>
    /// 生成打击点
    /// </summary>
    /// <param name="hitPoints"></param>
    /// <param name="mergeDis"></param>
    /// <param name="pfbPointGO"></param>
    /// <param name="target"></param>
    /// <param name="startPosition"></param>
    /// <param name="xOffset"></param>
    /// <param name="endPosition"></param>
    /// <param name="points"></param>
    static List<Vector3> GenerateBeatPoints(List<Vector2> hitPoints,float mergeDis, GameObject pfbPointGO, Transform target, Vector3 startPosition , float xOffset, Vector3 endPosition, List<BeatPoint> points)
    {
     
        int mergeIndex = -1;
        //合并点
        GameObject goParent = null;
        List<Transform> compoundPoints = new List<Transform>();
        
        // Each hit gets its own point under target, named by its index; the grouping pass finds
        // points again by these names.
        for (int i = 0; i != hitPoints.Count; i++)
        {
            GameObject go = Instantiate(pfbPointGO, target);
            go.transform.position = hitPoints[i];
            go.name = i.ToString();
            var point = go.GetComponent<BeatPoint>();
            points.Add(point);
            point.SetLen(mergeDis);
        }
        // A run of consecutive points, each less than mergeDis above the previous, becomes one
        // group whose name records its first and last index. Example: heights 0, 0.5, 0.8 and 3
        // with mergeDis 1 give a single group 0-2 and leave point 3 alone.
        for (int i = 0; i != points.Count - 1; i++)
        {
            points[i].name = (i).ToString();
            //合并的条件仅仅是往上而已
            if (hitPoints[i + 1].y - hitPoints[i].y < mergeDis)
            {
                if (mergeIndex == -1)
                {
                    mergeIndex = i;
                    goParent = new GameObject();
                    compoundPoints.Add(goParent.transform);
                    // The group starts under its first point only to take that point's position;
                    // the next pass moves it to target.
                    goParent.transform.SetParent(points[mergeIndex].transform);
                    goParent.transform.position = points[mergeIndex].transform.position;
                    goParent.name = mergeIndex.ToString() + "-" + (i + 1).ToString();
                }
                else
                {
                    goParent.name = mergeIndex.ToString() + "-" + (i + 1).ToString();
                }
            }
            else
            {
                mergeIndex = -1;
            }
        }

        //合并的在这里进行合并
        foreach (Transform tl in compoundPoints)
        {
            // Each member of the named range is found by its index name among target's children
            // and moved under the group.
            string[] section = tl.name.Split('-');
            int star = int.Parse(section[0]);
            int end = int.Parse(section[1]);
            // parent.parent is target, because the group was placed under a point that sits under
            // target.
            tl.SetParent(tl.parent.parent);
            tl.SetSiblingIndex(GetIndex(target, section[0]));//确保复合打击点在他们中最远的那个的地方
            for (int i = star; i != end + 1; i++)
            {
                Transform find = target.Find(i.ToString());
                find.SetParent(tl);
                // Tints the first child sprite of each merged point.
                find.GetChild(0).GetComponent<SpriteRenderer>().color = comboBeatPointColor;
            }
            tl.gameObject.AddComponent<BeatPointGroup>().ReLayout(mergeDis);
        }

        // Vertices come in pairs: the start, then for each direct child of target in sibling order
        // the bottom and top of its collider, then the end. GenerateLine draws each pair as a
        // strip, so the line fills the gaps between points.
        List<Vector3> linePosition4Mesh = new List<Vector3>();
        linePosition4Mesh.Add(new Vector3(xOffset, startPosition.y));
        for (int i = 0; i != target.childCount; i++)
        {
            var v3 = target.GetChild(i);
            BeatPoint bp = v3.GetComponent<BeatPoint>();
            if (bp != null)
            {
                // Edges are pulled in by 0.02, so the strip reaches slightly inside each point's
                // collider.
                linePosition4Mesh.Add(bp.transform.position - new Vector3(0, bp.GetComponent<Collider2D>().bounds.size.y / 2 - 0.02f, 0));
                linePosition4Mesh.Add(bp.transform.position + new Vector3(0, bp.GetComponent<Collider2D>().bounds.size.y / 2 - 0.02f, 0));
            }
            else
            {
                // A group spans its first child's bottom to its last child's top; children with
                // neither component, such as the transition door, add nothing.
                var groupBP = v3.GetComponent<BeatPointGroup>();

                if (groupBP != null)
                {
                    linePosition4Mesh.Add(groupBP.transform.GetChild(0).position - new Vector3(0, groupBP.transform.GetChild(0).GetComponent<Collider2D>().bounds.size.y / 2 - 0.02f, 0));
                    linePosition4Mesh.Add( groupBP.transform.GetChild(groupBP.transform.childCount - 1).position + new Vector3(0, groupBP.transform.GetChild(groupBP.transform.childCount - 1).GetComponent<Collider2D>().bounds.size.y / 2 - 0.02f, 0));
                }

            }
        }
        linePosition4Mesh.Add(new Vector3(xOffset, endPosition.y));
        return linePosition4Mesh;



    }

    /// <summary>
    /// 创建皇冠
    /// </summary>
    /// <param name="stageController"></param>
    /// <param name="crownPosition"></param>
    /// <param name="pfbCrown"></param>
    /// <param name="target"></param>
    static void CreateCrown(StageController stageController,List<Vector2> crownPosition,GameObject pfbCrown, Transform target)
    {
        // Replaces the controller's crowns array with one new crown per position, parented to
        // target.
        stageController.crowns = new Crown[crownPosition.Count];
        for (int i = 0; i != crownPosition.Count; i++)
        {

            stageController.crowns[i] = Instantiate(pfbCrown).GetComponent<Crown>();
            stageController.crowns[i].transform.parent = target;
            stageController.crowns[i].transform.position = crownPosition[i];
        }
    }

    /// <summary>
    /// 创建钻石
    /// </summary>
    /// <param name="stageController"></param>
    /// <param name="diamondPosition"></param>
    /// <param name="pfbDiamond"></param>
    /// <param name="target"></param>
    static void CreateDiamond(StageController stageController, List<Vector2> diamondPosition, GameObject pfbDiamond, Transform target)
    {
        // Replaces the controller's diamonds array with one new diamond per position, parented to
        // target.
        stageController.diamonds = new Diamond[diamondPosition.Count];
        for (int i = 0; i != diamondPosition.Count; i++)
        {
            stageController.diamonds[i] = Instantiate(pfbDiamond).GetComponent<Diamond>();
            stageController.diamonds[i].transform.parent = target;
            stageController.diamonds[i].transform.position = diamondPosition[i];
        }
    }

    /// <summary>
    /// 获取索引
    /// </summary>
    /// <param name="target"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    static int GetIndex(Transform target, string name)
    {
        // Linear search of direct children by exact name; returns -1 when absent.
        for(int i = 0; i != target.childCount; i++)
        {
            if(target.GetChild(i).name == name)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 运动状态描述
    /// </summary>
    static bool Move(ref float deltaTime,
        float upSpeed,
        float sprintSpeed,
        float xOffset,
        float pathRunTime,
        AnimationCurve turnXPath,
        float pathLenX,
        Vector2 sprintDirection,
        ref BreakLineStageController.MoveType moveType,
        ref Vector3 position,
        ref int l_r,
        ref int hitDir4HitLine,
        ref float pathTimeCount)
    {
        // Advances one motion state by deltaTime. False means the whole interval was spent in the
        // current state; true means the state changed partway and deltaTime now holds the unspent
        // remainder.
        switch (moveType)
        {
            case BreakLineStageController.MoveType.Up:
                {
                    // Up changes height only and always uses the whole interval.
                    position.y += deltaTime * upSpeed;
                    break;
                }
            case BreakLineStageController.MoveType.Sprint:
                {
                    // Sprint moves diagonally in direction l_r until it would pass the centre
                    // line.
                    float xPosition = position.x + sprintDirection.x * sprintSpeed * deltaTime * l_r;

                    //这个节点处于修正逻辑中，优先处理
                    if (l_r < 0 ? xPosition < xOffset : xPosition > xOffset)
                    {
                        //该判断后应该不存在误差
                        float timeCount = (xOffset - position.x) / (sprintDirection.x * sprintSpeed * l_r);
                        // Stops exactly on the centre line; example: x -2, l_r 1 and x speed 4
                        // give timeCount 0.5. The turn then goes with l_r times hitDir4HitLine,
                        // and the merge flag is consumed.
                        position.x += sprintDirection.x * sprintSpeed * timeCount * l_r;
                        position.y += sprintDirection.y * upSpeed * timeCount;
                        l_r = l_r * hitDir4HitLine;
                        hitDir4HitLine = 1;
                        moveType = BreakLineStageController.MoveType.Turn;
                        deltaTime -= timeCount;
                        return true;
                    }
                    else
                    {
                        position.x += sprintDirection.x * sprintSpeed * deltaTime * l_r;
                        position.y += sprintDirection.y * upSpeed * deltaTime;
                    }
                    break;
                }
            case BreakLineStageController.MoveType.Turn:
                {
                    // Turn sets x from turnXPath scaled by pathLenX on side l_r while height keeps
                    // rising, for pathRunTime seconds.
                    pathTimeCount += deltaTime;
                    if (pathTimeCount > pathRunTime)
                    {
                        // Only the part of the interval up to pathRunTime is used. Example:
                        // pathRunTime 0.3, a count of 0.25 and deltaTime 0.1 use 0.05 and return
                        // 0.05 for the Up state.
                        float detaTime = deltaTime - (pathTimeCount - pathRunTime);
                        position.y += upSpeed * detaTime;
                        position.x = turnXPath.Evaluate(1) * l_r * pathLenX + xOffset;
                        pathTimeCount = 0;
                        moveType = BreakLineStageController.MoveType.Up;
                        deltaTime -= detaTime;
                        return true;
                    }
                    else
                    {
                        position.y += upSpeed * deltaTime;
                        position.x = turnXPath.Evaluate(pathTimeCount / pathRunTime) * l_r * pathLenX + xOffset;
                    }
                    break;
                }
        }
        return false;
    }

    /// <summary>
    /// 检查该时间点能不能合并，优化掉一行打击点。
    /// </summary>
    /// <param name="timePointConfigList"></param>
    /// <param name="i"></param>
    static bool CheckMerge(List<LineRecord.TimePointConfig> timePointConfigList, int i, float upSpeed, float mergeDis)
    {
        //检查他与前后指定范围内的打击点能否合并
        int index = GetNextInputTimeIndex(timePointConfigList, i);
        // The lookup returns i itself when no later input exists, so that case fails this test;
        // the earlier-input check below works the same way.
        if (index != i &&
            timePointConfigList[index].time - timePointConfigList[i].time <= mergeDis / upSpeed)
        {
            return true;
        }
        index = GetPreInputTimeIndex(timePointConfigList, i);
        if (index != i &&
            timePointConfigList[i].time - timePointConfigList[index].time <= mergeDis / upSpeed)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 获取前一个打击时间点index
    /// </summary>
    /// <param name="timePointConfigList"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    static int GetPreInputTimeIndex(List<LineRecord.TimePointConfig> timePointConfigList, int index)
    {
        // Returns index itself when no earlier input exists.
        int result = index;
        for (int i = index - 1; i != -1; i--)
        {
            if (timePointConfigList[i].input)
            {
                return i;
            }
        }
        return result;

    }
    /// <summary>
    /// 获取下一个打击时间点index
    /// </summary>
    /// <param name="timePointConfigList"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    static int GetNextInputTimeIndex(List<LineRecord.TimePointConfig> timePointConfigList, int index)
    {
        // Returns index itself when no later input exists.
        int result = index;
        for (int i = index + 1; i != timePointConfigList.Count; i++)
        {
            if (timePointConfigList[i].input)
            {
                return i;
            }
        }
        return result;
    }
}

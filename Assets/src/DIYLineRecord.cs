/*
 * Builds stage layouts from a text list of beat times, through editor context menus.
 * LoadTimePoints and LoadTimePointConfig parse timePointsAsset into plain times or tagged
 * TimePointConfig entries. The build methods then step a stage controller through the clip (a
 * break-line, jump or snake controller). At each tagged time they record positions for inputs,
 * revives, diamonds, rotations and restarts, spawn prefabs under target, and write the arrays back
 * onto the controller. LoadLineStage and LoadSnakeStage reload the config themselves. CheckMerge,
 * its index helpers and CreatePoint4JumpStage instead read whatever timePointConfigList the last
 * load left behind.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using Random = UnityEngine.Random;
public class DIYLineRecord : LineRecord
{
    /// <summary>
    /// Parent of everything these methods generate; each build starts by clearing its children, so
    /// only the latest build remains under it.
    /// </summary>
    public Transform target;

    /// <summary>
    /// Supplies the point positions that CreatePoint4JumpStage lays its jump points, enemies and
    /// walls on.
    /// </summary>
    public MusicLineData data;

    public bool record;

    /// <summary>
    /// Plain beat times filled by LoadTimePoints, each shifted by offsetTime; CreatePoint4JumpStage
    /// copies them into the controller's input times.
    /// </summary>
    public List<float> timePoints;

    /// <summary>
    /// Source text with one entry per line: a time, then optional tab-separated tags. Empty lines
    /// and lines starting with '#' are skipped. Times are parsed with float.Parse under the current
    /// culture.
    /// </summary>
    public string timePointsAsset;

    /// <summary>
    /// Start of the stretch of the clip this record builds; markers before it are skipped and it
    /// becomes the controller's startTimePoint.
    /// </summary>
    public float startTime;

    /// <summary>
    /// End of the built stretch. For a non-final controller, the transition starts
    /// tranisitionOffsetTime before this.
    /// </summary>
    public float endTime;

    /// <summary>
    /// Added to every parsed marker time, but not to the raw times kept in StartRotateTime,
    /// EndRotateTime and Restarttimes.
    /// </summary>
    public float offsetTime;

    /// <summary>
    /// When set, LoadLineStage leaves an empty GameObject named "p" plus the marker index at each
    /// input position.
    /// </summary>
    public bool saveInputPoint;

    public StageController stageController;

    /// <summary>
    /// When set, LoadSnakeStage spawns pfb_SnakeStart at the snake's start position, tinted for the
    /// stage style.
    /// </summary>
    public bool startController;

    [Header(" Line")]
    public Color comboBeatPointColor;
    public Color defultBeatPointColor;
    public GameObject pointGO;
    /// <summary>
    /// Starts at 1 in LoadLineStage and becomes -1 once any input marker is close enough to a
    /// neighbour to merge; it never returns to 1 during that build.
    /// </summary>
    public int hitDir4HitLine;
    /// <summary>
    /// Line outline points built by MergeBeatPoints: one start point, a bottom and top edge per
    /// beat point or group, and one end point.
    /// </summary>
    public List<Vector3> linePosition4Mesh;

    [Header(" JumpStage")]
    public float ladderDis;
    public GameObject pfb_jumpStageEnemy;
    public GameObject pfb_jumpStageWall;
    public GameObject pfb_jumpDoubleEnemy;
    public GameObject pfb_jumpPoint;
    public Vector3 enemyPointYOffset;
    public float groundX;

    [Header(" SnakeStage")]
    public GameObject pfb_snakeStageWall;
    public GameObject pfb_snakeStageDiamond;
    public int defaultSnakeDir;
    public float snakeStageWallBaseSize;
    public float snakeDiamondInterval;
    public DIYSnakeStageController ssc;
    public Sprite snakeBeatPointHintSprite;
    public AudioSource audio;

    public List<Vector3> snakePosition4Mesh;
    public List<float> StartRotateTime = new List<float>();
    public List<float> EndRotateTime = new List<float>();
    /// <summary>
    /// Largest vertical gap between beat points that still groups them. Divided by upSpeed in
    /// CheckMerge, it also gives a time gap: 1.5 / 3 = 0.5 s.
    /// </summary>
    public float mergeDis = 1.5f;
    public float facdeLen = 20;
    /// <summary>
    /// Sets each SnakeBeatPoint's radius as this times 0.7; the default 1.25 gives 0.875.
    /// </summary>
    public float snakeStageWallOffset = 1.25f;
    public const float tranisitionOffsetTime = 0.4f;//黄色过渡门的提前量，黄色门的出现为startTimePoint - tranisitionOffsetTime
    /// <summary>
    /// Taken from the last line tagged "R"; each later one overwrites it.
    /// </summary>
    public float Restarttimes;//冲刺条的动画时间

    /// <summary>
    /// Reset to 0 by both loaders and Start.
    /// </summary>
    int index;
    [ContextMenu("LoadTimePoints")]
    void LoadTimePoints()
    {
        // Splits on '\n' only, so each line is one beat time.
        string[] timePointsAsset_Array = this.timePointsAsset.Split('\n');
        this.timePoints = new List<float>();
        foreach (string tString in timePointsAsset_Array)
        {
            if (tString != "" && tString[0] != '#')
            {
                // Example: the line "12.5" with offsetTime 0.3 adds 12.8.
                this.timePoints.Add(float.Parse(tString) + this.offsetTime);
            }
        }
        this.index = 0;
    }

    [ContextMenu("LoadTimePointConfig")]
    void LoadTimePointConfig()
    {
        string[] timePointsAsset_Array = this.timePointsAsset.Split('\n');
        this.timePointConfigList = new List<TimePointConfig>();
        StartRotateTime.Clear();
        EndRotateTime.Clear();
        foreach (string orgTString in timePointsAsset_Array)
        {
            if (orgTString != "" && orgTString[0] != '#')
            {
                // Token 0 is the time and the rest are tags. A trailing '\r' from CRLF text
                // becomes an empty token, which matches no tag.
                string[] tString = orgTString.Split(new char[] { '\t', '\n', '\r' });
                // revive, crown and input start false; tags switch flags on one by one. Example:
                // "12.5\tInput\tDiamond" gives an input and diamond marker at 12.5 plus
                // offsetTime.
                TimePointConfig tTimePointConfig = new TimePointConfig {
                    revive = false,
                    crown = false,
                    input = false
                };
                tTimePointConfig.time = float.Parse(tString[0]) + this.offsetTime;
                // Cleared when this line must be dropped. It then keeps none of its tags, and it
                // is not added to the list.
                bool tConfigInput = true;
                //前缀配置项从1开始，从0开始是分割用的时间点数值
                for (int i = 1; i != tString.Length; i++)
                {
                    Debug.Log(tString[i]);
                    switch (tString[i])
                    {
                        case "Revive":
                            tTimePointConfig.revive = true;
                            break;
                        
                        case "Input":
                            tTimePointConfig.input = true;                      
                            // Only for a jump controller: an Input line less than 0.2 s after the
                            // last kept entry is dropped. Example: last kept at 10.0, this at
                            // 10.15, so it is dropped. The comparison is against the last kept
                            // entry, whatever its tags.
                            if (stageController is JumpStageController && timePointConfigList.Count != 0 && tTimePointConfig.time - timePointConfigList[timePointConfigList.Count - 1].time < 0.2f)
                                {
                                    tConfigInput = false;
                                Debug.Log(111);
                                }
                            break;

                        case "Change":
                            tTimePointConfig.change = true;
                            break;

                        case "Diamond":
                            tTimePointConfig.diamond = true;
                            break;
                        case "S":
                            tTimePointConfig.StartRotate = true;
                            // The rotate and restart times are recorded here even when the line is
                            // later dropped. LoadSnakeStage lines them up with positions by
                            // skipping the markers before its start.
                            StartRotateTime.Add(float.Parse(tString[0]));
                            break;
                        case "E":
                            tTimePointConfig.EndRotate = true;
                            EndRotateTime.Add(float.Parse(tString[0]));
                            break;
                        case "R":
                            tTimePointConfig.Restart = true;
                            Restarttimes = float.Parse(tString[0]);
                            break;
                    }
                }
                if (tConfigInput)
                {
                    this.timePointConfigList.Add(tTimePointConfig);
                }
            }
        }

        this.index = 0;
    }


    public void ClearTargetChilds()
    {
        // DestroyImmediate removes the child at once, so childCount falls on each pass. A deferred
        // Destroy would leave the count unchanged and the loop would not end.
        while(target.childCount != 0)
        {
            DestroyImmediate(target.GetChild(0).gameObject);
        }
    }

    [ContextMenu("MergeBeatPoints")]
    public void MergeBeatPoints()
    {
        // Points come in hierarchy order, which is the order LoadLineStage spawned them in: by
        // time and rising in y.
        BeatPoint[] tPoints = target.GetComponentsInChildren<BeatPoint>();

        int index = -1;
        List<Transform> tNodes = new List<Transform>();
        GameObject tNode = null;
        // Groups runs of neighbours whose y gap is below mergeDis. The group node's name records
        // the first and last index of the run. Example: y 0, 1, 5, 5.5, 6 with mergeDis 1.5 gives
        // groups "0-1" and "2-4".
        for(int i = 0; i != tPoints.Length - 1; i++)
        {
            tPoints[i].name = i.ToString();
            if (tPoints[i + 1].transform.position.y - tPoints[i].transform.position.y >= mergeDis) index = -1;
            else if (index == -1)
            {
                index = i;
                tNode = new GameObject();
                tNodes.Add(tNode.transform);
                // Parented to the run's first point only to take its position; it is moved up to
                // target level below.
                tNode.transform.SetParent(tPoints[index].transform);
                tNode.transform.position = tPoints[index].transform.position;
                tNode.name = index.ToString() + "-" + (i + 1).ToString();

            }else
            {
                tNode.name = index.ToString() + "-" + (i + 1).ToString();
            }
        }
        foreach(Transform tN in tNodes)
        {
            string[] tStr = tN.name.Split('-');
            int min = int.Parse(tStr[0]), max = int.Parse(tStr[1]);

            //first reset parent
            tN.SetParent(tN.parent.parent);
            //then set sibling index
            tN.SetSiblingIndex(GetIndex(tStr[0]));
            for(int i = min; i != max + 1; i++)
            {
                // Find looks up direct children of target by the index names given above.
                var tObj = target.Find(i.ToString());
                tObj.SetParent(tN);

                // Grouped points get the combo colour on their first child's SpriteRenderer.
                tObj.GetChild(0).GetComponent<SpriteRenderer>().color = comboBeatPointColor;
            }

            tN.gameObject.AddComponent<BeatPointGroup>().ReLayout(mergeDis);
        }

        linePosition4Mesh = new List<Vector3>();
        // Outline starts at the controller's x offset and current y, before the first point.
        linePosition4Mesh.Add(new Vector3((stageController as BreakLineStageController).xOffset, stageController.position.y));
        for (int i = 0; i != target.childCount; i++)
        {
            var p = target.GetChild(i);
            var tBP = p.GetComponent<BeatPoint>();
            if (tBP != null)
            {
                // Each lone beat point adds its lower and upper collider edges, each pulled 0.02
                // inward.
                linePosition4Mesh.Add(tBP.transform.position - new Vector3(0, tBP.GetComponent<Collider2D>().bounds.size.y / 2 - 0.02f));
                linePosition4Mesh.Add(tBP.transform.position + new Vector3(0, tBP.GetComponent<Collider2D>().bounds.size.y / 2 - 0.02f));
            }else
            {
                var tBPG = p.GetComponent<BeatPointGroup>();
                if(tBPG != null)
                {
                    // A group adds the lower edge of its first member and the upper edge of its
                    // last member, so the whole group forms one segment.
                    linePosition4Mesh.Add(tBPG.transform.GetChild(0).position - new Vector3(0, tBPG.transform.GetChild(0).GetComponent<Collider2D>().bounds.size.y / 2 - 0.02f));
                    linePosition4Mesh.Add(tBPG.transform.GetChild(tBPG.transform.childCount - 1).position + new Vector3(0, tBPG.transform.GetChild(tBPG.transform.childCount - 1).GetComponent<Collider2D>().bounds.size.y / 2 - 0.02f));
                }
            }
        }
        // Needs the "EndPoint" child that LoadLineStage creates before calling this. Children with
        // neither component, such as the door and EndPoint, add nothing in the loop.
        linePosition4Mesh.Add(new Vector3((stageController as BreakLineStageController).xOffset, target.Find("EndPoint").position.y));
    }



    [ContextMenu("LoadLineStage")]
    public void LoadLineStage()
    {
        hitDir4HitLine = 1;
        // Simulates a break-line stage from startTime. It spawns a point per input marker, records
        // revive and diamond states, then restores the controller and builds the outline, revive
        // lines and diamonds.
        stageController.startTimePoint = this.startTime;

        //按时间点装填
        List<Vector2> tPositions = new List<Vector2>();

        List<float> tInputTimes = new List<float>();

        List<float> tReviveTimes = new List<float>();

        List<Vector2> tRevivePositions = new List<Vector2>();
        List<BreakLineStageController.MoveType> tRevivMoveType = new List<BreakLineStageController.MoveType>();
        List<int> tRevivLR = new List<int>();

        List<float> tRevivepathTimeCount = new List<float>();



        // Reloads the markers and clears the last build before simulating.
        LoadTimePointConfig();
        ClearTargetChilds();

        BreakLineStageController tStageController = (stageController as BreakLineStageController);
        // Invincible during the run and set back to false at the end. Position and side are saved
        // to restore afterwards.
        tStageController.invincible = true;
        Vector2 originPos = stageController.position;
        int originLR = tStageController.l_r;
        float currentTime = this.startTime;
        int tIndex;
        // tIndex becomes the first marker at or after startTime.
        for(tIndex = 0; tIndex != timePointConfigList.Count; tIndex++)
        {
            if (timePointConfigList[tIndex].time >= startTime)
            {
                break;
            }

        }
        // A final controller simulates up to endTime.
        float tEndTime = tStageController.finalController ? endTime : timePointConfigList[tIndex].time;
        if (!tStageController.finalController)
        {
            // Finds the last input marker not past endTime. It is used only for the check below,
            // since tEndTime is then overwritten.
            for (int i = tIndex + 1; i < timePointConfigList.Count; i++)
            {
                if (timePointConfigList[i].input)
                {
                    if (timePointConfigList[i].time > endTime) break;
                    tEndTime = timePointConfigList[i].time;
                }
            }
            // Aborts when that input lies within tranisitionOffsetTime of endTime. Otherwise the
            // run stops where the transition begins. Example: endTime 30, last input 28 gives
            // tEndTime 29.6; last input 29.8 aborts.
            if (endTime - tEndTime <= tranisitionOffsetTime)
            {
                if (Facade.LogEnabled) Debug.LogError("小于最小转换距离");
                return;
            }
            else
            {
                tEndTime = endTime - tranisitionOffsetTime;
            }
        }

        stageController.OnActive(0);
        bool finalFrame = false;
        do
        {
            // Fixed 0.02 s steps. The last one is cut to land exactly on tEndTime: from 29.59 the
            // step shrinks to 0.01.
            float scale = 0.02f;
            currentTime += scale;
            if(currentTime > tEndTime)
            {
                scale -= (currentTime - tEndTime);
                currentTime = tEndTime;
                finalFrame = true;
            }
            // A step that crosses a marker time is split in two. The first call advances to the
            // marker, the markers are handled, and the call at the end advances the rest. Example:
            // from 10.00 with a marker at 10.005, calls of 0.005 then 0.015. At most one marker is
            // handled per step.
            if (currentTime > timePointConfigList[tIndex].time)
            {
                stageController.OnUpdate(scale - (currentTime - timePointConfigList[tIndex].time), timePointConfigList[tIndex].time);
                if (timePointConfigList[tIndex].input)
                {
                    stageController.HandleInput();
                    // Named by the count of inputs so far (0, 1, 2...). MergeBeatPoints later
                    // finds points by these names.
                    Instantiate(pointGO, tStageController.recordPosition, Quaternion.identity, target).name = tInputTimes.Count.ToString();
                    if (saveInputPoint)
                    {
                        new GameObject("p" + tIndex).transform.position = stageController.position;
                    }
                    tInputTimes.Add(timePointConfigList[tIndex].time);
                    if (CheckMerge(tIndex)) hitDir4HitLine = -1;
                }
                if (timePointConfigList[tIndex].revive)
                {
                    // Called with zero time before the revive state is captured.
                    stageController.OnUpdate(0, timePointConfigList[tIndex].time);
                    tReviveTimes.Add(timePointConfigList[tIndex].time);
                    tRevivePositions.Add(stageController.position);
                    tRevivMoveType.Add(tStageController.moveType);
                    tRevivLR.Add(tStageController.l_r);
                    tRevivepathTimeCount.Add(tStageController.pathTimeCount);
                }
                if (timePointConfigList[tIndex].diamond)
                {
                    tPositions.Add(tStageController.position);
                }
                // After the last marker, the controller runs straight to tEndTime and the loop
                // ends.
                if (tIndex + 1 == timePointConfigList.Count)
                {
                    stageController.OnUpdate(tEndTime - timePointConfigList[tIndex].time, tEndTime);
                    break;
                }
                stageController.OnUpdate((currentTime - timePointConfigList[tIndex].time), currentTime);
                tIndex++;
            }else
            {
                stageController.OnUpdate(scale, currentTime);
            }
        } while (!finalFrame);

        //装填入返回站
        stageController.inputTimePoints = tInputTimes.ToArray();
        tStageController.revivePathTimeCount = tRevivepathTimeCount.ToArray();
        tStageController.revivePosition = tRevivePositions.ToArray();
        tStageController.reviveMoveType = tRevivMoveType.ToArray();
        tStageController.reviveTimePoints = tReviveTimes.ToArray();
        tStageController.reviveDir = tRevivLR.ToArray();

        //生成终点
        GameObject tEndPoint = new GameObject("EndPoint");
        tEndPoint.transform.parent = target;
        // Placed where the simulation stopped; MergeBeatPoints reads its y for the last outline
        // point.
        tEndPoint.transform.position = stageController.position;


        //生成转换区域添加一个过渡门
        if (!tStageController.finalController)
        {
            // Non-final stages get a transition door at the controller's x offset and end height,
            // on the LineStage layer.
            GameObject tTransitionDoor = Instantiate(Resources.Load<GameObject>("pfb_TransitionDoor"));
            tTransitionDoor.transform.SetParent(target);
            tTransitionDoor.layer = LayerMask.NameToLayer("LineStage");
            tTransitionDoor.transform.position = new Vector3(tStageController.xOffset, stageController.position.y, 0);
            tTransitionDoor.transform.localScale = new Vector3(1.5f, 1.5f);
        }


        //还原位置，方向，驱动
        tIndex = 0;
        // Both the logical position and the transform go back to the start. Movement resumes
        // upward with hitLine on.
        stageController.position = originPos;
        stageController.transform.position = originPos;
        tStageController.invincible = false;
        tStageController.hitLine = true;
        tStageController.moveType = BreakLineStageController.MoveType.Up;
        tStageController.l_r = originLR;


        //生成逻辑点位置
        MergeBeatPoints();

        //加载复活点
        UnityEngine.Object tReviveLine = Resources.Load("pfb_ReviveLine");
        tIndex = 0;
        // One revive line per recorded revive position.
        while(tIndex!=tStageController.reviveTimePoints.Length)
        {
            GameObject p = Instantiate(tReviveLine) as GameObject;
            p.transform.SetParent(target);
            p.transform.position = tStageController.revivePosition[tIndex];
            tIndex++;
        }

        CreateDiamond(tPositions);
    }

    [ContextMenu("GetJumpStagePoint")]
    public void GetJumpStagePoint()
    {
        // Sets the jump controller's input times to the input markers from the first one at or
        // after startTime, up to before endTime.
        LoadTimePointConfig();
        int index = -1;
        List<float> tTimes = new List<float>();
        foreach (TimePointConfig tTime in timePointConfigList)
        {
            if (tTime.input)
            {
                tTimes.Add(tTime.time);
                if (tTime.time >= startTime && index == -1) index = tTimes.Count - 1;
            }
        }

        Vector2 v;
        Vector2 jumpTime;
        bool isG;
        JumpStageController tStageController = stageController as JumpStageController;
        float tJumpTime = 0;
        List<float> tTime4Inputs = new List<float>();
        for (int i = index; i != tTimes.Count; i++)
        {
            if (tTimes[i] >= endTime)
                break;
            // GetStateByTime is evaluated for each kept input time, from the controller's position
            // at startTime.
            JumpStageController.GetStateByTime(tTimes.ToArray(), 1.5f, Vector2.right, tStageController.position, true, JumpStageController.moveSpeed, Vector2.zero, startTime, tTimes[i], out isG, out jumpTime, out v);
            tJumpTime = tTimes[i];
            tTime4Inputs.Add(tJumpTime);
        }
        stageController.inputTimePoints = tTime4Inputs.ToArray();
    }

    [ContextMenu("CreatePoint4JumpStage")]
    public void CreatePoint4JumpStage()
    {
        // Input times here come from timePoints, filled by LoadTimePoints, not from the tagged
        // config.
        stageController.inputTimePoints = timePoints.ToArray();    
        ClearTargetChilds();

        List<Vector3> tPositions = data.points;
        int ladderIndex = -1;

        (stageController as JumpStageController).points = new List<JumpBeatPoint>(); 
        // Every data point except the last gets a jump point, offset 0.3 against gravity, with a
        // hit band of 0.32 above and below its y.
        for (int i = 0; i != tPositions.Count - 1; i++)
        {
            Vector2 p = (stageController as JumpStageController).gravityDir * -0.3f;
            var t = new JumpBeatPoint
            {
                l = (tPositions[i].y - 0.32f),
                r = (tPositions[i].y + 0.32f),
                go = Instantiate(pfb_jumpPoint, tPositions[i] + new Vector3(p.x, p.y), Quaternion.identity, target)
            };          
            (stageController as JumpStageController).points.Add(t);

            //long
            if (tPositions[i + 1].y - tPositions[i].y < ladderDis)
            {
                if (ladderIndex == -1)
                {
                    ladderIndex = i;
                }
            }else if (ladderIndex != -1 && Mathf.Abs(tPositions[i + 1].x - groundX) > 0.2f)
            {

            }
            //end long
            else
            {
                // Outside a run, the point gets a single enemy raised by enemyPointYOffset.
                if (ladderIndex == -1)
                {
                    Debug.Log(1);
                    Instantiate(pfb_jumpStageEnemy, tPositions[i] + enemyPointYOffset, Quaternion.identity, target).transform.name = i.ToString();
                }else
                {
                    // Ending a run: its first point gets a double enemy, every later point a wall.
                    for (int j = ladderIndex; j != i + 1; j++)
                    {
                        if(j - ladderIndex == 0)
                        {
                            Instantiate(pfb_jumpDoubleEnemy, tPositions[j], Quaternion.identity, target).transform.name = ladderIndex.ToString();                      
                        }
                        else
                        {
                            //下楼梯墙壁
                            GameObject tGO = Instantiate(pfb_jumpStageWall, tPositions[j], Quaternion.identity, target);
                            tGO.name = j.ToString();
                            Vector3 localScale = tGO.transform.localScale;
                            // Stretches the wall to reach groundX. It divides by 0.32: a point 1.6
                            // from groundX gives scale 5.
                            localScale.x = Mathf.Abs(groundX - tPositions[j].x) / 0.32f;
                            tGO.transform.localScale = localScale;
                            if(j == ladderIndex)
                            {
                                DestroyImmediate(tGO.GetComponentInChildren<Collider2D>());
                            }
                        }
                    }
                    ladderIndex = -1;
                }
            }
        }

        // The last point is handled here because the loop stops one short. A lone last point gets
        // an enemy.
        if (ladderIndex == -1)
        {
            Instantiate(pfb_jumpStageEnemy, tPositions[tPositions.Count - 1] + enemyPointYOffset, Quaternion.identity, target);
        }else
        {
            // If the open run holds just the point before the last, one enemy goes at that run
            // start, with no y offset.
            if(tPositions.Count - 1 - ladderIndex == 1)
            {
                Instantiate(pfb_jumpStageEnemy, tPositions[ladderIndex], Quaternion.identity, target);
            }else
            {
                // Otherwise the run is closed through the last point, as in the loop.
                for (int j = ladderIndex; j != tPositions.Count; j++)
                {
                    if (j - ladderIndex == 0)
                    {
                        Instantiate(pfb_jumpDoubleEnemy, tPositions[j], Quaternion.identity, target);
                    }
                    else
                    {
                        //下楼梯墙壁
                        GameObject tGO = Instantiate(pfb_jumpStageWall, tPositions[j], Quaternion.identity, target);
                        Vector3 localScale = tGO.transform.localScale;
                        localScale.x = Mathf.Abs(groundX - tPositions[j].x) / 0.32f;
                        tGO.transform.localScale = localScale;
                        if (j == ladderIndex)
                        {
                            DestroyImmediate(tGO.GetComponentInChildren<Collider2D>());
                        }
                    }
                }
            }
            
        }





        //固定时间点
        var tTimes = new List<float>();
        // Reads timePointConfigList as left by an earlier load; this method does not reload it.
        foreach (TimePointConfig tTime in timePointConfigList)
        {
            if (tTime.input)
            {
                tTimes.Add(tTime.time);
                if (tTime.time >= startTime && index == -1) index = tTimes.Count - 1;
            }
        }
        List<Vector2> tPosList = new List<Vector2>();
        List<Vector2> tJumpPosList = new List<Vector2>();
        List<float> tTimeList = new List<float>();
        List<bool> tGroundList = new List<bool>();
        foreach (TimePointConfig tTime in timePointConfigList)
        {
            // Only revive markers strictly inside the start and end times count.
            if (tTime.revive && tTime.time > startTime && tTime.time < endTime)
            {
                // A 10-unit horizontal line marks each revive spot.
                LineRenderer line = new GameObject().AddComponent<LineRenderer>();
                line.startWidth = 0.05f;
                line.endWidth = 0.05f;
                line.useWorldSpace = false;
                line.positionCount = 2;
                line.SetPosition(0, new Vector3(-5, 0f));
                line.SetPosition(1, new Vector3(5, 0f));
                line.transform.SetParent(target);
                bool t;
                Vector2 j;
                Vector2 tPos;
                // Gives the ground flag, jump point and position at the revive time, starting from
                // the controller's current state; these fill the revive arrays below.
                JumpStageController.GetStateByTime(tTimes.ToArray(), 1.5f, Vector2.right, (stageController as JumpStageController).position, (stageController as JumpStageController).isGround, JumpStageController.moveSpeed, Vector2.zero, startTime, tTime.time, out t, out j, out tPos);
                tPosList.Add(tPos);
                tJumpPosList.Add(j);
                tGroundList.Add(t);
                tTimeList.Add(tTime.time);

                line.transform.position = tPos;
            }
        }
        (stageController as JumpStageController).reviveIsGround = tGroundList.ToArray();
        (stageController as JumpStageController).reviveJumpPoints = tJumpPosList.ToArray();
        (stageController as JumpStageController).revivePosition = tPosList.ToArray();
        (stageController as JumpStageController).reviveTimePoints = tTimeList.ToArray();


    }

    [ContextMenu("LoadSnakeStage")]
    public void LoadSnakeStage()
    {
        snakePosition4Mesh = new List<Vector3>();
        // Only removes colliders on target itself, not on its children.
        Collider2D[] tC = target.GetComponents<Collider2D>();
        for (int i = 0; i != tC.Length; i++)
        {
            DestroyImmediate(tC[i]);
        }



        // Start position and angle, restored after the walk.
        var tPos = ssc.position;
        var tDir = ssc.angle;

        List<float> tInputTimes = new List<float>();
        List<float> tReviveTimes = new List<float>();
        List<Vector2> tDiamondPosition = new List<Vector2>();
        List<Vector2> tReviveChangPosition = new List<Vector2>();
        List<int> tReviveChangeAngle = new List<int>();

        //新的存储系统
        List<Vector2> tStartRotatePosition = new List<Vector2>();
        List<Vector2> tEndRotatePosition = new List<Vector2>();
        Vector2? tRestartPosition = null;

        stageController.startTimePoint = this.startTime;

        LoadTimePointConfig();
        // Adds an input at endTime when the markers stop earlier, so the path has a corner at the
        // end.
        if(endTime > timePointConfigList[timePointConfigList.Count - 1].time)
        {
            timePointConfigList.Add(new TimePointConfig { time = endTime, input = true });
        }
        ssc.OnActive(0);
        float tTime = startTime;
        int tIndex;
        // Unlike the line stage, a marker exactly at startTime is skipped.
        for (tIndex = 0; tIndex != timePointConfigList.Count; tIndex++)
        {
            if (timePointConfigList[tIndex].time > startTime)
            {
                break;
            }
        }
        for (int i = tIndex; i != timePointConfigList.Count; i++)
        {
            //until
            if (timePointConfigList[i].time > endTime)
            {
                ssc.Move(endTime - tTime);

                
                snakePosition4Mesh.Add(ssc.position);
                Debug.Log(22);
                break;
            }


            // Moves by the gap since the previous marker. From 10.0 to a marker at 10.5 this is
            // Move(0.5).
            ssc.Move(timePointConfigList[i].time - tTime);
            tTime = timePointConfigList[i].time;
            if (timePointConfigList[i].input)
            {
                // The position is stored before the turn, so it marks the corner.
                snakePosition4Mesh.Add(ssc.position);
                ssc.Turn();
                tInputTimes.Add(timePointConfigList[i].time);
            }
            if (timePointConfigList[i].revive)
            {
                tReviveTimes.Add(timePointConfigList[i].time);
                tReviveChangPosition.Add(ssc.position);
                tReviveChangeAngle.Add(ssc.angle);
            }

            if (timePointConfigList[i].diamond)
            {
                tDiamondPosition.Add(ssc.position);
            }
            if(timePointConfigList[i].StartRotate)
            {
                tStartRotatePosition.Add(ssc.position);
            }
            if (timePointConfigList[i].EndRotate)
            {
                tEndRotatePosition.Add(ssc.position);
            }
            if (timePointConfigList[i].Restart)
            {
                tRestartPosition = ssc.position;
            }
        }

        ssc.reviveTimePoints = tReviveTimes.ToArray();
        ssc.reviveAngle = tReviveChangeAngle.ToArray();
        ssc.revivePosition = tReviveChangPosition.ToArray();
        


        ssc.inputTimePoints = tInputTimes.ToArray();


        // Where the walk ended, kept for the return point before the snake is reset.
        var tEndPos = ssc.position;
        ssc.position = tPos;
        List<SnakeBeatPoint> tPoints = new List<SnakeBeatPoint>();
        

        ClearTargetChilds();

        if (!ssc.finalController)
        {
            // dir points from the last path point back toward the one before it. This needs at
            // least two path points.
            var dir = (snakePosition4Mesh[snakePosition4Mesh.Count - 2] - snakePosition4Mesh[snakePosition4Mesh.Count - 1]);

            // Pulls the end back by the distance covered in tranisitionOffsetTime. At speed 5 that
            // is 2 units.
            Vector3 tEnd = snakePosition4Mesh[snakePosition4Mesh.Count - 1] + dir.normalized * ssc.moveSpeed * tranisitionOffsetTime;
            snakePosition4Mesh[snakePosition4Mesh.Count - 1] = tEnd;

            //生成转换区域添加一个enter
            GameObject tTransitionDoor = Instantiate(Resources.Load("pfb_TransitionDoor")) as GameObject;
            tTransitionDoor.transform.SetParent(target);
            tTransitionDoor.transform.position = tEnd;
            // The door's up axis is set opposite to dir, along the direction of travel.
            tTransitionDoor.transform.up = -dir;
        }

        var tPositions = snakePosition4Mesh;
        bool isTitle = true;
        // Every path point except the last gets a beat point, named by index, with sprIndex
        // alternating 0, 1, 0...
        for (int i = 0; i != tPositions.Count - 1; i++)
        {
            GameObject tBPO = new GameObject(i.ToString()) { transform = { parent = target, position = tPositions[i] } };
            tBPO.AddComponent<SpriteRenderer>().sprite = snakeBeatPointHintSprite;
            var tBP = tBPO.AddComponent<SnakeBeatPoint>();
            tBP.r = snakeStageWallOffset * 0.5f * 1.4f;
            tBP.sprIndex = isTitle ? 0 : 1;
            isTitle = !isTitle;
            tPoints.Add(tBP);
        }

        ssc.pathPoints = tPoints.ToArray();

        ssc.position = tPos;
        ssc.transform.position = tPos;
        ssc.angle = tDir;
        // The start is added to the front only after the beat points exist. The mesh path begins
        // at the start, but no beat point sits there.
        snakePosition4Mesh.Insert(0, ssc.position);




        //生成返回点
        GameObject tEndPoint = new GameObject();
        tEndPoint.transform.parent = target;
        tEndPoint.transform.position = tEndPos;

        //加载复活点
        UnityEngine.Object tReviveLine = Resources.Load("pfb_ReviveLine");
        foreach(Vector2 tRevivePos in ssc.revivePosition)
        {
            GameObject p = Instantiate(tReviveLine) as GameObject;
            p.transform.parent = target;
            p.transform.position = tRevivePos;
        }

        CreateDiamond(tDiamondPosition);
        // Set only when an "R" marker fell inside the walked range.
        if (tRestartPosition != null)
        {
            CreateRestart(tRestartPosition.Value, Restarttimes);
        }
        // The rotate times come from every marker in the file; those before the start time have no position.
        CreateStartRotate(tStartRotatePosition,
            StartRotateTime.Skip(timePointConfigList.Take(tIndex).Count(t => t.StartRotate)).ToList(),
            EndRotateTime.Skip(timePointConfigList.Take(tIndex).Count(t => t.EndRotate)).ToList());


        //生成星光婷婷头顶的感叹号
        if (startController)
        {
            // Tinted black for chinesestyle stages, white otherwise.
            GameObject tStartController = Instantiate(Resources.Load("pfb_SnakeStart")) as GameObject;
            if (Facade.Instance.NowStage().chinesestyle)
            {
                tStartController.GetComponent<SpriteRenderer>().color = Color.black;
            }
            else
            {
                tStartController.GetComponent<SpriteRenderer>().color = Color.white;
            }
            tStartController.transform.SetParent(target);
            tStartController.transform.position = tPos;
        }
        // Length of the playable part. Example: 10 to 30 on a non-final stage gives 19.6.
        ssc.clipLen = (this.endTime - this.startTime - (ssc.finalController == true ? 0 : tranisitionOffsetTime));
    }



    #region LineStage
    /// <summary>
    /// True when the nearest input before or after marker i lies within mergeDis / upSpeed seconds.
    /// Needs timePointConfigList already loaded.
    /// </summary>
    public bool CheckMerge(int i)
    {
        int tLIndex = this.GetNextInputTimeIndex(i);

        // tLIndex equal to i means there is no later input.
        if (tLIndex != i && timePointConfigList[tLIndex].time - timePointConfigList[i].time <= mergeDis / (this.stageController as BreakLineStageController).upSpeed)
        {
            return true;
        }
        else
        {
            tLIndex = this.GetPreInputTimeIndex(i);
            if (tLIndex != i && timePointConfigList[i].time - timePointConfigList[tLIndex].time <= mergeDis / (this.stageController as BreakLineStageController).upSpeed)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the next input marker's index, or index itself when none follows.
    /// </summary>
    public int GetNextInputTimeIndex(int index)
    {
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
    /// <summary>
    /// Returns the previous input marker's index, or index itself when none precedes.
    /// </summary>
    public int GetPreInputTimeIndex(int index)
    {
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
    #endregion
    #region SnakeStage
    /// <summary>
    /// Rotate points alternate direction -1, 1, starting at -1. The two time lists need at least as
    /// many entries as there are positions.
    /// </summary>
    public void CreateStartRotate(List<Vector2> startRotatePosition,List<float> starttimes,List<float> endtimes)
    {
        stageController.rotatePoints = new RotatePoint[startRotatePosition.Count];
        var pfb_RotatePoint = Resources.Load<GameObject>("StartRotate");
        for (int i = 0; i != startRotatePosition.Count; i++)
        {
            stageController.rotatePoints[i] = Instantiate(pfb_RotatePoint).GetComponent<RotatePoint>();
            stageController.rotatePoints[i].Direcation = (i % 2 == 0 ? -1 : 1);
            stageController.rotatePoints[i].StartTime = starttimes[i];
            stageController.rotatePoints[i].EndTime = endtimes[i];
            stageController.rotatePoints[i].transform.parent = target;
            stageController.rotatePoints[i].transform.position = startRotatePosition[i];
        }        
    }
    /// <summary>
    /// Spawns the ReStart resource at the restart position with the given start time, as the
    /// controller's restart point.
    /// </summary>
    public void CreateRestart(Vector2 restartPos,float times)
    {
        stageController.ReStartPos = new ReStart();
        var pfb_RotatePoint = Resources.Load<GameObject>("ReStart");
        stageController.ReStartPos = Instantiate(pfb_RotatePoint).GetComponent<ReStart>();
        stageController.ReStartPos.StartTime = times;
        stageController.ReStartPos.transform.parent = target;
        stageController.ReStartPos.transform.position = restartPos;

    }
    /// <summary>
    /// Replaces the controller's diamond array with one spawned Diamond per position.
    /// </summary>
    public void CreateDiamond(List<Vector2> diamondPosition)
    {
        stageController.diamonds = new Diamond[diamondPosition.Count];
        var pfb_Diamond = Resources.Load<GameObject>("Diamond");
        for (int i = 0; i != diamondPosition.Count; i++)
        {
            stageController.diamonds[i] = Instantiate(pfb_Diamond).GetComponent<Diamond>();
            stageController.diamonds[i].transform.parent = target;
            stageController.diamonds[i].transform.position = diamondPosition[i];
        }
    }

    #endregion

    /// <summary>
    /// Index of the first direct child of target with this name, or -1.
    /// </summary>
    private int GetIndex(string name)
    {
        for(int i = 0; i != this.target.childCount; i++)
        {
            if (target.GetChild(i).name == name) return i;
        }
        return -1;
    }
    private void Start()
    {
        this.index = 0;
    }
    public void Load(Vector3 position)
    {
    }
}

/*
 * Treats the BeatPoint children under this object as one multi-segment note. OnEnable gathers them
 * in sibling order and hands each its list index. HandleChildHitEvent counts finished children and
 * awards a bonus once every one is finished. ReLayout resizes and repositions the segments so they
 * abut end to end, and FindBeatPoints rebuilds the list and returns it as an array.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeatPointGroup : MonoBehaviour, IBeatPointFinder
{
    /// <summary>
    /// Number of BeatPoint children, refreshed whenever the list is rebuilt.
    /// </summary>
    public int pointCount;

    public int finishCount;

    private List<BeatPoint> points = new List<BeatPoint>();

    private void OnEnable()
    {
        var pCount = transform.childCount;

        points.Clear();

        // Non-BeatPoint children are skipped, so list indices may not match sibling indices.
        for (int i = 0; i != pCount; ++i)
        {
            var p = transform.GetChild(i).GetComponent<BeatPoint>();
            if (p != null)
            {
                points.Add(p);
            }
        }

        pointCount = points.Count;
        for (int i = 0; i != pointCount; ++i)
        {
            points[i].Attach2Group(this, i);
        }
        finishCount = 0;
    }


    public void OnRevive()
    {
        // Children clear their own finish flags in their OnRevive.
        finishCount = 0;
    }


    public int finalPointID { get { return pointCount - 1; } }



    /// <summary>
    /// With no BeatPoint children finalPointID is -1, and the list indexer throws.
    /// </summary>
    public BeatPoint GetFinalPoint()
    {
        return points[finalPointID];
    }


    [ContextMenu("ReLayout")]
    private void ReLayoutFromMenu()
    {
        ReLayout(0f);
    }

    /// <summary>
    /// Needs at least two children, because the first reads the second's position. The first bar
    /// sits at 0 and reaches halfway to child 1. Each middle bar is as tall as its original gap to
    /// the next child and starts at the previous top. The last keeps its position and reaches down
    /// to the previous top. Children at 0, 2, 6, 9 become [-1,1], [1,5], [5,8], [8,10].
    /// </summary>
    public void ReLayout(float h)
    {
        var pCount = transform.childCount;

        points.Clear();

        // wide holds half heights; lyEdge starts with original child y values and is overwritten
        // with new centers as the loop goes.
        var wide = new float[pCount];

        var lyEdge = new float[pCount];

        for (int i = 0; i != pCount; ++i)
        {
            lyEdge[i] = transform.GetChild(i).localPosition.y;
        }


        for (int i = 0; i != pCount; ++i)
        {
            var p = transform.GetChild(i).GetComponent<BeatPoint>();
            if (p != null)
            {
                if (i == 0)
                {
                    h = lyEdge[i + 1];
                    p.transform.localPosition = new Vector3(0, 0, 0);
                    lyEdge[i] = 0;
                    wide[i] = lyEdge[i + 1] / 2;
                }
                else if (i + 1 == pCount)
                {
                    wide[i] = lyEdge[i] - (wide[i - 1] + lyEdge[i - 1]);
                    p.transform.localPosition = new Vector3(0, lyEdge[i], 0);
                    h = wide[i] * 2;
                }
                else
                {
                    // lyEdge[i] is read before it is overwritten, so h is the original gap to the
                    // next child.
                    h = lyEdge[i + 1] - lyEdge[i];
                    wide[i] = h / 2;
                    lyEdge[i] = lyEdge[i - 1] + wide[i - 1] + wide[i];
                    p.transform.localPosition = new Vector3(0, lyEdge[i], 0);
                }

                // SyncCollider reads the bar size set here, so it must run afterward.
                p.GetComponent<SpriteRenderer>().size = new Vector2(0.375f, h + 0.171875f);
                p.transform.GetChild(0).GetComponent<SpriteRenderer>().size = new Vector2(0.203125f, h);



                p.SyncCollider();
                points.Add(p);
                // -1 selects the combo color, and if Init runs later, no dot is created.
                p.HitDir = -1;
            }
        }

        pointCount = points.Count;

    }

    public bool HandleChildHitEvent(BreakLineStageController blsc, float score, int groupID)
    {
        if (points[groupID].finish)
        {
            return false;
        }

        points[groupID].finish = true;
        finishCount++;

        // Once all are finished, beatPointIndex jumps by the whole count and the bonus is 2 per
        // point, so 3 points give 6. The hint appears at the last-hit child unless blsc.isMiss is
        // set.
        if (finishCount == pointCount)
        {
            // 标圆加分
            blsc.beatPointIndex += pointCount;

            var scoreGiven = finishCount * 2;

            if (!blsc.isMiss)
            {
                blsc.ScoreUp(scoreGiven,
                            new Vector3(
                                points[groupID].transform.position.x,
                                points[groupID].transform.position.y,
                                0),
                            Quaternion.identity,
                            ScoreHintType.NORMAL);
            }


            return true;
        }

        return false;
    }

    public bool IsFinish()
    {
        return finishCount == pointCount;
    }


    /// <summary>
    /// Rebuilds the list like OnEnable but neither reattaches the points nor resets finishCount.
    /// </summary>
    public BeatPoint[] FindBeatPoints()
    {
        var pCount = transform.childCount;

        points.Clear();


        for (int i = 0; i != pCount; ++i)
        {
            var p = transform.GetChild(i).GetComponent<BeatPoint>();
            if (p != null)
            {
                points.Add(p);
            }
        }

        pointCount = points.Count;
        BeatPoint[] targetPoints = new BeatPoint[pointCount];
        for (int i = 0; i != pointCount; ++i)
        {
            targetPoints[i] = points[i];
        }

        return targetPoints;
    }

}

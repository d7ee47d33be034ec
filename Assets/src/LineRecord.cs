/*
 * The stage's time point table. StageLoadWithText hangs the table it read on every stage
 * controller it builds, and StageManager takes the crown time points from the first one.
 * TimePointConfig is one row: its time and the flags the stage file sets on it. DIYLineRecord, the
 * editor's baking tool, is a LineRecord too.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineRecord : MonoBehaviour
{
    //记录时间点
    public List<TimePointConfig> timePointConfigList;

    public struct TimePointConfig
    {
        public float time;
        public bool crown;
        public bool revive;
        public bool input;//占点
        public bool change;
        public bool diamond;
        public bool StartRotate;//星光转弯起始点
        public bool EndRotate;//星光转弯结束点
        public bool Restart;//黄色冲刺条
    }
}

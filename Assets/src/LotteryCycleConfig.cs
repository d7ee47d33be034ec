/*
 * Parses a tab-separated table of per-day lottery times into DayCycle rows, kept in file order and
 * keyed by the day column. It uses the same version row, two header rows and blank-row skipping as
 * LotteryConfig.
 */
using System.Collections.Generic;
using UnityEngine;
public class LotteryCycleConfig
{
    private string version;

    /// <summary>
    /// Looks up by day value, not by position; an unknown day throws KeyNotFoundException.
    /// </summary>
    public DayCycle this[int value]
    {
        get
        {
            return daycycledic[value];
        }

    }

    public List<DayCycle> daylist = new List<DayCycle>();
    public Dictionary<int, DayCycle> daycycledic = new Dictionary<int, DayCycle>();

    public LotteryCycleConfig(string dataText, PlayerData playerData)
    {
        Debug.Log("抽奖循环初始化");
        string[] Text = dataText.Split('\n');
        version = Text[0].Split('\t')[0];
        Debug.Log("抽奖循环版本" + version);
        for (int i = 0; i < Text.Length - 3; i++)
        {
            string[] values = Text[i + 3].Split('\t', '\r');
            if (Text[i + 3].TrimEnd('\r') == "")
            {
                continue;
            }
            DayCycle dayCycle = new DayCycle();
            dayCycle.day = (int)(int.Parse(values[0]));
            dayCycle.firsttime = (int)(int.Parse(values[1]));
            dayCycle.secondtime = (int)(int.Parse(values[2]));
            dayCycle.thirdtime = (int)(int.Parse(values[3]));
            daylist.Add(dayCycle);
            // A day that appears twice makes Add throw, which stops the rest of the parse.
            daycycledic.Add(dayCycle.day, dayCycle);
        }
    }
}

public class DayCycle
{
    public int day;
    public int firsttime;
    public int secondtime;
    public int thirdtime;
}

/*
 * Parses a tab-separated lottery table into Lottery objects, which can be reached both by row
 * order and by id string.
 */
using System.Collections.Generic;
using UnityEngine;
public class LotteryConfig
{
    private string version;

    public Lottery this[string value]
    {
        get
        {
            return lotterydic[value];
        }
    }

    /// <summary>
    /// Indexes by list position, not by the id column.
    /// </summary>
    public Lottery this[int id]
    {
        get
        {
            return lotterieslist[id];
        }
    }

    public List<Lottery> lotterieslist = new List<Lottery>();
    public Dictionary<string, Lottery> lotterydic = new Dictionary<string, Lottery>();

    public LotteryConfig(string dataText, PlayerData playerData)
    {
        Debug.Log("抽奖config初始化");
        string[] Text = dataText.Split('\n');
        // The first row's first cell is the version, and the next two rows are headers. Data
        // starts at index 3, and the loop bound keeps i + 3 inside the array.
        version = Text[0].Split('\t')[0];
        Debug.Log("抽奖版本" + version);
        for (int i = 0; i < Text.Length - 3; i++)
        {
            // Splitting on '\r' as well keeps a Windows line ending out of the last field. Blank
            // rows are skipped, but a non-numeric percent or number makes int.Parse throw, and a
            // repeated id makes Dictionary.Add throw.
            string[] values = Text[i + 3].Split('\t', '\r');
            if (Text[i + 3].TrimEnd('\r') == "")
            {
                continue;
            }
            Lottery lotteryId = new Lottery();
            lotteryId.id = values[0];
            lotteryId.type = values[1];
            lotteryId.nameid = values[2];
            lotteryId.minpercent = (int)(int.Parse(values[3]));
            lotteryId.maxpercent = (int)(int.Parse(values[4]));
            lotteryId.number = (int)(int.Parse(values[5]));
            lotterieslist.Add(lotteryId);
            lotterydic.Add(lotteryId.id, lotteryId);
        }
    }
}

public class Lottery
{
    public string id;
    public string nameid;
    public Transform transform;
    public int minpercent;
    public int maxpercent;
    public int number;
    public int isunlock;
    public Sprite showimage;
    public string type;
    public LotteryUI lotteryUI;
    public bool lotteryUIinited;
}

/*
 * Initialises every Mission under the daily and regular mission lists from saved PlayerData. It
 * indexes each by its GameObject name, so progress can later be raised by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    private Mission mission;

    private Dictionary<string, Mission> missionDict = new Dictionary<string, Mission>();
    public void Init(PlayerData playerData)
    {
        // The true argument includes inactive missions. A saved got value other than 0 counts as
        // claimed, and a later mission with an already-registered name is initialised but not
        // indexed.
        foreach (var item in transform.Find("DailyMissionsList/Viewport/MissionNode").GetComponentsInChildren<Mission>(true))
        {
            item.MissionName = item.name;
            item.Init(playerData.GetMissionProssage(item.MissionName), playerData.GetMissionGot(item.MissionName) != 0);
            if (!missionDict.TryGetValue(item.MissionName, out mission))
            {
                missionDict.Add(item.MissionName, item);
            }
        }

        foreach (var item in transform.Find("MissionsList/Viewport/MissionNode").GetComponentsInChildren<Mission>(true))
        {
            item.MissionName = item.name;
            item.Init(playerData.GetMissionProssage(item.MissionName), playerData.GetMissionGot(item.MissionName) != 0);
            if (!missionDict.TryGetValue(item.MissionName, out mission))
            {
                missionDict.Add(item.MissionName, item);
            }
        }
    }

    public void ProssageUP(string missionName, int value)
    {
        // Throws KeyNotFoundException if no mission with that name was registered in Init.
        missionDict[missionName].ProssageUP(value);
    }


}

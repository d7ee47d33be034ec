/*
 * Refills energy one heart every replyInterval seconds while it is below the maximum of 15. The
 * start of the heart being refilled is kept in PlayerData.ReplyEnergyTime (seconds), so time spent
 * away from the game counts: hearts due since then are given on the next frame. Hearts go through
 * Facade.EnergyUP, which stops the refill at the maximum; Facade starts, continues and stops it as
 * energy is spent or unlimited hearts are granted.
 */
using System;
using UnityEngine;

public class EnergyReply : MonoBehaviour
{
    public const int maxEnergy = 15;

    /// <summary>
    /// Seconds to refill one heart.
    /// </summary>
    public float replyInterval = 600f;

    private bool replying;

    private static long NowSeconds
    {
        get { return DateTime.Now.Ticks / TimeSpan.TicksPerSecond; }
    }

    public void Init()
    {
        PlayerData playerData = Facade.Instance.playerData;
        replying = playerData.Energy < maxEnergy && Facade.Instance.HeartIsExpiration;
    }

    public void StartReply()
    {
        Facade.Instance.playerData.ReplyEnergyTime = NowSeconds.ToString();
        replying = true;
    }

    /// <summary>
    /// Keeps the heart being refilled going; starts one when none is.
    /// </summary>
    public void ContinueReply()
    {
        if (!replying)
        {
            StartReply();
        }
    }

    public void StopReply()
    {
        replying = false;
    }

    /// <summary>
    /// Time until the next heart as "mm:ss"; a full interval while no heart is being refilled.
    /// </summary>
    public string GetRemainTime()
    {
        long remain = (long)replyInterval;
        if (replying)
        {
            remain -= NowSeconds - long.Parse(Facade.Instance.playerData.ReplyEnergyTime);
            if (remain < 0)
            {
                remain = 0;
            }
        }
        return (remain / 60).ToString("00") + ":" + (remain % 60).ToString("00");
    }

    void Update()
    {
        if (!replying)
        {
            return;
        }
        PlayerData playerData = Facade.Instance.playerData;
        long start = long.Parse(playerData.ReplyEnergyTime);
        int hearts = (int)((NowSeconds - start) / (long)replyInterval);
        if (hearts <= 0)
        {
            Facade.Instance.UpdateEnergyReplyTimeCountUI();
            return;
        }
        hearts = Mathf.Min(hearts, maxEnergy - playerData.Energy);
        if (hearts <= 0)
        {
            StopReply();
            return;
        }
        playerData.ReplyEnergyTime = (start + hearts * (long)replyInterval).ToString();
        Facade.Instance.EnergyUP(hearts);
    }
}

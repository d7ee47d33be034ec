/*
 * Shows queued PK results as pooled rows and folds them into the player's PK statistics and
 * diamond rewards. Callers add entries to resultDataList. Show creates the row pool on first use,
 * renders each entry, pays diamonds for wins, updates counters and empties the list, so each
 * result is counted once. Close hides the panel and returns every row to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class PKHistoryPanel : MonoBehaviour
{
    public struct ResultData
    {
        public int p1Score;
        public int p2Score;
        public string p2Name;
        public Sprite p2Head;
    }
    public PureObjectPool<PlayerPKResultUI> resultPool;
    public PlayerPKResultUI pfbResult;
    public Transform contentNode;

    public List<ResultData> resultDataList = new List<ResultData>();
    public void Show()
    {

        if (resultPool == null)
        {
            // The factory instantiates the row prefab under contentNode, and the recycle callback
            // hides the row. Rows pile up across Show calls until Close recycles them.
            resultPool = new PureObjectPool<PlayerPKResultUI>((_) => 
            {
                return Instantiate<PlayerPKResultUI>(pfbResult, contentNode);
            }, (_p, _u) => 
            {
                _u.Close();
            });
        }
        Sprite p1Head = Facade.Instance.GetPlayerImage();
        gameObject.SetActive(true);

        for (int i = 0; i < resultDataList.Count; ++i)
        {
            var n = resultDataList[i];
            resultPool.Allocate().Show(p1Head, n.p2Head,
                Facade.Instance.playerData.PlayerName, n.p2Name, n.p1Score, n.p2Score, Facade.Instance.playerData.VIP == 1);
            // A tie counts as a win, so equal scores also earn 80 diamonds.
            if (n.p1Score >= n.p2Score)
            {
                Facade.Instance.DiamondUP(80);
            }
        }

        // Each result adds one to PK_Times. A win raises PK_Win and PK_WinStreak and zeroes
        // PK_Lose; a loss zeroes the streak and raises PK_Lose, so PK_Lose counts consecutive
        // losses. For example, a win followed by two losses leaves a streak of 0 and PK_Lose at 2.
        for (int i = 0; i < resultDataList.Count; ++i)
        {
            var n = resultDataList[i];
            ++Facade.Instance.playerData.PK_Times;
            if (n.p1Score >= n.p2Score)
            {
                ++Facade.Instance.playerData.PK_Win;
                ++Facade.Instance.playerData.PK_WinStreak;
                Facade.Instance.playerData.PK_Lose = 0;
            }
            else
            {
                Facade.Instance.playerData.PK_WinStreak = 0;
                ++Facade.Instance.playerData.PK_Lose;
            }
        }
        resultDataList.Clear();
    }

    public void Close()
    {
        gameObject.SetActive(false);
        resultPool.RecycleAll();
    }

    public void btnClose()
    {
        Close();
    }
}

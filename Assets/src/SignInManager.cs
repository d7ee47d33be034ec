/*
 * Drives a seven-day sign-in panel whose progress is read and written only through delegates
 * passed to Init, which must run before Show or any claim. RefreshUI works out today's slot from
 * the sign-in count modulo 7 and from whether the last sign-in was before today. It then sets
 * every SignInReward slot and the receive, double and equip buttons. Claims go through
 * OnSignSuccess, once from TryClaim or doubled when the OnGetSignDoubleReward event fires, and
 * then advance the count and timestamp. With seven or more sign-ins Show leaves the panel hidden
 * and opens the lottery instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class SignInManager : MonoBehaviour
{
    [SerializeField] SignInReward [] rewardList;
    
    Func<int> getSignCount;
    Action<int> setSignCount;
    Func<DateTime> getFinalSignInTime;
    Action<DateTime> setFinalSignTime;

    [SerializeField] Button reciveBtn;
    [SerializeField] Button equipBtn;
    [SerializeField] Button doubleBtn;

	[SerializeField] UnityEngine.UI.Image itemImage;
	[SerializeField] Text itemNum;

    public void Init(Func<int> _getSignCount, Action<int> _setSignCount, Func<DateTime> _getFinalSignTime, Action<DateTime> _setFinalSignTime)
    {
        getSignCount = _getSignCount;
        setSignCount = _setSignCount;
        getFinalSignInTime = _getFinalSignTime;
        setFinalSignTime = _setFinalSignTime;
    }
    void Start()
    {
        EventHandler.RegisterEvent("OnGetSignDoubleReward", () => 
        {
            OnSignSuccess(2);
        });
    }

    public bool IsDisplay()
    {
        return gameObject.activeSelf;
    }

    public void Show()
    {
        Debug.Log("SignInPanel Show");
        RefreshUI();
        // On the first Show of a new day after seven sign-ins, the player's SignInCount is raised
        // and the lottery is reset and shown.
        if (getSignCount() >= 7)
        {
            if (Facade.Instance.finalSignInTime.Date < DateTime.Now.Date)
            {
                Facade.Instance.playerData.SignInCount += 1;
                Facade.Instance.LotteryTimeReset();
                Facade.Instance.ShowLotteryPanel(false);
            }
        }
        else
        {
            this.gameObject.SetActive(true);
            string s = PushEventButton.PushEventType.ShowDailyReward.ToString();
            Dictionary<string, string> d = new Dictionary<string, string>();
            // Reports the 1-based day in the cycle, e.g. a count of 3 gives day 4.
            d.Add("d", (getSignCount() % 7 + 1).ToString());
            PushEventButton.PushEvent(s, d);
        }
    }
  
    private void RefreshUI()
    {
        if (Facade.LogEnabled)
            Debug.Log("getSignCount：" + getSignCount());
        DateTime curTime = DateTime.Now;
        
        equipBtn.gameObject.SetActive(false);

        doubleBtn.gameObject.SetActive(true);
        reciveBtn.gameObject.SetActive(false);

        // The preview shows the icon of slot count % 7 and twice the first reward's value,
        // matching the doubled claim.
        itemImage.sprite = rewardList [getSignCount() % 7].itemIcon;
        itemNum.text = "x" + (rewardList[getSignCount() % 7].RewardList[0].value*2);

        if (getSignCount() >= 7)
        {
            // Assumes rewardList holds at least seven slots; all of them are shown as claimed.
            for (int i = 0; i != 7; i++)
            {
                rewardList[i].ChangeState(false, false);
            }
        }
        else
        {
            // Not yet signed today: the next slot is highlighted and claimable, earlier slots show
            // as claimed and later ones as pending. Skin and VIP rewards hide the double button
            // and show the single receive button.
            if (getFinalSignInTime().Date < curTime.Date)
            {
                int nextClaimIndex = getSignCount() % 7;
                rewardList[nextClaimIndex].ChangeState(true, true);
                if (rewardList[nextClaimIndex].RewardList[0].type == SignInReward.RewardType.Skin ||
                   rewardList[nextClaimIndex].RewardList[0].type == SignInReward.RewardType.VIP)
                {
                    doubleBtn.gameObject.SetActive(false);
                    reciveBtn.gameObject.SetActive(true);
                }
                for (int i = 0; i != nextClaimIndex; i++)
                {
                    rewardList[i].ChangeState(false, false);
                }
                for (int i = nextClaimIndex + 1; i != rewardList.Length; i++)
                {
                    rewardList[i].ChangeState(false, true);
                }
            }
            else if (getFinalSignInTime().Date == curTime.Date) //is claimed
            {
                // Already signed today: the slot just claimed is count - 1, e.g. count 3
                // highlights slot 2, and a skin reward swaps the double button for equip.
                int finalClaimIndex = ((getSignCount() - 1) % 7);
                rewardList[finalClaimIndex].ChangeState(true, false);
                if (rewardList[finalClaimIndex].RewardList[0].type == SignInReward.RewardType.Skin)
                {
                    doubleBtn.gameObject.SetActive(false);
                    equipBtn.gameObject.SetActive(true);
                }

                for (int i = 0; i != finalClaimIndex; i++)
                {
                    rewardList[i].ChangeState(false, false);
                }
                for (int i = finalClaimIndex + 1; i != rewardList.Length; i++)
                {
                    rewardList[i].ChangeState(false, true);
                }
            }
        }     
    }
    public void TryClaim()
    {
        // A visible equip button means today's reward was already taken, so no second claim
        // happens.
        if (equipBtn.gameObject.activeSelf)
            return;
        OnSignSuccess(1);
    }

    public void OnSignSuccess(int mult)
    {
        // The reward slot is chosen before the count advances; afterwards RefreshUI sees today's
        // date and takes the claimed branch.
        bool d = rewardList[getSignCount() % 7].doubleReward;
        rewardList[getSignCount() % 7].GetReward(mult);

        setSignCount(getSignCount() + 1);
        setFinalSignTime(DateTime.Now);

        RefreshUI();
        string s = PushEventButton.PushEventType.ClickDailyReward.ToString();
        Dictionary<string, string> d2 = new Dictionary<string, string>();
        d2.Add("d", (getSignCount() % 7 + 1).ToString());
        PushEventButton.PushEvent(s, d2);

        // The panel stays open only when the equip button is showing, so the player can equip the
        // skin just received.
        if(!equipBtn.gameObject.activeSelf)
            gameObject.SetActive(false);
    }
}

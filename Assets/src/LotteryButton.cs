/*
 * Drives the menu lottery icon. It shows a red-dot image while the player's lottery flag is set
 * and few draws were made today, logs view and click events, and opens the lottery panel through
 * Facade. Update polls every frame, so the dot follows flag and count changes made elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LotteryButton : MonoBehaviour
{
    public Button showLotteryPanel;

    public Image Image;
    
    void Start()
    {
        if (Facade.Instance.GetLotteryCount1Day() <= 3
            && Facade.Instance.playerData.LottertRed == 1)
        {
            Image.gameObject.SetActive(true);
        }
        else
        {
            Image.gameObject.SetActive(false);
        }
        var pushEvent = PushEventButton.PushEventType.MenuLotteryIcon;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("red",Facade.Instance.playerData.LottertRed.ToString());
        PushEventButton.PushEvent(pushEvent.ToString(),dic);
    }

    public void ShowPanel()
    {
        var pushEvent = PushEventButton.PushEventType.clicklottery;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("u",Facade.Instance.GetUserInfo);
        dic.Add("red",Facade.Instance.playerData.LottertRed.ToString());
        PushEventButton.PushEvent(pushEvent.ToString(),dic);
        Facade.Instance.ShowLotteryPanel(false);
        // When the flag is set, more than seven sign-ins exist and no draw was made today, the
        // last sign-in time is moved to now. DailyRewardLogic compares that time against the
        // current day.
        if (Facade.Instance.playerData.LottertRed == 1 
            && Facade.Instance.GetSignInCount() > 7
            && Facade.Instance.playerData.LotteryCounr1Day == 0)
        {
            Facade.Instance.finalSignInTime = System.DateTime.Now;
        }

        Facade.Instance.playerData.LottertRed = 0;
        Image.gameObject.SetActive(false);
    }
    
    void Update()
    {
        // The lottery time reset runs only after network time is synced and Facade is initialized,
        // and then it runs every frame.
        if (NetTime.Instance.Sync && Facade.Instance.inited)
        {
            Facade.Instance.LotteryTimeReset();       
        }
        if (Facade.Instance.playerData.LottertRed == 1
            && Facade.Instance.playerData.LotteryCounr1Day < 3)    
        {
            Image.gameObject.SetActive(true);
        }
        else
        {
            Image.gameObject.SetActive(false);
        }
    }
}

/*
 * Opens the lottery panel straight away once today's count reaches 3; below that it sets
 * AdsEvent.gameOverPanelPopupBtnLottery and requests a reward ad.
 */
using UnityEngine;

public class PopButtonLotteryButton : MonoBehaviour
{
    public void ShowLotteryButon()
    {
        if(Facade.Instance.playerData.LotteryCounr1Day >= 3)
        {
            Facade.Instance.ShowLotteryPanel(true);
            return;
        }
        AdsEvent.gameOverPanelPopupBtnLottery = true;
        EventHandler.ExecuteEvent<string, PushEventButton.AdButton,string>("ShowRewardAD", "lottery", PushEventButton.AdButton.ADLottery,"");
    }
}

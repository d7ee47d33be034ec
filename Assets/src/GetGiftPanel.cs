/*
 * Shows the gift a lottery spin won (prefab "pfb_GetGift Panel") and grants it. Receive takes it
 * as it is; the triple button asks for the "lottery_triplereward" rewarded ad, whose reward comes
 * back through Facade.LottertyTripleReward as ReceiveReward(3). Lottery types: 0 diamonds,
 * 1 hearts, 2 revive coins, 3 hours of unlimited revives, 4 hours of unlimited hearts. A gift is
 * granted once; the panel closes when it is.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GetGiftPanel : MonoBehaviour
{
    public Image giftImage;
    public Text numberText;
    public Button receiveButton;
    public Button tripleButton;

    private Lottery lottery;

    void Awake()
    {
        receiveButton.onClick.AddListener(() =>
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.click_lotteryreceive_receive.ToString(), null);
            ReceiveReward(1);
        });
        tripleButton.onClick.AddListener(() =>
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.click_lotteryreceive_ad.ToString(), null);
            EventHandler.ExecuteEvent<string, PushEventButton.AdButton, string>("ShowRewardAD", "lottery_triplereward", PushEventButton.AdButton.ADLotteryTriple, "");
        });
    }

    public void Show(Lottery lottery)
    {
        this.lottery = lottery;
        giftImage.sprite = lottery.showimage;
        if (lottery.type == "3" || lottery.type == "4")
        {
            numberText.text = lottery.number + "H";
        }
        else
        {
            numberText.text = "x" + lottery.number;
        }
        PushEventButton.PushEvent(PushEventButton.PushEventType.show_lotteryreceive.ToString(), null);
    }

    public void ReceiveReward(int multiple)
    {
        if (lottery == null)
        {
            return;
        }
        int count = lottery.number * multiple;
        Transform start = giftImage.transform;
        Facade facade = Facade.Instance;
        switch (lottery.type)
        {
            case "0":
                facade.OnDidGive_FreeDiamonds(start, facade.PlayerItemPanelDiamondImageTransf, count);
                break;
            case "1":
                facade.OnDidGive_FreeEnergy(start, facade.PlayerItemPanelEnergyImageTransf, count);
                break;
            case "2":
                facade.OnDidGive_FreeRevive(start, facade.PlayerItemPanelReviveImageTransf, count);
                break;
            case "3":
                facade.UpdateExpirationTime4Revive(TimeSpan.FromHours(count).Ticks);
                break;
            case "4":
                facade.UpdateExpirationTime4Heart(TimeSpan.FromHours(count).Ticks);
                break;
        }
        lottery = null;
        gameObject.SetActive(false);
    }
}

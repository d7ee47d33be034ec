/*
 * Handlers for the energy purchase panel: reward and purchase callbacks grant energy through
 * Facade.GetItem with the same flags, and the other methods close the buy-item panel or open the
 * diamond or revive panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyEnergyPanel : MonoBehaviour
{
    //==============================免费体力==================================
    public void GetFreeEnergyByReward()
    {
        ItemGetData data = new ItemGetData {type = ItemType.Energy, value = 1};
        Facade.Instance.GetItem(data, true, false, null);
    }
    //==============================免费体力==================================

    public void OnBuyEnergyFinish(int count)
    {
        // Grants count energy, while the free reward above always grants 1.
        ItemGetData data = new ItemGetData {type = ItemType.Energy, value = count};
        Facade.Instance.GetItem(data, true, false, null);
    }

    //页面关闭
    public void ClosePanel()
    {
        Facade.Instance.CloseBuyItemPanel();
    }

    //前往购买钻石
    public void ToBuyDiamond()
    {
        Facade.Instance.ShowBuyDiamondPanel();
    }

    //前往购买复活
    public void ToBuyRevive()
    {
        Facade.Instance.ShowBuyRevivePanel();
    }
}

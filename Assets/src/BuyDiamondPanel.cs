/*
 * Handlers for the diamond purchase panel: reward and purchase callbacks grant diamonds through
 * Facade.GetItem with the same flags, and the other methods close the buy-item panel or open the
 * revive or energy panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyDiamondPanel : MonoBehaviour
{
    //==============================免费钻石==================================
    public void GetFreeDiamondByReward()
    {
        ItemGetData data = new ItemGetData {type = ItemType.Diamond, value = 1};
        Facade.Instance.GetItem( data, true, false, null );
    }
    //==============================免费钻石==================================

    public void OnBuyEnergyFinish(int count)
    {
        // Grants count diamonds, while the free reward above always grants 1.
        ItemGetData data = new ItemGetData {type = ItemType.Diamond, value = count};
        Facade.Instance.GetItem(data, true, false, null);
    }
    //页面关闭
    public void ClosePanel( )
    {
        Facade.Instance.CloseBuyItemPanel( );
    }

    //前往购买复活
    public void ToBuyRevive()
    {
        Facade.Instance.ShowBuyRevivePanel();
    }

    public void ToBuyEnergy( )
    {
        Facade.Instance.ShowBuyEnergyPanel();
    }
}

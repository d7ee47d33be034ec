/*
 * Manages the buy-item panel. Tab toggles report analytics events when switched on. Purchase
 * callbacks tell Facade about the success, then either grant items or extend timed unlimited
 * effects, and cached counts keep the currency labels from being rewritten needlessly. Start hides
 * every canvas and arranges for firstPurchaseEvent to fire either at once, when the player is no
 * longer on a first purchase, or at the end of the frame after the first successful purchase.
 * Requests to open a purchase panel are forwarded to GNADToGiftPanel with a tab index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BuyPlayerItemManger : MonoBehaviour
{
    [SerializeField] private Canvas m_TabCanvas = null;
    [SerializeField] private Canvas m_DiamondCanvas = null;
    [SerializeField] private Canvas m_EnergyCanvas = null;
    [SerializeField] private Canvas m_ReviveCanvas = null;

    [SerializeField] private Toggle m_DiamondToggle = null;
    [SerializeField] private Toggle m_EnergyToggle = null;
    [SerializeField] private Toggle m_ReviveToggle = null;
    public Transform freeDiamondPos;
    public Transform freeEnergyPos;
    public Transform freeRevivePos;
    public UnityEngine.Events.UnityEvent firstPurchaseEvent;
    /// <summary>
    /// Keeps CloseBuyItemPanel from running again while already closed; Start resets it to true
    /// whatever the Inspector holds.
    /// </summary>
    [SerializeField] private bool           m_Closed          = true;
    //================================================ 货币文本 ================================================
    [SerializeField] private Text CurrenDiamondNum = null;
    [SerializeField] private Text CurrenEnergyNum  = null;
    [SerializeField] private Text CurrenReviveNum  = null;

    /// <summary>
    /// -1 means nothing shown yet, so the first update with any count of 0 or more writes the
    /// label; later updates with an unchanged count skip the text assignment.
    /// </summary>
    private                   int    diamondNum = -1;
    private                   int    energyNum  = -1;
    private                   int    reviveNum  = -1;
    [SerializeField] private GameObject EnergyUnlimited = null;
    [SerializeField] private GameObject reviveUnlimited = null;

    /// <summary>
    /// Run once by CloseBuyItemPanel and then cleared, so a caller must assign it again before each
    /// close it wants to hear about.
    /// </summary>
    public Action onCloseAction;

    void Start()
    {
        // The p values (energy 0, diamond 1, revive 2) match the indices the Show*Panel methods
        // pass to GNADToGiftPanel; the diamond and energy tabs also report ad button events.
        m_DiamondToggle.onValueChanged.AddListener(b =>
        {
            if (b)
            {
                string eventName1 = "Show_204";
                Dictionary<string,string> eventContent1 = new Dictionary<string, string>();
                eventContent1.Add("p","1");
                PushEventButton.PushEvent(eventName1,eventContent1);
                
                string eventName = PushEventButton.PushEventType.ad_buttonshow.ToString();
                Dictionary<string,string> eventContent = new Dictionary<string, string>();
                eventContent.Add("p","store_diamond");
                PushEventButton.PushEvent(eventName,eventContent);
                
                string eventName2 = PushEventButton.PushEventType.ad_shouldshow.ToString();
                Dictionary<string,string> eventContent2 = new Dictionary<string, string>();
                eventContent2.Add("p","store_diamond");
                PushEventButton.PushEvent(eventName2,eventContent2);
            }
        });
        m_ReviveToggle.onValueChanged.AddListener(b =>
        {
            if (b)
            {
                string eventName = "Show_204";
                Dictionary<string,string> eventContent = new Dictionary<string, string>();
                eventContent.Add("p","2");
                PushEventButton.PushEvent(eventName,eventContent);
            }
        });
        m_EnergyToggle.onValueChanged.AddListener(b =>
        {
            if (b)
            {
                string eventName = "Show_204";
                Dictionary<string,string> eventContent = new Dictionary<string, string>();
                eventContent.Add("p","0");
                PushEventButton.PushEvent(eventName,eventContent);
                
                string eventName1 = PushEventButton.PushEventType.ad_buttonshow.ToString();
                Dictionary<string,string> eventContent1 = new Dictionary<string, string>();
                eventContent1.Add("p","store_heart");
                PushEventButton.PushEvent(eventName1,eventContent1);
                
                string eventName2 = PushEventButton.PushEventType.ad_shouldshow.ToString();
                Dictionary<string,string> eventContent2 = new Dictionary<string, string>();
                eventContent2.Add("p","store_heart");
                PushEventButton.PushEvent(eventName2,eventContent2);
            }
        });
        // Every tab starts hidden and the panel counts as closed.
        m_TabCanvas.gameObject.SetActive(false);
        m_DiamondCanvas.enabled = false;
        m_EnergyCanvas.enabled = false;
        m_ReviveCanvas.enabled = false;
        m_Closed = true;
        // Read once here; from then on the captured local, not the Facade flag, decides whether
        // the purchase listener below still acts.
        bool isFirstPurchase = Facade.Instance.isFirstPurchase;
        // Not a first purchase: raise the event now and skip registering the listener.
        if (!isFirstPurchase)
        {
            firstPurchaseEvent.Invoke();
            return;
        }
       
        // Only the first success after Start starts the coroutine; the local is then false, so
        // later successes do nothing.
        Facade.Instance.AddPurchaseSuccessListerer(() =>
        {
            if (isFirstPurchase)
                StartCoroutine(TaskOnPurchaseFinish());
            isFirstPurchase = false;
        });
    }
    /// <summary>
    /// Defers firstPurchaseEvent to the end of the current frame instead of raising it inside the
    /// purchase-success callback.
    /// </summary>
    IEnumerator TaskOnPurchaseFinish()
    {
        Debug.Log("移除");
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
       
        yield return wait;
        firstPurchaseEvent.Invoke();
    }
    /// <summary>
    /// Shows either the unlimited marker or the energy count, never both.
    /// </summary>
    public void ShowEnergyUnlimited(bool show)
    {
        EnergyUnlimited.SetActive(show);
        CurrenEnergyNum.gameObject.SetActive(!show);
    }

    public void ShowReviveUnlimited(bool show)
    {
        reviveUnlimited.SetActive(show);
        CurrenReviveNum.gameObject.SetActive(!show);
    }

    public void UpdateCurrentDiamondNum(int num)
    {
        if (diamondNum != num) {
            diamondNum = num;
            CurrenDiamondNum.text = num.ToString();
        }
    }

    public void UpdateCurrentEnergyNum(int num)
    {
        if (energyNum != num) {
            energyNum = num;
            CurrenEnergyNum.text = num.ToString();
        }
    }

    public void UpdateCurrentReviveNum(int num)
    {
        if (reviveNum != num) {
            reviveNum = num;
            CurrenReviveNum.text = num.ToString();
        }
    }

    //钻石购买成功
    public void OnBuDiamondFinish(int count)
    {
        // Each purchase handler reports success to Facade first, then grants count items of its
        // type with the same flags as the free rewards.
        Facade.Instance.OnPurchaseSuccess();
        ItemGetData data = new ItemGetData {type = ItemType.Diamond, value = count};
        Facade.Instance.GetItem(data, true, false, null);
    }

    //复活游戏币购买成功
    public void OnBuyReviveFinish(int count)
    {
        Facade.Instance.OnPurchaseSuccess();
        ItemGetData data = new ItemGetData {type = ItemType.Revive, value = count};
        Facade.Instance.GetItem(data, true, false, null);
    }

    //游戏币购买成功
    public void OnBuyEnergyFinish(int count)
    {
        Facade.Instance.OnPurchaseSuccess();
        ItemGetData data = new ItemGetData {type = ItemType.Energy, value = count};
        Facade.Instance.GetItem(data, true, false, null);
    }

    //无限复活购买成功
    public void OnBuyInfinteReviveFinish(float h)
    {
        Facade.Instance.OnPurchaseSuccess();
        // Hours become ticks for the expiration update: h = 1 gives 36,000,000,000 ticks, at
        // 10,000,000 ticks per second.
        Facade.Instance.UpdateExpirationTime4Revive(TimeSpan.FromHours(h).Ticks);
    }

    public void OnBuyEnergyDayFinsih( int day )
    {
        Facade.Instance.OnPurchaseSuccess();
        // Days are converted via hours; day = 3 gives TimeSpan.FromHours(72).
        Facade.Instance.UpdateExpirationTime4Heart( TimeSpan.FromHours( 24 * day ).Ticks );
    }

    public void OnBuyEnergyDayFinsihGN( double day )
    {
        Facade.Instance.OnPurchaseSuccess();
        // The double version accepts fractional days, so day = 0.5 extends by 12 hours.
        Facade.Instance.UpdateExpirationTime4Heart( TimeSpan.FromHours( ( 24d * day)) .Ticks );
    }

    public void CloseBuyItemPanel()
    {
        // Returns at once while m_Closed is true, so repeated close requests do nothing.
        if (m_Closed) return;
        m_TabCanvas.gameObject.SetActive(false);
        m_ReviveToggle.isOn = false;
        m_EnergyToggle.isOn = false;
        m_DiamondToggle.isOn = false;
        m_Closed = true;
        // The callback runs before the player item panel is shown and is cleared afterwards, so it
        // fires at most once per assignment.
        if (onCloseAction != null)
        {
            onCloseAction();
        }

        onCloseAction = null;
        Facade.Instance.ShowPlayerItemPanel();
    }

    public void OnClickBuyItemPanelCloseButton()
    {
        // Closing goes through Facade rather than calling CloseBuyItemPanel directly.
        Facade.Instance.CloseBuyItemPanel();
    }

    public void ShowBuyRevivePanel()
    {
        Facade.Instance.uiManager.GNADToGiftPanel.Show(2);
    }

    public void ShowBuyEnergyPanel()
    {
        Facade.Instance.uiManager.GNADToGiftPanel.Show(0);
    }

    public void ShowBuyDiamondPanel()
    {
        Facade.Instance.uiManager.GNADToGiftPanel.Show(1);
    }

    public void RemoveAdas()
    {
        // Only sets the Facade flag; nothing here hides ads itself.
        Facade.Instance.RemovePopAds = true;
    }
   
}

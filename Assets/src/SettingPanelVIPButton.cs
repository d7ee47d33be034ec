/*
 * Sets the settings label's text key to the VIP welcome or the free membership offer, from the
 * player's VIP flag at Start and from later subscription events.
 */
using System;
using UnityEngine;
public class SettingPanelVIPButton : MonoBehaviour
{
    LocalizationTextV2 lt;
    LocalizationOverrideExpandText loet;
    // Start is called before the first frame update
    void Start()
    {
        this.lt = this.GetComponent<LocalizationTextV2>();
        this.loet = this.GetComponent<LocalizationOverrideExpandText>();
        // Only a VIP value of 1 counts as subscribed.
        if (Facade.Instance.playerData.VIP == 1)
        {
            loet.key = "welcome_vip";
            lt.Refresh();
        }
        else
        {
            loet.key = "free_vip_membership";
            lt.Refresh();
        }
        EventHandler.RegisterEvent("Subscription", () => {
            loet.key = "welcome_vip";
            lt.Refresh();
        });

        EventHandler.RegisterEvent("CancelSubscription", () => {
            loet.key = "free_vip_membership";
            lt.Refresh();
        });
    }
}

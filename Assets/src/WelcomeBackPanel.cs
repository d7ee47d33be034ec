/*
 * The welcome-back gift (prefab "pfb_Welcome Back Panel"): diamonds for a player back on a new
 * day, given once a day. The gift is given when the rewarded ad the panel offers has been watched:
 * AdsEvent.UpdateWelcomeBackPanelCount calls OnGiven on the panel it holds, which this panel sets.
 * Giving flies the diamonds to the player item panel, marks today's gift as taken
 * (PlayerData.FinalWelcomeDiamondDateTime, read by the comeback check) and closes the panel.
 */
using System;
using UnityEngine;

public class WelcomeBackPanel : MonoBehaviour
{
    public int diamondCount = 100;
    public Transform diamondTransf;

    void Awake()
    {
        AdsEvent.welcomeBackPanel = this;
    }

    public void OnGiven()
    {
        Facade.Instance.OnDidGive_FreeDiamonds(diamondTransf, Facade.Instance.PlayerItemPanelDiamondImageTransf, diamondCount);
        Facade.Instance.playerData.FinalWelcomeDiamondDateTime = DateTime.Now.Ticks.ToString();
        gameObject.SetActive(false);
    }
}

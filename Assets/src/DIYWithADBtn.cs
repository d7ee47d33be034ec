/*
 * Two button handlers that lead to the DIY local clip list. While playerData.DIYGM is 0 they first
 * need write storage permission and then ask for a rewarded ad tagged "diy"; the two differ only
 * in placement code, "201" or "209". With DIYGM nonzero they open the clip list at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DIYWithADBtn : MonoBehaviour
{
    public void OnClik()
    {
        if (Facade.Instance.playerData.DIYGM==0)
        {
            bool hasStoregePermission = Facade.Instance.GetWriteStoragePermission();
            // Without permission the click only requests it and ends, so the player must tap again
            // once it is granted.
            if (!hasStoregePermission)
            {
                Facade.Instance.FetchWriteStoragePermissions();
                return;
            }

            PushEventButton.PushEvent(PushEventButton.PushEventType.ad_upload_btn.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo },{"p","201" } });
            // The placement code passed to the ad matches the "p" value in the analytics event
            // just sent.
            EventHandler.ExecuteEvent("ShowRewardAD", "diy",PushEventButton.AdButton.ad_upload_btn,"201");
        }
        else
        {
            Facade.Instance.DIYShowLocalClipList();
        }
    }

    public void MusiclistClick()
    {
        if (Facade.Instance.playerData.DIYGM == 0)
        {
            bool hasStoregePermission = Facade.Instance.GetWriteStoragePermission();
            if (!hasStoregePermission)
            {
                Facade.Instance.FetchWriteStoragePermissions();
                return;
            }

            PushEventButton.PushEvent(PushEventButton.PushEventType.ad_upload_btn.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "p", "209" } });
            EventHandler.ExecuteEvent("ShowRewardAD", "diy", PushEventButton.AdButton.ad_upload_btn, "209");
        }
        else
        {
            Facade.Instance.DIYShowLocalClipList();
        }
    }
}

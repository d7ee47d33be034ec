/*
 * Popup that offers one locked stage for unlocking by rewarded ad. Show asks Facade for a
 * candidate, fills name, author and cover, sends the show event and opens the panel, returning
 * false and staying closed when there is none. The unlock click sends its event, records the stage
 * id on Facade, raises ShowRewardAD and closes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
public class UnlockWithAdDailyPanel : MonoBehaviour
{
    public Image stageImage;
    public Text stageName;
    public Text author;
    /// <summary>
    /// Stays -1 until Show picks a stage.
    /// </summary>
    public int stageID = -1;
    bool inited;
    public void OnClickUnlickWithAD()
    {
        string eventType = PushEventButton.PushEventType.click_unlockpopup_unlock.ToString();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("u", Facade.Instance.GetUserInfo);
        dic.Add("sid", stageID.ToString());
        PushEventButton.PushEvent(eventType, dic);
        // Set on Facade before ShowRewardAD is raised, so the id is already in place when
        // listeners handle the event.
        Facade.Instance.unlockWithADTargetStageID = stageID;
        EventHandler.ExecuteEvent<string, PushEventButton.AdButton, string>("ShowRewardAD", "unlock_stage", PushEventButton.AdButton.AD_UNLOCK_STAGE,stageID.ToString());
        Close();
    }

    public bool Opened()
    {
        return gameObject.activeSelf;
    }

    public bool Show()
    {
        // The image listener is registered on the first Show only, so repeated opens don't stack
        // handlers; it ignores other stages and applies only while this component is enabled.
        if (!inited)
        {
            inited = true;
            EventHandler.RegisterEvent<int>("OnStageImageLoaded", (_id) =>
            {
                if (enabled && _id == stageID)
                {
                    stageImage.sprite = Facade.Instance.GetStageByID(_id).stageimage;
                }
            });
        }
        Stage stage = Facade.Instance.GetLockADOrDiamondStage();
        if (stage != null)
        {
            string eventType = PushEventButton.PushEventType.show_unlockpopup.ToString();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("u", Facade.Instance.GetUserInfo);
            dic.Add("sid", stage.id.ToString());
            PushEventButton.PushEvent(eventType, dic);

            stageID = stage.id;
            stageName.text = stage.stageName;
            author.text = stage.author;
            // Without a cover the default sprite shows and a load is requested; the listener above
            // or Update swaps in the image once it arrives.
            if (stage.stageimage == null)
            {
                stageImage.sprite = StageButtonUI.defaultStageSprite;
                Facade.Instance.TryLoadStageImage(stageID);
            }
            else
            {
                stageImage.sprite = stage.stageimage;
            }
            gameObject.SetActive(true);
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Runs only while the panel object is active; each frame it either requests the cover again or
    /// copies the loaded one onto the image.
    /// </summary>
    private void Update()
    {
        if (Facade.Instance.GetStageByID(stageID).stageimage == null)
        {
            Facade.Instance.TryLoadStageImage(stageID);
        }
        else
        {
            stageImage.sprite = Facade.Instance.GetStageByID(stageID).stageimage;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}

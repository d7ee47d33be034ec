/*
 * Holds a stage id and whether the panel was opened from the game-over screen. The play-with-ad
 * click writes both to Facade before raising ShowRewardAD with the unlock_stage placement, then
 * closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnlockWithADTipsPanel : MonoBehaviour
{
    int stageID;
    bool gameOverPanel;
    public void Show( int stageID,bool gameOverPanel)
    {
        this.gameOverPanel = gameOverPanel;
        this.stageID = stageID;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClickPlayWithAD()
    {
        Facade.Instance.unlockWithADTargetStageID = stageID;
        Facade.Instance.unlockStageWithADInGameOverPanel = gameOverPanel;
        EventHandler.ExecuteEvent<string, PushEventButton.AdButton, string>("ShowRewardAD", "unlock_stage", PushEventButton.AdButton.AD_UNLOCK_STAGE,stageID.ToString());
        Close();
    }
}

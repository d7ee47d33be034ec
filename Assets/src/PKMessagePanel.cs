/*
 * Modal shown after a PK match in one of two modes, waiting for the opponent or network error.
 * Each mode toggles its own child object and sends a tracking event with the user info. The
 * buttons hand control back to the PK panel: the error button closes it and returns to the menu
 * scene, quit triggers its back button, and play again starts a new match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PKMessagePanel : MonoBehaviour
{
    public GameObject waitPlayer;
    public GameObject netError;
    public void ShowWaitPlayer()
    {
        waitPlayer.SetActive(true);
        netError.SetActive(false);
        gameObject.SetActive(true);

        PushEventButton.PushEvent(PushEventButton.PushEventType.show_pkendback.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } });
    }
    public void ShowNetError()
    {
        waitPlayer.SetActive(false);
        netError.SetActive(true);
        gameObject.SetActive(true);
        PushEventButton.PushEvent(PushEventButton.PushEventType.show_pkneterror.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } });
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes this panel and the PK panel before leaving the stage scene for the menu.
    /// </summary>
    public void OnClickOK_NetError()
    {
        Close();
        Facade.Instance.uiManager.stageMenuPanel.pkPanel.Close();
        Facade.Instance.Stage2MenuScene();
        PushEventButton.PushEvent(PushEventButton.PushEventType.click_pkneterror_ok.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } });
    }

    public void OnClickQuit()
    {
        gameObject.SetActive(false);
        Facade.Instance.uiManager.stageMenuPanel.pkPanel.OnClickBackBtn();
        PushEventButton.PushEvent(PushEventButton.PushEventType.click_pkendback_quit.ToString(), new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo } });
    }
    public void OnClickPlayAgain()
    {
        gameObject.SetActive(false);
        Facade.Instance.uiManager.stageMenuPanel.pkPanel.MatchAgain();
        // MatchTimes is raised before the event, so the sent count includes this rematch.
        ++Facade.Instance.playerData.MatchTimes;
        PushEventButton.PushEvent(PushEventButton.PushEventType.click_pkendback_rematch.ToString(), 
            new Dictionary<string, string>() { 
                { "u", Facade.Instance.GetUserInfo }, 
                { "count", Facade.Instance.playerData.MatchTimes.ToString() } });
    }
}

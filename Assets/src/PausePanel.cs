/*
 * Pause menu whose buttons are found by child name. Both buttons log a click event, hide the panel
 * and resume play. Quit then calls PlayerDie with false, so the game resumes before the player
 * dies.
 */
using UnityEngine;
using UnityEngine.UI;
public class PausePanel : MonoBehaviour
{
    public Text progressText;

    void Start()
    {
        transform.Find("ContinueButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.Click_Pause_Continue.ToString(), null);
            gameObject.SetActive(false);
            Facade.Instance.Continue();
        });

        transform.Find("QuitButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.Click_Pause_Quit.ToString(), null);
            gameObject.SetActive(false);
            Facade.Instance.Continue();
            Facade.Instance.PlayerDie(false);
        });
    }

}

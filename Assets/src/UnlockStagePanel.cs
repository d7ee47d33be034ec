/*
 * Shows up to stage.Length newly unlocked stages in slots and plays a reward sound and particles
 * after a short delay. It also holds handlers that log a click event for the three social buttons
 * and then open a link or the settings manager's share call. Show fills `ids` in the same order as
 * the slots, and Update relies on that order to match unlockimages entries. Update keeps each
 * image on the default sprite until the stage's own image has loaded.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public class UnlockStagePanel : MonoBehaviour
{
    [SerializeField]
    UnlockedStageButton[] stage;

    [SerializeField]
    Button closeButton;

    [SerializeField]
    Button kakao;

    [SerializeField]
    Button line;

    [SerializeField]
    Button facebook;

    [SerializeField]
    ParticleSystem[] psArray;
    /// <summary>
    /// Holds one entry per filled slot in slot order, so unlockimages must contain at least
    /// ids.Count images.
    /// </summary>
    public List<int> ids;

    public Text text;


    public List <Image> unlockimages=new List<Image>();
    public void Start()
    {
        // The social buttons and the text start hidden, so their handlers run only if something
        // else shows those buttons.
        kakao.gameObject.SetActive(false);
        line.gameObject.SetActive(false);
        facebook.gameObject.SetActive(false);
        text.gameObject.SetActive(false);
        // Closing only deactivates the panel; ids and the slot contents stay as they are until the
        // next Show.
        closeButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void ToKakao()
    {
        Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
        dictionary1.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(PushEventButton.PushEventType.Click_208_kakao.ToString(), dictionary1);
        Application.OpenURL("https://open.example/o/community");
    }
    public void ToLine()
    {
        Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
        dictionary1.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(PushEventButton.PushEventType.Click_208_line.ToString(), dictionary1);
        Application.OpenURL("http://line.example/community");
    }
    public void ToFacebook()
    {
        Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
        dictionary1.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(PushEventButton.PushEventType.Click_208_Facebook.ToString(), dictionary1);
        Facade.Instance.settingManager.ClickToFB();
    }

    public void Show(UnlockStageParam[] param)
    {
        ids = new List<int>();
        // With 3 slots and 2 params, slots 0 and 1 are filled, slot 2 is hidden and ids holds 2
        // ids; any params beyond stage.Length are ignored.
        for (int index = 0; index != stage.Length; ++index)
        {
            if (index >= param.Length)
            {
                stage[index].Hide();
            }
            else
            {
                stage[index].Show(param[index].id, param[index].stageName, param[index].author, param[index].sprite);
                ids.Add(param[index].id);
            }
        }

        gameObject.SetActive(true);

        ActionQueue actionQueue = Facade.Instance.AddNewActionQueque();
        // UI raycasts are blocked from here until the delayed action turns the blocking panel off.
        Facade.Instance.ShowBlockUIRaycastPanel();
        // The first action waits 0.7 seconds; the second then plays the sound, plays every
        // particle system in psArray and removes the raycast block.
        actionQueue.PushAction(new DelayAction(0.7f).Update).PushAction((float arg) =>
         {
             Facade.Instance.PlaySound("Crown", false);
             foreach (var v in psArray)
             {
                 v.Play();
             }
             Facade.Instance.DisableBlockUIRaycastPanel();
             return true;
         });
    }

    private void Update()
    {
        for (int i = 0; i < ids.Count; i++)
        {
            // While a stage image is missing, TryLoadStageImage is called again on every frame
            // until GetStageByID returns a non-null stageimage.
            if (Facade.Instance.GetStageByID(ids[i]).stageimage == null)
            {
                unlockimages[i].sprite = StageButtonUI.defaultStageSprite;
                Facade.Instance.TryLoadStageImage(ids[i]);
            }
            else
            {
                unlockimages[i].sprite = Facade.Instance.GetStageByID(ids[i]).stageimage;
            }
        }

    }
}

/*
 * One slot of the unlock panel. It shows a stage's name, author and picture, keeps both images in
 * sync with the stage's loaded image, and switches its background according to the stage's
 * chinesestyle flag. Its play button enters the stage through the menu route or the in-game route,
 * depending on the active scene. It then closes the unlock panel only if entry succeeded and logs
 * analytics events either way.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

[RequireComponent(typeof(Button))]
public class UnlockedStageButton : MonoBehaviour {
    private string stageName;

    private int id;
    [SerializeField]
    private Text stageNameText;
    [SerializeField]
    private Text authorText;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Image image2;
    public GameObject Festivial;
    public GameObject bg;

    private void Start()
    {
        // The child path must exist under this object; Find returns null otherwise, and
        // GetComponent would then throw.
        transform.Find("UnLockPanel/PlayButton").GetComponent<Button>().onClick.AddListener(OnClickPlay);
    }

    public void OnClickPlay()
    {
        bool enterResult = false;
        // Only a scene named exactly "Menu" takes the menu route; every other scene uses
        // OnGameStageClickNextStage.
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            enterResult = Facade.Instance.OnMenuSceneClickPlay(id, true, "PLAY");
        }
        else
        {
            enterResult = Facade.Instance.OnGameStageClickNextStage(id);
        }
        if (enterResult)
        {
            Facade.Instance.HideStageUnlockPanel();
        }
        // The analytics event is sent whether or not the stage was entered.
        Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
        dictionary1.Add("p", "208");
        dictionary1.Add("sid", id.ToString());
        dictionary1.Add("u", Facade.Instance.GetUserInfo);
        dictionary1.Add("sid_lan", id + "_" + SimpleLocalization.Instance.Language.ToString());
        PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString(), dictionary1);
        // Ids 201 to 211 inclusive also send a per-stage event; id 205, for example, sends
        // "NewPlay_205" with no parameters.
        if (id <= 211 && id >= 201)
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString() + "_" + id, null);
        }
    }
    public void Show(int id, string stageName, string author, Sprite musicImage)
    {

        this.id = id;
        this.stageName = stageName;
        stageNameText.text = stageName;
        authorText.text = author;
        gameObject.SetActive(true);

        // The sprite passed in is shown at once, but Update replaces it on the next frame with
        // either the loaded stage image or the default sprite.
        image2.sprite = image.sprite = musicImage;
    }

    private void Update()
    {
        // Update polls every frame while the slot is active and requests the image again on each
        // frame until it loads.
        if (Facade.Instance.GetStageByID(id).stageimage == null)
        {
            image2.sprite = image.sprite = StageButtonUI.defaultStageSprite;
            Facade.Instance.TryLoadStageImage(id);
        }
        else
        {
            image2.sprite = image.sprite= Facade.Instance.GetStageByID(id).stageimage;
        }
        // Exactly one of bg and Festivial is active at a time, chosen from the stage's
        // chinesestyle flag.
        if (Facade.Instance.GetStageByID(id).chinesestyle)
        {
            bg.SetActive(false);
            Festivial.SetActive(true);
        }
        else
        {
            bg.SetActive(true);
            Festivial.SetActive(false);
        }

    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Abstract base for pooled stage buttons. InitStaticMember loads sprites shared by all instances,
 * and only its first call does so. OnSpawn wires shared behavior: the difficulty image swap
 * through AutoRollText, the late image-load event and the try-listen button. InitUI binds a
 * StageElement, links it back to this button and fills name, author, image and position; OnRecyle
 * breaks that link. Subclasses call the base first and add their own fields, and override
 * ChangePlayStateUI, which does nothing here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class StageButtonUI : MonoBehaviour
{

    /// <summary>
    /// Null between OnRecyle and the next InitUI; _inited tracks the same period.
    /// </summary>
    public HomePanelStageButtonPool.StageElement myStageElement;

    public Text nameText;
    public Text authorText;
    public Image musicImage;
    /// <summary>
    /// Degrees per second used by subclass LateUpdate rotation. A negative value turns the cover
    /// clockwise.
    /// </summary>
    public float rotateSpeed = -20;

    [HideInInspector]
    public bool rec;

    protected bool _inited = false;

    public Image playStateImage;
    public Button tryListenButton;
    public Image loadingImage;
    public Canvas loadingCanvas;

    public static Sprite pauseSprite;
    public static Sprite playSprite;
    /// <summary>
    /// Set by the first InitStaticMember call. The static sprites stay null until then, and InitUI
    /// needs defaultStageSprite.
    /// </summary>
    protected static bool staticInited = false;
    protected static Sprite gotCrownSprite;
    protected static Sprite gotCupSprite;
    protected static Sprite normalCrownSprite;
    protected static Sprite normalCupSprite;
    protected static Sprite normalCollectSprite;
    protected static Sprite collectSprite;

    protected string panelName = "";

    public AutoRollText autoRollText;
    public Image dymaicDifficultyImage;
    public Image difficultyImage;

    public static Sprite defaultStageSprite;
    public virtual void OnSpawn()
    {

        if (autoRollText != null)
        {
            autoRollText.AddRollAction(() =>
            {
                dymaicDifficultyImage.enabled = true;
                difficultyImage.enabled = false;
            }, () =>
            {
                difficultyImage.enabled = true;
                dymaicDifficultyImage.enabled = false;
            });
        }

        // A stage image can load after InitUI has shown the default sprite. This listener swaps in
        // the loaded sprite when the id matches a button that is still bound.
        EventHandler.RegisterEvent("OnStageImageLoaded", (int _id) =>
        {
            if (_inited && myStageElement.id == _id)
            {
                musicImage.sprite = myStageElement.stageSprite;
            }
        });

        if (tryListenButton != null)
            tryListenButton.onClick.AddListener(() =>
            {
                Facade.Instance.ChangeBGMPlayState(myStageElement.id, false);
                #region PUSH Try Listen
                // "1" if a clip for the stage is already held, "0" if GetClipByStageID returns
                // null.
                string haslocal = Facade.Instance.GetClipByStageID(myStageElement.id, false) == null ? "0" : "1";
                string data;
                if (!rec)
                {
                    data = PushEventButton.PushEventType.TL.ToString();
                }
                else
                {
                    data = PushEventButton.PushEventType.Rec_TL.ToString();
                }
                PushEventButton.PushEvent(data, new Dictionary<string, string>() { { "sid", myStageElement.id.ToString()}, { "u", Facade.Instance.GetUserInfo }, { "unlocked", Facade.Instance.playerData.GetStageUnlocked(myStageElement.id.ToString()).ToString()}, { "local", haslocal } });
                #endregion
            });
    }

    public static void InitStaticMember()
    {
        if (!staticInited)
        {
            staticInited = true;
            pauseSprite = Facade.Instance.GetSprite("icon_home_player02");
            playSprite = Facade.Instance.GetSprite("icon_home_player");
            gotCrownSprite = Facade.Instance.GetSprite("icon_list_crown_hover");
            gotCupSprite = Facade.Instance.GetSprite("spr_jiangbei");
            normalCrownSprite = Facade.Instance.GetSprite("icon_list_crown_normal");
            normalCupSprite = Facade.Instance.GetSprite("spr_icon_jiangb");
            collectSprite = Facade.Instance.GetSprite("spr_icon_collect");
            normalCollectSprite = Facade.Instance.GetSprite("spr_icon_collect_normal");

            defaultStageSprite = Facade.Instance.GetStageSprite("spr_Stage_-1");
        }
    }

    public virtual void InitUI(HomePanelStageButtonPool.StageElement newStage, Transform parent, Vector2 pos, string panelName)
    {
        // Both difficulty images start active only when the stage's difficulty flag is set.
        if (difficultyImage != null)
        {
            difficultyImage.gameObject.SetActive(newStage.difficulty);
        }

        if (dymaicDifficultyImage != null)
        {
            dymaicDifficultyImage.gameObject.SetActive(newStage.difficulty);
        }

        this._inited = true;
        this.panelName = panelName;
        myStageElement = newStage;
        // Two-way link: the element knows its current button, and OnRecyle clears it.
        newStage.stageButtonUI = this;
        newStage.inited = true;
        if (newStage.stageSprite != null)
        {
            musicImage.sprite = newStage.stageSprite;
        }
        else
        {
            // With no sprite yet, requests a load and shows the default until OnStageImageLoaded
            // fires.
            Facade.Instance.TryLoadStageImage(newStage.id);
            musicImage.sprite = defaultStageSprite;
        }

        // Stage 113 under Simplified Chinese gets a fixed title instead of stageName.
        if (newStage.id == 113 && SimpleLocalization.Instance.Language == SystemLanguage.ChineseSimplified)
        {
            this.nameText.text = "勿忘草";
        }
        else
        {
            this.nameText.text = newStage.stageName;
        }

        // Stage 161 uses the font at fontChannelList index 3, size 40. Every other stage uses
        // index 0, size 48.
        if (newStage.id == 161)
        {
            nameText.font = SimpleLocalization.Instance.fontChannelList[3].fontInfoList[0].font;
            nameText.fontSize = 40;
        }
        else
        {
            nameText.font = SimpleLocalization.Instance.fontChannelList[0].fontInfoList[0].font;
            nameText.fontSize = 48;
        }

        this.authorText.text = newStage.author;
        // false keeps local values, so pos below is taken relative to parent.
        this.transform.SetParent(parent, false);
        this.transform.localPosition = pos;
    }

    public virtual void OnRecyle()
    {
        _inited = false;
        // Clears both sides of the link made in InitUI. Call this only on a bound button, because
        // myStageElement is dereferenced.
        myStageElement.inited = false;
        myStageElement.stageButtonUI = null;
        myStageElement = null;
    }

    public virtual void ChangePlayStateUI(bool playing)
    {

    }
}

/*
 * Shows the icon of the last played stage in the Sprite image. Each frame it checks whether the
 * stage image, or its icon sprite, is available. Once one is, it assigns the available one and
 * disables itself; until then it asks Facade to load the image again every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class CDImageLoad : MonoBehaviour {
    public static CDImageLoad instance;
    public Image Sprite;
    public bool nonull;
    public Stage laststage;
    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start () {
        laststage = Facade.Instance.Lastmusicstage();
        nonull = laststage.stageimage != null;

    }
	
	// Update is called once per frame
	void Update () {
        // Either source counts as ready; the stage image is preferred, else the icon sprite is
        // assigned to the Image.
        if (laststage.stageimage != null || Facade.Instance.resourceManager.GetStageIconSprite("spr_stage_" + laststage.id) != null)
        {
            Sprite.sprite = laststage.stageimage != null ? laststage.stageimage : Facade.Instance.resourceManager.GetStageIconSprite("spr_stage_" + laststage.id);
            enabled = false;
        }
        else
        {
            Facade.Instance.TryLoadStageImage(laststage.id);
        }
    }
}

/*
 * Collectible crown that, only while the clip type is Game, is collected once the stage
 * controller's transform reaches its height: it reports itself to the stage manager, hides, and
 * plays a pooled eat effect. OnUpdate is called by other code, not by Unity each frame, and Change
 * switches whether it can be eaten.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Crown : MonoBehaviour
{
    private SpriteRenderer sr;
    /// <summary>
    /// Static, so both sprites load once and are shared by every crown.
    /// </summary>
    private static Sprite defaultSpr;
    private static Sprite disableSpr;
    [HideInInspector] public StageController sc;

    // 半径
    public float r = 0.2f;
    private float sqrR = 0.09f;

    public bool canEat = true;

    private bool death;

    private void Start()
    {
        if(defaultSpr == null)
        {
            defaultSpr = Facade.Instance.GetSprite("spr_stageCrown");
        }

        if(disableSpr == null)
        {
            disableSpr = Facade.Instance.GetSprite("spr_stageCrownDisabled");
        }

        sr = GetComponent<SpriteRenderer>();
        sqrR = r * r;
        sr.sortingOrder = 1;
    }

    private void OnEnable()
    {
        // Cleared on each enable so a reused crown can be collected again.
        death = false;
    }

    public void Change(bool b)
    {
        this.canEat = b;
        this.sr.sprite = b ? defaultSpr : disableSpr;
    }

    public void OnUpdate()
    {
        if(Facade.Instance.ClipType == ClipType.Game)
        {
            if(death)
            {
                return;
            }

            if(canEat && sc.transform.position.y >= transform.position.y)
            {
                sc.stageManager.GetCrown(this);
                gameObject.SetActive(false);
                Facade.Instance.PoolManager.hitCrownDiamondEatPool.Allocate().PlayEffect(transform.position);

                 death = true;
            }
        }
    }

    public void OnAnimEnd()
    {
        if(death)
        {
            gameObject.SetActive(false);
            Facade.Instance.PoolManager.hitCrownDiamondEatPool.Allocate().PlayEffect(transform.position);
        }
    }
}

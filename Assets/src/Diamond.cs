/*
 * Diamond pickup collected when the stage controller's position comes within radius r of it,
 * unless a break-line controller has flagged a miss. Collecting it raises the eat event, plays a
 * pooled effect and hides it. OnUpdate is driven by other code, and death keeps a diamond from
 * being collected twice until it is re-enabled.
 */
using UnityEngine;

public class Diamond : MonoBehaviour
{
    [HideInInspector] public StageController sc;

    private void Awake() {
        // Caches r squared so OnUpdate compares squared distance with no square root; with r 0.3
        // this is 0.09.
        sqrR = r * r;
    }

    private bool death;
    private void OnEnable() {
        death = false;
    }

    private void Start() {
        var sr = transform.GetComponentInChildren<SpriteRenderer>();
        sr.sprite = Facade.Instance.GetSprite("spr_StageDiamond");
        sr.sortingOrder = 1;

        if(sc is SnakeStageController)
        {
            sr.transform.localPosition = new Vector2(-0.008f, 0.38f);
        }
    }

    // 半径
    public float r = 0.3f;
    private float sqrR = 0.09f;
    public void OnUpdate()
    {
        if(death)
        {
            return;
        }

        var p = (Vector2)transform.position;
        if(Vector2.SqrMagnitude(sc.position - p) < sqrR)
        {
            if(sc is BreakLineStageController)
            {
                if((sc as BreakLineStageController).isMiss)
                {
                    return;
                }
            }

            death = true;
            
            Facade.Instance.OnEatDiamond(transform.position);
            Facade.Instance.PoolManager.hitCrownDiamondEatPool.Allocate().PlayEffect(transform.position);
            gameObject.SetActive(false);
        }
    }

    public void OnAnimPlayEnd()
    {
        if(death)
        {
            Facade.Instance.PoolManager.hitCrownDiamondEatPool.Allocate().PlayEffect(transform.position);
            gameObject.SetActive(false);
        }
    }
}

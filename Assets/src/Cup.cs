/*
 * Cup pickup that, in Unity's own Update, reports itself to the stage manager and hides once the
 * stage controller's transform rises strictly above its height.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Cup : MonoBehaviour
{
    private SpriteRenderer sr;
    public StageController sc;

    // 半径
    public float r = 0.2f;
    private float sqrR = 0.09f;
    public int localIndex;

    private void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sqrR = r * r;
        sr.sortingOrder = 1;
    }

    private void Update()
    {
        if(sc.transform.position.y > transform.position.y)
        {
            sc.stageManager.GetCup(this);
            gameObject.SetActive(false);
        }
    }
}

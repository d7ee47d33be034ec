/*
 * Crown marker on a stage that switches between an edible and a disabled look; Change sets canEat
 * and swaps the sprite to match.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RotatePoint : MonoBehaviour
{

    public float r = 0.2f;
    private float sqrR = 0.09f;

    SpriteRenderer sr;
    /// <summary>
    /// Shared by all instances and loaded through Facade only by the first Start that finds them
    /// null.
    /// </summary>
    private static Sprite defaultSpr;
    private static Sprite disableSpr;

    public int Direcation;
    public float StartTime;
    public float EndTime;

    [HideInInspector]
    public StageController sc;
    public bool canEat = true;

    // Use this for initialization
    void Start()
    {
        if (defaultSpr == null)
        {
            defaultSpr = Facade.Instance.GetSprite("spr_stageCrown");
        }
        if (disableSpr == null)
        {
            disableSpr = Facade.Instance.GetSprite("spr_stageCrownDisabled");
        }
        sr = GetComponent<SpriteRenderer>();
        // Recomputes sqrR from r, which may have been set in the Inspector.
        sqrR = r * r;
    }

    public void Change(bool b)
    {
        canEat = b;
        sr.sprite = b ? defaultSpr : disableSpr;
    }

    // Update is called once per frame
    void Update()
    {

    }
}

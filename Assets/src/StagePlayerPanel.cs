/*
 * Drives a stage's progress display and a row of crown or cup icons. Awake subscribes handlers by
 * event name, so crown and cup results and switches between the cup and crown icon sets arrive
 * through EventHandler. UpdateProgress writes either a percentage text or a slider, depending on
 * clip type and pk mode, and OnEnable uses the same test to pick which of the two is visible.
 * Activating an icon makes it the animTarget, which Update scales along animCurve for animTime
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class StagePlayerPanel : MonoBehaviour {
    public Text scoreText;
    public GameObject progressTop;
    public ScoreAnim scoreAnim;
    [SerializeField] Text progressText;
    public Slider progressSlider;
    public Image[] itemArray;

    public AnimationCurve animCurve;
    public float animTime;
    public Transform animTarget;
    /// <summary>
    /// Seconds elapsed in the current icon animation; reset to 0 whenever an icon state changes.
    /// </summary>
    float timeCount;

    /// <summary>
    /// Static, so one value is shared by every panel and outlives any one of them; UpdateProgress
    /// compares against it, and a call whose value equals it changes nothing on screen.
    /// </summary>
    public static int cacheProgress = 0;

    public Image startp;
    public Image jindup;

    public GameObject glowDot;
    public GameObject dot;

    public Sprite spr_crownNormal;
    public Sprite spr_crownActive;
    public Sprite spr_cupNormal;
    public Sprite spr_cupActive;
    
    public void UpdateProgress( int progress) 
    {
        // Early exit on equal values: a second UpdateProgress(40) after an earlier 40 leaves the
        // text and slider untouched.
        if (cacheProgress != progress)
         {
            cacheProgress = progress;

            if (Facade.Instance.ClipType == ClipType.DIY || StageManager.pkMode) 
            {
                progressText.text = cacheProgress + "%";
            }
            else
            {
                // At 100 the progressTop object is hidden and any other value shows it again; the
                // activeSelf checks skip redundant SetActive calls.
                if(progress == 100)
                {
                    if (progressTop.activeSelf ) {
                        progressTop.SetActive(false);
                    }
                }
                else
                {
                    if (!progressTop.activeSelf ) {
                        progressTop.SetActive(true);
                    }
                }

                // The slider works in 0..1, so progress 75 becomes 0.75.
                progressSlider.value = progress * 0.01f;
            }
        }
    }

    /// <summary>
    /// Resets the indexed icon and any icon still mid-animation to unit scale before possibly
    /// starting a new animation, so a superseded animation does not leave an icon at a curve value.
    /// A call with active false keeps the previous animTarget, whose animation restarts from time
    /// 0.
    /// </summary>
    public void UpdateCrownState(int index ,bool active)
    {
        timeCount = 0;
        itemArray[index].transform.localScale = Vector3.one;
        if (animTarget != null)
        {
            animTarget.localScale = Vector3.one;
        }
        if(active)
        {
            animTarget = itemArray[index].transform;
        }

        itemArray[index].sprite = active ? spr_crownActive : spr_crownNormal;
    }

    /// <summary>
    /// Same sequence as UpdateCrownState, using the cup sprites.
    /// </summary>
    public void UpdateCupState(int index, bool active)
    {
        timeCount = 0;
        itemArray[index].transform.localScale = Vector3.one;
        if (animTarget != null)
        {
            animTarget.localScale = Vector3.one;
        }
        if (active)
        {
            animTarget = itemArray[index].transform;
        }

        itemArray[index].sprite = active ? spr_cupActive : spr_cupNormal;
    }

    void Update()
    {
        // Recolours the two images every frame from the current stage's chinesestyle flag: black
        // when it is set, white otherwise.
        if (Facade.Instance.NowStage().chinesestyle)
        {
            startp.color = Color.black;
            jindup.color = Color.black;
        }
        else
        {
            startp.color = Color.white;
            jindup.color = Color.white;
        }

        if (animTarget != null)
        {
            Vector3 scale = Vector3.one;

            timeCount += Time.deltaTime;
            // Time is normalised before it is fed to the curve. With animTime 0.5 and timeCount
            // 0.25, the curve is evaluated at 0.5, and that value sets the x and y scale while z
            // stays 1.
            float k = animCurve.Evaluate(timeCount / animTime);
            scale.x = scale.y = k;
            animTarget.localScale = scale;

            // The animation ends once time passes animTime, and the icon keeps the last evaluated
            // scale.
            if(timeCount > animTime)
            {
                animTarget = null;
            }
        }
    }

    /// <summary>
    /// Resets every icon to the inactive cup sprite and progress to 0; the reset only reaches the
    /// text or slider if cacheProgress was not already 0.
    /// </summary>
    public void ShowCupProgress()
    {
        foreach (Image item in itemArray)
        {
            item.sprite = spr_cupNormal;
        }

        UpdateProgress(0);
    }

    public void ShowCrownProgress()
    {
        foreach (Image item in itemArray)
        {
            item.sprite = spr_crownNormal;
        }

        UpdateProgress(0);
    }

    private void OnEnable()
    {
        // Each enable starts from the crown icon set.
        ShowCrownProgress();

        // Normal clips show the slider. DIY clips and pk mode show the percentage text instead,
        // placed at one of two fixed anchored positions.
        if (Facade.Instance.ClipType != ClipType.DIY && !StageManager.pkMode)
        {

            progressText.gameObject.SetActive(false);
            progressSlider.gameObject.SetActive(true);
        } else 
        {
            if (StageManager.pkMode)
            {
                progressText.rectTransform.anchoredPosition = new Vector2(124, -92.5f);
            }
            else
            {
                progressText.rectTransform.anchoredPosition = new Vector2(218, -92.5f);
            }
 
            progressText.gameObject.SetActive(true);
            progressSlider.gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        // Starts with the same text UpdateProgress would write for 0.
        progressText.text = "0"+"%";
        // Handlers are bound by string name, so these names must match the ones raised elsewhere.
        EventHandler.RegisterEvent<int, bool>("OnGotCrown", (_index,_b) => {
            UpdateCrownState(_index, _b);
        });

        EventHandler.RegisterEvent<int, bool>("OnGotCup", (_index, _b) => {
            UpdateCupState(_index, _b);
        });

        EventHandler.RegisterEvent("ShowCupProgress", ShowCupProgress);
        EventHandler.RegisterEvent("ShowCrownProgress", ShowCrownProgress);
    }
}

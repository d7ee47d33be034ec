/*
 * Runs a spin-the-wheel prize panel whose buttons depend on a daily spin count, where 0 to 2 means
 * a spin is left and 3 or more means none are. IniteLottery fills eight wheel slots from one
 * config group. The First/Second/ThirdLottery handlers, or Rotaty, raise the daily count and call
 * RotateLottery. RotateLottery picks a prize through Facade, finds its slot and sets a target
 * angle. Update eases the wheel there over turnTime seconds, highlights the slot and starts
 * ShowGift, which passes the prize to the gift panel and hides this one. The shared isrotate flag
 * is false only while a spin animates, and it blocks new spins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LotteryPanel : MonoBehaviour
{

    public Button CloseButton;
 

    public Button Receive;

    public Button Second;

    public Button Third;

    public Button First;

    public Image ReceiveGold;
    public GameObject Pointer;

    public List<GameObject> gifts = new List<GameObject>();

    public List<GameObject> lotterys = new List<GameObject>();

    /// <summary>
    /// The wheel itself. Its first eight children are the slots, each holding one GiftUI as child
    /// 0, and its z rotation is what Update animates.
    /// </summary>
    public Transform giftparents;

    public RectTransform rectTransform;

    public GameObject Bingo;


    /// <summary>
    /// True when idle and a new spin may start. RotateLottery clears it and Update sets it again
    /// once the spin time has passed.
    /// </summary>
    private bool isrotate;
    public float speed;

    public GameObject nocouline;

    public float mdelta;

    /// <summary>
    /// Last roll from RotateLottery(int), in the range 0 to 9999, shown in the percent text.
    /// </summary>
    private int value;

    public Text nocount;

    public Button close_2;

    public PureObjectPool<GiftUI> giftpool;

    public List<GameObject> lotteries = new List<GameObject>();

    public List<GiftUI> giftUIs = new List<GiftUI>();

    public List<UnityEngine.Vector3> uiposiotion = new List<Vector3>();

    public List<int> uis = new List<int>();

    public Text percent;

    public Text day;

    public Text days;
    /// <summary>
    /// Slot index (0 to 7) of the current prize, used to place Bingo in Update and to angle
    /// rectTransform in ShowGift.
    /// </summary>
    private int id;

    private Lottery getlottery;
    private int t;

    /// <summary>
    /// The wheel lerps from startTurnTargetAngle to turnTargetAngle. The target is the prize slot's
    /// signed offset minus five full turns.
    /// </summary>
    private float turnTargetAngle;
    private float startTurnTargetAngle;
    public float turnTime = 5f;
    /// <summary>
    /// Seconds elapsed in the current spin, compared against turnTime in Update.
    /// </summary>
    private float turnTimeCount;

    /// <summary>
    /// The date last seen by the day-change check in Update, starting at the panel's creation time.
    /// </summary>
    private DateTime cacheDateTime = DateTime.Now;
    private float timeCount;
    /// <summary>
    /// True while a callback is registered on NetTime.onRequestFinish and has not yet run, so only
    /// one is added per pending request.
    /// </summary>
    private bool waitSync;

    /// <summary>
    /// Maps the elapsed fraction (0 to 1) to the lerp fraction, which gives the spin its easing.
    /// </summary>
    public AnimationCurve curve;
    void Awake()
    {
        // The panel starts idle with isrotate true, so the first spin request passes the guard in
        // the lottery handlers.
        this.mdelta = 1.5f;
        this.Bingo.SetActive(false);
        this.isrotate = true;
        Bingo.SetActive(false);
    }

    public bool IsDisplay()
    {
        return gameObject.activeSelf;
    }

    public void close()
    {
        transform.gameObject.SetActive(false);
        Bingo.SetActive(false);
    }


    //出现
    public void ShowLotteries(int numbers)
    {     
        // Values 0, 1 and 2 reveal Receive, Second and Third. The same value then indexes
        // lotterys, so it must be a valid index or the list indexer throws.
        switch (numbers)
        { 
            case 0:
                Receive.gameObject.SetActive(true);
                break;
            case 1:
                Second.gameObject.SetActive(true);
                break;
            case 2:
                Third.gameObject.SetActive(true);
                break;
             default:
                break;
        }
        lotterys[numbers].gameObject.SetActive(true);
        nocount.gameObject.SetActive(false);
        nocouline.SetActive(false);
    }

    //出现
    public void ShowLotteries(string number)
    {
        // int.Parse throws on a non-numeric string. Unlike the int overload, 0 reveals First
        // instead of Receive, and lotterys is left untouched.
        switch (int.Parse(number))
        {    
            case 0:
                First.gameObject.SetActive(true);
                break;
            case 1:
                Second.gameObject.SetActive(true);
                break;
            case 2:
                Third.gameObject.SetActive(true);
                break;
            default: 
                break;
        }
        
        nocount.gameObject.SetActive(false);
        nocouline.SetActive(false);
    }

    public void NoLotteryCount()
    {
        // Puts the panel in its out-of-spins state: hides the first lottery entry and the Third
        // button, and shows the close button and the no-count labels.
        lotterys[0].gameObject.SetActive(false);
        CloseButton.gameObject.SetActive(true);
        Bingo.SetActive(false);
        Third.gameObject.SetActive(false);
        nocount.gameObject.SetActive(true);
        nocouline.SetActive(true);
    }
    public void Rotaty()
    {
        // With three or more spins used today, the call does nothing.
        if (Facade.Instance.playerData.LotteryCounr1Day >= 3)
        {
            return;
        }
        Facade.Instance.ShowLotteryPanel(false);
        // The count is below 3 here, so count % 3 equals the count. 0 runs the first spin with the
        // first-day probability group, 1 the second and 2 the third.
        switch (Facade.Instance.playerData.LotteryCounr1Day % 3)
        {
            case 0:
                Facade.Instance.ChanggeLotteryPercent(Facade.Instance.SetLotteryFirstDayCycle());
                FirstLottery();
                break;
            case 1:
                Facade.Instance.ChanggeLotteryPercent(Facade.Instance.SetLotterySecondDayCycle());
                SecondLottery();
                break;
            case 2:
                Facade.Instance.ChanggeLotteryPercent(Facade.Instance.SetLotteryThirdDayCycle());
                ThirdLottery();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 抽取的入口
    /// </summary>
    public void RotateLottery(int newnumber,int values)
    {
        // In this overload newnumber only sets the group label. The prize comes from
        // Facade.GMLottery(values), not from a random roll.
        day.text = "概率组" + newnumber.ToString();
        Bingo.SetActive(false);
        isrotate = false;
        CloseButton.gameObject.SetActive(false);

        // LotteryTime holds DateTime ticks as a string, and long.Parse throws if it is not
        // numeric. The stored time becomes now when it lies in an earlier year or on a day of year
        // no later than today's.
        DateTime Lastington = new DateTime(long.Parse(Facade.Instance.playerData.LotteryTime));
        int LastingtonDay = Lastington.DayOfYear;
        if (Lastington.Year < DateTime.Now.Year || LastingtonDay <= DateTime.Now.DayOfYear)
        {
            Facade.Instance.playerData.LotteryTime = DateTime.Now.Ticks.ToString();
        }

        speed = 240;
        percent.text = value.ToString();

        getlottery = Facade.Instance.GMLottery(values);
        // Finds the slot whose GiftUI is named after the prize's nameid, as set in IniteLottery.
        // The last match wins, and if nothing matches, id keeps its value from the previous spin.
        for (int i = 0; i < 8; i++)
        {
            if (giftparents.GetChild(i).GetChild(0).name == getlottery.nameid)
            {
                id = i;
            }
        }

        float angle = Vector3.Angle(giftparents.transform.up, Quaternion.AngleAxis(giftparents.GetChild(id).eulerAngles.z, Vector3.forward) * Vector3.right);
        // The signed angle runs from the wheel's up vector to the slot's direction, which is its
        // world z rotation applied to the right vector. The sign comes from the z component of
        // their cross product, so slots on opposite sides give opposite signs.
        Vector3 direction = Quaternion.AngleAxis(giftparents.GetChild(id).eulerAngles.z, Vector3.forward) * Vector3.right;
        angle = Vector3.Angle(giftparents.transform.up, direction) * Mathf.Sign(Vector3.Dot(Vector3.forward, Vector3.Cross(direction, giftparents.transform.up)));

        // -1800 is five full turns: a slot 45 degrees off gives -1755. Resetting turnTimeCount
        // while isrotate is false makes Update animate from the slot's current world z angle to
        // this target.
        turnTargetAngle = -1800f + angle;
        startTurnTargetAngle = giftparents.GetChild(id).eulerAngles.z;
        turnTimeCount = 0f;

        // Analytics: with more than seven sign-ins and a daily count of 1, the spin is logged as
        // "Free". Every other case logs "ad" plus the count, such as "ad2".
        if (Facade.Instance.GetSignInCount() > 7)
        {
            if (Facade.Instance.playerData.LotteryCounr1Day == 1)
            {
              
                var eventType = PushEventButton.PushEventType.lottery;
                eventType.ToString();
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("spin", "Free");
                PushEventButton.PushEvent(eventType.ToString(), d);
            }
            else
            {
              
                var eventType = PushEventButton.PushEventType.lottery;
                eventType.ToString();
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("spin", "ad" + Facade.Instance.playerData.LotteryCounr1Day);
                PushEventButton.PushEvent(eventType.ToString(), d);
            }

        }
        else
        {
           
            var eventType = PushEventButton.PushEventType.lottery;
            eventType.ToString();
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("spin", "ad" + Facade.Instance.playerData.LotteryCounr1Day);
            PushEventButton.PushEvent(eventType.ToString(), d);
        }
     
        var eventTypes1 = PushEventButton.PushEventType.lottery;
        eventTypes1.ToString();
        Dictionary<string, string> params1 = new Dictionary<string, string>();
        // Sends sign-in count, daily count and chosen slot as one space-separated string, such as
        // "9 2 5".
        params1.Add("r", Facade.Instance.GetSignInCount().ToString()+ " " +Facade.Instance.GetLotteryCount1Day().ToString()+ " "+id.ToString());
        PushEventButton.PushEvent(eventTypes1.ToString(), params1);

        if (Facade.LogEnabled)
        {
            Debug.LogWarning("抽到了" + id);
        }

       
    }

    /// <summary>
    /// 抽取的入口
    /// </summary>
    public void RotateLottery(int newnumber)
    {
        day.text = "概率组" + newnumber.ToString();
        Bingo.SetActive(false);
        isrotate = false;
        CloseButton.gameObject.SetActive(false);

        DateTime Lastington = new DateTime(long.Parse(Facade.Instance.playerData.LotteryTime));
        int LastingtonDay = Lastington.DayOfYear;
        if (Lastington.Year < DateTime.Now.Year || LastingtonDay <= DateTime.Now.DayOfYear)
        {
            Facade.Instance.playerData.LotteryTime = DateTime.Now.Ticks.ToString();
        }

        speed = 240;
        // Integer Random.Range excludes its upper bound, so the roll is 0 to 9999. GetGift then
        // maps it to a prize within probability group newnumber.
        value = UnityEngine.Random.Range(0, 10000);
        percent.text = value.ToString();

        getlottery = Facade.Instance.GetGift(value, newnumber);
        for (int i = 0; i < 8; i++)
        {
            if (giftparents.GetChild(i).GetChild(0).name == getlottery.nameid)
            {
                id = i;
            }
        }

        float angle = Vector3.Angle(giftparents.transform.up, Quaternion.AngleAxis(giftparents.GetChild(id).eulerAngles.z, Vector3.forward) * Vector3.right);
        Vector3 direction = Quaternion.AngleAxis(giftparents.GetChild(id).eulerAngles.z, Vector3.forward) * Vector3.right;
        angle = Vector3.Angle(giftparents.transform.up, direction) * Mathf.Sign(Vector3.Dot(Vector3.forward, Vector3.Cross(direction, giftparents.transform.up)));

        turnTargetAngle = -1800f + angle;
        startTurnTargetAngle = giftparents.GetChild(id).eulerAngles.z;
        turnTimeCount = 0f;

        if (Facade.Instance.GetSignInCount() > 7)
        {
            if (Facade.Instance.playerData.LotteryCounr1Day == 1)
            {
           
                var eventType = PushEventButton.PushEventType.lottery;
                eventType.ToString();
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("spin", "Free");
                PushEventButton.PushEvent(eventType.ToString(), d);
            }
            else
            {
           
                var eventType = PushEventButton.PushEventType.lottery;
                eventType.ToString();
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("spin", "ad" + Facade.Instance.playerData.LotteryCounr1Day);
                PushEventButton.PushEvent(eventType.ToString(), d);
            }

        }
        else
        {
         
            var eventType = PushEventButton.PushEventType.lottery;
            eventType.ToString();
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("spin", "ad" + Facade.Instance.playerData.LotteryCounr1Day);
            PushEventButton.PushEvent(eventType.ToString(), d);
        }
       
        var eventTypes1 = PushEventButton.PushEventType.lottery;
        eventTypes1.ToString();
        Dictionary<string, string> params1 = new Dictionary<string, string>();
        params1.Add("r", Facade.Instance.GetSignInCount().ToString() + " " + Facade.Instance.GetLotteryCount1Day().ToString() + " " + id.ToString());
        PushEventButton.PushEvent(eventTypes1.ToString(), params1);

        if (Facade.LogEnabled)
        {
            Debug.LogWarning("抽到了" + id);
        }

   
    }


    public void ThirdLottery()
    {
        // Runs only when no spin is animating. The count is raised before RotateLottery, and the
        // no-count labels show right away because this is the third spin.
        if (isrotate)
        {
            ShowLotteryPanelUI();
            Facade.Instance.LotteryCountUp();
            RotateLottery(Facade.Instance.SetLotteryThirdDayCycle());
            Third.gameObject.SetActive(false);
            Receive.gameObject.SetActive(false);
            nocount.gameObject.SetActive(true);
            nocouline.SetActive(true);
            Facade.Instance.ChanggeLotteryPercent(Facade.Instance.SetLotteryThirdDayCycle());
        }
    }

    public void SecondLottery()
    {
        if (isrotate)
        {
            ShowLotteryPanelUI();
            Facade.Instance.LotteryCountUp();
            RotateLottery(Facade.Instance.SetLotterySecondDayCycle());
            Second.gameObject.SetActive(false);
            Third.gameObject.SetActive(true);
            // Third is shown with its Button component disabled, so it can't be pressed mid-spin.
            // ShowGift re-enables it when the spin ends.
            Third.enabled = false;
            Facade.Instance.ChanggeLotteryPercent(Facade.Instance.SetLotterySecondDayCycle());
        }
    }


    public void FirstLottery()
    {
        if (isrotate)
        {
            ShowLotteryPanelUI();
            // finalSignInTime is recorded only for players with more than seven sign-ins.
            if (Facade.Instance.GetSignInCount()>7)
            {
                Facade.Instance.finalSignInTime = DateTime.Now;
            }
            Facade.Instance.LotteryCountUp();
            First.gameObject.SetActive(false);
            RotateLottery(Facade.Instance.SetLotteryFirstDayCycle());
            Third.gameObject.SetActive(false);
            Second.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void IniteLottery(LotteryConfig lotteryConfig, int newnumber)
    {

        // A child in slot 0 means the wheel was filled before, so the list is reset and each
        // slot's child destroyed. DestroyImmediate removes them at once, so a later GetChild(0)
        // finds the new instance, not one still pending destruction.
        if (giftparents.GetChild(0).childCount >= 1)
        {

            giftUIs = new List<GiftUI>();
            for (int i = 0; i < 8; i++)
            {
                DestroyImmediate(giftparents.GetChild(i).GetChild(0).transform.gameObject);
            }
        }
        for (int i = 0; i < 8; i++)
        {
            // newnumber is a 1-based group of eight entries. Group 2 reads lotterieslist[8] to
            // [15], so the list needs at least 8 * newnumber entries.
            Lottery lottery = lotteryConfig.lotterieslist[i + 8 * (newnumber - 1)];
            GiftUI m_lottery = GameObject.Instantiate(Facade.Instance.ResourcesLoad<GiftUI>("pfb_Gift" + lottery.nameid), giftparents.GetChild(i));
            
            // Types "0" to "2" label the slot as a count, such as "x5". Types "3" and "4" append
            // "H", such as "5H". Any other type keeps the prefab's text.
            switch (lottery.type)
            {
                case "0":
                    m_lottery.number.text = "x" + lottery.number.ToString();
                    break;
                case "1":
                    m_lottery.number.text = "x" + lottery.number.ToString();
                    break;
                case "2":
                    m_lottery.number.text = "x" + lottery.number.ToString();
                    break;
                case "3":
                    m_lottery.number.text = lottery.number.ToString() + "H";
                    break;
                case "4":
                    m_lottery.number.text = lottery.number.ToString() + "H";
                    break;
                default:
                    break;
            }
            // Naming the instance after nameid is what lets RotateLottery find the prize's slot.
            m_lottery.name = lottery.nameid;
            giftUIs.Add(m_lottery);
        }
        // With exactly eight UIs, each slot gets a fresh pool whose factory returns that slot's
        // GiftUI. The GiftUI is allocated and initialised with its Lottery, and giftpool ends up
        // holding the pool built for slot 7.
        if (giftUIs.Count == 8)
        { 
            for (int i = 0; i < 8; i++)
            {
                Lottery lottery = lotteryConfig.lotterieslist[i + 8 * (newnumber - 1)];

                giftpool = new PureObjectPool<GiftUI>(
                    (PureObjectPool<GiftUI> pool) =>
                    {
                        return giftUIs[i];
                    }, (PureObjectPool<GiftUI> pool, GiftUI obj) =>
                    {
                        obj.OnRecyle();
                    });

                GiftUI giftUI = giftpool.Allocate();
                lottery.number = lotteryConfig.lotterieslist[i + 8 * (newnumber - 1)].number;
                giftUI.InitUI(lottery);
                lottery.showimage = Facade.Instance.GetSprite("Lottery0" + lottery.nameid);


            }
        }
    }

    public void ShowLotteryPanelUI()
    {

        // Zero to two spins used shows exactly one spin button. Three or more hides them all and
        // shows the no-count labels.
        if (Facade.Instance.GetLotteryCount1Day() < 3)
        {
            nocount.gameObject.SetActive(false);
            nocouline.SetActive(false);
            // With more than seven sign-ins, the first spin uses Receive and the ad events fire
            // only from the second spin on. Otherwise the first spin uses First and the ad events
            // fire for every spin.
            if (Facade.Instance.GetSignInCount() > 7)
            {
                First.gameObject.SetActive(false);
                Receive.gameObject.SetActive(false);
                Second.gameObject.SetActive(false);
                Third.gameObject.SetActive(false);
                if (Facade.Instance.GetLotteryCount1Day() >= 1)
                {
                
                    var eventType = PushEventButton.PushEventType.ad_buttonshow;
                    eventType.ToString();
                    Dictionary<string, string> d = new Dictionary<string, string>();
                    d.Add("p", "lottery");
                    PushEventButton.PushEvent(eventType.ToString(), d);

                    var eventType3 = PushEventButton.PushEventType.ad_shouldshow;
                    eventType.ToString();
                    Dictionary<string, string> d3 = new Dictionary<string, string>();
                    d3.Add("p", "lottery");
                    PushEventButton.PushEvent(eventType3.ToString(), d3);
                }

                switch (Facade.Instance.GetLotteryCount1Day())
                {
                    case 0:
                        Receive.gameObject.SetActive(true);
                        Receive.enabled = true;
                        First.gameObject.SetActive(false);
                        Second.gameObject.SetActive(false);
                        Third.gameObject.SetActive(false);
                        break;
                    case 1:
                        Receive.gameObject.SetActive(false);
                        First.gameObject.SetActive(false);
                        Second.gameObject.SetActive(true);
                        Second.enabled = true;
                        Third.gameObject.SetActive(false);
                        break;
                    case 2:
                        Receive.gameObject.SetActive(false);
                        First.gameObject.SetActive(false);
                        Third.gameObject.SetActive(true);
                        Second.gameObject.SetActive(false);
                        break;
                    default: 
                        break;
                }
            }
            else
            {
                Receive.gameObject.SetActive(false);
                First.gameObject.SetActive(false);
                Second.gameObject.SetActive(false);
                Third.gameObject.SetActive(false);
                var eventType = PushEventButton.PushEventType.ad_buttonshow;
                eventType.ToString();
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("p", "lottery");
                PushEventButton.PushEvent(eventType.ToString(), d);

                var eventType3 = PushEventButton.PushEventType.ad_shouldshow;
                eventType.ToString();
                Dictionary<string, string> d3 = new Dictionary<string, string>();
                d3.Add("p", "lottery");
                PushEventButton.PushEvent(eventType3.ToString(), d3);
                switch (Facade.Instance.GetLotteryCount1Day())
                {
                    case 0:
                        First.gameObject.SetActive(true);
                        First.enabled = true;
                        Receive.gameObject.SetActive(false);
                        Second.gameObject.SetActive(false);
                        Third.gameObject.SetActive(false);
                        break;
                    case 1:
                        Receive.gameObject.SetActive(false);
                        First.gameObject.SetActive(false);
                        Second.gameObject.SetActive(true);
                        Third.gameObject.SetActive(false);
                        break;
                    case 2:
                        Receive.gameObject.SetActive(false);
                        Third.gameObject.SetActive(true);
                        Second.gameObject.SetActive(false);
                        First.gameObject.SetActive(false);
                        break;

                        
                        
                }
            }


        }
        else
        {
            Receive.gameObject.SetActive(false);
            First.gameObject.SetActive(false);
            Second.gameObject.SetActive(false);
            Third.gameObject.SetActive(false);
            nocount.gameObject.SetActive(true);
            nocouline.SetActive(true);
        }
    }


    private void Update()
    {
        if (!isrotate)
        {
            if (turnTimeCount < turnTime)
            {
                // Sets the wheel's z angle by lerping from start to target at the curve's output
                // for the elapsed fraction. With turnTime 5, after 2.5 s the lerp uses curve(0.5).
                turnTimeCount += Time.deltaTime;
                giftparents.eulerAngles = new Vector3(0, 0, Mathf.Lerp(startTurnTargetAngle, turnTargetAngle, curve.Evaluate(turnTimeCount / turnTime)));
                // The spin finishes on the first frame where elapsed time passes turnTime. The
                // panel is marked idle, Bingo moves onto the prize's GiftUI and ShowGift starts.
                if (turnTimeCount > turnTime)
                {
                    isrotate = true;
                    Bingo.transform.position = giftparents.GetChild(id).GetChild(0).transform.position;
                    Bingo.SetActive(true);
                    StartCoroutine(ShowGift(getlottery));
                }
            }
            
        }

        // Every five seconds, checks whether the calendar day differs from cacheDateTime.
        // Requiring now > cacheDateTime means a clock set back to another day does not count.
        timeCount += Time.deltaTime;
        if (timeCount > 5f)
        {
            timeCount = 0f;
            var now = DateTime.Now;
            if (now.DayOfYear != cacheDateTime.DayOfYear && now > cacheDateTime)
            {
                cacheDateTime = DateTime.Now;
                // The reset runs at once when network time is synced. Otherwise one callback is
                // registered: it resets only if that request reports sync, else it logs a failure
                // event with a reason chosen by r.
                if (NetTime.Instance.Sync)
                {
                    Facade.Instance.LotteryTimeReset();
                }
                else if (!waitSync)
                {
                    waitSync = true;
                    NetTime.Instance.onRequestFinish += (r, sync) =>
                    {
                        if (sync)
                        {
                            Facade.Instance.LotteryTimeReset();

                        }
                        else
                        {
                            var eventType3 = PushEventButton.PushEventType.ClickLottery_Fialed;
                            eventType3.ToString();
                            Dictionary<string, string> d3 = new Dictionary<string, string>();
                            d3.Add("r", r ? "用户改时间了" : "获取失败");
                            PushEventButton.PushEvent(eventType3.ToString(), d3);
                        }
                        waitSync = false;
                    };
                }
            }
        }

        // Visibility is re-read from Facade every frame. Once this deactivates the object, Update
        // stops running until something else activates it.
        gameObject.SetActive(Facade.Instance.LotteryPanelShowAble());
    }


    private IEnumerator ShowGift(Lottery lottery)
    {
        float time = Time.time;
        // The 1.2 s wait keeps the Bingo highlight visible before the gift panel opens.
        yield return new WaitForSeconds(1.2f);
        CloseButton.gameObject.SetActive(true);
       
        Facade.Instance.ShowGiftPanel(lottery);
        Second.enabled = true;
        Third.enabled = true;

        Facade.Instance.closeLotterry();
        // Deactivating the object stops this coroutine at its next yield. No yield follows, so the
        // lines below still run.
        this.gameObject.SetActive(false);

        float giftang = 0;
       
        // Angle per slot: ids 0 and 1 give -22.5 and -67.5. From id 2 on it is 22.5 plus 45 per
        // step, so id 3 gives 67.5 and id 7 gives 247.5.
        if (id < 2)
        {
            giftang = -22.5f - 45 * id;
        }
        else
        {
            giftang = 22.5f + 45 * (id - 2);
        }

        // Resetting to identity first makes the rotation absolute rather than added to the
        // previous spin's.
        rectTransform.rotation = Quaternion.identity;
        rectTransform.Rotate(new Vector3(0f, 0f, giftang), Space.World);
        // Prepares the probability group for the next spin: the second-day cycle after one spin,
        // the third-day cycle after two.
        if (Facade.Instance.GetLotteryCount1Day() == 1)
        {
            Facade.Instance.ChanggeLotteryPercent(Facade.Instance.SetLotterySecondDayCycle());
        }
        if (Facade.Instance.GetLotteryCount1Day() == 2)
        {
            Facade.Instance.ChanggeLotteryPercent(Facade.Instance.SetLotteryThirdDayCycle());
        }
    }
}

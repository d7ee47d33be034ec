/*
 * Runs the top resource bar: crown, cup, heart energy, diamond and revive counters, plus
 * countdowns for time-limited unlimited energy and revive. Start creates two MonoTimer objects
 * kept across scene loads; their onUpdate callbacks write the remaining time as hh:mm:ss and their
 * onFinish callbacks restore the plain counters, and OnDestroy destroys both.
 * ActiveEnergyUnlimitedIcon and ActiveReviveUnlimitedIcon read expiration ticks from Facade and
 * start the timers, while ShowTimeCount4Energy, CloseTimeCount4Energy and HideTimeCount4Energy let
 * callers drive the energy countdown directly. UpdateItemLayout picks which of the five slots show
 * and resizes the grid, storing its flags so UpdateCupText can redo the layout later.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PlayerItemPanel : MonoBehaviour
{
    /// <summary>
    /// Shared by both timers' onUpdate callbacks; each clears it first, so one tick's text never
    /// carries into the next.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    
    /// <summary>
    /// Indexed by slot in UpdateItemLayout: 0 crown, 1 cup, 2 heart, 3 diamond, 4 revive, so it
    /// needs at least five entries.
    /// </summary>
    public List<RectTransform> itemList=new List<RectTransform>();

    /// <summary>
    /// Last flags passed to UpdateItemLayout, kept so UpdateCupText can rebuild the same layout.
    /// </summary>
    bool showCup = false;
    bool showHeart = false;
    bool showDiamond = false;
    bool ShowCrown = false;
    bool showRevive = false;

    [SerializeField]
    Text energyText;
    [SerializeField]
    public Transform energyTransf;
    public Vector3 energyPosition
    {
        get { return energyTransf.position; }
    }

    [SerializeField]
    public Text timeCount4EnergyText;

    [SerializeField]
    Text crownText;

    [SerializeField]
    public GameObject timeCount4EnergyCanvas;

    [SerializeField]
    Text diamondText;
    [SerializeField]
    Text cupText;
    public Transform diamondImageTransf;
    public Vector3 diamondTextPosition
    {
        get { return diamondText.transform.position; }
    }


    [SerializeField]
    Text resurrectionText;
    public Transform reviveTransf;
    public Vector3 resurrectionPosition
    {
        get { return reviveTransf.position; }
    }

    [SerializeField]
    Text timeCount4ReviveText;

    [SerializeField]
    GameObject timeCount4ReviveCanvas;

    [SerializeField]
    GameObject crownGO;

    [SerializeField]
    GameObject resurrectionGO;

    public GameObject energyUnlimitedIcon;
    public GameObject reviveUnlimitedIcon;

    /// <summary>
    /// Both are created in Start, so the Active...UnlimitedIcon methods depend on Start having run
    /// whenever a timer has to play.
    /// </summary>
    MonoTimer energyMonoTimer;
    MonoTimer reviveMonoTimer;

    public void UpdateCupText(int value)
    {
        cupText.text = value.ToString();
        // The cup slot stays hidden while its text is "0"; once a value arrives and cups were
        // requested but the slot is still hidden, the layout is rerun with the stored flags so it
        // can appear.
        if (showCup && !itemList[1].gameObject.activeSelf)
        {
            UpdateItemLayout(ShowCrown, showCup, showHeart, showDiamond, showRevive);
        }
    }

    public void ActiveEnergyUnlimitedIcon()
    {
        // Does nothing once the heart time has expired; hiding is left to VIPEnergyRestart,
        // HideTimeCount4Energy or the timer's onFinish.
        if (!Facade.Instance.HeartIsExpiration)
        {
            //2.1显示倒计时UI。
            energyUnlimitedIcon.SetActive(true);
            if (Facade.Instance.IsVIP())
            {
                var currentTime = System.DateTime.Now;
                // Math.Max clamps the expiration to now, so remain is never negative: stored ticks
                // in the past give a zero span.
                TimeSpan remain = new System.DateTime(Math.Max(Facade.Instance.ExpirationTime4Heart, currentTime.Ticks)) - currentTime;
                energyMonoTimer.Play(currentTime, remain);
                timeCount4EnergyCanvas.SetActive(true);
                timeCount4EnergyCanvas.SetActive(true);
                // Lifts the energy text to y 12 while the countdown shows; VIPEnergyRestart and
                // HideTimeCount4Energy put it back at y 0.
                energyText.transform.localPosition = new Vector3(16, 12);
            }
            else
            {
                var currentTime = System.DateTime.Now;
                long totalTicks = Facade.Instance.ExpirationTime4Heart;
                var targetTime = new System.DateTime(totalTicks);
                TimeSpan remain =  targetTime- currentTime;

                energyMonoTimer.Play(currentTime, remain);

                timeCount4EnergyCanvas.SetActive(true);
                energyText.transform.localPosition = new Vector3(16, 12);
            }
            energyText.gameObject.SetActive(false);            
            // The unlimited icon takes the energy text's raised position, so it sits where the
            // hidden number would be.
            energyUnlimitedIcon.transform.localPosition = energyText.transform.localPosition;
        }
    }

    /// <summary>
    /// Returns the energy slot to its plain-counter state, the reverse of the active branch of
    /// ActiveEnergyUnlimitedIcon.
    /// </summary>
    public void VIPEnergyRestart()
    {
        //3.2在定时器结束时，将如下UI隐藏。
        //将如下UI显示。
        energyUnlimitedIcon.SetActive(false);
        energyText.gameObject.SetActive(true);
        timeCount4EnergyCanvas.SetActive(false);
        energyText.transform.localPosition = new Vector3(16, 0);                      
    }

    public void ActiveReviveUnlimitedIcon()
    {
        // Unlike the energy version, the expired case restores the plain revive counter, so this
        // call both starts and clears the countdown state.
        if (!Facade.Instance.ReviveIsExpiration)
        {
            //2.1显示倒计时UI。
            var currentTime = System.DateTime.Now;
            // Expiration is stored as DateTime ticks; remain is its difference from local now.
            TimeSpan remain = new System.DateTime(Facade.Instance.ExpirationTime4Revive) - currentTime;
            reviveMonoTimer.Play(currentTime, remain);

            reviveUnlimitedIcon.SetActive(true);        
            resurrectionText.gameObject.SetActive(false);
            timeCount4ReviveCanvas.SetActive(true);            
        }
        else
        {
            //3.2在定时器结束时，将如下UI隐藏。
            //将如下UI显示。
            reviveUnlimitedIcon.SetActive(false);            
            resurrectionText.gameObject.SetActive(true);
            timeCount4ReviveCanvas.SetActive(false);        
        }
    }

    void Start()
    {
        //1.单例的MonoTimer
        energyMonoTimer = new GameObject("timer4EnergyUnlimited").AddComponent<MonoTimer>() as MonoTimer;
        // Kept across scene loads, so OnDestroy has to destroy its GameObject explicitly or each
        // panel instance would leave a timer behind.
        DontDestroyOnLoad(energyMonoTimer);
        energyMonoTimer.onUpdate += (TimeSpan remain) =>
        {            
            // TotalHours rather than Hours keeps counting past a day: 1 day 2 h 5 min 7 s shows as
            // 26:05:07.
            int hour = (int)remain.TotalHours;
            int minute = remain.Minutes;
            int second = remain.Seconds;
            sb.Clear();
            // Each part below 10 gets a leading zero, e.g. 3 h 4 min 9 s becomes 03:04:09; hours
            // of 100 or more print in full.
            if (hour > 9)
            {
                sb.Append(hour);
            }
            else
            {
                sb.Append(0).Append(hour);
            }
            sb.Append(':');
            if (minute > 9)
            {
                sb.Append(minute);
            }
            else
            {
                sb.Append(0).Append(minute);
            }
            sb.Append(':');
            if (second > 9)
            {
                sb.Append(second);
            }
            else
            {
                sb.Append(0).Append(second);
            }
            timeCount4EnergyText.text = sb.ToString();
            // Also reveals the VIPHelper countdown and its first child when a VIPHelper exists and
            // its countdown is hidden.
            if (VIPHelper.instance != null && ! VIPHelper.instance.timecount.gameObject.activeSelf)
            {
                VIPHelper.instance.timecount.gameObject.SetActive(true);
                VIPHelper.instance.transform. GetChild(0).gameObject.SetActive(true);
            }
        };

        energyMonoTimer.onFinish += (DateTime time) =>
        {
            //1.自动变为心
            Facade.Instance.CancelVIP();
            Facade.Instance.playerData.VIPAllTime = "0";
            //2.显示即将恢复体力界面
            ActiveEnergyUnlimitedIcon();
            // ActiveEnergyUnlimitedIcon restarts the countdown if heart time is still running;
            // only after it has expired does the rest reset the slot to the plain counter at y 0,
            // keeping x.
            if (!Facade.Instance.HeartIsExpiration) return;
            timeCount4EnergyCanvas.SetActive(false);
            energyText.gameObject.SetActive(true);        
            float x = energyText.transform.localPosition.x;
            energyText.transform.localPosition = new Vector3(x, 0);

            energyUnlimitedIcon.SetActive(false);
            timeCount4EnergyCanvas.SetActive(false);            
        };
       
        //2.单例的MonoTimer
        reviveMonoTimer = new GameObject("timer4ReviveUnlimited").AddComponent<MonoTimer>() as MonoTimer;
        DontDestroyOnLoad(reviveMonoTimer);
        reviveMonoTimer.onUpdate += (TimeSpan remain) =>
        {
            // Same hh:mm:ss formatting as the energy timer, written to the revive countdown text.
            int hour = (int)remain.TotalHours;
            int minute = remain.Minutes;
            int second = remain.Seconds;
            sb.Clear();
            if (hour > 9)
            {
                sb.Append(hour);
            }
            else
            {
                sb.Append(0).Append(hour);
            }
            sb.Append(':');
            if (minute > 9)
            {
                sb.Append(minute);
            }
            else
            {
                sb.Append(0).Append(minute);
            }
            sb.Append(':');
            if (second > 9)
            {
                sb.Append(second);
            }
            else
            {
                sb.Append(0).Append(second);
            }
            timeCount4ReviveText.text = sb.ToString();
        };

        // Restores the plain revive counter, matching the expired branch of
        // ActiveReviveUnlimitedIcon.
        reviveMonoTimer.onFinish += (DateTime time) =>
        {      
            reviveUnlimitedIcon.SetActive(false);            
            resurrectionText.gameObject.SetActive(true);
            timeCount4ReviveCanvas.SetActive(false);
        };       

        // Called after both timers exist and their callbacks are attached, since either may call
        // Play right away.
        ActiveEnergyUnlimitedIcon();
        ActiveReviveUnlimitedIcon();
        // The Root/List child paths must exist, or Find returns null and the GetComponent call
        // throws.
        transform.Find("Root/List/Energy").GetComponent<Button>().onClick.AddListener(() =>
        {
            Facade.Instance.ShowBuyEnergyPanel();
        });
        transform.Find("Root/List/Diamond").GetComponent<Button>().onClick.AddListener(() =>
        {
            Facade.Instance.ShowBuyDiamondPanel();
        });
        transform.Find("Root/List/Resurrection").GetComponent<Button>().onClick.AddListener(() =>
        {
            Facade.Instance.ShowBuyRevivePanel();
        });
        foreach (var item in addIconArray)
        {
            item.gameObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        // The timers outlive scene loads, so their GameObjects go with the panel; the null checks
        // cover Start never having run.
        if (energyMonoTimer != null) Destroy(energyMonoTimer.gameObject);
        if (reviveMonoTimer != null) Destroy(reviveMonoTimer.gameObject);
    }

    /// <summary>
    /// Shows crown, cup, heart and diamond but not revive, then activates the panel.
    /// </summary>
    public void ShowAndHdieReviveItem()
    {
        UpdateItemLayout(true, true, true, true, false);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows heart, diamond and revive, hides crown and cup, then activates the panel.
    /// </summary>
    public void ShowAndHidCrownItem()
    {
        UpdateItemLayout(false, false, true, true, true);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets each slot by its flag and counts the visible ones; the count only changes the layout
    /// when it is exactly three.
    /// </summary>
    void UpdateItemLayout(bool crown, bool cup, bool heart, bool diamond, bool revive)
    {
        int showItemNum = 0;
        showCup = cup;
        ShowCrown = crown;
        showHeart = heart;
        showDiamond = diamond;
        showRevive = revive;
        if (crown)
        {
            itemList[0].gameObject.SetActive(true);
            showItemNum++;
        }
        else
        {
            itemList[0].gameObject.SetActive(false);
        }

        // The cup slot also needs text other than "0": with cup true and text "0" it stays hidden
        // and is not counted.
        if (cup && cupText.text.CompareTo("0") != 0)
        {
            itemList[1].gameObject.SetActive(true);
            showItemNum++;
        }
        else
        {
            itemList[1].gameObject.SetActive(false);
        }

        if (heart)
        {
            itemList[2].gameObject.SetActive(true);
            showItemNum++;
        }
        else
        {
            itemList[2].gameObject.SetActive(false);
        }

        if (diamond)
        {
            itemList[3].gameObject.SetActive(true);
            showItemNum++;
        }
        else
        {
            itemList[3].gameObject.SetActive(false);
        }
        if (revive)
        {
            itemList[4].gameObject.SetActive(true);
            showItemNum++;
        }
        else
        {
            itemList[4].gameObject.SetActive(false);
        }
        // Default: add icons at x 82, vectors 200 by 60 and 66.2 by 0; with three visible items
        // they become 270 by 60 and 89.7 by 0, and the icons move to x 104.
        Vector3 position = new Vector3(82, 0);
        Vector2 cellSize = new Vector2(66.2f, 0);
        Vector2 spacing = new Vector2(200, 60);
        if (showItemNum == 3)
        {
            position.x = 104;
            spacing = new Vector2(270, 60);
            cellSize = new Vector2(89.7f, 0);
        }

        // The grid's cellSize takes the vector held in the spacing local (200 or 270 wide) and its
        // spacing the one in the cellSize local (66.2 or 89.7 wide).
        gridLayoutGroup.cellSize = spacing;
        gridLayoutGroup.spacing = cellSize;
        foreach (Transform a in addIconArray)
        {
            a.localPosition = position;
        }


    }

    public UnityEngine.UI.GridLayoutGroup gridLayoutGroup;
    public Transform[] addIconArray;

    /// <summary>
    /// -1 differs from any nonnegative energy, so the first UpdateEnergyText call writes the text;
    /// later calls with an unchanged value skip the update.
    /// </summary>
    int energyValue = -1;
    public void UpdateEnergyText(int value)
    {      
        if (value != energyValue)
        {
            energyValue = value;
            // Below 15 the text shows value over 15, e.g. 7 becomes 7/15; at 15 or above only the
            // number shows, e.g. 20.
            energyText.text = value < 15 ? value.ToString() + "/" + 15 : value.ToString();
        }
    }

    public void UpdateCrownText(int value)
    {
        crownText.text = value.ToString();
    }

    public void UpdateReviveText(int value)
    {
        resurrectionText.text = value.ToString();
    }

    public void UpdateDiamondText(int value)
    {
        diamondText.text = value.ToString();
    }

    public void ShowTimeCount4Energy(string time)
    {
        if (!Facade.Instance.IsVIP())//VIP的倒计时和人要区分，VIP的一开始就是有的，人的是随游戏过程进行的。
        {
            // The first call for a non-VIP player opens the countdown and lifts the energy text to
            // y 12; later calls only change the text when the string differs.
            if (!timeCount4EnergyCanvas.activeSelf)
            {
                timeCount4EnergyCanvas.SetActive(true);
                energyText.transform.localPosition = new Vector3(16, 12);
                energyUnlimitedIcon.transform.localPosition = energyText.transform.localPosition;
            }            
            if (!timeCount4EnergyText.text.Equals(time))
                timeCount4EnergyText.text = time;
        }
    }

    /// <summary>
    /// Hides the energy countdown and reports whether it had been shown, so callers can tell
    /// whether anything was closed.
    /// </summary>
    public bool CloseTimeCount4Energy()
    {
        bool a = timeCount4EnergyCanvas.activeSelf;
        if (a)
        {
            timeCount4EnergyCanvas.SetActive(false);
        }
        return a;
    }

    public void HideTimeCount4Energy()
    {
        if (timeCount4EnergyCanvas.activeSelf || energyUnlimitedIcon.activeSelf)//如果timer有效，则关闭。
        {
            timeCount4EnergyCanvas.SetActive(false);        
            energyUnlimitedIcon.SetActive(false);
            energyText.gameObject.SetActive(true);
            energyText.transform.localPosition = new Vector3(16, 0);
            // Writes the energy straight from player data, without the /15 form or the energyValue
            // cache used by UpdateEnergyText.
            energyText.text = Facade.Instance.playerData.Energy.ToString();
            energyUnlimitedIcon.transform.localPosition = energyText.transform.localPosition;
        }
    }
}

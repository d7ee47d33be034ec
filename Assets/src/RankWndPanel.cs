/*
 * Drives the leaderboard window. OpenWnd records which ranking to show, resets the header and the
 * list, and asks GameState for the first page. Each GameState callback splits the returned entries
 * into a top-three podium, shown in the fixed topRankItems, and a growing rankDataList that
 * InfiniteScroll renders through the OnFill and OnHeight callbacks. When the player's own entry is
 * found, it is pinned as row 0. Reaching the end of the scroll calls RequestData with isAdded set,
 * which keeps the lists and appends entries. The dropdowns switch mode and date range, each real
 * change restarts the request, and the buttons close the window or share an invite while logging
 * analytics events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankWndPanel : MonoBehaviour
{
    public Dropdown leftDropDown;
    public Dropdown rightDropDown;

    public Button leftTapButton;
    public Button rightTapButton;

    public Transform rankListRoot;

    public GameObject rankItemPrefab;

    public List<UIRankItem> rankItems = new List<UIRankItem>();
    public List<UIRankItem> topRankItems;

    /// <summary>
    /// Holds a RankType value as an int. It is also used directly as the left dropdown index, so
    /// NormalRank and EndlessRank must equal the option positions added in Initialize.
    /// </summary>
    private int rankType;
    //0是本日  1是本周 2是全部
    private int rankDateType = 2;

    public GameObject crowTitle;
    public GameObject songTitle;

    public Text songNameText;
    public Text songAuthorText;
    public Image songCoverImage;

    public GameObject dropDowbBar;

    private Sprite SongSprite;

    public Button backBtn;
    public Button shareBtn;

    public System.Action onCloseAction;

    public Animator cursorAnimator;

    public InfiniteScroll infiniteScroll;

    /// <summary>
    /// The player's own row from the data loaded so far. When it is non-null it occupies list row 0
    /// and shifts every other row down by one.
    /// </summary>
    public RankData selfRankData;

    private List<NormalScore> normalScore = new List<NormalScore>();
    private List<EndlessScore> endlessScores = new List<EndlessScore>();
    private List<RankData> rankDataList = new List<RankData>();
    private List<RankData> topRankDataList = new List<RankData>();
    private string SongId = "";
    private string SongName = "";
    private string SongAuthor = "";

    void Awake()
    {
        Initialize();
    }

    void Start()
    {

    }

    /// <summary>
    /// Row 0 shows selfRankData if it is set; otherwise rows map straight onto rankDataList. With a
    /// self row, row 1 shows rankDataList[0], row 2 shows rankDataList[1], and so on. Indices that
    /// fail the bounds check only log.
    /// </summary>
    private void OnFillItem(int index, GameObject item)
    {
        if (index == 0)
        {
            if (selfRankData != null)
            {
                item.GetComponent<UIRankItem>().SetData(selfRankData, IsCrown);
                return;
            }

            if (index < rankDataList.Count)
            {
                item.GetComponent<UIRankItem>().SetData(rankDataList[index], IsCrown);
            }
        }
        else
        {
            if (index - (selfRankData != null ? 1 : 0) < rankDataList.Count && index > 0)
            {
                if (selfRankData != null)
                {
                    item.GetComponent<UIRankItem>().SetData(rankDataList[index - 1], IsCrown);
                }
                else
                    item.GetComponent<UIRankItem>().SetData(rankDataList[index], IsCrown);
            }
            else
                Debug.Log("Rank Data List Empty .... " + index + "  " + rankDataList.Count);
        }
    }

    /// <summary>
    /// Every row reports the same height, 145, whatever its index.
    /// </summary>
    private int OnHeightItem(int index)
    {
        return 145;
    }

    /// <summary>
    /// A pull in any direction except Top requests more entries with isAdded true. A Top pull loads
    /// nothing.
    /// </summary>
    private void OnPullItem(InfiniteScroll.Direction direction)
    {
        Debug.Log("pull item");
        if (infiniteScroll == null)
            return;

        if (direction != InfiniteScroll.Direction.Top)
        {
            //加载新的数据
            RequestData(true);
        }
    }

    /// <summary>
    /// Always opens on the lifetime range. The fields are assigned before ResetData so that, when
    /// ResetData sets the dropdown values and Unity raises onValueChanged, OnLeftDropDown and
    /// OnRightDropDown see no change and skip a second RequestData.
    /// </summary>
    public void OpenWnd(RankType openType, string songId = "", string songName = "", string author = "", Sprite songImage = null, System.Action onClose = null)
    {
        rankType = (int)openType;
        rankDateType = (int)RankType.ALLDAY;
        SongId = songId;
        SongName = songName;
        SongAuthor = author;
        SongSprite = songImage;
        ResetData();
        RequestData();
        onCloseAction = onClose;
        gameObject.SetActive(true);

        // The open event reports songName even for the crown ranking, where the caller may leave
        // it at its default.
        var pushEventName = PushEventButton.PushEventType.show_ranksingle_title.ToString();
        var userPushData = new Dictionary<string, string>();
        userPushData.Add("u",Facade.Instance.GetUserInfo);
        userPushData.Add("songname", songName);
        PushEventButton.PushEvent(pushEventName,userPushData);
    }

    public void ShowLoadAnim(bool show)
    {
        if(cursorAnimator != null)
        {
            cursorAnimator.enabled = show;
        }
    }

    /// <summary>
    /// With isAdded false the request starts over: the lists, the self row and
    /// GameState.StoredLastKeyEvaluated are cleared, so the request does not carry on from an
    /// earlier position. With isAdded true they are kept and new entries are appended, or nothing
    /// is asked once the query has run to its end. Only the branch that matches rankType runs,
    /// and any other value does nothing.
    /// </summary>
    public void RequestData(bool isAdded = false)
    {
        if(!isAdded)
        {
            rankDataList.Clear();
            topRankDataList.Clear();
            selfRankData = null;
            GameState.StoredLastKeyEvaluated = null;
        }
        else if (GameState.StoredLastKeyEvaluated == null || GameState.StoredLastKeyEvaluated.Count <= 0)
        {
            // The query has run to its end; without a key it would start again from the top.
            return;
        }

        Debug.Log("Rank Type " + rankType + " songId " + SongId);
        if (rankType == (int)RankType.NormalRank)
        {
            ShowLoadAnim(true);
            int score = Facade.Instance.playerData.GetTopScore(SongId);
            // Captured by the callback, so numbering continues across every callback of this
            // request, and an appended request goes on from the entries already listed.
            int rankNum = topRankDataList.Count + rankDataList.Count;
            GameState.RequestNormalRank(SongId, rankDateType, (List<NormalScore> dataList, bool ret) => 
            {
                for (int i = 0; i < dataList.Count; ++i)
                {
                    NormalScore data = dataList[i];
                    // The self row takes rankNum + 1, which is the same number the entry receives
                    // from ++rankNum just below, and the entry still appears in the podium or list
                    // as well. Example: if the player is the fifth entry, rankNum is 4, so both
                    // rows show rank 5.
                    if(data.UserId == GameState.ServerUUID)
                    {
                        selfRankData = new RankData(data.UserId, data.NickName, data.UserHead, rankNum + 1, data.TopScore);
                    }
                    // The first three entries of this request, ranks 1 to 3, fill the podium. From
                    // rank 4 on, entries go to the scrolling list.
                    if (rankNum < 3)
                    {
                        topRankDataList.Add(new RankData(data.UserId, data.NickName, data.UserHead, ++rankNum, data.TopScore));
                    }
                    else
                    {
                        rankDataList.Add(new RankData(data.UserId, data.NickName, data.UserHead, ++rankNum, data.TopScore));
                    }
                
                }
                // Entries are collected on every callback, but the loading animation stops and the
                // podium and list refresh only when ret is true.
                if (ret == true)
                {
                    ShowLoadAnim(false);
                    TopRankUpdate();
                    OnUpdate(isAdded, rankDataList.Count);

                }
            }, score, 3000, false);
            return;
        }


        // Same flow as the normal branch, using the player's endless score and EndlessScore
        // entries for the song.
        if (rankType == (int)RankType.EndlessRank)
        {
            ShowLoadAnim(true);
            int score = Facade.Instance.playerData.GetEndlessScore(SongId);
            int rankNum = topRankDataList.Count + rankDataList.Count;
            GameState.RequestEndlessRank(SongId, rankDateType, (List<EndlessScore> dataList, bool ret) =>
            {
                Debug.Log("get item list " + dataList.Count);
                for (int i = 0; i < dataList.Count; ++i)
                {
                    EndlessScore data = dataList[i];
                    if (data.UserId == GameState.ServerUUID)
                    {
                        selfRankData = new RankData(data.UserId, data.NickName, data.UserHead, rankNum + 1, data.TopScore);
                    }
                    if (rankNum < 3)
                    {
                        topRankDataList.Add(new RankData(data.UserId, data.NickName, data.UserHead, ++rankNum, data.TopScore));
                    }
                    else
                    {
                        rankDataList.Add(new RankData(data.UserId, data.NickName, data.UserHead, ++rankNum, data.TopScore));
                    }
                }

                if (ret == true)
                {
                    ShowLoadAnim(false);
                    TopRankUpdate();
                    OnUpdate(isAdded, rankDataList.Count);
                
                }
            }, score, 3000, false);
            return;
        }

        // The crown ranking ignores SongId. It passes the player's total crowns and uses each
        // User's Crown as the row score.
        if (rankType == (int)RankType.CrowRank)
        {
            ShowLoadAnim(true);
            int score = Facade.Instance.GetAllCrown();
            int rankNum = topRankDataList.Count + rankDataList.Count;
            GameState.RequestCrownRank(rankDateType, false, (List<User> dataList, bool ret) =>
            {
                Debug.Log("get item list " + dataList.Count);
                for (int i = 0; i < dataList.Count; ++i)
                {
                    User data = dataList[i];
                    if (data.UserId == GameState.ServerUUID)
                    {
                        selfRankData = new RankData(data.UserId, data.NickName, data.UserHead, rankNum + 1, data.Crown);
                    }
                    // The podium test here counts topRankDataList itself, which survives
                    // appended requests, so later entries go straight to the list.
                    if (topRankDataList.Count < 3)
                    {
                        topRankDataList.Add(new RankData(data.UserId, data.NickName, data.UserHead, ++rankNum, data.Crown));
                    }
                    else
                    {
                        rankDataList.Add(new RankData(data.UserId, data.NickName, data.UserHead, ++rankNum, data.Crown));
                    }
                
                }
                if (ret == true)
                {
                    ShowLoadAnim(false);
                    TopRankUpdate();
                    Debug.Log("Add Data List " + rankDataList.Count);

                    OnUpdate(isAdded, rankDataList.Count);

                }
            }, score, 3000, false);
            return;
        }
    }


	
    /// <summary>
    /// Runs once from Awake, so each listener is registered a single time per panel. The option
    /// order defines the values: on the left, 0 is normal and 1 is endless; on the right, 0 to 2
    /// are daily, weekly and lifetime, matching the numbering noted on rankDateType.
    /// </summary>
    public void Initialize()
    {
        leftDropDown.options.Clear();
        var normal = SimpleLocalization.Instance.GetTextFixArabic("normal");
        leftDropDown.options.Add(new Dropdown.OptionData(normal));
        var endless = SimpleLocalization.Instance.GetTextFixArabic("endless");
        leftDropDown.options.Add(new Dropdown.OptionData(endless));
        // The listener ignores the index it receives and lets OnLeftDropDown read the dropdown's
        // value instead.
        leftDropDown.onValueChanged.AddListener((int change)=> { OnLeftDropDown(leftDropDown); });

        rightDropDown.options.Clear();
        var daily = SimpleLocalization.Instance.GetTextFixArabic("daily");
        var weekly = SimpleLocalization.Instance.GetTextFixArabic("weekly");
        var lifetime = SimpleLocalization.Instance.GetTextFixArabic("lifetime");
        rightDropDown.options.Add(new Dropdown.OptionData(daily));
        rightDropDown.options.Add(new Dropdown.OptionData(weekly));
        rightDropDown.options.Add(new Dropdown.OptionData(lifetime));
        rightDropDown.onValueChanged.AddListener((int change) => { OnRightDropDown(rightDropDown); });

        backBtn.onClick.AddListener(onClickBack);
        shareBtn.onClick.AddListener(onClickShare);

        // The scroll asks this panel for row contents, row heights and more data through these
        // three callbacks.
        infiniteScroll.OnFill += OnFillItem;
        infiniteScroll.OnHeight += OnHeightItem;
        infiniteScroll.OnPull += OnPullItem;
    }


    public void onClickBack()
    {
        CloseWnd();
    }


    public void onClickShare()
    {
        // Appended to the share message below.
        var webUrl = "https://" + "share.example";

        // The invite event is logged before DoNativeShare is called with a fixed title and a
        // message that ends in webUrl.
        var pushEventName = PushEventButton.PushEventType.click_ranksingle_invite.ToString();
        var userPushData = new Dictionary<string, string>();
        userPushData.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(pushEventName, userPushData);

        Facade.Instance.DoNativeShare("点点节奏", "挑战一下？点点节奏 - 魔性音乐！根本停不下来！" + webUrl, false);
    }

    /// <summary>
    /// Prepares the header for the current rankType before any data arrives. Crown mode hides the
    /// mode dropdown and the date bar and shows the crown title. Song modes show the song name,
    /// author and cover. Assigning a dropdown value here fires its listener when the value changes;
    /// OpenWnd sets the fields first so this triggers no extra request.
    /// </summary>
    public void ResetData()
    {
        if(rankType == (int)RankType.CrowRank)
        {
            //disable dropdown
            leftDropDown.gameObject.SetActive(false);
            //enable crow title
            crowTitle.SetActive(true);
            songTitle.SetActive(false);
            dropDowbBar.SetActive(false);
        }
        else
        {
            leftDropDown.gameObject.SetActive(true);
            leftDropDown.value = rankType;
            crowTitle.SetActive(false);
            songTitle.SetActive(true);
            dropDowbBar.SetActive(true);

            songNameText.text = SongName;
            songAuthorText.text = SongAuthor;
            songCoverImage.sprite = SongSprite;
        }

        rightDropDown.value = rankDateType;
        infiniteScroll.RecycleAll();

    }

    /// <summary>
    /// True only for the crown ranking. Every SetData call in this panel passes it along.
    /// </summary>
    public bool IsCrown
    {
        get
        {
            return rankType == (int)RankType.CrowRank;
        }
    }

    /// <summary>
    /// The crown ranking has no mode choice, so changes are ignored. A real change switches
    /// rankType and reloads from scratch. The analytics event for the selected mode is sent even
    /// without a reload, for example when ResetData moves the dropdown to a rankType that OpenWnd
    /// has already stored.
    /// </summary>
    public void OnLeftDropDown(Dropdown change)
    {
        //check no crown rank
        if(rankType == (int)RankType.CrowRank )
        {
            return;
        }

        if(this.rankType != change.value)
        {
            rankType = change.value;
            RequestData();
        }

        switch (change.value)
        {
            case 0:
                {
                    var pushEventName = PushEventButton.PushEventType.click_ranksingle_mode_normal.ToString();
                    var userPushData = new Dictionary<string, string>();
                    userPushData.Add("u", Facade.Instance.GetUserInfo);
                    PushEventButton.PushEvent(pushEventName, userPushData);
                    break;
                }
            case 1:
                {
                    var pushEventName = PushEventButton.PushEventType.click_ranksingle_mode_endless.ToString();
                    var userPushData = new Dictionary<string, string>();
                    userPushData.Add("u", Facade.Instance.GetUserInfo);
                    PushEventButton.PushEvent(pushEventName, userPushData);
                    break;
                }
        }
    }

    /// <summary>
    /// Same rules for the date range: it is ignored in crown mode, reloads only on a real change,
    /// and sends one analytics event for each range index from 0 to 2.
    /// </summary>
    public void OnRightDropDown(Dropdown change)
    {
        //check no crown rank
        if (rankType == (int)RankType.CrowRank)
        {
            return;
        }

        if(this.rankDateType != change.value)
        {
            this.rankDateType = change.value;
            RequestData();
        }

        switch (change.value)
        {
            case 0:
                {
                    var pushEventName = PushEventButton.PushEventType.click_ranksingle_date_daily.ToString();
                    var userPushData = new Dictionary<string, string>();
                    userPushData.Add("u", Facade.Instance.GetUserInfo);
                    PushEventButton.PushEvent(pushEventName, userPushData);
                    break;
                }
            case 1:
                {
                    var pushEventName = PushEventButton.PushEventType.click_ranksingle_date_weekly.ToString();
                    var userPushData = new Dictionary<string, string>();
                    userPushData.Add("u", Facade.Instance.GetUserInfo);
                    PushEventButton.PushEvent(pushEventName, userPushData);
                    break;
                }
            case 2:
                {
                    var pushEventName = PushEventButton.PushEventType.click_ranksingle_date_lifetime.ToString();
                    var userPushData = new Dictionary<string, string>();
                    userPushData.Add("u", Facade.Instance.GetUserInfo);
                    PushEventButton.PushEvent(pushEventName, userPushData);
                    break;
                }
        }
    }

    /// <summary>
    /// Hides the window before invoking the callback given to OpenWnd, so the callback finds the
    /// window already inactive.
    /// </summary>
    public void CloseWnd()
    {
        gameObject.SetActive(false);
        if(onCloseAction != null)
        {
            onCloseAction();
        }
    }

    /// <summary>
    /// Always fills exactly three podium slots, so topRankItems needs at least three entries. Slots
    /// beyond topRankDataList.Count get SetEmpty; for example, two results leave the third slot
    /// empty.
    /// </summary>
    public void TopRankUpdate()
    {
        for (int i = 0; i < 3; i++)
        {
            if (i < topRankDataList.Count)
            {
                topRankItems[i].SetData(topRankDataList[i], IsCrown);
            }
            else
            {
                topRankItems[i].SetEmpty();
            }
        }
    }

    /// <summary>
    /// A fresh load initialises the scroll from the full list count. An appended load calls
    /// ApplyDataTo at the bottom with the row count (the pinned own row counted) and the count the
    /// caller passes (rankDataList.Count).
    /// </summary>
    public void OnUpdate(bool isAdded, int count)
    {
        if (isAdded)
        {
            infiniteScroll.ApplyDataTo(rankDataList.Count + (selfRankData != null ? 1 : 0), count, InfiniteScroll.Direction.Bottom);
        }
        else
        {
            infiniteScroll.InitData(rankDataList.Count + (selfRankData != null ? 1 : 0));
        }
    }

}

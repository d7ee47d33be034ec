/// <summary>
/// Holds the key strings under which the game stores and reads back its persistent values, one
/// constant per setting or counter. Every constant's text is identical to its field name, and C#
/// forbids two fields with one name in a class, so no two keys can collide. Being const, each
/// string is copied into the calling code at compile time, and the class keeps no state of its own.
/// A field can be renamed only if its text stays the same, because changing the text leaves
/// anything already saved under the old key unreachable.
/// </summary>
public static class PlayerPrefsConst
{
    /// <summary>
    /// Each key addresses exactly one stored entry, so every screen that reads or writes the same
    /// figure must go through the same constant rather than a retyped string.
    /// </summary>
    public const string Energy = "Energy";
    public const string Diamond = "Diamond";
    public const string Resurrection = "Resurrection";
    public const string Crown = "Crown";
    public const string TopScore = "TopScore";
    public const string ReplyEnergyTime = "ReplyEnergyTime";

    /// <summary>
    /// record the top diamond number in one stage
    /// </summary>
    public const string StageTopDiamond = "StageTopDiamond";
    /// <summary>
    /// StageTopDiamond, StageUnlocked and StageProgress share a prefix but are three separate
    /// entries, and none of the texts carries a stage number.
    /// </summary>
    public const string StageUnlocked = "StageUnlocked";
    public const string StageProgress = "StageProgress";

    public const string Skin = "Skin";

    /// <summary>
    /// Stored values are found only by exact text, so this key must stay spelled exactly as shown.
    /// </summary>
    public const string MissionProssage = "MissionProssage";

    public const string FinalLogTime = "FinalLogTime";
    public const string MissionGot = "MissionGot";

    /// <summary>
    /// This is separate from the Skin key above and from LastSkin further down, so the three never
    /// share a stored entry.
    /// </summary>
    public const string SelectedSkin = "SelectedSkin";

    public const string Sound = "Sound";
    public const string RemovePopAds = "RemovePopAds";

    public const string LastMusicID = "LastMusicID";

    public const string NowBGColor = "NowBGColor";

    public const string PlayCount = "PlayCount";
    public const string RewardAdsCount = "RewardAdsCount";

    public const string DayCount = "DayCount";
    /// <summary>
    /// The 4Day suffix is only part of the key text. This class holds no logic, so no per-day reset
    /// happens here.
    /// </summary>
    public const string RewardCount4Day = "RewardCount4Day";
    public const string OpenGameCount = "OpenGameCount";

    public const string BGM = "BGM";

    public const string InstallTime = "InstallTime";

    /// <summary>
    /// The heart, revive and ad expiries sit under three distinct keys, so each one is stored and
    /// overwritten independently of the others.
    /// </summary>
    public const string ExpirationTime4Heart = "ExpirationTime4Heart";
    public const string ExpirationTime4Revive = "ExpirationTime4Revive";
    public const string ExpirationTime4Ad = "ExpirationTime4Ad";

    public const string PurchaseCount = "PurchaseCount";

    public const string PlayerReviveCount = "PlayerReviveCount";

    public const string TopPlayBtn = "TopPlayBtn";


    public const string PushCount4Day = "PushCount4Day";
    /// <summary>
    /// The expected and actual finish times are two keys, so writing one never overwrites the
    /// other. The same pairing appears again in the Welcome push keys.
    /// </summary>
    public const string EnergyExpectPushFinishTime = "EnergyExpectPushFinishTime";
    public const string EnergyPushFinishTime = "EnergyPushFinishTime";

    public const string Language = "Language";

    public const string Count4Ins = "Count4Ins";

    /// <summary>
    /// daley time to play music for some channel.
    /// </summary>
    public const string MusicDelay = "MusicDelay";

    public const string Channel = "Channel";

    public const string Welcome = "Welcome";



    public const string Praised = "Praised";
    public const string ShowPraisePanelCount = "ShowPraisePanelCount";
    public const string ShowPraisePanelDay = "ShowPraisePanelDay";


    public const string FocusTimes = "FocusTimes";
    public const string PauseTimes = "PauseTimes";

    /// <summary>
    /// for new users
    /// </summary>
    public const string NewUserShowIns = "NewUserShowIns";

    /// <summary>
    /// The trailing 2 is part of the key text, and a key without it addresses a different stored
    /// entry.
    /// </summary>
    public const string NewUserInsInterval2 = "NewUserInsInterval2";
    public const string NewUserFirstInsInterval2 = "NewUserFirstInsInterval2";

    /// <summary>
    /// for old users
    /// </summary>
    public const string OldUserShowIns = "OldUserShowIns";

    public const string OldUserInsInterval2 = "OldUserInsInterval2";
    /// <summary>
    /// Unlike its new-user counterpart, this key has no trailing 2. For example, replacing New with
    /// Old in NewUserFirstInsInterval2 gives OldUserFirstInsInterval2, which is not this key, so
    /// the two groups' keys cannot be built from each other by swapping the prefix.
    /// </summary>
    public const string OldUserFirstInsInterval = "OldUserFirstInsInterval";

    public const string RevivePanelShowIns = "RevivePanelShowIns";

    public const string WelcomeExpectPushFinishTime = "WelcomeExpectPushFinishTime";
    public const string WelcomePushFinishTime = "WelcomePushFinishTime";

    public const string CrownRankRedDot = "CrownRankRedDot";

    public const string SignInCount = "SignInCount";

    public const string FinalSignDateTime = "FinalSignDateTime";

    public const string FinalWelcomeDiamondDateTime = "FinalWelcomeDiamondDateTime";
    public const string FinalSignPushDateTime = "FinalSignPushDateTime";

    /// <summary>
    /// store old user's inserstial timer
    /// </summary>
    public const string OldUserInsIntervalTime = "OldUserInsIntervalTime";

    public const string TimeOffset = "TimeOffset";
    /// <summary>
    /// These two keys are written in lower case, and lookups must use the text exactly as written.
    /// </summary>
    public const string pushheartcount1day = "pushheartcount1day";
    public const string pushlogincount1day = "pushlogincount1day";

    public const string LotteryCounr1Day = "LotteryCounr1Day";
    public const string OpenDayCount = "OpenDayCount";
    /// <summary>
    /// The digits belong to the key text, so the same name with other digits would be a separate
    /// entry.
    /// </summary>
    public const string ReviveWaitTime0425 = "ReviveWaitTime0425";

    public const string DiamondReward = "DiamondReward";

    public const string LottertRed = "LottertRed";
    public const string NewEndPopButtonConfig = "NewEndPopButtonConfig";

    public const string Spend = "Spend";

    /// <summary>
    /// fail count in one day
    /// </summary>
    public const string ChallengeFailed4Day = "ChallengeFailed4Day";
    public const string ChallengeFailedTime = "ChallengeFailedTime";

    /// <summary>
    /// Logging and push-event logging are two separate flags, so turning one on leaves the other's
    /// stored value unchanged.
    /// </summary>
    public const string LogEnabled = "LogEnabled";
    public const string PushEventLogEnabled = "PushEventLogEnabled";

    /// <summary>
    /// The extra spaces around the name lie outside the string literal, so they do not change the
    /// key.
    /// </summary>
    public const string  CloseInsCount4Day  = "CloseInsCount4Day";

    public const string UniversalPush = "UniversalPush";

    /// <summary>
    /// 插屏广告恢复
    /// </summary>
    public const string InsMaxTimeEnabled   = "InsMaxTimeEnabled";

    /// <summary>
    /// 失败弹出天数时间
    /// </summary>
    public const string GameOverPopButtonWhileDate = "GameOverPopButtonWhileDate";

    /// <summary>
    /// 失败弹出窗口次数时间
    /// </summary>
    public const string GameOverPopButtonWhileCount = "GameOverPopButtonWhileCount";

    public const string Endless = "Endless";

    public const string Cup = "Cup";

    public const string EndlessScore = "EndlessScore";

    public const string ShowRewardADCount = "ShowRewardADCount";
    public const string ShowInsertADCount = "ShowInsertADCount";

    /// <summary>
    /// check free lottery
    /// </summary>
    public const string LotteryTime = "LotteryTime";

    /// <summary>
    /// Each VIP key is its own entry, and none is derived from another.
    /// </summary>
    public const string VIP             = "VIP";
    public const string VIPRessuions    = "VIPRessuions";
    public const string VIPTime         = "VIPTime";
    public const string VIPRemoveAds    = "VIPRemoveAds";
    public const string VIPEnergys      = "VIPEnergys";
    /// <summary>
    /// This is distinct from ExpirationTime4Heart, so the VIP heart expiry and the regular heart
    /// expiry never overwrite each other.
    /// </summary>
    public const string VIPExpirationTime4Heart = "VIPExpirationTime4Heart";

   
    /// <summary>
    /// 是否需要显示vip面板
    /// 商店 ---》判断之后的假后台接口
    /// </summary>
    public const string ShouldShowVIPPanel  = "ShouldShowVIPPanel";

    /// <summary>
    /// 是否返回主菜单
    /// </summary>
    public const string BackMenu = "BackMenu";

    public const string StoreTabRed = "StoreTabRed";
    //收藏列表
    public const string CollectList = "CollectList";
    //vip面板一天的请求次数
    public const string PopVIPPanel1Day = "PopVIPPanel1Day";

    public const string VID2 = "VID2";

    public const string OldUserBack = "OldUserBack";
    
    /// <summary>
    /// 升级提示时间，1天更新一次
    /// </summary>
    public const string UpdateHintTime = "UpdateHintTime";

    //震动
    public const string Vibrate = "Vibrate";
    public const string GuideLine = "GuideLine";
    public const string GuideSnake = "GuideSnake";

    public const string DIYID = "DIYID";
    /// <summary>
    /// 关卡模式下的完美空间登记
    /// </summary>
    public const string StageBestPerfect = "StageBestPerfect";
    public const string DIYGM = "DIYGM";
    //test mode
    public const string TestMode = "TestMode";

    public const string EndlessToggle = "EndlessToggle";

    //通知栏推送盒子红点
    public const string NotfiState = "NotfiState";

    /// <summary>
    /// Quits, wins, losses, total times and streak are stored independently, and nothing here keeps
    /// them consistent. For example, saving 3 wins and 2 losses does not make the total 5.
    /// </summary>
    public const string PK_Quit = "PK_Quit";
    /// <summary>
    /// pk模式下的胜利数
    /// </summary>
    public const string PK_Win = "PK_Win";
    /// <summary>
    /// pk模式下的总次数
    /// </summary>
    public const string PK_Times = "PK_Times";
    public const string PK_WinStreak = "PK_WinStreak";

    /// <summary>
    /// 拉黑名单
    /// </summary>
    public const string PK_BlackList = "PK_BlackList";

    public const string PlayerName = "PlayerName";
    public const string PlayerImage = "PlayerImage";
    public const string MatchTimes = "MatchTimes";

    public const string GGGM = "GGGM";

    public const string PK_Lose = "PK_Lose";
    //未曝光结束窗口按钮计数
    public const string EndPopBtnCount = "EndPopBtnCount";
    //主菜单广告tab第几次出现插屏广告
    public const string TabInsCount = "TabInsCount";

    //pk历史记录
    public const string PK_List = "PK_List";

    public const string ModeSelectAB = "ModeSelectAB";
    //fb无尽模式停留
    public const string FBEndless = "FBEndless";
    //模式选择：大厅UI
    public const string ChooseMode = "ChooseMode";

    //首次选择国服后UI显示
    public const string ChinaStage = "ChinaStage";

    public const string AllPagePos = "AllPagePos";

    public const string ADTOVIP = "ADTOVIP";

    public const string VIPOverTime = "VIPOverTime";

    public const string OldVIP = "OldVIP";

    public const string VIPRenewal = "VIPRenewal";

    public const string VIPAllTime = "VIPAllTime";

    public const string Nettime = "Nettime";
    //游戏时长
    public const string GameTime = "GameTime";
    //游戏次数
    public const string PlayCounttoIns = "PlayCounttoIns";
    //100个tab问题
    public const string SwitchTab = "SwitchTab";

    public const string BackMain = "BackMain";

    public const string FirstAdiCount = "FirstAdiCount";

    public const string PushTime = "PushTime";

    public const string SelectRed = "SelectRed";

    public const string LastSkin = "LastSkin";

    /// <summary>
    /// The mixed casing inside this key is part of its text and must be matched exactly.
    /// </summary>
    public const string NewSKinred = "NewSKinred";

}

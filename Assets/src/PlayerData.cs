/*
 * Keeps the player's saved settings, counters, timestamps and progress in memory and mirrors each
 * change into Unity's PlayerPrefs. Awake reads each scalar value once, with its own default, into
 * a private field. After that, each property getter returns only that field, and each setter
 * writes the field and then the PlayerPrefs entry of the same name. Twelve keyed groups work
 * differently: their Get and Set methods put the group name in front of the caller's key, load
 * from PlayerPrefs on first read and cache the result in that group's dictionary. GenerateUpload
 * writes eight of those cached groups plus six scalars as tab-separated text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// As a MonoBehaviour it lives on a GameObject, and its values are only meaningful after Awake has
/// run: a getter called earlier returns the C# default (0, null or 0f), not the stored value.
/// Separate instances share PlayerPrefs but not their caches, so a write made through one instance
/// is not seen by another instance's fields or dictionaries until that instance reloads in its own
/// Awake.
/// </summary>
public class PlayerData : MonoBehaviour
{

    /// <summary>
    /// Every scalar property below follows this shape. The getter never rereads PlayerPrefs, so a
    /// change made directly to PlayerPrefs, including a deletion, stays invisible until the next
    /// Awake. No range is checked: negative or very large values are kept and persisted exactly as
    /// given. Awake's default for this value is 15.
    /// </summary>
    public int Energy
    {
        set
        {
            // The field is updated before PlayerPrefs, and both receive the same value, so the
            // cache and the store agree once the setter returns.
            m_Energy = value;
            // No PlayerPrefs.Save call follows, so when the change reaches disk is left to Unity's
            // own saving of PlayerPrefs.
            PlayerPrefs.SetInt("Energy", value);
        }
        get
        {
            return m_Energy;
        }
    }

    /// <summary>
    /// Awake's default is 0. Compound updates such as Diamond += 5 read the cached field and then
    /// run the setter, so a starting value of 10 becomes 15 in both the field and the "Diamond"
    /// entry.
    /// </summary>
    public int Diamond
    {
        set
        {
            m_Diamond = value;
            PlayerPrefs.SetInt("Diamond", value);
        }
        get
        {
            return m_Diamond;
        }
    }

    /// <summary>
    /// Awake's default is 2, so a player with no stored value starts with 2.
    /// </summary>
    public int Resurrection
    {
        set
        {
            m_Resurrection = value;
            PlayerPrefs.SetInt("Resurrection", value);
        }
        get
        {
            return m_Resurrection;
        }
    }

    /// <summary>
    /// Gets its result in two steps: it looks in m_Crown under the prefixed key and, only on a
    /// miss, reads PlayerPrefs with a default of 0 and caches what it finds. For example,
    /// GetCrown("3") looks up "Crown3"; the first call reads PlayerPrefs, and later calls return
    /// the cached number even if PlayerPrefs has since changed. A key that was never stored is
    /// cached as 0, so later misses cost no PlayerPrefs read.
    /// </summary>
    public int GetCrown(string key)
    {
        // The prefix keeps each group's entries apart in the single PlayerPrefs namespace. In C#,
        // concatenating a null string adds nothing, so a null key and "" both map to "Crown". Keys
        // can also meet scalar names: GetCrown("RankRedDot") reads the same "CrownRankRedDot"
        // entry that the CrownRankRedDot property writes, while each keeps its own cached copy.
        key = "Crown" + key;
        int value;
        // On a miss, TryGetValue sets value to 0; the PlayerPrefs read below then replaces it.
        if (!m_Crown.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            // Add throws on a duplicate key, but the failed TryGetValue just above means the key
            // is not yet present.
            m_Crown.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Uses the same prefix as GetCrown, so a later GetCrown with the same key returns this value
    /// from the cache without reading PlayerPrefs. The value is stored as given and is not compared
    /// with the old one.
    /// </summary>
    public void SetCrown(string key, int value)
    {
        key = "Crown" + key;
        int tempvalue;
        // Both branches leave m_Crown[key] equal to value; the old value read into tempvalue is
        // not used.
        if (!m_Crown.TryGetValue(key, out tempvalue))
            m_Crown.Add(key, value);
        else m_Crown[key] = value;

        PlayerPrefs.SetInt(key, value);
    }


    /// <summary>
    /// Same read-through cache as GetCrown, under the "TopScore" prefix and the m_TopScore
    /// dictionary, with 0 for a level that has no stored score.
    /// </summary>
    public int GetTopScore(string key)
    {
        key = "TopScore" + key;
        int value;
        if (!m_TopScore.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_TopScore.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Overwrites unconditionally: a lower score replaces a higher one, so any keep-the-best rule
    /// has to be applied before calling this.
    /// </summary>
    public void SetTopScore(string key, int value)
    {
        key = "TopScore" + key;
        int tempvalue;
        if (!m_TopScore.TryGetValue(key, out tempvalue))
            m_TopScore.Add(key, value);
        else m_TopScore[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// A plain string, stored verbatim. Its default, built in Awake from the current clock, is kept
    /// only in memory until this setter is first called.
    /// </summary>
    public string ReplyEnergyTime
    {
        set
        {
            m_ReplyEnergyTime = value;
            PlayerPrefs.SetString("ReplyEnergyTime", value);
        }
        get
        {
            return m_ReplyEnergyTime;
        }
    }

    /// <summary>
    /// Read-through cache under the "StageTopDiamond" prefix; a stage with nothing stored reads as
    /// 0.
    /// </summary>
    public int GetStageTopDiamond(string key)
    {
        key = "StageTopDiamond" + key;
        int value;
        if (!m_StageTopDiamond.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_StageTopDiamond.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Replaces the stored value without comparing it to the current one.
    /// </summary>
    public void SetStageTopDiamond(string key, int value)
    {
        key = "StageTopDiamond" + key;
        int tempvalue;
        if (!m_StageTopDiamond.TryGetValue(key, out tempvalue))
            m_StageTopDiamond.Add(key, value);
        else m_StageTopDiamond[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Read-through cache under "StageUnlocked"; a stage that was never set reads as 0.
    /// </summary>
    public int GetStageUnlocked(string key)
    {
        key = "StageUnlocked" + key;
        int value;
        if (!m_StageUnlocked.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_StageUnlocked.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Writes both m_StageUnlocked and PlayerPrefs; the value is not limited to 0 or 1.
    /// </summary>
    public void SetStageUnlocked(string key, int value)
    {
        key = "StageUnlocked" + key;
        int tempvalue;
        if (!m_StageUnlocked.TryGetValue(key, out tempvalue))
            m_StageUnlocked.Add(key, value);
        else m_StageUnlocked[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Read-through cache under "StageProgress", with 0 when nothing is stored.
    /// </summary>
    public int GetStageProgress(string key)
    {
        key = "StageProgress" + key;
        int value;
        if (!m_StageProgress.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_StageProgress.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Stores the given value under "StageProgress" plus the key, in both the cache and
    /// PlayerPrefs.
    /// </summary>
    public void SetStageProgress(string key, int value)
    {
        key = "StageProgress" + key;
        int tempvalue;
        if (!m_StageProgress.TryGetValue(key, out tempvalue))
            m_StageProgress.Add(key, value);
        else m_StageProgress[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Read-through cache under "Skin"; GetSkin("") and GetSkin(null) both read the single entry
    /// named "Skin".
    /// </summary>
    public int GetSkin(string key)
    {
        key = "Skin" + key;
        int value;
        if (!m_Skin.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_Skin.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Writes to m_Skin and PlayerPrefs; the m_SelectedSkin string is a separate value and is not
    /// touched here.
    /// </summary>
    public void SetSkin(string key, int value)
    {
        key = "Skin" + key;
        int tempvalue;
        if (!m_Skin.TryGetValue(key, out tempvalue))
            m_Skin.Add(key, value);
        else m_Skin[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Read-through cache under "MissionProssage". This group is cached and persisted, but
    /// GenerateUpload does not include it.
    /// </summary>
    public int GetMissionProssage(string key)
    {
        key = "MissionProssage" + key;
        int value;
        if (!m_MissionProssage.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_MissionProssage.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Stores the value under "MissionProssage" plus the key in the cache and in PlayerPrefs.
    /// </summary>
    public void SetMissionProssage(string key, int value)
    {
        key = "MissionProssage" + key;
        int tempvalue;
        if (!m_MissionProssage.TryGetValue(key, out tempvalue))
            m_MissionProssage.Add(key, value);
        else m_MissionProssage[key] = value;

        PlayerPrefs.SetInt(key, value);
    }


    /// <summary>
    /// A string with default "0" from Awake; this class stores it and never parses it.
    /// </summary>
    public string FinalLogTime
    {
        set
        {
            m_FinalLogTime = value;
            PlayerPrefs.SetString("FinalLogTime", value);
        }
        get
        {
            return m_FinalLogTime;
        }
    }

    /// <summary>
    /// Read-through cache under "MissionGot", defaulting to 0. GenerateUpload leaves this group out
    /// as well.
    /// </summary>
    public int GetMissionGot(string key)
    {
        key = "MissionGot" + key;
        int value;
        if (!m_MissionGot.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_MissionGot.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Stores the value under "MissionGot" plus the key in both places.
    /// </summary>
    public void SetMissionGot(string key, int value)
    {
        key = "MissionGot" + key;
        int tempvalue;
        if (!m_MissionGot.TryGetValue(key, out tempvalue))
            m_MissionGot.Add(key, value);
        else m_MissionGot[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// The default set in Awake is a fixed name with two spaces between its words, and whatever is
    /// assigned here is stored exactly as given.
    /// </summary>
    public string SelectedSkin
    {
        set
        {
            m_SelectedSkin = value;
            PlayerPrefs.SetString("SelectedSkin", value);
        }
        get
        {
            return m_SelectedSkin;
        }
    }

    /// <summary>
    /// Awake's default is 1. BGM below is a separate stored value with its own default.
    /// </summary>
    public int Sound
    {
        set
        {
            m_Sound = value;
            PlayerPrefs.SetInt("Sound", value);
        }
        get
        {
            return m_Sound;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int RemovePopAds
    {
        set
        {
            m_RemovePopAds = value;
            PlayerPrefs.SetInt("RemovePopAds", value);
        }
        get
        {
            return m_RemovePopAds;
        }
    }

    /// <summary>
    /// Awake's default is 999.
    /// </summary>
    public int LastMusicID
    {
        set
        {
            m_LastMusicID = value;
            PlayerPrefs.SetInt("LastMusicID", value);
        }
        get
        {
            return m_LastMusicID;
        }
    }

    /// <summary>
    /// Awake's default is 2.
    /// </summary>
    public int NowBGColor
    {
        set
        {
            m_NowBGColor = value;
            PlayerPrefs.SetInt("NowBGColor", value);
        }
        get
        {
            return m_NowBGColor;
        }
    }

    /// <summary>
    /// Awake's default is 0. PlayCount++ reads the field and then runs the setter, so 4 becomes 5
    /// in the field and in the "PlayCount" entry.
    /// </summary>
    public int PlayCount
    {
        set
        {
            m_PlayCount = value;
            PlayerPrefs.SetInt("PlayCount", value);
        }
        get
        {
            return m_PlayCount;
        }
    }

    //影片看完次数
    public int RewardAdsCount
    {
        // Setting this writes the "RewardAdsCount" entry at once; Awake's default is 0.
        set
        {
            m_RewardAdsCount = value;
            PlayerPrefs.SetInt("RewardAdsCount", value);
        }
        get
        {
            return m_RewardAdsCount;
        }
    }

    //记录那一天  用于判断今天看过几次视频
    public int DayCount
    {
        // Awake's default is 0. Nothing in this class links it to RewardCount4Day; each is stored
        // on its own.
        set
        {
            m_DayCount = value;
            PlayerPrefs.SetInt("DayCount", value);
        }
        get
        {
            return m_DayCount;
        }
    }

    //记录今天看几次视频
    public int RewardCount4Day
    {
        // Nothing here resets this count when the day changes; it keeps whatever was last
        // assigned.
        set
        {
            m_RewardCount4Day = value;
            PlayerPrefs.SetInt("RewardCount4Day", value);
        }
        get
        {
            return m_RewardCount4Day;
        }
    }

    //记录打开了几次游戏
    public int OpenGameCount
    {
        // Awake's default is 0.
        set
        {
            m_OpenGameCount = value;
            PlayerPrefs.SetInt("OpenGameCount", value);
        }
        get
        {
            return m_OpenGameCount;
        }
    }

    /// <summary>
    /// Awake's default is 1.
    /// </summary>
    public int BGM
    {
        set
        {
            m_BGM = value;
            PlayerPrefs.SetInt("BGM", value);
        }
        get
        {
            return m_BGM;
        }
    }

    /// <summary>
    /// Awake's default is the empty string, so an empty value means nothing has been stored yet.
    /// </summary>
    public string InstallTime
    {
        set
        {
            m_InstallTime = value;
            PlayerPrefs.SetString("InstallTime", value);
        }
        get
        {
            return m_InstallTime;
        }
    }

    /// <summary>
    /// A string with default "0", stored and returned verbatim without parsing.
    /// </summary>
    public string ExpirationTime4Heart
    {
        set
        {
            m_ExpirationTime4Heart = value;
            PlayerPrefs.SetString("ExpirationTime4Heart", value);
        }
        get
        {
            return m_ExpirationTime4Heart;
        }
    }

    /// <summary>
    /// Same string handling as ExpirationTime4Heart, with default "0".
    /// </summary>
    public string ExpirationTime4Revive
    {
        set
        {
            m_ExpirationTime4Revive = value;
            PlayerPrefs.SetString("ExpirationTime4Revive", value);
        }
        get
        {
            return m_ExpirationTime4Revive;
        }
    }

    /// <summary>
    /// Same string handling, with default "0".
    /// </summary>
    public string ExpirationTime4Ad
    {
        set
        {
            m_ExpirationTime4Ad = value;
            PlayerPrefs.SetString("ExpirationTime4Ad", value);
        }
        get
        {
            return m_ExpirationTime4Ad;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int PurchaseCount
    {
        set
        {
            m_PurchaseCount = value;
            PlayerPrefs.SetInt("PurchaseCount", value);
        }
        get
        {
            return m_PurchaseCount;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int PlayerReviveCount
    {
        set
        {
            m_PlayerReviveCount = value;
            PlayerPrefs.SetInt("PlayerReviveCount", value);
        }
        get
        {
            return m_PlayerReviveCount;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int TopPlayBtn
    {
        set
        {
            m_TopPlayBtn = value;
            PlayerPrefs.SetInt("TopPlayBtn", value);
        }
        get
        {
            return m_TopPlayBtn;
        }
    }

    /// <summary>
    /// Awake's default is 0. Like the other per-day counters, it is not reset here.
    /// </summary>
    public int PushCount4Day
    {
        set
        {
            m_PushCount4Day = value;
            PlayerPrefs.SetInt("PushCount4Day", value);
        }
        get
        {
            return m_PushCount4Day;
        }
    }

    /// <summary>
    /// String with default "0", stored verbatim.
    /// </summary>
    public string EnergyExpectPushFinishTime
    {
        set
        {
            m_EnergyExpectPushFinishTime = value;
            PlayerPrefs.SetString("EnergyExpectPushFinishTime", value);
        }
        get
        {
            return m_EnergyExpectPushFinishTime;
        }
    }

    /// <summary>
    /// String with default "0", stored verbatim.
    /// </summary>
    public string EnergyPushFinishTime
    {
        set
        {
            m_EnergyPushFinishTime = value;
            PlayerPrefs.SetString("EnergyPushFinishTime", value);
        }
        get
        {
            return m_EnergyPushFinishTime;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string Language
    {
        set
        {
            m_Language = value;
            PlayerPrefs.SetString("Language", value);
        }
        get
        {
            return m_Language;
        }
    }

    /// <summary>
    /// Awake's default is -1, so a stored value of 0 or more can be told apart from one that was
    /// never written, unless -1 itself is stored.
    /// </summary>
    public int Count4Ins
    {
        set
        {
            m_Count4Ins = value;
            PlayerPrefs.SetInt("Count4Ins", value);
        }
        get
        {
            return m_Count4Ins;
        }
    }

    /// <summary>
    /// The only float value: it uses SetFloat here and GetFloat in Awake, with a default of 0.
    /// </summary>
    public float MusicDelay
    {
        set
        {
            m_MusicDelay = value;
            PlayerPrefs.SetFloat("MusicDelay", value);
        }
        get
        {
            return m_MusicDelay;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string Channel
    {
        set
        {
            m_Channel = value;
            PlayerPrefs.SetString("Channel", value);
        }
        get
        {
            return m_Channel;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int Welcome
    {
        set
        {
            m_Welcome = value;
            PlayerPrefs.SetInt("Welcome", value);
        }
        get
        {
            return m_Welcome;
        }
    }

    /// <summary>
    /// The setter accepts any int; nothing limits it to the two values noted on the field.
    /// </summary>
    public int Praised
    {
        set
        {
            m_Praised = value;
            PlayerPrefs.SetInt("Praised", value);
        }
        get
        {
            return m_Praised;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int ShowPraisePanelCount
    {
        set
        {
            m_ShowPraisePanelCount = value;
            PlayerPrefs.SetInt("ShowPraisePanelCount", value);
        }
        get
        {
            return m_ShowPraisePanelCount;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int ShowPraisePanelDay
    {
        set
        {
            m_ShowPraisePanelDay = value;
            PlayerPrefs.SetInt("ShowPraisePanelDay", value);
        }
        get
        {
            return m_ShowPraisePanelDay;
        }
    }

    /// <summary>
    /// A free-form string, default empty; this class stores it whole and does not split or parse
    /// it.
    /// </summary>
    public string FocusTimes
    {
        set
        {
            m_FocusTimes = value;
            PlayerPrefs.SetString("FocusTimes", value);
        }
        get
        {
            return m_FocusTimes;
        }
    }

    /// <summary>
    /// A free-form string, default empty, stored whole like FocusTimes.
    /// </summary>
    public string PauseTimes
    {
        set
        {
            m_PauseTimes = value;
            PlayerPrefs.SetString("PauseTimes", value);
        }
        get
        {
            return m_PauseTimes;
        }
    }



    /*******插屏频控********/
    public int NewUserShowIns
    {
        // Awake's default is 1.
        set
        {
            m_NewUserShowIns = value;
            PlayerPrefs.SetInt("NewUserShowIns", value);
        }
        get
        {
            return m_NewUserShowIns;
        }
    }

    /// <summary>
    /// Awake's default is 2.
    /// </summary>
    public int NewUserInsInterval2
    {
        set
        {
            m_NewUserInsInterval2 = value;
            PlayerPrefs.SetInt("NewUserInsInterval2", value);
        }
        get
        {
            return m_NewUserInsInterval2;
        }
    }

    /// <summary>
    /// Awake's default is 3.
    /// </summary>
    public int NewUserFirstInsInterval2
    {
        set
        {
            m_NewUserFirstInsInterval2 = value;
            PlayerPrefs.SetInt("NewUserFirstInsInterval2", value);
        }
        get
        {
            return m_NewUserFirstInsInterval2;
        }
    }

    /// <summary>
    /// Awake's default is 1.
    /// </summary>
    public int OldUserShowIns
    {
        set
        {
            m_OldUserShowIns = value;
            PlayerPrefs.SetInt("OldUserShowIns", value);
        }
        get
        {
            return m_OldUserShowIns;
        }
    }

    /// <summary>
    /// Awake's default is 2.
    /// </summary>
    public int OldUserInsInterval2
    {
        set
        {
            m_OldUserInsInterval2 = value;
            PlayerPrefs.SetInt("OldUserInsInterval2", value);
        }
        get
        {
            return m_OldUserInsInterval2;
        }
    }

    //独立出来的参数，用于调整首次弹出插屏广告时间
    public int OldUserFirstInsInterval
    {
        // Awake's default is 0.
        set
        {
            m_OldUserFirstInsInterval = value;
            PlayerPrefs.SetInt("OldUserFirstInsInterval", value);
        }
        get
        {
            return m_OldUserFirstInsInterval;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int RevivePanelShowIns
    {
        set
        {
            m_RevivePanelShowIns = value;
            PlayerPrefs.SetInt("RevivePanelShowIns", value);
        }
        get
        {
            return m_RevivePanelShowIns;
        }
    }


    /// <summary>
    /// String with default "0".
    /// </summary>
    public string WelcomeExpectPushFinishTime
    {
        set
        {
            m_WelcomeExpectPushFinishTime = value;
            PlayerPrefs.SetString("WelcomeExpectPushFinishTime", value);
        }
        get
        {
            return m_WelcomeExpectPushFinishTime;
        }
    }

    /// <summary>
    /// String with default "0".
    /// </summary>
    public string WelcomePushFinishTime
    {
        set
        {
            m_WelcomePushFinishTime = value;
            PlayerPrefs.SetString("WelcomePushFinishTime", value);
        }
        get
        {
            return m_WelcomePushFinishTime;
        }
    }

    /// <summary>
    /// Shares its PlayerPrefs entry name with GetCrown("RankRedDot"), but each keeps a separate
    /// cached copy. Awake's default is 0.
    /// </summary>
    public int CrownRankRedDot
    {
        set
        {
            m_CrownRankRedDot = value;
            PlayerPrefs.SetInt("CrownRankRedDot", value);
        }
        get
        {
            return m_CrownRankRedDot;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int SignInCount
    {
        set
        {
            m_SignInCount = value;
            PlayerPrefs.SetInt("SignInCount", value);
        }
        get
        {
            return m_SignInCount;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string FinalSignDateTime
    {
        set
        {
            m_FinalSignDateTime = value;
            PlayerPrefs.SetString("FinalSignDateTime", value);
        }
        get
        {
            return m_FinalSignDateTime;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string FinalWelcomeDiamondDateTime
    {
        set
        {
            m_FinalWelcomeDiamondDateTime = value;
            PlayerPrefs.SetString("FinalWelcomeDiamondDateTime", value);
        }
        get
        {
            return m_FinalWelcomeDiamondDateTime;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string FinalSignPushDateTime
    {
        set
        {
            m_FinalSignPushDateTime = value;
            PlayerPrefs.SetString("FinalSignPushDateTime", value);
        }
        get
        {
            return m_FinalSignPushDateTime;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int OldUserInsIntervalTime
    {
        set
        {
            m_OldUserInsIntervalTime = value;
            PlayerPrefs.SetInt("OldUserInsIntervalTime", value);
        }
        get
        {
            return m_OldUserInsIntervalTime;
        }
    }

    /// <summary>
    /// A string with empty default; this class does not interpret it as a number.
    /// </summary>
    public string TimeOffset
    {
        set
        {
            m_TimeOffset = value;
            PlayerPrefs.SetString("TimeOffset", value);
        }
        get
        {
            return m_TimeOffset;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int pushheartcount1day
    {
        set
        {
            m_pushheartcount1day = value;
            PlayerPrefs.SetInt("pushheartcount1day", value);
        }
        get
        {
            return m_pushheartcount1day;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int pushlogincount1day
    {
        set
        {
            m_pushlogincount1day = value;
            PlayerPrefs.SetInt("pushlogincount1day", value);
        }
        get
        {
            return m_pushlogincount1day;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int LotteryCounr1Day
    {
        set
        {
            m_LotteryCounr1Day = value;
            PlayerPrefs.SetInt("LotteryCounr1Day", value);
        }
        get
        {
            return m_LotteryCounr1Day;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int OpenDayCount
    {
        set
        {
            m_OpenDayCount = value;
            PlayerPrefs.SetInt("OpenDayCount", value);
        }
        get
        {
            return m_OpenDayCount;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int ReviveWaitTime0425
    {
        set
        {
            m_ReviveWaitTime0425 = value;
            PlayerPrefs.SetInt("ReviveWaitTime0425", value);
        }
        get
        {
            return m_ReviveWaitTime0425;
        }
    }

    /// <summary>
    /// Awake's default is 3.
    /// </summary>
    public int DiamondReward
    {
        set
        {
            m_DiamondReward = value;
            PlayerPrefs.SetInt("DiamondReward", value);
        }
        get
        {
            return m_DiamondReward;
        }
    }

    /// <summary>
    /// Awake's default is 1.
    /// </summary>
    public int LottertRed
    {
        set
        {
            m_LottertRed = value;
            PlayerPrefs.SetInt("LottertRed", value);
        }
        get
        {
            return m_LottertRed;
        }
    }

    /// <summary>
    /// Stored and returned as one string. The default built in Awake uses '|', '=' and '&amp;' as
    /// separators; this class never splits it.
    /// </summary>
    public string NewEndPopButtonConfig
    {
        set
        {
            m_NewEndPopButtonConfig = value;
            PlayerPrefs.SetString("NewEndPopButtonConfig", value);
        }
        get
        {
            return m_NewEndPopButtonConfig;
        }
    }

    /// <summary>
    /// Kept as a string, not a bool: the default is the text "true", and any string can be
    /// assigned.
    /// </summary>
    public string Spend
    {
        set
        {
            m_Spend = value;
            PlayerPrefs.SetString("Spend", value);
        }
        get
        {
            return m_Spend;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int ChallengeFailed4Day
    {
        set
        {
            m_ChallengeFailed4Day = value;
            PlayerPrefs.SetInt("ChallengeFailed4Day", value);
        }
        get
        {
            return m_ChallengeFailed4Day;
        }
    }

    /// <summary>
    /// String with default "0".
    /// </summary>
    public string ChallengeFailedTime
    {
        set
        {
            m_ChallengeFailedTime = value;
            PlayerPrefs.SetString("ChallengeFailedTime", value);
        }
        get
        {
            return m_ChallengeFailedTime;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int LogEnabled
    {
        set
        {
            m_LogEnabled = value;
            PlayerPrefs.SetInt("LogEnabled", value);
        }
        get
        {
            return m_LogEnabled;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int PushEventLogEnabled
    {
        set
        {
            m_PushEventLogEnabled = value;
            PlayerPrefs.SetInt("PushEventLogEnabled", value);
        }
        get
        {
            return m_PushEventLogEnabled;
        }
    }

    /// <summary>
    /// Awake's default is 0; not reset here.
    /// </summary>
    public int CloseInsCount4Day
    {
        set
        {
            m_CloseInsCount4Day = value;
            PlayerPrefs.SetInt("CloseInsCount4Day", value);
        }
        get
        {
            return m_CloseInsCount4Day;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int UniversalPush
    {
        set
        {
            m_UniversalPush = value;
            PlayerPrefs.SetInt("UniversalPush", value);
        }
        get
        {
            return m_UniversalPush;
        }
    }

    /// <summary>
    /// Awake's default is -1.
    /// </summary>
    public int InsMaxTimeEnabled
    {
        set
        {
            m_InsMaxTimeEnabled = value;
            PlayerPrefs.SetInt("InsMaxTimeEnabled", value);
        }
        get
        {
            return m_InsMaxTimeEnabled;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string GameOverPopButtonWhileDate
    {
        set
        {
            m_GameOverPopButtonWhileDate = value;
            PlayerPrefs.SetString("GameOverPopButtonWhileDate", value);
        }
        get
        {
            return m_GameOverPopButtonWhileDate;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int GameOverPopButtonWhileCount
    {
        set
        {
            m_GameOverPopButtonWhileCount = value;
            PlayerPrefs.SetInt("GameOverPopButtonWhileCount", value);
        }
        get
        {
            return m_GameOverPopButtonWhileCount;
        }
    }

    /// <summary>
    /// Awake's default is -1. EndlessToggle and FBEndless are separate stored values.
    /// </summary>
    public int Endless
    {
        set
        {
            m_Endless = value;
            PlayerPrefs.SetInt("Endless", value);
        }
        get
        {
            return m_Endless;
        }
    }

    /// <summary>
    /// Read-through cache under "Cup", defaulting to 0; this group is included in GenerateUpload.
    /// </summary>
    public int GetCup(string key)
    {
        key = "Cup" + key;
        int value;
        if (!m_Cup.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_Cup.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Stores the value under "Cup" plus the key in both the cache and PlayerPrefs.
    /// </summary>
    public void SetCup(string key, int value)
    {
        key = "Cup" + key;
        int tempvalue;
        if (!m_Cup.TryGetValue(key, out tempvalue))
            m_Cup.Add(key, value);
        else m_Cup[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Read-through cache under "EndlessScore", defaulting to 0.
    /// </summary>
    public int GetEndlessScore(string key)
    {
        key = "EndlessScore" + key;
        int value;
        if (!m_EndlessScore.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_EndlessScore.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Overwrites the stored score without comparing it to the previous one.
    /// </summary>
    public void SetEndlessScore(string key, int value)
    {
        key = "EndlessScore" + key;
        int tempvalue;
        if (!m_EndlessScore.TryGetValue(key, out tempvalue))
            m_EndlessScore.Add(key, value);
        else m_EndlessScore[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int ShowRewardADCount
    {
        set
        {
            m_ShowRewardADCount = value;
            PlayerPrefs.SetInt("ShowRewardADCount", value);
        }
        get
        {
            return m_ShowRewardADCount;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int ShowInsertADCount
    {
        set
        {
            m_ShowInsertADCount = value;
            PlayerPrefs.SetInt("ShowInsertADCount", value);
        }
        get
        {
            return m_ShowInsertADCount;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string LotteryTime
    {
        set
        {
            m_LotteryTime = value;
            PlayerPrefs.SetString("LotteryTime", value);
        }
        get
        {
            return m_LotteryTime;
        }
    }

    /// <summary>
    /// The setter accepts any int, not only the two values noted on the field; the default is 0.
    /// </summary>
    public int VIP
    {
        set
        {
            m_VIP = value;
            PlayerPrefs.SetInt("VIP", value);
        }
        get
        {
            return m_VIP;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int VIPRessuions
    {
        set
        {
            m_VIPRessuions = value;
            PlayerPrefs.SetInt("VIPRessuions", value);
        }
        get
        {
            return m_VIPRessuions;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string VIPTime
    {
        set
        {
            m_VIPTime = value;
            PlayerPrefs.SetString("VIPTime", value);
        }
        get
        {
            return m_VIPTime;
        }
    }

    /// <summary>
    /// Awake's default is 0. RemovePopAds is a separate stored value.
    /// </summary>
    public int VIPRemoveAds
    {
        set
        {
            m_VIPRemoveAds = value;
            PlayerPrefs.SetInt("VIPRemoveAds", value);
        }
        get
        {
            return m_VIPRemoveAds;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int VIPEnergys
    {
        set
        {
            m_VIPEnergys = value;
            PlayerPrefs.SetInt("VIPEnergys", value);
        }
        get
        {
            return m_VIPEnergys;
        }
    }

    /// <summary>
    /// Awake's default is the empty string, unlike ExpirationTime4Heart, whose default is "0".
    /// </summary>
    public string VIPExpirationTime4Heart
    {
        set
        {
            m_VIPExpirationTime4Heart = value;
            PlayerPrefs.SetString("VIPExpirationTime4Heart", value);
        }
        get
        {
            return m_VIPExpirationTime4Heart;
        }
    }

    /// <summary>
    /// Awake's default is 1.
    /// </summary>
    public int ShouldShowVIPPanel
    {
        set
        {
            m_ShouldShowVIPPanel = value;
            PlayerPrefs.SetInt("ShouldShowVIPPanel", value);
        }
        get
        {
            return m_ShouldShowVIPPanel;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int BackMenu
    {
        set
        {
            m_BackMenu = value;
            PlayerPrefs.SetInt("BackMenu", value);
        }
        get
        {
            return m_BackMenu;
        }
    }


    /// <summary>
    /// Awake's default is 1.
    /// </summary>
    public int StoreTabRed
    {
        set
        {
            m_StoreTabRed = value;
            PlayerPrefs.SetInt("StoreTabRed", value);
        }
        get
        {
            return m_StoreTabRed;
        }
    }

    /// <summary>
    /// Default empty. It is one of the six scalars written by GenerateUpload, where it goes out
    /// exactly as stored.
    /// </summary>
    public string CollectList
    {
        set
        {
            m_CollectList = value;
            PlayerPrefs.SetString("CollectList", value);
        }
        get
        {
            return m_CollectList;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int PopVIPPanel1Day
    {
        set
        {
            m_PopVIPPanel1Day = value;
            PlayerPrefs.SetInt("PopVIPPanel1Day", value);
        }
        get
        {
            return m_PopVIPPanel1Day;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string VID2
    {
        set
        {
            m_VID2 = value;
            PlayerPrefs.SetString("VID2", value);
        }
        get
        {
            return m_VID2;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int OldUserBack
    {
        set
        {
            m_OldUserBack = value;
            PlayerPrefs.SetInt("OldUserBack", value);
        }
        get
        {
            return m_OldUserBack;
        }
    }

    /// <summary>
    /// Awake's default is -1.
    /// </summary>
    public int UpdateHintTime
    {
        set
        {
            m_UpdateHintTime = value;
            PlayerPrefs.SetInt("UpdateHintTime", value);
        }
        get
        {
            return m_UpdateHintTime;
        }
    }

    /// <summary>
    /// Awake's default is 1.
    /// </summary>
    public int Vibrate
    {
        set
        {
            m_Vibrate = value;
            PlayerPrefs.SetInt("Vibrate", value);
        }
        get
        {
            return m_Vibrate;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int GuideLine
    {
        set
        {
            m_GuideLine = value;
            PlayerPrefs.SetInt("GuideLine", value);
        }
        get
        {
            return m_GuideLine;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int GuideSnake
    {
        set
        {
            m_GuideSnake = value;
            PlayerPrefs.SetInt("GuideSnake", value);
        }
        get
        {
            return m_GuideSnake;
        }
    }

    /// <summary>
    /// Awake's default is -1.
    /// </summary>
    public int DIYID
    {
        set
        {
            m_DIYID = value;
            PlayerPrefs.SetInt("DIYID", value);
        }
        get
        {
            return m_DIYID;
        }
    }

    /// <summary>
    /// Read-through cache under "StageBestPerfect", defaulting to 0; this group is not part of
    /// GenerateUpload.
    /// </summary>
    public int GetStageBestPerfect(string key)
    {
        key = "StageBestPerfect" + key;
        int value;
        if (!m_StageBestPerfect.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_StageBestPerfect.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Overwrites without comparing to the stored best.
    /// </summary>
    public void SetStageBestPerfect(string key, int value)
    {
        key = "StageBestPerfect" + key;
        int tempvalue;
        if (!m_StageBestPerfect.TryGetValue(key, out tempvalue))
            m_StageBestPerfect.Add(key, value);
        else m_StageBestPerfect[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    //DIY
    public int DIYGM
    {
        // Awake's default is 0.
        set
        {
            m_DIYGM = value;
            PlayerPrefs.SetInt("DIYGM", value);
        }
        get
        {
            return m_DIYGM;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int TestMode
    {
        set
        {
            m_TestMode = value;
            PlayerPrefs.SetInt("TestMode", value);
        }
        get
        {
            return m_TestMode;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int EndlessToggle
    {
        set
        {
            m_EndlessToggle = value;
            PlayerPrefs.SetInt("EndlessToggle", value);
        }
        get
        {
            return m_EndlessToggle;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int NotfiState
    {
        set
        {
            m_NotfiState = value;
            PlayerPrefs.SetInt("NotfiState", value);
        }
        get
        {
            return m_NotfiState;
        }
    }

    //PK
    public int PK_Quit
    {
        // Awake's default is 0. This count is one of the scalars GenerateUpload includes.
        set
        {
            m_PK_Quit = value;
            PlayerPrefs.SetInt("PK_Quit", value);
        }
        get
        {
            return m_PK_Quit;
        }
    }

    /// <summary>
    /// Awake's default is 0; included in GenerateUpload.
    /// </summary>
    public int PK_Win
    {
        set
        {
            m_PK_Win = value;
            PlayerPrefs.SetInt("PK_Win", value);
        }
        get
        {
            return m_PK_Win;
        }
    }

    /// <summary>
    /// Awake's default is 0; included in GenerateUpload.
    /// </summary>
    public int PK_Times
    {
        set
        {
            m_PK_Times = value;
            PlayerPrefs.SetInt("PK_Times", value);
        }
        get
        {
            return m_PK_Times;
        }
    }

    /// <summary>
    /// Awake's default is 0; included in GenerateUpload. Nothing here resets it to 0 or updates it
    /// from PK_Win or PK_Lose.
    /// </summary>
    public int PK_WinStreak
    {
        set
        {
            m_PK_WinStreak = value;
            PlayerPrefs.SetInt("PK_WinStreak", value);
        }
        get
        {
            return m_PK_WinStreak;
        }
    }

    /// <summary>
    /// A string whose default is the text "999"; it is stored whole and not split here.
    /// </summary>
    public string PK_BlackList
    {
        set
        {
            m_PK_BlackList = value;
            PlayerPrefs.SetString("PK_BlackList", value);
        }
        get
        {
            return m_PK_BlackList;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string PlayerName
    {
        set
        {
            m_PlayerName = value;
            PlayerPrefs.SetString("PlayerName", value);
        }
        get
        {
            return m_PlayerName;
        }
    }

    /// <summary>
    /// Awake's default is -1.
    /// </summary>
    public int PlayerImage
    {
        set
        {
            m_PlayerImage = value;
            PlayerPrefs.SetInt("PlayerImage", value);
        }
        get
        {
            return m_PlayerImage;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int MatchTimes
    {
        set
        {
            m_MatchTimes = value;
            PlayerPrefs.SetInt("MatchTimes", value);
        }
        get
        {
            return m_MatchTimes;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int GGGM
    {
        set
        {
            m_GGGM = value;
            PlayerPrefs.SetInt("GGGM", value);
        }
        get
        {
            return m_GGGM;
        }
    }

    //记录失败次数
    public int PK_Lose
    {
        // Awake's default is 0. Unlike PK_Win, it is not written by GenerateUpload.
        set
        {
            m_PK_Lose = value;
            PlayerPrefs.SetInt("PK_Lose", value);
        }
        get
        {
            return m_PK_Lose;
        }
    }

    /// <summary>
    /// Read-through cache under "EndPopBtnCount", defaulting to 0; not part of GenerateUpload.
    /// </summary>
    public int GetEndPopBtnCount(string key)
    {
        key = "EndPopBtnCount" + key;
        int value;
        if (!m_EndPopBtnCount.TryGetValue(key, out value))
        {
            value = PlayerPrefs.GetInt(key, 0);
            m_EndPopBtnCount.Add(key, value);
        }

        return value;
    }

    /// <summary>
    /// Stores the value under "EndPopBtnCount" plus the key in both places.
    /// </summary>
    public void SetEndPopBtnCount(string key, int value)
    {
        key = "EndPopBtnCount" + key;
        int tempvalue;
        if (!m_EndPopBtnCount.TryGetValue(key, out tempvalue))
            m_EndPopBtnCount.Add(key, value);
        else m_EndPopBtnCount[key] = value;

        PlayerPrefs.SetInt(key, value);
    }

    //记录切回次数
    public int TabInsCount
    {
        // Awake's default is 0.
        set
        {
            m_TabInsCount = value;
            PlayerPrefs.SetInt("TabInsCount", value);
        }
        get
        {
            return m_TabInsCount;
        }
    }

    /// <summary>
    /// Stored and returned as one string. The long comma-separated default from Awake is used only
    /// while no "PK_List" entry exists.
    /// </summary>
    public string PK_List
    {
        set
        {
            m_PK_List = value;
            PlayerPrefs.SetString("PK_List", value);
        }
        get
        {
            return m_PK_List;
        }
    }

    /// <summary>
    /// Awake's default is -1.
    /// </summary>
    public int ModeSelectAB
    {
        set
        {
            m_ModeSelectAB = value;
            PlayerPrefs.SetInt("ModeSelectAB", value);
        }
        get
        {
            return m_ModeSelectAB;
        }
    }

    /// <summary>
    /// Awake's default is 1.
    /// </summary>
    public int FBEndless
    {
        set
        {
            m_FBEndless = value;
            PlayerPrefs.SetInt("FBEndless", value);
        }
        get
        {
            return m_FBEndless;
        }
    }

    /// <summary>
    /// Awake's default is 1.
    /// </summary>
    public int ChooseMode
    {
        set
        {
            m_ChooseMode = value;
            PlayerPrefs.SetInt("ChooseMode", value);
        }
        get
        {
            return m_ChooseMode;
        }
    }

    /// <summary>
    /// Default empty; written verbatim by GenerateUpload.
    /// </summary>
    public string ChinaStage
    {
        set
        {
            m_ChinaStage = value;
            PlayerPrefs.SetString("ChinaStage", value);
        }
        get
        {
            return m_ChinaStage;
        }
    }

    /// <summary>
    /// A string holding two comma-separated parts by default ("0,0"); this class does not parse it.
    /// </summary>
    public string AllPagePos
    {
        set
        {
            m_AllPagePos = value;
            PlayerPrefs.SetString("AllPagePos", value);
        }
        get
        {
            return m_AllPagePos;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int ADTOVIP
    {
        set
        {
            m_ADTOVIP = value;
            PlayerPrefs.SetInt("ADTOVIP", value);
        }
        get
        {
            return m_ADTOVIP;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string VIPOverTime
    {
        set
        {
            m_VIPOverTime = value;
            PlayerPrefs.SetString("VIPOverTime", value);
        }
        get
        {
            return m_VIPOverTime;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int OldVIP
    {
        set
        {
            m_OldVIP = value;
            PlayerPrefs.SetInt("OldVIP", value);
        }
        get
        {
            return m_OldVIP;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int VIPRenewal
    {
        set
        {
            m_VIPRenewal = value;
            PlayerPrefs.SetInt("VIPRenewal", value);
        }
        get
        {
            return m_VIPRenewal;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string VIPAllTime
    {
        set
        {
            m_VIPAllTime = value;
            PlayerPrefs.SetString("VIPAllTime", value);
        }
        get
        {
            return m_VIPAllTime;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string Nettime
    {
        set
        {
            m_Nettime = value;
            PlayerPrefs.SetString("Nettime", value);
        }
        get
        {
            return m_Nettime;
        }
    }

    /// <summary>
    /// Awake's default is the empty string.
    /// </summary>
    public string GameTime
    {
        set
        {
            m_GameTime = value;
            PlayerPrefs.SetString("GameTime", value);
        }
        get
        {
            return m_GameTime;
        }
    }

    /// <summary>
    /// Awake's default is 3.
    /// </summary>
    public int PlayCounttoIns
    {
        set
        {
            m_PlayCounttoIns = value;
            PlayerPrefs.SetInt("PlayCounttoIns", value);
        }
        get
        {
            return m_PlayCounttoIns;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int SwitchTab
    {
        set
        {
            m_SwitchTab = value;
            PlayerPrefs.SetInt("SwitchTab", value);
        }
        get
        {
            return m_SwitchTab;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int BackMain
    {
        set
        {
            m_BackMain = value;
            PlayerPrefs.SetInt("BackMain", value);
        }
        get
        {
            return m_BackMain;
        }
    }

    /// <summary>
    /// Awake's default is 5.
    /// </summary>
    public int FirstAdiCount
    {
        set
        {
            m_FirstAdiCount = value;
            PlayerPrefs.SetInt("FirstAdiCount", value);
        }
        get
        {
            return m_FirstAdiCount;
        }
    }

    /// <summary>
    /// Kept as text in hours:minutes form, with default "19:00"; this class does not parse it as a
    /// time.
    /// </summary>
    public string PushTime
    {
        set
        {
            m_PushTime = value;
            PlayerPrefs.SetString("PushTime", value);
        }
        get
        {
            return m_PushTime;
        }
    }


    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int SelectRed
    {
        set
        {
            m_SelectRed = value;
            PlayerPrefs.SetInt("SelectRed", value);
        }
        get
        {
            return m_SelectRed;
        }
    }

    /// <summary>
    /// Awake's default is the empty string. It is separate from SelectedSkin.
    /// </summary>
    public string LastSkin
    {
        set
        {
            m_LastSkin = value;
            PlayerPrefs.SetString("LastSkin", value);
        }
        get
        {
            return m_LastSkin;
        }
    }

    /// <summary>
    /// Awake's default is 0.
    /// </summary>
    public int NewSKinred
    {
        set
        {
            m_NewSKinred = value;
            PlayerPrefs.SetInt("NewSKinred", value);
        }
        get
        {
            return m_NewSKinred;
        }
    }

    /// <summary>
    /// One cache per keyed group. Keys are stored with their group prefix already applied, for
    /// example "Crown3", so the dictionary key and the PlayerPrefs key are the same string. The
    /// dictionaries start empty and fill only as Get or Set calls touch keys; Awake does not
    /// preload them.
    /// </summary>
    private Dictionary<string, int> m_Crown = new Dictionary<string, int>();
    private Dictionary<string, int> m_TopScore = new Dictionary<string, int>();
    private Dictionary<string, int> m_StageTopDiamond = new Dictionary<string, int>();
    private Dictionary<string, int> m_StageUnlocked = new Dictionary<string, int>();
    private Dictionary<string, int> m_StageProgress = new Dictionary<string, int>();
    private Dictionary<string, int> m_Skin = new Dictionary<string, int>();
    private Dictionary<string, int> m_MissionProssage = new Dictionary<string, int>();
    private Dictionary<string, int> m_MissionGot = new Dictionary<string, int>();
    private Dictionary<string, int> m_Cup = new Dictionary<string, int>();
    private Dictionary<string, int> m_EndlessScore = new Dictionary<string, int>();
    private Dictionary<string, int> m_StageBestPerfect = new Dictionary<string, int>();
    private Dictionary<string, int> m_EndPopBtnCount = new Dictionary<string, int>();


    /// <summary>
    /// Backing fields for the scalar properties. Each is filled in Awake and updated only through
    /// its property's setter, which keeps it equal to the PlayerPrefs entry of the same name.
    /// </summary>
    private int m_Energy;
    private int m_Diamond;
    private int m_Resurrection;
    private string m_ReplyEnergyTime;
    private string m_FinalLogTime;
    private string m_SelectedSkin;
    private int m_Sound;
    private int m_RemovePopAds;
    private int m_LastMusicID;
    private int m_NowBGColor;
    private int m_PlayCount;

    //看完视频的次数
    private int m_RewardAdsCount;

    //判断第几天打开游戏
    private int m_DayCount;

    //记录当天看几次视频
    private int m_RewardCount4Day;

    //记录打开了几次游戏
    private int m_OpenGameCount;

    private int m_BGM;
    private string m_InstallTime;
    private string m_ExpirationTime4Heart;
    private string m_ExpirationTime4Revive;
    private string m_ExpirationTime4Ad;
    private int m_PurchaseCount;
    private int m_PlayerReviveCount;
    private int m_TopPlayBtn;
    private int m_PushCount4Day;
    private string m_EnergyExpectPushFinishTime;
    private string m_EnergyPushFinishTime;
    private string m_Language;
    private int m_Count4Ins;
    private float m_MusicDelay;
    private string m_Channel;
    private int m_Welcome;

    //int type 0=未评论 1=已评论
    private int m_Praised;

    //记录弹出评论框的次数
    private int m_ShowPraisePanelCount;

    //记录弹出评论框的天数
    private int m_ShowPraisePanelDay;

    //记录程序被激活范围
    private string m_FocusTimes;
    //记录程序被遮蔽范围
    private string m_PauseTimes;

    //新玩家是否弹出插屏广告
    private int m_NewUserShowIns;
    private int m_NewUserInsInterval2;
    private int m_NewUserFirstInsInterval2;

    //开启老玩家弹出插屏广告
    private int m_OldUserShowIns;
    private int m_OldUserInsInterval2;

    //独立出来的参数，用于调整首次弹出插屏广告时间
    private int m_OldUserFirstInsInterval;

    private int m_RevivePanelShowIns;

    private string m_WelcomeExpectPushFinishTime;
    private string m_WelcomePushFinishTime;

    private int m_CrownRankRedDot;

    private int m_SignInCount;
    private string m_FinalSignDateTime;//终止日期

    private string m_FinalWelcomeDiamondDateTime;//终止日期

    private string m_FinalSignPushDateTime;//推送终止日期

    private int m_OldUserInsIntervalTime;

    private string m_TimeOffset;

    private int m_pushheartcount1day;

    private int m_pushlogincount1day;

    private int m_LotteryCounr1Day;

    private int m_OpenDayCount;

    private int m_ReviveWaitTime0425;

    private int m_DiamondReward;
    private int m_LottertRed;
    private string m_NewEndPopButtonConfig;
    private string m_Spend;
    private int m_ChallengeFailed4Day;
    private string m_ChallengeFailedTime;

    private int m_LogEnabled;
    private int m_PushEventLogEnabled;


    //记录当天关闭插屏的次数
    private int m_CloseInsCount4Day;

    //通用推送参数--0关-1开启
    private int m_UniversalPush;

    //控制是否每局推插屏
    private int m_InsMaxTimeEnabled;

    private string m_GameOverPopButtonWhileDate;

    private int m_GameOverPopButtonWhileCount;

    //无极模式是否开启
    private int m_Endless;
    private int m_ShowRewardADCount;

    private int m_ShowInsertADCount;

    private string m_LotteryTime;

    //VIP
    private int m_VIP;//0=非VIP 1=VIP
    private int m_VIPRessuions;
    private string m_VIPTime;
    private int m_VIPRemoveAds;
    private int m_VIPEnergys;
    private string m_VIPExpirationTime4Heart;
    private int m_ShouldShowVIPPanel;
    private int m_BackMenu;
    private int m_StoreTabRed;
    private string m_CollectList;
    private int m_PopVIPPanel1Day;
    private string m_VID2;
    private int m_OldUserBack;
    private int m_UpdateHintTime;

    private int m_Vibrate;

    private int m_GuideLine;
    private int m_GuideSnake;

    private int m_DIYID;
    private int m_DIYGM;

    private int m_TestMode;

    private int m_EndlessToggle;

    private int m_NotfiState;

    private int m_PK_Quit;
    private int m_PK_Win;
    private int m_PK_Times;
    private int m_PK_WinStreak;
    private string m_PK_BlackList;
    private string m_PlayerName;
    private int m_PlayerImage;
    private int m_MatchTimes;
    private int m_GGGM;

    private int m_PK_Lose;

    private int m_TabInsCount;

    private string m_PK_List;

    private int m_ModeSelectAB;
    private int m_FBEndless;
    private int m_ChooseMode;

    private string m_ChinaStage;
    private string m_AllPagePos;

    private int m_ADTOVIP;
    private string m_VIPOverTime;
    private int m_OldVIP;
    private int m_VIPRenewal;
    private string m_VIPAllTime;
    private string m_Nettime;
    private string m_GameTime;

    private int m_PlayCounttoIns;

    private int m_SwitchTab;
    private int m_BackMain;
    // 首次广告次数
    private int m_FirstAdiCount;
    //每日推送时间
    private string m_PushTime;
    private int m_SelectRed;

    private string m_LastSkin;

    private int m_NewSKinred;

    /// <summary>
    /// Loads each scalar field from PlayerPrefs, using the given default when no entry exists, and
    /// writes nothing back. A missing value therefore stays missing in PlayerPrefs until its setter
    /// runs. Because Awake is protected virtual, a subclass that overrides it must call
    /// base.Awake(), or every field keeps its C# default.
    /// </summary>
    protected virtual void Awake()
    {
        // A first-time player starts with 15; once the setter has stored any value, including 0,
        // the default no longer applies.
        m_Energy = PlayerPrefs.GetInt("Energy", 15);

        m_Diamond = PlayerPrefs.GetInt("Diamond", 0);

        m_Resurrection = PlayerPrefs.GetInt("Resurrection", 2);

        // DateTime.Now.Ticks counts 100-nanosecond steps, in local time, since the start of year
        // 1. Dividing by TicksPerSecond (10,000,000) with integer division gives whole seconds,
        // which are then turned into a string. For example, 638,000,000,000,000,000 ticks gives
        // "63800000000". Since the default is not saved, each launch without a stored value starts
        // from that launch's current time.
        m_ReplyEnergyTime = PlayerPrefs.GetString("ReplyEnergyTime", DateTime.Now.Ticks / TimeSpan.TicksPerSecond + "");

        m_FinalLogTime = PlayerPrefs.GetString("FinalLogTime", "0");

        // The default keeps its exact spacing of two spaces between the words.
        m_SelectedSkin = PlayerPrefs.GetString("SelectedSkin", "Shining  Dot");

        m_Sound = PlayerPrefs.GetInt("Sound", 1);

        m_RemovePopAds = PlayerPrefs.GetInt("RemovePopAds", 0);

        // The default 999 is used only when no "LastMusicID" entry exists.
        m_LastMusicID = PlayerPrefs.GetInt("LastMusicID", 999);

        m_NowBGColor = PlayerPrefs.GetInt("NowBGColor", 2);

        m_PlayCount = PlayerPrefs.GetInt("PlayCount", 0);

        m_RewardAdsCount = PlayerPrefs.GetInt("RewardAdsCount", 0);

        m_DayCount = PlayerPrefs.GetInt("DayCount", 0);

        m_RewardCount4Day = PlayerPrefs.GetInt("RewardCount4Day", 0);

        m_OpenGameCount = PlayerPrefs.GetInt("OpenGameCount", 0);

        m_BGM = PlayerPrefs.GetInt("BGM", 1);

        // An empty default here, unlike the "0" used by the expiration strings below, so callers
        // reading these values see two different "not set" forms.
        m_InstallTime = PlayerPrefs.GetString("InstallTime", "");

        m_ExpirationTime4Heart = PlayerPrefs.GetString("ExpirationTime4Heart", "0");

        m_ExpirationTime4Revive = PlayerPrefs.GetString("ExpirationTime4Revive", "0");

        m_ExpirationTime4Ad = PlayerPrefs.GetString("ExpirationTime4Ad", "0");

        m_PurchaseCount = PlayerPrefs.GetInt("PurchaseCount", 0);

        m_PlayerReviveCount = PlayerPrefs.GetInt("PlayerReviveCount", 0);

        m_TopPlayBtn = PlayerPrefs.GetInt("TopPlayBtn", 0);

        m_PushCount4Day = PlayerPrefs.GetInt("PushCount4Day", 0);

        m_EnergyExpectPushFinishTime = PlayerPrefs.GetString("EnergyExpectPushFinishTime", "0");

        m_EnergyPushFinishTime = PlayerPrefs.GetString("EnergyPushFinishTime", "0");

        m_Language = PlayerPrefs.GetString("Language", "");

        // The -1 default applies only until the setter first stores a value.
        m_Count4Ins = PlayerPrefs.GetInt("Count4Ins", -1);

        // Read with GetFloat to match the SetFloat used by the MusicDelay setter. An entry under
        // this name stored with a different type would not be returned and would fall back to 0.
        m_MusicDelay = PlayerPrefs.GetFloat("MusicDelay", 0);

        m_Channel = PlayerPrefs.GetString("Channel", "");

        m_Welcome = PlayerPrefs.GetInt("Welcome", 0);

        m_Praised = PlayerPrefs.GetInt("Praised", 0);
        m_ShowPraisePanelCount = PlayerPrefs.GetInt("ShowPraisePanelCount", 0);

        m_ShowPraisePanelDay = PlayerPrefs.GetInt("ShowPraisePanelDay", 0);
        m_FocusTimes = PlayerPrefs.GetString("FocusTimes", "");
        m_PauseTimes = PlayerPrefs.GetString("PauseTimes", "");
        m_NewUserShowIns = PlayerPrefs.GetInt("NewUserShowIns", 1);
        m_NewUserInsInterval2 = PlayerPrefs.GetInt("NewUserInsInterval2", 2);
        m_NewUserFirstInsInterval2 = PlayerPrefs.GetInt("NewUserFirstInsInterval2", 3);
        m_OldUserShowIns = PlayerPrefs.GetInt("OldUserShowIns", 1);
        m_OldUserInsInterval2 = PlayerPrefs.GetInt("OldUserInsInterval2", 2);
        m_OldUserFirstInsInterval = PlayerPrefs.GetInt("OldUserFirstInsInterval", 0);
        m_RevivePanelShowIns = PlayerPrefs.GetInt("RevivePanelShowIns", 0);
        m_WelcomeExpectPushFinishTime = PlayerPrefs.GetString("WelcomeExpectPushFinishTime", "0");
        m_WelcomePushFinishTime = PlayerPrefs.GetString("WelcomePushFinishTime", "0");
        m_CrownRankRedDot = PlayerPrefs.GetInt("CrownRankRedDot", 0);
        m_SignInCount = PlayerPrefs.GetInt("SignInCount", 0);
        m_FinalSignDateTime = PlayerPrefs.GetString("FinalSignDateTime", "");
        m_FinalWelcomeDiamondDateTime = PlayerPrefs.GetString("FinalWelcomeDiamondDateTime", "");
        m_FinalSignPushDateTime = PlayerPrefs.GetString("FinalSignPushDateTime", "");
        m_OldUserInsIntervalTime = PlayerPrefs.GetInt("OldUserInsIntervalTime", 0);
        m_TimeOffset = PlayerPrefs.GetString("TimeOffset", "");
        m_pushheartcount1day = PlayerPrefs.GetInt("pushheartcount1day", 0);
        m_pushlogincount1day = PlayerPrefs.GetInt("pushlogincount1day", 0);
        m_LotteryCounr1Day = PlayerPrefs.GetInt("LotteryCounr1Day", 0);
        m_OpenDayCount = PlayerPrefs.GetInt("OpenDayCount", 0);
        m_ReviveWaitTime0425 = PlayerPrefs.GetInt("ReviveWaitTime0425", 0);
        m_DiamondReward = PlayerPrefs.GetInt("DiamondReward", 3);
        m_LottertRed = PlayerPrefs.GetInt("LottertRed", 1);
        // The default layout string is applied only while no stored value exists; once the setter
        // stores any string, this default no longer applies.
        m_NewEndPopButtonConfig = PlayerPrefs.GetString("NewEndPopButtonConfig", "best=Share&Lottery|none=Share&ADReviveCoins2");
        // The default is the four-letter string, not a bool.
        m_Spend = PlayerPrefs.GetString("Spend", "true");
        m_ChallengeFailed4Day = PlayerPrefs.GetInt("ChallengeFailed4Day",0);
        m_ChallengeFailedTime = PlayerPrefs.GetString("ChallengeFailedTime", "0");
        m_LogEnabled = PlayerPrefs.GetInt("LogEnabled", 0);
        m_PushEventLogEnabled = PlayerPrefs.GetInt("PushEventLogEnabled", 0);
        m_CloseInsCount4Day = PlayerPrefs.GetInt("CloseInsCount4Day", 0);
        m_UniversalPush = PlayerPrefs.GetInt("UniversalPush", 0);
        // Both this and Endless below default to -1.
        m_InsMaxTimeEnabled = PlayerPrefs.GetInt("InsMaxTimeEnabled", -1);
        m_GameOverPopButtonWhileDate = PlayerPrefs.GetString("GameOverPopButtonWhileDate", "");
        m_GameOverPopButtonWhileCount = PlayerPrefs.GetInt("GameOverPopButtonWhileCount", 0);
        m_Endless = PlayerPrefs.GetInt("Endless", -1);


        m_ShowRewardADCount = PlayerPrefs.GetInt("ShowRewardADCount", 0);
        m_ShowInsertADCount = PlayerPrefs.GetInt("ShowInsertADCount", 0);

        m_LotteryTime = PlayerPrefs.GetString("LotteryTime", "");

        m_VIP = PlayerPrefs.GetInt("VIP", 0);
        m_VIPRessuions = PlayerPrefs.GetInt("VIPRessuions", 0);
        m_VIPTime = PlayerPrefs.GetString("VIPTime", "");
        m_VIPRemoveAds = PlayerPrefs.GetInt("VIPRemoveAds", 0);
        m_VIPEnergys = PlayerPrefs.GetInt("VIPEnergys", 0);
        m_VIPExpirationTime4Heart = PlayerPrefs.GetString("VIPExpirationTime4Heart", "");
        m_ShouldShowVIPPanel = PlayerPrefs.GetInt("ShouldShowVIPPanel", 1);
        m_BackMenu = PlayerPrefs.GetInt("BackMenu", 0);
        m_StoreTabRed = PlayerPrefs.GetInt("StoreTabRed", 1);
        m_CollectList = PlayerPrefs.GetString("CollectList", "");
        m_PopVIPPanel1Day = PlayerPrefs.GetInt("PopVIPPanel1Day", 0);
        m_VID2 = PlayerPrefs.GetString("VID2", "");
        m_OldUserBack = PlayerPrefs.GetInt("OldUserBack", 0);
        m_UpdateHintTime = PlayerPrefs.GetInt("UpdateHintTime", -1);

        m_Vibrate = PlayerPrefs.GetInt("Vibrate", 1);

        m_GuideLine = PlayerPrefs.GetInt("GuideLine", 0);
        m_GuideSnake = PlayerPrefs.GetInt("GuideSnake", 0);

        m_DIYID = PlayerPrefs.GetInt("DIYID", -1);
        m_DIYGM = PlayerPrefs.GetInt("DIYGM", 0);

        m_TestMode = PlayerPrefs.GetInt("TestMode", 0);

        m_EndlessToggle = PlayerPrefs.GetInt("EndlessToggle", 0);

        m_NotfiState = PlayerPrefs.GetInt("NotfiState", 0);
        m_PK_Quit = PlayerPrefs.GetInt("PK_Quit", 0);
        m_PK_Win = PlayerPrefs.GetInt("PK_Win", 0);
        m_PK_Times = PlayerPrefs.GetInt("PK_Times", 0);
        m_PK_WinStreak = PlayerPrefs.GetInt("PK_WinStreak", 0);
        // A string default, so this value is read with GetString, matching the SetString in its
        // setter.
        m_PK_BlackList = PlayerPrefs.GetString("PK_BlackList", "999");
        m_PlayerName = PlayerPrefs.GetString("PlayerName", "");
        m_PlayerImage = PlayerPrefs.GetInt("PlayerImage", -1);
        m_MatchTimes = PlayerPrefs.GetInt("MatchTimes", 0);
        m_GGGM = PlayerPrefs.GetInt("GGGM", 0);
        m_PK_Lose = PlayerPrefs.GetInt("PK_Lose", 0);
        m_TabInsCount = PlayerPrefs.GetInt("TabInsCount", 0);
        // The long default is used only while the "PK_List" entry is absent; it is kept exactly as
        // written, including its trailing comma.
        m_PK_List = PlayerPrefs.GetString("PK_List", "0,3,28,12,6,9,7,14,2,31,32,39,40,17,27,15,0,10,34,21,25,11,18,8,33,16,29,46,19,1,30,13,4,23,26,24,45,42,41,44,47,48,49,51,52,54,53,57,56,58,55,60,62,59,61,71,70,67,72,73,74,75,76,79,77,80,81,84,83,85,86,89,87,88,90,95,91,92,94,99,93,96,97,102,105,103,107,104,106,108,100,101,114,123,110,111,109,120,119,118,124,115,116,117,121,122,127,130,129,128,125,126,134,131,132,133,135,136,137,");
        m_ModeSelectAB = PlayerPrefs.GetInt("ModeSelectAB", -1);
        m_FBEndless = PlayerPrefs.GetInt("FBEndless", 1);
        m_ChooseMode = PlayerPrefs.GetInt("ChooseMode", 1);
        m_ChinaStage = PlayerPrefs.GetString("ChinaStage", "");
        // Default of two comma-separated zeros, stored as text.
        m_AllPagePos = PlayerPrefs.GetString("AllPagePos", "0,0");

        m_ADTOVIP = PlayerPrefs.GetInt("ADTOVIP", 0);
        m_VIPOverTime = PlayerPrefs.GetString("VIPOverTime", "");
        m_OldVIP = PlayerPrefs.GetInt("OldVIP", 0);
        m_VIPRenewal = PlayerPrefs.GetInt("VIPRenewal", 0);
        m_VIPAllTime = PlayerPrefs.GetString("VIPAllTime", "");
        m_Nettime = PlayerPrefs.GetString("Nettime", "");
        m_GameTime = PlayerPrefs.GetString("GameTime", "");
        m_PlayCounttoIns = PlayerPrefs.GetInt("PlayCounttoIns", 3);

        m_SwitchTab = PlayerPrefs.GetInt("SwitchTab", 0);
        m_BackMain = PlayerPrefs.GetInt("BackMain", 0);
        m_FirstAdiCount = PlayerPrefs.GetInt("FirstAdiCount", 5);
        // The default time of day is stored as the text "19:00".
        m_PushTime = PlayerPrefs.GetString("PushTime", "19:00");
        m_SelectRed = PlayerPrefs.GetInt("SelectRed", 0);

        m_LastSkin = PlayerPrefs.GetString("LastSkin", "");

        m_NewSKinred = PlayerPrefs.GetInt("NewSKinred", 0);

    }

    /// <summary>
    /// ContextMenu adds an item labelled "GenerateUpload" to this component's menu in the Unity
    /// Inspector, so the dump can be printed to the console while the game runs.
    /// </summary>
    [ContextMenu("GenerateUpload")]
    public void GetUploadData()
    {
        // Logs the whole dump as one message; entries are separated by the newline characters
        // GenerateUpload adds.
        Debug.Log(GenerateUpload());
    }

    /// <summary>
    /// Builds one line per entry in the form key, tab, value, newline, for example "Crown3\t2\n".
    /// The cached groups come first, in a fixed group order; within each group, the order is
    /// whatever Dictionary enumeration gives. Only keys already read or written this session
    /// appear, because the dictionaries fill lazily. The six fixed scalar lines always follow, even
    /// when their value is empty.
    /// </summary>
    public string GenerateUpload()
    {

        System.Text.StringBuilder data = new System.Text.StringBuilder();

        // Keys already carry their group prefix, so lines from different groups stay distinct
        // without an extra group label.
        foreach (KeyValuePair<string, int> opt in m_Crown)
        {
            data.Append(opt.Key).Append('\t').Append(opt.Value).Append('\n');
        }

        foreach (KeyValuePair<string, int> opt in m_TopScore)
        {
            data.Append(opt.Key).Append('\t').Append(opt.Value).Append('\n');
        }

        foreach (KeyValuePair<string, int> opt in m_StageTopDiamond)
        {
            data.Append(opt.Key).Append('\t').Append(opt.Value).Append('\n');
        }

        foreach (KeyValuePair<string, int> opt in m_StageUnlocked)
        {
            data.Append(opt.Key).Append('\t').Append(opt.Value).Append('\n');
        }

        foreach (KeyValuePair<string, int> opt in m_StageProgress)
        {
            data.Append(opt.Key).Append('\t').Append(opt.Value).Append('\n');
        }

        foreach (KeyValuePair<string, int> opt in m_Skin)
        {
            data.Append(opt.Key).Append('\t').Append(opt.Value).Append('\n');
        }

        // Cup and EndlessScore follow Skin directly. The MissionProssage, MissionGot,
        // StageBestPerfect and EndPopBtnCount caches are not written.
        foreach (KeyValuePair<string, int> opt in m_Cup)
        {
            data.Append(opt.Key).Append('\t').Append(opt.Value).Append('\n');
        }

        foreach (KeyValuePair<string, int> opt in m_EndlessScore)
        {
            data.Append(opt.Key).Append('\t').Append(opt.Value).Append('\n');
        }

        // These six scalars are written from their fields as they are. A string field that is
        // null, as before Awake, appends nothing, which leaves just the key and the tab on that
        // line.
        data.Append("CollectList").Append('\t').Append(m_CollectList).Append('\n');
        data.Append("PK_Quit").Append('\t').Append(m_PK_Quit).Append('\n');
        data.Append("PK_Win").Append('\t').Append(m_PK_Win).Append('\n');
        data.Append("PK_Times").Append('\t').Append(m_PK_Times).Append('\n');
        data.Append("PK_WinStreak").Append('\t').Append(m_PK_WinStreak).Append('\n');
        data.Append("ChinaStage").Append('\t').Append(m_ChinaStage).Append('\n');

        // Returns an empty string only if no cached group has entries and the scalar lines are
        // skipped, which this code never does; the six scalar lines are always present.
        return data.ToString();
    }

}

/// <summary>
/// Ranking kinds in two sets that share the values 0 to 2, so TODAY equals NORMAL, WEEKLY equals
/// ENDLESS and ALLDAY equals CROWN.
/// </summary>
public enum RankType
{
    /// <summary>
    /// 普通关卡模式下排行榜类型。
    /// </summary>
    NORMAL      = 0,
    /// <summary>
    /// 无限模式下排行榜类型。
    /// </summary>
    ENDLESS     = 1,
    CROWN       = 2,
    /// <summary>
    /// 获取当天的数据
    /// </summary>
    TODAY       = 0,
    WEEKLY      = 1,
    ALLDAY      = 2,
    // The rank window's names for the first set.
    NormalRank  = NORMAL,
    EndlessRank = ENDLESS,
    CrowRank    = CROWN
}

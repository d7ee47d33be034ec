/// <summary>
/// 评分
/// </summary>
public enum ScoreHintType
{
    /// <summary>
    /// No values are given, so PERFECT is 0 and each later kind is one higher.
    /// </summary>
    PERFECT, //极致
    GREAT,  //大师
    NORMAL, //非凡
    NOT_BAD, // 棒极了
    Miss,
    Riping,
}

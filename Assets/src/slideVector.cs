/// <summary>
/// Slide direction, with nullVector as 0, which is the value any new field or default takes.
/// </summary>
internal enum slideVector
{
    nullVector,
    up,
    down
}

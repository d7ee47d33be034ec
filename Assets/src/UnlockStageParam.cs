/// <summary>
/// Bundles a stage's name, author, id and sprite into one value that is copied whenever it is
/// assigned or passed.
/// </summary>
public struct UnlockStageParam
{
    public string           stageName;
    public string           author;
    public int              id;
    public UnityEngine.Sprite   sprite;
}

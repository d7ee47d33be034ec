/// <summary>
/// Holds prefab asset names, and each text must match its prefab's name exactly.
/// </summary>
public static class PrefabConst
{
    public const string star = "pfb_star";

    public const string colorTransitionAnim = "pfb_ColorTransitionAnim";
}

/*
 * The opponent of the current PK match, as shown on the match and stage panels.
 */
using UnityEngine;

public static class PKData
{
    public static string p2Name;
    public static Sprite p2Image;
}

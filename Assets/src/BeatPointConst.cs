/*
 * Shared beat point colours: plain red by default and a separate colour for combos.
 */
using UnityEngine;

public static class BeatPointConst
{
    public static readonly Color defaultColor = Color.red;
    public static readonly Color comboColor = new Color(1f, 0, 0.847058833f, 1f);
}

/*
 * ScriptableObject asset holding a serializable list of colors, created from the TabColor menu
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TabColor")]
public class TabColors : ScriptableObject
{
    [System.Serializable]
    public struct Data
    {
        public Color color;
    }

    public List<Data> dataList;
}

/*
 * Asset, created from the asset menu, holding a list of stage color sets (background, light, combo
 * and normal line point colors, and a sprite), each of which can be passed to OnStageColorChange.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "StageColorConfig")]
public class StageColorConfig : ScriptableObject
{
    public List<Data> dataList;

    [System.Serializable]
    public struct Data
    {
        public Color background;
        public Color light;
        public Color lineComboPointColor;
        public Color lineNormalPointColor;
		public Sprite NowTapBG;
    }
}

/*
 * Asset holding the list of skins with their sprites, prefabs and purchase types, with lookups by
 * name or by newid.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SkinConfig")]
public class SkinConfig : ScriptableObject
{
    public enum SkinBuyType
    {
        Diamond, Free, Money, Ad
    }
    
    [System.Serializable]
    public class Data
    {
        public string name;
        public Sprite sprite;
        public int value;
        public SkinBuyType buyType;

        public GameObject pfb;
        public GameObject uiPfb;

        public int newid;
        public int num;

        public Transform transform;
        public bool isnewskin = false;
        public bool isvipunlock = false;
    }

    public Data[] dataList;

    /// <summary>
    /// On load, num is set to each entry's array index and every Money skin is turned into a Free
    /// one in memory.
    /// </summary>
    void OnEnable()
    {
        for(int i = 0; i < dataList.Length; i ++)
        {
            dataList[i].num = i;
            if (dataList[i].buyType == SkinBuyType.Money)
            {
                dataList[i].buyType = SkinBuyType.Free;
            }
        }
    }
    public Data GetSkinDataByName(string skinname)
    {
        // Linear search returning the first entry whose name matches, or null when none does;
        // GetSkinDateByID does the same with newid.
        foreach(var skin in dataList)
        {
            if (skin.name == skinname)
            {
                return skin;
            }
        }
        return null;
    }

    public Data GetSkinDateByID(int id)
    {
        foreach (var skin in dataList)
        {
            if (skin.newid == id)
            {
                return skin;
            }
        }
        return null;
    }
}

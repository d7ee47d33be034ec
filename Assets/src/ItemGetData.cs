/*
 * One reward: an item type and how many (hours for the unlimited items). Set in the inspector for
 * missions and built by the shop and reward panels.
 */
using System;

[Serializable]
public class ItemGetData
{
    public ItemType type;
    public int value;
}

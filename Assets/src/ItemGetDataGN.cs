/*
 * A reward as ItemGetData, with a fractional amount (Facade.GetItemGN; the VIP's remaining
 * unlimited-heart time).
 */
using System;

[Serializable]
public class ItemGetDataGN
{
    public ItemType type;
    public double value;
}

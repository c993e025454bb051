/*
 * An item name and a count, serializable for JsonUtility; the empty constructor leaves the name
 * null and the quantity 0.
 */
using System;

[Serializable]
public class ItemNameAndQuantity
{
    public string name;
    public int quantity;

    public ItemNameAndQuantity()
    {
    }

    public ItemNameAndQuantity(string name, int quantity)
    {
        this.name = name;
        this.quantity = quantity;
    }
}

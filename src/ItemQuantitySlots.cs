using System.Collections.Generic;

/// <summary>
/// An item with its total count in the inventory and the slots holding it.
/// </summary>
public class ItemQuantitySlots
{
    public Item item;
    public int quantity;
    public List<ItemSlot> slots = new List<ItemSlot>();

    public ItemQuantitySlots(Item item)
    {
        this.item = item;
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's inventory: its slots (0-8 the hotbar, 9 the bow's arrows, the rest storage), the
/// items by name with their counts, the selected hotbar slot, and moving items between slots.
/// </summary>
public class InventoryController : MonoBehaviour
{
    [Serializable]
    public class SavedItems
    {
        public List<ItemNameAndQuantity> items = new List<ItemNameAndQuantity>();
    }

    public static InventoryController current;

    public Transform content;
    public List<Item> items = new List<Item>();
    public Dictionary<string, ItemQuantitySlots> itemByName = new Dictionary<string, ItemQuantitySlots>();
    public ItemSlot HotbarSelectedSlot;
    public SavedItems itemsToSave = new SavedItems();

    ItemSlot picked;

    void Awake()
    {
        current = this;
        foreach (Item item in items)
            itemByName.Add(item.name, new ItemQuantitySlots(item));
        HotbarSelectedSlot = content.GetChild(0).GetComponent<ItemSlot>();
    }

    void Start()
    {
        if (World.current.saveLoad && World.current.FE.GetFiles(World.savesPath).Any(file => file.Name == "Inventory.txt"))
        {
            JsonUtility.FromJsonOverwrite(World.current.FE.Read(World.savesPath, "Inventory.txt"), itemsToSave);
            for (int i = 0; i < itemsToSave.items.Count && i < content.childCount; i++)
            {
                ItemNameAndQuantity saved = itemsToSave.items[i];
                if (saved.name != null && saved.name != "")
                    content.GetChild(i).GetComponent<ItemSlot>().Fill(itemByName[saved.name].item, saved.quantity);
            }
        }
    }

    void Update()
    {
        for (int i = 0; i < 9; i++)
            if (Input.GetKeyDown(KeyCode.Alpha1 + i))
                HotbarSelectedSlot = content.GetChild(i).GetComponent<ItemSlot>();
    }

    /// <summary>
    /// Keeps the item's total and the slots holding it; quantity is the change, or with fill the
    /// slot's new count.
    /// </summary>
    public void LogItem(ItemSlot slot, int quantity, bool fill)
    {
        if (slot.item == null)
            return;
        ItemQuantitySlots IQS = itemByName[slot.item.name];
        IQS.quantity += quantity;
        if (fill && !IQS.slots.Contains(slot))
            IQS.slots.Add(slot);
        else if (!fill && slot.quantity + quantity <= 0)
            IQS.slots.Remove(slot);
    }

    /// <summary>
    /// The click of any slot's button: the first click picks a slot with an item; the next moves
    /// the pick into an empty slot, stacks it onto the same item or swaps it with another.
    /// </summary>
    public void SlotClicked(ItemSlot slot)
    {
        if (picked == null)
        {
            if (slot.item != null)
                picked = slot;
            return;
        }
        if (slot != picked && picked.item != null)
        {
            if (slot.item == null)
            {
                slot.Fill(picked.item, picked.quantity);
                picked.Clear();
            }
            else if (slot.item.name == picked.item.name)
            {
                int leftOvers = slot.Add(picked.quantity);
                picked.Split(picked.quantity - leftOvers);
            }
            else if (picked is ChestItemSlot || picked is FurnaceItemSlot)
                picked.Swap(slot);
            else
                slot.Swap(picked);
        }
        picked = null;
    }

    public void UpdateItemsToSave()
    {
        itemsToSave.items.Clear();
        foreach (Transform T in content)
        {
            ItemSlot slot = T.GetComponent<ItemSlot>();
            itemsToSave.items.Add(new ItemNameAndQuantity(slot.item != null ? slot.item.name : null, slot.quantity));
        }
    }
}

/*
 * One inventory or crafting slot holding an item, its count, and the icon and count text that show
 * them. Fill, Add, Split, Swap and Clear change the contents. For slots flagged isInventory, each
 * change in count is also reported to the owning InventoryController through LogItem.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ItemSlot : MonoBehaviour
{
    public int quantity;
    public TMP_Text quantityText;
    public Item item;
    public Image image;
    public InventoryController inventory;

    public bool isInventory;
    public bool isCrafting;

    /// <summary>
    /// Overwrites whatever was in the slot without checking maxStack, and needs a non-null item for
    /// the sprite.
    /// </summary>
    public virtual void Fill(Item I, int quan)
    {
        image.gameObject.SetActive(true);
        quantityText.gameObject.SetActive(true);
        quantity= quan;
        quantityText.text = quantity.ToString();
        item = I;
        image.sprite = item.image;
        if (isInventory)
        {
            inventory.LogItem(this, quan, true);
        }
    }

    public virtual int Add(int quan)
    {
        int leftOvers;
        // Overflow goes back to the caller: maxStack 64, quantity 60 and quan 10 give leftOvers 6,
        // a logged change of 4 and a final count of 64.
        if (quan + quantity > item.maxStack)
        {
            leftOvers = quan + quantity - item.maxStack;
            if (isInventory)
            {
                inventory.LogItem(this, quan - leftOvers, false);
            }
            quantity = Mathf.Clamp(quan + quantity, 0, item.maxStack);
        } 
        else
        {
            leftOvers = 0;
            if (isInventory)
            {
                inventory.LogItem(this, quan, false);
            }
            quantity += quan;
        }
        quantityText.text = quantity.ToString();
        return leftOvers;
    }

    public virtual int Split(int request)
    {
        // actual is what can really be taken: quantity 3 with request 5 gives actual 3 and empties
        // the slot.
        int actual = Mathf.Clamp(request, 0, quantity);
        if (isInventory)
        {
            inventory.LogItem(this, -actual, false);
        }
        quantity = Mathf.Clamp(quantity- request, 0, item.maxStack);
        quantityText.text = quantity.ToString();

        if(quantity == 0)
        {
            // quantity is already zero here, so Clear logs a change of zero and the removal is
            // counted only once.
            Clear();
        }

        return actual;
    }

    public virtual void Swap(ItemSlot toSwap)
    {
        // Both slots must hold items. This slot's old item is carried over by name and looked up
        // again in the inventory's itemByName table.
        string tempItem = item.name;
        int tempQuan = quantity;
        quantity = toSwap.quantity;
        quantityText.text = quantity.ToString();
        item = toSwap.item;
        image.sprite = item.image;

        toSwap.quantity = tempQuan;
        toSwap.quantityText.text = toSwap.quantity.ToString();
        toSwap.item = inventory.itemByName[tempItem].item;
        toSwap.image.sprite = toSwap.item.image;

        // Only swaps across the inventory boundary are logged: the inventory-side slot gains the
        // incoming count and loses the outgoing one. Swaps between two inventory slots, or two
        // other slots, log nothing.
        if(isInventory && !toSwap.isInventory)
        {
            inventory.LogItem(this, quantity, false);
            inventory.LogItem(this, -toSwap.quantity, false);
        } 
        else if (!isInventory && toSwap.isInventory)
        {
            inventory.LogItem(toSwap, -quantity, false);
            inventory.LogItem(toSwap, toSwap.quantity, false);
        }
    }

    public virtual void Clear()
    {
        if (isInventory)
        {
            // Logged before zeroing, so the inventory drops exactly the count that was held.
            inventory.LogItem(this, -quantity, false);
        }
        quantity = 0;
        quantityText.text = quantity.ToString();
        item = null;
        image.sprite = null;
        image.gameObject.SetActive(false);
        quantityText.gameObject.SetActive(false);
    }
}

/*
 * Crafts items from the inventory slots under IC.content when the button is clicked. First it
 * checks that the slots hold enough of every requirement. Then it reserves one slot per product,
 * either an empty slot or a matching stack with room. Only when both checks pass does it take the
 * requirements from the matched slots and put the products into the reserved slots. Start gives
 * the button's first child image the first product's sprite when none is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoFCraftingButton : MonoBehaviour
{
    InventoryController IC;

    public List<ItemNameAndQuantity> requirements = new List<ItemNameAndQuantity>();
    public List<ItemNameAndQuantity> product = new List<ItemNameAndQuantity>();

    public void Start()
    {
        IC = InventoryController.current;
        // Only a button without a sprite gets product[0]'s image, so product needs at least one
        // entry here.
        if (transform.GetChild(0).GetComponent<Image>().sprite == null)
        {
            transform.GetChild(0).GetComponent<Image>().sprite = IC.itemByName[product[0].name].item.image;
        }
    }

    public void Clicked()
    {
        // requirement check
        List<ItemSlot> itemUsed = new List<ItemSlot>();
        foreach (ItemNameAndQuantity item in requirements)
        {
            // q counts down what is still needed, summed over every matching slot; needing 5 with
            // stacks of 3 and 4 leaves q at -2, which passes.
            int q = item.quantity;
            foreach (Transform T in IC.content)
            {
                ItemSlot itemSlot = T.GetComponent<ItemSlot>();
                if (itemSlot.item != null && itemSlot.item.name == item.name)
                {
                    itemUsed.Add(itemSlot);
                    q -= itemSlot.quantity;
                }
            }
            // Returning here leaves the inventory unchanged, because nothing has been consumed
            // yet.
            if (q > 0)
            {
                return;
            }
        }
        
        // products count check
        List<ItemSlot> productSlots = new List<ItemSlot>();
        foreach(Transform T in IC.content)
        {
            ItemSlot itemSlot = T.GetComponent<ItemSlot>();
            // Reserving stops once every product has a slot, and any empty slot is reserved
            // whenever space remains.
            if (productSlots.Count < product.Count)
            {
                if (itemSlot.GetComponent<ItemSlot>().item == null)
                {
                    productSlots.Add(itemSlot.GetComponent<ItemSlot>());
                }
                else
                {
                    // A stack is reserved only if the product still fits under maxStack; with
                    // maxStack 64, a stack of 60 takes 5 more but a stack of 62 does not.
                    foreach (ItemNameAndQuantity item in product)
                    {
                        // A product takes at most one matching stack.
                        if (itemSlot.GetComponent<ItemSlot>().item.name == IC.itemByName[item.name].item.name && itemSlot.GetComponent<ItemSlot>().quantity + item.quantity <= IC.itemByName[item.name].item.maxStack && !productSlots.Exists(slot => slot.item != null && slot.item.name == item.name))
                        {
                            productSlots.Add(itemSlot.GetComponent<ItemSlot>());
                        }
                    }
                }
            }
        }
        // Too few reserved slots means there is no room, so the click does nothing.
        if (productSlots.Count != product.Count)
        {
            return;
        }

        // use up the requirements
        foreach(ItemNameAndQuantity item in requirements)
        {
            int q = item.quantity;
            foreach (ItemSlot itemSlot in itemUsed)
            {
                if (itemSlot.item != null && itemSlot.item.name == item.name)
                {
                    // q is reduced by what Split returns, walking the matched slots in the order
                    // they were found.
                    q -= itemSlot.Split(q);
                }
            }
        }
        // add reward: each product goes to its own stack, else to an empty slot
        foreach (ItemNameAndQuantity item in product)
        {
            // The product's own reserved stack is preferred; otherwise the first reserved empty
            // slot is used, and Fill then gives it an item.
            ItemSlot itemSlot = productSlots.Find(slot => slot.item != null && slot.item.name == item.name) ?? productSlots.Find(slot => slot.item == null);
            if (itemSlot.item == null)
            {
                itemSlot.Fill(IC.itemByName[item.name].item, item.quantity);
            }
            else
            {
                itemSlot.Add(item.quantity);
            }
        }
    }
}

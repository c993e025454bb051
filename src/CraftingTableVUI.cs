/*
 * Two pieces of the block UI. CraftingTableVUI shows or hides its objects and returns the names of
 * other panels to toggle with it. FurnaceItemSlot runs the base ItemSlot change, copies the slot's
 * item name and quantity into its toModify record, and then reports its sibling index to
 * FurnaceVUI.current.
 */
using UnityEngine;


public class CraftingTableVUI : MonoBehaviour, IVoxelPlayerUI
{
    public string blockName;
    public string[] IUIToEnable;
    public GameObject[] OBJs;

    public string BlockName()
    {
        return blockName;
    }

    public string[] Toggle(bool e)
    {
        for(int i = 0; i < OBJs.Length; i++)
        {
            OBJs[i].SetActive(e);
        }

        return IUIToEnable;
    }
}

public class FurnaceItemSlot : ItemSlot
{
    public ItemNameAndQuantity toModify;

    public override void Fill(Item I, int quan)
    {
        base.Fill(I, quan);

        // Fill and Swap replace the record with a new object, but Add, Split and Clear edit it in
        // place, so those need toModify to be set already.
        toModify = new ItemNameAndQuantity(I.name, quan);
        FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
    }

    public override int Add(int quan)
    {
        int r = base.Add(quan);
        toModify.quantity = quantity;

        FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
        return r;
    }

    public override int Split(int request)
    {
        int r = base.Split(request);
        toModify.quantity = quantity;
        // Split can empty the slot, so the name is dropped when no item is left.
        if(item == null)
        {
            toModify.name = null;
        }

        FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
        return r;
    }

    public override void Swap(ItemSlot toSwap)
    {
        base.Swap(toSwap);
        toModify = new ItemNameAndQuantity(item != null ? item.name : null, quantity);

        FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
    }

    public override void Clear()
    {
        base.Clear();
        toModify.name = null;
        toModify.quantity = 0;

        FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
    }
}

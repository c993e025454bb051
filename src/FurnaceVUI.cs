using UnityEngine;
using UnityEngine.UI;
using Voxel_World_Gen;

/// <summary>
/// The furnace panel: its three slots show the open furnace's ore, fuel and product, and what the
/// player puts in them goes into the furnace.
/// </summary>
public class FurnaceVUI : MonoBehaviour, IVoxelPlayerUI
{
    public static FurnaceVUI current;

    public string blockName;
    public string[] IUIToEnable;
    public FurnaceData furnaceData;
    public ItemSlot smelt;
    public ItemSlot fuel;
    public ItemSlot prod;
    public Slider smeltingProgress;
    public Slider fuelLeft;

    void Awake()
    {
        current = this;
    }

    public string BlockName()
    {
        return blockName;
    }

    public string[] Toggle(bool e)
    {
        gameObject.SetActive(e);
        Cursor.visible = e;
        Cursor.lockState = e ? CursorLockMode.None : CursorLockMode.Locked;

        FurnaceController FC = FurnaceController.current;
        furnaceData = null;
        FC.currentFurnaceData = null;
        Vector3 pos = VoxelPlayerController.current.highlightChunk + ChunkInfo.localPosByIndex(VoxelPlayerController.current.highlightIndex);
        if (e && FC.furnaceDataByPos.TryGetValue(pos, out FurnaceData FD))
        {
            furnaceData = FD;
            FC.currentFurnaceData = FD;
            Show(smelt, FD.smeltItem);
            Show(fuel, FD.fuelItem);
            Show(prod, FD.prodItem);
            SmeltTime(FD.smeltItem);
            if (FD.fuelItem.name != null && FC.furnaceItemByName.ContainsKey(FD.fuelItem.name))
                fuelLeft.maxValue = FC.furnaceItemByName[FD.fuelItem.name].fuelTime;
        }
        return IUIToEnable;
    }

    void Show(ItemSlot slot, ItemNameAndQuantity item)
    {
        ((FurnaceItemSlot)slot).toModify = item;
        if (item.name != null && item.name != "")
            slot.Fill(InventoryController.current.itemByName[item.name].item, item.quantity);
        else
            slot.Clear();
    }

    /// <summary>
    /// The slot at that sibling index has changed: the furnace takes its item.
    /// </summary>
    public void UpdateData(int childIndex)
    {
        if (furnaceData == null)
            return;
        ItemNameAndQuantity item = smelt.transform.parent.GetChild(childIndex).GetComponent<FurnaceItemSlot>().toModify;
        if (childIndex == 0)
        {
            furnaceData.smeltItem = item;
            SmeltTime(item);
        }
        else if (childIndex == 1)
            furnaceData.fuelItem = item;
        else
            furnaceData.prodItem = item;
    }

    /// <summary>
    /// The smelting bar runs to the ore's smelt time.
    /// </summary>
    void SmeltTime(ItemNameAndQuantity item)
    {
        FurnaceController FC = FurnaceController.current;
        if (item.name != null && FC.furnaceItemByName.ContainsKey(item.name))
            smeltingProgress.maxValue = FC.furnaceItemByName[item.name].smeltTime;
    }

    /// <summary>
    /// The slots and sliders follow the open furnace as it burns and smelts.
    /// </summary>
    public void UpdateVUI()
    {
        Follow(smelt, furnaceData.smeltItem);
        Follow(fuel, furnaceData.fuelItem);
        Follow(prod, furnaceData.prodItem);
        smeltingProgress.value = furnaceData.prodTimeSmelting;
        fuelLeft.value = furnaceData.fuelTimeLeft;
    }

    void Follow(ItemSlot slot, ItemNameAndQuantity item)
    {
        if (item.name == null || item.name == "")
        {
            if (slot.item != null)
                slot.Clear();
        }
        else if (slot.item == null || slot.item.name != item.name || slot.quantity != item.quantity)
            slot.Fill(InventoryController.current.itemByName[item.name].item, item.quantity);
    }
}

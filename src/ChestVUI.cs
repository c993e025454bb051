/*
 * Keeps a chest's stored contents in step with its ten on-screen slots. Toggle(true) finds the
 * chunk and block index that the player controller currently highlights, parses that block's JSON
 * record into ChestData, and fills or clears each child slot of content. After that, each
 * ChestItemSlot change runs the base ItemSlot logic and then reports its sibling index to
 * UpdateData. UpdateData rewrites just that entry and stores the record back on the chunk. It does
 * nothing while enabled is false.
 */
using Voxel_World_Gen;
using UnityEngine;


public class ChestItemSlot : ItemSlot
{
    public ChestVUI toUpdate;

    public override void Fill(Item I, int quan)
    {
        base.Fill(I, quan);

        // The sibling index doubles as the index into ChestData.items, so the slot children must
        // stay in the same order as the stored array.
        toUpdate.UpdateData(transform.GetSiblingIndex());
    }

    public override int Add(int quan)
    {
        int r = base.Add(quan);
        toUpdate.UpdateData(transform.GetSiblingIndex());
        return r;
    }

    public override int Split(int request)
    {
        int r = base.Split(request);
        toUpdate.UpdateData(transform.GetSiblingIndex());
        return r;
    }

    public override void Swap(ItemSlot toSwap)
    {
        base.Swap(toSwap);
        toUpdate.UpdateData(transform.GetSiblingIndex());
    }

    public override void Clear()
    {
        base.Clear();
        toUpdate.UpdateData(transform.GetSiblingIndex());
    }
}

public class ChestVUI : MonoBehaviour, IVoxelPlayerUI
{
    public string blockName;
    public string[] IUIToEnable;
    public Transform content;

    public Chunk chestChunk;
    public int index;
    public bool enabled;

    public string BlockName()
    {
        return blockName;
    }

    public string[] Toggle(bool e)
    {
        gameObject.SetActive(e);
        Cursor.visible = e;
        Cursor.lockState = e? CursorLockMode.None : CursorLockMode.Locked;


        if (e && World.current.chunkByPos.TryGetValue(VoxelPlayerController.current.highlightChunk, out chestChunk))
        {
            index = VoxelPlayerController.current.highlightIndex;
            if (chestChunk.TIDByIndex(index) != null)
            {
                ChestData data = new ChestData();
                // Pre-sizing leaves ten null entries when the JSON has no items field, so indexing
                // 0 to 9 below still works.
                data.items = new ItemNameAndQuantity[10];
                JsonUtility.FromJsonOverwrite(chestChunk.TIDByIndex(index).data,data);

                for (int i = 0; i < 10; i++)
                {
                    // A null entry, a null name or an empty name all count as an empty slot.
                    if (data.items[i] != null && data.items[i].name != null && data.items[i].name != "")
                    {
                        content.GetChild(i).GetComponent<ChestItemSlot>().Fill(InventoryController.current.itemByName[data.items[i].name].item, data.items[i].quantity);
                    }
                    else
                    {
                        content.GetChild(i).GetComponent<ChestItemSlot>().Clear();
                    }
                }

                // This is set only after the loop, so when the UI was disabled beforehand the Fill
                // and Clear calls above reach UpdateData's early return instead of writing while
                // the slots load.
                enabled = true;
            }
        }
        else
        {
            enabled = false;
        }
        return IUIToEnable;
    }

    public void UpdateData(int childIndex)
    {
        if(!enabled)
        {
            return;
        }

        if (chestChunk.TIDByIndex(index) != null)
        {
            ChestData data = new ChestData();
            JsonUtility.FromJsonOverwrite(chestChunk.TIDByIndex(index).data, data);

            // For example, slot 3 holding 5 of an item becomes items[3] = (name, 5); an empty slot
            // is stored as (null, 0), which Toggle reads back as a cleared slot.
            if (content.GetChild(childIndex).GetComponent<ChestItemSlot>().item != null)
            {
                data.items[childIndex] = new ItemNameAndQuantity(content.GetChild(childIndex).GetComponent<ChestItemSlot>().item.name, content.GetChild(childIndex).GetComponent<ChestItemSlot>().quantity);
            }
            else
            {
                data.items[childIndex] = new ItemNameAndQuantity(null, 0);
            }
            for (int i = 0; i < chestChunk.TIDs.Count; i++)
            {
                // Every TID with a matching index gets both the JSON text and the live ChestData
                // object.
                if(chestChunk.TIDs[i].index == index)
                {
                    chestChunk.TIDs[i].data = JsonUtility.ToJson(data);
                    chestChunk.TIDs[i].dataInterface = data;
                }
            }
        }
    }
}

/*
 * Runs every placed furnace each frame. A furnace runs only if it has a smeltable input and room
 * for output. When its burn time has run out it is refuelled from its fuel slot, and then it is
 * advanced by the frame time. FurnaceData objects are shared by reference, so changes made through
 * the ref parameters persist in FDs and furnaceDataByPos. The static current is set in Awake and
 * the name lookup is filled in Start, so other scripts should use them only after those run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Voxel_World_Gen;

public class FurnaceController : MonoBehaviour
{
    public List<FurnaceItem> furnaceItems = new List<FurnaceItem>();

    [Serializable]
    public struct FurnaceDataAndPosition
    {
        public Vector3 globalPosition;
        public Voxel_World_Gen.FurnaceData furnaceData;
    }

    /// <summary>
    /// Update list; each entry keeps its global position so RemoveFurnaceData can find it.
    /// </summary>
    public List<FurnaceDataAndPosition> FDs = new List<FurnaceDataAndPosition>();

    public Dictionary<Vector3, Voxel_World_Gen.FurnaceData> furnaceDataByPos = new Dictionary<Vector3, Voxel_World_Gen.FurnaceData>();

    public Dictionary<string, FurnaceItem> furnaceItemByName = new Dictionary<string, FurnaceItem>();

    /// <summary>
    /// The furnace open in the UI, if any; while it is set, refuels of it adjust the UI slider and
    /// Update refreshes the panel every frame.
    /// </summary>
    public Voxel_World_Gen.FurnaceData currentFurnaceData = null;

    public static FurnaceController current;

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        foreach (FurnaceItem item in furnaceItems)
            furnaceItemByName.Add(item.name, item);
    }

    void Update()
    {
        for (int i = 0; i < FDs.Count; i++)
        {
            Voxel_World_Gen.FurnaceData FD = FDs[i].furnaceData;

            // A furnace with nothing to smelt or no room for output neither burns fuel nor
            // progresses.
            if (!Functinal(ref FD))
                continue;

            // Fuel is only consumed when the burn time has run out and smelting is possible.
            if (FD.fuelTimeLeft <= 0)
                if (!TryRefuel(ref FD))
                    continue;

            Smelting(ref FD);
        }

        if (currentFurnaceData != null)
            FurnaceVUI.current.UpdateVUI();
    }

    /// <summary>
    /// Fills missing slots with empty items, then allows smelting only if three things hold. The
    /// input must be a known smeltable item, and the product slot must be empty (null name) or
    /// already hold this input's product. The product must also be below its maxStack from
    /// InventoryController.
    /// </summary>
    public bool Functinal(ref Voxel_World_Gen.FurnaceData FD)
    {
        if (FD.fuelItem == null) //makes sure that no null refrences can happen
            FD.fuelItem = new ItemNameAndQuantity();
        if (FD.smeltItem == null)
            FD.smeltItem = new ItemNameAndQuantity();
        if (FD.prodItem == null)
            FD.prodItem = new ItemNameAndQuantity();

        if (FD.smeltItem.name == null || FD.smeltItem.name == "" || !furnaceItemByName.ContainsKey(FD.smeltItem.name) || !furnaceItemByName[FD.smeltItem.name].smeltable)
            return false; //no item to smelt

        if (FD.prodItem.name != null && FD.prodItem.name != furnaceItemByName[FD.smeltItem.name].itemProduced)
            return false; //different product already in

        if (FD.prodItem.quantity >= InventoryController.current.itemByName[furnaceItemByName[FD.smeltItem.name].itemProduced].item.maxStack)
            return false; //max furnace stack

        return true;
    }

    /// <summary>
    /// Starts a new burn from one unit of fuel, granting the item's whole fuelTime and dropping any
    /// negative leftover; emptying the slot clears its name.
    /// </summary>
    public bool TryRefuel(ref Voxel_World_Gen.FurnaceData FD)
    {
        if (FD.fuelItem.name != null && furnaceItemByName.ContainsKey(FD.fuelItem.name) && furnaceItemByName[FD.fuelItem.name].fuel) //valid item to fuel with
        {
            if (currentFurnaceData != null && FD == currentFurnaceData)
                FurnaceVUI.current.fuelLeft.maxValue = furnaceItemByName[FD.fuelItem.name].fuelTime;

            FD.fuelTimeLeft = furnaceItemByName[FD.fuelItem.name].fuelTime;
            FD.fuelItem.quantity--;

            if (FD.fuelItem.quantity <= 0)
                FD.fuelItem.name = null;

            return true;
        }

        return false;
    }

    public void Smelting(ref Voxel_World_Gen.FurnaceData FD)
    {
        // Progress gains at most the remaining fuel, while fuel drops by the full frame time and
        // can go below zero. With 0.01 s of fuel and a 0.02 s frame, progress gains 0.01 and fuel
        // ends at -0.01, so the next Update refuels.
        FD.prodTimeSmelting += Mathf.Clamp(Time.deltaTime, 0, FD.fuelTimeLeft);
        FD.fuelTimeLeft -= Time.deltaTime;

        if (FD.prodTimeSmelting >= furnaceItemByName[FD.smeltItem.name].smeltTime)
        {
            if (FD.prodItem.name == null || FD.prodItem.name == "")
                FD.prodItem = new ItemNameAndQuantity(furnaceItemByName[FD.smeltItem.name].itemProduced, 1);
            else
                FD.prodItem.quantity++;

            FD.smeltItem.quantity--;
            if (FD.smeltItem.quantity <= 0)
                FD.smeltItem.name = null;

            if (FD.prodTimeSmelting < 0)
                FD.fuelTimeLeft += -FD.prodTimeSmelting;

            // Time past smeltTime is not carried over, so at most one item finishes per frame.
            FD.prodTimeSmelting = 0;
        }
    }

    public void AddFurnaceData(Vector3 pos, Voxel_World_Gen.FurnaceData FD)
    {
        FurnaceDataAndPosition FDAP = new FurnaceDataAndPosition();
        FDAP.furnaceData = FD;
        FDAP.globalPosition = pos;

        FDs.Add(FDAP);
        // Dictionary.Add throws if this position already has a furnace.
        furnaceDataByPos.Add(pos, FD);
    }

    public void RemoveFurnaceData(Vector3 pos)
    {
        furnaceDataByPos.Remove(pos);
        for (int i = 0; i < FDs.Count; i++)
            if (FDs[i].globalPosition == pos)
                FDs.RemoveAt(i);
    }
}

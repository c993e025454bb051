/*
 * A furnace's state is kept as extra data on its block. Create registers it with FurnaceController
 * by position and adds a record holding its JSON to its chunk's list. Destroyed writes the current
 * state back into that record and then unregisters it.
 */
using UnityEngine;

namespace Voxel_World_Gen
{
    /// <summary>
    /// A furnace's fuel, ore and product, and its burn and smelt times; FurnaceController runs it.
    /// </summary>
    [System.Serializable]
    public class FurnaceData : ITypeIndexData
    {
        /// <summary>
        /// These start as empty stacks (null name, quantity 0) rather than null, because FurnaceVUI
        /// reads their names directly.
        /// </summary>
        public ItemNameAndQuantity fuelItem = new ItemNameAndQuantity();
        public ItemNameAndQuantity smeltItem = new ItemNameAndQuantity();
        public ItemNameAndQuantity prodItem = new ItemNameAndQuantity();
        public float fuelTimeLeft;
        public float prodTimeSmelting;

        public void Create(Vector3 pos)
        {
            FurnaceController.current.AddFurnaceData(pos, this);
            Vector3 chunkPos = ChunkInfo.chunkPosByGlobalPos(pos);
            World.current.chunkByPos[chunkPos].TIDs.Add(new TypeIndexData(GetType().Name, ChunkInfo.indexByLocalPos(pos - chunkPos), JsonUtility.ToJson(this), this));
        }

        public void Destroyed(Vector3 pos, ref TypeIndexData TID)
        {
            // The JSON is taken before the furnace is unregistered, so the record keeps the
            // furnace's last state.
            TID.data = JsonUtility.ToJson(this);
            FurnaceController.current.RemoveFurnaceData(pos);
        }
    }
}

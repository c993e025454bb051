using UnityEngine;

namespace Voxel_World_Gen
{
    /// <summary>
    /// The ten stacks a chest holds, kept as JSON in its chunk's data.
    /// </summary>
    [System.Serializable]
    public class ChestData : ITypeIndexData
    {
        public ItemNameAndQuantity[] items = new ItemNameAndQuantity[10];

        public void Create(Vector3 pos)
        {
            Vector3 chunkPos = ChunkInfo.chunkPosByGlobalPos(pos);
            World.current.chunkByPos[chunkPos].TIDs.Add(new TypeIndexData(GetType().Name, ChunkInfo.indexByLocalPos(pos - chunkPos), JsonUtility.ToJson(this), this));
        }

        public void Destroyed(Vector3 pos, ref TypeIndexData TID)
        {
            TID.data = JsonUtility.ToJson(this);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Writes the world's chunks, their positions and the inventory into the saves folder.
/// </summary>
public static class SaveSystem
{
    public static void Save()
    {
        World W = World.current;
        foreach (KeyValuePair<Vector3, Chunk> pair in W.chunkByPos)
            if (pair.Value.rendered)
                SaveChunk(pair.Value, pair.Key);

        ChunkPositons positions = new ChunkPositons();
        positions.positions = W.chunkPositionsSaved.Select(Vector3Int.FloorToInt).ToArray();
        W.FE.Write(JsonUtility.ToJson(positions), World.savesPath, "ChunkPositons.txt");
        W.FE.Write(JsonUtility.ToJson(InventoryController.current.itemsToSave), World.savesPath, "Inventory.txt");
    }

    /// <summary>
    /// Writes one chunk under the name InitializeChunkJob reads it back by.
    /// </summary>
    public static void SaveChunk(Chunk chunk, Vector3 pos)
    {
        World.current.FE.Write(JsonUtility.ToJson(new ChunkData(chunk, pos)), World.savesPath + "Chunks/", Vector3Int.FloorToInt(pos).ToString());
        World.current.chunkPositionsSaved.Add(pos);
    }
}

/*
 * Serializable snapshot of a chunk in which each block ID is stored as its block name. Each typed
 * data entry is notified through Destroyed before it is stored.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class ChunkData
{
    public string[] blockNames;
    public List<TypeIndexData> TIDs;
    

    public ChunkData()
    {

    }

    public ChunkData(Chunk chunk, Vector3 chunkPos)
    {
        blockNames = new string[ChunkInfo.ChunkSize];
        TIDs = new List<TypeIndexData>();
        for (int i = 0; i < blockNames.Length; i++)
        {
            blockNames[i] = World.current.blocks[chunk.blockIDs[i]].name;
        }
        for (int i = 0; i < chunk.TIDs.Count; i++)
        {
            TypeIndexData ITD = chunk.TIDs[i];
            // Destroyed receives ITD by ref, so whatever it leaves there is what gets stored.
            ITD.dataInterface.Destroyed(chunkPos + ChunkInfo.localPosByIndex(ITD.index), ref ITD);
            TIDs.Add(ITD);
        }
    }
}

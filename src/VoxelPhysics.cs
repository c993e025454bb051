/*
 * Answers block queries against the loaded chunks' block arrays. CheckPos resolves a world
 * position to its chunk and block and reports whether that block is not Air. Raycast samples
 * CheckPos along a line and stops at the first block that passes its transparency and physics
 * filters. RaycastInfo carries both the current sample and the one before it.
 */
using UnityEngine;
using Voxel_World_Gen;

public static class VoxelPhysics
{
    public struct RaycastInfo
    {
        public Vector3 position;
        public int blockIndex;
        public string blockName;
        public Chunk chunk;
        public Vector3 positionPrevious;
        public int blockIndexPrevious;
        public string blockNamePrevious;
        public Chunk chunkPrevious;
    }

    /// <summary>
    /// Samples every 0.01 of distance, including 0, so cost grows with distance; direction is
    /// multiplied by i as given, so only a unit vector makes distance world units. With both flags
    /// true any non-Air block counts, includNotPhysical alone skips transparent blocks,
    /// includeTransparent alone skips non-physical ones, and with neither both are skipped.
    /// </summary>
    public static bool Raycast(Vector3 position, Vector3 direction, float distance, out RaycastInfo info, bool includNotPhysical = false, bool includeTransparent = false)
    {
        info = new RaycastInfo();
        for (float i = 0; i <= distance; i += .01f) 
        {
            if (CheckPos(position + direction * i, ref info))
            {
                if (includNotPhysical && includeTransparent)
                {
                    return true;
                }
                else if (includNotPhysical)
                {
                    if (!World.current.blockByName[info.blockName].transparent)
                    {
                        return true;
                    }
                }
                else if (includeTransparent)
                {
                    if (!World.current.blockByName[info.blockName].notPhysical)
                    {
                        return true;
                    }
                }
                else if (!World.current.blockByName[info.blockName].notPhysical && !World.current.blockByName[info.blockName].transparent)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public static bool CheckPos(Vector3 pos, ref RaycastInfo RI)
    {
        // Shifts the last sample into the Previous fields first, so after a hit they describe the
        // sample just before it.
        RI.chunkPrevious = RI.chunk;
        RI.positionPrevious = RI.position;
        RI.blockIndexPrevious = RI.blockIndex;
        RI.blockNamePrevious = RI.blockName;

        RI.position = pos;
        RI.blockName = "Air";
        RI.chunk = null;

        if (World.current.GetChunk(RI.position, out RI.chunk))
        {
            // The local index comes from the offset to the chunk's transform and can fall outside
            // the array, hence the range check.
            RI.blockIndex = ChunkInfo.indexByLocalPos(RI.position - RI.chunk.transform.position);
            if (RI.blockIndex > -1 && RI.blockIndex < RI.chunk.blockIDs.Length && World.current.blocks[RI.chunk.blockIDs[RI.blockIndex]].name != "Air")
            {
                RI.blockName = World.current.blocks[RI.chunk.blockIDs[RI.blockIndex]].name;

                return true;
            }
        }
        
        return false;
    }
}

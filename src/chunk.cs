/*
 * Holds one chunk's block IDs, typed block data and mesh, and edits the mesh in place when blocks
 * change. Triangle indices are laid out 36 per block index (6 sides of 6), so a block's faces can
 * be blanked by zeroing its slice and rebuilt with ChunkInfo.MeshBlockData. PlaceBlock, BreakBlock
 * and ReRender change blockIDs, rebuild the touched block and its neighbours, possibly in adjacent
 * chunks, and finish with Render.
 */
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using Voxel_World_Gen;
using System.Collections.Concurrent;


public class Chunk
{

    public List<TypeIndexData> TIDs = new List<TypeIndexData>();

    /// <summary>
    /// ChunkSize IDs in persistent native memory; 0 marks an empty cell for ReRender and
    /// BreakBlock.
    /// </summary>
    public NativeArray<int> blockIDs;

    /// <summary>
    /// Queued placements for this chunk, drained by ReRender.
    /// </summary>
    public ConcurrentBag<IDPosition>  blocksWhileRendering;

    public Transform transform;

    public bool blockSettupDone;
    /// <summary>
    /// Cleared by Reset; PlaceBlock rebuilds a neighbouring chunk only while that chunk's flag is
    /// true.
    /// </summary>
    public bool rendered;
    public void Reset()
    {
        // Returns the chunk to an empty state for reuse: IDs, typed data, queued placements and
        // mesh geometry are all cleared.
        rendered = false;
        // The array held before is disposed before a new persistent one is allocated.
        blockIDs.Dispose();
        blockIDs = new NativeArray<int>(ChunkInfo.ChunkSize, Allocator.Persistent);
        TIDs.Clear();
        blocksWhileRendering.Clear();
        transform.GetComponent<MeshFilter>().mesh.Clear();
    }

    public void Render(NativeArray<Vector3> norms, NativeArray<Vector3> verts, NativeArray<Vector2> uvs, NativeArray<int> tris)
    {
        Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        // Vertices are set before indices because Unity rejects indices beyond the current vertex
        // count; bounds are recalculated so culling uses the new extent.
        mesh.SetVertices(verts);
        mesh.SetIndices(tris, MeshTopology.Triangles, 0);
        mesh.SetUVs(0, uvs);
        mesh.SetNormals(norms);
        mesh.RecalculateBounds();
    }

    public void ReRender()
    {
        IDPosition placement;
        Vector3 pos = transform.position;
        List<int> changedIndex = new List<int>();
        // The count is read from the chunk registered at this position in chunkByPos and fixes how
        // many entries are taken from this chunk's bag.
        for (int i = World.current.chunkByPos[pos].blocksWhileRendering.Count; i > 0; i--)
        {
            if (blocksWhileRendering.TryTake(out placement))
            {
                // A queued block is written only into an empty cell; one aimed at an occupied cell
                // is still taken from the bag and dropped.
                if (blockIDs[ChunkInfo.indexByLocalPos(placement.position - pos)] == 0)
                {
                    blockIDs[ChunkInfo.indexByLocalPos(placement.position - pos)] = placement.ID;
                    changedIndex.Add(ChunkInfo.indexByLocalPos(placement.position - pos));
                }                
            }
        }
        ChunkInfo.GetMeshData(transform.GetComponent<MeshFilter>().mesh, out var norms, out var verts, out var uvs, out var tris);

        // Only the changed indices are remeshed on top of the existing mesh arrays.
        foreach (int index in changedIndex)
        {
            ChunkInfo.MeshBlockData(index, blockIDs, ref norms, ref verts, ref uvs, ref tris, pos);
        }

        Render(norms, verts, uvs, tris);

    }

    public void PlaceBlock(int index, int set)
    {
        Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        blockIDs[index] = set;
        ChunkInfo.GetMeshData(mesh, out var norms, out var verts, out var uvs, out var tris);
        ChunkInfo.MeshBlockData(index, blockIDs, ref norms, ref verts, ref uvs, ref tris, transform.position);
        int ind = index;

        // Each neighbour's geometry depends on blockIDs, so each is rebuilt against the changed
        // cell. A neighbour in another chunk is updated only if that chunk is rendered, has its
        // 36-index slice zeroed first and is rendered separately.
        foreach (Vector3 direction in ChunkInfo.directions)
        {
            Chunk otherChunk;
            var pos = ChunkInfo.localPosByIndex(index) + direction + transform.position;

            if (World.current.GetChunk(pos, out otherChunk))
            {
                // Converts the world position into an index local to whichever chunk holds it,
                // which may be this one.
                ind = ChunkInfo.indexByLocalPos(pos - otherChunk.transform.position);
                if (otherChunk != this)
                {
                    if (otherChunk.rendered)
                    {
                        ChunkInfo.GetMeshData(otherChunk.transform.GetComponent<MeshFilter>().mesh, out var otherNorms, out var otherVerts, out var otherUvs, out var otherTris);
                        for (int currentSide = 0; currentSide < 6; currentSide++)
                        {
                            for (int currentTri = 0; currentTri < 6; currentTri++)
                            {
                                // For ind = 2 and side 3 this clears entries 3*6 + 2*36 = 90
                                // through 95.
                                otherTris[currentTri + currentSide * 6 + ind * 36] = 0;
                            }
                        }
                        ChunkInfo.MeshBlockData(ind, otherChunk.blockIDs, ref otherNorms, ref otherVerts, ref otherUvs, ref otherTris, otherChunk.transform.position);
                        otherChunk.Render(otherNorms, otherVerts, otherUvs, otherTris);
                    }
                }
                else
                {
                    for (int currentSide = 0; currentSide < 6; currentSide++)
                    {
                        for (int currentTri = 0; currentTri < 6; currentTri++)
                        {
                            tris[currentTri + currentSide * 6 + ind * 36] = 0;
                        }
                    }
                    ChunkInfo.MeshBlockData(ind, blockIDs, ref norms, ref verts, ref uvs, ref tris, transform.position);
                }               
            }
        }
        Render(norms, verts, uvs, tris);
    }

    public void BreakBlock(int index)
    {
        Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        // The cell becomes empty before neighbours are rebuilt, so they are meshed against the
        // gap.
        blockIDs[index] = 0;
        NativeArray<Vector3> norms = new NativeArray<Vector3>(mesh.normals, Allocator.Temp);
        NativeArray<Vector3> verts = new NativeArray<Vector3>(mesh.vertices, Allocator.Temp);
        NativeArray<Vector2> uvs = new NativeArray<Vector2>(mesh.uv, Allocator.Temp);
        NativeArray<int> tris = new NativeArray<int>(mesh.triangles, Allocator.Temp);
        for (int currentSide = 0; currentSide < 6; currentSide++)
        {
            for (int currentTri = 0; currentTri < 6; currentTri++)
            {
                // Setting every index of the slice to 0 makes those triangles degenerate, removing
                // the block's faces without changing array sizes.
                tris[currentTri + currentSide * 6 + index * 36] = 0;
            }
        }


        int ind = index;
        foreach (Vector3 direction in ChunkInfo.directions)
        {
            Vector3 pos = ChunkInfo.localPosByIndex(index) + direction + transform.position;
            Chunk otherChunk;
            if (World.current.GetChunk(pos, out otherChunk))
            {

                ind = ChunkInfo.indexByLocalPos(pos - otherChunk.transform.position);

                if (otherChunk != this)
                {
                    Mesh otherMesh = otherChunk.transform.GetComponent<MeshFilter>().mesh;
                    NativeArray<Vector3> otherNorms = new NativeArray<Vector3>(otherMesh.normals, Allocator.Temp);
                    NativeArray<Vector3> otherVerts = new NativeArray<Vector3>(otherMesh.vertices, Allocator.Temp);
                    NativeArray<Vector2> otherUvs = new NativeArray<Vector2>(otherMesh.uv, Allocator.Temp);
                    NativeArray<int> otherTris = new NativeArray<int>(otherMesh.triangles, Allocator.Temp);

                    ChunkInfo.MeshBlockData(ind, otherChunk.blockIDs, ref otherNorms, ref otherVerts, ref otherUvs, ref otherTris, otherChunk.transform.position);

                    otherChunk.Render(otherNorms, otherVerts, otherUvs, otherTris);
                }
                else
                {
                    ChunkInfo.MeshBlockData(ind, blockIDs, ref norms, ref verts, ref uvs, ref tris, transform.position);
                }

            }

        }
        Render(norms, verts, uvs, tris);
        // Once the mesh is updated, typed data on the broken cell is notified through Destroyed
        // and removed from TIDs.
        TypeIndexData interfaceData = TIDByIndex(index);
        if (interfaceData != null)
        {
            interfaceData.dataInterface.Destroyed(transform.position + ChunkInfo.localPosByIndex(index), ref interfaceData);
            TIDs.Remove(interfaceData);
        }

    }
    public TypeIndexData TIDByIndex(int index)
    {
        // Linear search returning the first entry at this index, or null when none matches.
        foreach (var data in TIDs)
        {
            if (data.index == index)
            {
                return data;
            }
        }
        return null;
    }
}

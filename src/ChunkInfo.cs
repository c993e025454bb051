/*
 * Builds the block contents and render mesh of one cubic chunk of the voxel world. ChunkInfo holds
 * the grid math the game uses to map positions to chunk origins and flat block indices. It also
 * holds the face, corner and atlas tables that MeshBlockData uses to write up to six quads per
 * block into fixed-size buffers. InitializeChunkJob allocates those buffers, fills the blocks in
 * Execute from a save file or from noise, routes placements that land in other chunks to those
 * chunks, and meshes the result. GenerateMesh must run after the job's handle completes; it hands
 * the results to the Chunk and frees every buffer.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Collections;
using Unity.Jobs;
using System.Linq;

public static class ChunkInfo
{
    /// <summary>
    /// Edge length of a chunk in blocks; every buffer size and index below derives from it, so with
    /// 20 a chunk holds 8000 blocks.
    /// </summary>
    public static int size = 20;

    public static int ChunkSize => size * size * size;

    /// <summary>
    /// Floors each axis to a multiple of size to give the containing chunk's origin; flooring
    /// rather than truncating keeps negatives right, e.g. (-1, 25, 40) maps to (-20, 20, 40).
    /// </summary>
    public static Vector3 chunkPosByGlobalPos(Vector3 P) => new Vector3(Mathf.Floor(P.x / size) * size, Mathf.Floor(P.y / size) * size, Mathf.Floor(P.z / size) * size);

    /// <summary>
    /// Flattens with x varying fastest, then y, then z: (3, 2, 1) gives (1*20 + 2)*20 + 3 = 443.
    /// Out-of-range coordinates still yield a number, possibly outside 0..ChunkSize-1, so callers
    /// guard with posLocal or a bounds check.
    /// </summary>
    public static int indexByLocalPos(Vector3 pos) => (((int)Mathf.Floor(pos.z) * size) + (int)Mathf.Floor(pos.y)) * size + (int)Mathf.Floor(pos.x);

    /// <summary>
    /// Inverse of indexByLocalPos: 443 gives (443 % 20, 22 % 20, 443 / 400) = (3, 2, 1).
    /// </summary>
    public static Vector3 localPosByIndex(int index) => new Vector3(index % size, (index / size) % size, index / (size * size));

    /// <summary>
    /// True when all three coordinates lie in [0, size), meaning the position can index this
    /// chunk's own array.
    /// </summary>
    public static bool posLocal(Vector3 C) => C.x >= 0 && C.y >= 0 && C.z >= 0 && C.x < size && C.y < size && C.z < size;

    #region Atlas
    /// <summary>
    /// Tiles per atlas row and column; one tile spans 1/16 = 0.0625 of the UV range.
    /// </summary>
    public static int atlasSizeInBlocks = 16;

    public static float atlasBlockSize => 1f/atlasSizeInBlocks;
    #endregion

    #region Mesh Data

    /// <summary>
    /// Two triangles per quad, corners 0-1-2 and 2-1-3, as offsets into one face's four vertices.
    /// </summary>
    public static readonly int[] vertIndexForTris = new int[] { 0, 1, 2, 2, 1, 3 };

    /// <summary>
    /// For each face, in the same order as directions, the blockVertices indices of its four
    /// corners; e.g. row 2 (up) picks 3, 7, 2, 6, which all have y = 1. VoxelCharacterController
    /// reuses these rows to pick box corners.
    /// </summary>
    public static readonly int[,] quads = new int[,] { { 0, 3, 1, 2 }, { 5, 6, 4, 7 }, { 3, 7, 2, 6 }, { 1, 5, 0, 4 }, { 4, 7, 0, 3 }, { 1, 2, 5, 6 } };

    /// <summary>
    /// Unit-cube corners at the block's local origin: the z = 0 square first (0-3), then the z = 1
    /// square (4-7).
    /// </summary>
    public static readonly Vector3[] blockVertices = new Vector3[] { Vector3.zero, Vector3.right, new Vector3(1, 1, 0), Vector3.up, Vector3.forward, new Vector3(1,0,1), new Vector3(1,1,1), new Vector3(0,1,1)};

    /// <summary>
    /// Face normals indexed 0 back, 1 forward, 2 up, 3 down, 4 left, 5 right; the same index
    /// selects a row of quads and an entry of block.faces.
    /// </summary>
    public static readonly Vector3[] directions = new Vector3[] { Vector3.back, Vector3.forward, Vector3.up, Vector3.down, Vector3.left, Vector3.right};

    /// <summary>
    /// Returns true at the first nonzero ID; an all-zero array gives false and the chunk skips
    /// Render.
    /// </summary>
    public static bool MeshRenderable(NativeArray<int> blocks)
    {
        for(int i = 0; i < blocks.Length; i++)
            if (blocks[i] != 0)
                return true;
        return false;
    }

    /// <summary>
    /// Each block owns a fixed slot: 24 normals, vertices and UVs from index*24, and 36 triangle
    /// entries from index*36. Faces that are culled leave their part of the slot untouched, so it
    /// keeps whatever the buffer held. P is the chunk's world origin and is used only for neighbour
    /// lookups past the chunk edge.
    /// </summary>
    public static void MeshBlockData(int index, NativeArray<int> blocks, ref NativeArray<Vector3> norms, ref NativeArray<Vector3> verts, ref NativeArray<Vector2> uvs, ref NativeArray<int> tris, Vector3 P)
    {
        Block block = World.current.blocks[blocks[index]];

        if (block.name == "Air")
            return;

        // The world resolves neighbours outside this chunk by global position, which needs a noise
        // generator seeded like the world.
        FastNoiseLite noiseGen = new FastNoiseLite(World.current.seed);

        int face = 0;
        for (int i = 0; i < 6; i++)
        {
            // Neighbour in direction i; indexPos is only meaningful when posLocal holds.
            Vector3 pos = localPosByIndex(index) + directions[i];
            int indexPos = indexByLocalPos(pos);

            Block neibour = null; 

            // Inside the chunk, read this job's array; otherwise ask the world, so faces on the
            // chunk border are culled against neighbouring chunks too.
            if (posLocal(pos))
                neibour = World.current.blocks[blocks[indexPos]];
            else
                neibour = World.current.blocks[World.current.GetBlockID(pos + P, noiseGen)];

            // Two transparent blocks hide the face between them, and an opaque non-cutout
            // neighbour hides the face. Every other case draws it, including a null neighbour and
            // a transparent neighbour next to an opaque block.
            if (neibour != null)
            {
                if (neibour.transparent)
                {
                    if (block.transparent)
                        continue;
                }
                else if (!neibour.cutout)
                    continue;
            }

            // Six entries give one tile per direction; otherwise the first tile covers all faces.
            if (block.faces.Length == 6)
                face = block.faces[i];
            else
                face = block.faces[0];

            for (int j = 0; j < 4; j++)
                norms[j + (i * 4) + (index * 24)] = directions[i];

            for (int j = 0; j < 4; j++)
                verts[j + (i * 4) + (index * 24)] = localPosByIndex(index) + blockVertices[quads[i,j]];

            // Triangle entries are absolute indices into the whole chunk's vertex buffer, e.g.
            // block 2, face 1 uses 52, 53, 54, 54, 53, 55.
            for (int j = 0; j < 6; j++)
                tris[j + (i * 6) + (index * 36)] = vertIndexForTris[j] + (i * 4) + (index * 24);

            // Both operands are int, so this is integer division giving the atlas row; tile 18
            // gives row 1 here and column 2 on the next line.
            float faceUV = face / atlasSizeInBlocks;
            float faceUVX = face - faceUV * atlasSizeInBlocks;
            faceUVX *= atlasBlockSize;
            faceUV *= atlasBlockSize;
            // Flips rows so row 0 sits at the top of the texture; tile 18 ends with u = 0.125 and
            // v = 1 - 0.0625 - 0.0625 = 0.875, its lower-left corner.
            faceUV = 1 - faceUV - atlasBlockSize;

            // The UV corners go lower-left, upper-left, lower-right, upper-right, which matches
            // the corner order of quads row 0 for the back face.
            uvs[(i * 4) + (index * 24)] = new Vector2(faceUVX, faceUV);

            uvs[1 + (i * 4) + (index * 24)] = new Vector2(faceUVX, (faceUV + atlasBlockSize));

            uvs[2 + (i * 4)+ (index * 24)] = new Vector2(faceUVX + atlasBlockSize, faceUV);

            uvs[3 + (i * 4) + (index * 24)] = new Vector2(faceUVX + atlasBlockSize, faceUV + atlasBlockSize);
        }
    }

    /// <summary>
    /// Runs MeshBlockData for every index; the buffers must hold 24*ChunkSize and 36*ChunkSize
    /// entries, as InitializeChunkJob allocates them.
    /// </summary>
    public static void MeshData(NativeArray<int> blocks, ref NativeArray<Vector3> norms, ref NativeArray<Vector3> verts, ref NativeArray<Vector2> uvs, ref NativeArray<int> tris, Vector3 P)
    {
        for (int index = 0; index < blocks.Length; index++)
            MeshBlockData(index, blocks, ref norms, ref verts, ref uvs, ref tris, P);
    }

    /// <summary>
    /// Copies an existing mesh into Temp NativeArrays and returns true; a mesh with no vertices
    /// instead gets zeroed full-chunk buffers and false. Either way the caller owns all four arrays
    /// and must dispose them, and Temp allocations only last for the current frame.
    /// </summary>
    public static bool GetMeshData(Mesh mesh, out NativeArray<Vector3> norms, out NativeArray<Vector3> verts, out NativeArray<Vector2> uvs, out NativeArray<int> tris)
    {
        if (mesh.vertices.Length == 0)
        {
            norms = new NativeArray<Vector3>(24 * ChunkSize, Allocator.Temp);
            verts = new NativeArray<Vector3>(24 * ChunkSize, Allocator.Temp);
            tris = new NativeArray<int>(36 * ChunkSize, Allocator.Temp);
            uvs = new NativeArray<Vector2>(24 * ChunkSize, Allocator.Temp);

            return false;
        }

        norms = new NativeArray<Vector3>(mesh.normals, Allocator.Temp);
        verts = new NativeArray<Vector3>(mesh.vertices, Allocator.Temp);
        uvs = new NativeArray<Vector2>(mesh.uv, Allocator.Temp);
        tris = new NativeArray<int>(mesh.triangles, Allocator.Temp);

        return true;
    }

    #endregion
}

/// <summary>
/// The job struct is copied when it is scheduled, so results can only come back through
/// NativeArrays, whose memory the copies share. That is why renderable is a one-element array and
/// not a bool.
/// </summary>
public struct InitializeChunkJob : IJob
{
    public Vector3 P;

    public NativeArray<bool> renderable;
    public NativeArray<int> blocks;
    public NativeArray<Vector3> norms;
    public NativeArray<Vector3> verts;
    public NativeArray<Vector2> uvs;
    public NativeArray<int> tris;

    public InitializeChunkJob(Vector3 position)
    {
        P = position;

        renderable = new NativeArray<bool>(1, Allocator.Persistent);
        renderable[0] = false;

        // Sized for the worst case of all six faces on every block; nothing frees these except
        // Dispose.
        blocks = new NativeArray<int>(ChunkInfo.ChunkSize, Allocator.Persistent);

        norms = new NativeArray<Vector3>(24 * ChunkInfo.ChunkSize, Allocator.Persistent);
        verts = new NativeArray<Vector3>(24 * ChunkInfo.ChunkSize, Allocator.Persistent);
        tris = new NativeArray<int>(36 * ChunkInfo.ChunkSize, Allocator.Persistent);
        uvs = new NativeArray<Vector2>(24 * ChunkInfo.ChunkSize, Allocator.Persistent);
    }

    public void Execute()
    {
        // For a saved chunk, the file is named after the floored position and block names are
        // looked up as IDs. Each saved TID's data object is recreated at its global position.
        if (World.current.saveLoad && World.current.chunkPositionsSaved.Contains(P))
        {
            ChunkData data = new ChunkData();
            JsonUtility.FromJsonOverwrite(World.current.FE.Read(World.savesPath + "Chunks/", Vector3Int.FloorToInt(P).ToString()), data);

            // Expects at least ChunkSize saved names, each present in blockIDByName.
            for (int i = 0; i < blocks.Length; i++)
                blocks[i] = World.current.blockIDByName[data.blockNames[i]];

            for(int i = 0; i < data.TIDs.Count; i++)
            {
                data.TIDs[i].CreateInterface();
                data.TIDs[i].dataInterface.Create(P + ChunkInfo.localPosByIndex(data.TIDs[i].index));
            }
        }
        else
        {
            FastNoiseLite noiseGen = new FastNoiseLite(World.current.seed);

            List<IDPosition> placements = new List<IDPosition>();

            int index = 0;

            // With z outermost and x innermost, the running index equals indexByLocalPos of (x, y,
            // z).
            for (int z = 0; z < ChunkInfo.size; z++)
                for (int y = 0; y < ChunkInfo.size; y++)
                    for (int x = 0; x < ChunkInfo.size; x++)
                    {
                        // BlockID may append placements for other positions; these are resolved
                        // only after the whole chunk is filled.
                        blocks[index++] = BlockGen.BlockID(new Vector3(x, y, z) + P, noiseGen, ref placements);

                        // A block flagged isTID gets a data object named after the block, created
                        // at the block's global position.
                        if (World.current.blocks[blocks[index - 1]].isTID)
                        {
                            TypeIndexData TID = new TypeIndexData((World.current.blocks[blocks[index - 1]].name + "Data"), index - 1, "", null);
                            TID.CreateInterface();
                            TID.dataInterface.Create(P + ChunkInfo.localPosByIndex(index - 1));
                        }
                    }

            List<Vector3> staleChunks = new List<Vector3>();

            // Sends each placement to the chunk that owns its position.
            for (int i = 0; i < placements.Count; i++)
            {
                IDPosition data = placements[i];

                Vector3 cPos = ChunkInfo.chunkPosByGlobalPos(data.position);

                // Written directly, even over generated terrain.
                if (cPos == P) //block in this chunk
                {
                    blocks[ChunkInfo.indexByLocalPos(data.position - P)] = data.ID;
                    continue;
                }
                else if (World.current.chunkByPos.TryGetValue(cPos, out Chunk chunk))
                {//Chunk exits
                    // If the owning chunk has already passed its own drain step (blockSettupDone),
                    // it is also listed for re-rendering.
                    chunk.blocksWhileRendering.Add(data);

                    if (chunk.blockSettupDone)
                        staleChunks.Add(cPos);

                    continue;
                }
                else if (!World.current.chunkByPos.ContainsKey(cPos) && World.current.chunkPool.TryTake(out chunk))
                {// Not in rendering yet
                    // Claims a pooled chunk for the position and queues it for generation; that
                    // chunk picks up the placement in its own drain step.
                    if (World.current.chunkByPos.TryAdd(cPos, chunk))
                    {
                        chunk.blocksWhileRendering.Add(data);

                        World.current.chunksNeeded.Enqueue(cPos);
                    }
                    else
                    {// Another job added it first: the pooled chunk goes back, the placement goes to that one
                        World.current.chunkPool.Add(chunk);
                        World.current.chunkByPos[cPos].blocksWhileRendering.Add(data);
                    }
                }
            }

            // Set before draining, so a placement another job adds after the drain still puts this
            // chunk in chunksToReRender. Requires chunkByPos to already hold P.
            World.current.chunkByPos[P].blockSettupDone = true;

            // Takes at most the count seen at the start and fills only slots whose ID is 0, so
            // terrain and this chunk's own placements win over placements from neighbours.
            for (int i = World.current.chunkByPos[P].blocksWhileRendering.Count; i > 0; i--)
            {
                if (World.current.chunkByPos[P].blocksWhileRendering.TryTake(out IDPosition data))
                {
                    if (blocks[ChunkInfo.indexByLocalPos(data.position - P)] == 0)
                    {
                        blocks[ChunkInfo.indexByLocalPos(data.position - P)] = data.ID;
                        if (World.current.blocks[blocks[ChunkInfo.indexByLocalPos(data.position - P)]].isTID)
                        {
                            int localIndex = ChunkInfo.indexByLocalPos(data.position - P);
                            TypeIndexData TID = new TypeIndexData((World.current.blocks[blocks[localIndex]].name + "Data"), localIndex, "", null);
                            TID.CreateInterface();
                            TID.dataInterface.Create(P + ChunkInfo.localPosByIndex(localIndex));
                        }
                    }
                }
            }

            // Queues each stale chunk once and skips any already waiting.
            foreach (Vector3 cPos in staleChunks)
                if (!World.current.chunksToReRender.Contains(cPos))
                    World.current.chunksToReRender.Enqueue(cPos);
        }

        // Both the loaded and the generated path end here.
        ChunkInfo.MeshData(blocks, ref norms, ref verts, ref uvs, ref tris, P);
        renderable[0] = ChunkInfo.MeshRenderable(blocks);
    }
    //chunk gets rendering
    public void GenerateMesh(Chunk chunk)
    {
        // Call only once, after the job's handle has completed, because Complete disposes every
        // buffer. An all-zero chunk skips Render but is still marked rendered.
        if (renderable[0])
            chunk.Render(norms, verts, uvs, tris);

        Complete(chunk); 
    }
    //finishing the main thread
    public void Complete(Chunk chunk)
    {
        // Copies blocks before Dispose frees the job's buffers; a reused chunk's array is freed first.
        if (chunk.blockIDs.IsCreated)
            chunk.blockIDs.Dispose();
        chunk.blockIDs = new NativeArray<int>(blocks, Allocator.Persistent);

        chunk.rendered = true;
        Dispose();
    }

    public void Dispose()
    {
        // No field of this job may be used after this.
        renderable.Dispose();

        blocks.Dispose();

        norms.Dispose();
        verts.Dispose();
        uvs.Dispose();
        tris.Dispose();
    }
}

/// <summary>
/// Pairs a handle with its job copy; because the copy shares the NativeArrays, its GenerateMesh
/// sees the results once the handle completes.
/// </summary>
public struct ChunkJobInfo
{
    public JobHandle handle;
    public InitializeChunkJob job;

    public ChunkJobInfo(JobHandle handle, InitializeChunkJob job)
    {
        this.handle = handle;
        this.job = job;
    }
}

/*
 * Streams voxel chunks around the player. Awake reads the world settings, player data and saved
 * chunk positions, then fills BlockGen's static tables with noises, biomes, regions and structures
 * that it builds by reflection from the streaming assets. Update rebuilds the wanted set whenever
 * the player changes chunk or chunkJobNeeded is set. Missing positions get a pooled or new Chunk
 * in chunkByPos and queue for generation nearest first, while rendered chunks out of range queue
 * for pooling. Each frame then pools a capped number of far chunks, keeps up to
 * chunksRenderPerFrame jobs running, builds meshes for finished jobs on the main thread and
 * retries pending re-renders.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity.Jobs;
using UnityEngine;
using Voxel_World_Gen;

/// <summary>
/// Holds the generation settings and streams the chunks around the player: new chunks are
/// generated on worker threads, far ones are saved and pooled.
/// </summary>
public class World : MonoBehaviour
{
    [Serializable]
    public class NoiseInfo
    {
        public string name;
        public float scale;
        public bool TwoD;
    }

    [Serializable]
    public class HeightStep
    {
        public float maxNoise;
        public int maxHeight;
    }

    /// <summary>
    /// Set in Awake, so the World whose Awake ran last is the one reached through here.
    /// </summary>
    public static World current;
    public static string savesPath => Application.persistentDataPath + "/Saves/";
    public static string settingsPath => Application.streamingAssetsPath + "/";
    public static int minDepthForAboveBiomes = 5;

    // Read from World.json.
    public NoiseInfo[] noises;
    public HeightStep[] heightSteps;
    public Block[] blocks;
    public AboveGround aboveGround;
    public UnderGround underGround;

    /// <summary>
    /// Both tables are filled in Awake in blocks order, so a block's ID is its array index; a
    /// repeated name makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, Block> blockByName = new Dictionary<string, Block>();
    public Dictionary<string, int> blockIDByName = new Dictionary<string, int>();

    [HideInInspector]
    public int seed;
    public bool saveLoad;
    public HashSet<Vector3> chunkPositionsSaved = new HashSet<Vector3>();
    public FileEditor FE = new FileEditor();

    /// <summary>
    /// Keyed by chunk origin; an entry is added before generation, so lookups check chunk.rendered
    /// before trusting its blocks.
    /// </summary>
    public ConcurrentDictionary<Vector3, Chunk> chunkByPos = new ConcurrentDictionary<Vector3, Chunk>();
    public ConcurrentBag<Chunk> chunkPool = new ConcurrentBag<Chunk>();
    public ConcurrentQueue<Vector3> chunksNeeded = new ConcurrentQueue<Vector3>();
    public ConcurrentQueue<Vector3> chunksToReRender = new ConcurrentQueue<Vector3>();
    /// <summary>
    /// Only touched from Update on the main thread; its Count caps how many jobs are in flight.
    /// </summary>
    public List<ChunkJobInfo> chunkJobInfo = new List<ChunkJobInfo>();

    public int chunksRenderPerFrame;
    public int chunksToPoolPerFrame;

    [HideInInspector]
    public int renderDistanceXZ;
    [HideInInspector]
    public int renderDistanceUp;
    [HideInInspector]
    public int renderDistanceDown;
    [HideInInspector]
    public bool chunkJobNeeded;

    /// <summary>
    /// Main-thread only; the Contains check in Update keeps each position in it at most once.
    /// </summary>
    Queue<Vector3> chunksToPool = new Queue<Vector3>();
    Vector3? playerChunk;

    void Awake()
    {
        current = this;
        // Only fields present in World.json are overwritten; the rest keep their inspector values.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(settingsPath + "World.json"), this);
        for (int i = 0; i < blocks.Length; i++)
        {
            blockByName.Add(blocks[i].name, blocks[i]);
            blockIDByName.Add(blocks[i].name, i);
        }

        COFPlayerData PD = new COFPlayerData();
        // Without a PlayerData.txt, the seed and render distances are COFPlayerData's defaults.
        if (FE.GetFiles(savesPath).Any(file => file.Name == "PlayerData.txt"))
            JsonUtility.FromJsonOverwrite(FE.Read(savesPath, "PlayerData.txt"), PD);
        seed = PD.seed;
        renderDistanceXZ = PD.renderDis.x;
        renderDistanceUp = PD.renderDis.y;
        renderDistanceDown = PD.renderDis.z;

        if (saveLoad && FE.GetFiles(savesPath).Any(file => file.Name == "ChunkPositons.txt"))
        {
            ChunkPositons saved = new ChunkPositons();
            JsonUtility.FromJsonOverwrite(FE.Read(savesPath, "ChunkPositons.txt"), saved);
            foreach (Vector3Int pos in saved.positions)
                chunkPositionsSaved.Add(pos);
        }

        // The tables are static and may hold an earlier scene's world.
        BlockGen.W = this;
        BlockGen.heightNoiseGen = new FastNoiseLite(seed);
        BlockGen.noiseByNameByColumn.Clear();
        BlockGen.noiseInfoByName.Clear();
        foreach (NoiseInfo noise in noises)
            BlockGen.noiseInfoByName.TryAdd(noise.name, noise);

        // Sorting by path fixes the order, and so each biome's index, whatever order the file
        // system lists them in.
        BlockGen.biomes = Directory.GetFiles(settingsPath + "Biomes").OrderBy(file => file).Select(file => ReadBiome(Path.GetFileNameWithoutExtension(file))).ToArray();
        // Keyed by the runtime class name of each created biome; two files yielding the same class
        // make ToDictionary throw.
        BlockGen.biomeByName = BlockGen.biomes.ToDictionary(biome => biome.GetType().Name);
        BlockGen.regions = new IRegion[] { aboveGround, underGround };
        foreach (IRegion region in BlockGen.regions)
            region.Start(BlockGen.biomes);

        BlockGen.structureByName.Clear();
        foreach (string file in Directory.GetFiles(settingsPath + "Structures"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            // Each structure file name must match a class name in the Voxel_World_Gen namespace.
            object structure = Activator.CreateInstance(Type.GetType("Voxel_World_Gen." + name));
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), structure);
            BlockGen.structureByName.TryAdd(name, (IStructure)structure);
        }
    }

    /// <summary>
    /// Makes the biome of that class and fills it from its settings file.
    /// </summary>
    public static IBiome ReadBiome(string name)
    {
        // Create is called on a fresh instance and its result, not that instance, is what gets
        // filled from the JSON.
        IBiome biome = ((IBiome)Activator.CreateInstance(Type.GetType("Voxel_World_Gen." + name))).Create();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(settingsPath + "Biomes/" + name + ".json"), biome);
        return biome;
    }

    bool InRange(Vector3 pos, Vector3 center)
    {
        // With size 16, an offset of (32, -16, 0) gives d = (2, -1, 0), in range when
        // renderDistanceXZ is at least 2 and renderDistanceDown at least 1.
        Vector3 d = (pos - center) / ChunkInfo.size;
        return Mathf.Abs(d.x) <= renderDistanceXZ && Mathf.Abs(d.z) <= renderDistanceXZ && d.y <= renderDistanceUp && d.y >= -renderDistanceDown;
    }

    void Update()
    {
        Vector3 center = ChunkInfo.chunkPosByGlobalPos(VoxelPlayerController.current.transform.position);
        // playerChunk starts null, so the first frame always builds the wanted set.
        if (playerChunk != center || chunkJobNeeded)
        {
            playerChunk = center;
            chunkJobNeeded = false;
            List<Vector3> needed = new List<Vector3>();
            for (int x = -renderDistanceXZ; x <= renderDistanceXZ; x++)
                for (int y = -renderDistanceDown; y <= renderDistanceUp; y++)
                    for (int z = -renderDistanceXZ; z <= renderDistanceXZ; z++)
                    {
                        Vector3 pos = center + new Vector3(x, y, z) * ChunkInfo.size;
                        if (!chunkByPos.ContainsKey(pos))
                            needed.Add(pos);
                    }
            // Ordering by distance makes the nearest chunks enter chunksNeeded, and so get
            // generated, first.
            foreach (Vector3 pos in needed.OrderBy(pos => Vector3.Distance(pos, center)))
            {
                // A pooled chunk keeps its GameObject and bag, so only new chunks need them
                // created.
                if (!chunkPool.TryTake(out Chunk chunk))
                {
                    chunk = new Chunk();
                    chunk.transform = new GameObject("Chunk", typeof(MeshFilter), typeof(MeshRenderer)).transform;
                    chunk.blocksWhileRendering = new ConcurrentBag<IDPosition>();
                }
                // TryAdd fails only if the position is already taken, and then the unused chunk
                // goes back to the pool.
                if (chunkByPos.TryAdd(pos, chunk))
                    chunksNeeded.Enqueue(pos);
                else
                    chunkPool.Add(chunk);
            }
            // Only rendered chunks are queued; one still generating is looked at again on a later
            // rebuild.
            foreach (KeyValuePair<Vector3, Chunk> pair in chunkByPos)
                if (pair.Value.rendered && !InRange(pair.Key, center) && !chunksToPool.Contains(pair.Key))
                    chunksToPool.Enqueue(pair.Key);
        }

        for (int i = 0; i < chunksToPoolPerFrame && chunksToPool.Count > 0; i++)
        {
            // Conditions are checked again here because the player may have moved since the
            // position was queued.
            Vector3 pos = chunksToPool.Dequeue();
            // A chunk whose job still runs, or that came back in range, stays.
            if (!chunkByPos.TryGetValue(pos, out Chunk chunk) || !chunk.rendered || InRange(pos, center) || chunkJobInfo.Any(info => info.job.P == pos))
                continue;
            if (saveLoad)
                SaveSystem.SaveChunk(chunk, pos);
            chunkByPos.TryRemove(pos, out _);
            chunk.Reset();
            // Cleared so that a reused chunk goes through block setup again.
            chunk.blockSettupDone = false;
            chunkPool.Add(chunk);
        }

        // At most chunksRenderPerFrame chunk jobs run at once.
        while (chunkJobInfo.Count < chunksRenderPerFrame && chunksNeeded.TryDequeue(out Vector3 pos))
        {
            // The entry may be gone by now, and then the position is dropped.
            if (!chunkByPos.TryGetValue(pos, out Chunk chunk))
                continue;
            // Placed before scheduling so that the GameObject already sits at its chunk origin
            // when the mesh arrives.
            chunk.transform.position = pos;
            InitializeChunkJob job = new InitializeChunkJob(pos);
            chunkJobInfo.Add(new ChunkJobInfo(job.Schedule(), job));
        }

        // Walking backwards lets RemoveAt drop entries without skipping the next one.
        for (int i = chunkJobInfo.Count - 1; i >= 0; i--)
        {
            ChunkJobInfo info = chunkJobInfo[i];
            if (!info.handle.IsCompleted)
                continue;
            chunkJobInfo.RemoveAt(i);
            // Complete is still needed after IsCompleted, so that the job system hands the job's
            // results back to the main thread.
            info.handle.Complete();
            // Mesh generation runs here on the main thread, after the worker job has finished.
            info.job.GenerateMesh(chunkByPos[info.job.P]);
        }

        // The count is taken once, so positions put back this frame wait for the next instead of
        // looping forever.
        for (int i = chunksToReRender.Count; i > 0 && chunksToReRender.TryDequeue(out Vector3 pos); i--)
        {
            if (chunkByPos.TryGetValue(pos, out Chunk chunk) && chunk.rendered)
                chunk.ReRender();
            else
                chunksToReRender.Enqueue(pos);
        }
    }

    public bool GetChunk(Vector3 pos, out Chunk chunk)
    {
        return chunkByPos.TryGetValue(ChunkInfo.chunkPosByGlobalPos(pos), out chunk);
    }

    /// <summary>
    /// The block at a global position: from its chunk when rendered, else as generation gives it.
    /// </summary>
    public int GetBlockID(Vector3 pos, FastNoiseLite noiseGen)
    {
        Vector3 chunkPos = ChunkInfo.chunkPosByGlobalPos(pos);
        if (chunkByPos.TryGetValue(chunkPos, out Chunk chunk) && chunk.rendered)
            return chunk.blockIDs[ChunkInfo.indexByLocalPos(pos - chunkPos)];
        List<IDPosition> structures = new List<IDPosition>();
        // Falls back to generation; the structure list it collects is not used.
        return BlockGen.BlockID(pos, noiseGen, ref structures);
    }
}

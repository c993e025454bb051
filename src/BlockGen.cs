/*
 * Turns a world position into a block ID. It samples named noise values, converts the height noise
 * into a terrain height and asks the chosen biome for the block. CreateNoiseByName builds the
 * noise map for one position, and near the surface it caches the two-dimensional values per (x, z)
 * column. BlockID passes that map and the derived height to BiomeToUse, then to the biome's
 * GetBlockID. All state here is static and must be filled before any call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections.Concurrent;
using Voxel_World_Gen;

public static class BlockGen
{
    public static Dictionary<string, IBiome> biomeByName = new Dictionary<string, IBiome>();
    public static ConcurrentDictionary<string, IStructure> structureByName = new ConcurrentDictionary<string, IStructure>();
    public static ConcurrentDictionary<string, World.NoiseInfo> noiseInfoByName = new ConcurrentDictionary<string, World.NoiseInfo>();

    /// <summary>
    /// Column cache keyed by (x, z); each value holds only that column's two-dimensional noises,
    /// and as a ConcurrentDictionary it can be shared by concurrent callers.
    /// </summary>
    public static ConcurrentDictionary<Vector2, Dictionary<string, float>> noiseByNameByColumn = new ConcurrentDictionary<Vector2, Dictionary<string, float>>();

    public static IRegion[] regions;
    public static IBiome[] biomes;
    public static FastNoiseLite heightNoiseGen;
    public static World W;

    public static Dictionary<string, float> CreateNoiseByName(Vector3 P, FastNoiseLite noiseGen)
    {
        Dictionary<string, float> noiseByName;
        // Positions above the surface height minus minDepthForAboveBiomes use the column cache,
        // while deeper ones compute every noise fresh below. "Height" must be registered in
        // noiseInfoByName for this check.
        if ((int)P.y > HeigthByNoise(GetNoise(new Vector3(P.x, 0, P.z), noiseGen, "Height")) - World.minDepthForAboveBiomes)
        {
            Vector2 column = new Vector2(P.x, P.z);
            if (!noiseByNameByColumn.TryGetValue(column, out noiseByName))
            {
                noiseByName = new Dictionary<string, float>();
                for (int i = 0; i < W.noises.Length; i++)
                {
                    if (W.noises[i].TwoD)
                    {
                        noiseByName.Add(W.noises[i].name, GetNoise(new Vector3(column.x, 0, column.y), noiseGen, W.noises[i].name));
                    }
                    
                }
                // A copy is cached; if another caller cached this column first, TryAdd returns
                // false and this call keeps its own values.
                noiseByNameByColumn.TryAdd(column, noiseByName.ToDictionary(entry => entry.Key, entry => entry.Value));
            }
            // A dictionary fetched from the cache is shared, so without this copy the 3D entries
            // added below would leak into it for every later position in the column.
            noiseByName = noiseByName.ToDictionary(entry => entry.Key, entry => entry.Value);
            for (int i = 0; i < W.noises.Length; i++)
            {
                if (!W.noises[i].TwoD)
                {
                    noiseByName.Add(W.noises[i].name, GetNoise(new Vector3(P.x, P.y, P.z), noiseGen, W.noises[i].name));
                }
            }
        }
        else
        {
            noiseByName = new Dictionary<string, float>();
            for (int i = 0; i < W.noises.Length; i++)
            {
                noiseByName.Add(W.noises[i].name, GetNoise(P, noiseGen, W.noises[i].name));
            }
        }

        return noiseByName;
    }


    public static int BlockID(Vector3 P, FastNoiseLite noiseGen, ref List<IDPosition> structures)
    {

        Dictionary<string, float> noiseByName = CreateNoiseByName(P, noiseGen);
        int height = HeigthByNoise(noiseByName["Height"]);
        return BiomeToUse(P, noiseGen, noiseByName, height).GetBlockID(P, noiseGen, noiseByName, height, ref structures);

    }

    public static IBiome BiomeToUse
        (Vector3 pos, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
    {
        IBiome biome = null;
        // Every non-null answer overwrites the last one while walking from the last region to the
        // first. The lowest-index region that returns a biome therefore wins, though all regions
        // are queried.
        for (int i = regions.Length - 1; i >= 0; i--)
        {
            IBiome regionBiome = regions[i].GetBiome(pos, noiseGen, noiseByName, height);

            if (regionBiome != null)
            {
                biome = regionBiome;
            }

        }

        // With no region match, cells below the terrain height fall back to "BaseUnder"; cells at
        // or above it return null.
        if (biome == null)
        {
            if((int)pos.y < height)
            {
                biome = biomeByName["BaseUnder"];
            }
            else
            {
                Debug.Log("Fuck fuck fuck");
            }
         
        }

        return biome;
    }

    public static int HeigthByNoise(float noise)
    {
        // dis ends as the last index whose maxNoise exceeds the noise, or the final step if none
        // does, and needs at least one step. With maxNoise 1, 0.5, 0 and maxHeight 100, 60, 20,
        // noise 0.3 gives dis 1 and t = InverseLerp(0, 0.5, 0.3) = 0.6, so the height is Lerp(20,
        // 60, 0.6) = 44.
        int dis = W.heightSteps.Length - 1;

        for (int i = 0; i < W.heightSteps.Length; i++)
        {
            if (W.heightSteps[i].maxNoise > noise)
            {
                dis = i;
            }
        }
        if (dis < W.heightSteps.Length - 1)
        {
            World.HeightStep heightData;
            World.HeightStep heightDataLast;
            heightData = W.heightSteps[dis + 1];
            heightDataLast = W.heightSteps[dis];
            return (int)Mathf.Lerp(heightData.maxHeight, heightDataLast.maxHeight, Mathf.InverseLerp(heightData.maxNoise, heightDataLast.maxNoise, noise));
        }
        // For the final step the height runs from 0 at noise -0.85 up to its maxHeight. With the
        // steps above, noise -0.2 gives t ≈ 0.76 and height 15, and InverseLerp clamps t to 0..1.
        return (int)Mathf.Lerp(0, (W.heightSteps[dis].maxHeight), Mathf.InverseLerp(-0.85f, W.heightSteps[dis].maxNoise, noise));
    }

    public static float GetNoise(Vector3 P, FastNoiseLite noiseGen, string name)
    {
        float scale = noiseInfoByName[name].scale;
        if (noiseInfoByName[name].TwoD)
        {
            // "Height" ignores the passed generator and the scale and samples heightNoiseGen at
            // raw x, z; other 2D noises ignore y.
            if (name == "Height")
            {
                return heightNoiseGen.GetNoise(P.x, P.z);
            }
            return noiseGen.GetNoise(P.x * scale, P.z * scale);
        }
        return noiseGen.GetNoise(P.x * scale, P.y * scale, P.z * scale);
    }


}

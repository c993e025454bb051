/*
 * Two region types map a position to one of their configured biomes by asking each biome in turn.
 * Start must run first: it matches the given biome instances to the names in requiredBiomes by
 * runtime type name and fills biomeByName. GetBiome then walks requiredBiomes in order, calling
 * UseHere on every entry. It returns the last biome that accepted, so later names take precedence
 * over earlier ones.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Voxel_World_Gen
{
    [Serializable]
    public class AboveGround : IRegion
    {
        public string[] requiredBiomes;
        /// <summary>
        /// Filled by Start. GetBiome throws if a required name was never matched.
        /// </summary>
        public Dictionary<string, IBiome> biomeByName = new Dictionary<string, IBiome>();
        public void Start(IBiome[] biomes)
        {
            foreach (var b in biomes)
            {
                foreach (var s in requiredBiomes)
                {
                    if (b.GetType().Name == s)
                    {
                        // Dictionary.Add throws if two biomes share a type name, or if a name
                        // appears twice in requiredBiomes.
                        biomeByName.Add(s, b);
                    }
                }
            }
            foreach (var s in requiredBiomes)
            {
                if (!biomeByName.ContainsKey(s))
                {
                    // A missing biome is only logged here; the failure shows up later, in
                    // GetBiome.
                    Debug.Log(GetType().Name + " Did not receive " + s);
                }
            }
        }
        public IBiome GetBiome(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // Positions below y -20 are not part of this region.
            if (P.y < -20f)
            {
                return null;
            }
            IBiome biome = null;
            for (int i = 0; i < requiredBiomes.Length; i++)
            {
                // There is no break, so every biome's UseHere runs. This matters for biomes that
                // write into noiseByName.
                if (biomeByName[requiredBiomes[i]].UseHere(P, noiseGen, noiseByName, height))
                {
                    biome = biomeByName[requiredBiomes[i]];
                }
            }
            return biome;
        }
    }
    [Serializable]
    public class UnderGround : IRegion
    {
        public static ConcurrentDictionary<Vector2, string> biomeIDByColumn = new ConcurrentDictionary<Vector2, string>();
        public string[] requiredBiomes;
        public Dictionary<string, IBiome> biomeByName = new Dictionary<string, IBiome>();
        public void Start(IBiome[] biomes)
        {
            foreach (var b in biomes)
            {
                foreach (var s in requiredBiomes)
                {
                    if (b.GetType().Name == s)
                    {
                        biomeByName.Add(s, b);
                    }
                }
            }
            foreach (var s in requiredBiomes)
            {
                if (!biomeByName.ContainsKey(s))
                {
                    Debug.Log(GetType().Name + " Did not receive " + s);
                }
            }
        }
        public IBiome GetBiome(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // Only positions deeper than World.minDepthForAboveBiomes below the surface are
            // handled here; shallower ones return null.
            if (P.y >= height - World.minDepthForAboveBiomes)
            {
                return null;
            }
            string biomeName = "null";
            for (int i = 0; i < requiredBiomes.Length; i++)
            {

                if (biomeByName[requiredBiomes[i]].UseHere(P, noiseGen, noiseByName, height))
                {
                    biomeName = requiredBiomes[i];
                }
            }
            return biomeByName[biomeName];
        }
    }
}

/*
 * Given the biomes at Start, GetBiome picks one biome for a position from noise and height.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    public interface IRegion
    {
        void Start(IBiome[] biomes);
        IBiome GetBiome(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height);
    }
}

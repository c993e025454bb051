/*
 * A biome's contract: CreateUI and ToJson serve the editor, UseHere tests a position, and
 * GetBlockID returns a block id while taking a list of structure blocks by reference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    public interface IBiome
    {
        IBiome Create();
        void CreateUI();
        string ToJson();
        bool UseHere(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height);
        int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures);
    }
}

/*
 * UseHere tests a position against named noise values and the surface height. GetBlockIDs lists
 * the blocks to place there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    public interface IStructure
    {
        bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height);
        IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height);
    }
}

/*
 * GetBlockIDs returns four leaf positions: P, its +x and +z neighbours, and the block above P. All
 * four get the id looked up from leafBlock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    /// <summary>
    /// A few leaves on the surface where the "Bush" noise reaches minNoise.
    /// </summary>
    [Serializable]
    public class Bush : IStructure
    {
        public float minNoise;
        public string leafBlock;

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            // Only the first block above the surface qualifies: with height 10, y 11 passes, and
            // so does y 11.7, because the cast truncates it to 11.
            return (int)P.y == height + 1 && noiseByName["Bush"] >= minNoise;
        }

        public IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            int leaf = World.current.blockIDByName[leafBlock];
            return new IDPosition[]
            {
                new IDPosition(P, leaf),
                new IDPosition(P + Vector3.right, leaf),
                new IDPosition(P + Vector3.forward, leaf),
                new IDPosition(P + Vector3.up, leaf)
            };
        }
    }
}

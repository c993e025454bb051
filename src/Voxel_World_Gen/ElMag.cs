using System;
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    /// <summary>
    /// A small pillar of the dark lands' metals, on the surface where the "ElMags" noise reaches
    /// minNoise; the metals repeat from the bottom up.
    /// </summary>
    [Serializable]
    public class ElMag : IStructure
    {
        public float minNoise;
        public string[] metalBlocks;
        public int height;

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            return (int)P.y == height + 1 && noiseByName["ElMags"] >= minNoise;
        }

        public IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            IDPosition[] blocks = new IDPosition[this.height];
            for (int y = 0; y < blocks.Length; y++)
                blocks[y] = new IDPosition(P + new Vector3(0, y, 0), World.current.blockIDByName[metalBlocks[y % metalBlocks.Length]]);
            return blocks;
        }
    }
}

/*
 * UseHere accepts the first block above the surface where the "Cacti" noise reaches minNoise.
 * GetBlockIDs then stacks the column upward from that spot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    /// <summary>
    /// A column of cactus blocks on the surface where the "Cacti" noise reaches minNoise.
    /// </summary>
    [Serializable]
    public class Cactus : IStructure
    {
        public float minNoise;
        public string cactusBlock;
        /// <summary>
        /// This is the column's length, not the surface height that the methods receive as their
        /// height parameter.
        /// </summary>
        public int height;

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            return (int)P.y == height + 1 && noiseByName["Cacti"] >= minNoise;
        }

        public IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // The method's height parameter hides this field, so this.height is needed. For
            // example, a field value of 3 at P fills P, P+up and P+2up.
            IDPosition[] blocks = new IDPosition[this.height];
            for (int y = 0; y < blocks.Length; y++)
                blocks[y] = new IDPosition(P + new Vector3(0, y, 0), World.current.blockIDByName[cactusBlock]);
            return blocks;
        }
    }
}

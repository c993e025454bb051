/*
 * Lists global positions with block ids: a wood trunk of trunkHeight blocks from P upward, then
 * two layers of leaves. The layer at trunkHeight-1 fills the square of side 2·crownRadius+1 around
 * the trunk's top block except its centre. The layer above keeps only the diamond where |x|+|z| ≤
 * crownRadius.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    /// <summary>
    /// A wood trunk under a crown of leaves, on the surface where the "Trees" noise reaches minNoise.
    /// </summary>
    [Serializable]
    public class Tree : IStructure
    {
        public float minNoise;
        public string woodBlock;
        public string leafBlock;
        public int trunkHeight;
        public int crownRadius;

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            return (int)P.y == height + 1 && noiseByName["Trees"] >= minNoise;
        }

        public IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            List<IDPosition> blocks = new List<IDPosition>();
            int wood = World.current.blockIDByName[woodBlock];
            int leaf = World.current.blockIDByName[leafBlock];
            for (int y = 0; y < trunkHeight; y++)
                blocks.Add(new IDPosition(P + new Vector3(0, y, 0), wood));
            // Example with crownRadius 1 and trunkHeight 4: y 3 gets 8 leaves around the top log,
            // y 4 gets 5 in a plus shape, for 17 blocks in all.
            for (int x = -crownRadius; x <= crownRadius; x++)
                for (int z = -crownRadius; z <= crownRadius; z++)
                    for (int y = trunkHeight - 1; y <= trunkHeight; y++)
                        if (y < trunkHeight ? x != 0 || z != 0 : Math.Abs(x) + Math.Abs(z) <= crownRadius)
                            blocks.Add(new IDPosition(P + new Vector3(x, y, z), leaf));
            return blocks.ToArray();
        }
    }
}

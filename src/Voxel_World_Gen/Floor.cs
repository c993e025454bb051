/*
 * Builds a thin floor layer from y -120 to -100 inclusive, choosing between two block names from
 * the shared "Height" noise value. It has no tuning fields, so CreateUI adds nothing and ToJson
 * has no fields to write.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Voxel_World_Gen;
namespace Voxel_World_Gen
{
    [Serializable]
    public class Floor : IBiome
    {
        public IBiome Create()
        {
            return new Floor();
        }

        public void CreateUI()
        {

        }
        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }
        public bool UseHere(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // Void takes only y below -120, so the two never overlap. At y -100, however,
            // BlueIgneous also accepts, and the region's list order decides which biome wins.
            if (P.y < -120f || P.y > -100f)
            {
                return false;
            }
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            int blockID;
            // Height noise above -0.5 gives Lava Rock; anything else gives Onyx.
            if (noiseByName["Height"] > -0.5f)
            {
                blockID = World.current.blockIDByName["Lava Rock"];
            }
            else
            {
                blockID = World.current.blockIDByName["Onyx"];
            }
            return blockID;
        }
    }
}

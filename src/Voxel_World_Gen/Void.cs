/*
 * The deepest layer, below y -120, made of onyx with diamond ore where a scaled noise sample
 * passes a threshold. It is hollowed out wherever the shared "Caves" noise reaches blockMin.
 * CreateUI binds three input fields to the tuning values, and ToJson serialises them.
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
    public class Void : IBiome
    {
        /// <summary>
        /// Cave noise below this value is solid; at or above it the cell is air.
        /// </summary>
        public float blockMin;
        public float diamondScale;
        public float diamondMin;
        public IBiome Create()
        {
            return new Void();
        }

        public void CreateUI()
        {

            // Each edit reparses the text. float.Parse throws on text that is not a number, and
            // the field then keeps its previous value.
            TMP_InputField BlockMinInput = CreateUIHelper.NumberInputField("Place Block Min Noise", blockMin);
            BlockMinInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                blockMin = float.Parse(BlockMinInput.text);
            };




            TMP_InputField BigScaleInput = CreateUIHelper.NumberInputField("Diamond Noise Scale", diamondScale);
            BigScaleInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                diamondScale = float.Parse(BigScaleInput.text);
            };
            TMP_InputField BigMinInput = CreateUIHelper.NumberInputField("Diamond Noise Min", diamondMin);
            BigMinInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                diamondMin = float.Parse(BigMinInput.text);
            };
        }
        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }
        public bool UseHere(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // y -120 itself belongs to Floor, which accepts -120 to -100.
            if (P.y >= -120f)
            {
                return false;
            }
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            // Sampled before the cave test, so it is computed even for air cells.
            float diamondNoise = noiseGen.GetNoise(P.x * diamondScale, P.y * diamondScale, P.z * diamondScale);
            int blockID;
            if (noiseByName["Caves"] < blockMin)
            {
                // Example: cave noise 0.1 under blockMin 0.3 and diamond noise 0.8 over diamondMin
                // 0.7 give Diamond Ore. A diamond noise of 0.5 would give Onyx instead.
                if (diamondNoise > diamondMin)
                {
                    blockID = World.current.blockIDByName["Diamond Ore"];
                }
                else
                {
                    blockID = World.current.blockIDByName["Onyx"];
                }

            }
            else
            {
                blockID = (int)BlockType.Air;
            }
            return blockID;
        }
    }
}

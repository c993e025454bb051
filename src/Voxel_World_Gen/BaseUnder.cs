/*
 * Fills the deep underground with stone and ores, carved out by the shared "Caves" noise value.
 * UseHere accepts every position, so the region that asks it decides whether this biome is chosen.
 * GetBlockID first decides between solid and air from the cave noise. For solid cells it picks an
 * ore by sampling the given noise generator at the position scaled by each ore's own scale.
 * CreateUI binds one input field to each tuning field, and ToJson writes those public fields out.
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
    public class BaseUnder : IBiome
    {
        /// <summary>
        /// Cave noise below this value is solid rock; at or above it the cell is air.
        /// </summary>
        public float blockMin;
        public float coalScale;
        public float coalMin;

        /// <summary>
        /// Inclusive upper y limit, shared by the carbon and iron checks.
        /// </summary>
        public int ironMaxHeight;
        public float ironScale;
        public float ironMin;

        public float carbonScale;
        public float carbonMin;

        /// <summary>
        /// Returns a new instance with every tuning field at zero, not a copy of this instance's
        /// settings.
        /// </summary>
        public IBiome Create()
        {
            return new BaseUnder();
        }

        public void CreateUI()
        {

            TMP_InputField BlockMinInput = CreateUIHelper.NumberInputField("Place Block Min Noise", blockMin);
            // Each handler parses the whole field text on every edit. float.Parse and int.Parse
            // throw on text that is not a number, so the assignment is skipped and the field keeps
            // its old value.
            BlockMinInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                blockMin = float.Parse(BlockMinInput.text);
            };




            TMP_InputField CoalInput = CreateUIHelper.NumberInputField("Coal Noise Scale", coalScale);
            CoalInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                coalScale = float.Parse(CoalInput.text);
            };
            TMP_InputField CoalMinInput = CreateUIHelper.NumberInputField("Coal Noise Min", coalMin);
            CoalMinInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                coalMin = float.Parse(CoalMinInput.text);
            };

            TMP_InputField IMHInput = CreateUIHelper.NumberInputField("Iron Max Height", ironMaxHeight);
            IMHInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                ironMaxHeight = int.Parse(IMHInput.text);
            };

            TMP_InputField IScaleInput = CreateUIHelper.NumberInputField("Iron Noise Scale", ironScale);
            IScaleInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                ironScale = float.Parse(IScaleInput.text);
            };
            TMP_InputField IMinInput = CreateUIHelper.NumberInputField("Iron Noise Min", ironMin);
            IMinInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                ironMin = float.Parse(IMinInput.text);
            };

            TMP_InputField CarbonInputField = CreateUIHelper.NumberInputField("Carbon Noise Scale", carbonScale);
            CarbonInputField.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                carbonScale = float.Parse(CarbonInputField.text);
            };
            TMP_InputField carbonInputMin = CreateUIHelper.NumberInputField("Carbon Noise Min", carbonMin);
            carbonInputMin.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                carbonMin = float.Parse(carbonInputMin.text);
            };
        }
        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }
        /// <summary>
        /// Accepts every position, so this biome never filters anything out by itself.
        /// </summary>
        public bool UseHere(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            // The caller must have stored "Caves" in the dictionary beforehand, because a missing
            // key throws here.
            float caveNoise = noiseByName["Caves"];

            int blockID;
            if (caveNoise < blockMin)
            {
                // Ores are tried in the order carbon, iron, coal, so carbon wins wherever several
                // noises pass. Example: P.y 10, ironMaxHeight 20, carbon noise 0.1 under carbonMin
                // 0.4, and iron noise 0.6 over ironMin 0.5 give Iron Ore. Coal has no height
                // limit.
                if (P.y <= ironMaxHeight && noiseGen.GetNoise(P.x * carbonScale, P.y * carbonScale, P.z * carbonScale) > carbonMin)
                {
                    blockID = World.current.blockIDByName["Carbon"];
                }
                else if (P.y <= ironMaxHeight && noiseGen.GetNoise(P.x * ironScale, P.y * ironScale, P.z * ironScale) > ironMin)
                {
                    blockID = World.current.blockIDByName["Iron Ore"];
                }
                else if (noiseGen.GetNoise(P.x * coalScale, P.y * coalScale, P.z * coalScale) > coalMin)
                {
                    blockID = World.current.blockIDByName["Coal Ore"];
                }
                else
                {
                    // Plain stone is used when no ore noise passes its threshold.
                    blockID = (int)BlockType.STONE;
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

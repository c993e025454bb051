/*
 * Places bands of blue igneous stone, cut by caves, with light blocks in the gaps, inside a height
 * window underground. UseHere both filters the position and stores its own noise sample under
 * "BlueIgneous" in the shared dictionary. GetBlockID reads that entry back, so it must only be
 * called after UseHere returned true for the same position and dictionary. CreateUI binds input
 * fields to the tuning values, and ToJson serialises them.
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
    public class BlueIgneous : IBiome
    {
        /// <summary>
        /// Cave threshold inside the stone band: cave noise at or above it turns the band into air.
        /// </summary>
        public float blockMinBaseUnder;

        /// <summary>
        /// Stone is placed only where the biome noise lies strictly between blockMin and blockMax.
        /// </summary>
        public float blockMin;
        public float blockMax;
        public int maxHeight;

        public float noiseScale;
        public float noiseMin;

        /// <summary>
        /// Biome noise at or above this value lets light blocks appear outside the stone band.
        /// </summary>
        public float lightBiomeMin;
        public float lightnoiseScale;
        public float lightnoiseMin;
        public IBiome Create()
        {
            return new BlueIgneous();
        }

        public void CreateUI()
        {

            TMP_InputField BlockMinInputBU = CreateUIHelper.NumberInputField("Base Under Place Block Min Noise", blockMinBaseUnder);
            BlockMinInputBU.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                blockMinBaseUnder = float.Parse(BlockMinInputBU.text);
            };

            TMP_InputField BlockMinInput = CreateUIHelper.NumberInputField("Place Block Min Noise", blockMin);
            BlockMinInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                blockMin = float.Parse(BlockMinInput.text);
            };
            TMP_InputField BlockMaxInput = CreateUIHelper.NumberInputField("Place Block Max Noise", blockMax);
            BlockMaxInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                blockMax = float.Parse(BlockMaxInput.text);
            };




            TMP_InputField BigMaxHeightInput = CreateUIHelper.NumberInputField("Max Height", maxHeight);
            BigMaxHeightInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                maxHeight = int.Parse(BigMaxHeightInput.text);
            };

            TMP_InputField BigScaleInput = CreateUIHelper.NumberInputField("Noise Scale", noiseScale);
            BigScaleInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                noiseScale = float.Parse(BigScaleInput.text);
            };
            TMP_InputField BigMinInput = CreateUIHelper.NumberInputField("Noise Min", noiseMin);
            BigMinInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                noiseMin = float.Parse(BigMinInput.text);
            };

            TMP_InputField LightBiomeMinNoise = CreateUIHelper.NumberInputField("Light Biome Noise Min", lightBiomeMin);
            LightBiomeMinNoise.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                lightBiomeMin = float.Parse(LightBiomeMinNoise.text);
            };

            TMP_InputField LightScale = CreateUIHelper.NumberInputField("Light Noise Scale", lightnoiseScale);
            LightScale.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                lightnoiseScale = float.Parse(LightScale.text);
            };
            TMP_InputField LightMin = CreateUIHelper.NumberInputField("Light Noise Min", lightnoiseMin);
            LightMin.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                lightnoiseMin = float.Parse(LightMin.text);
            };
        }
        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }
        /// <summary>
        /// The accepted window is y from -100 up to maxHeight, both inclusive.
        /// </summary>
        public bool UseHere(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            if (P.y > maxHeight || P.y < -100f)
            {
                return false;
            }
            // Dictionary.Add throws if the key is already present. The dictionary passed in must
            // therefore not yet hold a "BlueIgneous" entry for this position.
            noiseByName.Add("BlueIgneous", noiseGen.GetNoise(P.x * noiseScale, P.y * noiseScale, P.z * noiseScale));
            // Together with the window check, this means an accepted position always has biome
            // noise at or above noiseMin.
            if (noiseByName["BlueIgneous"] < noiseMin)
            {
                return false;
            }
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            int blockID;
            // Example: with blockMin 0.2 and blockMax 0.6, a biome noise of 0.4 falls in the band
            // and gives stone unless cave noise reaches blockMinBaseUnder. A noise of 0.7 with
            // lightBiomeMin 0.65 skips the band and goes on to the light check.
            if (noiseByName["BlueIgneous"] > blockMin && noiseByName["BlueIgneous"] < blockMax)
            {
                if (noiseByName["Caves"] >= blockMinBaseUnder)
                {
                    blockID = (int)BlockType.Air;
                }
                else
                {
                    blockID = World.current.blockIDByName["Blue Igneous Stone"];
                }
            }
            else if (noiseByName["BlueIgneous"] >= lightBiomeMin && noiseGen.GetNoise(P.x * lightnoiseScale, P.y * lightnoiseScale, P.z * lightnoiseScale) > lightnoiseMin)
            {
                // Light needs two things: the biome noise at or above lightBiomeMin, and a
                // separate sample at lightnoiseScale above lightnoiseMin.
                blockID = World.current.blockIDByName["Light"];
            }
            else
            {
                // Everything else inside the biome's window is air.
                blockID = (int)BlockType.Air;
            }
            return blockID;
        }
    }
}

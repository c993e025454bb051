/*
 * A high-ground surface biome, chosen where the shared "Height" noise reaches minHeight. It fills
 * the top World.minDepthForAboveBiomes layers under the surface with a configurable block, places
 * copper ore where its own noise passes, and leaves air where "Caves" noise is above 0.5.
 * GetBlockID repeats the depth test from UseHere, so anything below that band comes back as air.
 * CreateUI binds inputs and sliders to the tuning fields, and ToJson serialises them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Voxel_World_Gen;
namespace Voxel_World_Gen
{
    [Serializable]
    public class Mountain : IBiome
    {
        /// <summary>
        /// Block name looked up in blockIDByName; an unknown name throws at generation time.
        /// </summary>
        public string dryBlock;
        public float minHeight;
        public float copperNoiseScale;
        public float copperNoiseMin;
        public IBiome Create()
        {
            return new Mountain();
        }


        public void CreateUI()
        {


            TMP_InputField BlockInput = CreateUIHelper.StringInputField("Lower Block", dryBlock);
            BlockInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                dryBlock = BlockInput.text;
            };
            // Child 2 of the slider transform holds the Slider, and child 1 holds the label, which
            // is refreshed with the new value.
            Transform minNoise = CreateUIHelper.NoiseSlider("Min Height Noise", minHeight);
            minNoise.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                minHeight = minNoise.GetChild(2).GetComponent<Slider>().value;
                minNoise.GetChild(1).GetComponent<TMP_Text>().text = (minHeight).ToString();
            };
            TMP_InputField CopperScale = CreateUIHelper.NumberInputField("Copper Noise Scale", copperNoiseScale);
            CopperScale.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                copperNoiseScale = float.Parse(CopperScale.text);
            };
            Transform copperNoise = CreateUIHelper.NoiseSlider("Min Copper Noise", copperNoiseMin);
            copperNoise.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                copperNoiseMin = copperNoise.GetChild(2).GetComponent<Slider>().value;
                copperNoise.GetChild(1).GetComponent<TMP_Text>().text = (copperNoiseMin).ToString();
            };
        }
        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }
        public bool UseHere(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // Example: height 50 and minDepthForAboveBiomes 8 reject y 42 and below, leaving y 43
            // and up.
            if ((int)P.y <= height - World.minDepthForAboveBiomes)
            {
                return false;
            }
            if (noiseByName["Height"] < minHeight)
            {
                return false;
            }
            return true;
        }
        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            int blockID;
            int y = (int)P.y;

            blockID = (int)BlockType.Air;

            if (y > height - World.minDepthForAboveBiomes)
            {
                // Air is set above the surface and inside caves. This is checked before copper, so
                // ore never fills a cave.
                if (y > height || noiseByName["Caves"] > 0.5f)
                {
                    blockID = (int)BlockType.Air;
                }
                else if (noiseGen.GetNoise(P.x * copperNoiseScale, P.y * copperNoiseScale, P.z * copperNoiseScale) > copperNoiseMin)
                {
                    // Copper needs its 3D noise at copperNoiseScale to exceed copperNoiseMin;
                    // otherwise the band uses dryBlock.
                    blockID = World.current.blockIDByName["Copper Ore"];
                }
                else
                {
                    blockID = World.current.blockIDByName[dryBlock];
                }
            }




            return blockID;
        }

    }
}

/*
 * A surface biome that selects itself from moisture, heat and height noise. It builds a layered
 * ground of mud and a configurable wet block, tree trunks from two-dimensional noise, a fixed leaf
 * band, and bushes handed back as structures. UseHere reads "Moisture", "Heat" and "Height" from
 * the shared dictionary and compares them with World.current.heightSteps. GetBlockID returns one
 * block ID per position and may append extra bush blocks to the caller's structures list. The
 * string fields name blocks that are looked up in World.current.blockIDByName at generation time,
 * so an unknown name only fails then.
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
    public class Jungle : IBiome
    {
        /// <summary>
        /// Each block name is used as a key into blockIDByName, which throws on a name it does not
        /// hold.
        /// </summary>
        public string wetBlock;
        public string woodBlock;
        public string leafBlock;
        /// <summary>
        /// Extra layers of ground below the surface, added on top of World.minDepthForAboveBiomes.
        /// </summary>
        public int blockDepth;

        /// <summary>
        /// Inclusive moisture and heat windows, tested in UseHere.
        /// </summary>
        public float maxMoisture;
        public float minMoisture;

        public float maxHeat;
        public float minHeat;

        public float mudScale;
        public float mudMinNoise;

        public float treeScale;
        public float treeMinNoise;

        public float bushScale;
        public float bushMinNoise;

        public IBiome Create()
        {
            return new Jungle();
        }
        public void CreateUI()
        {


            TMP_InputField BlockInput = CreateUIHelper.StringInputField("Wet Block", wetBlock);
            BlockInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                wetBlock = BlockInput.text;
            };
            TMP_InputField BlockDepthInput = CreateUIHelper.NumberInputField("Block Depth", blockDepth);
            BlockDepthInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                blockDepth = int.Parse(BlockDepthInput.text);
            };
            // The NoiseSlider transform is expected to hold the label text at child 1 and the
            // Slider at child 2. The handler copies the slider value into the field and echoes it
            // into the label.
            Transform maxNoise = CreateUIHelper.NoiseSlider("Max Moisture Noise", maxMoisture);
            maxNoise.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                maxMoisture = maxNoise.GetChild(2).GetComponent<Slider>().value;
                maxNoise.GetChild(1).GetComponent<TMP_Text>().text = (maxMoisture).ToString();
            };
            Transform minNoise = CreateUIHelper.NoiseSlider("Min Moisture Noise", minMoisture);
            minNoise.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                minMoisture = minNoise.GetChild(2).GetComponent<Slider>().value;
                minNoise.GetChild(1).GetComponent<TMP_Text>().text = (minMoisture).ToString();
            };

            Transform maxHeatNoise = CreateUIHelper.NoiseSlider("Max Heat Noise", maxHeat);
            maxHeatNoise.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                maxHeat = maxHeatNoise.GetChild(2).GetComponent<Slider>().value;
                maxHeatNoise.GetChild(1).GetComponent<TMP_Text>().text = (maxHeat).ToString();
            };
            Transform minHeatNoise = CreateUIHelper.NoiseSlider("Min Heat Noise", minHeat);
            minHeatNoise.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                minHeat = minHeatNoise.GetChild(2).GetComponent<Slider>().value;
                minHeatNoise.GetChild(1).GetComponent<TMP_Text>().text = (minHeat).ToString();
            };

            TMP_InputField MudScale = CreateUIHelper.NumberInputField("Mud Noise Scale", mudScale);
            MudScale.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                mudScale = float.Parse(MudScale.text);
            };
            Transform mudNoise = CreateUIHelper.NoiseSlider("Min Mud Noise", mudMinNoise);
            mudNoise.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                mudMinNoise = mudNoise.GetChild(2).GetComponent<Slider>().value;
                mudNoise.GetChild(1).GetComponent<TMP_Text>().text = (mudMinNoise).ToString();
            };

            TMP_InputField WoodBlockInput = CreateUIHelper.StringInputField("Tree log Block", woodBlock);
            WoodBlockInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                woodBlock = WoodBlockInput.text;
            };
            TMP_InputField TreeScale = CreateUIHelper.NumberInputField("Tree Noise Scale", treeScale);
            TreeScale.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                treeScale = float.Parse(TreeScale.text);
            };
            Transform treeNoise = CreateUIHelper.NoiseSlider("Min Tree Noise", treeMinNoise);
            treeNoise.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                treeMinNoise = treeNoise.GetChild(2).GetComponent<Slider>().value;
                treeNoise.GetChild(1).GetComponent<TMP_Text>().text = (treeMinNoise).ToString();
            };

            TMP_InputField LeafBlockInput = CreateUIHelper.StringInputField("Leaf Block", leafBlock);
            LeafBlockInput.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                leafBlock = LeafBlockInput.text;
            };
            TMP_InputField BushScale = CreateUIHelper.NumberInputField("Bush Noise Scale", bushScale);
            BushScale.transform.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                bushScale = float.Parse(BushScale.text);
            };
            Transform bushNoise = CreateUIHelper.NoiseSlider("Min Bush Noise", bushMinNoise);
            bushNoise.GetComponent<UIEvent>().editHappend += (Transform t) =>
            {
                bushMinNoise = bushNoise.GetChild(2).GetComponent<Slider>().value;
                bushNoise.GetChild(1).GetComponent<TMP_Text>().text = (bushMinNoise).ToString();
            };
        }
        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }
        public bool UseHere(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // Example: height 60, minDepthForAboveBiomes 5 and blockDepth 3 reject y 52 and below.
            // The biome then covers y 53 upwards with no upper limit.
            if ((int)P.y <= height - (World.minDepthForAboveBiomes + blockDepth))
            {
                return false;
            }
            if (noiseByName["Moisture"] > maxMoisture || noiseByName["Moisture"] < minMoisture)
            {
                return false;
            }
            if (noiseByName["Heat"] > maxHeat || noiseByName["Heat"] < minHeat)
            {
                return false;
            }
            // Height noise above the maxNoise of heightSteps[1] rejects the position.
            if (noiseByName["Height"] > World.current.heightSteps[1].maxNoise)
            {
                return false;
            }
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            int blockID;
            int y = (int)P.y;

            // Stays stone only if none of the branches below applies.
            blockID = (int)BlockType.STONE;

            // This check runs first, so every position in this biome with y from 76 to 80 becomes
            // the leaf block, whether it is above ground or in the ground. The only exception is
            // when the trunk check further down replaces it.
            if (y > 75 && y <= 80)
            {
                blockID = World.current.blockIDByName[leafBlock];
            }
            else if (y > height)
            {
                blockID = (int)BlockType.Air;
            }
            else if (y > height - World.minDepthForAboveBiomes - blockDepth)
            {
                // Mud can appear only in the top three layers, y from height - 2 to height, and
                // only where its noise reaches mudMinNoise. The rest of the surface band is the
                // wet block.
                if (y > height - 3 && noiseGen.GetNoise(P.x * mudScale, P.y * mudScale, P.z * mudScale) >= mudMinNoise)
                {
                    blockID = World.current.blockIDByName["Mud"];
                }
                else
                {
                    blockID = World.current.blockIDByName[wetBlock];
                }
            }

            // Tree noise is sampled in 2D on x and z, so a passing column turns every y from
            // height - 1 up to 77 into wood. This overrides leaves, ground and air set above.
            // Example: height 70 gives a trunk from 69 to 77, with leaves from 78 to 80 above it.
            // No trunk forms once height - 1 exceeds 77.
            if (y >= height - 1 && y <= 77 && noiseGen.GetNoise(P.x * treeScale, P.z * treeScale) >= treeMinNoise)
            {
                blockID = World.current.blockIDByName[woodBlock];
            }
            else if (blockID == 0 && y == height + 1 && noiseGen.GetNoise(P.x * bushScale, P.y * bushScale, P.z * bushScale) >= bushMinNoise)
            {
                // A bush starts one block above the surface, where the chosen ID is 0 and no trunk
                // was placed. The returned ID stays 0, and the bush's own block positions are
                // appended to structures for the caller to place.
                var Bush = BlockGen.structureByName["Bush"];
                IDPosition[] bushBlocks = Bush.GetBlockIDs(P, noiseGen, noiseByName, height);
                for (int i = 0; i < bushBlocks.Length; i++)
                {
                    structures.Add(bushBlocks[i]);
                }
            }

            return blockID;
        }
    }
}

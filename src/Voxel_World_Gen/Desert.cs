using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Voxel_World_Gen {
	// The biome of the desert
	public class Desert : IBiome {
		// what the top is made of
		public string topBlock;
		// how many of the top block there is before other blocks get added under it
		public int TBDepth;
		// the scale that should be used for the cacti noise
		public float cactiScale;
		// the scale that should be used for the cacti region noise
		public float cactiRegionScale;
		// the minimum noise value needed for the cacti to get added
		public float minCatiRegion;


		// crates an new version of the desert biome
		public IBiome Create() {
			return new Desert();
		}

		// crates the UI for this biome
		public void CreateUI() {
			// top block
			TMP_InputField TBD = CreateUIHelper.StringInputField("Top Block", topBlock);
			TBD.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				topBlock = TBD.text;
			};
			// block depth
			TMP_InputField BBD = CreateUIHelper.NumberInputField("Block Depth", TBDepth);
			BBD.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				TBDepth = int.Parse(BBD.text);
			};
			// cacti scale
			TMP_InputField CNS = CreateUIHelper.NumberInputField("Cacti Noise Scale", cactiScale);
			CNS.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				cactiScale = float.Parse(CNS.text);
			};
			// cacti region noise scale
			TMP_InputField CRNS = CreateUIHelper.NumberInputField("Cacti Region Noise Scale", cactiRegionScale);
			CRNS.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				cactiRegionScale = float.Parse(CRNS.text);
			};
			// cacti region min
			TMP_InputField MCR = CreateUIHelper.NumberInputField("Min Cacti Region Noise", minCatiRegion);
			MCR.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				minCatiRegion = float.Parse(MCR.text);
			};
		}

		// converts this biome to json
		public string ToJson() {
			return JsonUtility.ToJson(this, true);
		}

		// returns if this can be used here or not
		public bool UseHere(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height) {
			// makes sure the value for TBDepth is at least the min
			if(TBDepth < World.minDepthForAboveBiomes) { TBDepth = World.minDepthForAboveBiomes; }
			// if this biome is too high to go in
			if(noiseByName["Height"] > World.current.heightSteps[1].maxNoise) { return false; }
			// Only the top TBDepth layers qualify. Unlike the other biomes, Desert applies no
			// moisture or heat limits.
			if((int)P.y <= height - TBDepth) { return false; }
			return true;
		}

		// returns the id of the block to use here
		public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures) {

			float caveNoise = noiseByName["Caves"];
			// true blockID
			int blockID = 0;

			int y = (int)P.y;
			// only check the block type if within the top block depth
			if(y > height - TBDepth) {
				// the block is at the height
				if(y > height || caveNoise > 0.5f) {
					// Air is placed above the surface and wherever the cave noise is above 0.5.
					// The structure check below skips the cave case.
					blockID = 0;
				} else {
					blockID = World.current.blockIDByName[topBlock];
				}
			}

			// adds things on top
			if(blockID == 0 && caveNoise <= 0.5f) {
				// the values of the noises
				float cactiRegionNoise = noiseGen.GetNoise(P.x * cactiRegionScale, P.y * cactiRegionScale, P.z * cactiRegionScale);
				// only continues if the cactus has the chance to spawn here
				if(cactiRegionNoise >= minCatiRegion) {
					// The region noise is checked first, so the cactus noise is only computed
					// inside regions at or above minCatiRegion.
					var cactus = BlockGen.structureByName["Cactus"];
					float cactiNoise = noiseGen.GetNoise(P.x * cactiScale, P.y * cactiScale, P.z * cactiScale);
					// makes sure there is something in the dictionary
					if(!noiseByName.TryAdd("Cacti", cactiNoise)) {
						noiseByName["Cacti"] = cactiNoise;
					}
					// only continues if it has the chance to be used here
					if(cactus.UseHere(P, noiseByName, height)) {
						var blocks = cactus.GetBlockIDs(P, noiseGen, noiseByName, height);
						for(int i = 0; i < blocks.Length; i++) {
							structures.Add(blocks[i]);
						}
					}
				}
			}

			return blockID;
		}
	}
}

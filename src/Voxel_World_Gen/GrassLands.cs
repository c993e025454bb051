using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Voxel_World_Gen {
	// The biome of the grass lands
	public class GrassLands : IBiome {
		// the block on the top meant for conditions
		public string organicBlock = "";
		// the block below the top meant for conditions
		public string topSoilBlock = "";
		// the block used before the parent block but after the top soil
		public string richBlock = "";
		// the groups block meant for conditions
		public string parentBlock = "";
		// how many blocks down can still be parent block
		public int parentBlockDepth;

		// the max level of moisture that is needed
		public float maxMoisture;
		// the min level of moisture that is needed
		public float minMoisture;
		// the max level of heat that is needed
		public float maxHeat;
		// the min level of heat that is needed
		public float minHeat;

		// the scale that should be used for the tree noise
		public float treeScale;
		// the scale that should be used for the bush noise
		public float bushScale;

		// the scale of the water noise
		public float waterNoiseScale;
		// the noise value needed for any water to spawn
		public float waterNoiseMin;
		// the noise value needed for full water to spawn under the second to top block
		public float waterNoiseMax;
		// the max depth of water
		public int waterDepth;

		// the scale that should be used for the granite noise
		public float graniteNoiseScale;
		// the noise value needed for granite to spawn
		public float graniteNoiseMin;
		// the scale that should be used for the gravel noise
		public float gravelNoiseScale;
		// the noise value needed for gravel to spawn
		public float gravelNoiseMin;

		// crates an new version of the grass land biome
		public IBiome Create() {
			return new GrassLands();
		}

		// crates the UI for this Biome
		public void CreateUI() {
			// organic block
			TMP_InputField OB = CreateUIHelper.StringInputField("Organic Block", organicBlock);
			OB.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				organicBlock = OB.text;
			};
			// top soil block
			TMP_InputField AB = CreateUIHelper.StringInputField("Top Soil Block", topSoilBlock);
			AB.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				topSoilBlock = AB.text;
			};
			// rich block
			TMP_InputField BB = CreateUIHelper.StringInputField("Rich Block", richBlock);
			BB.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				richBlock = BB.text;
			};
			// parentBlock
			TMP_InputField CB = CreateUIHelper.StringInputField("Parent Block", parentBlock);
			CB.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				parentBlock = CB.text;
			};
			// parentBlockDepth
			TMP_InputField CBD = CreateUIHelper.NumberInputField("Parent Depth", parentBlockDepth);
			CBD.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				parentBlockDepth = int.Parse(CBD.text);
			};
			// max moisture
			Transform maxMN = CreateUIHelper.NoiseSlider("Max Moisture Noise", maxMoisture);
			maxMN.GetComponent<UIEvent>().editHappend += (Transform t) => {
				maxMoisture = maxMN.GetChild(2).GetComponent<Slider>().value;
				maxMN.GetChild(1).GetComponent<TMP_Text>().text = maxMoisture.ToString();
			};
			// min moisture
			Transform minMN = CreateUIHelper.NoiseSlider("Min Moisture Noise", minMoisture);
			minMN.GetComponent<UIEvent>().editHappend += (Transform t) => {
				minMoisture = minMN.GetChild(2).GetComponent<Slider>().value;
				minMN.GetChild(1).GetComponent<TMP_Text>().text = minMoisture.ToString();
			};
			// max heat
			Transform maxHN = CreateUIHelper.NoiseSlider("Max Heat Noise", maxHeat);
			maxHN.GetComponent<UIEvent>().editHappend += (Transform t) => {
				maxHeat = maxHN.GetChild(2).GetComponent<Slider>().value;
				maxHN.GetChild(1).GetComponent<TMP_Text>().text = maxHeat.ToString();
			};
			// min heat
			Transform minHN = CreateUIHelper.NoiseSlider("Min Heat Noise", minHeat);
			minHN.GetComponent<UIEvent>().editHappend += (Transform t) => {
				minHeat = minHN.GetChild(2).GetComponent<Slider>().value;
				minHN.GetChild(1).GetComponent<TMP_Text>().text = minHeat.ToString();
			};

			// tree scale
			TMP_InputField TNS = CreateUIHelper.NumberInputField("Tree Noise Scale", treeScale);
			TNS.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				treeScale = float.Parse(TNS.text);
			};
			// bush scale
			TMP_InputField BNS = CreateUIHelper.NumberInputField("Bush Noise Scale", bushScale);
			BNS.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				bushScale = float.Parse(BNS.text);
			};
			// water scale
			TMP_InputField waterNS = CreateUIHelper.NumberInputField("Water Noise Scale", waterNoiseScale);
			waterNS.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				waterNoiseScale = float.Parse(waterNS.text);
			};
			// min water noise
			Transform waterNM = CreateUIHelper.NoiseSlider("Min Water Noise", waterNoiseMin);
			waterNM.GetComponent<UIEvent>().editHappend += (Transform t) => {
				waterNoiseMin = waterNM.GetChild(2).GetComponent<Slider>().value;
				waterNM.GetChild(1).GetComponent<TMP_Text>().text = waterNoiseMin.ToString();
			};
			// max water noise
			Transform waterNMX = CreateUIHelper.NoiseSlider("Max Water Noise", waterNoiseMax);
			waterNMX.GetComponent<UIEvent>().editHappend += (Transform t) => {
				waterNoiseMax = waterNMX.GetChild(2).GetComponent<Slider>().value;
				waterNMX.GetChild(1).GetComponent<TMP_Text>().text = waterNoiseMax.ToString();
			};
			// water depth
			TMP_InputField waterD = CreateUIHelper.NumberInputField("Max Water Depth", waterDepth);
			waterD.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				waterDepth = int.Parse(waterD.text);
			};
			// granite scale
			TMP_InputField graniteNS = CreateUIHelper.NumberInputField("Granite Noise Scale", graniteNoiseScale);
			graniteNS.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				graniteNoiseScale = float.Parse(graniteNS.text);
			};
			// min granite noise
			Transform graniteNM = CreateUIHelper.NoiseSlider("Min Granite Noise", graniteNoiseMin);
			graniteNM.GetComponent<UIEvent>().editHappend += (Transform t) => {
				graniteNoiseMin = graniteNM.GetChild(2).GetComponent<Slider>().value;
				graniteNM.GetChild(1).GetComponent<TMP_Text>().text = graniteNoiseMin.ToString();
			};
			//gravel scale
			TMP_InputField gravelNS = CreateUIHelper.NumberInputField("Gravel Noise Scale", gravelNoiseScale);
			gravelNS.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				gravelNoiseScale = float.Parse(gravelNS.text);
			};
			// min gravel noise
			Transform gravelNM = CreateUIHelper.NoiseSlider("Min Gravel Noise", gravelNoiseMin);
			gravelNM.GetComponent<UIEvent>().editHappend += (Transform t) => {
				gravelNoiseMin = gravelNM.GetChild(2).GetComponent<Slider>().value;
				gravelNM.GetChild(1).GetComponent<TMP_Text>().text = gravelNoiseMin.ToString();
			};
		}

		// converts this biome to json
		public string ToJson() {
			return JsonUtility.ToJson(this, true);
		}

		// returns if this can be used here or not
		public bool UseHere(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height) {
			// if the block is too low to support this biome
			if((int)P.y <= height - (World.minDepthForAboveBiomes + parentBlockDepth + 1)) { return false; }
			// The earlier depth check allows blocks down to minDepthForAboveBiomes +
			// parentBlockDepth below the height.
			if(noiseByName["Moisture"] > maxMoisture || noiseByName["Moisture"] < minMoisture) { return false; }
			if(noiseByName["Heat"] > maxHeat || noiseByName["Heat"] < minHeat) { return false; }
			if(noiseByName["Height"] > World.current.heightSteps[1].maxNoise) { return false; }
			return true;
		}

		// returns the id of the block to use here
		public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures) {
			float caveNoise = noiseByName["Caves"];
			// true blockID
			int blockID = 0;

			int y = (int)P.y;
			// no need to check block type if higher than height
			if(y > height) {
				blockID = 0;
			} else {


				// the block is at the height
				if(y == height) {
					blockID = World.current.blockIDByName[organicBlock];
				}
				// if the block is one below the height
				else if(y == height - 1) {
					blockID = World.current.blockIDByName[topSoilBlock];
				}
				// if the block is up to 4 below but other checks will override this
				else if(y >= height - 4) {
					blockID = World.current.blockIDByName[richBlock];
				}
				// default to parent block
				else {
					// Every block deeper than height-4 gets parentBlock, however deep it is. The
					// only depth limit comes from UseHere.
					blockID = World.current.blockIDByName[parentBlock];
				}

				// This is 2D noise over x and z, so water columns do not vary with y. Scaling x by
				// a fifth stretches the water shapes five times along x.
				float waterNoise = noiseGen.GetNoise(P.x * (waterNoiseScale/5), P.z * waterNoiseScale);
				// if this block line is near the surface and the water noise is above the min, to say add water
				if(y > height - waterDepth && waterNoise > waterNoiseMin) {
					// InverseLerp clamps to 0..1, so noise at or above waterNoiseMax gives the
					// full depth. Example: min 0.2, max 0.6, noise 0.4, waterDepth 4 gives 0.5,
					// which becomes 2.
					int adjustedWaterDepth = (int)System.Math.Floor(Mathf.Lerp(0f, waterDepth, Mathf.InverseLerp(waterNoiseMin, waterNoiseMax, waterNoise)));
					// if the depth is zero replace with sand
					if(adjustedWaterDepth == 0) {
						// A depth of 0 turns the whole affected column into sand, including the
						// surface block.
						blockID = World.current.blockIDByName["Sand"];
					}
					// above or at the height
					else if(y >= height) {
						blockID = 0;
					}
					else if(y > height - adjustedWaterDepth- 1) {
						blockID = World.current.blockIDByName["Water"];
					}
					// if under the water it can be either a granite or sand
					else {
						// the noise for sand/granite
						float graniteNoise = noiseGen.GetNoise(P.x * graniteNoiseScale, P.y * graniteNoiseScale, P.z * graniteNoiseScale);
						float gravelNoise = noiseGen.GetNoise(P.x * gravelNoiseScale, P.y * gravelNoiseScale, P.z * gravelNoiseScale);
						// granite
						if(graniteNoise >= graniteNoiseMin) {
							blockID = World.current.blockIDByName["Granite"];
						}
						else {
							// gravel
							if(gravelNoise >= gravelNoiseMin) {
								blockID = World.current.blockIDByName["Alluvial Deposits"];
							}
							//sand
							else {
								blockID = World.current.blockIDByName["Sand"];
							}
						}
					}
				}
			}


			// adds things on top
			if(blockID == 0) {
				// Structures are only tried on air blocks. A tree takes priority, and a bush is
				// tried only when the tree check fails.
				var tree = BlockGen.structureByName["Tree"];
				float treeNoise = noiseGen.GetNoise(P.x * treeScale, P.y * treeScale, P.z * treeScale);
				// makes sure there is something in the dictionary
				if(!noiseByName.TryAdd("Trees", treeNoise)) {
					noiseByName["Trees"] = treeNoise;
				}
				// if the tree can be used here and the block below is the organic block
				if(tree.UseHere(P, noiseByName, height) && World.current.GetBlockID(P + Vector3.down, noiseGen) == World.current.blockIDByName[organicBlock]) {
					var blocks = tree.GetBlockIDs(P, noiseGen, noiseByName, height);
					for(int i = 0; i < blocks.Length; i++) {
						structures.Add(blocks[i]);
					}
				}else {
					var bush = BlockGen.structureByName["Bush"];
					float bushNoise = noiseGen.GetNoise(P.x * bushScale, P.y * bushScale, P.z * bushScale);
					// makes sure there is something in the dictionary
					if(!noiseByName.TryAdd("Bush", bushNoise)) {
						noiseByName["Bush"] = bushNoise;
					}
					// Bushes need the same organicBlock beneath them as trees.
					if(bush.UseHere(P, noiseByName, height) && World.current.GetBlockID(P + Vector3.down, noiseGen) == World.current.blockIDByName[organicBlock]) {
						var blocks = bush.GetBlockIDs(P, noiseGen, noiseByName, height);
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

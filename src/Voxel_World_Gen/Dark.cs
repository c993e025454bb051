using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Voxel_World_Gen {
	// a biome that is made of a variety of metals
	public class Dark : IBiome {
		// what the top is made of
		public string topBlock;
		// how many of the top block there is before other blocks get added under it
		public int TBDepth;
		// the max level of moisture that is needed
		public float maxMoisture;
		// the min level of moisture that is needed
		public float minMoisture;
		// the max level of heat that is needed
		public float maxHeat;
		// the min level of heat that is needed
		public float minHeat;
		// the scale that should be used for the ElMag noise
		public float elMagScale;


		// crates an new version of the dark biome
		public IBiome Create() {
			return new Dark();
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
			// ElMag scale
			TMP_InputField TNS = CreateUIHelper.NumberInputField("ElMag Noise Scale", elMagScale);
			TNS.transform.GetComponent<UIEvent>().editHappend += (Transform t) => {
				elMagScale = float.Parse(TNS.text);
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
			// Only the top TBDepth layers qualify. With height 40 and TBDepth 3, y must be 38 or
			// more, because 37 and below return false.
			if((int)P.y <= height - TBDepth) { return false; }
			if(noiseByName["Moisture"] > maxMoisture || noiseByName["Moisture"] < minMoisture) { return false; }
			if(noiseByName["Heat"] > maxHeat || noiseByName["Heat"] < minHeat) { return false; }
			// Dark is rejected where the height noise is above the maxNoise of height step 1.
			if(noiseByName["Height"] > World.current.heightSteps[1].maxNoise) { return false; }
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
					blockID = 0;
				}else if(caveNoise < -0.8) {
					if(y < height && caveNoise < -0.83) {
						blockID = World.current.blockIDByName["Gold Block"];
					} else {
						blockID = World.current.blockIDByName["Onyx"];
					}
				}else {
					blockID = World.current.blockIDByName[topBlock];
				}
			}


			// adds things on top
			if(blockID == 0) {
				// This runs for every block left at 0, including cave air and blocks below the top
				// depth, which keep the initial 0.
				var elMag = BlockGen.structureByName["ElMag"];
				float elMagNoise = noiseGen.GetNoise(P.x * elMagScale, P.y * elMagScale, P.z * elMagScale);
				// makes sure there is something in the dictionary
				if(!noiseByName.TryAdd("ElMags", elMagNoise)) {
					noiseByName["ElMags"] = elMagNoise;
				}
				// only continues if it has the chance to be used here
				if(elMag.UseHere(P, noiseByName, height)) {
					// Every returned IDPosition is appended to the caller's list. Nothing is
					// placed here.
					var blocks = elMag.GetBlockIDs(P, noiseGen, noiseByName, height);
					for(int i = 0; i < blocks.Length; i++) {
						structures.Add(blocks[i]);
					}
				}
			}

			return blockID;
		}
	}
}

/*
 * Checks the menu, scene transitions, chunk generation and streaming, the loading screen,
 * underground settings, render distance fields, saving and reloading, the biome editor, and the
 * pure helpers for height, chunk indices and biome choice. Several tests replace world-generation
 * settings in place, such as height steps, regions or biome fields, and then call the generators
 * directly. The menu and editor tests read and write files under the saves and settings paths, and
 * the biome file is restored in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Voxel_World_Gen;
using Xunit;

public class WorldTests : GameTest
{
    static T Find<T>(string name) where T : Component
    {
        // First throws if no component of type T has that name.
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
    }

    static void Edit(TMP_InputField field, string text)
    {
        field.text = text;
        // onEndEdit is fired as if the user had finished typing, and that is where the fields
        // apply their value.
        field.onEndEdit.Invoke(text);
    }

    static Chunk ChunkAt(Vector3 pos)
    {
        // A chunk that is missing or not yet rendered yields null, so Until can wait on it.
        return W.chunkByPos.TryGetValue(pos, out Chunk chunk) && chunk.rendered ? chunk : null;
    }

    static IBiome BiomeAt(Vector3 pos)
    {
        // The biome is recomputed from the world seed's noise at that position, as generation
        // does.
        FastNoiseLite gen = new FastNoiseLite(W.seed);
        var noises = BlockGen.CreateNoiseByName(pos, gen);
        return BlockGen.BiomeToUse(pos, gen, noises, BlockGen.HeigthByNoise(noises["Height"]));
    }

    [Fact]
    public void MenuClampsDistanceWipesSavesOnNewSeedAndWritesSettingsOnLeaving()
    {
        Engine.LoadScene(0);
        Frames(2);
        TMP_InputField xz = Find<TMP_InputField>("Render Distance XZ");
        Assert.Equal("1", xz.text);
        // A distance of 9 is clamped to 6.
        Edit(xz, "9");
        Assert.Equal("6", xz.text);
        // A fake saved chunk is created so that entering a new seed visibly deletes the Chunks
        // folder.
        Directory.CreateDirectory(World.savesPath + "Chunks");
        File.WriteAllText(World.savesPath + "Chunks/(0, 0, 0)", "{}");
        Edit(Find<TMP_InputField>("Seed"), "7");
        Assert.False(Directory.Exists(World.savesPath + "Chunks"));
        // A second new seed finds no Saves folder to delete.
        Edit(Find<TMP_InputField>("Seed"), "8");
        Edit(Find<TMP_InputField>("Seed"), "7");
        // Unloading the menu writes the settings, so the file holds (6, 1, 1) and seed 7.
        Engine.Unload();
        COFPlayerData PD = new COFPlayerData();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(World.savesPath + "PlayerData.txt"), PD);
        Assert.Equal(new Vector3Int(6, 1, 1), PD.renderDis);
        Assert.Equal(7, PD.seed);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PlayLoadsTheGameSceneAfterTheTransition()
    {
        Engine.LoadScene(0);
        Frames(2);
        Find<Button>("Play").onClick.Invoke();
        // The menu is still active 45 frames after Play, and scene 1 loads within 10 more.
        Frames(45);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Until(() => SceneManager.GetActiveScene().buildIndex == 1, 10);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ChunksRenderBiomeBlocksAndStreamAsThePlayerMoves()
    {
        LoadGame();
        Chunk home = ChunkAt(Vector3.zero);
        // The spawn chunk has mesh vertices, and its column runs grass, then dirt, then stone 5
        // blocks down.
        Assert.NotEmpty(home.transform.GetComponent<MeshFilter>().mesh.vertices);
        Vector3 ground = GroundUnderPlayer();
        Assert.Equal("Grass", BlockNameAt(ground));
        Assert.Equal("Dirt", BlockNameAt(ground + Vector3.down));
        Assert.Equal("Stone", BlockNameAt(ground + Vector3.down * 5));

        Chunk far = ChunkAt(new Vector3(-20, 0, 0));
        // Moving to x = 25 must render the chunks at x = 40 and remove x = -20 from the map; the
        // removed chunk object is pooled or reused.
        VPC.transform.position = new Vector3(25, 30, 0.5f);
        Until(() => new[] { -20, 0, 20 }.All(z => ChunkAt(new Vector3(40, 0, z)) != null)
            && !W.chunkByPos.ContainsKey(new Vector3(-20, 0, 0)));
        // Pooled, or already taken from the pool for another position.
        Assert.True(W.chunkPool.Contains(far) || W.chunkByPos.Values.Contains(far));

        // Water noise 0 (at x = z = 0) halfway from min to max gives 2 of 4 water blocks under the height.
        GrassLands grass = (GrassLands)BlockGen.biomeByName["GrassLands"];
        grass.waterDepth = 4;
        grass.waterNoiseMin = -2;
        grass.waterNoiseMax = 2;
        FastNoiseLite gen = new FastNoiseLite(W.seed);
        var structures = new System.Collections.Generic.List<IDPosition>();
        // With height 10 passed in, the two cells just under it, y 9 and 8, are the 2 water
        // blocks.
        foreach (int y in new[] { 9, 8 })
            Assert.Equal(W.blockIDByName["Water"], grass.GetBlockID(new Vector3(0, y, 0), gen, BlockGen.CreateNoiseByName(new Vector3(0, y, 0), gen), 10, ref structures));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void LoadingScreenCountsChunksThenPlayStarts()
    {
        Engine.LoadScene(1);
        Frames(1);
        Spawners(false);
        Assert.True(VPC.paused);
        Assert.True(VPC.loadingScreen.activeSelf);
        Assert.StartsWith("Chunks To Initialize", VPC.loadingScreen.transform.GetChild(0).GetComponent<TMP_Text>().text);
        // Chunks wait in the queue that the screen counts until a running job is done.
        Until(() =>
        {
            // During loading, the job queue never holds more than chunksRenderPerFrame, which is
            // 2.
            Assert.InRange(W.chunkJobInfo.Count, 0, W.chunksRenderPerFrame);
            return !VPC.paused;
        });
        Assert.False(VPC.loadingScreen.activeSelf);
        Assert.NotNull(ChunkAt(Vector3.zero));
        Assert.Empty(W.chunkJobInfo);
        Assert.Equal(2, W.chunksRenderPerFrame);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void GoingUndergroundSwitchesSettingsAndTheVoidPausesMusic()
    {
        LoadGame();
        PlayerController PC = PlayerController.current;
        // renderDisUnder is changed before descending, so the switch has to pick up the new down
        // distance of 2.
        PC.PD.renderDisUnder = new Vector3Int(1, 1, 2);
        VPC.transform.position = new Vector3(0.5f, -10, 0.5f);
        Until(() => PC.underGroundNames.Contains(PC.biome), 200);
        // Underground the title reads "Render Distance Low", the sun is off, the torch is on, and
        // the distances come from renderDisUnder.
        Assert.Equal("Render Distance Low", PC.title.text);
        Assert.False(VPC.sun.activeSelf);
        Assert.True(VPC.torch.activeSelf);
        Assert.Equal((1, 1, 2), (W.renderDistanceXZ, W.renderDistanceUp, W.renderDistanceDown));
        Assert.Equal("2", PC.DN.text);

        // A zero timeTillPlay starts the music on the next frame.
        BGMController.current.timeTillPlay = 0;
        Frames(1);
        Assert.True(BGMController.current.musicSource.isPlaying);
        // At -130 the biome is Void, which stops the music and disables the controller.
        VPC.transform.position = new Vector3(0.5f, -130, 0.5f);
        Until(() => PC.biome == "Void");
        Assert.False(BGMController.current.musicSource.isPlaying);
        Assert.False(BGMController.current.enabled);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void RenderDistanceFieldsClampAndLoadMoreChunks()
    {
        LoadGame();
        PlayerController PC = PlayerController.current;
        // Ending the edit on one field applies all three: XZ 2 is kept, up 0 is raised to 1, down
        // 9 is clamped to 6, and the fields show the clamped values.
        PC.XZ.text = "2";
        PC.up.text = "0";
        Edit(PC.DN, "9");
        Assert.Equal((2, 1, 6), (W.renderDistanceXZ, W.renderDistanceUp, W.renderDistanceDown));
        Assert.Equal(("2", "1", "6"), (PC.XZ.text, PC.up.text, PC.DN.text));
        Edit(PC.DN, "1");
        // renderDis holds XZ, up and down, now (2, 1, 1).
        Assert.Equal(new Vector3Int(2, 1, 1), PC.PD.renderDis);
        // XZ 2 and up/down 1 reach chunks at ±40 horizontally and ±20 vertically.
        Until(() => ChunkAt(new Vector3(-40, -20, 40)) != null && ChunkAt(new Vector3(40, 20, -40)) != null);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void EditedWorldChestAndInventoryComeBackAfterReload()
    {
        LoadGame();
        Vector3 ground = GroundUnderPlayer();
        Vector3 broken = ground + Vector3.right;
        Assert.Equal("Grass", BlockNameAt(broken));
        LookAt(broken);
        Input.SetMouseButton(0, true);
        Until(() => BlockNameAt(broken) == "Air", 200);
        Input.SetMouseButton(0, false);
        Frames(2);
        // The slot that received the grass drop is found so it can be checked after the reload.
        int grassSlot = Enumerable.Range(0, 30).First(i => Slot(i).item?.name == "Grass");

        Give(0, "Chest", 1);
        LookAt(ground + new Vector3(-2, 0, 0));
        Vector3 chest = VPC.placeChunk + ChunkInfo.localPosByIndex(VPC.placeIndex);
        Click(1);
        Assert.Equal("Chest", BlockNameAt(chest));
        LookAt(chest);
        Click(1);
        ChestVUI panel = UnityEngine.Object.FindObjectsOfType<ChestVUI>().First();
        Assert.True(panel.gameObject.activeSelf);
        Give(12, "Stone", 5);
        // SlotClicked is called on the controller directly, moving the 5 stone into the chest's
        // first slot.
        IC.SlotClicked(Slot(12));
        IC.SlotClicked(panel.content.GetChild(0).GetComponent<ChestItemSlot>());
        PressButton("Inventory");

        // A second LoadGame reloads the scene from the saved files.
        LoadGame();
        Assert.Equal("Air", BlockNameAt(broken));
        Assert.Equal("Chest", BlockNameAt(chest));
        W.GetChunk(chest, out Chunk chunk);
        ChestData data = new ChestData();
        // The chest contents are read back from the JSON kept in the cell's TypeIndexData.
        JsonUtility.FromJsonOverwrite(chunk.TIDByIndex(ChunkInfo.indexByLocalPos(chest - chunk.transform.position)).data, data);
        Assert.Equal(("Stone", 5), (data.items[0].name, data.items[0].quantity));
        Assert.Equal(("Grass", 1), (Slot(grassSlot).item?.name, Slot(grassSlot).quantity));
        Assert.Null(Slot(12).item);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BiomeEditorEditsAndSavesWhatTheWorldReads()
    {
        string file = World.settingsPath + "Biomes/GrassLands.json";
        // The original file text is kept so the finally block can restore it.
        string original = File.ReadAllText(file);
        try
        {
            Engine.LoadScene(2);
            Frames(1);
            Find<Button>("GrassLands").onClick.Invoke();
            Frames(1);
            GrassLands biome = (GrassLands)EditorController.current.biome;
            TMP_InputField tree = Find<TMP_InputField>("Tree Noise Scale");
            Edit(tree, "12.5");
            Transform water = EditorController.current.content.Cast<Transform>().First(t => t.name == "Min Water Noise");
            // In each editor row, child 2 is the slider and child 1 the label, which shows 0.1.
            water.GetChild(2).GetComponent<Slider>().value = 0.1f;
            Assert.Equal((12.5f, 0.1f), (biome.treeScale, biome.waterNoiseMin));
            Assert.Equal("0.1", water.GetChild(1).GetComponent<TMP_Text>().text);
            Assert.Empty(Engine.exceptions);
            // An empty number raises a FormatException that the engine records, and the previous
            // 12.5 is kept.
            Edit(tree, "");
            Assert.IsType<FormatException>(Assert.Single(Engine.exceptions));
            Assert.Equal(12.5f, biome.treeScale);
            Find<Button>("Save").onClick.Invoke();

            // Loading the game scene reads the saved biome file again, so the new values reach
            // BlockGen.
            Engine.LoadScene(1);
            GrassLands read = (GrassLands)BlockGen.biomeByName["GrassLands"];
            Assert.Equal((12.5f, 0.1f, 40f), (read.treeScale, read.waterNoiseMin, read.bushScale));
        }
        finally
        {
            File.WriteAllText(file, original);
        }
    }

    [Fact]
    public void HeightByNoiseInterpolatesBetweenAndBelowTheSteps()
    {
        Engine.LoadScene(1);
        Frames(1);
        // The steps are listed from highest maxNoise down.
        W.heightSteps = new[]
        {
            new World.HeightStep { maxNoise = 1, maxHeight = 40 },
            new World.HeightStep { maxNoise = 0.3f, maxHeight = 12 },
            new World.HeightStep { maxNoise = -0.2f, maxHeight = 5 }
        };
        // 0.61 lies (0.61 - 0.3) / 0.7 ≈ 0.443 of the way from the 0.3 step to the 1 step, and 12
        // + 28 × 0.443 ≈ 24.4 is asserted as 24.
        Assert.Equal(24, BlockGen.HeigthByNoise(0.61f));
        Assert.Equal(12, BlockGen.HeigthByNoise(0.3f));
        Assert.Equal(7, BlockGen.HeigthByNoise(0f));
        Assert.Equal(2, BlockGen.HeigthByNoise(-0.5f));
        Assert.Equal(0, BlockGen.HeigthByNoise(-1f));
    }

    [Fact]
    public void ChunkPositionsAndIndicesMapNegativePositions()
    {
        // Chunks are 20 units and negative coordinates round down: -1 and -0.5 go to -20, and
        // -20.5 goes to -40.
        Assert.Equal(new Vector3(-20, -20, -40), ChunkInfo.chunkPosByGlobalPos(new Vector3(-1, -0.5f, -20.5f)));
        Assert.Equal(new Vector3(-20, 0, 0), ChunkInfo.chunkPosByGlobalPos(new Vector3(-20, 0, 19.99f)));
        Vector3 global = new Vector3(-1, -1, -39);
        // Local position (19, 19, 1) gives 19 + 19 × 20 + 1 × 400 = 799.
        Assert.Equal(799, ChunkInfo.indexByLocalPos(global - ChunkInfo.chunkPosByGlobalPos(global)));
        // Every index converts to a local position and back to the same index.
        for (int i = 0; i < ChunkInfo.ChunkSize; i++)
            Assert.Equal(i, ChunkInfo.indexByLocalPos(ChunkInfo.localPosByIndex(i)));
    }

    [Fact]
    public void BiomeToUsePicksByRegionAndListOrderWithFallbacks()
    {
        LoadGame();
        int h = (int)GroundUnderPlayer().y;
        // GrassLands holds at ground height and 8 below; BaseUnder starts 10 below, Floor is at
        // -110 and Void at -130.
        Assert.IsType<GrassLands>(BiomeAt(new Vector3(0, h, 0)));
        Assert.IsType<GrassLands>(BiomeAt(new Vector3(0, h - 8, 0)));
        Assert.IsType<BaseUnder>(BiomeAt(new Vector3(0, h - 10, 0)));
        Assert.IsType<Floor>(BiomeAt(new Vector3(0, -110, 0)));
        Assert.IsType<Voxel_World_Gen.Void>(BiomeAt(new Vector3(0, -130, 0)));

        // With one AboveGround region, the biome returned follows the listed order, in both orders
        // the one listed last.
        BlockGen.regions = new IRegion[] { Above("GrassLands", "BaseUnder") };
        Assert.IsType<BaseUnder>(BiomeAt(new Vector3(0, h, 0)));
        BlockGen.regions = new IRegion[] { Above("BaseUnder", "GrassLands") };
        Assert.IsType<GrassLands>(BiomeAt(new Vector3(0, h, 0)));
        // With no required biomes, below ground falls back to BaseUnder and above ground yields
        // null.
        BlockGen.regions = new IRegion[] { Above() };
        Assert.IsType<BaseUnder>(BiomeAt(new Vector3(0, h - 1, 0)));
        Assert.Null(BiomeAt(new Vector3(0, h + 1, 0)));
    }

    static AboveGround Above(params string[] biomes)
    {
        AboveGround region = new AboveGround { requiredBiomes = biomes };
        // Start is given the biome list so the region can resolve its required biome names.
        region.Start(BlockGen.biomes);
        return region;
    }
}

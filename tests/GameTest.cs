using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh saves folder with render distances 1, 1, 1 written as the menu writes
/// them, builds scenes through the start's builders and drives the stand-in engine frame by frame.
/// The scene is unloaded (and so saved) when the test ends.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "voxel-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Unload();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        COFPlayerData PD = new COFPlayerData();
        PD.renderDis = new Vector3Int(1, 1, 1);
        PD.renderDisUnder = new Vector3Int(1, 1, 1);
        new FileEditor().Write(JsonUtility.ToJson(PD, true), World.savesPath, "PlayerData.txt");
        Input.Reset();
        UnityEngine.Random.InitState(1);
        Engine.exceptions.Clear();
        Program.Register();
    }

    public void Dispose()
    {
        Input.Reset();
        Engine.Unload();
    }

    /// <summary>
    /// Loads the game scene and runs frames until the loading screen is gone; the enemy spawners
    /// are switched off.
    /// </summary>
    protected void LoadGame()
    {
        Engine.LoadScene(1);
        Frames(1);
        Spawners(false);
        Until(() => !VoxelPlayerController.current.paused && VoxelPlayerController.current.VCC.isGrounded);
    }

    /// <summary>
    /// Switches the spawners (wolves and enemies, on one object) on or off.
    /// </summary>
    protected static void Spawners(bool enabled)
    {
        foreach (EnemySpawner spawner in EnemySpawner.current.GetComponentsInChildren<EnemySpawner>())
            spawner.enabled = enabled;
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Runs frames until the condition holds; fails after the given number of frames.
    /// </summary>
    protected static void Until(Func<bool> condition, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Engine.Frame();
            // Chunk jobs run on worker threads; give them time between frames.
            if (World.current != null && World.current.chunkJobInfo.Count > 0)
                System.Threading.Thread.Sleep(2);
        }
        Assert.True(condition(), "condition not reached");
    }

    /// <summary>
    /// Holds an input for one frame, then releases it.
    /// </summary>
    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Frames(1);
        Input.SetKey(key, false);
        Frames(1);
    }

    protected static void Click(int mouseButton)
    {
        Input.SetMouseButton(mouseButton, true);
        Frames(1);
        Input.SetMouseButton(mouseButton, false);
        Frames(1);
    }

    protected static void PressButton(string button)
    {
        Input.SetButton(button, true);
        Frames(1);
        Input.SetButton(button, false);
        Frames(1);
    }

    /// <summary>
    /// Turns the player's camera to the centre of the block and lets the look ray run again.
    /// </summary>
    protected static void LookAt(Vector3 block)
    {
        Transform cam = Camera.main.transform;
        cam.rotation = Quaternion.LookRotation(block + Vector3.one * 0.5f - cam.position);
        Input.SetAxis("Mouse X", 0.0001f);
        Frames(1);
        Input.SetAxis("Mouse X", 0);
    }

    protected static World W => World.current;
    protected static VoxelPlayerController VPC => VoxelPlayerController.current;
    protected static InventoryController IC => InventoryController.current;

    protected static int BlockAt(Vector3 pos)
    {
        return W.GetBlockID(pos, new FastNoiseLite(W.seed));
    }

    protected static string BlockNameAt(Vector3 pos)
    {
        return W.blocks[BlockAt(pos)].name;
    }

    /// <summary>
    /// Sets a block as the game does when one is placed (no data object).
    /// </summary>
    protected static void SetBlock(Vector3 pos, string name)
    {
        W.GetChunk(pos, out Chunk chunk);
        chunk.PlaceBlock(ChunkInfo.indexByLocalPos(pos - chunk.transform.position), W.blockIDByName[name]);
    }

    protected static ItemSlot Slot(int child)
    {
        return IC.content.GetChild(child).GetComponent<ItemSlot>();
    }

    protected static void Give(int child, string item, int quantity)
    {
        Slot(child).Fill(IC.itemByName[item].item, quantity);
    }

    /// <summary>
    /// The first position below the player's feet column that holds a solid block.
    /// </summary>
    protected static Vector3 GroundUnderPlayer()
    {
        Vector3 p = VPC.transform.position;
        Vector3 pos = new Vector3(Mathf.Floor(p.x), Mathf.Floor(p.y), Mathf.Floor(p.z));
        while (BlockNameAt(pos) == "Air")
            pos += Vector3.down;
        return pos;
    }
}

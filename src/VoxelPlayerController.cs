/*
 * Drives the first-person player: input, camera, movement, block targeting, breaking, placing,
 * block UIs and saving. Start wires up the character controller's events, fills the inventory and
 * the tool table from World.current.blocks and toolItems, and indexes each IVoxelPlayerUI by
 * BlockName. It then stays paused while Loading waits for nearby chunks. Each unpaused Update
 * picks the tool from the selected hotbar item and lets BlockLookingAt start the Breaking
 * coroutine or place a block. Movement is a velocity delegate on VCC that switches between
 * DefaultVelocity, Swiming and a zero delegate as water contact and pausing change, and
 * UnpausedVelocity holds the one to restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Voxel_World_Gen;
using UnityEngine;
using TMPro;

[Serializable]
public class CustomItem : Item 
{

}

[Serializable]
public class ToolItem : CustomItem
{
    public float toughness; //bigger numbers are tougher blocks and is based off of toughness of block
    public float speedMult; //higher number is faster at breaking
    public float dmg; //higher number can kill stonger entities
}

[Serializable]
public class ItemGameObject : CustomItem 
{
    public GameObject OBJ;
    public List<GameObject> randomizedObjects;
    public Vector3 size;
}

public class VoxelPlayerController : MonoBehaviour
{
    public Transform cam;
    public InventoryController inventory;

    //Custom items
    public List<ToolItem> toolItems = new List<ToolItem>();
    /// <summary>
    /// Maps an item name to its tool; filled from toolItems in Start and read every frame to choose
    /// the active tool.
    /// </summary>
    public Dictionary<string, ToolItem> conversionToolTable = new Dictionary<string, ToolItem>();


    public GameObject loadingScreen;
    public GameObject sun;
    public GameObject torch;
    public GameObject[] UIOBJs;
    /// <summary>
    /// UIs matches UIOBJs by index; UIByName keys each UI by BlockName, which is matched against
    /// the highlighted block's name and against the names that a Toggle returns.
    /// </summary>
    public IVoxelPlayerUI[] UIs;
    public Dictionary<string, IVoxelPlayerUI> UIByName = new Dictionary<string, IVoxelPlayerUI>();

    public VoxelCharacterController VCC;
    public float walkSpeed;
    [HideInInspector]
    public float walkSpeedStarting;
    public float sprintSpeed;
    [HideInInspector]
    public float sprintSpeedStarting;
    /// <summary>
    /// The velocity delegate put back on VCC when unpausing; BlockTouchingChanged keeps it in step
    /// with water contact.
    /// </summary>
    public VoxelCharacterController.Velocity UnpausedVelocity;
    [HideInInspector]
    public bool paused;
    [HideInInspector]
    public bool editingText;
    public GameObject blockText;
    public Material aboveGroundSkybox;
    public Material belowGroundSkybox;
    public GameObject waterEffect;
    [HideInInspector]
    public Color previousAmbientColor;

    public System.Action save;

    [HideInInspector]
    public int seed;
    [HideInInspector]
    public Vector3Int renderDistance;
    /// <summary>
    /// Set in Awake so that other components can read it from their own Start or later.
    /// </summary>
    public static VoxelPlayerController current;

    private void Awake()
    {
        current = this;
    }

    private void Start()
    {
        save = Save;

        VCC.biomeChanged += BiomeChanged;
        VCC.UpdateBlockTouching += BlockTouchingChanged;
        VCC.UpdateBlockInside += BlockInsideChanged;

        VCC.velocity = new VoxelCharacterController.Velocity(DefaultVelocity);
        UnpausedVelocity = new VoxelCharacterController.Velocity(DefaultVelocity);

        // The starting speeds are saved so that water can halve them and leaving water can restore
        // them.
        walkSpeedStarting = walkSpeed;
        sprintSpeedStarting = sprintSpeed;

        cam = Camera.main.transform;

        // A sentinel block named "null"; the rest of the class checks highlight and place state by
        // this name rather than by null references.
        nullBlock = new Block();
        nullBlock.name = "null";
        placeBlock = nullBlock;
        highlightBlock = nullBlock;

        highlightBlockMeshFilter = highlightBlockOBJ.GetComponent<MeshFilter>();
        highlightBlockDefaultMesh = highlightBlockMeshFilter.mesh;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        #region Inventory Inits

        foreach (Block b in World.current.blocks)
        {
            if (!inventory.itemByName.ContainsKey(b.name))//on unload of items inventory is destroyed so we will need to recreate inventory this requires the data to be reset (as the item slots should be reset)
            {
                inventory.items.Add(b);
                inventory.itemByName.Add(b.name, new ItemQuantitySlots(inventory.items[inventory.items.Count - 1]));
            }
        }

        foreach(ToolItem t in toolItems)
        {
            // Dictionary.Add throws on a repeated tool name.
            conversionToolTable.Add(t.name, t);
            if (!inventory.itemByName.ContainsKey(t.name))//on unload of items inventory is destroyed so we will need to recreate inventory this requires the data to be reset (as the item slots should be reset)
            {
                inventory.items.Add(t);
                inventory.itemByName.Add(t.name, new ItemQuantitySlots(inventory.items[inventory.items.Count - 1]));
            }
        }


        UIs = new IVoxelPlayerUI[UIOBJs.Length];
        for(int i = 0; i < UIOBJs.Length; i++)
        {
            UIs[i] = UIOBJs[i].GetComponent<IVoxelPlayerUI>();
        }

        // Each UI starts hidden, and a repeated BlockName makes UIByName.Add throw.
        foreach (IVoxelPlayerUI E in UIs)
        {
            E.Toggle(false);
            UIByName.Add(E.BlockName(), E);
        }

        #endregion

        // This is the shared material, so colour changes to highlightMat affect every renderer
        // that uses it.
        highlightMat = highlightBlockOBJ.GetComponent<MeshRenderer>().sharedMaterial;
        displayDebuggerOBJ.SetActive(false);
        displayBlockDebuggerOBJ.SetActive(false);
        displayChunkDebuggerOBJ.SetActive(false);

        // Saved here so that BiomeChanged can restore the surface ambient colour after the player
        // has been underground.
        previousAmbientColor = RenderSettings.ambientSkyColor;

        // Update returns early until Loading finishes and clears this flag.
        paused = true;
        StartCoroutine(Loading());
    }

    public IEnumerator Loading()
    {
        loadingScreen.SetActive(true);

        int initialRPF = World.current.chunksRenderPerFrame;
        int initialPPF = World.current.chunksToPoolPerFrame;
        // Chunk throughput is raised while loading and restored afterwards; for example, 4 chunks
        // rendered per frame becomes 40, and 2 pooled per frame becomes 10.
        World.current.chunksRenderPerFrame *= 10;
        World.current.chunksToPoolPerFrame *= 5;

        bool currentCheckActive = false;
        Chunk chunk = null;
        // currentCheckActive stays true once the player's own chunk has rendered; loading also
        // waits for both the job queue and the needed queue to empty.
        while (!currentCheckActive || World.current.chunkJobInfo.Count > 0 || World.current.chunksNeeded.Count > 0)
        {

            loadingScreen.transform.GetChild(0).GetComponent<TMP_Text>().text = "Chunks To Initialize: " + World.current.chunksNeeded.Count.ToString();
            if (World.current.GetChunk(transform.position, out chunk) && chunk.rendered)
            {
                currentCheckActive = true;
            }

            yield return null;
        }
        World.current.chunksRenderPerFrame = initialRPF;
        World.current.chunksToPoolPerFrame = initialPPF;
        loadingScreen.SetActive(false);
        paused = false;
    }

    private Block highlightBlock = new Block();
    private Block placeBlock = new Block();
    #region BlockStuff
    [Header("BlockStuff")]
    public GameObject highlightBlockOBJ;

    private MeshFilter highlightBlockMeshFilter;
    private Mesh highlightBlockDefaultMesh;
    private Material highlightMat;

    public Block nullBlock;


    public GameObject placeBlockOBJ;
    [HideInInspector]
    public int highlightIndex;
    [HideInInspector]
    public int placeIndex;
    [HideInInspector]
    public Vector3 highlightChunk;
    [HideInInspector]
    public Vector3 placeChunk;

    public float reach;

    public ToolItem toolDefault;
    [HideInInspector]
    public ToolItem tool;
    private bool lookingUpdate;
    private bool breaking = false;
    public Color blockCanBreak;
    public Color blockUnbreakable;
    public Color blockBroken;
    #endregion

    #region Debuggers
    [Header("Debuggers")]
    public GameObject displayDebuggerOBJ;
    private bool displayDebugger;

    public GameObject displayBlockDebuggerOBJ;
    public bool displayBlockDebugger;

    public GameObject displayChunkDebuggerOBJ;
    private bool displayChunkDebugger;

    #endregion

    private void Update()
    {
        if (Input.GetButtonDown("Inventory") && !editingText)
        {
            // The inventory key both pauses and unpauses. Every UI is closed first, and then the
            // "Hand" UI, which must be registered, and the names it returns are opened or closed
            // to match.
            paused = !paused;

            foreach(IVoxelPlayerUI E in UIs)
            {
                E.Toggle(false);
            }
            string[] toToggle = UIByName["Hand"].Toggle(paused);
            foreach (string S in toToggle)
            {
                UIByName[S].Toggle(paused);
            }

            // While paused, the character gets a delegate that returns zero, so it stops moving;
            // unpausing restores UnpausedVelocity.
            VCC.velocity = paused? new VoxelCharacterController.Velocity(() => { return Vector3.zero; }) : UnpausedVelocity;
        }

        if(paused)
        {
            return;
        }

        Debuggers();

        ItemSlot SI = inventory.HotbarSelectedSlot;
        Item I = SI.item;

        // The tool is reset to toolDefault every frame and replaced only when the selected item's
        // name is in conversionToolTable.
        tool = toolDefault;
        if (I != null && conversionToolTable.ContainsKey(I.name))
        {
            tool = conversionToolTable[I.name];
        }


        float xAxis = Input.GetAxis("Mouse X");
        float yAxis = Input.GetAxis("Mouse Y");
        // The raycast runs only after the mouse moves, or after a break or a placement sets
        // lookingUpdate.
        if (xAxis != 0 || yAxis != 0)
        {
            lookingUpdate = true;
        }
        BlockLookingAt();

        // Right-click opens the UI registered under the highlighted block's name, but only with an
        // empty hand or with a block item selected.
        if (Input.GetKeyDown(KeyCode.Mouse1) && UIByName.ContainsKey(highlightBlock.name))
        {
            if (I == null || World.current.blockByName.ContainsKey(I.name))
            {
                paused = !paused;
                VCC.velocity = paused? new VoxelCharacterController.Velocity(() => { return Vector3.zero; }) : UnpausedVelocity;

                string[] toToggle = UIByName[highlightBlock.name].Toggle(paused);
                foreach(string S in toToggle)
                {
                    UIByName[S].Toggle(paused);
                }
            }
        }
        
        if (Input.GetButton("Jump") && VCC.CheckDirection(3, 0, out _) && !VCC.jumping)
        {
            StartCoroutine(VCC.Jump());
        }

        cam.Rotate(Vector3.right * -yAxis);
        cam.Rotate(Vector3.up * xAxis);
        // Roll is cleared every frame, so a tilt key adds a 50 degree roll only in the frames
        // while it is held.
        cam.eulerAngles = new Vector3(cam.eulerAngles.x, cam.eulerAngles.y, 0);
        if (Input.GetButton("Tilt Clockwise"))
        {
            cam.Rotate(Vector3.forward * -50);
        }
        else if (Input.GetButton("Tilt CounterClockwise"))
        {
            cam.Rotate(Vector3.forward * 50);
        }
    }

    public Vector3 DefaultVelocity()
    {
        // Without an active chunk the player stays still and the world is asked for a chunk job.
        if (!VCC.activeChunk)
        {
            World.current.chunkJobNeeded = true;
            return Vector3.zero;
        }

        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        Vector3 movement = Vector3.zero;
        if (Input.GetButton("Sprint"))
        {
            movement += new Vector3(horizontal, 0, vertical) * sprintSpeed;
        }
        else
        {
            movement += new Vector3(horizontal, 0, vertical) * walkSpeed;
        }

        // Only the camera's yaw is applied, so pitch does not affect walking. For example,
        // vertical 1, walkSpeed 4 and deltaTime 0.02 give a 0.08 step along the facing direction,
        // and gravity is added after MoveCheck.
        movement = Quaternion.Euler(0, cam.eulerAngles.y, 0) * movement;
        movement = new Vector3(movement.x, 0, movement.z);
        movement *= Time.deltaTime;
        return VCC.MoveCheck(movement) + new Vector3(0, VCC.Gravity(Time.deltaTime), 0);
    }

    public Vector3 Swiming()
    {
        if (!VCC.activeChunk)
        {
            World.current.chunkJobNeeded = true;
            return Vector3.zero;
        }

        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        Vector3 movement = new Vector3(horizontal, 0, vertical);
        float upMovement = 0;
        if(Input.GetButton("Jump"))
        {
            upMovement = 1;
        }


        if (Input.GetButton("Sprint"))
        {
            movement *= sprintSpeed;
            upMovement *= sprintSpeed;
        }
        else
        {
            movement *= walkSpeed;
            upMovement *= walkSpeed;
        }


        cam.eulerAngles = new Vector3(cam.eulerAngles.x, cam.eulerAngles.y, 0);
        // Swimming uses the full camera rotation, so looking down moves the player down. Jump adds
        // upward speed and a constant -0.25 sink applies; with no input and deltaTime 0.02 the
        // step is 0.005 downward. No gravity is added here.
        movement = Quaternion.Euler(cam.eulerAngles) * movement;
        movement += new Vector3(0, upMovement, 0) + new Vector3(0, -.25f, 0);
        movement *= Time.deltaTime;


        return VCC.MoveCheck(movement);
    }

    public void BiomeChanged(string name)
    {
        // Only this biome name switches to the underground look; any other name restores the sun,
        // the surface skybox and the ambient colour saved in Start.
        if (name == "DefaultBaseUnder")
        {
            sun.SetActive(false);
            torch.SetActive(true);
            RenderSettings.skybox = belowGroundSkybox;
            RenderSettings.ambientIntensity = 0;
            RenderSettings.ambientSkyColor = Color.black;
        }
        else
        {
            sun.SetActive(true);
            torch.SetActive(false);
            RenderSettings.skybox = aboveGroundSkybox;
            RenderSettings.ambientIntensity = .9f;
            RenderSettings.ambientSkyColor = previousAmbientColor;
        }
    }

    public void BlockLookingAt()
    {
        Chunk chunk = null;
        // Without lookingUpdate, the previous highlight and place targets are kept.
        if (lookingUpdate)
        {
            if (VoxelPhysics.Raycast(cam.position, cam.forward, reach, out VoxelPhysics.RaycastInfo hit, true, false) && hit.blockNamePrevious != null)
            {
                highlightChunk = hit.chunk.transform.position;
                highlightIndex = hit.blockIndex;
                highlightBlock = World.current.blocks[hit.chunk.blockIDs[highlightIndex]];
                // Flooring and then adding 0.5 centres the marker cube in the hit cell; a hit at
                // (3.7, 10.2, -1.4) puts it at (3.5, 10.5, -1.5).
                highlightBlockOBJ.transform.position = new Vector3(Mathf.Floor(hit.position.x), Mathf.Floor(hit.position.y), Mathf.Floor(hit.position.z)) + new Vector3(0.5f, 0.5f, 0.5f);

                // A block can be placed only in the cell before the hit, and only when that cell
                // is Air or not physical. Otherwise both targets reset to nullBlock and raycasting
                // stops until the view moves.
                if (hit.blockNamePrevious == "Air" || World.current.blockByName[hit.blockNamePrevious].notPhysical)
                {
                    placeChunk = hit.chunkPrevious.transform.position;
                    placeIndex = hit.blockIndexPrevious;
                    placeBlock = World.current.blocks[hit.chunkPrevious.blockIDs[placeIndex]];
                    placeBlockOBJ.transform.position = new Vector3(Mathf.Floor(hit.positionPrevious.x), Mathf.Floor(hit.positionPrevious.y), Mathf.Floor(hit.positionPrevious.z)) + new Vector3(0.5f, 0.5f, 0.5f);
                }
                else
                {
                    placeBlockOBJ.SetActive(false);
                    highlightBlockOBJ.SetActive(false);
                    placeBlock = nullBlock;
                    highlightBlock = nullBlock;
                    lookingUpdate = false;
                }
            }
            else
            {
                placeBlockOBJ.SetActive(false);
                highlightBlockOBJ.SetActive(false);
                placeBlock = nullBlock;
                highlightBlock = nullBlock;
                lookingUpdate = false;
            }
        }


        //breaking
        if(breaking)
        {
            // While a Breaking coroutine runs, the highlight colour and placing are left alone.
            return;
        }
        if (highlightBlock.name != "null" && highlightBlock.name != "Air")
        {
            highlightBlockOBJ.SetActive(true);
            // The marker colour shows whether the tool's toughness reaches the block's toughness.
            if (highlightBlock.toughness > tool.toughness)
            {
                highlightMat.color = blockUnbreakable;
            }
            else
            {
                highlightMat.color = blockCanBreak;
            }
            World.current.GetChunk(highlightChunk, out chunk);
            if (Input.GetMouseButton(0) && chunk.rendered)
            {
                // Breaking sets breaking to true before its first yield, so holding the button
                // does not start a second coroutine on the next frame.
                StartCoroutine(Breaking(chunk));
            }
        }

        //placing
        if(placeBlock.name != "Air" && !placeBlock.notPhysical)
        {
            // Placing needs an empty target cell (Air or not physical) and a solid highlighted
            // block.
            return;
        }

        if (highlightBlock.name == "Air" || highlightBlock.notPhysical || highlightBlock.name == "null")
        {
            return;
        }

        ItemSlot SI = inventory.HotbarSelectedSlot;
        Item I = SI.item;
        World.current.GetChunk(placeChunk, out chunk);
        if (I != null && World.current.blockByName.ContainsKey(I.name))
        {

            placeBlockOBJ.SetActive(true);
            if (Input.GetMouseButtonDown(1) && chunk.rendered)
            {
                // A block is placed on the right-click press over a rendered chunk, using the
                // block ID of the selected item.
                chunk.PlaceBlock(placeIndex, World.current.blockIDByName[I.name]);

                // For isTID blocks, a data object is built by reflection from the type named
                // "Voxel_World_Gen." plus the item name plus "Data", and is created at the placed
                // block's world position. That type must exist and implement ITypeIndexData.
                if(World.current.blockByName[I.name].isTID)
                {
                    (Activator.CreateInstance(Type.GetType("Voxel_World_Gen." + I.name + "Data")) as ITypeIndexData).Create(placeChunk + ChunkInfo.localPosByIndex(placeIndex));
                }

                // One item is taken from the selected slot, and lookingUpdate forces a new raycast
                // on the next frame.
                SI.Split(1);
                lookingUpdate = true;
                return;
            }
        }
        else
        {
            placeBlockOBJ.SetActive(false);
        }
    }

    public IEnumerator Breaking(Chunk chunk)
    {
        breaking = true;
        // The target index is saved so that the loop can stop if the player looks at a different
        // block.
        int index = highlightIndex;
        float toDestroy = highlightBlock.toughness;
        bool breakable = true;
        float passed = 0;
        // For example, a block of toughness 3 and a tool of toughness 3 with speedMult 1.5 take 2
        // seconds; a tool of toughness 2 takes 6 seconds and yields no item.
        if (toDestroy > tool.toughness)
        {
            toDestroy *= 2;
            breakable = false;
        }
        else
        {
            toDestroy /= tool.speedMult;
        }
        Color blockOriginal = highlightMat.color;
        while(passed < toDestroy)
        {
            // Releasing the mouse, hiding the marker or changing the target ends the loop early.
            if(highlightBlockOBJ.activeSelf == false || Input.GetMouseButtonUp(0) || index != highlightIndex)
            {
                break;
            }
            // The marker colour blends from its starting colour to blockBroken as passed nears
            // toDestroy.
            highlightMat.color = Color.Lerp(blockOriginal, blockBroken, Mathf.InverseLerp(0, toDestroy, passed));
            yield return null;
            passed += Time.deltaTime;
        }

        // The stop conditions are checked again because the loop also exits early on them. The
        // block breaks even when breakable is false; that flag only skips the item drop.
        if (highlightBlockOBJ.activeSelf == true && !Input.GetMouseButtonUp(0) && index == highlightIndex)
        {
            chunk.BreakBlock(highlightIndex);
            if(breakable)
            {
                string type = "null";
                if(conversionToolTable.ContainsKey(type))
                {
                    type = conversionToolTable[type].name;
                }
                else
                {
                    type = highlightBlock.name;
                }


                ItemSlot SI = null;
                ItemSlot[] slots = inventory.content.GetComponentsInChildren<ItemSlot>();
                // Slots are searched in reverse child order. The first slot holding the same item
                // with room gets one more. Otherwise the first empty slot found in that order gets
                // one. If there is neither, nothing is added.
                System.Array.Reverse(slots);
                foreach (ItemSlot s in slots)
                {
                    if (s.item != null)
                    {
                        if(s.item.name != type)
                        {
                            continue;
                        }

                        if (s.quantity < s.item.maxStack)
                        {
                            s.Add(1);
                            // Clearing SI keeps the empty slot found earlier from also being
                            // filled.
                            SI = null;
                            break;
                        }
                    }

                    if (s.item == null && SI == null)
                    {
                        SI = s;
                    }
                }
                if (SI != null)
                {
                    // type must be a key of inventory.itemByName.
                    SI.Fill(inventory.itemByName[type].item, 1);
                }
            }
        }
        // This cleanup runs whether or not the block broke: the targets reset, the markers hide,
        // the colour is restored and a new raycast is requested.
        lookingUpdate = true;
        breaking = false;
        highlightMat.color = blockOriginal;
        placeBlockOBJ.SetActive(false);
        highlightBlockOBJ.SetActive(false);
        placeBlock = nullBlock;
        highlightBlock = nullBlock;
    }

    public void BlockTouchingChanged(string name)
    {
        // A null name means no block is being touched. The speeds and the default velocity return,
        // vertical speed resets, and a jump starts when the last block touched was water, lifting
        // the player out.
        if(name == null)
        {
            walkSpeed = walkSpeedStarting;
            sprintSpeed = sprintSpeedStarting;
            VCC.velocity = new VoxelCharacterController.Velocity(DefaultVelocity);
            UnpausedVelocity = new VoxelCharacterController.Velocity(DefaultVelocity);
            VCC.ySpeed = 0;
            if(VCC.lastBlockTouching == "Water")
            {
                StartCoroutine(VCC.Jump());
            }
        }   
        else if(name == "Water")
        {
            // Water halves both speeds and switches to swimming movement. UnpausedVelocity changes
            // too, so unpausing keeps this mode.
            walkSpeed = walkSpeedStarting * .5f;
            sprintSpeed = sprintSpeedStarting * .5f;
            VCC.velocity = new VoxelCharacterController.Velocity(Swiming);
            UnpausedVelocity = new VoxelCharacterController.Velocity(Swiming);
        }
    }

    public void BlockInsideChanged(string name)
    {
        if(name == null)
        {
            // Only null and "Water" are handled; any other name leaves the overlay as it was.
            waterEffect.SetActive(false);
        }
        else if(name == "Water")
        {
            waterEffect.SetActive(true);
        }
    }

    public void Debuggers()
    {
        // The main debugger shows only while F3 is held, and B and C toggle the block and chunk
        // views only during that time.
        if (Input.GetKey(KeyCode.F3))
        {
            displayDebugger = true;
        }
        else
        {
            displayDebugger = false;
        }
        displayDebuggerOBJ.SetActive(displayDebugger);

        if (Input.GetKeyDown(KeyCode.B) && displayDebugger)
        {
            displayBlockDebugger = !displayBlockDebugger;
        }

        // Both debug views are hidden every frame and shown again only while a real block is
        // highlighted.
        displayBlockDebuggerOBJ.SetActive(false);
        if (displayBlockDebugger && highlightBlock.name != "Air" && highlightBlock.name != "null")
        {
            displayBlockDebuggerOBJ.SetActive(true);
            DisplayBlock();
        }

        if (Input.GetKeyDown(KeyCode.C) && displayDebugger)
        {
            displayChunkDebugger = !displayChunkDebugger;
        }

        displayChunkDebuggerOBJ.SetActive(false);
        if (displayChunkDebugger && highlightBlock.name != "Air" && highlightBlock.name != "null")
        {
            displayChunkDebuggerOBJ.SetActive(true);
            // The box is centred in the highlighted chunk and scaled slightly above chunk size, so
            // its faces sit just outside the chunk's faces.
            displayChunkDebuggerOBJ.transform.position = highlightChunk + Vector3.one * (ChunkInfo.size / 2);
            displayChunkDebuggerOBJ.transform.localScale = new Vector3(ChunkInfo.size, ChunkInfo.size, ChunkInfo.size) * 1.0001f;
        }
    }
    public void DisplayBlock()
    {
        // The marker sits at the centre of the cell, so subtracting 0.5 gives the cell's corner
        // position, which is used for the noise lookups.
        Vector3 blockPos = highlightBlockOBJ.transform.position - new Vector3(.5f, .5f, .5f);
        Dictionary<string, float> values = BlockGen.CreateNoiseByName(blockPos, VCC.noiseGen);
        string str = BlockGen.BiomeToUse(blockPos, VCC.noiseGen, values, BlockGen.HeigthByNoise(values["Height"])).GetType().Name;
        // This is the same height value that is passed to BiomeToUse above.
        int heightToPutGrass = BlockGen.HeigthByNoise(values["Height"]);

        displayBlockDebuggerOBJ.SetActive(true);
        // Children 0 to 4 of the panel must be TMP_Text labels, in this order.
        displayBlockDebuggerOBJ.transform.GetChild(0).GetComponent<TMP_Text>().text = "Block: " + highlightBlock.name;
        displayBlockDebuggerOBJ.transform.GetChild(1).GetComponent<TMP_Text>().text = "Biome: " + str;
        displayBlockDebuggerOBJ.transform.GetChild(2).GetComponent<TMP_Text>().text = "Chunk Index: " + highlightIndex;
        displayBlockDebuggerOBJ.transform.GetChild(3).GetComponent<TMP_Text>().text = "Top: " + heightToPutGrass;
        displayBlockDebuggerOBJ.transform.GetChild(4).GetComponent<TMP_Text>().text = "Pos: " + blockPos;
    }

    private void OnDestroy()
    {
        // Start sets save to Save, so the game is written out when this object is destroyed.
        save();
    }

    public void Save()
    {
        // Inventory items are prepared for saving before SaveSystem.Save runs, and then the player
        // record is written as indented JSON to PlayerData.txt under World.savesPath.
        if (World.current.saveLoad)
        {
            inventory.UpdateItemsToSave();

            SaveSystem.Save();

            PlayerData data = new PlayerData(transform.position, renderDistance, seed);
            World.current.FE.Write(JsonUtility.ToJson(data, true), World.savesPath, "PlayerData.txt");
        }
    }
}

/// <summary>
/// Player position, render distance and seed, as written by Save.
/// </summary>
public class PlayerData
{
    public Vector3 pos;
    public Vector3Int renderDis;
    public int seed;

    public PlayerData()
    {

    }
    public PlayerData(Vector3 position, Vector3Int renderDistance, int seed)
    {
        pos = position;
        renderDis = renderDistance;
        this.seed = seed;
    }
}

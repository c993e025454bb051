/*
 * Covers player movement, breaking and placing blocks, the inventory and crafting UI, slot moves,
 * chests, furnaces, lights, debug overlays and hotbar keys, each on a freshly loaded game. The
 * helpers aim with LookAt and then click or hold a mouse button, so the controller's own look ray
 * picks the target block or place cell. Fixed ground cells near the spawn serve as placement
 * targets, and placed positions are read from the controller before the click. One furnace test
 * adds FurnaceData to the controller directly, with no block or UI, to check its smelting and fuel
 * rules frame by frame.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Voxel_World_Gen;
using Xunit;

public class InventoryTests : GameTest
{
    /// <summary>
    /// GroundWest and GroundEast are ground cells at height 8 next to the spawn; Step is a grass
    /// block at height 9.
    /// </summary>
    static readonly Vector3 GroundWest = new Vector3(-2, 8, -1);
    static readonly Vector3 GroundEast = new Vector3(1, 8, -1);
    static readonly Vector3 Step = new Vector3(0, 9, 1);

    static void ClickSlot(ItemSlot slot)
    {
        // The slot button's handler is invoked directly, as a UI click would.
        slot.GetComponent<Button>().onClick.Invoke();
    }

    static Vector3 Place(string item, Vector3 ground)
    {
        // The item goes into hotbar slot 0, which is the one placed from.
        Give(0, item, 1);
        LookAt(ground);
        // The place cell is read before clicking, because the new block changes what the look ray
        // hits.
        Vector3 pos = VPC.placeChunk + ChunkInfo.localPosByIndex(VPC.placeIndex);
        Click(1);
        return pos;
    }

    static void Open(Vector3 block)
    {
        LookAt(block);
        Click(1);
    }

    static int Break(Vector3 block)
    {
        LookAt(block);
        Input.SetMouseButton(0, true);
        int frames = 0;
        // The button is held until the block turns to air, giving up after 400 frames; the frame
        // count lets tests check break time.
        while (BlockNameAt(block) != "Air" && frames++ < 400)
            Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
        return frames;
    }

    static void AssertSlot(ItemSlot slot, string item, int quantity)
    {
        // The null-conditional lets an empty slot compare as a null item name.
        Assert.Equal(item, slot.item?.name);
        Assert.Equal(quantity, slot.quantity);
    }

    [Fact]
    public void MovingStopsOnGroundAndSwimsInWater()
    {
        LoadGame();
        Vector3 start = VPC.transform.position;
        // Standing for 10 frames leaves the height unchanged, the player grounded and the water
        // effect hidden.
        Frames(10);
        Assert.False(VPC.waterEffect.activeSelf);
        Assert.Equal(start.y, VPC.transform.position.y);
        Assert.True(VPC.VCC.isGrounded);
        // 10 frames of full right input move the player between 0.7 and 0.9 units in x without
        // changing height.
        Input.SetAxis("Horizontal", 1);
        Frames(10);
        Input.SetAxis("Horizontal", 0);
        Vector3 p = VPC.transform.position;
        Assert.InRange(p.x - start.x, 0.7f, 0.9f);
        Assert.Equal(start.y, p.y, 3);
        // Every air cell at heights 9 and 10 in the 3 by 3 columns around the player becomes
        // water.
        for (int x = -1; x <= 1; x++)
            for (int z = -1; z <= 1; z++)
                for (int y = 9; y <= 10; y++)
                {
                    Vector3 cell = new Vector3(Mathf.Floor(p.x) + x, y, Mathf.Floor(p.z) + z);
                    if (BlockNameAt(cell) == "Air")
                        SetBlock(cell, "Water");
                }
        Frames(2);
        // In water the walk speed is 2, the velocity delegate is Swiming, and the water effect
        // shows.
        Assert.Equal(2, VPC.walkSpeed);
        Assert.Equal(nameof(VoxelPlayerController.Swiming), VPC.VCC.velocity.Method.Name);
        Assert.True(VPC.waterEffect.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BreakingTakesToughnessOverToolSpeedAndDropsOnlyBreakableBlocks()
    {
        LoadGame();
        // By hand, grass takes 29 to 32 frames to break and drops into slot 29.
        Assert.InRange(Break(Step), 29, 32);
        AssertSlot(Slot(29), "Grass", 1);
        Vector3 stone = Step + Vector3.left;
        SetBlock(stone, "Stone");
        // By hand, stone takes about 200 frames and drops nothing.
        Assert.InRange(Break(stone), 199, 202);
        Assert.Null(Slot(28).item);
        SetBlock(stone, "Stone");
        // With a stone pickaxe in slot 0, stone breaks in 33 to 35 frames and drops into slot 28.
        Give(0, "Stone Pickaxe", 1);
        Assert.InRange(Break(stone), 33, 35);
        AssertSlot(Slot(28), "Stone", 1);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PlacingTakesOneFromTheHotbarAndGivesChestsTheirData()
    {
        LoadGame();
        Give(0, "Planks", 5);
        LookAt(GroundWest);
        Vector3 pos = VPC.placeChunk + ChunkInfo.localPosByIndex(VPC.placeIndex);
        // Looking at a ground cell targets the cell directly above it.
        Assert.Equal(GroundWest + Vector3.up, pos);
        Click(1);
        Assert.Equal("Planks", BlockNameAt(pos));
        // Placing uses one of the 5 planks.
        Assert.Equal(4, Slot(0).quantity);
        // Emptying slot 0 first means the later null check shows the chest itself was used up.
        Slot(0).Clear();
        Vector3 chest = Place("Chest", GroundEast);
        Assert.Equal("Chest", BlockNameAt(chest));
        Assert.Null(Slot(0).item);
        W.GetChunk(chest, out Chunk chunk);
        // The chest cell gets a TypeIndexData of type "ChestData" whose dataInterface is a
        // ChestData.
        TypeIndexData TID = chunk.TIDByIndex(ChunkInfo.indexByLocalPos(chest - chunk.transform.position));
        Assert.Equal("ChestData", TID.type);
        Assert.IsType<ChestData>(TID.dataInterface);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void InventoryOpensCategoriesRecipesAndCraftsTheTypedAmount()
    {
        LoadGame();
        // 2 wood go in slot 5 to feed the planks recipe.
        Give(5, "Wood", 2);
        // Opening the inventory pauses the player, shows and unlocks the cursor, and shows the
        // first panel.
        PressButton("Inventory");
        CoFInventoryVUI IVUI = IC.GetComponent<CoFInventoryVUI>();
        Assert.True(VPC.paused);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(IVUI.OBJs[0].activeSelf);
        Category blocks = Object.FindObjectsOfType<Category>().Single(c => c.name == "Blocks");
        blocks.GetComponent<Button>().onClick.Invoke();
        Frames(1);
        Assert.True(blocks.content.activeSelf);
        Assert.Same(blocks.content, IVUI.activeCategorys[0]);
        // The first recipe under Blocks makes 4 planks from 1 wood.
        blocks.content.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Frames(1);
        CraftingWindow window = IVUI.craftingWindow.GetComponent<CraftingWindow>();
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal("Crafting Planks \u02C5", window.craftingName.text);
        Assert.Equal("4:", window.craftingQuan.text);
        RequirementsContainer row = Assert.Single(window.reqContainers).GetComponent<RequirementsContainer>();
        Assert.Equal("1:", row.req1Quan.text);
        Assert.False(row.req2Image.gameObject.activeSelf);
        // Hovering a requirement shows that item's description in the crafting window.
        row.req1HoverEvent.OnPointerEnter(new PointerEventData());
        Assert.Equal("Cut from trees; burns in a furnace.", window.currentDesc.GetChild(0).GetComponent<TMP_Text>().text);
        Button craft = window.GetComponentsInChildren<Button>().Single(b => b.name == "Craft");
        // Typing 2 crafts twice, 2 × 4 = 8 planks, using both wood and emptying slot 5.
        window.quanToCraft.text = "2";
        craft.onClick.Invoke();
        AssertSlot(Slot(0), "Planks", 8);
        Assert.Null(Slot(5).item);
        // With no wood left, a further craft changes nothing.
        craft.onClick.Invoke();
        AssertSlot(Slot(0), "Planks", 8);
        // Two products: the second one's stack comes before the first empty slot.
        CoFCraftingButton recipe = blocks.content.transform.GetChild(0).GetComponent<CoFCraftingButton>();
        recipe.product.Insert(0, new ItemNameAndQuantity("Stone", 1));
        Give(5, "Wood", 1);
        window.quanToCraft.text = "1";
        // One wood crafted once adds 4 planks (8 + 4 = 12) in slot 0 and puts 1 stone in slot 1.
        craft.onClick.Invoke();
        AssertSlot(Slot(0), "Planks", 12);
        AssertSlot(Slot(1), "Stone", 1);
        Category tools = Object.FindObjectsOfType<Category>().Single(c => c.name == "Tools");
        // Opening another category hides the one that was open.
        tools.GetComponent<Button>().onClick.Invoke();
        Assert.False(blocks.content.activeSelf);
        Assert.True(tools.content.activeSelf);
        // Closing and reopening shows the first panel again with no category open.
        PressButton("Inventory");
        PressButton("Inventory");
        Assert.True(IVUI.OBJs[0].activeSelf);
        Assert.False(tools.content.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SlotClicksMoveStackAndSwap()
    {
        LoadGame();
        Give(10, "Stone", 5);
        Give(12, "Stone", 62);
        Give(13, "Dirt", 2);
        // The first click on empty slot 11 moves nothing; selecting slot 10 and then 11 moves all
        // 5 stone.
        ClickSlot(Slot(11));
        ClickSlot(Slot(10));
        ClickSlot(Slot(11));
        Assert.Null(Slot(10).item);
        AssertSlot(Slot(11), "Stone", 5);
        // Moving 5 onto 62 fills the stack to 64 and leaves 3 behind.
        ClickSlot(Slot(11));
        ClickSlot(Slot(12));
        AssertSlot(Slot(12), "Stone", 64);
        AssertSlot(Slot(11), "Stone", 3);
        // Different items swap places: Dirt goes to 11 and the 3 stone to 13.
        ClickSlot(Slot(13));
        ClickSlot(Slot(11));
        AssertSlot(Slot(11), "Dirt", 2);
        AssertSlot(Slot(13), "Stone", 3);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ChestKeepsItsSlotsAcrossClosingAndReopening()
    {
        LoadGame();
        Vector3 pos = Place("Chest", GroundEast);
        Give(10, "Stone", 5);
        Give(11, "Dirt", 3);
        Open(pos);
        ChestVUI chest = VPC.UIOBJs[1].GetComponent<ChestVUI>();
        Assert.True(chest.gameObject.activeSelf);
        // The chest panel has 10 slots.
        Assert.Equal(10, chest.content.childCount);
        ItemSlot c0 = chest.content.GetChild(0).GetComponent<ItemSlot>();
        ItemSlot c1 = chest.content.GetChild(1).GetComponent<ItemSlot>();
        // Stone goes into c0; dirt clicked onto c0 swaps, sending the stone back to slot 11; that
        // stone then goes into c1.
        ClickSlot(Slot(10));
        ClickSlot(c0);
        ClickSlot(Slot(11));
        ClickSlot(c0);
        ClickSlot(Slot(11));
        ClickSlot(c1);
        PressButton("Inventory");
        Assert.False(chest.gameObject.activeSelf);
        // Clearing the visible slot after closing does not touch the stored chest, and reopening
        // refills c0 with dirt.
        c0.Clear();
        Open(pos);
        AssertSlot(c0, "Dirt", 3);
        AssertSlot(c1, "Stone", 5);
        Assert.Null(Slot(10).item);
        Assert.Null(Slot(11).item);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void FurnaceSmeltsWhileClosedAndGivesUpItsProduct()
    {
        LoadGame();
        Vector3 pos = Place("Furnace", GroundWest);
        Give(10, "Iron Ore", 3);
        Give(11, "Coal Ore", 2);
        Open(pos);
        PickFunaceVUI F = (PickFunaceVUI)FurnaceVUI.current;
        Assert.True(F.gameObject.activeSelf);
        // With the 3 iron ore in the smelt slot, the progress bar's maximum is 2.
        ClickSlot(Slot(10));
        ClickSlot(F.smelt);
        Assert.Equal(2, F.smeltingProgress.maxValue);
        ClickSlot(Slot(11));
        ClickSlot(F.fuel);
        // Furnace data is keyed by the block's position.
        FurnaceData FD = FurnaceController.current.furnaceDataByPos[pos];
        Assert.Equal("Iron Ore", FD.smeltItem.name);
        Frames(1);
        // One frame after loading ore and fuel, the indicator shows ironColor.
        Assert.Equal(F.ironColor, F.colorToChange.color);
        PressButton("Inventory");
        Assert.False(F.gameObject.activeSelf);
        // Smelting continues with the panel closed: within 110 frames it makes 1 iron from 1 ore
        // and 1 coal.
        Until(() => FD.prodItem.name == "Iron", 110);
        Assert.Equal(2, FD.smeltItem.quantity);
        Assert.Equal(1, FD.fuelItem.quantity);
        Open(pos);
        AssertSlot(F.prod, "Iron", 1);
        // Taking the product into slot 12 clears the furnace's product name.
        ClickSlot(F.prod);
        ClickSlot(Slot(12));
        AssertSlot(Slot(12), "Iron", 1);
        Assert.Null(FD.prodItem.name);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void CraftingTableAndMatterTransporterOpenTheirPanels()
    {
        LoadGame();
        Vector3 table = Place("Crafting Table", GroundWest);
        Vector3 transporter = Place("Matter Transporter", GroundEast);
        // The views are the first children of UIOBJs 3 and 4.
        GameObject tableView = VPC.UIOBJs[3].transform.GetChild(0).gameObject;
        GameObject transporterView = VPC.UIOBJs[4].transform.GetChild(0).gameObject;
        Open(table);
        Assert.True(tableView.activeSelf);
        // The player stands still while the panel is open.
        Vector3 standing = VPC.transform.position;
        Input.SetAxis("Vertical", -1);
        Frames(10);
        Input.SetAxis("Vertical", 0);
        Assert.Equal(standing, VPC.transform.position);
        // The inventory's first panel is also shown.
        Assert.True(IC.GetComponent<CoFInventoryVUI>().OBJs[0].activeSelf);
        PressButton("Inventory");
        Assert.False(tableView.activeSelf);
        Open(transporter);
        Assert.True(transporterView.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PlacedLightGetsALightObjectUntilBroken()
    {
        LoadGame();
        Vector3 pos = Place("Light", GroundWest);
        Frames(2);
        // After placement the light object sits at the block's centre, pos + 0.5 on each axis.
        GameObject light = PlayerController.current.lightOBJByPos[pos];
        Assert.True(light != null);
        Assert.Equal(pos + Vector3.one * 0.5f, light.transform.position);
        // Breaking the light removes its map entry and destroys the object.
        Break(pos);
        Frames(2);
        Assert.False(PlayerController.current.lightOBJByPos.ContainsKey(pos));
        Assert.True(light == null);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void DebugOverlaysShowTheLookedAtBlockAndChunk()
    {
        LoadGame();
        LookAt(Step);
        // F3 is held while B is pressed to open the block debugger.
        Input.SetKey(KeyCode.F3, true);
        Press(KeyCode.B);
        Transform block = VPC.displayBlockDebuggerOBJ.transform;
        Assert.True(VPC.displayDebuggerOBJ.activeSelf);
        Assert.True(block.gameObject.activeSelf);
        Assert.Equal("Block: Grass", block.GetChild(0).GetComponent<TMP_Text>().text);
        Assert.Equal("Biome: GrassLands", block.GetChild(1).GetComponent<TMP_Text>().text);
        Assert.Equal("Pos: " + Step, block.GetChild(4).GetComponent<TMP_Text>().text);
        Press(KeyCode.C);
        Assert.True(VPC.displayChunkDebuggerOBJ.activeSelf);
        // The chunk overlay sits at the chunk origin plus 10 on each axis, the middle of a 20-unit
        // chunk.
        Assert.Equal(ChunkInfo.chunkPosByGlobalPos(Step) + Vector3.one * 10, VPC.displayChunkDebuggerOBJ.transform.position);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void NumberKeySelectsTheHotbarSlotAndItsTool()
    {
        LoadGame();
        Give(2, "Stone Pickaxe", 1);
        // Alpha3 selects hotbar index 2 and makes its item the tool.
        Press(KeyCode.Alpha3);
        Assert.Same(Slot(2), IC.HotbarSelectedSlot);
        Assert.Equal("Stone Pickaxe", VPC.tool.name);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SlotAddReturnsLeftoversAndSplitClamps()
    {
        LoadGame();
        Give(0, "Stone", 60);
        // 60 + 10 fills the stack to 64 and returns the 6 that did not fit.
        Assert.Equal(6, Slot(0).Add(10));
        Assert.Equal(64, Slot(0).quantity);
        Give(1, "Stone", 5);
        // Splitting 2 from 5 returns 2 and leaves 3.
        Assert.Equal(2, Slot(1).Split(2));
        Assert.Equal(3, Slot(1).quantity);
        // Splitting more than the stack returns all 64 and empties the slot.
        Assert.Equal(64, Slot(0).Split(70));
        Assert.Null(Slot(0).item);
    }

    static FurnaceData Furnace(float x, string smelt, string fuel, int fuelCount, string prod = null, int prodCount = 0)
    {
        // Each furnace starts with 3 smelt items; it is registered directly at (x, 100, 0), with
        // no block placed there.
        FurnaceData FD = new FurnaceData
        {
            smeltItem = new ItemNameAndQuantity(smelt, 3),
            fuelItem = new ItemNameAndQuantity(fuel, fuelCount),
            prodItem = new ItemNameAndQuantity(prod, prodCount)
        };
        FurnaceController.current.AddFurnaceData(new Vector3(x, 100, 0), FD);
        return FD;
    }

    [Fact]
    public void FurnaceStopsWithoutAValidRecipeAndRefuelsOnlyWhenBurnedOut()
    {
        LoadGame();
        // Stone has no smelting recipe.
        FurnaceData unknown = Furnace(0, "Stone", "Coal Ore", 2);
        // The product slot already holds a different item.
        FurnaceData otherProduct = Furnace(1, "Iron Ore", "Coal Ore", 2, "Bronze Ingot", 1);
        // The product slot is already full at 64.
        FurnaceData full = Furnace(2, "Iron Ore", "Coal Ore", 2, "Iron", 64);
        FurnaceData planks = Furnace(3, "Iron Ore", "Planks", 2);
        // The planks furnace still has 1 unit of fuel time left.
        planks.fuelTimeLeft = 1;
        FurnaceData notFuel = Furnace(4, "Iron Ore", "Stone", 2);
        // The stone used as fuel still has 0.5 unit of fuel time left.
        notFuel.fuelTimeLeft = 0.5f;
        Frames(40);
        // After 40 frames the three blocked furnaces have used no fuel, made no progress and kept
        // all 3 smelt items.
        foreach (FurnaceData FD in new[] { unknown, otherProduct, full })
        {
            Assert.Equal(2, FD.fuelItem.quantity);
            Assert.Equal(0, FD.prodTimeSmelting);
            Assert.Equal(3, FD.smeltItem.quantity);
        }
        // The planks are refuelled only after the remaining fuel time runs out, between frames 40
        // and 60.
        Assert.Equal(2, planks.fuelItem.quantity);
        Frames(20);
        Assert.Equal(1, planks.fuelItem.quantity);
        // Stone is never used as fuel; progress stops at the 0.5 the leftover fuel time paid for.
        Assert.Equal(2, notFuel.fuelItem.quantity);
        Assert.Equal(0.5f, notFuel.prodTimeSmelting, 3);
        Assert.Empty(Engine.exceptions);
    }
}

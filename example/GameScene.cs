/*
 * Builds the playable scene in code: the world, a player carrying every gameplay component, the
 * player's HUD, an inventory with categorised recipes, the block panels, the music and two enemy
 * spawners. Prefabs are made first so the bow and the spawners can reference them. The inventory
 * is built after the player is active and is then handed to the player controller along with the
 * panels. Objects whose components read their fields when they come alive are built inactive,
 * filled in, then switched on. Small helpers turn names and numbers into items, tools, furnace
 * entries, recipe buttons and enemies.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build index 1: the game. Creates the world, the player with its HUD and panels, the inventory
/// with its recipes, the furnaces, the music, the enemy spawner and the prefabs, with the values a
/// scene would hold. Art and sound are blank placeholders.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Prefab references filled by BuildPrefabs and copied later in Build; being static, they are
    /// overwritten each time Build runs.
    /// </summary>
    public static GameObject wolfPrefab;
    public static GameObject enemyTestPrefab;
    public static GameObject poisonSludgePrefab;
    public static GameObject arrowPrefab;
    public static GameObject lightPrefab;

    public static void Build()
    {
        // This must run before anything below, because the bow, the player and the spawners copy
        // these static references; if it ran later they would copy nulls.
        BuildPrefabs();

        GameObject worldObj = Make.Obj("World", null);
        // In Unity, a component added to an inactive object waits until activation to run Awake
        // and OnEnable, so the World already has these settings the first time it runs.
        worldObj.SetActive(false);
        World world = worldObj.AddComponent<World>();
        world.saveLoad = true;
        world.chunksRenderPerFrame = 2;
        world.chunksToPoolPerFrame = 4;
        worldObj.SetActive(true);

        FurnaceController furnaces = Make.Add<FurnaceController>("Furnaces", null);
        // Smeltables carry a smelt time and a product name, while fuels carry only a burn time;
        // the product names must match item names elsewhere, as Iron and Bronze Ingot do in the
        // inventory's list.
        furnaces.furnaceItems = new List<FurnaceItem>
        {
            Smeltable("Iron Ore", 2, "Iron"),
            Smeltable("Bronze", 3, "Bronze Ingot"),
            Fuel("Coal Ore", 8),
            Fuel("Wood", 3),
            Fuel("Planks", 2)
        };

        // Root RectTransform that every bar, field, text and panel below is parented to.
        Transform hud = Make.Obj("HUD", null, typeof(RectTransform)).transform;

        // The player: later Starts read what earlier ones set up.
        GameObject player = Make.Obj("Player", null);
        // Kept inactive until every field below is set, so none of the player's components runs
        // early with empty references.
        player.SetActive(false);
        player.transform.position = new Vector3(0, 16.67f, 0);
        CharacterController CC = player.AddComponent<CharacterController>();
        // Radius 0.3 is half the box collider's 0.6 width, so the capsule and the box line up.
        CC.radius = 0.3f;
        VoxelCharacterController VCC = player.AddComponent<VoxelCharacterController>();
        Health health = player.AddComponent<Health>();
        Stamina stamina = player.AddComponent<Stamina>();
        VoxelPlayerController VPC = player.AddComponent<VoxelPlayerController>();
        PlayerController PC = player.AddComponent<PlayerController>();
        BoxCollider body = player.AddComponent<BoxCollider>();
        body.size = new Vector3(0.6f, 1.8f, 0.6f);
        // Visual child scaled to the collider's 0.6 × 1.8 × 0.6 and handed to the voxel controller
        // as obj.
        Transform bodyBox = Make.Obj("Body", player.transform).transform;
        bodyBox.localScale = body.size;
        Transform cam = Make.Obj("Camera", player.transform, typeof(Camera)).transform;
        // The camera sits 0.7 above the player's origin and also serves as the controller's head.
        cam.localPosition = new Vector3(0, 0.7f, 0);

        VCC.CC = CC;
        VCC.head = cam;
        VCC.obj = bodyBox;
        VCC.upCheckDis = 0.1f;
        VCC.downCheckDis = 0.1f;
        VCC.sideCheckDis = 0.1f;
        VCC.jumpHeight = 1.3f;

        health.startingValue = 20;
        // Poison is the only listed effect; a matching Poison slider is created under the status
        // effects parent.
        health.possibleEffects = new List<string> { "Poison" };
        health.alignedWith = new[] { "Player" };
        health.autoRegen = true;
        health.timeToRegen = 5;
        health.regenFrequancy = 1;
        health.healAmount = 1;

        stamina.startingValue = 20;
        stamina.recoverySpeed = 4;
        stamina.recoveryTime = 3;

        VPC.VCC = VCC;
        VPC.walkSpeed = 4;
        VPC.sprintSpeed = 7;
        VPC.reach = 5;
        // Tool arguments are toughness, speed multiplier and damage. The hand (1, 1, 1) is kept
        // apart from the list as the default, and the sword keeps the hand's toughness and speed
        // but deals 6.
        VPC.toolDefault = Tool("Hand", 1, 1, 1);
        VPC.toolItems = new List<ToolItem>
        {
            Tool("Wooden Pickaxe", 2, 2, 2),
            Tool("Stone Pickaxe", 3, 3, 3),
            Tool("Iron Pickaxe", 4, 4, 4),
            Tool("Sword", 1, 1, 6)
        };
        VPC.blockCanBreak = Color.white;
        VPC.blockUnbreakable = Color.red;
        VPC.blockBroken = Color.black;
        VPC.aboveGroundSkybox = new Material { name = "Sky" };
        VPC.belowGroundSkybox = new Material { name = "Underground Sky" };
        // Its first child must stay the Chunks text, because Program.Screen reads the loading text
        // through GetChild(0).
        VPC.loadingScreen = Make.Obj("Loading Screen", hud);
        Make.Text("Chunks", VPC.loadingScreen.transform);
        VPC.sun = Make.Obj("Sun", null);
        VPC.torch = Make.Obj("Torch", player.transform);
        VPC.waterEffect = Make.Obj("Water Effect", hud);
        VPC.waterEffect.SetActive(false);
        VPC.highlightBlockOBJ = BlockOutline("Highlight Block");
        VPC.placeBlockOBJ = BlockOutline("Place Block");
        VPC.displayDebuggerOBJ = Make.Obj("Debugger", hud);
        VPC.displayBlockDebuggerOBJ = Make.Obj("Block Debugger", hud);
        // Five text children under the block debugger, created in this order.
        foreach (string line in new[] { "Block", "Biome", "Index", "Top", "Pos" })
            Make.Text(line, VPC.displayBlockDebuggerOBJ.transform);
        // The chunk debugger reuses the mesh outline builder rather than being a HUD object.
        VPC.displayChunkDebuggerOBJ = BlockOutline("Chunk Debugger");

        PC.stamina = stamina;
        PC.sprintDMG = 10;
        PC.attackSTMDMG = 2;
        PC.staminaOutSpeed = 1.5f;
        PC.minMaxFallDMG = new Vector2(12, 30);
        PC.hurtSounds = new List<AudioClip> { Make.Clip("Hurt", 0.5f) };
        // The bow is a ScriptableObject created at runtime that holds the arrow prefab from
        // BuildPrefabs and an arrow speed of 20.
        Bow bow = ScriptableObject.CreateInstance<Bow>();
        bow.name = "Bow";
        bow.arrow = arrowPrefab;
        bow.arrowsSpeed = 20;
        PC.toolItems = new List<ScriptableObject> { bow };
        // The bars get a max of 1 and keep the default min of 0, so whatever drives them must
        // scale values into 0..1.
        PC.healthBar = Make.Slider("Health Bar", hud, 1);
        Make.Obj("Background", PC.healthBar.transform);
        Make.Add<Image>("Fill", Make.Obj("Fill Area", PC.healthBar.transform).transform);
        PC.staminaBar = Make.Slider("Stamina Bar", hud, 1);
        Make.Obj("Indicator", PC.staminaBar.transform);
        PC.statusEffectsParent = Make.Obj("Status Effects", hud).transform;
        // The Poison slider starts hidden; its name matches the single entry in
        // health.possibleEffects.
        Make.Slider("Poison", PC.statusEffectsParent, 1).gameObject.SetActive(false);
        PC.hitCollider = body;
        PC.lightPrefab = lightPrefab;
        // All three render distance fields call the same method when editing ends, and the typed
        // text is dropped.
        PC.XZ = Make.Field("Render Distance XZ", hud, PC.UpdateRenderDistance);
        PC.up = Make.Field("Render Distance Up", hud, PC.UpdateRenderDistance);
        PC.DN = Make.Field("Render Distance Down", hud, PC.UpdateRenderDistance);
        PC.title = Make.Text("Render Distance Title", hud);
        PC.musicSlider = Make.Slider("Music", hud, 1);
        // The slider's value is discarded; UpdateAudio takes no argument.
        PC.musicSlider.onValueChanged.AddListener(value => PC.UpdateAudio());
        PC.damageIndicator = Make.Add<Image>("Damage Indicator", hud).transform;
        PC.deathScreen = Make.Obj("Death Screen", hud);
        PC.deathMessage = Make.Text("Death Message", PC.deathScreen.transform);
        // Respawn and Quit are children of the death screen, so they are hidden and shown with it.
        Make.Button("Respawn", PC.deathScreen.transform, PC.Respawn);
        Make.Button("Quit", PC.deathScreen.transform, PC.Quit);
        PC.deathScreen.SetActive(false);

        // Activation runs the deferred Awake and OnEnable of the player's components, in the order
        // they were added.
        player.SetActive(true);

        // Built after the player's activation, so the controller receives the inventory and UIOBJs
        // only after its own Awake has run.
        InventoryController inventory = BuildInventory();
        VPC.inventory = inventory;

        // The first entry is the inventory object itself; the other four are the block panels,
        // each given its blockName by its builder: Chest, Furnace, Crafting Table and Matter
        // Transporter.
        VPC.UIOBJs = new[]
        {
            inventory.gameObject,
            BuildChestPanel(hud, inventory),
            BuildFurnacePanel(hud, inventory),
            Panel<CraftingTableVUI>(hud, "Crafting Table").gameObject,
            Panel<MatterTransporterVUI>(hud, "Matter Transporter").gameObject
        };

        GameObject music = Make.Obj("Music", null);
        BGMController BGM = music.AddComponent<BGMController>();
        BGM.musicSource = music.AddComponent<AudioSource>();
        // Placeholder clips 30, 45 and 60 seconds long at Make.Clip's sample rate.
        BGM.musicTracks = new List<AudioClip> { Make.Clip("Track 1", 30), Make.Clip("Track 2", 45), Make.Clip("Track 3", 60) };
        BGM.minMaxDelay = new Vector2(5, 15);

        // Two spawners on one object, wolves and enemies: both parent to it and share its cap.
        GameObject enemies = Make.Obj("Enemies", null);
        foreach (GameObject prefab in new[] { wolfPrefab, enemyTestPrefab })
        {
            // Each pass adds another EnemySpawner to the same object, one per prefab, and both use
            // the poison sludge prefab.
            EnemySpawner spawner = enemies.AddComponent<EnemySpawner>();
            spawner.timeTestSpawn = 5;
            spawner.maxTimeTestSpawn = 10;
            spawner.minEnemies = 2;
            spawner.distanceFromPlayer = 12;
            spawner.enemyPrefab = prefab;
            spawner.poisonEnemyPrefab = poisonSludgePrefab;
        }
    }

    /// <summary>
    /// Stack of 64, smelt time and product by name; for example, Iron Ore takes 2 and yields Iron.
    /// </summary>
    static FurnaceItem Smeltable(string name, float smeltTime, string product)
    {
        return new FurnaceItem { name = name, maxStack = 64, smeltable = true, smeltTime = smeltTime, itemProduced = product };
    }

    /// <summary>
    /// Stack of 64 and a burn time: Coal Ore's 8 outlasts Wood's 3 and Planks' 2.
    /// </summary>
    static FurnaceItem Fuel(string name, float fuelTime)
    {
        return new FurnaceItem { name = name, maxStack = 64, fuel = true, fuelTime = fuelTime };
    }

    static ToolItem Tool(string name, float toughness, float speedMult, float dmg)
    {
        // Tools never stack, because maxStack is fixed at 1.
        return new ToolItem { name = name, maxStack = 1, toughness = toughness, speedMult = speedMult, dmg = dmg };
    }

    static GameObject BlockOutline(string name)
    {
        // Each call makes its own mesh filter, renderer and fresh material, so no two outlines
        // share a material.
        GameObject obj = Make.Obj(name, null, typeof(MeshFilter), typeof(MeshRenderer));
        obj.GetComponent<MeshRenderer>().sharedMaterial = new Material();
        return obj;
    }

    static InventoryController BuildInventory()
    {
        GameObject obj = Make.Obj("Inventory", null, typeof(RectTransform));
        // Inactive until all slots, recipes and categories exist, so InventoryController and
        // CoFInventoryVUI run their Awake with everything in place.
        obj.SetActive(false);
        InventoryController inventory = obj.AddComponent<InventoryController>();
        CoFInventoryVUI IVUI = obj.AddComponent<CoFInventoryVUI>();
        // Plain items with no block, tool or furnace data. Their names are the ones recipes and
        // products use; Bow is the single one with a stack of 1.
        inventory.items = new List<Item>
        {
            new Item { name = "Arrow", maxStack = 64 },
            new Item { name = "Bone", maxStack = 64 },
            new Item { name = "Bow", maxStack = 1 },
            new Item { name = "Stick", maxStack = 64 },
            new Item { name = "Iron", maxStack = 64 },
            new Item { name = "Bronze", maxStack = 64 },
            new Item { name = "Bronze Ingot", maxStack = 64 }
        };
        inventory.content = Make.Obj("Slots", obj.transform, typeof(RectTransform)).transform;
        // 30 slots: i 0–8 become Hotbar 1–9, i 9 becomes Arrows, and i 10–29 become Storage 1–20
        // through i − 9 (i 10 gives Storage 1, i 29 gives Storage 20).
        for (int i = 0; i < 30; i++)
            Make.Slot<ItemSlot>(i < 9 ? "Hotbar " + (i + 1) : i == 9 ? "Arrows" : "Storage " + (i - 9), inventory.content, inventory, true);

        GameObject panel = Make.Obj("Inventory Panel", obj.transform, typeof(RectTransform));
        // "Hand" is the name the chest, furnace and crafting table panels list in their
        // IUIToEnable.
        IVUI.blockName = "Hand";
        IVUI.IUIToEnable = new string[0];
        IVUI.OBJs = new[] { panel };
        // Holds a single element, which starts as null.
        IVUI.activeCategorys = new GameObject[1];
        IVUI.craftingWindow = BuildCraftingWindow(obj.transform);

        // Each Recipe call finishes before its Category call, so the entries exist unparented and
        // Category moves them into its list; the categories appear in the order Blocks, Tools,
        // Materials.
        Category(panel.transform, "Blocks",
            Recipe("Planks", 4, Make.Stack("Wood", 1)),
            Recipe("Crafting Table", 1, Make.Stack("Planks", 4)),
            Recipe("Chest", 1, Make.Stack("Planks", 8)),
            Recipe("Furnace", 1, Make.Stack("Stone", 8)),
            Recipe("Matter Transporter", 1, Make.Stack("Iron", 4), Make.Stack("Carbon", 2)));
        Category(panel.transform, "Tools",
            Recipe("Wooden Pickaxe", 1, Make.Stack("Planks", 3), Make.Stack("Stick", 2)),
            Recipe("Stone Pickaxe", 1, Make.Stack("Stone", 3), Make.Stack("Stick", 2)),
            Recipe("Iron Pickaxe", 1, Make.Stack("Iron", 3), Make.Stack("Stick", 2)),
            Recipe("Sword", 1, Make.Stack("Iron", 2), Make.Stack("Stick", 1)),
            Recipe("Bow", 1, Make.Stack("Stick", 3), Make.Stack("Bone", 2)));
        Category(panel.transform, "Materials",
            Recipe("Stick", 4, Make.Stack("Planks", 2)),
            Recipe("Arrow", 4, Make.Stack("Stick", 1), Make.Stack("Bone", 1)),
            Recipe("Bronze", 2, Make.Stack("Copper Ore", 2), Make.Stack("Carbon", 1)));
        obj.SetActive(true);
        return inventory;
    }

    /// <summary>
    /// A category button (Category and CoFCategory) whose content lists its recipe entries.
    /// </summary>
    static void Category(Transform panel, string name, params GameObject[] recipes)
    {
        // The button and its list are both children of the panel, so Category.Clicked's loop over
        // the button's siblings reaches every other category button and hides that button's list.
        GameObject button = Make.Obj(name, panel, typeof(RectTransform));
        Category category = button.AddComponent<Category>();
        // CoFCategory is added beside Category with no fields set here.
        button.AddComponent<CoFCategory>();
        category.content = Make.Obj(name + " List", panel, typeof(RectTransform));
        button.AddComponent<Button>().onClick.AddListener(category.Clicked);
        foreach (GameObject recipe in recipes)
            recipe.transform.SetParent(category.content.transform, false);
        // Lists start hidden, and one is shown only when its button is clicked.
        category.content.SetActive(false);
    }

    static GameObject Recipe(string product, int quantity, params ItemNameAndQuantity[] requirements)
    {
        GameObject entry = Make.Obj(product, null, typeof(RectTransform));
        // Inactive while its components are added, so their Awake runs at reactivation, after
        // product and requirements are set.
        entry.SetActive(false);
        Make.Add<Image>("Icon", entry.transform);
        CoFCraftingButton button = entry.AddComponent<CoFCraftingButton>();
        // The product is a one-element list holding the name and its yield, for example Planks × 4
        // from one Wood.
        button.product = new List<ItemNameAndQuantity> { Make.Stack(product, quantity) };
        button.requirements = new List<ItemNameAndQuantity>(requirements);
        InventoryVUIPointer pointer = entry.AddComponent<InventoryVUIPointer>();
        // A click goes to the pointer's Selected, not to the crafting button.
        entry.AddComponent<Button>().onClick.AddListener(pointer.Selected);
        entry.SetActive(true);
        return entry;
    }

    static GameObject BuildCraftingWindow(Transform parent)
    {
        GameObject obj = Make.Obj("Crafting Window", parent, typeof(RectTransform));
        CraftingWindow window = obj.AddComponent<CraftingWindow>();
        // Layout sits under Scroll. The cast below holds because Make.Obj created it with a
        // RectTransform.
        Transform layout = Make.Obj("Layout", Make.Obj("Scroll", obj.transform, typeof(RectTransform)).transform, typeof(RectTransform)).transform;
        window.parentLayout = (RectTransform)layout;
        window.craftingImage = Make.Add<Image>("Product Image", layout);
        window.craftingQuan = Make.Text("Product Quantity", layout);
        window.craftingName = Make.Text("Product Name", layout);
        window.requirementsHeader = Make.Text("Requirements", layout).transform;
        window.requirementsFooter = Make.Obj("Requirements Footer", layout).transform;
        window.quanToCraft = Make.Add<TMP_InputField>("Amount", layout);
        // Craft is added to the layout last, after the amount field.
        Make.Button("Craft", layout, window.Craft);

        // A row template with two requirement images, each carrying its own hover event, passed to
        // the window as requirementsPrefab.
        GameObject row = Engine.Prefab(Make.Obj("Requirement Row", null, typeof(RectTransform)));
        RequirementsContainer container = row.AddComponent<RequirementsContainer>();
        container.req1Image = Make.Add<Image>("Requirement 1", row.transform);
        container.req1Quan = Make.Text("Quantity 1", row.transform);
        container.req1HoverEvent = container.req1Image.gameObject.AddComponent<PointerHoverEvent>();
        container.req2Image = Make.Add<Image>("Requirement 2", row.transform);
        container.req2Quan = Make.Text("Quantity 2", row.transform);
        container.req2HoverEvent = container.req2Image.gameObject.AddComponent<PointerHoverEvent>();
        window.requirementsPrefab = row;
        // Description templates: Base Description comes first, followed by ones named after the
        // Wood and Stone items.
        window.descriptionPrefabs = new List<GameObject>
        {
            Description("Base Description", "A material."),
            Description("Wood", "Cut from trees; burns in a furnace."),
            Description("Stone", "Needs a pickaxe to mine.")
        };
        return obj;
    }

    static GameObject Description(string name, string text)
    {
        GameObject description = Engine.Prefab(Make.Obj(name, null, typeof(RectTransform)));
        // The description text is written straight into a single Text child.
        Make.Text("Text", description.transform, text);
        return description;
    }

    static GameObject BuildChestPanel(Transform hud, InventoryController inventory)
    {
        GameObject panel = Make.Obj("Chest Panel", hud, typeof(RectTransform));
        ChestVUI chest = panel.AddComponent<ChestVUI>();
        chest.blockName = "Chest";
        chest.IUIToEnable = new[] { "Hand" };
        chest.content = Make.Obj("Chest Slots", panel.transform, typeof(RectTransform)).transform;
        // Ten chest slots, flagged as not part of the player inventory, each pointed at this
        // ChestVUI through toUpdate.
        for (int i = 0; i < 10; i++)
            Make.Slot<ChestItemSlot>("Chest Slot " + (i + 1), chest.content, inventory, false).toUpdate = chest;
        return panel;
    }

    static GameObject BuildFurnacePanel(Transform hud, InventoryController inventory)
    {
        GameObject panel = Make.Obj("Furnace Panel", hud, typeof(RectTransform));
        PickFunaceVUI furnace = panel.AddComponent<PickFunaceVUI>();
        furnace.blockName = "Furnace";
        furnace.IUIToEnable = new[] { "Hand" };
        Transform slots = Make.Obj("Furnace Slots", panel.transform, typeof(RectTransform)).transform;
        // Three slots, in the order smelt, fuel and product, all tied to the player inventory.
        furnace.smelt = Make.Slot<FurnaceItemSlot>("Smelt", slots, inventory, false);
        furnace.fuel = Make.Slot<FurnaceItemSlot>("Fuel", slots, inventory, false);
        furnace.prod = Make.Slot<FurnaceItemSlot>("Product", slots, inventory, false);
        furnace.smeltingProgress = Make.Slider("Smelting Progress", panel.transform, 1);
        furnace.fuelLeft = Make.Slider("Fuel Left", panel.transform, 1);
        furnace.colorToChange = Make.Add<Image>("Ore Tint", panel.transform);
        furnace.ironColor = new Color(0.8f, 0.8f, 0.85f);
        furnace.bronzeColor = new Color(0.8f, 0.5f, 0.2f);
        return panel;
    }

    /// <summary>
    /// Only CraftingTableVUI and MatterTransporterVUI get blockName, IUIToEnable and OBJs set; any
    /// other T gets just its object and an empty view.
    /// </summary>
    static T Panel<T>(Transform hud, string blockName) where T : Component
    {
        GameObject obj = Make.Obj(blockName + " Panel", hud, typeof(RectTransform));
        T panel = obj.AddComponent<T>();
        GameObject view = Make.Obj(blockName + " View", obj.transform, typeof(RectTransform));
        if (panel is CraftingTableVUI table)
        {
            table.blockName = blockName;
            table.IUIToEnable = new[] { "Hand" };
            table.OBJs = new[] { view };
        }
        else if (panel is MatterTransporterVUI transporter)
        {
            transporter.blockName = blockName;
            // Unlike the crafting table, the matter transporter lists no names to enable.
            transporter.IUIToEnable = new string[0];
            transporter.OBJs = new[] { view };
        }
        return panel;
    }

    static void BuildPrefabs()
    {
        // The light prefab is given to PC.lightPrefab.
        lightPrefab = Engine.Prefab(Make.Obj("Light", null));

        // Arrow: a trigger box of 0.1 × 0.1 × 0.6, long along local z, with a timeToDestroy of 10
        // and damage 4.
        arrowPrefab = Engine.Prefab(Make.Obj("Arrow", null, typeof(BowsArrow), typeof(Rigidbody), typeof(BoxCollider)));
        arrowPrefab.GetComponent<BowsArrow>().timeToDestroy = 10;
        arrowPrefab.GetComponent<BowsArrow>().DMG = 4;
        arrowPrefab.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.6f);
        arrowPrefab.GetComponent<BoxCollider>().isTrigger = true;

        poisonSludgePrefab = Engine.Prefab(Make.Obj("Poison Sludge", null, typeof(PoisonSludge), typeof(Health), typeof(BoxCollider)));
        poisonSludgePrefab.GetComponent<PoisonSludge>().poisonDMGPerSecond = 5;
        // Health 5, with no effects and aligned with Enemy.
        EnemyHealth(poisonSludgePrefab, 5);
        BoxCollider puddle = poisonSludgePrefab.GetComponent<BoxCollider>();
        puddle.isTrigger = true;
        puddle.size = new Vector3(1, 0.5f, 1);
        // A centre of 0.25 with a height of 0.5 puts the puddle box between 0 and 0.5 above the
        // origin.
        puddle.center = new Vector3(0, 0.25f, 0);

        // Wolf size 0.8 × 0.8 × 1.2: Enemy gives it a radius of 0.4 and an attack box of 1.2 × 1.0
        // × 1.6, which is replaced below.
        wolfPrefab = Enemy("Wolf", typeof(Wolf), 15, new Vector3(0.8f, 0.8f, 1.2f));
        Wolf wolf = wolfPrefab.GetComponent<Wolf>();
        wolf.ATKSpeed = 1;
        wolf.speed = 3;
        wolf.swimingSpeed = 2;
        wolf.sight = 10;
        wolf.maxFollow = 16;
        wolf.timeTillMoveToSet = 4;
        wolf.despawnTimer = 10;
        // Index 0 works because Enemy adds exactly one Slider child and one text child, and the
        // root has neither.
        wolf.healthBar = wolfPrefab.GetComponentsInChildren<Slider>()[0];
        wolf.healthText = wolfPrefab.GetComponentsInChildren<TMP_Text>()[0];
        // The wolf is the only enemy given an Animator.
        wolf.animator = wolfPrefab.AddComponent<Animator>();
        // The root's only BoxCollider is the trigger that Enemy added.
        wolf.attackCollider = wolfPrefab.GetComponent<BoxCollider>();
        // A wolf stops 1.5 from its target, so its bite reaches past that.
        wolf.attackCollider.size = new Vector3(2.6f, 1.2f, 2.6f);
        wolf.VCC = wolfPrefab.GetComponent<VoxelCharacterController>();

        // Size 0.6 × 1.8 × 0.6 gives a radius of 0.3, an attack box of 1.0 × 2.0 × 1.0 and a head
        // at (0, 0.6, 0.2).
        enemyTestPrefab = Enemy("Enemy", typeof(EnemyTest), 10, new Vector3(0.6f, 1.8f, 0.6f));
        EnemyTest enemy = enemyTestPrefab.GetComponent<EnemyTest>();
        enemy.ATKSpeed = 1;
        enemy.speed = 3;
        enemy.sight = 10;
        enemy.maxFollow = 20;
        enemy.timeTillMoveToSet = 4;
        enemy.healthBar = enemyTestPrefab.GetComponentsInChildren<Slider>()[0];
        enemy.healthText = enemyTestPrefab.GetComponentsInChildren<TMP_Text>()[0];
        enemy.VCC = enemyTestPrefab.GetComponent<VoxelCharacterController>();
    }

    /// <summary>
    /// An enemy walking with the voxel character controller, its trigger box as its attack reach.
    /// </summary>
    static GameObject Enemy(string name, System.Type script, float health, Vector3 size)
    {
        GameObject obj = Engine.Prefab(Make.Obj(name, null));
        CharacterController CC = obj.AddComponent<CharacterController>();
        // Radius is half the width: 0.4 for the wolf and 0.3 for the test enemy.
        CC.radius = size.x / 2;
        VoxelCharacterController VCC = obj.AddComponent<VoxelCharacterController>();
        obj.AddComponent<Health>();
        EnemyHealth(obj, health);
        obj.AddComponent(script);
        BoxCollider attack = obj.AddComponent<BoxCollider>();
        attack.isTrigger = true;
        // Body size plus 0.4 across and 0.2 in height; with the default centre, that is 0.2 beyond
        // each side and 0.1 past the top and bottom.
        attack.size = size + new Vector3(0.4f, 0.2f, 0.4f);
        VCC.CC = CC;
        VCC.obj = Make.Obj("Body", obj.transform).transform;
        VCC.obj.localScale = size;
        VCC.head = Make.Obj("Head", obj.transform).transform;
        // Head at a third of the height up and a third of the length forward; for the wolf, (0,
        // 0.27, 0.4).
        VCC.head.localPosition = new Vector3(0, size.y / 3, size.z / 3);
        VCC.upCheckDis = 0.1f;
        VCC.downCheckDis = 0.1f;
        VCC.sideCheckDis = 0.1f;
        VCC.jumpHeight = 1.2f;
        // These two children are what BuildPrefabs later fetches at index 0.
        Make.Slider("Health Bar", obj.transform, 1);
        Make.Text("Health Text", obj.transform);
        return obj;
    }

    static void EnemyHealth(GameObject obj, float value)
    {
        // Expects a Health component already on obj. The player's Health is aligned with Player,
        // while enemies and the sludge get Enemy and no effects.
        Health health = obj.GetComponent<Health>();
        health.startingValue = value;
        health.possibleEffects = new List<string>();
        health.alignedWith = new[] { "Enemy" };
    }
}

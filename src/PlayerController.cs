/*
 * Connects the player's Health and Stamina to HUD elements and to the voxel player controller.
 * Each frame it handles fall damage, raycast melee hits, sprint stamina drain and tool clicks.
 * Start loads saved COFPlayerData from PlayerData.txt when that file exists, and registers
 * BiomeChanged and Save as controller callbacks. BiomeChanged switches lighting and the render
 * distance between underground and surface. UpdateRenderDistance clamps the distance and stores it
 * for the active mode. FixedUpdate keeps a light object spawned for every tracked Light block.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Voxel_World_Gen;
using System.Linq;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    World W;
    VoxelPlayerController VPC;
    Health health;
    public Stamina stamina;
    /// <summary>
    /// Vertical speed from the latest airborne frame, read on landing to size fall damage.
    /// </summary>
    float lastYSpeed;

    public float sprintDMG;
    public float attackSTMDMG;

    public float staminaOutSpeed;
    float walkSpeed;
    float sprintSpeed;

    /// <summary>
    /// x is the landing speed at which fall damage begins, and y is the speed that deals full
    /// health.
    /// </summary>
    public Vector2 minMaxFallDMG;

    /// <summary>
    /// Filled from toolItems by asset name, so a hotbar item with the same name triggers that tool;
    /// an asset that is not an ICoFToolItem is stored as null.
    /// </summary>
    public Dictionary<string, ICoFToolItem> toolByName = new Dictionary<string, ICoFToolItem>();
    public List<ScriptableObject> toolItems = new List<ScriptableObject>();

    public List<AudioClip> hurtSounds;

    [Header("Info")]
    public string biome;

    [Header("Object references")]
    public Slider healthBar;
    public Slider staminaBar;
    public Transform statusEffectsParent;
    public BoxCollider hitCollider;
    public GameObject lightPrefab;

    public TMP_InputField XZ;
    public TMP_InputField up;
    public TMP_InputField DN;

    public TMP_Text title;

    public Slider musicSlider;

    public static PlayerController current;
    /// <summary>
    /// Light block positions mapped to their spawned object; a null or destroyed object is
    /// respawned by FixedUpdate.
    /// </summary>
    public ConcurrentDictionary<Vector3, GameObject> lightOBJByPos = new ConcurrentDictionary<Vector3, GameObject>();

    public Transform damageIndicator;
    public GameObject deathScreen;
    public TMP_Text deathMessage;

    /// <summary>
    /// Biome names that count as underground, taken from the UnderGround region's requiredBiomes.
    /// </summary>
    [HideInInspector] public List<string> underGroundNames;
    /// <summary>
    /// Chooses which saved render distance UpdateRenderDistance writes to.
    /// </summary>
    bool underGround = false;

    public COFPlayerData PD;

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        W = World.current;

        // The constructor defaults hold unless the save file exists, in which case its JSON
        // overwrites the matching fields.
        PD = new COFPlayerData();
        if (W.FE.GetFiles(World.savesPath).Select(names => names.Name).ToList().Contains("PlayerData.txt"))
        {
            JsonUtility.FromJsonOverwrite(W.FE.Read(World.savesPath, "PlayerData.txt"), PD);
            BGMController.current.musicSource.volume = PD.musicVolume;
        }

        VPC = VoxelPlayerController.current;
        VPC.VCC.biomeChanged = BiomeChanged;
        VPC.save = Save;

        // The fields show the world's current distances until BiomeChanged loads the saved ones.
        XZ.text = W.renderDistanceXZ.ToString();
        up.text = W.renderDistanceUp.ToString();
        DN.text = W.renderDistanceDown.ToString();

        musicSlider.value = PD.musicVolume;
        BGMController.current.musicSource.volume = PD.musicVolume;

        underGroundNames = new List<string>();
        // With several UnderGround regions the last one wins; with none the list stays empty and
        // every biome counts as surface.
        foreach(IRegion r in BlockGen.regions)
        {
            if (r.GetType().Name == "UnderGround")
            {
                var UG = r as UnderGround;
                underGroundNames = UG.requiredBiomes.ToList();
            }
        }

        health = gameObject.GetComponent<Health>();
        healthBar.maxValue = health.startingValue;
        healthBar.value = health.startingValue;
        health.Changed += info =>
        {
            healthBar.value = health.value;
            if (health.value > health.startingValue / 2)
            {
                // Above half health the fill blends from yellow to green; with startingValue 100
                // and value 75 the colour sits halfway between them.
                healthBar.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = Color.Lerp(Color.yellow, Color.green, Mathf.InverseLerp(health.startingValue / 2, health.startingValue, health.value));
            }
            else
            {
                // Starting the blend at 1 makes the bar fully red at 1 health or less.
                healthBar.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = Color.Lerp(Color.red, Color.yellow, Mathf.InverseLerp(1, health.startingValue / 2, health.value));
            }
            // Damage named after a status effect in possibleEffects updates the bar but skips the
            // red flash and hurt sound.
            if (info.damage > 0 && !health.possibleEffects.Contains(info.attackerName))
            {
                StartCoroutine(DamageIndicatorUpdator());
            }
        };
        health.Died += info =>
        {
            deathScreen.SetActive(true);
            deathMessage.text = "You Died From " + info.murderer;
            health.isDead = true;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            // Both velocity delegates return zero until Respawn restores them.
            VPC.VCC.velocity = new VoxelCharacterController.Velocity(() => { return Vector3.zero; });
            VPC.UnpausedVelocity = new VoxelCharacterController.Velocity(() => { return Vector3.zero; });
        };

        foreach(Transform T in statusEffectsParent)
        {
            if (T.TryGetComponent(out Slider slider))
            {
                // The child's sibling index, which counts every child, picks the effect from
                // possibleEffects, so the child order must match that list.
                IStatusEffect statusEffect = health.effectByName[health.possibleEffects[T.GetSiblingIndex()]];
                slider.maxValue = statusEffect.Capacity;
                statusEffect.Changed += info =>
                {
                    slider.value = info;
                    // A bar is visible only while its effect has a positive value.
                    if (info > 0)
                    {
                        T.gameObject.SetActive(true);
                    }
                    else
                    {
                        T.gameObject.SetActive(false);
                    }
                };
            }
        }

        staminaBar.maxValue = stamina.startingValue;
        staminaBar.value = stamina.startingValue;

        walkSpeed = VPC.walkSpeed;
        sprintSpeed = VPC.sprintSpeed;

        stamina.StaminaChanged += info =>
        {
            staminaBar.value = info;
            if (stamina.value > 5.01f)
            {
                staminaBar.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                staminaBar.transform.GetChild(0).gameObject.SetActive(false);
            }
        };
        // When the exhaustion lockout ends, this adds 4 stamina and restores the speeds saved from
        // the controller earlier in Start.
        stamina.StaminaPositive += () =>
        {
            stamina.StaminaChange(4);
            VPC.walkSpeed = walkSpeed;
            VPC.sprintSpeed = sprintSpeed;
        };
        stamina.StaminaOut += () =>
        {
            VPC.walkSpeed = staminaOutSpeed;
            VPC.sprintSpeed = staminaOutSpeed;
        };

        foreach (ScriptableObject O in toolItems)
        {
            toolByName.Add(O.name, O as ICoFToolItem);
        }
    }

    void Update()
    {
        // Keeping the controller paused every frame holds the player still until Respawn.
        if (health.isDead)
        {
            VPC.paused = true;
        }
        else
        {
            // Airborne frames keep the latest vertical speed, and the first grounded frame judges
            // it.
            if (!VPC.VCC.isGrounded)
            {
                lastYSpeed = VPC.VCC.ySpeed;
            }
            else
            {
                if (lastYSpeed < -minMaxFallDMG.x)
                {
                    // Damage rises linearly from 0 at speed x to full health at speed y; with (10,
                    // 30), landing at -20 deals half of startingValue. Faster landings are clamped
                    // to full, and the reset makes each landing count once.
                    health.Change(new HitInfo(Mathf.InverseLerp(minMaxFallDMG.x, minMaxFallDMG.y, -lastYSpeed) * health.startingValue, "Gravity"));
                    lastYSpeed = 0;
                }
            }

            if (Input.GetMouseButtonDown(0) && stamina.recoveryTime <= 0 && !VPC.paused)
            {
                // The physics ray finds a Health within reach; the voxel ray, cast from the hit
                // point back toward the camera, rejects hits with a block in between.
                if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit hitInfo, VPC.reach))
                {
                    if (hitInfo.collider.TryGetComponent(out Health H))
                    {
                        if (!VoxelPhysics.Raycast(hitInfo.point, -Camera.main.transform.forward, Vector3.Distance(hitInfo.point, Camera.main.transform.position), out VoxelPhysics.RaycastInfo _))
                        {
                            // Damage comes from the equipped tool, and each landed hit costs
                            // attackSTMDMG stamina.
                            H.Change(new HitInfo(VPC.tool.dmg, "Player"));
                            stamina.StaminaChange(-attackSTMDMG);
                        }
                    }
                }
            }
            // Drain applies only while a movement axis is non-zero and stamina is not locked out.
            if (Input.GetButton("Sprint") && stamina.recoveryTime <= 0 && (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0))
            {
                // sprintDMG is charged per second while moving.
                stamina.StaminaChange(-sprintDMG * Time.deltaTime);
            }

            if (VPC.inventory.HotbarSelectedSlot.item != null && toolByName.ContainsKey(VPC.inventory.HotbarSelectedSlot.item.name))
            {
                if (Input.GetMouseButtonDown(1))
                {
                    toolByName[VPC.inventory.HotbarSelectedSlot.item.name].RightClick();
                }
                if (Input.GetMouseButtonDown(2))
                {
                    toolByName[VPC.inventory.HotbarSelectedSlot.item.name].MiddleClick();
                }
            }
        }
    }

    void FixedUpdate()
    {
        foreach(Vector3 globalPos in lightOBJByPos.Keys)
        {
            // Drops entries whose chunk is not loaded, or whose rendered chunk no longer holds a
            // Light block there. An unrendered chunk keeps its entries.
            if (!W.chunkByPos.ContainsKey(ChunkInfo.chunkPosByGlobalPos(globalPos)) || (W.chunkByPos[ChunkInfo.chunkPosByGlobalPos(globalPos)].rendered && W.chunkByPos[ChunkInfo.chunkPosByGlobalPos(globalPos)].blockIDs[ChunkInfo.indexByLocalPos(globalPos - ChunkInfo.chunkPosByGlobalPos(globalPos))] != W.blockIDByName["Light"]))
            {
                lightOBJByPos.TryRemove(globalPos, out GameObject _obj);
                if (_obj != null)
                    Destroy(_obj);
            }

            if (lightOBJByPos.TryGetValue(globalPos, out GameObject O))
            {
                if (O == null)
                {
                    lightOBJByPos.TryRemove(globalPos, out _);
                    O = GameObject.Instantiate(current.lightPrefab);
                    // Adding 0.5 on every axis centres the light in the block whose corner is
                    // globalPos.
                    O.transform.position = globalPos + Vector3.one * 0.5f;
                    lightOBJByPos.TryAdd(globalPos, O);
                }
            }
        }
    }

    public void UpdateRenderDistance()
    {
        // Each value is clamped to 1..6, so 9 becomes 6 and 0 becomes 1, and the result is written
        // back to the fields. Text that is not an integer makes int.Parse throw.
        Vector3Int input = new Vector3Int(Mathf.Clamp(int.Parse(XZ.text), 1, 6), Mathf.Clamp(int.Parse(up.text), 1, 6), Mathf.Clamp(int.Parse(DN.text), 1, 6));
        W.renderDistanceXZ = input.x;
        W.renderDistanceUp = input.y;
        W.renderDistanceDown = input.z;
        XZ.text = input.x.ToString();
        up.text = input.y.ToString();
        DN.text = input.z.ToString();
        // Underground and surface each keep their own saved distance.
        if (underGround)
        {
            PD.renderDisUnder = input;
        }
        else
        {
            PD.renderDis = input;
        }
        W.chunkJobNeeded = true;
    }

    public void UpdateAudio()
    {
        PD.musicVolume = musicSlider.value;
        BGMController.current.musicSource.volume = PD.musicVolume;
    }

    IEnumerator DamageIndicatorUpdator()
    {
        // The red overlay fades by 4 of 255 each frame until the value drops to 25 or below, which
        // takes 58 frames. The temporary AudioSource is then removed. hurtSounds must not be
        // empty.
        Image img = damageIndicator.GetComponent<Image>();
        img.color = new Color(1, 0, 0, 1);
        int value = 255;
        AudioSource audio = gameObject.AddComponent<AudioSource>();
        audio.volume = PD.musicVolume;
        int random = UnityEngine.Random.Range(0, hurtSounds.Count);
        audio.clip = hurtSounds[random];
        audio.Play();
        while (value > 25)
        {
            img.color = new Color(1, 0, 0, Mathf.InverseLerp(0, 255, value));
            value-=4;
            yield return null;
        }
        Destroy(audio);
        img.color = new Color(1, 0, 0, 0);
        yield return null;
    }

    public void Respawn()
    {
        // Counts the death, destroys every child of EnemySpawner, moves the player to a fixed
        // start point and heals to full.
        PD.deaths += 1;

        List<GameObject> enemies = new List<GameObject>();
        foreach (Transform E in EnemySpawner.current.transform)
        {
            enemies.Add(E.gameObject);
        }
        foreach (GameObject G in enemies)
        {
            Destroy(G);
        }

        deathScreen.SetActive(false);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        transform.position = new Vector3(0, 16.67f, 0);
        // isDead is cleared first because Change ignores a dead Health. The -startingValue heal is
        // clamped to exactly the missing amount.
        health.isDead = false;
        health.Change(new HitInfo(-health.startingValue, "this"));
        // Restores normal movement from the default velocity after Died zeroed it.
        VPC.UnpausedVelocity = new VoxelCharacterController.Velocity(VPC.DefaultVelocity);
        VPC.VCC.velocity = VPC.UnpausedVelocity;
        StartCoroutine(VPC.Loading());
    }
    public void Quit()
    {
        Application.Quit();
    }

    public void BiomeChanged(string name)
    {
        biome = name;
        if (underGroundNames.Contains(name))
        {
            // Underground turns off the sun, fog and ambient light, shows the torch and loads
            // renderDisUnder; the surface branch reverses this and loads renderDis.
            underGround = true;
            VPC.sun.SetActive(false);
            VPC.torch.SetActive(true);
            RenderSettings.skybox = VPC.belowGroundSkybox;
            RenderSettings.ambientIntensity = 0;
            RenderSettings.fog = false;
            RenderSettings.ambientSkyColor = Color.black;
            XZ.text = PD.renderDisUnder.x.ToString();
            up.text = PD.renderDisUnder.y.ToString();
            DN.text = PD.renderDisUnder.z.ToString();
            // UpdateRenderDistance saves the loaded values back under the mode just set.
            UpdateRenderDistance();
            title.text = "Render Distance Low";
        }
        else
        {
            underGround = false;
            VPC.sun.SetActive(true);
            VPC.torch.SetActive(false);
            RenderSettings.skybox = VPC.aboveGroundSkybox;
            RenderSettings.ambientIntensity = 0.9f;
            RenderSettings.fog = true;
            RenderSettings.ambientSkyColor = VPC.previousAmbientColor;
            XZ.text = PD.renderDis.x.ToString();
            up.text = PD.renderDis.y.ToString();
            DN.text = PD.renderDis.z.ToString();
            UpdateRenderDistance();
            title.text = "Render Distance";
        }
        if (name == "Void")
        {
            // The Void biome pauses the music and disables its controller; other biomes re-enable
            // the controller but do not resume the source here.
            BGMController.current.enabled = false;
            BGMController.current.musicSource.Pause();
        }
        else
        {
            BGMController.current.enabled = true;
        }
    }

    public void Save()
    {
        // Nothing is written unless the world's saveLoad flag is set.
        if (W.saveLoad)
        {
            InventoryController.current.UpdateItemsToSave();
            SaveSystem.Save();
            PD.pos = transform.position;
            PD.musicVolume = BGMController.current.musicSource.volume;
            PD.version = Application.version;
            // The data goes to the same file Start reads, as indented JSON.
            W.FE.Write(JsonUtility.ToJson(PD, true), World.savesPath, "PlayerData.txt");
        }
    }
}

public class COFPlayerData : PlayerData
{
    public Vector3Int renderDisUnder;
    public float musicVolume;
    public int deaths;
    public string version;

    /// <summary>
    /// Render distances are ordered (XZ, up, down) to match UpdateRenderDistance.
    /// </summary>
    public COFPlayerData()
    {
        pos = Vector3.zero;
        renderDis = new Vector3Int(4, 2, 2);
        renderDisUnder = new Vector3Int(2, 1, 5);
        seed = 5;
        musicVolume = 0.25f;
        deaths = 0;
        version = Application.version;
    }
}

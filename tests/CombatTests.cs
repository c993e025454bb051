/*
 * Drives combat the way a player would, through the shared game base: it spawns prefabs, steps
 * frames with simulated input and clicks, and also calls Health.Change directly. After stepping,
 * each test reads observable state such as health values, UI objects, stamina, projectiles,
 * spawner children and the music source. Most tests end by checking that the engine recorded no
 * exceptions. The local helpers add a spawn that waits one frame, an aim that cancels LookAt's
 * half-block offset, and an arrow count over the whole inventory.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// Looked up on every access, so after a scene reload it refers to the new controller.
    /// </summary>
    static PlayerController PC => PlayerController.current;
    static Health PlayerHealth => PC.GetComponent<Health>();

    static GameObject Spawn(GameObject prefab, Vector3 pos)
    {
        // The extra frame lets the new object's start-up code run before the caller reads its
        // components or position.
        GameObject obj = Object.Instantiate(prefab, pos, Quaternion.identity);
        Frames(1);
        return obj;
    }

    static void Aim(Vector3 point)
    {
        // LookAt adds 0.5 on each axis to aim at a block's centre, so subtracting 0.5 first points
        // the camera at the exact point given, such as an enemy's position.
        LookAt(point - Vector3.one * 0.5f);
    }

    static int Arrows()
    {
        // Arrows are counted across every inventory slot, so a drop split over several stacks
        // still sums to one total.
        return Enumerable.Range(0, IC.content.childCount).Select(Slot).Where(s => s.item != null && s.item.name == "Arrow").Sum(s => s.quantity);
    }

    [Fact]
    public void EnemyHitDeathScreenAndRespawn()
    {
        LoadGame();
        Health h = PlayerHealth;
        // At 0.7 units west the enemy is already within striking distance.
        Spawn(GameScene.enemyTestPrefab, VPC.transform.position + new Vector3(-0.7f, 0, 0));
        Until(() => h.value < 20, 100);
        // One enemy hit takes 2 from the player's 20.
        Assert.Equal(18, h.value);
        // The damage indicator's alpha is above one half right after a hit.
        Assert.True(PC.damageIndicator.GetComponent<Image>().color.a > 0.5f);
        // 100 damage is more than the remaining 18, and the death message is built from the
        // HitInfo source name.
        h.Change(new HitInfo(100, "Enemy"));
        Assert.True(PC.deathScreen.activeSelf);
        Assert.Equal("You Died From Enemy", PC.deathMessage.text);
        // The pause is checked one frame after death, not in the same frame.
        Frames(1);
        Assert.True(VPC.paused);
        // Child 1 of the death screen holds the respawn button; invoking it restores 20 health,
        // clears the dead flag and moves the player to (0, 16.67, 0).
        PC.deathScreen.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(20, h.value);
        Assert.False(h.isDead);
        Assert.False(PC.deathScreen.activeSelf);
        Assert.Equal(new Vector3(0, 16.67f, 0), VPC.transform.position);
        // After respawning, the test waits for the player to land and play to resume.
        Until(() => !VPC.paused && VPC.VCC.isGrounded);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SprintingEmptiesStaminaAndSlowsUntilRecovery()
    {
        LoadGame();
        Stamina s = PC.stamina;
        // Standing still costs nothing.
        Input.SetButton("Sprint", true);
        // Sprint is held for 50 frames with no movement axis, so stamina stays at its full 20.
        Frames(50);
        Assert.Equal(20, s.value);
        Input.SetAxis("Horizontal", -1);
        // Moving west while sprinting drains stamina; a positive recoveryTime marks exhaustion.
        Until(() => s.recoveryTime > 0, 200);
        Assert.Equal(0, s.value);
        // While exhausted, both walk and sprint speed equal staminaOutSpeed.
        Assert.Equal(PC.staminaOutSpeed, VPC.walkSpeed);
        Assert.Equal(PC.staminaOutSpeed, VPC.sprintSpeed);
        Input.SetButton("Sprint", false);
        Input.SetAxis("Horizontal", 0);
        // Once sprint and movement are released, recovery ends with speeds back at 4 and 7 and at
        // least 4 stamina regained.
        Until(() => s.recoveryTime <= 0, 200);
        Assert.Equal(4, VPC.walkSpeed);
        Assert.Equal(7, VPC.sprintSpeed);
        Assert.True(s.value >= 4);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PoisonSludgePoisonsThePlayer()
    {
        LoadGame();
        Health h = PlayerHealth;
        // The cast fails if the effect stored under "Poison" is of another type.
        Poison p = (Poison)h.effectByName["Poison"];
        // The sludge goes one block above the ground block under the player, offset half a block
        // to that block's centre.
        Spawn(GameScene.poisonSludgePrefab, GroundUnderPlayer() + new Vector3(0.5f, 1, 0.5f));
        // The poison must first reach its proc, and only then must health drop within 100 frames.
        Until(() => p.HasProcced, 200);
        Until(() => h.value < 20, 100);
        // The first child of the status effect parent is the poison bar, and its slider mirrors
        // the poison value.
        Transform bar = PC.statusEffectsParent.GetChild(0);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(p.Value, bar.GetComponent<Slider>().value);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void MeleeHitsEnemyInReachUnlessBehindBlock()
    {
        LoadGame();
        Give(0, "Sword", 1);
        // The enemy starts 3 units west with 10 health.
        Health e = Spawn(GameScene.enemyTestPrefab, VPC.transform.position + new Vector3(-3, 0, 0)).GetComponent<Health>();
        // Two stone blocks at x = -2, heights 9 and 10, stand between the player and the enemy, so
        // the first swing must not land.
        SetBlock(new Vector3(-2, 9, 0), "Stone");
        SetBlock(new Vector3(-2, 10, 0), "Stone");
        Aim(e.transform.position);
        Click(0);
        Assert.Equal(10, e.value);
        // Clearing the blocks to air opens the line, and the next click removes the held tool's
        // dmg.
        SetBlock(new Vector3(-2, 9, 0), "Air");
        SetBlock(new Vector3(-2, 10, 0), "Air");
        Aim(e.transform.position);
        Click(0);
        Assert.Equal(10 - VPC.tool.dmg, e.value);
        // A swing also costs stamina.
        Assert.True(PC.stamina.value < 20);
        // Walked up to the player, it stays outside the camera and can still be hit.
        Until(() => PlayerHealth.value < 20, 300);
        // 25 more frames pass after the enemy's hit before the final swing.
        Frames(25);
        Aim(e.transform.position);
        Click(0);
        // Unity's overloaded == reports a destroyed object as null, so this shows the second
        // landed swing killed the enemy.
        Assert.True(e == null);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BowShootsArrowsThatStickInBlocksAndHitEnemies()
    {
        LoadGame();
        Give(0, "Bow", 1);
        // Right click fires the bow and takes one arrow from slot 9, leaving 4.
        Give(9, "Arrow", 5);
        Health e = Spawn(GameScene.enemyTestPrefab, VPC.transform.position + new Vector3(-4, 0, 0)).GetComponent<Health>();
        Aim(e.transform.position);
        Click(1);
        Assert.Equal(4, Slot(9).quantity);
        // Single also asserts that exactly one arrow object exists.
        BowsArrow first = Object.FindObjectsOfType<BowsArrow>().Single();
        Assert.True(first.RB.velocity.magnitude > 10);
        // The arrow's hit takes the enemy from 10 to 6, and the arrow turns kinematic once it has
        // hit.
        Until(() => e.value < 10, 100);
        Assert.Equal(6, e.value);
        Assert.True(first.RB.isKinematic);
        // The stone block is 4 units north at height 10, and LookAt aims at its centre.
        Vector3 block = new Vector3(0, 10, 4);
        SetBlock(block, "Stone");
        LookAt(block);
        Click(1);
        Assert.Equal(3, Slot(9).quantity);
        // The second arrow is found by excluding the first, which still exists.
        BowsArrow second = Object.FindObjectsOfType<BowsArrow>().Single(a => a != first);
        Until(() => second.RB.isKinematic, 100);
        // An arrow stuck in a block is left without a parent.
        Assert.Null(second.transform.parent);
        // The arrow comes to rest within 1.5 units of the block's centre.
        Assert.True(Vector3.Distance(second.transform.position, block + Vector3.one * 0.5f) < 1.5f);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SpawnerPlacesEnemiesAwayFromThePlayerUpToTheCap()
    {
        LoadGame();
        Transform spawner = EnemySpawner.current.transform;
        // Five children exceed the cap of (1 + 1 + 1)^2 / 2 = 4: no pass runs.
        GameObject[] fillers = Enumerable.Range(0, 5).Select(i => new GameObject("Filler")).ToArray();
        foreach (GameObject f in fillers)
            f.transform.SetParent(spawner);
        // Over 300 frames with the spawners on, the child count stays at 5, so nothing was added.
        Spawners(true);
        Frames(300);
        Assert.Equal(5, spawner.childCount);
        foreach (GameObject f in fillers)
            Object.Destroy(f);
        // Destroying the fillers drops the count below the cap; the loop waits until the spawner
        // holds a real child and none of the fillers.
        Until(() => spawner.childCount > 0 && spawner.Cast<Transform>().All(t => t.name != "Filler"), 1000);
        foreach (Transform t in spawner)
        {
            // Each spawned enemy sits in a rendered chunk at least distanceFromPlayer - 1 from the
            // player.
            Assert.True(W.GetChunk(t.position, out Chunk c) && c.rendered);
            Assert.True(Vector3.Distance(t.position, VPC.transform.position) >= EnemySpawner.current.distanceFromPlayer - 1);
        }
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void EnemyChasesHitsAndDropsArrowsWhenKilled()
    {
        LoadGame();
        Transform spawner = EnemySpawner.current.transform;
        // Only the EnemyTest spawner runs, so no wolf can bite before the test's enemy does.
        spawner.GetComponentsInChildren<EnemySpawner>().Single(s => s.enemyPrefab == GameScene.enemyTestPrefab).enabled = true;
        // The test waits up to 1500 frames for an EnemyTest to appear under the spawner, then
        // switches all spawners off.
        Until(() => spawner.GetComponentsInChildren<EnemyTest>().Length > 0, 1500);
        Spawners(false);
        EnemyTest enemy = spawner.GetComponentsInChildren<EnemyTest>()[0];
        GameObject obj = enemy.gameObject;
        // Any other children are removed, so only the test's enemy is left under the spawner.
        foreach (Transform t in spawner)
            if (t != obj.transform)
                Object.Destroy(t.gameObject);
        // The enemy is moved 6 units west of the player, and within two frames it targets the
        // player.
        obj.transform.position = VPC.transform.position + new Vector3(-6, 0, 0);
        Frames(2);
        Assert.Equal(PC.transform, enemy.target);
        Until(() => PlayerHealth.value < 20, 300);
        Assert.Equal(18, PlayerHealth.value);
        // The hit comes from within 1.5 units, once the enemy has chased the player down.
        Assert.True(Vector3.Distance(obj.transform.position, VPC.transform.position) < 1.5f);
        // Seeding 3 and drawing Range(0, 4) predicts the drop; reseeding with 3 resets the random
        // state before the kill, so the death drop matches the value just drawn.
        UnityEngine.Random.InitState(3);
        int drop = UnityEngine.Random.Range(0, 4);
        UnityEngine.Random.InitState(3);
        obj.GetComponent<Health>().Change(new HitInfo(100, "Player"));
        Frames(1);
        // Gone, so it no longer counts toward the spawner's cap.
        Assert.True(obj == null);
        Assert.Equal(0, spawner.childCount);
        // With seed 3 the predicted drop is between 1 and 3 arrows.
        Assert.InRange(drop, 1, 3);
        Assert.Equal(drop, Arrows());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void WolfStandsThenChasesBitesDiesAndDespawns()
    {
        LoadGame();
        // The wolf is instantiated directly rather than by the spawner, which is why its chunk
        // flag is set by hand.
        GameObject obj = Object.Instantiate(GameScene.wolfPrefab, VPC.transform.position + new Vector3(-3, 0, 0), Quaternion.identity);
        Wolf wolf = obj.GetComponent<Wolf>();
        // As when the spawner creates it in FixedUpdate: the controller's Update runs before the wolf's first FixedUpdate.
        wolf.VCC.activeChunk = true;
        Vector3 start = obj.transform.position;
        // For 100 frames the wolf targets its own transform and moves less than 0.01 horizontally.
        Frames(100);
        Assert.Equal(obj.transform, wolf.target);
        Assert.True(Vector3.Distance(new Vector3(start.x, 0, start.z), new Vector3(obj.transform.position.x, 0, obj.transform.position.z)) < 0.01f);
        // Lifting it 20 units clears its target within two frames, and it then picks up the player
        // within 500 frames.
        obj.transform.position += new Vector3(0, 20, 0);
        Frames(2);
        Assert.Null(wolf.target);
        Until(() => wolf.target == PC.transform, 500);
        // The player drifts west toward the wolf to get bitten, losing 2 of 20.
        Input.SetAxis("Horizontal", -0.3f);
        Until(() => PlayerHealth.value < 20, 500);
        Assert.Equal(18, PlayerHealth.value);
        Input.SetAxis("Horizontal", 0);
        // After the killing hit the wolf still exists 450 frames later with its Dead animator flag
        // set, and it is destroyed within the next 100.
        obj.GetComponent<Health>().Change(new HitInfo(100, "Player"));
        Frames(450);
        Assert.True(obj != null && wolf.animator.GetBool("Dead"));
        Until(() => obj == null, 100);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void MusicPlaysRandomTracksAndFollowsTheVolumeSetting()
    {
        LoadGame();
        BGMController bgm = BGMController.current;
        AudioSource source = bgm.musicSource;
        // The music starts at a volume of 0.25.
        Assert.Equal(0.25f, source.volume);
        Until(() => source.isPlaying, 1000);
        AudioClip first = source.clip;
        Assert.StartsWith("Track", first.name);
        // The playing clip is not in musicTracks.
        Assert.DoesNotContain(first, bgm.musicTracks);
        // Jumping to 0.1 s before the end lets the clip finish within 10 frames, so the next track
        // starts.
        source.time = first.length - 0.1f;
        Until(() => !source.isPlaying, 10);
        Until(() => source.isPlaying, 1000);
        // The list then holds 2 clips, excludes the new clip, and either the same clip was picked
        // again or the first one is back in the list.
        Assert.Equal(2, bgm.musicTracks.Count);
        Assert.DoesNotContain(source.clip, bgm.musicTracks);
        Assert.True(source.clip == first || bgm.musicTracks.Contains(first));
        // Moving the slider sets both the live source volume and the saved player data.
        PC.musicSlider.value = 0.6f;
        Assert.Equal(0.6f, source.volume);
        Assert.Equal(0.6f, PC.PD.musicVolume);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void HealthClampsIgnoresAlliesAndRegenerates()
    {
        LoadGame();
        Health h = PlayerHealth;
        // Damage with source "Player" or "this" does not lower the player's health, and healing at
        // full health stays at 20.
        h.Change(new HitInfo(5, "Player"));
        h.Change(new HitInfo(5, "this"));
        h.Change(new HitInfo(-5, "Enemy"));
        Assert.Equal(20, h.value);
        // 6 damage from "Enemy" leaves 14.
        h.Change(new HitInfo(6, "Enemy"));
        Assert.Equal(14, h.value);
        // There is no regeneration for 290 frames, then exactly 1 point returns within 20 more
        // frames.
        Frames(290);
        Assert.Equal(14, h.value);
        Until(() => h.value > 14, 20);
        Assert.Equal(15, h.value);
        // Overheal clamps to 20, and overkill clamps to 0 and sets isDead.
        h.Change(new HitInfo(-100, "this"));
        Assert.Equal(20, h.value);
        h.Change(new HitInfo(100, "Wolf"));
        Assert.Equal(0, h.value);
        Assert.True(h.isDead);
        // Once dead, healing no longer raises health.
        h.Change(new HitInfo(-5, "this"));
        Assert.Equal(0, h.value);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PoisonProcsAtCapacityAndDrainsToZero()
    {
        LoadGame();
        Health h = PlayerHealth;
        Poison p = (Poison)h.effectByName["Poison"];
        float shown = -1;
        // The handler keeps the last value reported by Changed.
        p.Changed += value => shown = value;
        // Below capacity the poison decays, 5 to 4.7 over 50 frames, without a proc or damage.
        p.Change(h, 5);
        Frames(50);
        Assert.Equal(4.7, p.Value, 3);
        Assert.False(p.HasProcced);
        Assert.Equal(20, h.value);
        // Adding 100 clamps to a capacity of 10, reports 10 through Changed and sets the proc.
        p.Change(h, 100);
        Assert.Equal(10, p.Value);
        Assert.Equal(10, shown);
        Assert.True(p.HasProcced);
        Frames(50);
        // Once procced, 50 frames drain 0.15 (10 to 9.85) and cost 0.075 health, half the drained
        // amount.
        Assert.Equal(9.85, p.Value, 3);
        Assert.Equal(20 - 0.075, h.value, 3);
        // Clearing below zero reports 0, ends the proc and hides the status bar.
        p.Change(h, -100);
        Assert.Equal(0, shown);
        Assert.False(p.HasProcced);
        Assert.False(PC.statusEffectsParent.GetChild(0).gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }
}

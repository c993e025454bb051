/*
 * Spawns enemies as children of this object, so transform.childCount is the live enemy count. Each
 * physics step it checks a cap derived from the horizontal render distance. When the spawn timer
 * runs out, it tries one random block in every rendered chunk. The timer restarts only once more
 * than minEnemies exist, so until then it retries on every step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public float timeTestSpawn;
    public float maxTimeTestSpawn;
    public int minEnemies;
    int maxEnemies;
    public float distanceFromPlayer;
    public GameObject enemyPrefab;
    public GameObject poisonEnemyPrefab;
    World W;
    public static EnemySpawner current;
    FastNoiseLite noiseGen;

    // Start is called before the first frame update
    void Start()
    {
        W = World.current;
        current = this;
        // Seeded with the world's seed, so the biome lookup below uses the same seed as the world.
        noiseGen = new FastNoiseLite(World.current.seed );
    }

    void FixedUpdate()
    {
        // Half the chunk count of the square horizontal render area, using integer division:
        // renderDistanceXZ 3 gives 7 * 7 / 2 = 24.
        maxEnemies = (W.renderDistanceXZ + W.renderDistanceXZ + 1)* (W.renderDistanceXZ + W.renderDistanceXZ + 1) / 2;
        if(transform.childCount > maxEnemies)
        {
            // At the cap the spawn timer is not counted down either.
            return;
        }

        timeTestSpawn -= Time.fixedDeltaTime;
        if(timeTestSpawn <= 0)
        {
            List<Vector3> chunkPoses = W.chunkByPos.Keys.ToList();
            Chunk C;
            for (int i = 0; i < chunkPoses.Count; i++)
            {
                if (W.GetChunk(chunkPoses[i], out C) && C.rendered)
                {
                    // A whole-block offset inside the chunk, added to the chunk's position key.
                    Vector3 pos = new Vector3(Mathf.Floor(Random.Range(0, ChunkInfo.size)), Mathf.Floor(Random.Range(0, ChunkInfo.size)), Mathf.Floor(Random.Range(0, ChunkInfo.size))) + chunkPoses[i];
                    if(Vector3.Distance(pos, VoxelPlayerController.current.transform.position) < distanceFromPlayer)
                    {
                        continue;
                    }
                    VoxelPhysics.RaycastInfo VRI = new VoxelPhysics.RaycastInfo();
                    // A spot is used only when the block and the one above it are free and the
                    // block below is occupied.
                    if (!VoxelPhysics.CheckPos(pos, ref VRI) 
                        && !VoxelPhysics.CheckPos(pos + Vector3.up, ref VRI)
                        && VoxelPhysics.CheckPos(pos + Vector3.down, ref VRI)
                        )
                    {
                        var noise = BlockGen.CreateNoiseByName(pos, noiseGen);
                        string biome = BlockGen.BiomeToUse(pos, noiseGen, noise, BlockGen.HeigthByNoise(noise["Height"])).GetType().Name;
                        // Random.Range(0, 2) returns 0 or 1, so in underground biomes and Jungle
                        // half the spawns are poison enemies; elsewhere every spawn is a regular
                        // enemy.
                        if (Random.Range(0, 2) != 0 && (PlayerController.current.underGroundNames.Contains(biome) || biome == "Jungle"))
                        {
                            // Poison enemies sit at the centre of the block at floor height, and
                            // regular ones one block above the spot.
                            Instantiate(poisonEnemyPrefab, pos + new Vector3(0.5f, 0.0f, 0.5f), Quaternion.identity, transform);
                        }
                        else
                        {
                            Instantiate(enemyPrefab, pos + Vector3.up, Quaternion.identity, transform);
                        }
                        
                    }

                }
            }

            if(transform.childCount > minEnemies)
            {
                timeTestSpawn = maxTimeTestSpawn;
            }
        }
    }
}

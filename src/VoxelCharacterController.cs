/*
 * Moves a CharacterController through the voxel world and reports what it touches. While the
 * player's chunk is loaded and rendered, each Update samples the eight corners of the obj box, the
 * head position and the biome at the floored position. It fires each event only when that value
 * changes, then moves by whatever the velocity delegate returns. MoveCheck, Gravity and the Jump
 * coroutine clamp motion through CheckDirection, which raycasts from the four box corners of one
 * face.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Voxel_World_Gen;

public class VoxelCharacterController : MonoBehaviour
{
    [Header("Object References")]
    public CharacterController CC;

    public Transform head;

    [Header("Collisions")]
    public Transform obj;

    public float upCheckDis;
    public float downCheckDis;
    public float sideCheckDis;

    public float jumpHeight;

    /// <summary>
    /// Box corners relative to obj.position, in the same order as ChunkInfo.blockVertices, so a
    /// ChunkInfo.quads row selects one face's four corners.
    /// </summary>
    public Vector3[] cubeBounds = new Vector3[8];

    [Header("Runtime Info")]
    public bool jumping;
    /// <summary>
    /// Vertical speed; while jumping it holds a distance per frame, otherwise a distance per
    /// second.
    /// </summary>
    public float ySpeed;
    public bool isGrounded;
    public bool activeChunk;
    public delegate Vector3 Velocity();
    /// <summary>
    /// Must be assigned before the first active frame, because Update calls it without a null
    /// check.
    /// </summary>
    public Velocity velocity;

    [HideInInspector]
    public FastNoiseLite noiseGen;

    public Action<string> UpdateBlockTouching;
    public string lastBlockTouching;
    public Action<string> UpdateBlockInside;
    public string lastBlockInside;

    public Action<string> biomeChanged;
    public string lastBiome;

    void Start()
    {
        float x = obj.localScale.x;
        float y = obj.localScale.y;
        float z = obj.localScale.z;

        // Half extents of obj's scale; a 1 x 2 x 1 scale puts corners at ±0.5, ±1, ±0.5.
        cubeBounds[0] = new Vector3(-x, -y, -z) / 2f; //0
        cubeBounds[1] = new Vector3( x, -y, -z) / 2f; //1
        cubeBounds[2] = new Vector3( x,  y, -z) / 2f; //2
        cubeBounds[3] = new Vector3(-x,  y, -z) / 2f; //3
        cubeBounds[4] = new Vector3(-x, -y,  z) / 2f; //4
        cubeBounds[5] = new Vector3( x, -y,  z) / 2f; //5
        cubeBounds[6] = new Vector3( x,  y,  z) / 2f; //6
        cubeBounds[7] = new Vector3(-x,  y,  z) / 2f; //7

        noiseGen = new FastNoiseLite(World.current.seed);
    }

    void Update()
    {
        activeChunk = ActiveChunk(transform.position);
        
        // Nothing is sampled or moved while the current chunk is missing or not yet rendered.
        if (!activeChunk)
            return;

        VoxelPhysics.RaycastInfo raycastInfo = new VoxelPhysics.RaycastInfo();

        if (UpdateBlockTouching != null)
        {
            string blockTouching = null;

            // When several corners touch blocks, the last corner in order decides the name; null
            // means no corner hit a solid block in a loaded chunk.
            for (int i = 0; i < 8; i++)
                if (VoxelPhysics.CheckPos(obj.position + cubeBounds[i], ref raycastInfo))
                    blockTouching = raycastInfo.blockName;

            // Fires only on a change, including a change to null.
            if (lastBlockTouching != blockTouching)
                UpdateBlockTouching(blockTouching);

            lastBlockTouching = blockTouching;
        }

        if (UpdateBlockInside != null && head != null)
        {
            string blockInside = null;

            if (VoxelPhysics.CheckPos(head.position, ref raycastInfo))
                blockInside = raycastInfo.blockName;

            if (lastBlockInside != blockInside)
                UpdateBlockInside(blockInside);

            lastBlockInside = blockInside;
        }

        if (biomeChanged != null)
        {
            // Uses BlockGen's noise, height and biome selection at the floored block position and
            // reports the biome's class name.
            Vector3 pos = new Vector3(Mathf.Floor(transform.position.x), Mathf.Floor(transform.position.y), Mathf.Floor(transform.position.z));

            Dictionary<string, float> noises = BlockGen.CreateNoiseByName(pos, noiseGen);
            int height = BlockGen.HeigthByNoise(noises["Height"]);

            string biome = BlockGen.BiomeToUse(pos, noiseGen, noises, height).GetType().Name;

            if (biome != lastBiome)
                biomeChanged(biome);

            lastBiome = biome;
        }

        CC.Move(velocity());
    }

    public static bool ActiveChunk(Vector3 pos)
    {
        if (!World.current.GetChunk(pos, out Chunk currentChunk) || !currentChunk.rendered)
            return false;

        return true;
    }

    /// <summary> check collisions in the future and adjust the velocity </summary>
    public Vector3 MoveCheck(Vector3 velocity)
    {
        // Each axis is clamped separately from the current position. The whole move is then
        // refused if it would end outside a rendered chunk.
        if (!ActiveChunk(obj.position))
            return Vector3.zero;

        // Direction indices follow ChunkInfo.directions: 5/4 right/left, 2/3 up/down, 1/0
        // forward/back.
        if (velocity.x > 0 && CheckDirection(5, velocity.x, out float _velocity))
            velocity.x = _velocity;
        else if (velocity.x < 0 && CheckDirection(4, velocity.x, out _velocity))
            velocity.x = _velocity;
        if (velocity.y > 0 && CheckDirection(2, velocity.y, out _velocity))
            velocity.y = _velocity;
        else if (velocity.y < 0 && CheckDirection(3, velocity.y, out _velocity))
            velocity.y = _velocity;
        if (velocity.z > 0 && CheckDirection(1, velocity.z, out _velocity))
            velocity.z = _velocity;
        else if (velocity.z < 0 && CheckDirection(0, velocity.z, out _velocity))
            velocity.z = _velocity;


        if (!ActiveChunk(obj.position + velocity))
            return Vector3.zero;

        return velocity;
    }

    public IEnumerator Jump()
    {
        jumping = true;
        isGrounded = false;
        float timeJump = 0.07f;
        // Rises a fixed distance per frame, not per second: a jumpHeight of 1.5 gives 0.105 per
        // frame over 15 frames, since the loop runs until JH reaches 0 or below.
        float disPS = jumpHeight * timeJump;
        float JH = jumpHeight;

        while (JH > 0)
        {
            ySpeed = disPS;
            JH -= disPS;
            // A ceiling hit clamps ySpeed to the remaining gap and ends the rise.
            if (CheckDirection(2, ySpeed, out ySpeed))
                break;
            yield return null;
        }

        jumping = false;
        yield return null;
    }

    public float Gravity(float timeDelta)
    {
        // During a jump, the coroutine's per-frame step is returned without scaling.
        if (jumping)
            return ySpeed;

        // Accelerates downward at 9.8 per second squared, capped at -55.5. The -0.05 upper bound
        // keeps a small downward probe every frame, so standing on ground is still detected.
        ySpeed = Mathf.Clamp(ySpeed - (9.8f * timeDelta), -55.5f, -0.05f);

        // On contact, returns the clamped gap to the surface and resets speed.
        if (CheckDirection(3, ySpeed * timeDelta, out float speed))
        {
            ySpeed = 0;
            isGrounded = true;
            return speed;
        }

        isGrounded = false;
        return ySpeed * timeDelta;
    }

    /// <summary>
    /// Casts from the four corners of the face pointing along the direction, over |speed| plus that
    /// direction's margin. The first corner in quads order that hits sets clampedSpeed to its hit
    /// distance minus the margin, with speed's sign. For example, speed -0.2, margin 0.05 and a hit
    /// 0.15 away give -0.10. With no hit it returns false and clampedSpeed stays equal to speed.
    /// </summary>
    public bool CheckDirection(int ChunkInfoDirectionIndex, float speed, out float clampedSpeed)
    {
        clampedSpeed = speed;

        float disPlus;
        float _speed = speed;
        if (speed < 0)
            _speed = -speed;

        switch (ChunkInfoDirectionIndex)
        {
            case 2:
                disPlus = upCheckDis;
                break;
            case 3:
                disPlus = downCheckDis;
                break;
            default:
                disPlus = sideCheckDis;
                break;
        }

        for (int i = 0; i < 4; i++)
        {
            // Only physical, non-transparent blocks stop the body.
            if (VoxelPhysics.Raycast(obj.position + cubeBounds[ChunkInfo.quads[ChunkInfoDirectionIndex, i]], ChunkInfo.directions[ChunkInfoDirectionIndex], _speed + disPlus, out VoxelPhysics.RaycastInfo info, false, false))
            {
                clampedSpeed = Vector3.Distance(obj.position + cubeBounds[ChunkInfo.quads[ChunkInfoDirectionIndex, i]], info.position) - disPlus;
                if (speed < 0)
                    clampedSpeed = -clampedSpeed;

                return true; 
            }
        }

        return false;
    }
}

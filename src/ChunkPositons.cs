/*
 * Serializable holder for an array of integer positions.
 */
using UnityEngine;

[System.Serializable]
public class ChunkPositons
{

    public Vector3Int[] positions;
   
    public ChunkPositons()
    {
    }
}

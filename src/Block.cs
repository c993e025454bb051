using System;

/// <summary>
/// A block type; its index in World.blocks is its id.
/// </summary>
[Serializable]
public class Block : Item
{
    /// <summary>
    /// Atlas tiles: one for every side, or six in ChunkInfo.directions order.
    /// </summary>
    public int[] faces;
    public bool transparent;
    public bool cutout;
    public bool notPhysical;
    /// <summary>
    /// Blocks with extra data; the data class is named block name + "Data".
    /// </summary>
    public bool isTID;
    public float toughness;
}

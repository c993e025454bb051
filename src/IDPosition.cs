using UnityEngine;

/// <summary>
/// A block id to put at a global position.
/// </summary>
public struct IDPosition
{
    public Vector3 position;
    public int ID;

    public IDPosition(Vector3 position, int ID)
    {
        this.position = position;
        this.ID = ID;
    }
}

using UnityEngine;

/// <summary>
/// Extra data of one block, made by name when its block is placed or loaded.
/// </summary>
public interface ITypeIndexData
{
    void Create(Vector3 pos);
    void Destroyed(Vector3 pos, ref TypeIndexData TID);
}

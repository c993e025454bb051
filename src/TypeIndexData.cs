/*
 * Typed data tied to one block index, kept as a type name plus JSON text and rebuilt into a live
 * object by CreateInterface.
 */
using System;
using UnityEngine;

[Serializable]
public class TypeIndexData
{
    public string type;
    public int index;
    public string data;
    public ITypeIndexData dataInterface;

    public TypeIndexData(string type, int index, string data, ITypeIndexData dataInterface)
    {
        this.type = type;
        this.index = index;
        this.data = data;
        this.dataInterface = dataInterface;
    }
    public void CreateInterface()
    {
        // The type name is looked up inside the Voxel_World_Gen namespace; an unknown name makes
        // GetType return null and CreateInstance throw.
        dataInterface = Activator.CreateInstance(System.Type.GetType("Voxel_World_Gen." + type)) as ITypeIndexData;
        JsonUtility.FromJsonOverwrite(data, dataInterface);
        
    }
}

using System;
using UnityEngine;

/// <summary>
/// Anything an item slot can hold; items are looked up by name.
/// </summary>
[Serializable]
public class Item
{
    public string name;
    public Sprite image;
    public int maxStack;
}

/*
 * Item settings a furnace reads: smelt product and time, and fuel time.
 */
using UnityEngine;

[System.Serializable]
public class FurnaceItem : Item
{
    public bool smeltable;
    public float smeltTime;
    public string itemProduced;

    public bool fuel;
    public float fuelTime;
}

/*
 * Furnace panel that each frame copies smelting progress and fuel left into its sliders and tints
 * an image by the item being smelted.
 */
using UnityEngine;
using UnityEngine.UI;
using Voxel_World_Gen;

public class PickFunaceVUI : FurnaceVUI
{
    public Image colorToChange;
    public Color ironColor;
    public Color bronzeColor;
    void Update()
    {
        if(furnaceData != null && smelt != null && smelt.item != null && smelt.item.name != null)
        {
            smeltingProgress.value = furnaceData.prodTimeSmelting;
            fuelLeft.value = furnaceData.fuelTimeLeft;

            // Only "Iron Ore" and "Bronze" change the tint; any other item keeps the last colour.
            if(smelt.item.name == "Iron Ore")
            {
                colorToChange.color = ironColor;
            }
            if (smelt.item.name == "Bronze")
            {
                colorToChange.color = bronzeColor;
            }
        }
    }
}

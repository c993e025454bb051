/*
 * Lets a crafting entry open the crafting window. Start finds the inventory panel and this entry's
 * button, and Selected shows the window and fills it with that button's recipe.
 */
using UnityEngine;

public class InventoryVUIPointer : MonoBehaviour
{
    public CoFCraftingButton craftingButton;
    public CoFInventoryVUI IVUI;


    void Start()
    {
        IVUI = InventoryController.current.gameObject.GetComponent<CoFInventoryVUI>();
        if (craftingButton == null)
        {
            gameObject.TryGetComponent(out craftingButton);
        }
    }

    public void Selected()
    {
        IVUI.craftingWindow.SetActive(true);
        if (IVUI.craftingWindow.TryGetComponent<CraftingWindow>(out var window))
        {
            window.Fill(craftingButton);
        }
    }
}

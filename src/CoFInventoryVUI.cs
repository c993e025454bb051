/*
 * Inventory panel that shows or hides its objects and returns the names of further interfaces to
 * enable. Closing it also hides any active category and the crafting window. The cursor is freed
 * while the panel is open and locked while it is closed.
 */
using UnityEngine;
using Voxel_World_Gen;

public class CoFInventoryVUI : MonoBehaviour, IVoxelPlayerUI
{
    public string blockName;
    public string[] IUIToEnable;
    public GameObject[] OBJs;
    public GameObject[] activeCategorys;
    public GameObject craftingWindow;

    public string BlockName()
    {
        return blockName;
    }

    public string[] Toggle(bool enable)
    {
        
        if(enable == false)
        {
            for (int i = activeCategorys.Length - 1; i >= 0; i--)
            {
                if(activeCategorys[i] != null)
                {
                    activeCategorys[i].SetActive(false);
                }
            }
            craftingWindow.SetActive(false);
        }

        foreach (GameObject obj in OBJs)
        {
            obj.SetActive(enable);
        }

        Cursor.visible = enable;
        Cursor.lockState = enable ? CursorLockMode.None : CursorLockMode.Locked;

        return IUIToEnable;
    }
}

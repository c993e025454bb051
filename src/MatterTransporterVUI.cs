/*
 * Panel that shows or hides its objects together and returns the names of further interfaces to
 * enable, leaving the cursor untouched.
 */
using UnityEngine;
using Voxel_World_Gen;

public class MatterTransporterVUI : MonoBehaviour, IVoxelPlayerUI
{
    public string blockName;
    public string[] IUIToEnable;
    public GameObject[] OBJs;

    public string BlockName()
    {
        return blockName;
    }

    public string[] Toggle(bool enable)
    {
        foreach (GameObject obj in OBJs)
        {
            obj.SetActive(enable);
        }

        return IUIToEnable;
    }
}

/*
 * Tool item whose right click fires an arrow forward from the camera. Each shot uses one Arrow
 * from the inventory slot that is the tenth child of the inventory content; left and middle click
 * do nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Bow", menuName = "CoF/ToolItems/Bow")]
public class Bow : ScriptableObject, ICoFToolItem
{
    public GameObject arrow;
    public float arrowsSpeed;

    public void LeftClick()
    {
    }

    public void MiddleClick()
    {
    }

    public void RightClick()
    {
        ItemSlot arrow = InventoryController.current.content.GetChild(9).gameObject.GetComponent<ItemSlot>();

        if(arrow.item == null || arrow.item.name != "Arrow" )
        {
            return;
        }

        // Takes exactly one arrow, and Split empties the slot when that was the last one.
        arrow.Split(1);

        GameObject ARW = Instantiate(this.arrow, Camera.main.transform.position + Camera.main.transform.forward, Quaternion.LookRotation( Camera.main.transform.forward));
        ARW.GetComponent<Rigidbody>().velocity = Camera.main.transform.forward * arrowsSpeed;
        // The new arrow's BowsArrow reads RB.velocity in FixedUpdate, so its Rigidbody is assigned
        // here.
        ARW.GetComponent<BowsArrow>().RB = ARW.GetComponent<Rigidbody>();
    }
}

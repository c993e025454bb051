/*
 * Stores this object's Category content in the inventory UI's activeCategorys slot at index depth
 * each time that Category reports a selection.
 */
using UnityEngine;

public class CoFCategory : MonoBehaviour
{
    public int depth;
    public CoFInventoryVUI IVUI;

    void Start()
    {
        IVUI = InventoryController.current.gameObject.GetComponent<CoFInventoryVUI>();
        gameObject.GetComponent<Category>().Selected += Selected;
    }

    public void Selected()
    {
        IVUI.activeCategorys[depth] = gameObject.GetComponent<Category>().content;
    }
}

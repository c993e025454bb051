/*
 * Crafting panel that shows one recipe and repeats a craft click. Start indexes description
 * prefabs by name. Fill, reached from InventoryVUIPointer.Selected, clears the previous recipe,
 * lays requirements out two per row after the header and wires hover handlers that swap in a
 * description below the footer. Craft then calls the stored button's Clicked once per requested
 * unit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CraftingWindow : MonoBehaviour
{
    public List<GameObject> descriptionPrefabs;
    /// <summary>
    /// Keyed by prefab name; "Base Description" must exist as the fallback for items without their
    /// own entry.
    /// </summary>
    public Dictionary<string, GameObject> desctiptionByItemName = new Dictionary<string, GameObject>();
    public RectTransform parentLayout;
    public Image craftingImage;
    public TMP_Text craftingQuan;
    public TMP_Text craftingName;
    public TMP_InputField quanToCraft;
    public Transform requirementsHeader;
    public GameObject requirementsPrefab;
    public Transform requirementsFooter;

    [HideInInspector]
    public List<GameObject> reqContainers = new List<GameObject>();

    [HideInInspector]
    public Transform currentDesc;

    [HideInInspector]
    public CoFCraftingButton currentCoFCButton;

    public static CoFCraftingButton current;

    void Start()
    {
        for (int i = 0; i < descriptionPrefabs.Count; i++)
        {
            // Two prefabs sharing a name make Add throw.
            desctiptionByItemName.Add(descriptionPrefabs[i].name, descriptionPrefabs[i]);
        }
    }

    public void Fill(CoFCraftingButton CB)
    {
        // Old rows and the open description are destroyed first, so repeated Fill calls do not
        // stack rows.
        foreach (var obj in reqContainers)
        {
            Destroy(obj);
        }
        if (currentDesc != null)
        {
            Destroy(currentDesc.gameObject);
        }
        reqContainers.Clear();
        quanToCraft.text = "1";
        currentCoFCButton = CB;
        // Needs at least one product, and every product and requirement name must be a key of
        // itemByName.
        craftingImage.sprite = InventoryController.current.itemByName[CB.product[0].name].item.image;
        craftingQuan.text = CB.product[0].quantity.ToString() + ":";
        craftingName.text = "Crafting " + CB.product[0].name + " " + '\u02C5';
        RequirementsContainer currentContainer = null;
        for (int i = 0; i < CB.requirements.Count; i++)
        {
            // reqName is declared inside the loop, so each hover handler captures its own item
            // name, and handlers go onto freshly instantiated rows, so they never accumulate.
            string reqName = CB.requirements[i].name;
            // Even indices open a new row and odd ones fill its second slot: i = 0 and 1 share row
            // one, and i = 2 opens row two.
            if (i % 2 == 0)
            {
                GameObject obj = Instantiate(requirementsPrefab, transform.GetChild(0).GetChild(0));
                // Row k = i / 2 sits after the header and k earlier rows, so i = 4 lands at the
                // header's index + 3.
                obj.transform.SetSiblingIndex(requirementsHeader.GetSiblingIndex() + (i / 2) + 1);
                currentContainer = obj.GetComponent<RequirementsContainer>();
                currentContainer.req1Image.sprite = InventoryController.current.itemByName[reqName].item.image;
                currentContainer.req1Quan.text = CB.requirements[i].quantity.ToString() + ":";

                currentContainer.req1HoverEvent.onHover += (_) =>
                   {
                       if (currentDesc != null)
                       {
                           Destroy(currentDesc.gameObject);
                       }
                       if (desctiptionByItemName.ContainsKey(reqName))
                       {
                           currentDesc = Instantiate(desctiptionByItemName[reqName], transform.GetChild(0).GetChild(0)).transform;
                       }
                       else
                       {
                           currentDesc = Instantiate(desctiptionByItemName["Base Description"], transform.GetChild(0).GetChild(0)).transform;
                       }

                       // Placing the description after the footer and forcing an immediate rebuild
                       // updates the layout in the same frame as the hover.
                       currentDesc.SetSiblingIndex(requirementsFooter.GetSiblingIndex() + 1);
                       LayoutRebuilder.ForceRebuildLayoutImmediate(parentLayout);
                   };

                // With an odd count the last row has no partner, so its second slot is hidden.
                if (i + 1 == CB.requirements.Count)
                {
                    currentContainer.req2Image.gameObject.SetActive(false);
                    currentContainer.req2Quan.gameObject.SetActive(false);
                }
                reqContainers.Add(obj);
            }
            else
            {
                if (currentContainer != null)
                {
                    currentContainer.req2Image.sprite = InventoryController.current.itemByName[reqName].item.image;
                    currentContainer.req2Quan.text = CB.requirements[i].quantity.ToString() + ":";
                    currentContainer.req2HoverEvent.onHover += (_) =>
                    {
                        if (currentDesc != null)
                        {
                            Destroy(currentDesc.gameObject);
                        }
                        if (desctiptionByItemName.ContainsKey(reqName))
                        {
                            currentDesc = Instantiate(desctiptionByItemName[reqName], transform.GetChild(0).GetChild(0)).transform;
                        }
                        else
                        {
                            currentDesc = Instantiate(desctiptionByItemName["Base Description"], transform.GetChild(0).GetChild(0)).transform;
                        }
                        currentDesc.SetSiblingIndex(requirementsFooter.GetSiblingIndex() + 1);
                        LayoutRebuilder.ForceRebuildLayoutImmediate(parentLayout);
                    };
                }
            }
        }
    }

    public void Craft()
    {
        if(currentCoFCButton != null)
        {
            // Unparsable text crafts once; zero or a negative amount crafts nothing.
            if(int.TryParse(quanToCraft.text, out int amount))
            {
                for (int i = 0; i < amount; i++)
                {
                    currentCoFCButton.Clicked();
                }
            }
            else
            {
                currentCoFCButton.Clicked();
            }
        }
    }
}

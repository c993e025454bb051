/*
 * Holds the image, quantity text and hover relay for both requirement slots of one crafting row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class RequirementsContainer : MonoBehaviour
{
    public Image req1Image;
    public TMP_Text req1Quan;
    public PointerHoverEvent req1HoverEvent;
    public Image req2Image;
    public TMP_Text req2Quan;
    public PointerHoverEvent req2HoverEvent;
}

/*
 * Relays pointer enter and exit on this UI object to callbacks assigned at runtime, such as
 * CraftingWindow's hover handlers; unassigned callbacks are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
public class PointerHoverEvent : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler
{
    public Action<PointerEventData> onHover;
    public Action<PointerEventData> onExit;
    public void OnPointerEnter(PointerEventData eventData)
    {
        if(onHover != null)
        {
            onHover(eventData);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if(onExit != null)
        {
            onExit(eventData);
        }
    }
}

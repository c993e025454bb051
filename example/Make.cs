/*
 * Creation helpers shared by all scene builders. Obj makes a named GameObject with the given
 * components and an optional parent, and the other helpers build on it to add one component, set a
 * field or two, and wire its UI event to a plain Action. Slot assembles an item slot with a hidden
 * icon and count and routes its click to the inventory.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small builders for the scenes' objects, as a scene file would hold them.
/// </summary>
public static class Make
{
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject obj = new GameObject(name, components);
        // With no parent the object stays at the scene root; worldPositionStays false keeps the
        // local position, rotation and scale unchanged under the parent.
        if (parent != null)
            obj.transform.SetParent(parent, false);
        return obj;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        // The constructor added the component, so GetComponent returns that same instance.
        return Obj(name, parent, typeof(T)).GetComponent<T>();
    }

    public static TMP_Text Text(string name, Transform parent, string text = "")
    {
        TMP_Text label = Add<TMP_Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Button Button(string name, Transform parent, Action clicked)
    {
        Button button = Add<Button>(name, parent);
        // Wrapped in a lambda because onClick takes a UnityAction, not an Action.
        button.onClick.AddListener(() => clicked());
        return button;
    }

    public static TMP_InputField Field(string name, Transform parent, Action edited)
    {
        TMP_InputField field = Add<TMP_InputField>(name, parent);
        // The typed text is dropped; the callback reads the field itself if it needs it.
        field.onEndEdit.AddListener(text => edited());
        return field;
    }

    public static Slider Slider(string name, Transform parent, float max)
    {
        Slider slider = Add<Slider>(name, parent);
        // Only max is set; min keeps the Slider default of 0.
        slider.maxValue = max;
        return slider;
    }

    public static AudioClip Clip(string name, float seconds)
    {
        // Mono at 1000 samples per second, so samples = seconds × 1000: 0.5 s gives 500 and 30 s
        // gives 30000, and anything under a millisecond is truncated.
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    /// <summary>
    /// A slot with its icon (child 0) and count (child 1); its button calls the inventory.
    /// </summary>
    public static T Slot<T>(string name, Transform parent, InventoryController inventory, bool isInventory) where T : ItemSlot
    {
        T slot = Add<T>(name, parent);
        slot.image = Add<Image>("Image", slot.transform);
        slot.quantityText = Text("Quantity", slot.transform);
        // Icon and count start hidden.
        slot.image.gameObject.SetActive(false);
        slot.quantityText.gameObject.SetActive(false);
        slot.inventory = inventory;
        slot.isInventory = isInventory;
        // The lambda captures this slot and inventory, so every click reports its own slot.
        slot.gameObject.AddComponent<Button>().onClick.AddListener(() => inventory.SlotClicked(slot));
        return slot;
    }

    public static ItemNameAndQuantity Stack(string name, int quantity)
    {
        return new ItemNameAndQuantity(name, quantity);
    }
}

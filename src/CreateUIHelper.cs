/*
 * Each call appends a row under EditorController.current.content, so rows appear in the order the
 * calls are made. A row is an object carrying a UIEvent and a label, and any edit of its field or
 * slider calls that UIEvent's Edited.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out the biome editor's labelled fields and noise sliders under the editor's content, in
/// call order.
/// </summary>
public static class CreateUIHelper
{
    public static TMP_InputField NumberInputField(string label, float value)
    {
        // The number is shown through ToString in the current culture's format.
        return StringInputField(label, value.ToString());
    }

    public static TMP_InputField StringInputField(string label, string value)
    {
        GameObject obj = Labelled(label);
        TMP_InputField field = obj.AddComponent<TMP_InputField>();
        field.text = value;
        UIEvent uiEvent = obj.GetComponent<UIEvent>();
        // Fires only when editing ends, and the text is dropped.
        field.onEndEdit.AddListener(text => uiEvent.Edited());
        return field;
    }

    /// <summary>
    /// Child 0 is the label, child 1 the value's text and child 2 the slider over -1..1.
    /// </summary>
    public static Transform NoiseSlider(string label, float value)
    {
        GameObject obj = Labelled(label);
        Text(obj.transform, value.ToString());
        // The slider keeps its default max of 1.
        Slider slider = new GameObject("Slider", typeof(Slider)).GetComponent<Slider>();
        slider.transform.SetParent(obj.transform, false);
        // Min is set before value because, with the default min of 0, a value of -0.5 would be
        // clamped to 0.
        slider.minValue = -1;
        slider.value = value;
        UIEvent uiEvent = obj.GetComponent<UIEvent>();
        // The new value is ignored, and the value text in child 1 is not updated by this listener.
        slider.onValueChanged.AddListener(v => uiEvent.Edited());
        return obj.transform;
    }

    static GameObject Labelled(string label)
    {
        GameObject obj = new GameObject(label, typeof(RectTransform), typeof(UIEvent));
        // Requires EditorController.current to be set before any row is made.
        obj.transform.SetParent(EditorController.current.content, false);
        Text(obj.transform, label);
        return obj;
    }

    static void Text(Transform parent, string text)
    {
        TMP_Text label = new GameObject("Text", typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>();
        label.transform.SetParent(parent, false);
        label.text = text;
    }
}

using System;
using UnityEngine;

/// <summary>
/// A category button of the inventory: its click hides the other categories' contents beside it
/// and shows its own.
/// </summary>
public class Category : MonoBehaviour
{
    public GameObject content;
    public Action Selected;

    public void Clicked()
    {
        foreach (Transform sibling in transform.parent)
            if (sibling.TryGetComponent(out Category other))
                other.content.SetActive(false);
        content.SetActive(true);
        Selected?.Invoke();
    }
}

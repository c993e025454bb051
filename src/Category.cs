using System;
using UnityEngine;

/// <summary>
/// A category button of the inventory: its click shows its content.
/// </summary>
public class Category : MonoBehaviour
{
    public GameObject content;
    public Action Selected;

    public void Clicked()
    {
        content.SetActive(true);
        Selected?.Invoke();
    }
}

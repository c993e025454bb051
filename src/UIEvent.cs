using System;
using UnityEngine;

/// <summary>
/// Passes a field's end of edit, or a slider's change, on to editHappend.
/// </summary>
public class UIEvent : MonoBehaviour
{
    public Action<Transform> editHappend;

    public void Edited()
    {
        editHappend?.Invoke(transform);
    }
}

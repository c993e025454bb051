/*
 * Extends Item with a private string field named type.
 */
using UnityEngine;

public class CoFItem : Item
{
    private string type;
}

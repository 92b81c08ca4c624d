/*
 * Serializable pair of an item id and its display name, listed in collection assets.
 */
using UnityEngine;

[System.Serializable]
public class IdentifiedItemData
{
    public string id;
    public string name;
}

/*
 * Asset holding the item list, loaded once from Resources and cached in a static field; GetItem
 * returns the first entry whose id equals the given one, or null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "IdentifiedItemsCollection", menuName = "VR Dungeons/Create Identified Items Collection", order = 1)]
public class IdentifiedItemsCollection : ScriptableObject
{
    public const string ASSET_NAME = "IdentifiedItemsCollection";

    public List<IdentifiedItemData> items;
    
    private static IdentifiedItemsCollection cached;
    
    public static IdentifiedItemsCollection LoadFromResources()
    {
        if(cached == null)
        {
            // If the load fails or returns another type, cached stays null and the next call tries
            // again.
            cached = Resources.Load(ASSET_NAME) as IdentifiedItemsCollection;
        }

        return cached;
    }

    public IdentifiedItemData GetItem(string id)
    {
        return this.items.FirstOrDefault(i => i.id.Equals(id));
    }
}

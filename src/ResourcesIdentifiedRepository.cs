/*
 * Loads the item collection once in its constructor and looks up items by exact id, returning the
 * default value when nothing matches.
 */
using System.Linq;
using UnityEngine;

public class ResourcesIdentifiedRepository : IIdentifiedRepository
{
    private IdentifiedItemsCollection collection;

    public ResourcesIdentifiedRepository()
    {
        collection = IdentifiedItemsCollection.LoadFromResources();
    }

    public IdentifiedItemData GetItem(string id)
    {
        return collection.items.FirstOrDefault((i) => i.id.Equals(id));
    }
}

public interface IIdentifiedRepository
{
    /// <summary>
    /// Returns null when no item has the id.
    /// </summary>
    IdentifiedItemData GetItem(string id);
}

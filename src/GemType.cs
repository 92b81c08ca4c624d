/// <summary>
/// Kinds of gem, passed with an item id to IGemValueCalculator.
/// </summary>
public enum GemType
{
    Ruby,
    Emerald,
    Sapphire
}
